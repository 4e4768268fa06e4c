// Stand-in for XNA Game Studio 3.1: ButtonState (Released is the default).
namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed,
    }
}
