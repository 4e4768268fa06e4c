// Stand-in for XNA Game Studio 3.1: GamePad. No game pad is ever connected.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZoneMode)
        {
            return new GamePadState();
        }
    }
}
