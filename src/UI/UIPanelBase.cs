/*
 * Base MonoBehaviour for UI panels that handles showing and hiding a panel, an optional dimming
 * mask placed just behind it, and the open and close animations. Showing activates the object and
 * looks up animation data by panel type. It then plays an Animator state, or a DOTween scale pop
 * when no data exists, and registers the panel in GameUIManager's queue and fires a shown event.
 * The close paths dequeue the panel and play a close animation. They then deactivate the panel,
 * release the mask, run the close callback pf and fire a closed event. m_IsPanelShow keeps a panel
 * from being shown twice, and subclasses hook in through DoSomethingAfterOpenAnim and
 * DoSomethingAfterCloseAnim.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
	public class UIPanelBase:MonoBehaviour
	{
		/// <summary>
		/// This value is the key for the animation data lookup (cast to int), the queue entries and
		/// the events; None skips the queue and the events.
		/// </summary>
		private UIPanelType m_ThisPanel = UIPanelType.None;
		/// <summary>
		/// Set by SetCloseCallBack; CloseCallBack runs it outside Level.Main and leaves it set, so
		/// it fires on each close until it is replaced or cleared.
		/// </summary>
		protected Callback pf;
		/// <summary>
		/// The mask instance loaded from "_Mask"; it is kept until DestroyMask, so reshowing before
		/// a close reuses it.
		/// </summary>
		private GameObject m_ScreenMask;
		protected bool m_IsPanelShow = false;
		private Animator m_Animator = null;

		public UIPanelType ThisPanel {
			get {
				return m_ThisPanel;
			}
			set {
				this.m_ThisPanel = value;
			}
		}

		public bool IsPanelShow {
			get { return m_IsPanelShow; }
		}

		/// <summary>
		/// Unlike ShowPanel, the mask cannot be clicked to close, and ShowUIOpenAnim runs even with
		/// null data, so the shown event fires at once.
		/// </summary>
		public virtual void ShowPanelDirect(UIPanelType type = UIPanelType.None,bool NeedMask = false)
		{
			if (!m_IsPanelShow) {
				m_IsPanelShow = true;

				if (NeedMask) {
					if (m_ScreenMask == null) {
						m_ScreenMask = Singleton<AssetManager>.Instance.LoadInstance("_Mask");
					}
					
					m_ScreenMask.transform.SetParent(transform.parent);
					// Giving the mask the panel's current sibling index pushes the panel one place
					// later, so the mask draws behind it.
					m_ScreenMask.transform.SetSiblingIndex(transform.GetSiblingIndex());
					var rect = m_ScreenMask.GetComponent<RectTransform>();
					rect.transform.localScale = Vector3.one;
					rect.anchoredPosition = Vector2.zero;
					rect.sizeDelta = Vector2.zero;
					var img = m_ScreenMask.GetComponent<Image>();
					// Stops any fade still running on this Image, so the fade to 0.63 alpha over
					// 0.4 seconds always starts from clear.
					img.DOKill();
					img.color = Color.clear;
					img.DOFade(0.63f, 0.4f);
				}
				m_ThisPanel = type;

				Singleton<AudioManager>.Instance.Play(AudioType.Audio_PanelShow);
				gameObject.SetActive(true);

				UIAnimationData data = UIAnimationDataManager.Instance.GetData((int)m_ThisPanel);
				ShowUIOpenAnim(data);
			}
		}

		/// <summary>
		/// Without animation data, the panel scales from 0 to 1.1 in 0.1s, then to 1 in 0.05s, and
		/// ShowAnimEnd then enqueues it with null data.
		/// </summary>
		public virtual void ShowPanel(UIPanelType type = UIPanelType.None,bool NeedMask = true, bool NeedMaskCanClose = true)
		{
			if (!m_IsPanelShow) {
				m_IsPanelShow = true;
				if (NeedMask) {
					if (m_ScreenMask == null) {
						m_ScreenMask = Singleton<AssetManager>.Instance.LoadInstance("_Mask");
					}
					
					m_ScreenMask.transform.SetParent(transform.parent);
					m_ScreenMask.transform.SetSiblingIndex(transform.GetSiblingIndex());
					var rect = m_ScreenMask.GetComponent<RectTransform>();
					rect.transform.localScale = Vector3.one;
					rect.anchoredPosition = Vector2.zero;
					rect.sizeDelta = Vector2.zero;
					var img = m_ScreenMask.GetComponent<Image>();
					img.DOKill();
					img.color = Color.clear;
					img.DOFade(0.63f, 0.4f);

					if (NeedMaskCanClose) {
						var button = m_ScreenMask.GetComponent<Button>();
						// Clearing the listeners first keeps handlers from stacking when the mask
						// is reused.
						button.onClick.RemoveAllListeners();
						button.onClick.AddListener(ClosePanelWhenClickMask);
					}
				}
				m_ThisPanel = type;
				
				Singleton<AudioManager>.Instance.Play(AudioType.Audio_PanelClose);
				gameObject.SetActive(true);

				UIAnimationData data = UIAnimationDataManager.Instance.GetData((int)m_ThisPanel);
				if (data != null) {
					ShowUIOpenAnim(data);
				}
				else {
					gameObject.transform.localScale = Vector3.zero;
					
					Sequence s = DOTween.Sequence();
					s.Append(gameObject.transform.DOScale(1.1f, 0.1f));
					s.Append(gameObject.transform.DOScale(1f, 0.05f).OnComplete(ShowAnimEnd));
					s.Play();
				}
			}
		}

		/// <summary>
		/// The panel is enqueued before its animation plays. OpenNoAlpha is chosen only if the last
		/// change came from a world-hiding panel, this panel also hides the world, and
		/// OpenNoAlphaTime is above 0.
		/// </summary>
		public void ShowUIOpenAnim(UIAnimationData data)
		{
			//新加的界面需要添加到队列中
			if (m_ThisPanel != UIPanelType.None) {
				Singleton<GameUIManager>.Instance.EnQueueUI(m_ThisPanel, data);
			}

			if (data != null) {
				float time = 0f;
				if ( Singleton<GameUIManager>.Instance.IsLastChangePanelTypeHideWorld && Singleton<GameUIManager>.Instance.IsHideWorldMain(m_ThisPanel)
				    && data.OpenNoAlphaTime > 0f ) {
					PlayUIAnim(data, UIAnimationType.OpenNoAlpha);
					time = data.OpenNoAlphaTime;
				}
				else {
					PlayUIAnim(data, UIAnimationType.Open);
					time = data.OpenTime;
				}

				// Example: with OpenTime 0.3, the shown event and the subclass hook run 0.3
				// seconds after the animation starts.
				Singleton<UnityTimer>.Instance.StartTimer(this, time, () => {
					FirePanelShowedEvent();
					
					DoSomethingAfterOpenAnim();
				});
			}
			else {
				FirePanelShowedEvent();
				
				DoSomethingAfterOpenAnim();
			}
			// Resetting this means the value set by ChangePanelDirect affects only the next panel
			// that opens.
			Singleton<GameUIManager>.Instance.LastChangePanelType = UIPanelType.None;
		}

		private void ShowAnimEnd()
		{
			if (m_ThisPanel != UIPanelType.None) {
				Singleton<GameUIManager>.Instance.EnQueueUI(m_ThisPanel, null);
			}

			FirePanelShowedEvent();

			DoSomethingAfterOpenAnim();
		}

		protected virtual void DoSomethingAfterOpenAnim()
		{
		}

		/// <summary>
		/// Closes this panel and opens another through openFunc. With data, openFunc runs only
		/// after the close animation, and LastChangePanelType is set to this panel first so the
		/// next panel's ShowUIOpenAnim can choose the no-alpha open.
		/// </summary>
		public void ChangePanelDirect(UIPanelType changeToUI, Callback openFunc)
		{
			StopAllCoroutines();

			UIAnimationData data = UIAnimationDataManager.Instance.GetData((int)m_ThisPanel);
			if (data != null) {
				Singleton<GameUIManager>.Instance.DeQueueUI(m_ThisPanel, data);

				float time = 0f;
				// CloseNoAlpha is used only when both panels hide the world and CloseNoAlphaTime
				// is above 0; the timer then waits that shorter time.
				if (Singleton<GameUIManager>.Instance.IsHideWorldMain(m_ThisPanel) && Singleton<GameUIManager>.Instance.IsHideWorldMain(changeToUI) && data.CloseNoAlphaTime > 0f) {
					PlayUIAnim(data, UIAnimationType.CloseNoAlpha);
					time = data.CloseNoAlphaTime;
				}
				else {
					PlayUIAnim(data, UIAnimationType.Close);
					time = data.CloseTime;
				}

				Singleton<UnityTimer>.Instance.StartTimer(this, time, () => {
					DoSomethingAfterCloseAnim();
					
					if (openFunc != null) {
						//记录操作项
						Singleton<GameUIManager>.Instance.LastChangePanelType = m_ThisPanel;

						openFunc();
					}

					m_IsPanelShow = false;
					DestroyMask();
					gameObject.SetActive(false);

					CloseCallBack();
					
					FirePanelClosedEvent();
				});
			}
			else {
				DoSomethingAfterCloseAnim();

				if (openFunc != null) {
					Singleton<GameUIManager>.Instance.LastChangePanelType = m_ThisPanel;
					openFunc();
				}

				m_IsPanelShow = false;
				DestroyMask();
				ClosePanelCallBack();
			}
		}

		/// <summary>
		/// When pf is set, it is treated as the opening of a next panel, with EquipmentSystemPanel
		/// as the target for the world-hiding check. Clearing pf inside the lambda keeps
		/// CloseCallBack, which runs after openFunc, from calling it a second time.
		/// </summary>
		public void TryClosePanelWithNoAlpha(Callback doAfterClose) {
			if (pf != null) {
				ChangePanelDirect(UIPanelType.EquipmentSystemPanel, () => {
					if (doAfterClose != null) {
						doAfterClose();
					}
					
					pf();
					pf = null;
				});
			}
			else {
				// Here doAfterClose runs at once, before any close animation has finished.
				ClosePanelDirect();
				if (doAfterClose != null) {
					doAfterClose();
				}
			}
		}

		/// <summary>
		/// Passing false skips the animation. CloseNoAlpha is chosen while any UI that can hide the
		/// world remains, but the timer always waits CloseTime.
		/// </summary>
		public virtual void ClosePanelDirect(bool useDefaultAnim = true)
		{
			StopAllCoroutines ();
					
			UIAnimationData data = UIAnimationDataManager.Instance.GetData((int)m_ThisPanel);
			if (data != null && useDefaultAnim) {
				Singleton<GameUIManager>.Instance.DeQueueUI(m_ThisPanel, data);
				// 走设计指定动画
				if (data.CloseNoAlphaTime > 0f && Singleton<GameUIManager>.Instance.IsThereHadUICanHideWorld()) {
					PlayUIAnim(data, UIAnimationType.CloseNoAlpha);
				}
				else {
					PlayUIAnim(data, UIAnimationType.Close);
				}
				
				Singleton<UnityTimer>.Instance.StartTimer(this, data.CloseTime, () => {
					gameObject.SetActive(false);
					
					DoSomethingAfterCloseAnim();

					m_IsPanelShow = false;
					DestroyMask();
					
					CloseCallBack();
					
					FirePanelClosedEvent();
				});
			}
			else {
				gameObject.SetActive(false);
				DoSomethingAfterCloseAnim();

				m_IsPanelShow = false;
				DestroyMask();
				ClosePanelCallBack();
			}
		}

		protected virtual void DoSomethingAfterCloseAnim() {
		}

		//点击遮罩关闭
		private void ClosePanelWhenClickMask()
		{
			// The guard, together with removing the listeners, makes extra mask clicks during a
			// close do nothing.
			if (m_IsPanelShow) {
				if (m_ScreenMask != null) {
					m_ScreenMask.GetComponent<Button>().onClick.RemoveAllListeners();
				}
				ClosePanel();
			}
		}
		
		/// <summary>
		/// The show flag and the mask fade are cleared at once, not after the animation. Without
		/// data, the panel shrinks to 0.5 over 0.05s and then goes to HidePanelCallBack.
		/// </summary>
		public virtual void ClosePanel()
		{
			StopAllCoroutines();
			
			m_IsPanelShow = false;
			DestroyMask();
			
			UIAnimationData data = UIAnimationDataManager.Instance.GetData((int)m_ThisPanel);
			if (data != null) {
				Singleton<GameUIManager>.Instance.DeQueueUI(m_ThisPanel, data);

				PlayUIAnim(data, UIAnimationType.Close);

				Singleton<UnityTimer>.Instance.StartTimer(this, data.CloseTime, () => {
					DoSomethingAfterCloseAnim();

					gameObject.SetActive(false);

					CloseCallBack();
					
					FirePanelClosedEvent();
				});
			}
			else {
				transform.DOScale(0.5f, 0.05f).OnComplete(HidePanelCallBack);
			}
		}

		private void HidePanelCallBack()
		{
			// A panel that is still active is first moved off-screen for a frame; an inactive one
			// finishes at once.
			if (gameObject.activeSelf) { 
				StartCoroutine(HidePanel());
			}
			else {
				ClosePanelCallBack();
			}
		}

		IEnumerator HidePanel()
		{
			// x = 3000 moves the panel out of view, and yield return 1 waits one frame before
			// deactivating it. The position is then reset to the origin for the next show.
			this.transform.localPosition = new Vector3(3000, 0, 0);
			yield return 1;

			ClosePanelCallBack();

			this.transform.localPosition = Vector3.zero;
		}

		private void ClosePanelCallBack()
		{
			// Null data matches the null enqueue done in ShowAnimEnd.
			Singleton<GameUIManager>.Instance.DeQueueUI(m_ThisPanel, null);
			
			DoSomethingAfterCloseAnim();

			gameObject.SetActive(false);

			CloseCallBack();
			
			FirePanelClosedEvent();
		}

		private void CloseCallBack()
		{
			if (pf != null && LevelManager.Instance.CurrentLevel != Level.Main) {
				pf();
			}
		}

		public void SetCloseCallBack(Callback closecall)
		{
			pf = closecall;
		}

		private void DestroyMask() {
			if (m_ScreenMask != null) {
				var img = m_ScreenMask.GetComponent<Image>();
				// img is captured, so the fading object is returned to AssetManager after 0.4s
				// even though the field is cleared now and the next show loads a new mask.
				img.DOFade(0f, 0.4f).OnComplete(()=>{
					Singleton<AssetManager>.Instance.DeSpawn(img.gameObject);
				});
				m_ScreenMask = null;
			}
		}

		private void PlayUIAnim(UIAnimationData data, UIAnimationType type){
			// The Animator is cached on first use; without one, nothing plays but the timers still
			// wait their times.
			if (m_Animator == null) {
				m_Animator = GetComponent<Animator>();
			}
			if (m_Animator != null){
				if(type == UIAnimationType.Open){
					m_Animator.Play(data.OpenAnimName);
				}
				else if (type == UIAnimationType.Close){
					m_Animator.Play(data.CloseAnimName);
				} else if (type == UIAnimationType.OpenNoAlpha) {
					m_Animator.Play(data.OpenNoAlphaAnimName);
				}
				else if (type == UIAnimationType.CloseNoAlpha) {
					m_Animator.Play(data.CloseNoAlphaAnimName);
				}
			}
		}

		protected void FirePanelShowedEvent() {
			if (m_ThisPanel != UIPanelType.None) {
				PanelShowedArg arg = new PanelShowedArg();
				arg.isShow = true;
				arg.type = m_ThisPanel;
				Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, arg);
			}
		}

		/// <summary>
		/// The closed event uses the same FirePanelShowedEvent call, and isShow = false marks it as
		/// a close.
		/// </summary>
		protected void FirePanelClosedEvent() {
			if (m_ThisPanel != UIPanelType.None) {
				PanelShowedArg arg = new PanelShowedArg();
				arg.isShow = false;
				arg.type = m_ThisPanel;
				Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, arg);
			}
		}
	}
}
