// Stand-in for XNA Game Studio 3.1: Vector3. Written from the game's calls.
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float value) { X = value; Y = value; Z = value; }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(Vector2 value, float z) { X = value.X; Y = value.Y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 Down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 Right { get { return new Vector3(1f, 0f, 0f); } }

        internal N.Vector3 ToNumerics() { return new N.Vector3(X, Y, Z); }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public float Length() { return ToNumerics().Length(); }
        public float LengthSquared() { return ToNumerics().LengthSquared(); }
        public void Normalize() { this = Normalize(this); }

        public static Vector3 Normalize(Vector3 value) { return From(N.Vector3.Normalize(value.ToNumerics())); }
        public static float Dot(Vector3 value1, Vector3 value2) { return N.Vector3.Dot(value1.ToNumerics(), value2.ToNumerics()); }
        /// <summary>
        /// Internal here; XNA's Vector3.Distance is public.
        /// </summary>
        internal static float Distance(Vector3 value1, Vector3 value2) { return N.Vector3.Distance(value1.ToNumerics(), value2.ToNumerics()); }
        public static float DistanceSquared(Vector3 value1, Vector3 value2) { return N.Vector3.DistanceSquared(value1.ToNumerics(), value2.ToNumerics()); }
        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount) { return From(N.Vector3.Lerp(value1.ToNumerics(), value2.ToNumerics(), amount)); }
        public static Vector3 Multiply(Vector3 value1, float scaleFactor) { return value1 * scaleFactor; }
        public static Vector3 Transform(Vector3 position, Matrix matrix) { return From(N.Vector3.Transform(position.ToNumerics(), matrix.ToNumerics())); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 value) { return new Vector3(-value.X, -value.Y, -value.Z); }
        public static Vector3 operator *(Vector3 value, float scale) { return new Vector3(value.X * scale, value.Y * scale, value.Z * scale); }
        public static Vector3 operator *(float scale, Vector3 value) { return value * scale; }
        public static Vector3 operator /(Vector3 value, float divider) { return new Vector3(value.X / divider, value.Y / divider, value.Z / divider); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3 other && this == other; }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
        public override string ToString() { return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2}}}", X, Y, Z); }
    }
}
