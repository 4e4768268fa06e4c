// Stand-in for XNA Game Studio 3.1: ModelBone. An identity transform.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class ModelBone
    {
        internal readonly ModelBone Parent;
        internal Matrix Transform = Matrix.Identity;

        internal ModelBone(int index, ModelBone parent)
        {
            Index = index;
            Parent = parent;
        }

        public int Index { get; }
    }
}
