// Stand-in for XNA Game Studio 3.1: GameComponentCollection, the plain list of a Game's components.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        internal GameComponentCollection()
        {
        }
    }
}
