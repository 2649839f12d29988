/*
 * Loads every game data table at startup. A fixed map from asset name to resolver is rebuilt, then
 * each named TextAsset is fetched from AssetManager and passed to its resolver, after that
 * resolver's ResetData. At runtime, Init runs the load as a coroutine that yields between steps
 * and adds a share of 5 to GameManager's InitProgress per table. It finishes by setting InitOK and
 * calling GameManager.InitGameDataCallBack. InitInEditor does the same loads synchronously, with
 * no progress and no callback. GetHead is a separate helper that strips the last four decimal
 * digits from an id.
 */
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class GameDataManager : Singleton<GameDataManager>
    {
        private GameDataManager()
        {
        }

        /// <summary>
        /// Reads false from the start of either init until every registered table has been tried,
        /// so callers should wait on InitOK before reading any table.
        /// </summary>
        private bool m_InitGameDataOk = false;
        public bool InitOK
        {
            get
            {
                return m_InitGameDataOk;
            }
        }

        //所有需要添加Xml转换的文件
        private Dictionary<string, IDataResolver> m_DataManagers = new Dictionary<string/*文件名字*/, IDataResolver>();
        /// <summary>
        /// Clear runs first so that a second Init does not hit Dictionary.Add's exception on a key
        /// that already exists. Each key is the asset name passed to
        /// AssetManager.Load&lt;TextAsset&gt;, and each value is the singleton manager that parses
        /// that asset.
        /// </summary>
        private void InitManager()
        {
            m_DataManagers.Clear();
            m_DataManagers.Add("levelResCacheData", LevelCacheDataManager.Instance);
            m_DataManagers.Add("SkillActionData", SkillActionDataManager.Instance);
            m_DataManagers.Add("SkillRangeData", SkillRangeDataManager.Instance);
            m_DataManagers.Add("SkillData", SkillDataManager.Instance);
            m_DataManagers.Add("BlockSkillData", BlockSkillDataManager.Instance);
            m_DataManagers.Add("BattleBuffData", BattleBuffDataManager.Instance);
            m_DataManagers.Add("ParticleData", ParticleDataManager.Instance);
            m_DataManagers.Add("CharModelData", CharModelDataManager.Instance);
            m_DataManagers.Add("CharacterData", CharacterDataManager.Instance);
            m_DataManagers.Add("MoveData", MoveDataManager.Instance);
            // GroupEquipData and MatesEquipData are added ahead of ItemData because
            // ItemData.ParseCSV calls their GetSafeData while reading each row. The loaders visit
            // entries in the order the dictionary enumerates them, so those two tables are filled
            // before items are parsed.
            m_DataManagers.Add("GroupEquipData", GroupEquipDataManager.Instance);
            m_DataManagers.Add("MatesEquipData", MatesEquipDataManager.Instance);
            m_DataManagers.Add("ItemData", ItemDataManager.Instance);
            m_DataManagers.Add("CharRewardData", CharRewardDataManager.Instance);
            m_DataManagers.Add("EliminateData", EliminateDataManager.Instance);
            m_DataManagers.Add("ExplodeData", ExplodeDataManager.Instance);
            m_DataManagers.Add("MatchData", MatchDataManager.Instance);
            m_DataManagers.Add("TurnData", TurnDataManager.Instance);
            m_DataManagers.Add("AutoMoveData", AutoMoveDataManager.Instance);
            m_DataManagers.Add("BlockTriggerData", BlockTriggerDataManager.Instance);
            m_DataManagers.Add("BlockTargetData", BlockTargetDataManager.Instance);
            m_DataManagers.Add("BlockEffectData", BlockEffectDataManager.Instance);
            m_DataManagers.Add("BlockExtraData", BlockExtraDataManager.Instance);
            m_DataManagers.Add("BlockObstacleData", BlockObstacleDataManager.Instance);
            m_DataManagers.Add("BlockInstanceData", BlockInstanceDataManager.Instance);
            m_DataManagers.Add("BlockCacheData", BlockCacheDataManager.Instance);
            m_DataManagers.Add("BlockBuffData", BlockBuffDataManager.Instance);
            m_DataManagers.Add("BattleSpeObjectData", BattleSpeObjectDataManager.Instance);
            m_DataManagers.Add("LevelPanData", LevelPanDataManager.Instance);
            m_DataManagers.Add("WantedData", WantedDataManager.Instance);
            m_DataManagers.Add("LevelData", LevelDataManager.Instance);
            m_DataManagers.Add("PanBlockData", PanBlockDataManager.Instance);
            m_DataManagers.Add("TransporterData", TransporterDataManager.Instance);
            m_DataManagers.Add("TutorialData", TutorialDataManager.Instance);
            m_DataManagers.Add("StringData", StringDataManager.Instance);
            m_DataManagers.Add("AvatarItemData", AvatarItemDataManager.Instance);
            m_DataManagers.Add("BlockSpecialData", BlockSpecialDataManager.Instance);
            m_DataManagers.Add("HeroLvUpData", HeroLvUpDataManager.Instance);
            m_DataManagers.Add("LvUpRewardData", LvUpRewardDataManager.Instance);
            m_DataManagers.Add("LotteryDrawData", LotteryDrawDataManager.Instance);
            m_DataManagers.Add("SpeLotteryData", SpeLotteryDataManager.Instance);
            m_DataManagers.Add("DivinationData", DivinationDataManager.Instance);
            m_DataManagers.Add("StoreCashData", StoreCashDataManager.Instance);
            m_DataManagers.Add("StoreGiftBoxData", StoreGiftBoxDataManager.Instance);
            m_DataManagers.Add("StoreItemData", StoreItemDataManager.Instance);
            m_DataManagers.Add("StoreCoinData", StoreCoinDataManager.Instance);
            m_DataManagers.Add("DialogData", DialogDataManager.Instance);
            m_DataManagers.Add("HighLevelRewardData", HighLevelRewardDataManager.Instance);
            m_DataManagers.Add("StarQuestData", StarQuestDataManager.Instance);
            m_DataManagers.Add("LevelSceneData", LevelSceneDataManager.Instance);
            m_DataManagers.Add("ActiveData", ActiveDataManager.Instance);
            m_DataManagers.Add("SignData", SignDataManager.Instance);
            m_DataManagers.Add("TotalSignData", TotalSignDataManager.Instance);
            m_DataManagers.Add("GameConfigData", GameConfigDataManager.Instance);
            m_DataManagers.Add("EnergyLvData", EnergyLvDataManager.Instance);
            m_DataManagers.Add("UnLockLevelData", UnLockLevelDataManager.Instance);
            m_DataManagers.Add("UnLockFuncData", UnLockFuncDataManager.Instance);
            m_DataManagers.Add("TutorialPlotData", TutorialPlotDataManager.Instance);
            m_DataManagers.Add("SensitiveWordsData", SensitiveWordsDataManager.Instance);
            m_DataManagers.Add("WorldTreeUnLockData", WorldTreeUnLockDataManager.Instance);
            m_DataManagers.Add("MingFruitData", MingFruitDataManager.Instance);
            m_DataManagers.Add("SevenDayRewardData", SevenDayRewardDataManager.Instance);
            m_DataManagers.Add("DailyTaskData", DailyTaskDataManager.Instance);
            m_DataManagers.Add("CodeRewardData", CodeRewardDataManager.Instance);
            m_DataManagers.Add("UIAnimationData", UIAnimationDataManager.Instance);
            m_DataManagers.Add("IAPData", IAPDataManager.Instance);
            m_DataManagers.Add("YISDKChannelData", YISDKChannelDataManager.Instance);
            m_DataManagers.Add("TipTextData", TipTextDataManager.Instance);
            m_DataManagers.Add("TipImageData", TipImageDataManager.Instance);
        }

        #region 初始化GameData流程
        /// <summary>
        /// 初始化
        /// 1.InitManager--注册所有用到data
        /// 2.LoadDataFromAssetManager--到assetmanager中加载所有data
        /// </summary>
        public void Init()
        {
            // Cleared before anything else, so InitOK stays false for the whole coroutine,
            // including on a re-init.
            m_InitGameDataOk = false;
            InitManager();
            // Returns at once. The tables load over the following frames, and the end is signalled
            // only through GameManager.InitGameDataCallBack.
            StartCoroutine(LoadDataFromAssetManager());
        }

        public void InitInEditor()
        {
            m_InitGameDataOk = false;
            InitManager();
            // Runs to completion inside this call, so InitOK is already true on return.
            LoadDataFromAssetManagerInEditor();
        }

        /// <summary>
        /// 从AssetManager中加载Xml
        /// </summary>
        System.Collections.IEnumerator LoadDataFromAssetManager()
        {
            // All tables together add 5 to InitProgress. With the 69 entries registered above,
            // each table adds 5/69, about 0.0725. The Count check avoids dividing by zero when
            // nothing is registered.
            float progressone = 0.0f;
            if (m_DataManagers.Count > 0) 
            {
                progressone = 5f / m_DataManagers.Count;
            }
            foreach (var item in m_DataManagers)
            {
                // A missing asset gives null here. It is logged and skipped, but it still advances
                // progress, and the load still ends with InitOK true.
                TextAsset xmltext = AssetManager.Instance.Load<TextAsset>(item.Key);
                // Yielding a plain value makes Unity resume on the next frame. This spreads the
                // work, with one frame after the fetch and another after the parse.
                yield return 1;
                if (xmltext != null)
                {
                    item.Value.ResetData();
                    item.Value.LoadDataFromAsset(xmltext);
                    yield return 1;
                }
                else
                {
                    GameDebug.LogError("ResourcesXML is NULL,File Name = " + item.Key);
                }
                GameManager.Instance.InitProgress += progressone;
            }
            // Set before the callback so that code run by the callback already sees InitOK as
            // true.
            m_InitGameDataOk = true;
            GameManager.Instance.InitGameDataCallBack();
        }

        /// <summary>
        /// Same per-table steps as the coroutine, minus the yields, progress updates and
        /// GameManager callback.
        /// </summary>
        void LoadDataFromAssetManagerInEditor()
        {
            foreach (var item in m_DataManagers)
            {
                TextAsset xmltext = AssetManager.Instance.Load<TextAsset>(item.Key);
                if (xmltext != null)
                {
                    item.Value.ResetData();
                    item.Value.LoadDataFromAsset(xmltext);
                }
                else
                {
                    GameDebug.LogError("ResourcesXML is NULL,File Name = " + item.Key);
                }
            }
            m_InitGameDataOk = true;
        }
        #endregion

        /// <summary>
        /// Returns the id with its last four decimal digits removed, or 0 when the decimal string
        /// is shorter than five characters. For example, 1230045 gives 123, 12345 gives 1 and 9999
        /// gives 0. A minus sign counts as a character, so -12345 gives -1. For -1234 the code
        /// parses "-", which throws; the exception is logged and 0 is returned.
        /// </summary>
        public int GetHead(int id)
        {
            int head = 0;
            string idStr = id.ToString();
            if (idStr.Length >= 5)
            {
                try
                {
                    head = int.Parse(idStr.Substring(0, idStr.Length - 4));
                }
                catch (System.Exception e)
                {
                    GameDebug.LogError(e.Message);
                }
            }
            return head;
        }
    }
}
