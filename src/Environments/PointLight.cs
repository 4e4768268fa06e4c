/*
 * Plain data for one point light: colour, position and a scalar factor, which can be set directly
 * or through the constructor.
 */
using Microsoft.Xna.Framework;

namespace Legends.Environments
{
    public struct PointLight
    {
        public Vector4 Color;        // 16 bytes
        public float PointFactor;    //  4 bytes
        public Vector4 Position;     // 16 bytes
        // Total bytes                36 bytes

        public PointLight(Vector4 position, Vector4 color, float factor)
        {
            Position = position;
            Color = color;
            PointFactor = factor;
        }
    }
}
