/*
 * Holds one leaderboard entry: display info, score, 1-based rank and whether the entry is the
 * player's own. The three constructors build it from a friend's info and score, from the player's
 * own score, or from a world-ranking record. A world record counts as the player's own when its
 * UDID matches. CompareTo orders entries by descending score for List.Sort, and the caller assigns
 * ranks afterwards with SetRank.
 */
using UnityEngine;
using PelviRio.UI;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class RankItemData : System.IComparable, IDragItemData
    {
        FriendInfo m_Info;
        FriendScore m_Data;
        /// <summary>
        /// Zero until SetRank is called; RankPanel sets it to the 1-based position after ordering.
        /// </summary>
        int m_Rank;
        bool m_IsMy;
        public RankItemData(FriendInfo info,FriendScore data)
        {
            m_Info = info;
            m_Data = data;
        }

        /// <summary>
        /// The player's own row, built from the current user profile; it carries no UDID.
        /// </summary>
        public RankItemData(int myscore)
        {
            FriendInfo info = new FriendInfo();
            info.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
            info.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
            info.SocialPortrait = Singleton<UserDataManager>.Instance.UserInfoData.SocialPortrait;
            m_Info = info;

            FriendScore data = new FriendScore();
            data.Score = myscore.ToString();
            m_Data = data;
            m_IsMy = true;
        }

        public RankItemData(UserScore score)
        {
            FriendInfo info = new FriendInfo();
            info.IconIndex = score.IconIndex;
            info.Name = score.Name;
            m_Info = info;

            FriendScore data = new FriendScore();
            data.Score = score.Score;
            data.UDID = score.UDID;
            m_Data = data;
            if (m_Data.UDID== Singleton<UserDataManager>.Instance.UserInfoData.UDID)
            {
                m_IsMy = true;
            }
            else
            {
                m_IsMy = false;
            }
        }

        public FriendInfo Info  {    get { return m_Info; }    }
        
        public FriendScore Data
        {
            get { return m_Data; }
        }

        public int Rank
        {
            get { return m_Rank; }
        }

        public bool IsMy
        {
            get { return m_IsMy; }
        }

        public void SetRank(int rank)
        {
            m_Rank = rank;
        }

        /// <summary>
        /// Returns the other score minus this one, so higher scores sort first. For example, this =
        /// 50 and other = 80 gives 30, which places this entry after the other. Both Score strings
        /// must parse as integers, or int.Parse throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            RankItemData data = obj as RankItemData;
            result = int.Parse(data.Data.Score) - int.Parse(Data.Score);
            return result;
        }
    }
}
