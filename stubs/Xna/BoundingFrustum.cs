// Stand-in for XNA Game Studio 3.1: BoundingFrustum. Written from the game's calls.
// The planes come from the columns of a row-vector view * projection matrix (clip z from 0 to w);
// their normals point into the frustum.
namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        private readonly Plane[] _planes;

        public BoundingFrustum(Matrix value)
        {
            Matrix m = value;
            Left = new Plane(m.M14 + m.M11, m.M24 + m.M21, m.M34 + m.M31, m.M44 + m.M41);
            Right = new Plane(m.M14 - m.M11, m.M24 - m.M21, m.M34 - m.M31, m.M44 - m.M41);
            Bottom = new Plane(m.M14 + m.M12, m.M24 + m.M22, m.M34 + m.M32, m.M44 + m.M42);
            Top = new Plane(m.M14 - m.M12, m.M24 - m.M22, m.M34 - m.M32, m.M44 - m.M42);
            Plane near = new Plane(m.M13, m.M23, m.M33, m.M43);
            Plane far = new Plane(m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43);
            _planes = new[] { Left, Right, Bottom, Top, near, far };
        }

        public Plane Left { get; }
        public Plane Right { get; }
        public Plane Top { get; }
        public Plane Bottom { get; }

        public bool Intersects(BoundingSphere sphere)
        {
            foreach (Plane plane in _planes)
                if (plane.DotCoordinate(sphere.Center) < -sphere.Radius)
                    return false;
            return true;
        }
    }
}
