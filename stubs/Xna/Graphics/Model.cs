// Stand-in for XNA Game Studio 3.1: Model. The blank model: one mesh with one part, a bounding
// sphere of radius 1 at the origin, on one identity bone at index 0.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        internal Model()
        {
            ModelBone bone = new ModelBone(0, null);
            Bones = new ModelBoneCollection(new[] { bone });
            Meshes = new ModelMeshCollection(new[] { new ModelMesh(bone) });
        }

        public ModelMeshCollection Meshes { get; }

        public ModelBoneCollection Bones { get; }

        public object Tag { get; set; }

        // Each bone's transform times its parents' transforms (parents come before children).
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            foreach (ModelBone bone in Bones)
                destinationBoneTransforms[bone.Index] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
        }
    }
}
