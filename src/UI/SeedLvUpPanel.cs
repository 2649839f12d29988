/*
 * Panel for upgrading seeds into their compound item. It opens either from the package with a
 * selectable count, or from a world tree fruit with no count. Each InitPanel overload records
 * which source it came from, and LvUpButtonClick uses that to pick the matching consume-and-reward
 * path. The package path keeps owned count, per-upgrade cost and maximum count in fields that the
 * plus and minus buttons and the count labels read. After a successful upgrade the panel closes;
 * the package path also calls the success callback, while the world tree path plants the result
 * and plays the fruit animation.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class SeedLvUpPanel : UIPanelBase
    {
        public WorldTreeLvUpInfo m_BeforeInfo;
        public WorldTreeLvUpInfo m_AfterInfo;
        public Text m_BeforeItemCount;
        public Button m_LvUpButton;
        public Text m_CompoundCountText;
        public GameObject m_SelectCountObj;
        public Image m_AddButton, m_CutDownButton, m_AddButtonGray, m_CutDownButtonGray;

        private EquipItemData m_Currentseed;//package young使用！
        private int m_CompoundCount = 0;
        private int m_SeedHadCount;
        private int m_SeedCompoundNeedCount;
        private int m_CanCompoundMaxCount;

        private Callback m_SuccessCallBack;

        private WorldTreeFruit m_CurrentFruit;
        /// <summary>
        /// Set by the InitPanel overloads; selects the upgrade path in LvUpButtonClick.
        /// </summary>
        private SeedLvUpFromType m_PanelType;

        public void InitPanel(EquipItemData seed, Callback successcallback)
        {
            m_PanelType = SeedLvUpFromType.Package;
            m_CurrentFruit = null;
            m_SelectCountObj.SetActive(true);
            m_SuccessCallBack = successcallback;
            m_Currentseed = seed;
            // Only seed items with a nonzero CompoundItemId open the panel; otherwise nothing is
            // shown, though the fields set above keep their new values.
            if (m_Currentseed != null && m_Currentseed.ItemData.ItemType == ItemType.Seed && m_Currentseed.ItemData.GetSeedData().CompoundItemId != 0)
            {
                SeedData seeddata = m_Currentseed.ItemData.GetSeedData();
                m_BeforeInfo.InitInfo(m_Currentseed.ItemData);
                ItemData afteritemdata = ItemDataManager.Instance.GetData(seeddata.CompoundItemId);
                m_AfterInfo.InitInfo(afteritemdata);

                m_SeedHadCount = UserDataManager.Instance.UserPackageData.GetItemCount(m_Currentseed.ItemData.Id);

                m_SeedCompoundNeedCount = seeddata.NeedCount;

                // Integer division gives how many upgrades the owned seeds cover: owning 7 at a
                // cost of 3 allows 2.
                m_CanCompoundMaxCount = m_SeedHadCount / m_SeedCompoundNeedCount;

                // The count starts at 1 even when the maximum is 0; the upgrade button is then
                // disabled and both count buttons show gray.
                m_CompoundCount = 1;
                bool hadenough = m_SeedHadCount >= m_SeedCompoundNeedCount;
                m_LvUpButton.interactable = hadenough;
                m_LvUpButton.GetComponent<ButtonAutoSize>().SetDisable(!hadenough);

                RefreshAddCutDownButton();

                ShowPanel(UIPanelType.None,true,true);
            }
        }

        //从世界树上
        public void InitPanel(WorldTreeFruit fruit)
        {
            m_PanelType = SeedLvUpFromType.WorldTree;
            m_CurrentFruit = fruit;
            // The count selector is hidden because this path takes no count.
            m_SelectCountObj.SetActive(false);
            if (m_CurrentFruit != null)
            {
                m_BeforeInfo.InitInfo(m_CurrentFruit.FruitItemData);
                ItemData afteritemdata = ItemDataManager.Instance.GetData(m_CurrentFruit.SeedData.CompoundItemId);
                m_AfterInfo.InitInfo(afteritemdata);

                int seedHadCount = UserDataManager.Instance.UserPackageData.GetItemCount(m_CurrentFruit.FruitItemData.Id);
                // The package must hold one less than the seed's NeedCount of the fruit item; with
                // NeedCount 5 and 3 owned, the label reads 3/4 and the button stays disabled.
                int needCount = m_CurrentFruit.SeedData.NeedCount - 1;
                m_BeforeItemCount.text = string.Format("{0}/{1}", seedHadCount, needCount);

                bool hadenough = seedHadCount >= needCount;
                m_LvUpButton.interactable = hadenough;
                m_LvUpButton.GetComponent<ButtonAutoSize>().SetDisable(!hadenough);

                ShowPanel(UIPanelType.None, true, true);
            }
            
        }

        private void RefreshCountDes()
        {
            // Shows owned seeds against total cost for the chosen count, e.g. 7/6 with a cost of 3
            // and a count of 2.
            m_BeforeItemCount.text = string.Format("{0}/{1}", m_SeedHadCount, m_SeedCompoundNeedCount * m_CompoundCount);
        }

        private void RefreshCountText()
        {
            m_CompoundCountText.text = m_CompoundCount.ToString();
        }

        //---------------------------按钮回调-------------------------

        public void OnAddButtonClick()
        {
            // Caps the count at m_CanCompoundMaxCount; clicks at the limit play no sound.
            if (m_CompoundCount < m_CanCompoundMaxCount)
            {
                AudioManager.Instance.PlayButtonClick();
                m_CompoundCount++;
                RefreshAddCutDownButton();
            }

        }

        public void OnCutDownButtonClick()
        {
            // The count never drops below 1.
            if (m_CompoundCount > 1)
            {
                AudioManager.Instance.PlayButtonClick();
                m_CompoundCount--;
                RefreshAddCutDownButton();
            }
        }

        private void RefreshAddCutDownButton()
        {
            // Each plus and minus button is swapped for its gray image at its limit, then both
            // count labels are redrawn.
            bool hadmin = m_CompoundCount <= 1;
            m_CutDownButton.enabled = !hadmin;
            m_CutDownButtonGray.enabled = hadmin;

            bool hadmax = m_CompoundCount >= m_CanCompoundMaxCount;
            m_AddButton.enabled = !hadmax;
            m_AddButtonGray.enabled = hadmax;

            RefreshCountDes();
            RefreshCountText();
        }

        //点击升级按钮
        public void LvUpButtonClick()
        {
            if (m_PanelType == SeedLvUpFromType.Package)
            {
                PackageLvUpFunction();
            }
            else if (m_PanelType == SeedLvUpFromType.WorldTree)
            {
                WorldTreeLvUpFunction();
            }
        }

        private void PackageLvUpFunction()
        {
            if (m_Currentseed != null && m_Currentseed.ItemData.ItemType == ItemType.Seed)
            {
                SeedData seeddata = m_Currentseed.ItemData.GetSeedData();
                if (seeddata.CompoundItemId == 0)
                {
                    GameDebug.LogError("lvup seed data error compounditemid is 0, id is" + m_Currentseed.ItemData.Id);
                    return;
                }

                // UseItem must succeed before anything is granted: count times cost seeds are
                // removed (2 times 3 removes 6), and count compound items are added.
                if (UserDataManager.Instance.UserPackageData.UseItem(m_Currentseed.ItemData.Id, m_CompoundCount * m_SeedCompoundNeedCount))
                {
                    UserDataManager.Instance.AddItem(seeddata.CompoundItemId, m_CompoundCount);

                    if (m_SuccessCallBack != null)
                    {
                        // The success callback runs before the panel closes.
                        m_SuccessCallBack();
                    }
                    ClosePanel();
                }
                else
                {
                    GameDebug.LogError("use item error!, id:" + m_Currentseed.ItemData.Id);
                }

            }
            else
            {
                GameDebug.LogError("m_current fruit data is null");
            }
        }

        private void WorldTreeLvUpFunction()
        {
            // Requires the fruit, its seed data and its item data; if any is missing, it only logs
            // an error.
            if (m_CurrentFruit != null && m_CurrentFruit.SeedData != null && m_CurrentFruit.FruitItemData != null)
            {
                //1.判断数据是否正确!
                if (m_CurrentFruit.SeedData.CompoundItemId == 0)
                {
                    GameDebug.LogError("lvup seed data error compounditemid is 0, index is" + m_CurrentFruit.FruitIndex);
                    return;
                }

                //消耗!
                if (UserDataManager.Instance.UserPackageData.UseItem(m_CurrentFruit.FruitItemData.Id, m_CurrentFruit.SeedData.NeedCount - 1))
                {
                    // After the fruit items are consumed, a seed-package refresh event fires. The
                    // compound item id is then recorded as planted at the fruit's index before the
                    // animation, close and sound.
                    EventSystem.Instance.FireRefreshSeedPackageEvent(this, null);

                    UserDataManager.Instance.UserInfoData.InsertWorldTreePlant(m_CurrentFruit.FruitIndex, m_CurrentFruit.SeedData.CompoundItemId);
                    m_CurrentFruit.PlayLvUpAnim();
                    ClosePanel();
                    AudioManager.Instance.Play(AudioType.Audio_FruitLvUp);
                }
                else
                {
                    GameDebug.LogError("use item error!, id:" + m_CurrentFruit.FruitItemData.Id);
                }

            }
            else
            {
                GameDebug.LogError("m_current fruit data is null");
            }
        }
    }
}
