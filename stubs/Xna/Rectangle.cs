// Stand-in for XNA Game Studio 3.1: Rectangle. Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public void Offset(Point amount) { Offset(amount.X, amount.Y); }
        public void Offset(int offsetX, int offsetY) { X += offsetX; Y += offsetY; }

        public static Rectangle Union(Rectangle value1, Rectangle value2)
        {
            int left = Math.Min(value1.X, value2.X);
            int top = Math.Min(value1.Y, value2.Y);
            int right = Math.Max(value1.X + value1.Width, value2.X + value2.Width);
            int bottom = Math.Max(value1.Y + value1.Height, value2.Y + value2.Height);
            return new Rectangle(left, top, right - left, bottom - top);
        }
    }
}
