/*
 * Shows a short purchase-success popup with an icon and a count that fades out while drifting
 * upward, and launches a burst of coin images that fly to a target. Init resets the popup, shows
 * it, then starts PanelAnim and DoCoinAnim. The coin clones are placed under this panel's parent
 * and destroy themselves when their flight ends.
 */
using PelviRio;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace Garvibex.UI
{
    /// <summary>
    /// 显示购买成功
    /// </summary>
    public class BuySuccessPanel : UIPanelBase
    {
        public CanvasGroup m_Group;
        public Image m_Image;
        public Text m_Count;
        public Image m_CoinImage; //金币
        public RectTransform m_FlyPos; //金币飞向的位置
        public float m_DisapperTime = 1;
        public int m_MaxRandomPosX = 1;
        public int m_MaxRandomPosY = 1;
        public float m_CoinFlyTime = 1;

        public void Init(string icon,int count)
        {
            // Killing the group's running tweens first lets a repeated Init restart the fade from
            // full opacity at y 100.
            m_Group.DOKill();
            m_Image.sprite = SpriteUtility.GetSprite(icon);
            m_Count.text = count.ToString();
            m_Group.alpha = 1;
            m_Group.transform.localPosition = new Vector3(0, 100, 0);
            ShowPanelDirect(UIPanelType.None,false);
            PanelAnim();
            DoCoinAnim(count);
        }

        private void PanelAnim()
        {
            // Fades to 0 and moves from y 100 to 180 over the same m_DisapperTime.
            m_Group.DOFade(0, m_DisapperTime); 
            m_Group.gameObject.transform.DOLocalMoveY(180,m_DisapperTime);
        }

        /// <summary>
        /// 金币动画
        /// </summary>
        /// <param name="coincount"></param>
        private void DoCoinAnim(int coincount)
        {
            // One coin per 50 of the count, capped at 20. For example, 120 gives 2, 1000 or more
            // gives 20, and anything under 50 gives none.
            int count = Mathf.Min(Mathf.FloorToInt(coincount * 0.02f),20);

            System.Collections.Generic.List<Image> TempImageList = new System.Collections.Generic.List<Image>();
            for (int i = 0; i < count; i++)
            {
                GameObject TempGameObject = GameObject.Instantiate(m_CoinImage.gameObject);
               
                // Clones go under the panel's parent, not the panel itself. Each starts hidden and
                // fully transparent at a random offset around m_CoinImage, with the vertical
                // offset scaled to a fifth.
                TempGameObject.transform.SetParent(this.transform.parent);
                TempGameObject.transform.localScale = Vector3.one;
                Image bg = TempGameObject.GetComponent<Image>();

                float x = MathUtility.GetFloatRandom(1, m_MaxRandomPosX, -m_MaxRandomPosX);
                float y = MathUtility.GetFloatRandom(1, m_MaxRandomPosY, -m_MaxRandomPosY) * 0.2f;
                bg.enabled = false;
                bg.rectTransform.position = m_CoinImage.rectTransform.position + new Vector3(x, y, 0);
                bg.color = new Color(1, 1, 1, 0);
                TempImageList.Add(bg);
            }

            // Coin i starts after i × 0.1 s. A timer enables it, it fades in over 0.3 s, spins
            // 180° every 0.3 s without end, and eases to m_FlyPos over m_CoinFlyTime, where it is
            // destroyed.
            float delay = 0.1f;
            for (int i = 0; i < TempImageList.Count; i++)
            {
                // Star is a fresh local in each iteration, so every callback acts on its own coin.
                var Star = TempImageList[i];
                Singleton<UnityTimer>.Instance.StartTimer(i * delay, () =>
                 {
                     Star.enabled = true;
                 });
                Star.DOFade(1, 0.3f).SetDelay(delay * i);
                Star.rectTransform.DOLocalRotate(new Vector3(0,0,180),0.3f).SetDelay(delay * i).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
                Star.rectTransform.DOMove(m_FlyPos.position, m_CoinFlyTime).SetDelay(delay * i).SetEase(Ease.InBack).OnComplete(() =>
                {
                    GameObject.Destroy(Star.gameObject);
                });
            }
        }
    }
}
