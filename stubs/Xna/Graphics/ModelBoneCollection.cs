// Stand-in for XNA Game Studio 3.1: ModelBoneCollection, a read-only list.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list)
            : base(list)
        {
        }
    }
}
