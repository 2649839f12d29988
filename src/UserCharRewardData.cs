/*
 * Holds one character quest row with a cached UI state. RefreshType fills the state from the
 * player's data: a claimed quest is Complete, a met condition is CanReward, and anything else is
 * InProgress. The condition check reads the package and character data of UserDataManager for each
 * quest type.
 */
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// A character quest as the player sees it: its table row and whether it is in progress, ready
    /// to be claimed or claimed.
    /// </summary>
    public class UserCharRewardData
    {
        private CharRewardData m_Data;
        /// <summary>
        /// Stays None until RefreshType is called.
        /// </summary>
        private UIRewardType m_Type = UIRewardType.None;

        public CharRewardData Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public UIRewardType Type
        {
            get { return m_Type; }
        }

        public UserCharRewardData(CharRewardData data)
        {
            m_Data = data;
        }

        /// <summary>
        /// Works the state out from the player's data.
        /// </summary>
        public void RefreshType()
        {
            // A null row gives None, which is the state RewardItemSprite falls back from.
            if (m_Data == null)
            {
                m_Type = UIRewardType.None;
            }
            else if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsCharRewardHadGet(m_Data.Id))
            {
                // The claimed check comes first, so a claimed quest stays Complete even if its
                // condition no longer holds.
                m_Type = UIRewardType.Complete;
            }
            else if (IsQuestDone())
            {
                m_Type = UIRewardType.CanReward;
            }
            else
            {
                m_Type = UIRewardType.InProgress;
            }
        }

        private bool IsQuestDone()
        {
            UserDataManager user = Singleton<UserDataManager>.Instance;
            int arg1 = m_Data.TypeArg1;
            int arg2 = m_Data.TypeArg2;
            switch (m_Data.Type)
            {
                case CharQuestType.CollectItem:
                    // An amount of 0 or less still needs one item, so arg2 = 0 requires a count of
                    // at least 1.
                    return user.UserPackageData.GetItemCount(arg1) >= System.Math.Max(arg2, 1);
                case CharQuestType.CollectWeaponForChar:
                    {
                        GameCharacterData character = user.UserCharacterData.GetCharacterHad(arg1);
                        return character != null && character.WeaponId == arg2;
                    }
                case CharQuestType.CollectEquipForChar:
                    {
                        GameCharacterData character = user.UserCharacterData.GetCharacterHad(arg1);
                        return character != null && character.EquipId == arg2;
                    }
                case CharQuestType.CollectSameGroupItem:
                    {
                        // Counts package entries in the group, not their item counts; three
                        // entries of that group meet arg2 = 3 whatever each holds.
                        int count = 0;
                        var package = user.UserPackageData.Package;
                        for (int i = 0; i < package.Count; i++)
                        {
                            if (package[i].Data != null && package[i].Data.ItemGroup == arg1)
                            {
                                count++;
                            }
                        }
                        return count >= arg2;
                    }
                case CharQuestType.CollectChar:
                    // The hero's id also matches, because GetCharacterHad returns the hero for it.
                    return user.UserCharacterData.GetCharacterHad(arg1) != null;
                case CharQuestType.CollectCharCount:
                    // Progress includes the hero, so arg1 = 3 is met by the hero and two other
                    // characters.
                    return user.UserCharacterData.Progress >= arg1;
            }
            // Any other quest type is never done and stays InProgress.
            return false;
        }
    }
}
