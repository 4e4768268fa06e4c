// Stand-in for XNA Game Studio 3.1: EffectPassCollection, holding one pass (indexer and foreach).
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectPassCollection : ReadOnlyCollection<EffectPass>
    {
        internal EffectPassCollection()
            : base(new[] { new EffectPass() })
        {
        }
    }
}
