// Stands in for the engine's Camera: holds its settings and maps between screen and world with a plain orthographic (or perspective) sum over the 1280x720 screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        /// <summary>
        /// This draws nothing, whereas the engine renders the view into its target texture or onto
        /// the screen.
        /// </summary>
        public void Render() { }

        // Half the view's height at that distance in front of the camera.
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float h = HalfHeight(local.z), w = h * aspect;
            Rect p = pixelRect;
            return new Vector3(p.x + (local.x / w + 1f) * 0.5f * p.width, p.y + (local.y / h + 1f) * 0.5f * p.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float h = HalfHeight(position.z), w = h * aspect;
            return transform.TransformPoint(new Vector3(((position.x - p.x) / p.width * 2f - 1f) * w, ((position.y - p.y) / p.height * 2f - 1f) * h, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, (far - near).normalized);
        }
    }
}
