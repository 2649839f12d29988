/*
 * Builds the world map from land segments, scrolls the textures of listed materials and starts the
 * map characters. LoadMapLands instantiates segments from index 0 up to a last index taken from
 * the next unlock data. Each segment is registered as a MapLandObj in load order. InitChar
 * collects the MapCharManager components under this object, so it should run after the segments
 * are loaded. FixedUpdate moves texture offsets over time, and OnDestroy puts them back to zero.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.World
{
    /// <summary>
    /// A material paired with its scroll speeds in UV units per second, editable as an inspector
    /// list entry.
    /// </summary>
    [System.Serializable]
    public class MaterialUVObj
    {
        public Material m_Material;
        public float m_XSpeed;
        public float m_YSpeed;
    }

    public class MapLandManager : MonoBehaviour
    {
        public List<GameObject> MapLandPrefabs = new List<GameObject>();
        public List<MaterialUVObj> m_MaterialUVList = new List<MaterialUVObj>();

        private List<MapCharManager> m_CharManager = new List<MapCharManager>();        
        private List<MapLandObj> m_MapLandList = new List<MapLandObj>();
        
        public List<MapLandObj> MapLandList { get { return m_MapLandList; } }

        private void FixedUpdate()
        {
            for(int i = 0; i < m_MaterialUVList.Count; i++)
            {
                if(m_MaterialUVList[i].m_Material != null)
                {
                    // The offset is time times speed, wrapped by the remainder. For example, at
                    // time 12.5 with speed 0.1 it is 1.25 % 1 = 0.25. A negative speed gives a
                    // negative remainder.
                    float xoffset = Time.time * m_MaterialUVList[i].m_XSpeed % 1;
                    float yoffset = Time.time * m_MaterialUVList[i].m_YSpeed % 1;
                    m_MaterialUVList[i].m_Material.mainTextureOffset = new Vector2(xoffset, yoffset);
                }
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < m_MaterialUVList.Count; i++)
            {
                if (m_MaterialUVList[i].m_Material != null)
                {
                    // The material objects are edited directly, so their offsets are reset here
                    // rather than left at the last scrolled value.
                    m_MaterialUVList[i].m_Material.mainTextureOffset = new Vector2(0, 0);
                }
            }
        }

        public void LoadMapLands()
        {
            // With no matching unlock data, every prefab slot is loaded.
            int count = MapLandPrefabs.Count - 1;
            int unlock = UserDataManager.Instance.UserLevelData.UnLockLevelId;
            if(UserDataManager.Instance.UserLevelData.CanUnLockType() == UnLockType.Auto)
            {
                // With automatic unlocking, the land range comes from the next unlock id instead
                // of the current one.
                unlock += 1;
            }

            UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(unlock);
            if(data != null)
            {
                // NeedLevelLandIndex is the last segment index, clamped to the prefab list. For
                // example, 3 with six prefabs loads indices 0 to 3, because the loop is inclusive.
                count = data.NeedLevelLandIndex;
                count = Mathf.Min(count, MapLandPrefabs.Count - 1);
            }
            
            for (int i = 0; i <= count; i++)
            {
                GameObject obj = null;
                if(MapLandPrefabs[i] != null)
                {
                    obj = Instantiate(MapLandPrefabs[i]);
                    obj.transform.SetParent(transform, false);
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                }
                else
                {
                    string name = string.Format("MapGround_{0}", i);
                    // An empty prefab slot is loaded by name, MapGround_ followed by the index,
                    // through AssetManager.
                    obj = AssetManager.Instance.LoadInstance(name, transform);
                }
                                
                // Each segment gets a MapLandObj, added if missing, so MapLandList index matches
                // segment index.
                var comp = obj.GetComponent<MapLandObj>();
                if(comp != null)
                {
                    m_MapLandList.Add(comp);
                }                
                else
                {
                    m_MapLandList.Add(obj.AddComponent<MapLandObj>());
                }
            }
        }

        public void InitChar()
        {
            // Characters are gathered only on the first call, including inactive children. Every
            // call then runs Init on each of them again.
            if(m_CharManager.Count == 0)
            {
                m_CharManager.AddRange(GetComponentsInChildren<MapCharManager>(true));
            }

            for(int i = 0; i < m_CharManager.Count; i++)
            {
                if(m_CharManager[i] != null)
                {
                    m_CharManager[i].Init();
                }
                
            }
        }
    }
}
