/*
 * A value type that describes a cone by origin, axis, angle and length. Intersects hands the point
 * test to MathHelperExtended.PointInsideCone.
 */
using Microsoft.Xna.Framework;

namespace Legends.Common
{
    public struct BoundingCone
    {
        public Vector3 Origin;
        public Vector3 Axis;
        public float Angle;
        public float Length;

        public BoundingCone(Vector3 origin, Vector3 axis, float angle, float length)
        {
            Origin = origin;
            Axis = axis;
            Angle = angle;
            Length = length;
        }

        /// <summary>
        /// Passes a length of 0; PointInsideCone decides what that length means.
        /// </summary>
        public BoundingCone(Vector3 origin, Vector3 axis, float angle)
            : this(origin, axis, angle, 0)
        {
        }

        public bool Intersects(Vector3 point)
        {
            return MathHelperExtended.PointInsideCone(point, Origin, Axis, Angle, Length);
        }
    }
}
