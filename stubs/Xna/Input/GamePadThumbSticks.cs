// Stand-in for XNA Game Studio 3.1: GamePadThumbSticks. Both sticks rest at zero.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadThumbSticks
    {
        public Vector2 Left { get { return Vector2.Zero; } }
        public Vector2 Right { get { return Vector2.Zero; } }
    }
}
