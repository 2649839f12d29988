using UnityEngine;
using DG.Tweening;

namespace PelviRio
{
    /// <summary>
    /// Shared tween helpers: arced fly paths, the icon pop, and a move along a chain of points.
    /// </summary>
    public static class TweenUtility
    {
        /// <summary>
        /// Points along a curve from one position to another for DOPath/DOLocalPath (the start
        /// itself is left out: the tween starts from where the object is). The curve bends by a
        /// third of the distance to the left of the direction of travel when bendLeft is true,
        /// else to its right.
        /// </summary>
        public static Vector3[] GetBezierMovePath(Vector3 from, Vector3 to, bool bendLeft)
        {
            const int count = 10;

            Vector3 dir = to - from;
            Vector3 side = new Vector3(-dir.y, dir.x, 0f) * (1f / 3f);
            if (!bendLeft)
            {
                side = side * -1f;
            }
            Vector3 control = (from + to) * 0.5f + side;

            Vector3[] path = new Vector3[count];
            for (int i = 1; i <= count; i++)
            {
                float t = (float)i / count;
                float u = 1f - t;
                path[i - 1] = from * (u * u) + control * (2f * u * t) + to * (t * t);
            }
            return path;
        }

        /// <summary>
        /// The icon swells to 1.3 and settles back, to show it has just been reached.
        /// </summary>
        public static void ShowIcon(Transform icon)
        {
            icon.DOKill();
            icon.localScale = Vector3.one;
            Sequence seq = DOTween.Sequence();
            seq.Append(icon.DOScale(1.3f, 0.15f).SetEase(Ease.OutQuad));
            seq.Append(icon.DOScale(1f, 0.15f).SetEase(Ease.Linear));
            seq.Play();
        }

        /// <summary>
        /// Moves the object through the positions of the given points, in order, over the whole
        /// time, slowing down on arrival; onEnd is called on arrival.
        /// </summary>
        public static void DoEaseMove(Transform target, Transform[] points, float time, Callback onEnd)
        {
            if (points == null || points.Length == 0)
            {
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            }

            Vector3[] path = new Vector3[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                path[i] = points[i].position;
            }

            target.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.OutQuad).OnComplete(delegate ()
            {
                if (onEnd != null)
                {
                    onEnd();
                }
            });
        }
    }
}
