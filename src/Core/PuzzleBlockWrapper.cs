/*
 * Base view for one puzzle block: a pooled prefab with images, an optional emotion animator and an
 * optional buff child, bound to a core block and the pan scene. Instantiate loads the prefab named
 * by the block data, and Init binds the block, scene and coordinate and parents the prefab under
 * the move container. Refresh then syncs the sprite, mask, swell effect, life countdown, buff and
 * animator from the core block. Pointer events go to the scene as pick, unpick, click and
 * drag-to-switch, and a Timer advanced in Update drives the repeating hint.
 */
namespace Garvibex.Core
{
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// These are the arguments for Instantiate and Init; with InitTrans false, the local position
    /// is left alone instead of being copied from the block's Position.
    /// </summary>
    public class BlockWrapperInitArg
    {
        public CoreBlock Block;
        public PuzzlePanScene PanScene;
        public Coordinate Coord;
        public bool InitTrans = true;
    }

    public class PuzzleBlockWrapper : MonoBehaviour
        , IPointerClickHandler
        , IDragHandler
        , IPointerDownHandler
        , IPointerUpHandler
    {
        public CoreBlock m_block;
        public GameObject m_buff;
        public Coordinate m_coord;
        public Animator m_emotionAnimator;
        public Image m_image;
        public Image m_maskImage;
        public Image m_subImage;

        protected PuzzlePanScene m_panScene;
        protected Timer m_timer;

        private bool m_isSwelling = false;      //记录是否已经放大显示。
        /// <summary>
        /// Holds the scale captured when a swell starts, which is restored when it stops.
        /// </summary>
        private Vector3 m_originalScale;

        public CoreBlock Block
        {
            get { return m_block; }
        }

        public Coordinate Coord
        {
            get
            {
                return m_coord;
            }
        }

        public Image Image
        {
            get { return m_image; }
        }

        public string PrefabName
        {
            get
            {
                string name = this.transform.name;
                // Cuts the name at the first " (" so a numbered suffix drops off, e.g. "Block_X
                // (3)" becomes "Block_X"; a name without it is returned whole.
                int index = name.IndexOf(" (", System.StringComparison.Ordinal);
                if (index > -1)
                {
                    name = name.Substring(0, index);
                }
                return name;
            }
        }

        public static PuzzleBlockWrapper Instantiate(BlockWrapperInitArg arg, bool initAnimation = false)
        {
            // A missing block or a block with ID 0 gets no wrapper, and the caller receives null.
            if (arg.Block == null || arg.Block.ID == 0)
            {
                return null;
            }

            //Load prefab from data
            GameObject instance = Singleton<AssetManager>.Instance.LoadInstance(arg.Block.Data.Prefab);
            //Get wrapper script
            PuzzleBlockWrapper blockWrapper = instance.GetComponent<PuzzleBlockWrapper>();

            blockWrapper.transform.localPosition = Vector3.zero;
            blockWrapper.transform.localScale = Vector3.one;

            if (blockWrapper == null)
            {
                Debug.LogError("Wrapper not found : " + arg.Block.Data.Prefab);
            }

            //wrapper Init
            blockWrapper.Init(arg);

            // Init has already run before the image is enabled and before Refresh, which matters
            // because Refresh reads the block and scene that Init stores.
            if (blockWrapper.Image != null)
            {
                blockWrapper.Image.enabled = true;
            }

            //Refresh block image
            if (initAnimation)
            {
                // When requested, the initial animation is set up before the first Refresh, which
                // is passed isStart true.
                blockWrapper.PlayInitAnimation();
            }
            blockWrapper.Refresh(true);

            return blockWrapper;
        }

        protected virtual void Init(BlockWrapperInitArg arg)
        {
            m_block = arg.Block;
            m_panScene = arg.PanScene;
            m_coord = arg.Coord;
            // The prefab's current scale becomes the restore point for the swell effect.
            m_originalScale = this.transform.localScale;
            // Clears any buff reference the prefab carried, so CheckBuff spawns its own buff
            // object.
            m_buff = null;

            // The wrapper is parented under the scene's move-block container before its local
            // position is set, so Position is read in that container's space.
            CoreUtility.AddChild(m_panScene.moveVars.MoveBlock.gameObject, this.gameObject);
            if (arg.InitTrans)
            {
                this.transform.localPosition = m_block.Position;
            }

            //timer
            m_timer = new Timer();
        }

        // while block's instance information changed, should call Refresh to refresh the wrapper of block refer. Only the PanScene Instance can call this method.
        public virtual void Refresh(bool isStart = false)
        {
            // Without a block nothing else can be read, so the refresh stops after logging.
            if (m_block == null)
            {
                Debug.LogError("Error: m_block is null in Wrapper");
                return;
            }

            if (m_image != null)
            {
                string blockName = m_block.Name;
                if (!string.IsNullOrEmpty(blockName))     //only if the wrapper has a valid name.
                {
                    if (!m_image.sprite
                        || !m_image.sprite.name.Equals(blockName))   //record the perfomance, check sprite first
                    {
                        m_image.sprite = SpriteUtility.GetSprite(blockName);     //set image sprite according to name.
                        m_image.enabled = true;
                    }
                }

                CheckRefreshExplodeSwellAction();   //如果刷新的时候，格子需要显示出放大效果
            }

            if (m_maskImage != null)
            {
                string maskName = m_block.Data.MaskName;
                // An empty MaskName leaves the mask image as it was; a named mask is enabled and
                // its sprite reloaded on every refresh.
                if (!string.IsNullOrEmpty(maskName))
                {
                    if (!m_maskImage.enabled)
                    {
                        m_maskImage.enabled = true;
                    }

                    m_maskImage.sprite = SpriteUtility.GetSprite(maskName);
                }
            }
            CheckLifeCD();
            CheckBuff();
            CheckAnimation();
        }

        /// <summary>
        /// 通用的方法，让格子产生一种膨胀的动画。使用DOTween实现。
        /// </summary>
        private void PlayExplodeSwellAction()
        {
            m_isSwelling = true;

            m_originalScale = this.transform.localScale;
            // Yoyo with -1 loops grows the scale to 1.1 times and back forever, e.g. 1.0 to 1.1
            // and back to 1.0 every 0.6 s, until StopExplodeSwellAction kills it.
            Vector3 swellScale = m_originalScale * 1.1f;

            //SetLoops(-1):无穷大的循环动画，PinPong表达往返的效果
            transform.DOScale(swellScale, 0.3f).SetLoops(-1, LoopType.Yoyo);
        }

        //停止Swell动画，恢复原状。
        private void StopExplodeSwellAction()
        {
            m_isSwelling = false;
            // DOKill(true) completes the running tweens before killing them, and then the captured
            // scale is written back.
            transform.DOKill(true);
            transform.localScale = m_originalScale;
        }

        public void CheckRefreshExplodeSwellAction()
        {
            bool shouldSwell = m_panScene.Pan.ExplodeManager.IsInComboBlocks(Block);
            // The m_isSwelling flag makes start and stop fire only when combo membership changes,
            // so repeated refreshes never stack scale tweens.
            if (shouldSwell && !m_isSwelling)
            {
                PlayExplodeSwellAction();
            }
            if (!shouldSwell && m_isSwelling)
            {
                StopExplodeSwellAction();
            }
        }

        private void PlayInitAnimationDelay()
        {
            if (m_emotionAnimator == null)
            {
                // Starts the idle animation after a random delay of 1 to 3.5 seconds, and only if
                // no animator exists yet.
                UnityTimer.Start(this, UnityEngine.Random.Range(1f, 3.5f), PlayInitAnimation);
            }
        }

        protected virtual void PlayInitAnimation()
        {
            if (m_emotionAnimator == null)
            {
                // Playing None creates the animator through InitAnimator and hides it at once, so
                // the block shows its static image with the animator ready.
                PlayEmotion(EmotionType.None);
            }
        }

        public void CheckLifeCD()
        {
            // A countdown of 0 leaves the LifeCD text untouched; otherwise the prefab must have a
            // child named LifeCD with a Text component.
            if (Block.LifeCD != 0)
            {
                Text text = this.transform.FindChild("LifeCD").GetComponent<Text>();
                text.text = Block.LifeCD.ToString();
            }
        }

        public void CheckBuff()
        {
            if (m_block == null)
                return;

            if (m_block.IsBuffEffected)
            {
                // The buff object is spawned once while the buff is in effect and reused on later
                // refreshes; it is despawned as soon as the block is no longer buffed.
                if (m_buff == null)
                {
                    string buffName = m_block.BuffData.Name;
                    m_buff = Singleton<AssetManager>.Instance.LoadInstance(m_block.BuffData.Prefab, this.transform
                        , Vector3.zero, Vector3.zero, Vector3.one);
                    m_buff.GetComponent<Image>().sprite = SpriteUtility.GetSprite(buffName);
                }
            }
            else
            {
                RemoveBuff();
            }
        }

        public void RemoveBuff()
        {
            if (m_buff != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_buff);
                m_buff = null;
            }
        }

        public void CheckAnimation()
        {
            if (m_emotionAnimator != null)
            {
                //如果这个格子本身就不能比如动画，应该立即消灭
                if (!m_block.Data.CanPlayEmotion || string.IsNullOrEmpty(m_block.Data.AniName))
                {
                    RemoveAnimator(false);
                    return;
                }

                // A different animation name drops the current animator with the delayed despawn
                // and falls through to schedule a new one; the same name keeps the current
                // animator.
                if (m_block.Data.AniName != m_emotionAnimator.name)
                {
                    RemoveAnimator(false);
                }
                else
                {
                    return;
                }
            }
            // Crystal blocks never get the delayed idle animation.
            if (!CoreDefine.IsCrystal(m_block.ID))
            {
                PlayInitAnimationDelay();
            }

        }

        //格子有几个特殊状态，需要系统控制 Life 容易产生混乱。
        public void Hint()
        {
            PlayEmotion(EmotionType.Emotion_Hint);
            // The method registers itself again every 4 seconds on m_timer, so the hint keeps
            // replaying until UnHint removes the event.
            m_timer.AddTimerEvent(4f, Hint);
        }

        public void UnHint()
        {
            PlayEmotion(EmotionType.None);
            m_timer.RemoveTimerEvent(Hint);
        }

        public void Pick()
        {
            // Picking enlarges the block to 1.2 and marks the core block picked; OnDrag acts only
            // on a picked block.
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            m_block.Pick();
        }

        public void UnPick()
        {
            transform.localScale = Vector3.one;
            m_block.UnPick();
        }

        public void Remove()
        {
            // Teardown order: undo the pick, drop the buff, destroy the animator immediately,
            // cancel the timers, then despawn the object and hide it at once.
            UnPick();

            RemoveBuff();

            RemoveAnimator(true);     //特效的高级控制，把自己的动画也消灭掉
            m_timer.RemoveAllTimerEvent();
            Singleton<AssetManager>.Instance.DeSpawn(gameObject, 1.1f, 0.4f);
            gameObject.SetActive(false);
        }

        public void InitAnimator()
        {
            if (m_emotionAnimator == null)
            {
                GameObject emotionObj = Singleton<AssetManager>.Instance.LoadInstance(m_block.Data.AniName
                    , this.transform, Vector3.zero, Vector3.zero, new Vector3(1, 1, 1));
                // Sibling index 0 puts the animator first among the children, so in UI drawing
                // order it is drawn before, and under, the later children.
                emotionObj.transform.SetSiblingIndex(0);
                m_emotionAnimator = emotionObj.GetComponent<Animator>();
            }
        }

        public void PlayEmotion(EmotionType type)
        {
            // This overload plays only when the block has an animation name and may play emotions.
            // None shows the static image instead; any other type plays the animator state of the
            // same name and hides the image.
            if (this.m_block != null && !string.IsNullOrEmpty(this.m_block.Data.AniName)
                && this.m_block.Data.CanPlayEmotion)
            {
                if (type != EmotionType.None)
                {
                    InitAnimator();
                    this.m_emotionAnimator.gameObject.SetActive(true);
                    this.m_emotionAnimator.Play(type.ToString());
                    if (m_image != null)
                    {
                        m_image.enabled = false;
                    }
                }
                else
                {
                    InitAnimator();
                    this.HideAnim();
                }
            }
        }

        public void PlayEmotion(string animName)
        {
            // This overload skips the CanPlayEmotion check and plays any non-empty state name,
            // creating the animator if needed.
            if (!string.IsNullOrEmpty(animName))
            {
                InitAnimator();
                this.m_emotionAnimator.gameObject.SetActive(true);
                this.m_emotionAnimator.Play(animName);
                if (m_image != null)
                {
                    m_image.enabled = false;
                }
            }
        }

        public void HideAnim()
        {
            if (m_image != null && m_emotionAnimator != null)
            {
                m_emotionAnimator.gameObject.SetActive(false);
                m_image.enabled = true;
            }
        }

        public void RemoveAnimator(bool shouldImmediately)
        {
            if (m_emotionAnimator != null)
            {
                //Five有缺陷，移动的时候会两个五重合到一起。
                if (m_block != null && CoreDefine.IsFive(m_block.ID))
                {
                    return;
                }

                // Immediate removal despawns at once, while the other path passes 0f and 1f to
                // DeSpawn. Either way the wrapper forgets the animator and shows its image again.
                if (shouldImmediately)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_emotionAnimator.gameObject);
                }
                else
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_emotionAnimator.gameObject, 0f, 1f);
                }
                m_emotionAnimator = null;

                if (m_image != null)
                {
                    m_image.enabled = true;
                }

            }
        }

        public void Update()
        {
            // The Timer is created in Init, so nothing is updated before Init has run.
            if (m_timer != null)
            {
                m_timer.Update();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The pointer handlers do nothing while the scene has clicks disabled.
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.Pick(m_block);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.UnPick();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.Click(m_block);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_block == null || m_panScene.IsClickDisabled)
            {
                return;
            }

            if (m_block.IsPicked)
            {
                Vector3 press = eventData.pressPosition;
                Vector3 drag = eventData.position;
                // The drag vector runs from the press point to the current position. The axis with
                // the larger move wins and ties go to the vertical axis, e.g. a press at (100,100)
                // dragged to (130,110) gives x+1, while (100,100) to (105,80) gives y-1.
                Vector3 direction = drag - press;

                Coordinate targetCoord = m_block.Coord;
                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                {
                    if (direction.x > 0)
                    {
                        targetCoord += new Coordinate(1, 0);
                    }
                    else
                    {
                        targetCoord += new Coordinate(-1, 0);
                    }
                }
                else
                {
                    if (direction.y > 0)
                    {
                        targetCoord += new Coordinate(0, 1);
                    }
                    else
                    {
                        targetCoord += new Coordinate(0, -1);
                    }
                }

                // TrySwitch is called on every drag event while the block stays picked, with the
                // one neighbour chosen above.
                m_panScene.TrySwitch(targetCoord);
            }
        }

        //BlockChoose with power
        public void ChooseBlock()
        {
            // Switches the image to the block's ChooseFX sprite from the instance data, skipping
            // an empty name or a sprite that is already showing. UnChooseBlock restores the sprite
            // named by the block data.
            string ChooseFXName = BlockInstanceDataManager.Instance.GetData(this.Block.ID).ChooseFX;
            if (m_image != null)
            {
                if (!string.IsNullOrEmpty(ChooseFXName))     //only if the wrapper has a valid name.
                {
                    if (!m_image.sprite
                        || !m_image.sprite.name.Equals(ChooseFXName))   //record the perfomance, check sprite first
                    {
                        m_image.sprite = SpriteUtility.GetSprite(ChooseFXName);     //set image sprite according to name.
                        m_image.enabled = true;
                    }
                }
            }
        }

        public void UnChooseBlock()
        {
            string blockName = m_block.Data.Name;
            if (m_image != null)
            {
                m_image.sprite = SpriteUtility.GetSprite(blockName);
            }
        }
        
        //Start fall action
        public void StartFallAction()
        {
            if (m_image != null)
            {
                // Uses the same pattern with the FallFx sprite; EndFallAction reruns the initial
                // animation and restores the sprite named by the block data.
                string fallFXName = BlockInstanceDataManager.Instance.GetData(this.Block.ID).FallFx;
                if (!string.IsNullOrEmpty(fallFXName))     //only if the wrapper has a valid name.
                {
                    if (!m_image.sprite
                        || !m_image.sprite.name.Equals(fallFXName))   //record the perfomance, check sprite first
                    {
                        m_image.sprite = SpriteUtility.GetSprite(fallFXName);     //set image sprite according to name.
                        m_image.enabled = true;
                    }
                }
            }
        }

        //End fall action
        public void EndFallAction()
        {
            PlayInitAnimation();

            if (m_image != null)
            {
                string blockName = m_block.Data.Name;
                m_image.sprite = SpriteUtility.GetSprite(blockName);
            }
        }
    }
}
