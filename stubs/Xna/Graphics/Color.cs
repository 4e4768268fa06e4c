// Stand-in for XNA Game Studio 3.1: Color (in the Graphics namespace, as in 3.1). Written from the game's calls.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        private readonly uint _packed; // R in the low byte, then G, B, A.

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) { _packed = (uint)(r | g << 8 | b << 16 | a << 24); }

        public byte R { get { return (byte)_packed; } }
        public byte G { get { return (byte)(_packed >> 8); } }
        public byte B { get { return (byte)(_packed >> 16); } }
        /// <summary>
        /// Internal here, while XNA's Color has a public A property.
        /// </summary>
        internal byte A { get { return (byte)(_packed >> 24); } }

        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color Crimson { get { return new Color(220, 20, 60); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color DarkSlateGray { get { return new Color(47, 79, 79); } }
        public static Color Fuchsia { get { return new Color(255, 0, 255); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color GreenYellow { get { return new Color(173, 255, 47); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color MediumBlue { get { return new Color(0, 0, 205); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color YellowGreen { get { return new Color(154, 205, 50); } }
    }
}
