// Stands in for the engine's renderers, particles, lights and render settings: plain holders of what the game sets.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [System.NonSerialized] Material m_Material;
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;

        // The renderer's own copy of its shared material, made on first use, as in the engine.
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                return m_Material;
            }
            set { m_Material = value; }
        }

        /// <summary>
        /// Here this is true whenever the renderer is enabled and its object is active, whereas the
        /// engine's value means some camera is rendering it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Started;
        public float duration = 5f;
        public bool loop = true;

        /// <summary>
        /// Without loop, a system stops counting as playing once duration has passed, whereas the
        /// engine keeps it playing until its last particles die.
        /// </summary>
        public bool isPlaying { get { return m_Playing && (loop || Time.time - m_Started < duration); } }

        public void Play(bool withChildren = true)
        {
            m_Playing = true;
            m_Started = Time.time;
            if (withChildren) foreach (ParticleSystem p in Children()) if (p != this) p.Play(false);
        }

        public void Stop(bool withChildren = true)
        {
            m_Playing = false;
            if (withChildren) foreach (ParticleSystem p in Children()) if (p != this) p.Stop(false);
        }

        public void Clear(bool withChildren = true) { }

        ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(); }
    }

    public class Light : Behaviour { }

    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Color ambientLight = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}
