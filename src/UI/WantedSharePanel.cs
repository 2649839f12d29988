/*
 * Fills the wanted-score share layout with the player's UDID, the score and up to as many
 * beaten-enemy objects as there are slots. InitPanel arranges the slots for one, two or three
 * enemies using preset local positions. It then parents each enemy into a slot with a reset
 * transform and hides unused slots. ScreenShotManager calls it just before rendering the share
 * image.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class WantedSharePanel : MonoBehaviour
    {
        public Text m_UDID;
        public Text m_Score;
        public List<Transform> m_Obj;
        /// <summary>
        /// Preset slot positions: three enemies use First/Second/Third, two use the TwoItem pair,
        /// and one uses SecondPos.
        /// </summary>
        public Vector3 m_FirstPos = new Vector3(-184.4f, -21);
        public Vector3 m_SecondPos = new Vector3(-40.6f, -5.9f);
        public Vector3 m_ThirdPos = new Vector3(102.9f, 9.3f);
        public Vector3 m_TwoItemFirstPos = new Vector3(-117f, -14f);
        public Vector3 m_TwoItemSecondPos = new Vector3(41f, 3f);


        public void InitPanel(List<GameObject> beatobj, int score)
        {
            m_UDID.text = Singleton<UserDataManager>.Instance.UserInfoData.UDID.ToString();
            m_Score.text = score.ToString();
            // Counts other than 1 to 3 leave the slot positions as they were.
            if (beatobj.Count == 1)
            {
                m_Obj[0].localPosition = m_SecondPos;
            }
            else if (beatobj.Count == 2)
            {
                m_Obj[0].localPosition = m_TwoItemFirstPos;
                m_Obj[1].localPosition = m_TwoItemSecondPos;
            }
            else if(beatobj.Count == 3)
            {
                m_Obj[0].localPosition = m_FirstPos;
                m_Obj[1].localPosition = m_SecondPos;
                m_Obj[2].localPosition = m_ThirdPos;
            }
            // Enemies beyond the number of slots are left untouched. Each placed enemy moves under
            // its slot at zero offset, no rotation and unit scale.
            for (int i = 0; i < m_Obj.Count; i++)
            {
                if (i < beatobj.Count)
                {
                    m_Obj[i].gameObject.SetActive(true);
                    beatobj[i].transform.SetParent(m_Obj[i]);
                    beatobj[i].transform.localPosition = Vector3.zero;
                    beatobj[i].transform.localEulerAngles = Vector3.zero;
                    beatobj[i].transform.localScale = Vector3.one;
                }
                else
                {
                    m_Obj[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
