// Stand-in for XNA Game Studio 3.1: GamePadTriggers. Both triggers rest at zero.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadTriggers
    {
        public float Left { get { return 0f; } }
        public float Right { get { return 0f; } }
    }
}
