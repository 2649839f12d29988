// Stands in for the engine's physics queries: colliders as boxes, and a ray test over the active ones.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        // The collider's extent in its own space; a plain collider is a unit box.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = new Vector3(0f, 0f, 0f);
            size = new Vector3(1f, 1f, 1f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = this.center;
            size = this.size;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float d;
                if (!c.enabled || !Hits(ray, c, out d) || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit(c, ray.origin + ray.direction * d, d);
            }
            return best < float.PositiveInfinity;
        }

        // Slab test against the world-space box around the collider's eight corners.
        static bool Hits(Ray ray, Collider c, out float distance)
        {
            Vector3 center, size;
            c.LocalBox(out center, out size);
            float[] min = { float.MaxValue, float.MaxValue, float.MaxValue }, max = { float.MinValue, float.MinValue, float.MinValue };
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = c.transform.TransformPoint(new Vector3(center.x + ((i & 1) - 0.5f) * size.x, center.y + (((i >> 1) & 1) - 0.5f) * size.y, center.z + (((i >> 2) & 1) - 0.5f) * size.z));
                for (int k = 0; k < 3; k++) { min[k] = System.Math.Min(min[k], Axis(corner, k)); max[k] = System.Math.Max(max[k], Axis(corner, k)); }
            }
            // Because near starts at 0, a ray whose origin lies inside the box hits it at distance
            // 0, whereas the engine ignores colliders that contain the origin. A rotated box is
            // tested by the axis-aligned box around its corners, so a ray may also hit those empty
            // corners.
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            for (int k = 0; k < 3; k++)
            {
                float o = Axis(ray.origin, k), dir = Axis(ray.direction, k);
                if (System.Math.Abs(dir) < 1e-8f)
                {
                    if (o < min[k] || o > max[k]) return false;
                    continue;
                }
                float t1 = (min[k] - o) / dir, t2 = (max[k] - o) / dir;
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        static float Axis(Vector3 v, int k) { return k == 0 ? v.x : (k == 1 ? v.y : v.z); }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider { get; }
        public Vector3 point { get; }
        public float distance { get; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
