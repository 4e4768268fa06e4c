using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Shapes
{
    /// <summary>
    /// What an aircraft shape needs to know about its model: the scale that brings it to the
    /// game's aircraft size, and its bounding parts. Built once per model and kept in Model.Tag.
    /// </summary>
    public class MeshInfo
    {
        /// <summary>
        /// The radius an aircraft has in the world, the PLAYER_RADIUS of Aircraft and AircraftInGame.
        /// </summary>
        private const float AircraftRadius = 4f;

        private Model _model;
        private string _name;
        private Matrix[] _boneTransforms;
        private float _scaleModifier;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">The aircraft's model</param>
        /// <param name="name">The model's name, given to its bounding parts</param>
        public MeshInfo(Model model, string name)
        {
            _model = model;
            _name = name;
            _boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(_boneTransforms);

            // The sphere around the whole model, in the model's space.
            BoundingSphere modelSphere = model.Meshes[0].BoundingSphere.Transform(_boneTransforms[model.Meshes[0].ParentBone.Index]);
            for (int i = 1; i < model.Meshes.Count; i++)
            {
                ModelMesh mesh = model.Meshes[i];
                modelSphere = BoundingSphere.CreateMerged(modelSphere, mesh.BoundingSphere.Transform(_boneTransforms[mesh.ParentBone.Index]));
            }

            // Aircraft are scaled by Constants.SpitfireScale * ScaleModifier, so this makes every
            // model, whatever its own units, AircraftRadius across in the world.
            _scaleModifier = AircraftRadius / (Constants.SpitfireScale * modelSphere.Radius);
        }

        public float ScaleModifier
        {
            get { return _scaleModifier; }
        }

        /// <summary>
        /// One new bounding part per mesh, its proximity sphere and single piece being the mesh's
        /// bounding sphere, on the mesh's parent bone. New parts each call, since callers
        /// transform them in place.
        /// </summary>
        public BoundingPartList ExtractBoundingParts()
        {
            BoundingPartList boundingParts = new BoundingPartList();
            for (int i = 0; i < _model.Meshes.Count; i++)
            {
                ModelMesh mesh = _model.Meshes[i];
                boundingParts.Add(new BoundingPart(mesh.BoundingSphere,
                                                   new BoundingSphere[] { mesh.BoundingSphere },
                                                   _boneTransforms[mesh.ParentBone.Index],
                                                   _name,
                                                   Color.YellowGreen));
            }
            return boundingParts;
        }
    }
}
