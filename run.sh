#!/bin/sh
# Plays the game: the server stand-in on 127.0.0.1 in the background, then the Player pointed at it.
# Usage: ./run.sh [port]. Type click <path>, wait <seconds>, show, quit. The game's log goes to player.log.
set -e
cd "$(dirname "$0")"
port=${1:-8642}
dotnet build stubs/GameServer/GameServer.csproj -v quiet -nologo >/dev/null
dotnet build Player/Player.csproj -v quiet -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until grep -q listening server.log; do
  kill -0 $server 2>/dev/null || { cat server.log; exit 1; }
  sleep 0.2
done
GAME_SERVER_URL="http://127.0.0.1:$port/" dotnet Player/bin/Debug/net10.0/Player.dll 2>> player.log
