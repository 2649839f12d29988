/*
 * Holds per-segment appearance settings (fog, sky, cloud, moon and star colours, a fog range and
 * two change angles) for other code to read. It also gives cached access to the segment's lens
 * flares and game object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.World
{
    public class MapLandObj : MonoBehaviour
    {
        public GameObject LensFlareRoot;
        public Color FogColor = new Color(0.33f, 0.756f, 0.97f);
        public Vector2 FogSetting = new Vector2(13.9f, 27);
        public Color SkyColor = new Color(0.62f, 0.84f, 0.96f);
        public Color CloudColor = new Color(0.87f, 1.0f, 0.98f);
        public Color MoonColor = new Color(0.7f, 0.7f, 0.1f);
        public Color StarColor = new Color(0.7f, 0.7f, 0.1f);
        public float StartChangeAngle = 80;
        public float EndChangeAngle = 10;

        private GameObject m_Obj;
        private List<LensFlare> m_LensFlares = new List<LensFlare>();
       
        public List<LensFlare> LensFlares
        {
            get
            {
                // The flares under the root are gathered once, including inactive ones. The root
                // is then cleared so later reads return the same list without a rescan, even when
                // the list is empty.
                if (LensFlareRoot != null && m_LensFlares.Count == 0)
                {
                    m_LensFlares.AddRange(LensFlareRoot.GetComponentsInChildren<LensFlare>(true));
                    LensFlareRoot = null;
                }
                return m_LensFlares;
            }
        }

        public GameObject GameObj
        {
            get
            {
                // The gameObject reference is fetched once and reused.
                if(m_Obj == null)
                {
                    m_Obj = gameObject;
                }
                return m_Obj;
            }
        }
    }
}
