/*
 * Shares one pseudo-random generator among all the static helpers, which draw ints, floats, ±1
 * signs and vectors from it. Replacing Rand changes the source for every later call.
 */
using System;
using Microsoft.Xna.Framework;

namespace Legends.Common
{
    public class RandomHelper
    {
        static System.Random _rand;

        static RandomHelper()
        {
            DateTime t = DateTime.Now;
            // The seed is the current second plus the current hour, so it lies between 0 and 82.
            _rand = new Random(t.Second + DateTime.Now.Hour);
        }

        public static System.Random Rand
        {
            get
            {
                return _rand;
            }
            set
            {
                _rand = value;
            }
        }

        public static int GetRandomInt(int min, int max)
        {
            // Next excludes max, so GetRandomInt(1, 4) returns 1, 2 or 3.
            return _rand.Next(min, max);
        }


        public static float GetRandomFloat(float min, float max)
        {
            // NextDouble lies in [0, 1) and is scaled to the span and shifted: with min 2, max 6
            // and a draw of 0.25 the result is 0.25 × 4 + 2 = 3.
            return (float)_rand.NextDouble() * (max - min) + min;
        }

        public static float GetNegate()
        {
            // Even odds of 1 or -1, widened to float.
            return GetNegate(0.5F);
        }

            public static int GetNegate(float chanceOfNegative)
            {
                int res = 1;

                // A draw of 0.3 against chanceOfNegative 0.5 gives -1; a chance of 0 never gives
                // -1.
                if (RandomHelper.GetRandomFloat(0, 1) < chanceOfNegative)
                {
                    res = -1;
                }

                return res;
        }

            public static Vector3 GetRandomVector3()
            {
                Vector3 res = new Vector3();
                res.X = GetRandomFloat(-1F, 1F);
                res.Y = GetRandomFloat(-1F, 1F);
                res.Z = GetRandomFloat(-1F, 1F);
                // Each component is drawn between -1 and 1, then the vector is scaled to length 1.
                res.Normalize();

                return res;
            }

            public static Vector3 GetRandomVector3(Vector3 minParts, Vector3 maxParts)
            {
                // These components are not normalized; each falls between its own min and max
                // pair.
                return new Vector3()
                {
                    X = GetRandomFloat(minParts.X, maxParts.X),
                    Y = GetRandomFloat(minParts.Y, maxParts.Y),
                    Z = GetRandomFloat(minParts.Z, maxParts.Z)
                };
            }
    }
}
