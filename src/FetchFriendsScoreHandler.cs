/*
 * Handles the server's answer to a friends' score request for one level. On success with a level
 * id, it stores the scores under that id and fires the leaderboard refresh event with the friend
 * rank type.
 */
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Keeps the friends' scores the server answered and redraws the leaderboard.
    /// </summary>
    public class FetchFriendsScoreHandler : CmdHandler
    {
        public FetchFriendsScoreHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            FetchFriendsScoreCmd cmd = (FetchFriendsScoreCmd)msg;
            // A failed reply, or one without a level id, changes nothing and fires no event.
            if (cmd.code == CmdCode.RespondSuccess && cmd.LevelId != null)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetFriendsScore(cmd.LevelId, cmd.Scores);
                RefreshRankArg arg = new RefreshRankArg();
                // RankLevel parses the id as a number and falls back to the level being played
                // when it doesn't parse. For example, "12" gives 12, while "abc" gives
                // GameManager's CurrentLevel.
                arg.Levelid = FetchRankHandler.RankLevel(cmd.LevelId);
                arg.type = RankType.Friend;
                Singleton<EventSystem>.Instance.FireRefreshRankEvent(this, arg);
            }
        }
    }
}
