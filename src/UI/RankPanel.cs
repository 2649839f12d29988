/*
 * Shows the friend or world leaderboard for one level, with the player's own score merged into the
 * list. InitPanel subscribes to rank-refresh events once, stores the level id, resets to the
 * friend tab and builds the grid. RefreshGird chooses a data source by the selected tab and by
 * whether the current level is a Wanted level. If that data is not available yet, it shows a
 * loading image. A matching RefreshRankHandler event later rebuilds the grid.
 */
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class RankPanel : MonoBehaviour, IToggleManager
    {
        public UGUI_Gird m_Gird;
        public Text m_Score;

        public GameObject m_LoadingImage;
        /// <summary>
        /// Reset to Friend by every InitPanel; afterwards only ToggleClick changes it.
        /// </summary>
        private RankType m_SelectType = RankType.Friend;
        public ToggleManager m_Toggle;
        private int m_RankLevelid;
        /// <summary>
        /// Guards against subscribing twice when InitPanel runs more than once for the same panel.
        /// </summary>
        private bool m_Registed;
        
        void OnDestroy()
        {
            UnRegistEvent();
        }

        void RegistEvent()
        {
            if (m_Registed == false)
            {
                m_Registed = true;
                Singleton<EventSystem>.Instance.RefreshRankHandler += RefreshRank;
            }
        }

        void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshRankHandler -= RefreshRank;
            }
        }

        void RefreshRank(object obj, RefreshRankArg arg)
        {
            // Events for another level or for the tab not on screen are ignored.
            if (arg.Levelid == m_RankLevelid && arg.type == m_SelectType)
            {
                RefreshGird();
            }
        }

        public void InitPanel(int levelid)
        {
            RegistEvent();
            m_RankLevelid = levelid;
            m_SelectType = RankType.Friend;
            RefreshMyScore();
            RefreshGird();
            m_Toggle.Init(this, 1);
        }

        public void RefreshMyScore()
        {
            int sorce = 0;
            // For Wanted levels the global wanted score is used, otherwise the stored score for
            // this level. The level type comes from GameManager's current level, not from
            // m_RankLevelid.
            bool wanted = Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted;
            if (wanted == true)
            {
                sorce = Singleton<UserDataManager>.Instance.UserInfoData.WantedScore;
            }
            else
            {
                sorce = Singleton<UserDataManager>.Instance.UserLevelData.GetScoreByLevelid(m_RankLevelid);
            }
            m_Score.text = sorce.ToString();
        }

        public void RefreshGird()
        {
            bool wanted = Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted;
            int sorce = 0;
            if (wanted == true)
            {
                sorce = Singleton<UserDataManager>.Instance.UserInfoData.WantedScore;
            }
            else
            {
                sorce = Singleton<UserDataManager>.Instance.UserLevelData.GetScoreByLevelid(m_RankLevelid);
            }

            m_Gird.ClearData(true);
            m_Gird.ClearItem();
            // Hidden up front; only RefreshLoadingImage turns it back on when data is missing.
            m_LoadingImage.SetActive(false);

            if (m_SelectType == RankType.Friend)
            {
                // With no friends at all, the player's own row is shown alone at rank 1.
                if (Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsUDID().Count > 0)
                {
                    List<FriendScore> data = null;
                    if (wanted == true)
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsWantedScore();
                    }
                    else
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsScore(m_RankLevelid);
                    }

                    // Null friend scores mean the data is not ready, so the loading image is shown
                    // until an event triggers another refresh.
                    if (data != null)
                    {
                        m_LoadingImage.SetActive(false);
                        List<RankItemData> list = new List<RankItemData>();
                        list.Add(new RankItemData(sorce));
                        for (int i = 0; i < data.Count; i++)
                        {
                            FriendInfo info = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendInfoByUDID(data[i].UDID);
                            // Friends whose info cannot be found by UDID are left out of the
                            // ranking.
                            if (info != null)
                            {
                                list.Add(new RankItemData(info, data[i]));
                            }
                        }
                        // Uses RankItemData.CompareTo, so the list runs from highest to lowest
                        // score. The order of tied scores is not fixed by List.Sort.
                        list.Sort();

                        m_Gird.ClearData(true);
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].SetRank(i + 1);
                            m_Gird.AddData(list[i]);
                        }
                        m_Gird.Validate();
                    }
                    else
                    {
                        RefreshLoadingImage();
                    }
                }
                else
                {
                    m_Gird.ClearData(true);
                    RankItemData data = new RankItemData(sorce);
                    data.SetRank(1);
                    m_Gird.AddData(data);
                    m_Gird.Validate();
                }
               
            }
            else if (m_SelectType == RankType.World)
            {
                List<UserScore> data = null;

                // With no network, data stays null, so the message is followed by the loading
                // image.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.Rank_NoNetWork);
                }
                else
                {
                    if (wanted == true)
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetWantedRank();
                    }
                    else
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetRank(m_RankLevelid);
                    }
                }
                if (data != null)
                {
                    m_LoadingImage.SetActive(false);
                    // Drops the player's server-side entry so the local score below is the only
                    // row for the player.
                    data.RemoveAll(s => s.UDID == Singleton<UserDataManager>.Instance.UserInfoData.UDID);

                    if (data.Count > 0)
                    {
                        bool hadinsert = false;
                        for (int i = 0; i < data.Count; i++)
                        {
                            // The player goes before the first entry with a strictly lower score.
                            // For example, with scores 90, 70 and 50 and a player score of 70, the
                            // row lands at index 2 and gets rank 3, after the tied 70.
                            if (sorce > int.Parse(data[i].Score))
                            {
                                UserScore myscore = new UserScore();
                                myscore.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                                myscore.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                                myscore.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                                myscore.Score = sorce.ToString();
                                data.Insert(i, myscore);
                                hadinsert = true;
                                break;
                            }
                        }
                        // If no lower score was found, the player is appended only while the list
                        // has under 30 entries; at 30 or more, the player's row is not shown.
                        if (hadinsert == false && data.Count < 30)
                        {
                            UserScore myscore = new UserScore();
                            myscore.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                            myscore.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                            myscore.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                            myscore.Score = sorce.ToString();
                            data.Add(myscore);
                        }
                    }
                    else
                    {
                        UserScore myscore = new UserScore();
                        myscore.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                        myscore.IconIndex = Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                        myscore.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                        myscore.Score = sorce.ToString();
                        data.Add(myscore);
                    }

                    m_Gird.ClearData(true);
                    // Ranks follow list position, starting at 1.
                    for (int i = 0; i < data.Count; i++)
                    {
                        RankItemData data1 = new RankItemData(data[i]);
                        data1.SetRank(i + 1);
                        m_Gird.AddData(data1);
                    }
                    m_Gird.Validate();
                }
                else
                {
                    RefreshLoadingImage();
                }
            }
        }

        void RefreshLoadingImage()
        {
            m_LoadingImage.SetActive(true);
        }

        public void ToggleClick(int index)
        {
            // The toggle index is cast straight to RankType, and the grid is rebuilt only when the
            // tab actually changes.
            RankType newtype = (RankType)index;
            if (newtype != m_SelectType)
            {
                m_SelectType = newtype;
                RefreshGird();
            }
        }

        public void OnAddFriendButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenAddFriendPanel();
        }
    }
}
