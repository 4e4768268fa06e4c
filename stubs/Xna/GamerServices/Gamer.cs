// Stand-in for XNA Game Studio 3.1: Gamer. Nobody is ever signed in.
namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        internal Gamer()
        {
        }

        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; }
    }
}
