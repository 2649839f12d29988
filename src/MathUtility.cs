using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public static class MathUtility
    {
        /// <summary>
        /// Frames of an animation played at the game's 30 frames a second.
        /// </summary>
        private const float ANIMATION_FRAME_RATE = 30f;

        /// <summary>
        /// A whole number from min (included) to max (excluded); min when the range is empty.
        /// </summary>
        public static int GetIntRandom(int max, int min = 0)
        {
            if (max <= min)
            {
                return min;
            }
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// A number between the two bounds (both included), in either order.
        /// </summary>
        public static float GetFloatRandom(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// A number from min to max (both included), rounded to the given number of decimal places.
        /// </summary>
        public static float GetFloatRandom(int decimals, int max, int min)
        {
            float value = UnityEngine.Random.Range((float)min, (float)max);
            return (float)Math.Round(value, decimals);
        }

        /// <summary>
        /// count different whole numbers from min to max (both included), in random order; every
        /// number of the range when it holds no more than count.
        /// </summary>
        public static List<int> GetMultiRandom(int count, int max, int min)
        {
            List<int> pool = new List<int>();
            for (int i = min; i <= max; i++)
            {
                pool.Add(i);
            }
            List<int> ret = new List<int>();
            while (ret.Count < count && pool.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, pool.Count);
                ret.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return ret;
        }

        /// <summary>
        /// True with the given chance in percent.
        /// </summary>
        public static bool IsRandomSuccess(int percent)
        {
            return UnityEngine.Random.Range(0, 100) < percent;
        }

        public static Color LerpColor(Color from, Color to, float rate)
        {
            if (rate < 0f)
            {
                rate = 0f;
            }
            else if (rate > 1f)
            {
                rate = 1f;
            }
            return new Color(from.r + (to.r - from.r) * rate,
                             from.g + (to.g - from.g) * rate,
                             from.b + (to.b - from.b) * rate,
                             from.a + (to.a - from.a) * rate);
        }

        /// <summary>
        /// Radians to degrees.
        /// </summary>
        public static double GetAngleByRad(float rad)
        {
            return rad * 180.0 / Math.PI;
        }

        /// <summary>
        /// Seconds that an animation of this many frames lasts.
        /// </summary>
        public static float GetAnimationTime(int frames)
        {
            return frames / ANIMATION_FRAME_RATE;
        }
    }
}
