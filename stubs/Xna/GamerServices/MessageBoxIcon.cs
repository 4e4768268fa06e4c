// Stand-in for XNA Game Studio 3.1: MessageBoxIcon, the member the game uses.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
    }
}
