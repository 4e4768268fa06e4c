// Stand-in for XNA Game Studio 3.1: BoundingSphere. Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public bool Intersects(BoundingSphere sphere)
        {
            return Vector3.Distance(Center, sphere.Center) <= Radius + sphere.Radius;
        }

        public BoundingSphere Transform(Matrix matrix)
        {
            float scaleSquared = Math.Max(new Vector3(matrix.M11, matrix.M12, matrix.M13).LengthSquared(),
                Math.Max(new Vector3(matrix.M21, matrix.M22, matrix.M23).LengthSquared(),
                         new Vector3(matrix.M31, matrix.M32, matrix.M33).LengthSquared()));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * MathF.Sqrt(scaleSquared));
        }

        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            float distance = Vector3.Distance(original.Center, additional.Center);
            if (distance + additional.Radius <= original.Radius)
                return original;
            if (distance + original.Radius <= additional.Radius)
                return additional;
            float radius = (distance + original.Radius + additional.Radius) / 2f;
            Vector3 direction = (additional.Center - original.Center) / distance;
            return new BoundingSphere(original.Center + direction * (radius - original.Radius), radius);
        }
    }
}
