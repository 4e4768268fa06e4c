// Stand-in for XNA Game Studio 3.1: MathHelper. Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = MathF.PI;
        public const float TwoPi = MathF.PI * 2f;
        public const float PiOver2 = MathF.PI / 2f;
        public const float PiOver4 = MathF.PI / 4f;

        /// <summary>
        /// When min exceeds max this gives max; XNA's Clamp tests max first, then min, and gives
        /// min.
        /// </summary>
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
        public static float Max(float value1, float value2) { return Math.Max(value1, value2); }
        public static float Min(float value1, float value2) { return Math.Min(value1, value2); }

        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, t * t * (3f - 2f * t));
        }

        public static float ToDegrees(float radians) { return radians * (180f / MathF.PI); }
        public static float ToRadians(float degrees) { return degrees * (MathF.PI / 180f); }
    }
}
