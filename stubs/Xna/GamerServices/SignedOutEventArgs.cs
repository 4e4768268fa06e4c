// Stand-in for XNA Game Studio 3.1: SignedOutEventArgs (never raised by the stand-in).
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedOutEventArgs : EventArgs
    {
        internal SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; }
    }
}
