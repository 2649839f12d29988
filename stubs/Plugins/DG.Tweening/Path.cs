// Stands in for DOTween's path tweens: the path along the waypoints and the tweener that moves a transform on it.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// This stub's PathOptions is empty. DOTween's PathOptions holds the path settings, such as
    /// orientation, look-ahead and the closed-path flag. Here the mode and the look-ahead sit on
    /// Path and the tweener instead.
    /// </summary>
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // The start point followed by the waypoints, sampled into a polyline measured by length.
    public class Path
    {
        private readonly Vector3[] m_Waypoints;
        private readonly PathType m_Type;
        private readonly int m_Resolution;
        internal readonly PathMode Mode;
        internal readonly bool Local;
        private readonly List<Vector3> m_Points = new List<Vector3>();
        private readonly List<float> m_Distances = new List<float>();
        private float[] m_WaypointDistances;

        internal Path(Vector3[] waypoints, PathType type, PathMode mode, int resolution, bool local)
        {
            m_Waypoints = (Vector3[])waypoints.Clone();
            m_Type = type;
            Mode = mode;
            m_Resolution = Math.Max(1, resolution);
            Local = local;
        }

        internal float Length { get { return m_Distances.Count == 0 ? 0f : m_Distances[m_Distances.Count - 1]; } }

        internal void Build(Vector3 start)
        {
            List<Vector3> all = new List<Vector3> { start };
            all.AddRange(m_Waypoints);
            m_Points.Clear();
            m_Distances.Clear();
            m_WaypointDistances = new float[m_Waypoints.Length];
            Add(start);
            for (int i = 0; i + 1 < all.Count; i++)
            {
                if (m_Type == PathType.CatmullRom)
                {
                    Vector3 p0 = all[Math.Max(i - 1, 0)], p1 = all[i], p2 = all[i + 1], p3 = all[Math.Min(i + 2, all.Count - 1)];
                    for (int j = 1; j <= m_Resolution; j++)
                    {
                        float t = (float)j / m_Resolution, t2 = t * t, t3 = t2 * t;
                        Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
                    }
                }
                else
                {
                    Add(all[i + 1]);
                }
                m_WaypointDistances[i] = Length;
            }
        }

        private void Add(Vector3 p)
        {
            m_Distances.Add(m_Points.Count == 0 ? 0f : Length + (p - m_Points[m_Points.Count - 1]).magnitude);
            m_Points.Add(p);
        }

        internal Vector3 PointAt(float fraction, out Vector3 direction)
        {
            direction = Vector3.zero;
            if (m_Points.Count == 1) return m_Points[0];
            float d = Length * Math.Max(0f, Math.Min(1f, fraction));
            int i = 1;
            while (i < m_Points.Count - 1 && m_Distances[i] < d) i++;
            float span = m_Distances[i] - m_Distances[i - 1];
            direction = m_Points[i] - m_Points[i - 1];
            return span > 0f ? m_Points[i - 1] + direction * ((d - m_Distances[i - 1]) / span) : m_Points[i];
        }

        // The last waypoint reached at this fraction (-1 before the first).
        internal int WaypointAt(float fraction)
        {
            float d = Length * fraction + 1e-4f;
            int index = -1;
            while (index + 1 < m_WaypointDistances.Length && m_WaypointDistances[index + 1] <= d) index++;
            return index;
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        private readonly Transform m_Transform;
        private readonly Path m_Path;
        internal float m_LookAhead = -1f;
        private int m_Waypoint = -1;

        internal TweenerCore(Transform target, Path path, float duration)
        {
            m_Target = m_Transform = target;
            m_Path = path;
            m_Duration = duration;
        }

        internal override float Length()
        {
            return m_Path.Length;
        }

        internal override void Startup()
        {
            m_Path.Build(m_Path.Local ? m_Transform.localPosition : m_Transform.position);
            base.Startup();
        }

        internal override void Apply(float fraction, int loopOffset)
        {
            Vector3 direction;
            Vector3 p = m_Path.PointAt(fraction, out direction);
            if (m_Path.Local) m_Transform.localPosition = p;
            else m_Transform.position = p;
            // The look-ahead value only turns orientation on here, and the transform faces along
            // the segment it is on. DOTween instead aims at a point that fraction further along
            // the path.
            if (m_LookAhead >= 0f && m_Path.Mode != PathMode.Ignore && direction.sqrMagnitude > 0f)
            {
                float yaw = MathF.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
                float pitch = -MathF.Atan2(direction.y, MathF.Sqrt(direction.x * direction.x + direction.z * direction.z)) * Mathf.Rad2Deg;
                Vector3 euler = m_Path.Mode == PathMode.TopDown2D ? new Vector3(0f, 0f, MathF.Atan2(direction.y, direction.x) * Mathf.Rad2Deg) : new Vector3(pitch, yaw, 0f);
                if (m_Path.Local) m_Transform.localEulerAngles = euler;
                else m_Transform.eulerAngles = euler;
            }
            int waypoint = m_Path.WaypointAt(fraction);
            if (waypoint < m_Waypoint) m_Waypoint = waypoint - 1;
            while (m_Waypoint < waypoint)
            {
                m_Waypoint++;
                m_OnWaypointChange?.Invoke(m_Waypoint);
            }
        }
    }
}
