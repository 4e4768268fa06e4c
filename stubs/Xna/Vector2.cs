// Stand-in for XNA Game Studio 3.1: Vector2. Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0f, 0f); } }

        public static Vector2 Add(Vector2 value1, Vector2 value2) { return value1 + value2; }

        public float Length() { return MathF.Sqrt(X * X + Y * Y); }

        public void Normalize()
        {
            float length = Length();
            X /= length;
            Y /= length;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 value, float scale) { return new Vector2(value.X * scale, value.Y * scale); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector2 other && this == other; }
        public override int GetHashCode() { return HashCode.Combine(X, Y); }
    }
}
