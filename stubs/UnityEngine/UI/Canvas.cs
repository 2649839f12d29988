// Stands in for the engine's canvas components: Canvas, CanvasGroup and the layout and raycast helpers a scene may carry.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        float m_ScaleFactor = 1f;

        public Camera worldCamera { get; set; }

        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler scaler = GetComponent<UI.CanvasScaler>();
                // Any enabled CanvasScaler scales with the screen size in this stub, whereas
                // Unity's scaler defaults to constant pixel size, where this canvas's own
                // scaleFactor applies.
                return scaler != null && scaler.enabled ? scaler.ScaleFor(Screen.width, Screen.height) : m_ScaleFactor;
            }
            set { m_ScaleFactor = value; }
        }

        /// <summary>
        /// This stub always gives the full screen, whatever the render mode.
        /// </summary>
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    // Scales its canvas with the screen: the width and height ratios to the reference resolution, blended by matchWidthOrHeight.
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;

        internal float ScaleFor(float width, float height)
        {
            return (float)(System.Math.Pow(width / referenceResolution.x, 1f - matchWidthOrHeight) * System.Math.Pow(height / referenceResolution.y, matchWidthOrHeight));
        }
    }
    public class GraphicRaycaster : MonoBehaviour { }
    public class Mask : MonoBehaviour { }
    public class RectMask2D : MonoBehaviour { }
    public class LayoutElement : MonoBehaviour { }
    public class ContentSizeFitter : MonoBehaviour { }
    public class HorizontalLayoutGroup : MonoBehaviour { }
    public class VerticalLayoutGroup : MonoBehaviour { }
    public class GridLayoutGroup : MonoBehaviour { }
}
