// Stands in for the game's server: answers the game's protobuf commands over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // Usage: GameServer <port> [state file]. Prints "listening <url>" once it accepts requests.
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: GameServer <port> [state file]");
                return 2;
            }
            string stateFile = args.Length > 1 ? args[1] : null;
            string protos = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "protos.json"));
            Server server = new Server(protos, new ServerState(stateFile));
            string prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening " + prefix);
            Console.Out.Flush();
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            new Thread(() => Serve(listener, server)) { IsBackground = true }.Start();
            stop.WaitOne();
            listener.Close();
            return 0;
        }

        private static void Serve(HttpListener listener, Server server)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => server.Handle(context));
            }
        }
    }
}
