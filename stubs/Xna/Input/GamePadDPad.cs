// Stand-in for XNA Game Studio 3.1: GamePadDPad. Every direction is released.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadDPad
    {
        public ButtonState Up { get { return ButtonState.Released; } }
        public ButtonState Down { get { return ButtonState.Released; } }
        public ButtonState Left { get { return ButtonState.Released; } }
        public ButtonState Right { get { return ButtonState.Released; } }
    }
}
