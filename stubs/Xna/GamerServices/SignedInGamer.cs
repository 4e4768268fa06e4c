// Stand-in for XNA Game Studio 3.1: SignedInGamer. None is ever made, and SignedIn/SignedOut are
// never raised.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class SignedInGamer : Gamer
    {
        private SignedInGamer()
        {
        }

        public static event EventHandler<SignedInEventArgs> SignedIn { add { } remove { } }
        public static event EventHandler<SignedOutEventArgs> SignedOut { add { } remove { } }

        public PlayerIndex PlayerIndex { get; }
        public bool IsSignedInToLive { get; }
        public GamerPrivileges Privileges { get; }
    }
}
