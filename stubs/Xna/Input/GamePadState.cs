// Stand-in for XNA Game Studio 3.1: GamePadState. Always that of a pad that is not connected:
// every button released, sticks and triggers at zero.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadState
    {
        public bool IsConnected { get { return false; } }
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
        public GamePadDPad DPad { get { return new GamePadDPad(); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(); } }
        public GamePadTriggers Triggers { get { return new GamePadTriggers(); } }
    }
}
