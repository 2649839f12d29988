/*
 * Draws one leaderboard row from a RankItemData: portrait, name, score and rank. The top three
 * ranks use a medal sprite, and lower ranks use a text object. The player's own row gets a
 * different reward-style color set than other rows. InitItem refreshes only when handed a
 * different data object, and ClearData forgets the current one so the next InitItem always
 * redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class RankItem : DragItem
    {
        public Text m_FriendRank;
        public Image m_RankImage;
        public GameObject m_RankObj;
        public Image m_FriendPortrait;
        public Text m_FriendName;
        public Text m_FriendScore;
        private RankItemData m_Data;
        public List<RewardItemSprite> m_WillChangeSprite = new List<RewardItemSprite>();
        public List<RewardItemText> m_WillChangeText = new List<RewardItemText>();
        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            RankItemData newdata = (RankItemData)data;
            if (newdata != m_Data)
            {
                m_Data = newdata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // A social-network portrait takes priority; otherwise a built-in portrait is
                // picked by icon index.
                if (m_Data.Info.SocialPortrait != null)
                {
                    m_FriendPortrait.sprite = m_Data.Info.SocialPortrait;
                }
                else
                {
                    m_FriendPortrait.sprite = SpriteUtility.GetPortrait(m_Data.Info.IconIndex);
                }
                m_FriendName.text = m_Data.Info.Name;
                m_FriendRank.text = m_Data.Rank.ToString();
                m_FriendScore.text = m_Data.Data.Score;

                // Ranks 1 to 3 switch to the sprite named "RankPanel_Rank" plus the rank number,
                // for example "RankPanel_Rank2" for rank 2. Rank 4 and above show the text object
                // instead.
                bool showimage = m_Data.Rank < 4 ? true : false;
                m_RankImage.enabled = showimage;
                m_RankObj.SetActive(showimage == false);
                if (showimage == true)
                {
                    string sign = string.Format("RankPanel_Rank{0}",m_Data.Rank);
                    m_RankImage.sprite = SpriteUtility.GetSprite(sign);
                }

                // InProgress marks the player's own row and Complete marks every other row.
                UIRewardType rewardType = m_Data.IsMy == true ? UIRewardType.InProgress : UIRewardType.Complete;
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_WillChangeSprite, rewardType);
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_WillChangeText, rewardType);
              
            }
        }
    }
}
