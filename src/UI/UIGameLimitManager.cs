/*
 * Keeps the HUD's limit counter and level number in step with the battle, driven by EventSystem
 * events subscribed in Awake and removed in OnDestroy. BattleInit chooses the move or time icon,
 * sets the starting count and resets any pulse. ChangeLimit updates the count and gives a one-off
 * pulse per move change, while Update watches the count every frame and starts the low-count
 * warning. ChangeLimit and Update share m_isPlaying to keep their tweens apart. Both read the
 * PuzzlePanScene that Start finds on the PANRoot object, which must exist when the scene starts.
 */
using Garvibex.Core;
using PelviRio;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class UIGameLimitManager : MonoBehaviour
    {
        public Image m_GameLimitMove;
        public Image m_GameLimitTime;
        public Text m_GameLimitValue;
        public Text m_LevelText;
        public Text m_LevelIndex;
        /// <summary>
        /// Remaining moves or time, as last reported by BattleInit or ChangeLimit.
        /// </summary>
        private float m_count;
        /// <summary>
        /// True while the low-count warning is active; it blocks both a new warning and
        /// ChangeLimit's per-move pulse.
        /// </summary>
        private bool m_isPlaying;
        private LimitType m_limitType;
        private PuzzlePanScene m_panScene;

        private void Awake()
        {
            this.RegisterEvent();
        }

        private void BattleInit(object obj, BattleInitArg arg)
        {
            bool isMoveLimit = arg.LevelData.LimitType == LimitType.move;
            this.m_GameLimitMove.enabled = isMoveLimit;
            this.m_GameLimitTime.enabled = !isMoveLimit;
            this.m_count = arg.LevelData.LimitValue;
            // Wanted levels count rounds, starting at 1 and advanced later by WantedChangeIndex;
            // other levels show their level number.
            if (arg.LevelData.LevelType == LevelType.Wanted)
            {
                this.m_LevelText.text = "第         轮";
                this.m_LevelIndex.text = "1";
            }
            else
            {
                this.m_LevelText.text = "第         关";
                this.m_LevelIndex.text = GameUtility.GetLevelByLevelId(arg.LevelData.Id).ToString();
            }
            this.m_GameLimitValue.text = this.m_count.ToString();
            this.m_limitType = arg.LevelData.LimitType;
            this.m_isPlaying = false;
            // Completes any running tween and resets the scale so a warning from the previous
            // battle does not carry over.
            this.m_GameLimitValue.transform.DOKill(true);
            this.m_GameLimitValue.transform.localScale = Vector3.one;
        }

        private void ChangeLimit(object obj, BattleLimitArg arg)
        {
            this.m_count = arg.LimitValue;
            if (this.m_limitType == LimitType.move)
            {
                // The cast truncates, so a value of 10.7 shows as 10.
                this.m_GameLimitValue.text = ((int) this.m_count).ToString();
            }
            else
            {
                this.m_GameLimitValue.text = ((int) this.m_count).ToString();
            }
            // Each move change pulses once, but only while the pan is running and the low-count
            // pulse is not looping. Any running tween is killed first so scales do not compound.
            if ((this.m_limitType == LimitType.move) && !this.m_isPlaying && (this.m_panScene.CurrentStage == PanStage.Running))
            {
                this.m_GameLimitValue.transform.DOKill(true);
                this.m_GameLimitValue.transform.localScale = Vector3.one;
                this.m_GameLimitValue.transform.DOScale(1.5f, 0.3f).SetLoops<Tweener>(2, LoopType.Yoyo);
            }
        }

        private void OnDestroy()
        {
            this.UnRegisterEvent();
        }

        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.BattleLimitChangeHandler += new EventHandler<BattleLimitArg>(this.ChangeLimit);
            Singleton<EventSystem>.Instance.BattleInitEnd += new EventHandler<BattleInitArg>(this.BattleInit);
            Singleton<EventSystem>.Instance.WantedChangeIndexHandler += new EventHandler<WantedChangeIndexArg>(this.WantedChangeIndex);
        }

        private void Start()
        {
            this.m_panScene = GameObject.Find("PANRoot").GetComponent<PuzzlePanScene>();
        }

        /// <summary>
        /// Move limit: at 5 or fewer while the pan is running, the sound plays once and an endless
        /// scale pulse starts; if the count rises above 5 again, the pulse is killed and the scale
        /// reset. Time limit: at 11 or less, the sound plays once with a single up-and-down pulse.
        /// m_isPlaying then stays true until the count exceeds 11, so the warning does not repeat
        /// every frame.
        /// </summary>
        private void Update()
        {
            if (this.m_limitType == LimitType.move)
            {
                if (this.m_count <= 5f)
                {
                    if (!this.m_isPlaying && (this.m_panScene.CurrentStage == PanStage.Running))
                    {
                        Singleton<AudioManager>.Instance.Play(AudioType.Audio_CountHint);
                        this.m_GameLimitValue.transform.DOScale(1.5f, 0.3f).SetLoops<Tweener>(-1, LoopType.Yoyo);
                        this.m_isPlaying = true;
                    }
                }
                else if (this.m_isPlaying)
                {
                    this.m_GameLimitValue.transform.DOKill(true);
                    this.m_GameLimitValue.transform.localScale = Vector3.one;
                    this.m_isPlaying = false;
                }
            }
            else if (this.m_count <= 11f)
            {
                if (!this.m_isPlaying && (this.m_panScene.CurrentStage == PanStage.Running))
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_CountHint);
                    this.m_GameLimitValue.transform.DOScale(1.5f, 0.3f).SetLoops<Tweener>(2, LoopType.Yoyo);
                    this.m_isPlaying = true;
                }
            }
            else if (this.m_isPlaying)
            {
                this.m_GameLimitValue.transform.DOKill(true);
                this.m_GameLimitValue.transform.localScale = Vector3.one;
                this.m_isPlaying = false;
            }
        }

        private void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BattleLimitChangeHandler -= new EventHandler<BattleLimitArg>(this.ChangeLimit);
                Singleton<EventSystem>.Instance.BattleInitEnd -= new EventHandler<BattleInitArg>(this.BattleInit);
                Singleton<EventSystem>.Instance.WantedChangeIndexHandler -= new EventHandler<WantedChangeIndexArg>(this.WantedChangeIndex);
            }
        }

        private void WantedChangeIndex(object obj, WantedChangeIndexArg arg)
        {
            this.m_LevelIndex.text = arg.index.ToString();
        }
    }
}
