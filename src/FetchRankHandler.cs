using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Keeps the world rank the server answered and redraws the leaderboard.
    /// </summary>
    public class FetchRankHandler : CmdHandler
    {
        public FetchRankHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            FetchRankCmd cmd = (FetchRankCmd)msg;
            if (cmd.code == CmdCode.RespondSuccess && cmd.LevelId != null)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetRank(cmd.LevelId, cmd.Scores);
                RefreshRankArg arg = new RefreshRankArg();
                arg.Levelid = RankLevel(cmd.LevelId);
                arg.type = RankType.World;
                Singleton<EventSystem>.Instance.FireRefreshRankEvent(this, arg);
            }
        }

        /// <summary>
        /// A level's rank is keyed by its id; the wanted rank belongs to the wanted level being played.
        /// </summary>
        public static int RankLevel(string levelId)
        {
            int level;
            if (!int.TryParse(levelId, out level))
            {
                level = Singleton<GameManager>.Instance.CurrentLevel;
            }
            return level;
        }
    }
}
