/*
 * Runs a show-time sequence in which each character in turn plays its action under a dedicated
 * anchor and camera. SetPlayer moves the characters and the enemy under the anchor and points
 * their UI at the show-time camera. StartShow then pairs players with actions by index and plays
 * them one after another before invoking the callback.
 */
namespace Garvibex.Battle
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using PelviRio;
    using DG.Tweening;

    public class ShowTimeManager : MonoBehaviour
    {
        public GameObject m_PlayerPos;
        public Camera m_ShowTimeCamera;

        public void StartShow(List<BattleMovePlayer> players, List<CharAction> actions, float duration, Callback callback)
        {
            // Players and actions are matched by index, so the show runs only when both lists are
            // non-empty and of equal length. Otherwise the callback fires at once.
            if(players.Count == actions.Count && players.Count > 0)
            {
                StartCoroutine(ShowTime(players, actions, duration, callback));
            }
            else if(callback != null)
            {
                callback();
            }
        }

        private IEnumerator ShowTime(List<BattleMovePlayer> players, List<CharAction> actions, float duration, Callback callback)
        {
            for (int i = 0; i < players.Count; i++)
            {
                BattleCharController controller = players[i].Controller;
                Vector3 localpos = controller.transform.localPosition;
                // SetParent keeps the world position, so reassigning the old local position gives
                // the character the same offset from the anchor that it had from its previous
                // parent.
                controller.transform.SetParent(m_PlayerPos.transform);
                controller.transform.localPosition = localpos;
                actions[i].Run();
                // The character is enlarged to 1.5 while its action plays, then tweened back to
                // normal over 0.3 seconds.
                controller.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                // Waits the action's full duration before the next character starts. The
                // scale-back tween is not awaited, so the callback can fire while the last
                // character is still shrinking.
                yield return new WaitForSeconds(actions[i].Duration);
                controller.transform.DOScale(Vector3.one, 0.3f);
            }

            if(callback != null)
            {
                callback();
            }
        }

        public void SetPlayer(List<BattleMovePlayer> players, EnemyController enemy)
        {
            for (int i = 0; i < players.Count; i++)
            {
                BattleCharController controller = players[i].Controller;
                Vector3 localpos = controller.transform.localPosition;
                controller.transform.SetParent(m_PlayerPos.transform);
                controller.transform.localPosition = localpos;
                controller.SetUIBattleCamera(m_ShowTimeCamera);
                
            }

            // 敌人
            Vector3 enemyPos = enemy.transform.localPosition;
            // The enemy is moved under the same anchor with the same offset rule as the players.
            enemy.transform.SetParent(m_PlayerPos.transform);
            enemy.transform.localPosition = enemyPos;
            enemy.SetUIBattleCamera(m_ShowTimeCamera);
        }
    }
}
