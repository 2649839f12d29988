// Stands in for Unity's maths types: Mathf, Random, Rect, Ray.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
        public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
        public static int CeilToInt(float f) { return (int)MathF.Ceiling(f); }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        // Whole numbers: max is never returned (unless min == max).
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (s_Random) return s_Random.Next(min, max);
        }

        // Fractions: both ends may be returned.
        public static float Range(float min, float max)
        {
            double t;
            lock (s_Random) t = s_Random.Next(0, (1 << 24) + 1) / (double)(1 << 24);
            return (float)(min + (max - min) * t);
        }
    }

    public struct Rect
    {
        private float m_X;
        private float m_Y;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }

        /// <summary>
        /// Position and size are read-only in this stub, unlike Unity's Rect, which lets x, y,
        /// width and height be set.
        /// </summary>
        public float x { get { return m_X; } }
        public float y { get { return m_Y; } }
        public float width { get { return m_Width; } }
        public float height { get { return m_Height; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
}
