// Stand-in for XNA Game Studio 3.1: Plane. Written from the game's calls.
namespace Microsoft.Xna.Framework
{
    public struct Plane
    {
        internal Vector3 Normal;
        public float D;

        internal Plane(float a, float b, float c, float d)
        {
            // Kept normalised, so DotCoordinate is a signed distance.
            float length = new Vector3(a, b, c).Length();
            Normal = new Vector3(a / length, b / length, c / length);
            D = d / length;
        }

        internal float DotCoordinate(Vector3 value) { return Vector3.Dot(Normal, value) + D; }
    }
}
