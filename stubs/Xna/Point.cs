// Stand-in for XNA Game Studio 3.1: Point. Written from the game's calls.
namespace Microsoft.Xna.Framework
{
    public struct Point
    {
        internal int X;
        internal int Y;

        public Point(int x, int y) { X = x; Y = y; }

        public static Point Zero { get { return new Point(0, 0); } }
    }
}
