// Stand-in for XNA Game Studio 3.1: Viewport. A pixel rectangle; Project does the real projection.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int X { get; }

        public int Y { get; set; }

        public int Width { get; internal set; }

        public int Height { get; set; }

        public float AspectRatio
        {
            get { return (float)Width / Height; }
        }

        // Transforms by world * view * projection, divides by w and maps to the pixel rectangle (Y down, Z 0..1).
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector3 v = Vector3.Transform(source, m);
            float w = source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + m.M44;
            v = v / w;
            return new Vector3(X + (v.X + 1f) * 0.5f * Width, Y + (1f - v.Y) * 0.5f * Height, v.Z);
        }
    }
}
