/*
 * Lifts a 2D vector into 3D, setting Z to zero.
 */
using Microsoft.Xna.Framework;

namespace Legends
{
    public static class XnaHelper
    {
        public static Vector3 Vector2ToVector3(Vector2 vector2)
        {
            return new Vector3(vector2.X, vector2.Y, 0);
        }
    }
}
