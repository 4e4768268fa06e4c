// Stand-in for XNA Game Studio 3.1: SignedInGamerCollection. Empty: every slot answers null.
namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }
}
