// Stand-in for XNA Game Studio 3.1: GamePadDeadZone, the member the game passes.
namespace Microsoft.Xna.Framework.Input
{
    public enum GamePadDeadZone
    {
        Circular,
    }
}
