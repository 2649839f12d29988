/*
 * Spawns pooled visual effects for the puzzle board through AssetManager, under FrontRoot or
 * BackRoot, and places them from board coordinates supplied by the scene. Each effect is despawned
 * by an AssetManager delay, a DOTween completion callback, or the manager's own Timer. AtStart
 * must run before any other method, because it supplies the scene, camera and Timer; Update ticks
 * that Timer. PlaySkillFX routes skill effects to the line, square or same-colour player by
 * FindBlockMethods. Most effect names and lifetimes come from BlockInstanceDataManager or
 * BlockEffectDataManager entries.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using Garvibex;
using PelviRio;


namespace Garvibex.Core
{
    public class PuzzleFXManager : MonoBehaviour
    {
        /// <summary>
        /// Asset names passed to AssetManager.LoadInstance.
        /// </summary>
        public const string FX_BlockCollect = "FX_BlockCollect";
        public const string FX_Score = "FX_Score";
        public const string FX_FlyToPan = "FX_FlyToPan";

        private PuzzlePanScene m_panScene;
        /// <summary>
        /// Created in AtStart and ticked in Update. The combo, general-pool and grass callbacks run
        /// through it, so they fire only while this component updates.
        /// </summary>
        private Timer m_timer;
        Camera m_panCamera;
        public Camera PanCamera
        {
            get { return m_panCamera; }
        }


        // 添加游戏场景中常用的两个根节点
        public GameObject FrontRoot;

        public GameObject BackRoot;

        public void AtStart(PuzzlePanScene scene)
        {
            m_panScene = scene;
            m_panCamera = scene.PanCamera;
            m_timer = new Timer();
        }


        #region collect block

        /// <summary>
        /// 收集block
        /// </summary>
        /// <param name="type">block type</param>
        /// <param name="from">从attackArea.localPosition 开始</param>
        /// <param name="to">至 Vector3.zero</param>
        public void CollectBlock(BlockType type, Vector3 from, Vector3 to)
        {
            // Only normal types get an icon; a type whose enum name is X uses sprite
            // Block_X_Normal. The icon tweens to `to` over 1 s with OutQuad and despawns on
            // completion. Any other type only logs an error.
            if (CoreDefine.IsNormal(type))
            {
                string spName = string.Format("Block_{0}_Normal", type.ToString());
                GameObject iconObj = AssetManager.Instance.LoadInstance(FX_BlockCollect, FrontRoot.transform, from, Vector3.zero, Vector3.one);
                iconObj.transform.GetComponent<Image>().sprite = SpriteUtility.GetSprite(spName);
                iconObj.transform.DOLocalMove(to, 1.0f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    AssetManager.Instance.DeSpawn(iconObj);
                });
            }
            else
            {
                Debug.LogError("this block can't collect");
            }
        }
        #endregion


        #region 消除 motion
        /// <summary>
        /// 播放消除动效
        /// </summary>
        /// <param name="data"></param>
        /// <param name="position"></param>
        public void PlayEliminateFX(BlockEffectData data, Vector3 position)
        {
            // A null or empty effect list returns at once.
            if (data.EliNames == null || data.EliNames.Count == 0)
            {
                return;
            }
            for (int i = 0; i < data.EliNames.Count; i++)
            {
                string effectname = data.EliNames[i];
                // z is forced to -30 for every spawned effect. Each listed effect is loaded at the
                // same point.
                position.z = -30f;
                GameObject effectObject = AssetManager.Instance.LoadInstance(effectname, FrontRoot.transform, position,
                    Vector3.zero, Vector3.one);
                if (effectObject != null)
                {
                    effectObject.SetActive(true);
                    AssetManager.Instance.DeSpawn(effectObject, data.EliTime, 1f);
                }
            }
        }

        /// <summary>
        /// 连击特效
        /// </summary>
        /// <param name="combo">>= 3</param>
        public void PlayComboFX(int combo)
        {
            // Combos below 3 do nothing. The check on AOYI and the Running stage happens when the
            // 0.08 s timer fires, not at call time. For combo 4, the audio is the
            // Audio_EliminateCombo name plus 4, and the effect is FX_Combo_4, moved to the world
            // origin and despawned after 1 s.
            if (combo >= 3)
            {
                m_timer.AddTimerEvent(0.08f, () =>
                {
                    if (!m_panScene.AOYI.activeSelf && m_panScene.CurrentStage == PanStage.Running)
                    {
                        string audio = string.Format("{0}{1}", AudioType.Audio_EliminateCombo.ToString(), combo);
                        AudioManager.Instance.Play(audio);

                        string effectname = string.Format("FX_Combo_{0}", combo);
                        GameObject effectObject = AssetManager.Instance.LoadInstance(effectname, FrontRoot.transform, Vector3.zero,
                            Vector3.zero, Vector3.one);
                        if (effectObject != null)
                        {
                            effectObject.transform.position = Vector3.zero;
                            AssetManager.Instance.DeSpawn(effectObject, 1.0f);
                        }
                    }
                });
            }
        }
        #endregion


        #region add score, block fly to pan
        /// <summary>
        /// 增加遍历的特效
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="score"></param>
        public void PlayAddScoreFX(Vector3 pos, int score)
        {
            pos = FrontRoot.transform.InverseTransformPoint(pos);
            pos.z = -150f;
        }

        /// <summary>
        /// Plays the block fly to pan (水滴).
        /// </summary>
        public void PlayBlockFlyToPanFX(Vector3 from, Vector3 to, float duration, Ease type = Ease.Linear)
        {
            // The effect is loaded at `from`, tweened in FrontRoot local space to `to` with the
            // given ease, and despawned when the tween completes.
            GameObject flyFX = AssetManager.Instance.LoadInstance(FX_FlyToPan, FrontRoot.transform, from, Vector3.zero,
                Vector3.one);
            flyFX.transform.DOLocalMove(to, duration).SetEase(type).OnComplete(() =>
            {
                AssetManager.Instance.DeSpawn(flyFX);
            });
        }
        #endregion

        #region skill

        /// <summary>
        /// 技能action
        /// </summary>
        /// <param name="arg"></param>
        public void PlaySkillFX(SkillFXArg arg)
        {
            // Line methods are checked first, then square methods, then SameColor and AllBlocks;
            // anything else only logs an error.
            if (CoreDefine.IsLineMethod(arg.Method))
            {
                PlayEliminateLineFX(arg.MatchType, arg.Center, arg.Method);
            }
            else if (CoreDefine.IsSquareMethod(arg.Method))
            {
                PlayEliminateSquareFX(arg.MatchType, arg.Center, arg.Method);
            }
            else if (arg.Method == FindBlockMethods.SameColor || arg.Method == FindBlockMethods.AllBlocks)
            {
                PlayAllSameColorFX(arg.Center, arg.Children);
            }
            else
            {
                Debug.LogError("Not a skill fx !");
            }

        }



        public void PlayAllSameColorFX(Coordinate start, List<ICollectable> targets)
        {
            // The trail flies for 0.6 s and each hit explosion lasts the rest of FIVETIME (1.2 -
            // 0.6 = 0.6 s). The trail effects therefore end together with the centre explosion,
            // which lives the full FIVETIME.
            float effctTime = PuzzleFxDefine.FIVETIME;
            float flyTime = 0.6f;
            float expTime = effctTime - flyTime;
            //5消音效
            AudioManager.Instance.Play(AudioType.Audio_FiveCast);
            //火花效果
            BlockEffectData expData = BlockInstanceDataManager.Instance.GetData(140049).EffectData;
            for (int i = 0; i < targets.Count; i++)
            {
                Coordinate toCoord = targets[i].Coord;
                var tblock = targets[i] as CoreBlock;
                var buffblock = targets[i] as CoreBlockBuff;
                // && binds tighter than ||, so a target qualifies as either a CoreBlock whose
                // MatchType is not None or any CoreBlockBuff.
                if (tblock != null && tblock.MatchType != MatchType.None || buffblock != null)
                {
                    // Both ends are converted from world space into FrontRoot local space with z
                    // zeroed, so the local-space tween travels in the board's plane.
                    Vector3 pos = m_panScene.CoordinateToWorldPosition(start);
                    pos = FrontRoot.transform.InverseTransformPoint(pos);
                    pos.z = 0f;
                    Vector3 destPos = m_panScene.CoordinateToWorldPosition(toCoord);
                    destPos = FrontRoot.transform.InverseTransformPoint(destPos);
                    destPos.z = 0f;

                    GameObject flyObj = AssetManager.Instance.LoadInstance("FX_5xiaoTrail", FrontRoot.transform, pos, Vector3.zero, Vector3.one);

                    // On arrival the trail despawns after 0.2 s, and a hit explosion is spawned
                    // under BackRoot at destPos for expTime.
                    flyObj.transform.DOLocalMove(destPos, flyTime).SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        AssetManager.Instance.DeSpawn(flyObj, 0.2f);
                        GameObject expObj = AssetManager.Instance.LoadInstance(expData.ExplodeName, BackRoot.transform, destPos, Vector3.zero, Vector3.one);
                        AssetManager.Instance.DeSpawn(expObj, expTime);
                    });
                }
            }
            Vector3 centerPos = m_panScene.CoordinateToWorldPosition(start);
            centerPos = FrontRoot.transform.InverseTransformPoint(centerPos);
            centerPos.z = 0f;
            // The centre explosion is spawned only when the prefab name is non-empty, and lives
            // for the whole effect time.
            if (!string.IsNullOrEmpty(expData.ExplodeName))
            {
                GameObject effectObject = AssetManager.Instance.LoadInstance(expData.ExplodeName, BackRoot.transform, centerPos,
                    Vector3.zero, Vector3.one);
                AssetManager.Instance.DeSpawn(effectObject, effctTime);

            }
        }

        /// <summary>
        /// 消除发光颜色块juzhen
        /// </summary>
        /// <param name="matchType">Match type.</param>
        /// <param name="startCoord">Coord.</param>
        public void PlayEliminateSquareFX(MatchType matchType, Coordinate startCoord, FindBlockMethods method)
        {
            Vector3 pos = m_panScene.CoordinateToWorldPosition(startCoord);
            // GetSkillIdFromMatchType picks the block id whose explode type matches `method`, and
            // that id's EffectData supplies both effects.
            int skillId = GetSkillIdFromMatchType(matchType, method);
            // When this is called directly with a non-square method, only a log line is written.
            if (CoreDefine.IsSquareMethod(method))
            {
                BlockEffectData effectData = BlockInstanceDataManager.Instance.GetData(skillId).EffectData;
                if (effectData != null)
                {
                    pos = FrontRoot.transform.InverseTransformPoint(pos);
                    pos.z = -50f;
                    // The explosion and the square effect are independent: each spawns only when
                    // its name is non-empty, with its own lifetime (ExpTime or EliTime), at z =
                    // -50.
                    if (!string.IsNullOrEmpty(effectData.ExplodeName))
                    {
                        GameObject effectObject = AssetManager.Instance.LoadInstance(effectData.ExplodeName, FrontRoot.transform, pos,
                            Vector3.zero, Vector3.one);
                        AssetManager.Instance.DeSpawn(effectObject, effectData.ExpTime);
                    }
                    if (!string.IsNullOrEmpty(effectData.EliNames[0]))
                    {
                        GameObject squareObj = AssetManager.Instance.LoadInstance(effectData.EliNames[0], FrontRoot.transform,
                            pos, Vector3.zero, Vector3.one);
                        AssetManager.Instance.DeSpawn(squareObj, effectData.EliTime);
                    }
                }
            }
            else
            {
                Debug.Log("Error to find square!");
            }
        }

        /// <summary>
        /// 消除发光颜色块zhixian
        /// </summary>
        /// <param name="matchType">Match type.</param>
        /// <param name="startCoord">Coord.</param>
        public void PlayEliminateLineFX(MatchType matchType, Coordinate startCoord, FindBlockMethods method)
        {
            Vector3 localPos = m_panScene.CoordinateToWorldPosition(startCoord);
            Vector3 pos = BackRoot.transform.InverseTransformPoint(localPos);
            pos.z = 0;
            // A None match type falls back to Warrior so the block-type lookup still finds effect
            // data.
            if (matchType == MatchType.None)
            {
                matchType = MatchType.Warrior;
            }
            int blockType = CoreDefine.MatchTypeToTType(matchType);
            BlockEffectData effectData = BlockInstanceDataManager.Instance.GetData(blockType).EffectData;
            string lineFXString = effectData.EliNames[0];
            float lineFXTime = effectData.EliTime;

            List<Quaternion> quaternions = new List<Quaternion>();
            // Each rotation is one beam leaving the start cell: Column gives up and down, Row
            // gives right and left, Cross gives all four, and X gives four diagonals. LeftLean and
            // RightLean give one diagonal pair each. An unknown method leaves the list empty, so
            // only the error is logged.
            switch (method)
            {
                case FindBlockMethods.Column:
                    quaternions.Add(Quaternion.Euler(0f, 0f, 90f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, -90f));
                    break;
                case FindBlockMethods.Row:
                    quaternions.Add(Quaternion.Euler(0f, 0f, 0f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, 180f));
                    break;
                case FindBlockMethods.Cross:
                    quaternions.Add(Quaternion.Euler(0f, 0f, 0f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, 180f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, 90f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, -90f));
                    break;
                case FindBlockMethods.X:

                    quaternions.Add(Quaternion.Euler(0f, 0f, 45f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, -45f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, 135f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, -135f));
                    break;
                case FindBlockMethods.LeftLean:
                    quaternions.Add(Quaternion.Euler(0f, 0f, 45f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, -135f));
                    break;
                case FindBlockMethods.RightLean:
                    quaternions.Add(Quaternion.Euler(0f, 0f, -45f));
                    quaternions.Add(Quaternion.Euler(0f, 0f, 135f));
                    break;
                default:
                    Debug.LogError("not a line Fx , please check ");
                    break;
            }
            for (int i = 0; i < quaternions.Count; i++)
            {
                Quaternion q = quaternions[i];
                GameObject lineFX = AssetManager.Instance.LoadInstance(lineFXString, FrontRoot.transform, pos,
                    Vector3.zero, Vector3.one);
                // eulerAngles.z comes back in the 0 to 360 range, so -90 arrives as 270 and -45 as
                // 315 before the int cast picks a coordinate step.
                float angle = q.eulerAngles.z;
                Coordinate step = CoreUtility.GetCoordinateStepFromAngle((int)angle);
                // The walk goes from the start cell along the step until the first cell passing
                // CoreDefine.IsBone. When one is found, the beam's x scale is multiplied by
                // distance / kLineFXLength; a distance of 0.6 × PANWIDTH halves it. Without a hit,
                // the prefab's own scale is kept.
                Coordinate destC = m_panScene.Pan.GetFirstBoneCoordinate(startCoord, step,
                    CoreDefine.IsBone);
                if (destC != Coordinate.Default)
                {
                    Coordinate distance = destC - startCoord;
                    float length = distance.Length();
                    float lengthRate = length / kLineFXLength;
                    Vector3 localScale = lineFX.transform.localScale;
                    lineFX.transform.localScale = new Vector3(localScale.x * lengthRate, localScale.y, localScale.z);
                }
                lineFX.transform.localRotation = q;
                AssetManager.Instance.DeSpawn(lineFX, lineFXTime);
            }
        }
        #endregion


        /// <summary>
        /// The beam length, in board cells, that corresponds to the prefab's unscaled x size.
        /// </summary>
        private float kLineFXLength = CoreDefine.PANWIDTH * 1.2f;
        GameObject m_chooseHalo;

        public void PlayBlockChooseFX(Coordinate coord)
        {
            PuzzleBlockWrapper wrapper = m_panScene[coord];
            // Cleared before loading, so a block with no halo name leaves nothing for
            // HideBlockChooseFX to despawn.
            m_chooseHalo = null;

            string chooseHalo = wrapper.Block.Data.ChooseHalo;
            if (!string.IsNullOrEmpty(chooseHalo))
            {
                // 点击特效
                m_chooseHalo = AssetManager.Instance.LoadInstance(chooseHalo, FrontRoot.transform, Vector3.zero,
                    Vector3.zero, Vector3.one);
                // The halo is placed at the block's world position, computed with an extra offset
                // argument.
                m_chooseHalo.transform.position = m_panScene.CoordinateToWorldPosition(coord, new Vector2(-1f, 0f));
            }
        }

        public void HideBlockChooseFX()
        {
            // Unity's object-to-bool test is false for both null and destroyed objects.
            if (m_chooseHalo)
            {
                AssetManager.Instance.DeSpawn(m_chooseHalo);
            }
        }

        public void PlaySwitchFailFX(Coordinate c1, Coordinate c2)
        {
            // Each of the two cells gets its own FX_Switch under BackRoot, and each lives for the
            // SwitchFail entry's EliTime.
            Coordinate[] cs = new Coordinate[] { c1, c2 };
            for (int i = 0; i < cs.Length; i++)
            {
                GameObject switchFailFX = AssetManager.Instance.LoadInstance("FX_Switch", BackRoot.transform, Vector3.zero,
                    Vector3.zero, Vector3.one);
                switchFailFX.transform.position = m_panScene.CoordinateToWorldPosition(cs[i]);
                // 获取这个fx的特效数据
                BlockEffectData effectData = BlockEffectDataManager.Instance.GetData((int)PuzzleFxDefine.PuzzleFxId.SwitchFail);
                AssetManager.Instance.DeSpawn(switchFailFX, effectData.EliTime);
            }
        }

        public void PlayCrystalSwitchFX(Coordinate c)
        {
            GameObject crystalSwitchFX = AssetManager.Instance.LoadInstance("FX_Crystal_Switch", FrontRoot.transform,
                Vector3.zero, Vector3.zero, Vector3.one);
            crystalSwitchFX.transform.position = m_panScene.CoordinateToWorldPosition(c);

            // The lifetime comes from the CrystalSwitch effect data entry.
            BlockEffectData effectData = BlockEffectDataManager.Instance.GetData((int)PuzzleFxDefine.PuzzleFxId.CrystalSwitch);
            AssetManager.Instance.DeSpawn(crystalSwitchFX, effectData.EliTime);
        }


        /// <summary>
        /// Gets the skill identifier from match type.
        /// </summary>
        /// <returns>The skill identifier from match type.</returns>
        /// <param name="matchType">Match type.</param>
        int GetSkillIdFromMatchType(MatchType matchType, FindBlockMethods method)
        {
            int type = CoreDefine.MatchTypeToBlockType(matchType);
            // A match type that maps to 0 is replaced by a random on-battle type; Random.Range
            // with int bounds excludes the upper bound, so the index stays in range.
            if (type == 0)
            {
                int randomIndex = Random.Range(0, m_panScene.Pan.OnBattleTypes.Length);
                type = (int)m_panScene.Pan.OnBattleTypes[randomIndex];
            }

            var skillList = CoreDefine.NormalToSkill(type);

            // The first skill whose explode type equals `method` wins; LeftLean and RightLean also
            // accept an X skill. If none match, the normal type itself is returned.
            for (int i = 0; i < skillList.Count; i++)
            {
                int skillBlockType = (int)skillList[i];
                var findType = BlockInstanceDataManager.Instance.GetData(skillBlockType).ExplodeData.ExplodeType;
                if (method == findType || ((method == FindBlockMethods.LeftLean && findType == FindBlockMethods.X) || (method == FindBlockMethods.RightLean && findType == FindBlockMethods.X)))
                {
                    type = skillBlockType;
                    break;
                }
            }
            return type;
        }

        void Update()
        {
            // The Timer is null until AtStart runs, so earlier frames skip the tick.
            if (m_timer != null)
            {
                m_timer.Update();
            }
        }

        public void PlayParticle(GameObject obj)
        {
            obj.SetActive(true);
        }

        public void StopParticle(GameObject obj)
        {
            obj.SetActive(false);
        }

        /// <summary>
        /// The object is returned immediately so callers can tween it. After playTime the Timer
        /// despawns it and then passes the same object to cb, if cb is given.
        /// </summary>
        public GameObject PlayGeneralBlockFXFromPool(Coordinate coord, string fxName, Transform parentTransform, float playTime, Callback<GameObject> cb)
        {
            GameObject go = AssetManager.Instance.LoadInstance(fxName, parentTransform, Vector3.zero, Vector3.zero, Vector3.one);
            go.transform.position = m_panScene.CoordinateToWorldPosition(coord);
            m_timer.AddTimerEvent(playTime, () =>
            {
                AssetManager.Instance.DeSpawn(go);
                if (cb != null)
                    cb(go);
            });
            return go;
        }

        public void PlayFlyCharBlockFX(CoreBlock block)
        {
            List<Vector3> mateWorldPos = m_panScene.BattleMain.m_ActionManager.GetMateWorldPos(block.Type);

            // One flight is made per teammate position; entries equal to Vector3.zero are skipped,
            // as is block data whose fly effect is missing or has Id 0 or less.
            for (int i = 0; i < mateWorldPos.Count; i++)
            {
                Vector3 charPos = mateWorldPos[i];
                if (charPos != Vector3.zero)
                {
                    BlockEffectData data = BlockInstanceDataManager.Instance.GetData(block.ID).BlockFlyCharEffectData;
                    if (data != null && data.Id > 0)
                    {
                        string fxName = data.EliNames[0];
                        float playTime = data.EliTime;
                        GameObject go = PlayGeneralBlockFXFromPool(block.Coord, fxName, FrontRoot.transform, playTime, null);
                        Sequence mySequence = DOTween.Sequence();
                        // The move lasts playTime, the same delay after which
                        // PlayGeneralBlockFXFromPool despawns the object. When the sequence
                        // completes, the hit effect spawns at the teammate's position for its own
                        // EliTime.
                        Tweener t = go.transform.DOMove(charPos, playTime);
                        mySequence.Append(t);
                        mySequence.OnComplete(() =>
                        {
                            BlockEffectData data2 = BlockInstanceDataManager.Instance.GetData(block.ID).BlockHitCharEffectData;
                            GameObject go2 = AssetManager.Instance.LoadInstance(data2.EliNames[0], FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
                            go2.transform.position = charPos;
                            AssetManager.Instance.DeSpawn(go2, data2.EliTime);
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Plays the appear grass action.
        /// </summary>
        public void PlayAppearGrassAction(Coordinate coord, float lifeTime)
        {
            Vector3 posi = m_panScene.CoordinateToWorldPosition(coord);
            GameObject go = AssetManager.Instance.LoadInstance("FX_MoleNormal_Grassappear",
                m_panScene.FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
            go.transform.position = posi;
            // After lifeTime the fade-out animation plays, and the object despawns 0.5 s later.
            m_timer.AddTimerEvent(lifeTime, () =>
            {
                Animator anim = go.GetComponent<Animator>();
                anim.Play("FX_MoleNormal_GrassFadeOut");
                AssetManager.Instance.DeSpawn(go, 0.5f);
            });
        }

        public void PlaySkillFlyEndEffect(Coordinate coord, string effectName, int toBlockType)
        {
            Transform parent = null;
            // Effects for pan-block targets go under BackRoot and all others under FrontRoot, each
            // with a fixed 1.2 s lifetime and no callback.
            if (CoreDefine.IsPanBlock(toBlockType))
            {
                parent = BackRoot.transform;
            }
            else
            {
                parent = FrontRoot.transform;
            }
            PlayGeneralBlockFXFromPool(coord, effectName, parent, 1.2f, null);
        }
    }
}
