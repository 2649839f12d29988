/*
 * Renders dedicated share layouts (level-complete, new-item, wanted-score) through a separate
 * camera into PNG files, and grabs the current screen into a texture. Each public capture method
 * first checks that the user has a UDID. It then fills in and activates its layout, calls
 * TakeShotAndSaveFile with a fixed pixel size, and hides the layout again. Without a UDID it
 * returns an empty string and writes nothing. The level-complete shot differs from the others: it
 * borrows a panel from elsewhere in the hierarchy, and the capture and restore run one frame later
 * through UnityTimer.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Garvibex
{
    public class ScreenShotManager : Singleton<ScreenShotManager>
    {
        /// <summary>
        /// Camera that renders the share layouts. TakeShotAndSaveFile points it at a temporary
        /// RenderTexture and clears the target afterwards.
        /// </summary>
        public Camera m_Camera = null;
        /// <summary>
        /// Temporary parent for the panel that GetPassLevelCameraShot borrows.
        /// </summary>
        public Transform m_PanRootTrans = null;
        public Image m_ShareItemImage;
        public Image m_ShareItemFrame;
        public Text m_UDIDText;
        public Text m_LevelText;
        public Image m_Bg;
        public GameObject m_PassLevelUI;
        public GameObject m_ItemUI;
        public WantedSharePanel m_WantedSharedPanel;


        /// <summary>
        /// Records the panel's original parent and sibling index, then moves it under
        /// m_PanRootTrans with zeroed anchoredPosition, sizeDelta and rotation and unit scale. The
        /// capture is deferred by one frame. The returned string is whatever value holds at return
        /// time, and the lambda assigns the path only when it runs.
        /// </summary>
        public string GetPassLevelCameraShot(GameObject pan, string filename)
        {
            string value = string.Empty;
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                m_UDIDText.text = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                m_LevelText.text = Singleton<GameManager>.Instance.CurrentIndex.ToString();
                m_PassLevelUI.SetActive(true);
                Transform oldparent = pan.transform.parent;
                int index = pan.transform.GetSiblingIndex();
                RectTransform rect = pan.GetComponent<RectTransform>();
                pan.transform.SetParent(m_PanRootTrans);
                rect.anchoredPosition = Vector2.zero;
                rect.sizeDelta = Vector2.zero;
                pan.transform.localEulerAngles = Vector3.zero;
                pan.transform.localScale = Vector3.one;

                // One frame later this takes a 600x450 shot, puts the panel back under its old
                // parent with the same reset transform, restores its sibling index, and hides the
                // pass-level layout.
                Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                {
                    value = TakeShotAndSaveFile(filename, new Vector2(600, 450));
                    pan.transform.SetParent(oldparent);
                    rect.anchoredPosition = Vector2.zero;
                    rect.sizeDelta = Vector2.zero;
                    pan.transform.localEulerAngles = Vector3.zero;
                    pan.transform.localScale = Vector3.one;
                    pan.transform.SetSiblingIndex(index);
                    m_PassLevelUI.SetActive(false);
                });
            }
            return value;
        }

        /// <summary>
        /// Character items show the frame and a 125x125 image; all other item types hide the frame
        /// and use 150x150. A null sprite skips this block, so the image keeps its previous sprite
        /// and enabled state. The capture is 640x612.
        /// </summary>
        public string GetNewItemShot(string filename, Sprite itemsprite, int charid, ItemType type)
        {
            string value = string.Empty;
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                m_ItemUI.SetActive(true);
                if (itemsprite != null)
                {
                    if (type == ItemType.Character)
                    {
                        m_ShareItemFrame.enabled = true;
                        m_ShareItemImage.rectTransform.sizeDelta = new Vector2(125f, 125f);
                    }
                    else
                    {
                        m_ShareItemFrame.enabled = false;
                        m_ShareItemImage.rectTransform.sizeDelta = new Vector2(150f, 150f);
                    }
                    m_ShareItemImage.sprite = itemsprite;
                    m_ShareItemImage.enabled = true;
                }
                value = TakeShotAndSaveFile(filename, new Vector2(640, 612));
                m_ItemUI.SetActive(false);
            }
            return value;
        }

        /// <summary>
        /// InitPanel reparents the given enemy objects into the panel's slots before the 800x600
        /// capture.
        /// </summary>
        public string GetWantedShot(string filename, List<GameObject> m_BeatEnemy, int Score)
        {
            string value = string.Empty;
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                m_WantedSharedPanel.gameObject.SetActive(true);
                m_WantedSharedPanel.InitPanel(m_BeatEnemy, Score);
                value = TakeShotAndSaveFile(filename, new Vector2(800, 600));
                m_WantedSharedPanel.gameObject.SetActive(false);
            }
            return value;
        }


        /// <summary>
        /// Creates a RenderTexture of the requested size with a 32-bit depth buffer and renders the
        /// camera into it. It makes that texture active so ReadPixels copies from it rather than
        /// the screen, then reads it into an RGB24 Texture2D. It restores the camera and active
        /// targets before destroying the RenderTexture. The PNG goes to persistentDataPath and
        /// replaces any existing file of that name; for example, filename "lv5" gives
        /// "&lt;persistentDataPath&gt;/lv5.png", which is returned.
        /// </summary>
        private string TakeShotAndSaveFile(string filename, Vector2 size)
        {
            string value = string.Empty;
            Vector2 newsize = new Vector2(size.x, size.y);
            UnityEngine.RenderTexture rt = new UnityEngine.RenderTexture((int)newsize.x, (int)newsize.y, 32);
            rt.isPowerOfTwo = false;


            m_Camera.targetTexture = rt;
            m_Camera.Render();

            UnityEngine.RenderTexture.active = rt;
            UnityEngine.Texture2D tx = new Texture2D((int)newsize.x, (int)newsize.y, TextureFormat.RGB24, false);
            tx.ReadPixels(new Rect(0, 0, newsize.x, newsize.y), 0, 0);
            tx.Apply();

            m_Camera.targetTexture = null;
            UnityEngine.RenderTexture.active = null;
            GameObject.Destroy(rt);

            byte[] bytes = tx.EncodeToPNG();
            string imgPath = string.Format("{0}/{1}.png", Application.persistentDataPath, filename);
            File.WriteAllBytes(imgPath, bytes);
            value = imgPath;

            Debug.Log("save screen shot!");
            return value;
        }

        /// <summary>
        /// Copies a full-screen rectangle from whatever render target is active into a new RGB24
        /// texture. Apply uploads the pixels. The caller receives and keeps the texture.
        /// </summary>
        public Texture2D ShowScreenCaptureBG()
        {
            int width = Screen.width;
            int height = Screen.height;

            Texture2D _tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            _tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
            _tex.Apply();
            return _tex;
        }
    }
}
