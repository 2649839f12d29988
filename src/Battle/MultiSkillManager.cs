/*
 * Plays a multi-character skill intro. It spawns one camera unit per player and staggers their
 * slide-in animations. After they settle, it hands the players to the callback and destroys its
 * own object.
 */
namespace Garvibex.Battle
{
    using System.Collections.Generic;
    using UnityEngine;
    using PelviRio;

    public class MultiSkillManager : MonoBehaviour
    {
        public float m_OnePlayerShowMoveTime = 0.5f;
        public float m_MultiPlayerShowMoveDelay = 0.1f;
        public float m_CompleteWaitTime = 0.5f;

        public void StartShow(List<BattleMovePlayer> players, Callback<List<BattleMovePlayer>> callback)
        {
            // The coroutine runs on the GameManager's MonoBehaviour, so destroying this object at
            // the end of Show does not stop it.
            Singleton<GameManager>.Instance.StartCoroutine(Show(players, callback));
        }

        private System.Collections.IEnumerator Show(List<BattleMovePlayer> players, Callback<List<BattleMovePlayer>> callback)
        {
            int count = players.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject obj = Singleton<AssetManager>.Instance.LoadInstance("MulitiPlayerUnit");
                obj.transform.SetParent(this.transform);
                // Units sit 5 apart on local x, for example at 0, 5 and 10 for three players.
                obj.transform.localPosition = new Vector3(5 * i, 0, 0);
                obj.transform.localEulerAngles = Vector3.zero;
                MultiSkillPlayerManager script = obj.GetComponent<MultiSkillPlayerManager>();
                if(script != null)
                {
                    script.InitManager(players[i], i, count);
                    script.StartAnim(m_OnePlayerShowMoveTime);
                    // The stagger delay applies only when the spawned unit carries the script.
                    yield return new UnityEngine.WaitForSeconds(m_MultiPlayerShowMoveDelay);
                }
            }
            // The final wait covers the last slide plus a settle pause. With the defaults and
            // three players, the whole show lasts 3 × 0.1 + 0.5 + 0.5 = 1.3 seconds.
            yield return new UnityEngine.WaitForSeconds(m_OnePlayerShowMoveTime + m_CompleteWaitTime);
            if(callback != null)
            {
                callback(players);
            }
            Destroy(this.gameObject);
        }
    }
}
