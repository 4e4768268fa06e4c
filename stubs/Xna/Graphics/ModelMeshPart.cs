// Stand-in for XNA Game Studio 3.1: ModelMeshPart. Keeps the effect set on it.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class ModelMeshPart
    {
        internal ModelMeshPart()
        {
        }

        public Effect Effect { get; set; }
    }
}
