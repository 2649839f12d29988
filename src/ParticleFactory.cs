using UnityEngine;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Makes the particle effects named in the ParticleData table, through the AssetManager pool.
    /// </summary>
    public static class ParticleFactory
    {
        /// <summary>
        /// Seconds a free-standing effect lives before it goes back to the pool.
        /// </summary>
        public const float AutoDespawnTime = 2.0f;

        /// <summary>
        /// The effect for this id under parent, at its origin; null for an unknown id. The caller
        /// despawns it.
        /// </summary>
        public static GameObject CreatParticle(int id, Transform parent)
        {
            GameObject obj = null;
            ParticleData data = ParticleDataManager.Instance.GetData(id);
            if (data != null)
            {
                obj = AssetManager.Instance.LoadInstance(data.ParticleName, parent);
            }
            else
            {
                GameDebug.LogWarning("ParticleData not found, id:" + id);
            }
            return obj;
        }

        /// <summary>
        /// The effect for this id at a world position and rotation (under parent when one is given);
        /// with autoDespawn it returns to the pool after AutoDespawnTime.
        /// </summary>
        public static GameObject CreatParticle(int id, Transform parent, Vector3 pos, Vector3 euler, bool autoDespawn)
        {
            GameObject obj = CreatParticle(id, parent);
            if (obj != null)
            {
                obj.transform.position = pos;
                obj.transform.eulerAngles = euler;
                if (autoDespawn)
                {
                    AssetManager.Instance.DeSpawn(obj, AutoDespawnTime);
                }
            }
            return obj;
        }
    }
}
