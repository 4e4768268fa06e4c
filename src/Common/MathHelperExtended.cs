using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Legends.Common
{
    public static class MathHelperExtended
    {
        /// <summary>
        /// These are static fields, not constants, so any caller can reassign them.
        /// </summary>
        public static float RADIANS_FOR_90DEGREES = MathHelper.PiOver2;

        public static float RADIANS_FOR_180DEGREES = RADIANS_FOR_90DEGREES * 2;

        /// <summary>
        /// Return a normalized vector that points in the same direction as vector3, that is defined as Vector3.
        /// If the length of vector3 is too small to calculate a direction and would result in a Vector with all NaN values,
        /// then we return Vector3.Zero
        /// </summary>
        public static Vector3 NormalizeZeroSafe(Vector3 vector3)
        {
            Vector3 normalized;

            // Squared lengths below 1e-8, that is lengths below 1e-4, are treated as zero; this
            // avoids the NaN that Normalize gives for a zero vector.
            if (vector3.LengthSquared() < (float)1e-008)
            {
                normalized = Vector3.Zero;
            }
            else
            {
                normalized = Vector3.Normalize(vector3);
            }

            return normalized;
        }

        /// <summary>Linearly interpolates between two Vector2.</summary>
        /// <param name="vector1">One Vector2.</param>
        /// <param name="vector2">Another Vector2.</param>
        /// <param name="amount">The interpolation value.</param>
        /// <returns> The result of the Vector2 interpolation.</returns>
        public static Vector2 LerpVector2(Vector2 vector1, Vector2 vector2, float amount)
        {
            float x = MathHelper.Lerp(vector1.X, vector2.X, amount);
            float y = MathHelper.Lerp(vector1.Y, vector2.Y, amount);

            return new Vector2(x, y);
        }

        /// <summary>Linearly interpolates between two Vector3.</summary>
        /// <param name="vector1">One Vector3.</param>
        /// <param name="vector2">Another Vector3.</param>
        /// <param name="amount">The interpolation value.</param>
        /// <returns>The result of the Vector3 interpolation.</returns>
        public static Vector3 LerpVector3(Vector3 vector1, Vector3 vector2, float amount)
        {
            float x = MathHelper.Lerp(vector1.X, vector2.X, amount);
            float y = MathHelper.Lerp(vector1.Y, vector2.Y, amount);
            float z = MathHelper.Lerp(vector1.Z, vector2.Z, amount);

            return new Vector3(x, y, z);
        }

        public static Vector3 ToVector3(Vector4 vector)
        {
            return new Vector3(vector.X, vector.Y, vector.Z);
        }

        public static Vector3 Vector3FromDegrees(float degrees)
        {
            float radians = MathHelper.ToRadians(degrees);
            return Vector3FromRadians(radians);
        }

        public static Vector3 Vector3FromRadians(float radians)
        {
            Vector3 vector;
            float Vx = (float)Math.Cos(radians);
            float Vy = (float)Math.Sin(radians);
            // Y is negated, so angles grow clockwise on a y-up plane: 90 degrees gives (0, -1, 0).
            vector = new Vector3(Vx, -Vy, 0f);
            vector.Normalize();

            return vector;
        }

        public static float DegreesFromVector(Vector2 vector)
        {
            float angle = 0;
            // A zero vector normalizes to NaN, and the result is then NaN as well.
            vector.Normalize();
            float Vx = vector.X;
            // Y is negated to match Vector3FromRadians, so this is its inverse: (0, -1) gives 90.
            float Vy = -vector.Y;
            float tangent = Vy / Vx;

            angle = MathHelper.ToDegrees((float)Math.Atan(tangent));

            // Atan covers only -90 to 90, so adding 180 moves left-pointing vectors into the
            // correct half. For example (-1, 0) gives atan(-0) = 0, plus 180, which is 180.
            if (Vx < 0)
                angle += 180;

            if (angle < 0)
                angle = 360 + angle;

            return angle % 360;
        }

        /// <summary>
        /// The Z component is ignored.
        /// </summary>
        public static float DegreesFromVector(Vector3 vector)
        {
            Vector2 vector2 = new Vector2(vector.X, vector.Y);
            return DegreesFromVector(vector2);
        }

        public static Vector3 FixRotationVector3(Vector3 rotation)
        {
            Vector3 newRotation = rotation;

            // Each component is moved into the range [0, 2π). Values at or below zero get 2π added
            // once, so zero becomes 2π and then 0 after the modulo. A value below -2π stays
            // negative, because C#'s % keeps the sign.
            if (newRotation.X <= 0)
                newRotation.X = newRotation.X + MathHelper.TwoPi;

            newRotation.X = newRotation.X % MathHelper.TwoPi;

            if (newRotation.Y <= 0)
                newRotation.Y = newRotation.Y + MathHelper.TwoPi;

            newRotation.Y = newRotation.Y % MathHelper.TwoPi;

            if (newRotation.Z <= 0)
                newRotation.Z = newRotation.Z + MathHelper.TwoPi;

            newRotation.Z = newRotation.Z % MathHelper.TwoPi;

            return newRotation;
        }

        public static bool PointInsideCone(Vector3 point, Vector3 coneOrigin, Vector3 coneDirection, double coneAngle, float length) 
        {
               // Check length of cone
            if(length>0) 
               if((point - coneOrigin).Length() > length)
                   return false;

            // Get vector to origin of point from the origin of the cone and normalize the result
            Vector3 directionToTarget = Vector3.Normalize( point - coneOrigin); 
            // Get the dot product of the two vectors. Gives you cosine of angle between them
            double cosAngle = (double)Vector3.Dot(coneDirection, directionToTarget);
            // If the angle between them is within the cone angle (in radians) the target lies inside the cone
            return cosAngle >= Math.Cos(coneAngle);    
        }

        public static bool PointInsideCone(Vector3 point, Vector3 coneOrigin, Vector3 coneDirection, double coneAngle) 
		{
			return PointInsideCone(point, coneOrigin, coneDirection, coneAngle, 0);
        }

        /// <summary>
        /// Rounds toward zero, so -2.7 gives -2 and 2.7 gives 2.
        /// </summary>
        public static float Truncate(float value)
        {
            if (value > 0)
                return (float)Math.Floor(value);
            else if (value < 0)
                return (float)Math.Ceiling(value);
            else
                return value;
        }
    }
}
