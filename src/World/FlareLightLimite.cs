using UnityEngine;

namespace Garvibex.World
{
    /// <summary>
    /// Depth bands, as fractions of the camera-to-cloud distance, and the brightness a map lens
    /// flare gets in them.
    /// </summary>
    public class FlareLightLimite : MonoBehaviour
    {
        public float BottomRatio = 0.3f;
        public float MiddleRatio = 0.6f;
        public float TopRatio = 0.9f;
        public float BottomLight = 0.2f;
        public float TopLight = 1f;
    }
}
