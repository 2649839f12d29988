/*
 * Shows a loading screen while the level named by LevelManager.LoadingLevel is prepared,
 * pre-caches its assets, and then starts the real scene load. Start builds three work sets through
 * StartLoadingLevel: m_CacheList, requested one entry at a time; m_Pancache, a name-to-count map
 * sent all at once and only for Battle; and m_SpriteCacheList, handed to SpriteUtility first.
 * LoadAsset and its callbacks walk these sets, then EndLoadingCache loads the scene and
 * LoadingSceneEnd destroys the screen. Update turns m_LoadingIndex and AssetManager.LoadProgress
 * into slider progress, and MemoryWarning can move that index to the end. Random tip texts and an
 * image rotate every five seconds until the coroutines stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
    /// <summary>
    /// The object survives the scene switch through DontDestroyOnLoad. It removes itself either a
    /// few frames after the target scene loads, or when EventSystem raises DestroyLoadingScene.
    /// </summary>
    public class LoadingMain : MonoBehaviour
    {
        public Text m_LoadingText;
        public Slider m_LoadingProgress;
        public Transform m_LoadingMoli;
        public Image m_BG;
        public Image m_CacheBG;
        public Image m_TipImage;
        public Text m_TipText;
        /// <summary>
        /// Upper bound on how many tip texts InitLoadingTips picks at random. Only one tip image is
        /// ever picked.
        /// </summary>
        public int m_MaxTipCount = 3;

        /// <summary>
        /// Ordered queue that LoadAsset requests one entry at a time. AddCache keeps names unique,
        /// but the seed loop in StartLoadingLevel adds the level's base list without that check.
        /// </summary>
        private List<CacheData> m_CacheList = new List<CacheData>();

        /// <summary>
        /// Raw asset names from LevelCacheDataManager for the loading level. Each becomes a
        /// m_CacheList entry with count 1.
        /// </summary>
        private List<string> m_CacheData;

        /// <summary>
        /// Number of m_CacheList entries already finished. It is both the queue cursor and the
        /// whole-number part of the progress formula in Update.
        /// </summary>
        private int m_LoadingIndex = 0;
        /// <summary>
        /// Slider share per queue entry, 1 / (m_CacheList.Count + 1). The extra share stays
        /// unfilled until m_StartLoadingScene pins the bar at 1.
        /// </summary>
        private float m_LoadingPercentStep = 0;

        Material BGMaterial;

        /// <summary>
        /// Set in EndLoadingCache just before LevelManager.LoadLevel. From then on Update stops
        /// computing progress and shows a full bar.
        /// </summary>
        bool m_StartLoadingScene = false;

        /// <summary>
        /// Asset name mapped to a total instance count. Repeated names add up rather than replace.
        /// It is only flushed to AssetManager when the loading level is Battle.
        /// </summary>
        Dictionary<string, int> m_Pancache = new Dictionary<string, int>();
        /// <summary>
        /// Replaced in StartLoadingLevel by the list LevelCacheDataManager returns. AddSpriteCache
        /// then appends unique names to that list.
        /// </summary>
        List<string> m_SpriteCacheList = new List<string>();

        /// <summary>
        /// Counts finished m_Pancache requests. LoadPanListCallBack compares it with the dictionary
        /// size.
        /// </summary>
        private int m_LoadingPanIndex = 0;

        List<string> m_TipTextList = new List<string>();
        List<TipImageData> m_TipImageDataList = new List<TipImageData>();
        /// <summary>
        /// Advances by one per tip shown. ShowNextTips takes it modulo each tip list's length.
        /// </summary>
        int m_TipCurrentIndex = 0;

        /// <summary>
        /// Start stores a material on LevelManager on the first run. Every later loading screen
        /// then shows m_CacheBG with that stored material instead of the default m_BG.
        /// </summary>
        private void Awake()
        {
            if (LevelManager.Instance.LoadingBgMaterial != null)
            {
                m_CacheBG.material = LevelManager.Instance.LoadingBgMaterial;
                m_CacheBG.gameObject.SetActive(true);
            }
            else
            {
                m_BG.gameObject.SetActive(true);
            }
        }

        // Use this for initialization
        void Start()
        {
            // Tips start before the level check, so they also run on the redirect path below.
            InitLoadingTips();
            // Level.None means there is nothing to load. The screen redirects to World without
            // DontDestroyOnLoad, event registration or any caching.
            if (LevelManager.Instance.LoadingLevel == Level.None)
            {
                GameDebug.LogError("the loading level is null,return to Worldlevel");
                LevelManager.Instance.LoadLevel(Level.World);
            }
            else
            {
                // Keeps this loading screen alive across the LoadLevel scene switch.
                // LoadingSceneEnd or DestroyLoadingScene removes it later.
                DontDestroyOnLoad(this);

                // Closes panels left over from the scene being exited. The end panel chosen
                // depends on whether the finished level was Wanted.
                if (LevelManager.Instance.LoadingLevel == Level.Battle)
                {
                    GameUIManager.Instance.CloseLevelPanel();
                    GameUIManager.Instance.CloseWantedPanel();
                }
                else if (LevelManager.Instance.LoadingLevel == Level.World)
                {
                    var levelData = GameManager.Instance.CurrentLevelData;
                    if (levelData != null)
                    {
                        if (levelData.LevelType == LevelType.Wanted)
                        {
                            GameUIManager.Instance.CloseWantedEndPanel();
                        }
                        else
                        {
                            GameUIManager.Instance.CloseGameEndPanel();
                        }
                    }
                }

                // Caching must begin before the event registration below. MemoryWarning only
                // rewrites m_LoadingIndex, which StartLoadingLevel resets to 0.
                StartLoadingLevel(LevelManager.Instance.LoadingLevel);
                RegisterEvent();
            }

            // Copies the default material and clones its texture into a separate Material stored
            // on LevelManager. Awake of the next loading screen finds it non-null and shows
            // m_CacheBG.
            if (LevelManager.Instance.LoadingBgMaterial == null)
            {
                Material mat = new Material(m_BG.material);
                mat.mainTexture = Instantiate(m_BG.material.mainTexture) as Texture2D;
                LevelManager.Instance.LoadingBgMaterial = mat;
            }
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        private void RegisterEvent()
        {
            PelviRio.Singleton<EventSystem>.Instance.MemoryWarningHandler += MemoryWarning;
            PelviRio.Singleton<EventSystem>.Instance.DestroyLoadingSceneHandler += DestroyLoadingScene;
        }

        /// <summary>
        /// Removing a handler that was never added has no effect in C#. This makes it harmless on
        /// the Level.None path, where RegisterEvent never ran.
        /// </summary>
        private void UnRegisterEvent()
        {
            // If the EventSystem singleton no longer exists during teardown, nothing is
            // unsubscribed.
            if (PelviRio.Singleton<EventSystem>.Instance!=null)
            {
                PelviRio.Singleton<EventSystem>.Instance.MemoryWarningHandler -= MemoryWarning;
                PelviRio.Singleton<EventSystem>.Instance.DestroyLoadingSceneHandler -= DestroyLoadingScene;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!m_StartLoadingScene)
            {
                float progress = 0;
                progress =  AssetManager.Instance.LoadProgress;

                // Worked example: with 9 queue entries the step is 0.1. At index 3 with
                // LoadProgress 0.5, the value is (0.5 + 3) × 0.1 = 0.35. After the last entry the
                // value can reach at most (LoadProgress + 9) / 10.
                float value = (progress + m_LoadingIndex) * m_LoadingPercentStep;
                m_LoadingProgress.value = value;

                // The Moli indicator appears once the bar passes 0.3. It is activated at zero
                // scale so that it grows in from nothing.
                if (value > 0.3f)
                {
                    if(!m_LoadingMoli.gameObject.activeSelf)
                    {
                        m_LoadingMoli.gameObject.SetActive(true);
                        m_LoadingMoli.localScale = Vector3.zero;
                    }
                    if (value < 0.4f)
                    {
                        //(0.3,0.4) --> (0,1)
                        float moliScale = (value - 0.3f) * 10;
                        m_LoadingMoli.localScale = new Vector3(moliScale, moliScale);
                    }
                    else if (m_LoadingMoli.localScale.x < 1)
                    {
                        m_LoadingMoli.SetParent(m_LoadingProgress.handleRect, true);
                        m_LoadingMoli.localScale = Vector3.one;
                        // Keeps the indicator's local x at -220 or more relative to the handle.
                        if (m_LoadingMoli.localPosition.x < -220f)
                        {
                            Vector3 v = m_LoadingMoli.localPosition;
                            v.x = -220f;
                            m_LoadingMoli.localPosition = v;
                        }
                    }
                }
            }
            else
            {
                // Once the scene load has started, the bar stays full regardless of asset
                // progress.
                m_LoadingProgress.value = 1f;
            }
        }

        /// <summary>
        /// Jumps the cursor to the end of the queue. The callback of the in-flight request then
        /// increments it past Count, so LoadAsset skips every remaining queue entry and goes
        /// straight to the m_Pancache or end stage.
        /// </summary>
        void MemoryWarning(object obj, System.EventArgs arg)
        {
            m_LoadingIndex = m_CacheList.Count;
        }

        /// <summary>
        /// With caching disabled, loaded assets are cleared and the scene loads immediately.
        /// Otherwise the queue, dictionary and sprite list are rebuilt from scratch for this level.
        /// </summary>
        private void StartLoadingLevel(Level level)
        {
            if (AssetManager.Instance.CacheType != AssetCacheType.NotCache)
            {
                m_CacheData = LevelCacheDataManager.Instance.GetCacheList(level);
                m_SpriteCacheList = LevelCacheDataManager.Instance.GetSpriteCacheList(level);
                m_Pancache.Clear();
                m_CacheList.Clear();

                for (int i = 0; i < m_CacheData.Count; i++)
                {
                    var cacheData = new CacheData();
                    cacheData.Cache = m_CacheData[i];
                    cacheData.Count = 1;
                    m_CacheList.Add(cacheData);
                }

                {
                    // Battle gathers board, character and effect assets. World gathers lobby
                    // models, sprites and UI panels. Other levels only get the base list and
                    // tutorial assets.
                    if (level == Level.Battle)
                    {
                        AddCacheByLevel();
                    }
                    else if (level == Level.World)
                    {
                        AddOnBattleMatesModel();
                        AddUICache();
                    }

                    AddTutorialCache();

                    // The step is computed only after every Add call, because it depends on the
                    // final queue length. For example, 19 entries give totalCount 20 and a step of
                    // 0.05.
                    m_LoadingIndex = 0;
                    m_LoadingPanIndex = 0;
                    int totalCount = m_CacheList.Count + 1;
                    m_LoadingPercentStep = 1f / totalCount;

                    if (AssetManager.Instance.CacheType == AssetCacheType.CacheAll)
                    {
                    }
                    // Sprites are cached before the first asset request is made.
                    SpriteUtility.CacheSprite(m_SpriteCacheList);
                    LoadAsset();
                }
            }
            else
            {
                AssetManager.Instance.ClearAsset();
                StartCoroutine(EndLoadingCache());
            }
        }

        #region LoadAssetAsync
        /// <summary>
        /// Processes the queue one entry per call; each request's callback calls LoadAsset again.
        /// When the queue is done, Battle with a non-empty m_Pancache sends every dictionary entry
        /// at once. Any other case goes straight to EndLoadingCache.
        /// </summary>
        void LoadAsset()
        {
            if (m_LoadingIndex >= m_CacheList.Count)
            {
                if (LevelManager.Instance.LoadingLevel == Level.Battle && m_Pancache.Count > 0)
                {
                    foreach (var item in m_Pancache)
                    {
                        // Each dictionary entry is requested with its summed count. Completion is
                        // tracked only by LoadPanListCallBack counting callbacks, not by which
                        // entry finished.
                        AssetManager.Instance.CacheGameObject(item.Key, item.Value, LoadPanListCallBack);
                    }
                }
                else
                {
                    StartCoroutine(EndLoadingCache());
                }
            }
            else
            {
                CacheData data = m_CacheList[m_LoadingIndex];
                AssetManager.Instance.CacheGameObject(data.Cache, data.Count, LoadAssetCallBack);
            }
        }

        /// <summary>
        /// Completion handler shared by every m_Pancache request.
        /// </summary>
        void LoadPanListCallBack()
        {
            m_LoadingPanIndex++;
            // This fires only once the number of completed callbacks reaches the number of
            // dictionary entries. If m_Pancache is empty, no callback runs, so LoadAsset starts
            // EndLoadingCache directly instead.
            if (m_LoadingPanIndex >= m_Pancache.Count)
            {
                StartCoroutine(EndLoadingCache());
            }
        }

        /// <summary>
        /// Moves the cursor forward and requests the next entry. Each queue entry is requested only
        /// from the callback of the previous one.
        /// </summary>
        void LoadAssetCallBack()
        {
            m_LoadingIndex++;
            LoadAsset();
        }

        /// <summary>
        /// Yielding a plain value in a Unity coroutine waits one frame before the code continues.
        /// </summary>
        IEnumerator EndLoadingCache()
        {
            yield return 1;

            // For a first-time player heading anywhere but Main, the full-screen start movie plays
            // and two end-of-frame waits follow. Every other case saves a user data backup
            // instead.
            if (LevelManager.Instance.LoadingLevel != Level.Main && UserDataManager.Instance.IsPlayerFirstInGame)
            {
                Handheld.PlayFullScreenMovie("startmovie.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }
            else
            {
                UserDataManager.Instance.SaveBackUp();
                yield return 1;
            }
			m_StartLoadingScene = true;
            // Level.None and Level.Loading are both redirected to World. Every other level is
            // loaded as requested, with LoadingSceneEnd as the completion callback.
            if (LevelManager.Instance.LoadingLevel == Level.None || LevelManager.Instance.LoadingLevel == Level.Loading)
            {
                LevelManager.Instance.LoadLevel(Level.World, LoadingSceneEnd);
            }
            else
            {
                LevelManager.Instance.LoadLevel(LevelManager.Instance.LoadingLevel, LoadingSceneEnd);
            }

        }

        /// <summary>
        /// StopAllCoroutines also ends the ShowNextTips rotation.
        /// </summary>
        void LoadingSceneEnd()
        {
            StopAllCoroutines();
            // In Battle, when GameManager.FirstInPan is true, the screen is not destroyed here and
            // stays until the DestroyLoadingScene event arrives. In every other case it is
            // destroyed four frames later.
            if ((LevelManager.Instance.CurrentLevel != Level.Battle) || (PelviRio.Singleton<GameManager>.Instance.FirstInPan == false))
            {
                UnityTimer.Instance.WaitForFrame(4, () => { Destroy(gameObject); });
            }

        }

        #endregion
        void DestroyLoadingScene(object obj, System.EventArgs arg)
        {
            Destroy(gameObject);
        }

        #region AddCacheByLevel

        /// <summary>
        /// Only runs for Battle. Whole-asset names go into m_CacheList through AddCache, while
        /// per-cell board pieces and effects accumulate counts in m_Pancache through
        /// AddPanCacheToDic.
        /// </summary>
        void AddCacheByLevel()
        {
            var levelData = GameManager.Instance.CurrentLevelData;
            if (levelData != null)
            {
                AddCache(levelData.LevelLand);
                AddCacheByMates();
                AddCacheByEnemies(levelData);
                if (levelData.LimitType == LimitType.time)
                {
                    AddCache("FX_Timebegin");
                }
                else
                {
                    AddCache("FX_Tool_AddMoveHit");
                }
                // The reward panels are cached for level 1 while its pass reward has not been
                // collected, and for every High level.
                if ((GameUtility.GetLevelByLevelId(levelData.Id) == 1 && !UserDataManager.Instance.UserInfoData.HadGetPassLevel1Reward) || levelData.LevelType == LevelType.High)
                {
                    AddCache(CommonUIType.RandomReward);
                    AddCache(CommonUIType.GetReward);
                }

                if (levelData.LevelType == LevelType.Wanted)
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.WantedEndPanel);
                }
                else
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.GameEndPanel);
                }

                if (levelData.MaxMoleCount > 0)
                {
                    AddCache("FX_MoleNormal_Grassappear");
                }
            }

            // Without level data there is no board to read, so data stays null.
            var data = levelData != null ? LevelPanDataManager.Instance.GetData(levelData.LevelPanID) : null;
            if (data != null)
            {

                // Starts from the full board size and subtracts each Empty or Wall cell, leaving
                // the number of playable cells. For example, a board of 81 cells with 11 Empty or
                // Wall cells leaves 70.
                int blockCount = CoreDefine.PANWIDTH * CoreDefine.PANHEIGHT;

                var panBlocks = data.PanConfig;

                //用来显示strip的区域不算进方块数量
                for (int i = 0; i < panBlocks.Count; i++)
                {
                    for (int j = 0; j < panBlocks[i].Count; j++)
                    {
                        if (panBlocks[i][j] == (int)PanBlockType.Empty || panBlocks[i][j] == (int)PanBlockType.Wall)
                        {
                            blockCount--;
                        }
                        else
                        {
                            // Every other cell adds count 1 for its pan block type, so the
                            // dictionary ends up holding one instance per cell of that type.
                            AddCacheByPanBlockData(panBlocks[i][j], 1);
                        }
                    }
                }

                var transporters = data.TransporterConfig;
                if (transporters != null && transporters.Count > 0)
                {
                    for (int i = 0; i < transporters.Count; i++)
                    {
                        for (int j = 0; j < transporters[i].Count; j++)
                        {
                            if (CoreDefine.IsTransporter((TransporterType)transporters[i][j]))
                                AddCacheByTransporterData(transporters[i][j], 1);
                        }
                    }
                }

                // Each of the two background variants gets half the playable cells plus 4. With 70
                // cells that gives (int)35 + 4 = 39 each.
                int bgCount = (int)(blockCount * 0.5f) + 4;
                AddPanCacheToDic("Pre_PanBlock_BG_0", bgCount);
                AddPanCacheToDic("Pre_PanBlock_BG_1", bgCount);
                // Blocks 140001 through 140030 each get 45 % of the playable cells: 70 cells gives
                // (int)31.5 = 31 per id. AddCacheByBlockData then scales each prefab count by 1.4.
                int normalBlockCount = (int)(blockCount * 0.45f);
                for (int blockId = 140001; blockId <= 140030; blockId++)
                {
                    AddCacheByBlockData(blockId, normalBlockCount);
                }
                AddCacheByBlockData(140049, 5);
                AddPanCacheToDic("FX_five_exp", normalBlockCount);
                var blocks = data.BlockConfig;
                for (int i = 0; i < blocks.Count; i++)
                {
                    for (int j = 0; j < blocks[i].Count; j++)
                    {
                        // Layout ids at or below 140049 add nothing here. Each occurrence of a
                        // higher id adds 5 more, so repeated ids add up.
                        if (blocks[i][j] > 140049)
                        {
                            // Id 140092 expands to the whole crystal set at count 1, instead of 5
                            // of itself.
                            if (blocks[i][j] == 140092)
                            {
                                AddRandomCrystalCache(1);
                            }
                            else
                            {
                                AddCacheByBlockData(blocks[i][j], 5);
                            }
                        }
                    }
                }

                var buffs = data.BuffConfig;
                for (int i = 0; i < buffs.Count; i++)
                {
                    for (int j = 0; j < buffs[i].Count; j++)
                    {
                        // Every buff cell adds 3 instances of its buff assets.
                        AddCacheByBlockBuffData(buffs[i][j], 3);
                    }
                }

                var specialBlocks = data.SpecialBlocks;
                // Each entry adds its value as SpecialBlockWrapper instances. The bear sprite is
                // added once at most, because AddSpriteCache skips duplicates.
                foreach (var item in specialBlocks)
                {
                    AddPanCacheToDic("SpecialBlockWrapper", item.Value);

                    if (item.Value > 0)
                    {
                        AddSpriteCache("Block_Bear");
                    }
                }

				var extraBlocks = data.ExtraBlocks;
				for (int i = 0; i < extraBlocks.Count; i++) {
					for (int j = 0; j < extraBlocks [i].Count; j++) {
						var extraBlockData = BlockExtraDataManager.Instance.GetData (extraBlocks [i] [j]);
						if (extraBlockData != null) {
							AddPanCacheToDic (extraBlockData.Prefab);
						}
					}
				}
					
                var collects = data.CollectBlocks;
                foreach (var item in collects)
                {
                    // Only entries holding exactly two values are used. The second value is the
                    // instance count for the block id in the key.
                    if (item.Value.Count == 2)
                    {
                        AddCacheByBlockData(item.Key, item.Value[1]);
                    }
                }

                var collectSpots = data.CollectSpots;
                AddPanCacheToDic("FX_Frisbee_Collectspot", collectSpots.Count);



                // levelData cannot be null here, because data is only non-null when levelData
                // exists. Each limit type adds one fly effect.
                if (levelData.LimitType == LimitType.time)
                {
                    AddPanCacheToDic("FX_AddTimeFly");
                }
                else if (levelData.LimitType == LimitType.move)
                {
                    AddPanCacheToDic("FX_AddMoveFly");
                }
                AddPanCacheToDic("FX_Score", 20);
                AddPanCacheToDic("FX_FlyToPan", 20);
                AddPanCacheToDic("FX_Switch", 5);

                // Adds the queue entries Battle_EliminateCount_140001 through
                // Battle_EliminateCount_140006, four instances each.
                for (int i = 140001; i <= 140006; i++)
                {
                    string id = string.Format("Battle_EliminateCount_{0}", i);
                    AddCache(id, 4);
                }

                AddCache("Battle_DamageShow", 6);
            }
        }

        /// <summary>
        /// Adds a fixed set of seven block ids at the same count, plus one crystal switch effect.
        /// </summary>
        void AddRandomCrystalCache(int count)
        {
            AddCacheByBlockData(140092, count);
            AddCacheByBlockData(140107, count);
            AddCacheByBlockData(140105, count);
            AddCacheByBlockData(140103, count);
            AddCacheByBlockData(140106, count);
            AddCacheByBlockData(140102, count);
            AddCacheByBlockData(140104, count);
            AddPanCacheToDic("FX_Crystal_Switch");
        }

        /// <summary>
        /// 缓存指令块数据
        /// </summary>
        void AddCacheByBlockData(List<int> id, int count)
        {
            for (int i = 0; i < id.Count; i++)
            {
                AddCacheByBlockData(id[i], count);
            }
        }

        /// <summary>
        /// Unknown ids and a count of 0 or less are ignored. The prefab gets 1.4 × count,
        /// truncated: 31 becomes 43, 5 becomes 7 and 1 stays 1. Every effect list gets count.
        /// Sprites and BlockCacheDataManager extras are added when present.
        /// </summary>
        void AddCacheByBlockData(int id, int count)
        {
            var data = BlockInstanceDataManager.Instance.GetData(id);
            if (data != null && count > 0)
            {
                AddPanCacheToDic(data.Prefab, (int)(count * 1.4f));
                // Ids for which CoreDefine.IsSkillAndNotFive is true skip the animation and the
                // fly and hit character effects.
                if (!CoreDefine.IsSkillAndNotFive(id))
                {
                    AddPanCacheToDic(data.AniName, count);
                    AddPanCacheToDic(data.BlockFlyCharEffectData.EliNames, count);
                    AddPanCacheToDic(data.BlockHitCharEffectData.EliNames, count);
                }
                AddPanCacheToDic(data.ChooseHalo, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);
                // Ids for which CoreDefine.IsT is true skip the elimination effect names.
                if (!CoreDefine.IsT(id))
                {
                    AddPanCacheToDic(data.EffectData.EliNames, count);
                }
                AddSpriteCache(data.Name);
                AddSpriteCache(data.FallFx);
                var cacheData = BlockCacheDataManager.Instance.GetData(id);
                if (cacheData != null)
                {
                    AddPanCacheToDic(cacheData.CachePrefab, count);
                    AddSpriteCache(cacheData.CacheSprite);
                }
            }
        }

        void AddCacheByBlockBuffData(int id, int count)
        {
            var data = BlockBuffDataManager.Instance.GetData(id);
            if (data != null)
            {
                AddPanCacheToDic(data.Prefab, count);
                AddPanCacheToDic(data.EffectData.EliNames, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);

                AddSpriteCache(data.Name);
            }
        }

        /// <summary>
        /// Non-Normal pan block types add one BlockBG per call along with their sprite. Elimination
        /// and explosion effects always take count.
        /// </summary>
        void AddCacheByPanBlockData(int id, int count)
        {
            var data = PanBlockDataManager.Instance.GetData(id);
            if (data != null)
            {
                if (data.Id != (int)PanBlockType.Normal)
                {
                    AddPanCacheToDic("BlockBG");
                    AddSpriteCache(data.Name);
                }
                AddPanCacheToDic(data.EffectData.EliNames, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);

            }
        }

        /// <summary>
        /// Ids that are neither transporter-in nor transporter-out add nothing.
        /// </summary>
        void AddCacheByTransporterData(int id, int count)
        {
            if (CoreDefine.IsTransporterIn((TransporterType)id))
            {
                AddPanCacheToDic("Pre_TransIn", count);
            }
            else if (CoreDefine.IsTransporterOut((TransporterType)id))
            {
                AddPanCacheToDic("Pre_TransOut", count);
            }
        }

        /// <summary>
        /// 缓存战斗内伙伴的模型，武器攻击技能，普通技能
        /// </summary>
        void AddCacheByMates()
        {
            // The demo level uses the demo line-up. Otherwise the regular on-battle list is used.
            List<GameCharacterData> AllOnBattleCharacter = new List<GameCharacterData>();
            if (PelviRio.Singleton<GameManager>.Instance.CurrentLevel == GameUtility.DemoLevelID)
            {
                AllOnBattleCharacter = UserDataManager.Instance.UserCharacterData.GetDemoLevelOnBattleCharacter();
            }
            else
            {
                AllOnBattleCharacter = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false);
            }
            for (int i = 0; i < AllOnBattleCharacter.Count; i++)
            {
                // For each character this adds the model and skills, the CharacterSkill_ prefab
                // for its data id, and its equipment. The hero is handled afterwards by
                // AddHeroCache.
                AddCacheByOnePlayer((int)AllOnBattleCharacter[i].DataId);
                AddCacheBySkill(AllOnBattleCharacter[i].Data.NormalSkill);
                AddCacheBySkill(AllOnBattleCharacter[i].GetWeaponSkillId());
				AddCacheBySkill(AllOnBattleCharacter[i].GetWeaponAtkSkillId());
				AddCache($"CharacterSkill_{AllOnBattleCharacter[i].DataId}");
                CacheEquip(AllOnBattleCharacter[i]);
            }

            AddHeroCache();
        }

        void AddCacheByEnemies(LevelData data)
        {
            // Wanted levels cache every listed enemy. Any other level caches only its single Enemy
            // id.
            if (data.LevelType == LevelType.Wanted)
            {
                for (int i = 0; i < data.WantedEnemyList.Count; i++)
                {
                    AddCacheByOnePlayer(data.WantedEnemyList[i].CharacterId);
                }
            }
            else
            {
                AddCacheByOnePlayer(data.Enemy);
            }
        }


        /// <summary>
        /// Picks the demo hero on the demo level, otherwise the user's hero. heroData itself is
        /// used without a null check, so only its Data is tested.
        /// </summary>
        void AddHeroCache()
        {
            HeroData heroData = null;
            if (PelviRio.Singleton<GameManager>.Instance.CurrentLevel == GameUtility.DemoLevelID)
            {
                heroData = UserDataManager.Instance.UserCharacterData.GetDemoHero();
            }
            else
            {
                heroData = UserDataManager.Instance.UserCharacterData.HeroData;
            }

            if (heroData.Data != null)
            {
                var model = CharModelDataManager.Instance.GetData(heroData.Data.ModelId);
                if (model != null)
                {
                    // An equipped hero uses the plain model name and also caches its
                    // CharacterSkill_ prefab. Without a weapon only the "_NW" model variant is
                    // cached.
                    if (heroData.GetWeaponData() != null)
                    {
                        AddCache(model.ModelName);
                        AddCache($"CharacterSkill_{heroData.DataId}");
                    }
                    else
                    {
                        AddCache(model.ModelName + "_NW");
                    }
                }

                AddCacheBySkill(heroData.Data.NormalSkill);
                AddCacheBySkill(heroData.GetWeaponSkillId());
				AddCacheBySkill(heroData.GetWeaponAtkSkillId());


                CacheEquip(heroData);

                for (int i = 0; i < heroData.Data.ActiveSkill.Count; i++)
                {
                    AddCacheBySkill(heroData.Data.ActiveSkill[i]);
                }

                for (int i = 0; i < heroData.Data.PassiveSkill.Count; i++)
                {
                    AddCacheBySkill(heroData.Data.PassiveSkill[i]);
                }
            }
        }

        /// <summary>
        /// Unknown character ids are ignored. The model name goes into the queue, followed by the
        /// normal, active and passive skills.
        /// </summary>
        void AddCacheByOnePlayer(int charid)
        {
            var charData = CharacterDataManager.Instance.GetData(charid);
            if (charData != null)
            {
                var model = CharModelDataManager.Instance.GetData(charData.ModelId);
                if (model != null)
                {
                    AddCache(model.ModelName);
                }

                AddCacheBySkill(charData.NormalSkill);

                for (int i = 0; i < charData.ActiveSkill.Count; i++)
                {
                    AddCacheBySkill(charData.ActiveSkill[i]);
                }

                for (int i = 0; i < charData.PassiveSkill.Count; i++)
                {
                    AddCacheBySkill(charData.PassiveSkill[i]);
                }
            }
        }

        /// <summary>
        /// Unknown skill ids are ignored. Every particle referenced by the skill action is queued,
        /// along with the bullet.
        /// </summary>
        void AddCacheBySkill(int skillid)
        {
            var data = SkillDataManager.Instance.GetData(skillid);
            if (data != null)
            {
                AddCacheByParticle(data.SkillAction.PreParticle);
                AddCacheByParticle(data.SkillAction.AtkParticle);
                AddCache(data.SkillAction.Bullet);
                AddCacheByParticle(data.SkillAction.BulletParticle);
                AddCacheByParticle(data.SkillAction.AoeParticle);
                AddCacheByParticle(data.SkillAction.HiterParticle);

                // Block skills also pre-cache the block and buff they create and their fly
                // effects.
                if (data.Type == SkillType.Block)
                {
                    BlockSkillData blockSkillData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
                    if (blockSkillData != null)
                    {
                        AddCacheByBlockData(blockSkillData.ToType, 1);
                        AddCache(blockSkillData.FlyName, 5);
                        AddCache(blockSkillData.FlyEndEffect,5);
                        AddCacheByBlockBuffData(blockSkillData.ToBuffType,1);
                        // One profile instance per cell of the target area, with a minimum of 1. A
                        // 3×2 area gives 6, and a 0×0 area gives 1.
                        int blockCount = blockSkillData.ToTargetArg2.width * blockSkillData.ToTargetArg2.height;
                        AddPanCacheToDic(blockSkillData.ProfileName, Mathf.Max(1, blockCount));
                    }
                }
            }
        }

        void AddCacheByParticle(int particleid)
        {
            var data = ParticleDataManager.Instance.GetData(particleid);
            if (data != null)
            {
                AddCache(data.ParticleName);
            }
        }
        #endregion

        #region AddUICache
        /// <summary>
        /// Only runs for World. It queues lobby character models, skill type sprites, equipment and
        /// the next level's preview assets.
        /// </summary>
        void AddOnBattleMatesModel()
        {
            var onbattleList = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false);
            // On the first level, before the StartGame tutorial is done, character 60003 is
            // appended to the list being cached.
            if (UserDataManager.Instance.UserLevelData.CurrentLevelIndex == 0 && !PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TutorialType.StartGame))
            {
                onbattleList.Add(new GameCharacterData( 60003));
            }
            // One AvatarRender per listed character, plus one more.
            AddCache("AvatarRender",onbattleList.Count+1);
            for (int i = 0; i < onbattleList.Count; i++)
            {
                var model = CharModelDataManager.Instance.GetData(onbattleList[i].Data.ModelId);
                if (model != null)
                {
                    AddCache(model.ModelName);
                }
                CacheBlockTypeSprite(onbattleList[i].GetWeaponBlockType());
                CacheEquip(onbattleList[i]);
            }


            var heroData = UserDataManager.Instance.UserCharacterData.HeroData;
            if (heroData.Data != null)
            {
                var model = CharModelDataManager.Instance.GetData(heroData.Data.ModelId);
                if (model != null)
                {
                    if (heroData.GetWeaponData() != null)
                    {
                        AddCache(model.ModelName);
                    }
                    else
                    {
                        AddCache(model.ModelName + "_NW");
                    }
                }
                var list = heroData.AllBlockType;
                for (int i = 0; i < list.Count; i++)
                {
                    CacheBlockTypeSprite(list[i]);
                }
                CacheEquip(heroData);
            }

            LevelData level = null;
            // Chooses the level to preview: 150001 when the current level is 0, the next level
            // when one exists, otherwise the current level.
            if (UserDataManager.Instance.UserLevelData.CurrentLevel == 0)
            {
                level = LevelDataManager.Instance.GetData(150001);
            }
            else if (!UserDataManager.Instance.UserLevelData.IsCurrentMaxLevel())
            {
                level = LevelDataManager.Instance.GetData((int)UserDataManager.Instance.UserLevelData.CurrentLevel + 1);
            }
            else
            {
                level = LevelDataManager.Instance.GetData((int)UserDataManager.Instance.UserLevelData.CurrentLevel);
            }
            if (level != null)
            {
                GameUIManager.Instance.CacheUI(UIPanelType.LevelPanel);
                SpriteUtility.GetPortrait((int)UserDataManager.Instance.UserInfoData.IconIndex);
                if (level.LevelType == LevelType.Normal)
                {
                    AddSpriteCache(level.LevelIcon);
                }
                else if (level.LevelType == LevelType.High)
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.HighLevelPanel);
                        // High levels cache each level in the pool: the enemy model, every reward
                        // icon, and a background and frame pair chosen by whether the reward is a
                        // Piece.
                        List<int> list2 = LevelDataManager.Instance.GetAllHighLevelByPool(level.LevelPool);

                    for (int i = 0; i < list2.Count; i++)
                    {
                        LevelData dt = LevelDataManager.Instance.GetData(list2[i]);
                        if (dt != null)
                        {
                            CharacterData cdt = CharacterDataManager.Instance.GetData(dt.Enemy);
                            if (cdt != null)
                            {
                                CharModelData mdt = CharModelDataManager.Instance.GetData(cdt.ModelId);
                                if (mdt != null)
                                {
                                    AddCache(mdt.ModelName);
                                }
                            }

                            List<UserItemData> allRewards = HighLevelRewardDataManager.Instance.GetAllRewardByLevel(dt.Id);
                            for (int j = 0; j < allRewards.Count; j++)
                            {
                                AddSpriteCache(allRewards[j].Data.ItemIcon);
                                if (allRewards[j].Data.ItemType == ItemType.Piece)
                                {
                                    AddSpriteCache("icon_PieceBg0");
                                    AddSpriteCache("icon_PieceFrame0");
                                }
                                else
                                {
                                    AddSpriteCache("icon_Bg1");
                                    AddSpriteCache("icon_Frame2");
                                }
                            }
                        }
                    }
                }
                // The energy panel is cached only when the user cannot currently afford the level
                // cost.
                if (UserDataManager.Instance.UserCurrencyData.Energy < level.LevelCost)
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.EnergyPanel);
                }
            }
        }

        /// <summary>
        /// Queues the item object of every equipment id that resolves to AvatarItemData. Unknown
        /// ids are skipped.
        /// </summary>
        void CacheEquip(GameCharacterData data)
        {
            var list = data.EquipmentInfo();
            for (int i = 0; i < list.Count; i++)
            {
                AvatarItemData info = AvatarItemDataManager.Instance.GetData(list[i]);
                if (info != null)
                {
                    AddCache(info.ItemObjectName);
                }
            }
        }

        /// <summary>
        /// BlockType.NONE is skipped. Other types map to "SkillShow_" plus the type's numeric
        /// value.
        /// </summary>
        void CacheBlockTypeSprite(BlockType type)
        {
            if (type != BlockType.NONE)
            {
                string iconName = "SkillShow_" + (int)type;
                AddSpriteCache(iconName);
            }
        }

        void AddUICache()
        {
            int levelIndex = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;

            // Past level index 3 the main lobby panels are cached. New-mask flags are refreshed
            // first so the checks below read current state.
            if (levelIndex > 3)
            {
                GameUIManager.Instance.RefreshAllNewMask();
                    if (GameUIManager.Instance.GetIsNewMask(NewMaskType.Sign) || GameUIManager.Instance.GetIsNewMask(NewMaskType.SevenDayReward))
                    {
                        GameUIManager.Instance.CacheUI(UIPanelType.ActivePanel);
                    }
                GameUIManager.Instance.CacheUI(UIPanelType.WorldTreePanel);
                GameUIManager.Instance.CacheUI(UIPanelType.CharacterSystemPanel);
                GameUIManager.Instance.CacheUI(UIPanelType.LvUpSystemPanel);
                GameUIManager.Instance.CacheUI(UIPanelType.CallHallPanel);
                GameUIManager.Instance.CacheUI(UIPanelType.CallStorePanel);
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.StarQuest))
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.StarQuestPanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.WantedCanPlay))
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.WantedPanel);
                    // Picks a random Wanted level and queues all of its enemies.
                    LevelData leveldata = LevelDataManager.Instance.GetSafeData(LevelDataManager.Instance.RandomWantedLevel());
                    for (int i = 0; i < leveldata.WantedEnemyList.Count; i++)
                    {
                        AddCacheByOnePlayer( leveldata.WantedEnemyList[i].CharacterId);
                    }
                }
                GameUIManager.Instance.CacheUI(UIPanelType.DivinationPanel);
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CharStore))
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.CharStorePanel);
                }
                if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem))
                {
                    GameUIManager.Instance.CacheUI(UIPanelType.PackagePanel);
                    AddCache("FX_compose");
                }
            }

            // Specific level indices cache the panels their pending tutorial needs, but only while
            // that tutorial is incomplete.
            switch (levelIndex)
            {
                case 0:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.StartGame))
                    {
                        GameUIManager.Instance.CacheUI(UIPanelType.CallHallPanel);
                        GameUIManager.Instance.CacheUI(UIPanelType.CallStorePanel);
                        GameUIManager.Instance.CacheUI(UIPanelType.NewCharPanel);
                        GameUIManager.Instance.CacheUI(UIPanelType.BattleSystemPanel);
                    }
                    break;
                case 1:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.EquipWeapon))
                    {
                        GameUIManager.Instance.CacheUI(UIPanelType.CharacterSystemPanel);
                        GameUIManager.Instance.CacheUI(UIPanelType.LvUpSystemPanel);
                        AddCache("Char_MoLi_xiulian");
                        AddCache("Char_MoLi_toulan");
                        GameUIManager.Instance.CacheUI(UIPanelType.EquipmentSystemPanel);
                    }
                    break;
                case 6:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.ChangeName))
                    {
                        GameUIManager.Instance.CacheUI(UIPanelType.SettingPanel);
                    }
                    break;
                case 10:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.GetHonghunPiece))
                    {
                        GameUIManager.Instance.CacheUI(UIPanelType.PackagePanel);
                        GameUIManager.Instance.CacheUI(UIPanelType.CharacterSystemPanel);
                        GameUIManager.Instance.CacheUI(UIPanelType.EquipmentSystemPanel);
                    }
                    break;
            }


        }

        /// <summary>
        /// Only Battle has tutorial caching. The plot prefab is loaded synchronously and cached
        /// directly through AssetManager, outside m_CacheList, so it does not count toward the
        /// progress bar.
        /// </summary>
        void AddTutorialCache()
        {
            Level nextlevel = LevelManager.Instance.LoadingLevel;
            if (nextlevel == Level.Battle)
            {
                int levelid = GameManager.Instance.CurrentLevel;
                TutorialData canTutorialData = TutorialDataManager.Instance.GetCanStartTutorialData(levelid, TutorialStartType.StartBattle);
                if (canTutorialData != null)
                {
                    GameObject resObj = AssetManager.Instance.Load<GameObject>(canTutorialData.PlotName);
                    AssetManager.Instance.CacheGameObject(canTutorialData.PlotName, 1, null);

                    if (resObj != null)
                    {
                        // Passing true includes inactive children, so every dialogue unit's
                        // ManualName is queued.
                        var unitList = resObj.GetComponentsInChildren<PlotScene.DialoguePlotUnit>(true);
                        for (int i = 0; i < unitList.Length; i++)
                        {
                            AddCache(unitList[i].ManualName);
                        }
                        AddCache("_BattlePlotDialogue");
                        AddCache("_PlotMask");
                    }
                }
            }
            else if (nextlevel == Level.World)
            {
            }
        }
        #endregion



        /// <summary>
        /// The enum member's name is used as the asset name.
        /// </summary>
        void AddCache(CommonUIType type)
        {
            AddCache(type.ToString());
        }

        /// <summary>
        /// The name is trimmed, and empty names are skipped. A name already in the queue keeps its
        /// first count: AddCache("X") followed by AddCache("X", 5) leaves a count of 1.
        /// </summary>
        void AddCache(string filename, int count = 1)
        {
            filename = filename.Trim();
            if (!string.IsNullOrEmpty(filename) && !m_CacheList.Exists((s) => { return s.Cache == filename; }))
            {
                var cacheData = new CacheData();
                cacheData.Cache = filename;
                cacheData.Count = count;
                m_CacheList.Add(cacheData);
            }
        }

        /// <summary>
        /// Counts add up per name: two calls adding 20 each give 40. Null or empty names and counts
        /// of 0 or less are ignored.
        /// </summary>
        void AddPanCacheToDic(string name, int count = 1)
        {
            if (!string.IsNullOrEmpty(name) && count > 0)
            {
                if (m_Pancache.ContainsKey(name))
                {
                    m_Pancache[name] = m_Pancache[name] + count;
                }
                else
                {
                    m_Pancache[name] = count;
                }
            }
        }

        /// <summary>
        /// A null list is ignored. Each name goes through the single-name overload with the same
        /// count.
        /// </summary>
        void AddPanCacheToDic(List<string> name, int count = 1)
        {
            if (name != null)
            {
                for (int i = 0; i < name.Count; i++)
                {
                    AddPanCacheToDic(name[i], count);
                }
            }
        }

        /// <summary>
        /// Names are trimmed before the duplicate check. Empty names are skipped.
        /// </summary>
        void AddSpriteCache(string name)
        {
            name = name.Trim();
            if (!string.IsNullOrEmpty(name) && !m_SpriteCacheList.Contains(name))
            {
                m_SpriteCacheList.Add(name);
            }
        }

        void AddSpriteCache(List<string> name)
        {
            if (name != null)
            {
                for (int i = 0; i < name.Count; i++)
                {
                    AddSpriteCache(name[i]);
                }
            }
        }


        /// <summary>
        /// Rebuilds the tip lists from scratch, then starts the rotation. Up to m_MaxTipCount text
        /// ids and one image id are taken from the keys returned by ListExtension.RandomSelectList.
        /// The chosen image's sprite is cached before the first display.
        /// </summary>
        void InitLoadingTips()
        {
            m_TipTextList.Clear();
            m_TipImageDataList.Clear();
            m_TipCurrentIndex = 0;

            Dictionary<int, CSVData> tipTextDatadic = TipTextDataManager.Instance.m_DataList;
            Dictionary<int, CSVData> tipImageDatadic = TipImageDataManager.Instance.m_DataList;
            List<int> tipTextIds = new List<int>(tipTextDatadic.Keys);
            List<int> keys = ListExtension.RandomSelectList(tipTextIds, m_MaxTipCount);
            for (int i = 0; i < keys.Count; i++)
            {
                TipTextData data = tipTextDatadic[keys[i]] as TipTextData;
                m_TipTextList.Add(data.Text);
            }
            List<int> tipImageIds = new List<int>(tipImageDatadic.Keys);
            keys = ListExtension.RandomSelectList(tipImageIds, 1);
            for (int i = 0; i < keys.Count; i++)
            {
                TipImageData data = tipImageDatadic[keys[i]] as TipImageData;
                m_TipImageDataList.Add(data);
                SpriteUtility.CacheSprite(data.ImageName);
            }
            StartCoroutine(ShowNextTips());
        }

        /// <summary>
        /// Both tip lists must be non-empty here, since the index is taken modulo their counts.
        /// With 3 texts and 1 image, call 4 (index 4) shows text 1 and image 0.
        /// </summary>
        IEnumerator ShowNextTips()
        {
            int index = m_TipCurrentIndex % m_TipTextList.Count;
            m_TipText.text = m_TipTextList[index];

            index = m_TipCurrentIndex % m_TipImageDataList.Count;
            TipImageData imageData = m_TipImageDataList[index];
            m_TipImage.sprite = SpriteUtility.GetSprite(imageData.ImageName);
            m_TipImage.SetNativeSize();
            // An ImagePos with exactly two values sets the image position. Any other length falls
            // back to (320, 630).
            if (imageData.ImagePos.Count == 2)
            {
                m_TipImage.transform.localPosition = new Vector3(imageData.ImagePos[0], imageData.ImagePos[1]);
            }
            else
            {
                m_TipImage.transform.localPosition = new Vector3(320, 630);
            }

            m_TipCurrentIndex++;
            yield return new WaitForSeconds(5);
            // Each run starts the next one after five seconds. Rotation continues until
            // StopAllCoroutines in LoadingSceneEnd or until the object is destroyed.
            StartCoroutine(ShowNextTips());
        }
    }
}
