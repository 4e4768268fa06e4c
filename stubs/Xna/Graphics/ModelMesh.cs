// Stand-in for XNA Game Studio 3.1: ModelMesh. One part, a bounding sphere of radius 1 at the origin; Draw draws nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class ModelMesh
    {
        internal ModelMesh(ModelBone parentBone)
        {
            ParentBone = parentBone;
        }

        public ModelMeshPartCollection MeshParts { get; } = new ModelMeshPartCollection(new[] { new ModelMeshPart() });

        public BoundingSphere BoundingSphere { get; } = new BoundingSphere(Vector3.Zero, 1f);

        public ModelBone ParentBone { get; }

        public void Draw()
        {
        }
    }
}
