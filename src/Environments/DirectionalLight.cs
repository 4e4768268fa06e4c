/*
 * Holds a directional light's direction and colour as four-component vectors; the constructor
 * takes direction first, then colour.
 */
using Xna = Microsoft.Xna.Framework;

namespace Legends.Environments
{
    public struct DirectionalLight
    {
        public Xna.Vector4 Color;
        public Xna.Vector4 Direction;

        public DirectionalLight(Xna.Vector4 direction, Xna.Vector4 color)
        {
            Direction = direction;
            Color = color;
        }
    }
}
