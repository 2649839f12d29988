/*
 * Lists the block types the hero has learned, and the one in progress with minutes passed out of
 * minutes needed. Learning takes the first table entry not yet learned, checks the player's level
 * and cash, pays, and records the start time. Each later Refresh compares elapsed minutes with the
 * sum of that entry's hours and finishes the learning once enough have passed. Quick complete pays
 * a config cost to finish at once. Both finishes go through LearnEnd, which adds the block to the
 * hero, clears the in-progress block and saves the character data.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The hero's learning: learn the next block type for cash once the level allows it, wait the
    /// learning time or finish it at once for cash.
    /// </summary>
    public class LvUpSystemPanel : UIPanelBase
    {
        public Text m_LearnedText;
        public Text m_InProgressText;

        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            // Refresh runs after the base show, so opening the panel is what checks whether a
            // learning has finished.
            base.ShowPanelDirect(type, NeedMask);
            Refresh();
        }

        /// <summary>
        /// Read afresh from the user's character data on each use.
        /// </summary>
        private HeroData Hero
        {
            get { return Singleton<UserDataManager>.Instance.UserCharacterData.HeroData; }
        }

        private void Refresh()
        {
            HeroData hero = Hero;
            HeroLvUpData data = HeroLvUpDataManager.Instance.GetDataByBlockType(hero.InProgressLearnBlock);
            if (hero.InProgressLearnBlock != BlockType.None && data != null)
            {
                // Total learning time in minutes, summed over the entry's hours and truncated to
                // whole minutes term by term. For example, hours 1.5 and 2 give 90 + 120 = 210.
                int needmin = 0;
                for (int i = 0; i < data.NeedHour.Count; i++)
                {
                    needmin += (int)(data.NeedHour[i] * 60);
                }
                // Minutes passed are taken as the negation of the time GetLeftTime reports for the
                // learning's start time.
                int passmin = -(int)Singleton<TimeManager>.Instance.GetLeftTime(hero.StartLearnTime).TotalMinutes;
                if (passmin >= needmin)
                {
                    // Finishing happens here, during a Refresh, rather than on a timer.
                    LearnEnd();
                }
                else
                {
                    m_InProgressText.text = string.Format("{0} {1}/{2}", hero.InProgressLearnBlock, passmin, needmin);
                }
            }
            // Checked again after the block above, so a learning that LearnEnd has just finished
            // also clears the progress text.
            if (Hero.InProgressLearnBlock == BlockType.None)
            {
                m_InProgressText.text = string.Empty;
            }
            List<string> names = new List<string>();
            for (int i = 0; i < Hero.AddBlockType.Count; i++)
            {
                names.Add(Hero.AddBlockType[i].ToString());
            }
            // With nothing learned, a tip string shows in place of the empty list.
            m_LearnedText.text = names.Count > 0 ? string.Join(" ", names.ToArray()) : GameUtility.GetString(StringType.HeroInfo_NoAddBlockTip);
        }

        private void LearnEnd()
        {
            // The block is added before the in-progress field is cleared, since the add reads that
            // field.
            Hero.AddNewBlockTypeToHero(Hero.InProgressLearnBlock);
            Hero.InProgressLearnBlock = BlockType.None;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_LvUp);
        }

        /// <summary>
        /// Starts learning the first block type in table order that the hero has not learned.
        /// </summary>
        public void OnLearnButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            HeroData hero = Hero;
            // Only one learning can run at a time.
            if (hero.InProgressLearnBlock != BlockType.None)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.SameBlockType);
                return;
            }
            // Entries are tried in the order GetAllData returns them. Find yields null when every
            // block type is already learned, which leads to the max-level message.
            HeroLvUpData next = HeroLvUpDataManager.Instance.GetAllData().Find(d => !hero.AddBlockType.Contains(d.LearnBlockType));
            if (next == null)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HadLevelMax);
            }
            else if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex < next.NeedLevel)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HeroLvUpNeedLevelTip);
            }
            else if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < next.NeedCash)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
            else
            {
                // The cash is taken and the new block, start time and reset progress fields are
                // set, all before the save, so the saved data holds the started learning.
                Singleton<UserDataManager>.Instance.AddCash(-next.NeedCash);
                hero.InProgressLearnBlock = next.LearnBlockType;
                hero.StartLearnTime = Singleton<TimeManager>.Instance.GetTimeNow();
                hero.LearnProgress = 0;
                hero.NowMin = 0;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                Singleton<GameAnalysisManager>.Instance.SendCharLvUpEvent(next.LearnBlockType, 0);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
                Refresh();
            }
        }

        public void OnQuickCompleteButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            BlockType type = Hero.InProgressLearnBlock;
            // Read before the None check; with nothing in progress the click does nothing further.
            int cost = GameConfigDataManager.Instance.FinishLearnCost;
            if (type == BlockType.None)
            {
                return;
            }
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            Singleton<UserDataManager>.Instance.AddCash(-cost);
            // LearnEnd saves the character data. The analysis event uses the block type captured
            // before LearnEnd cleared it.
            LearnEnd();
            Singleton<GameAnalysisManager>.Instance.SendQuickCompleteEvent(type, 0, cost);
            Refresh();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect();
        }
    }
}
