using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Legends.Effects;
using Microsoft.Xna.Framework.Content;

namespace Legends.Shapes
{
    /// <summary>
    /// ModelShape is a shape that uses a 3d model
    /// </summary>
    public class ModelShape : Legends.Shapes.Shape
    {
        /// <summary>
        /// Model must be assigned before AnalyseShape or GetBoundingParts runs.
        /// </summary>
        Model _model = null;
        /// <summary>
        /// This stays null until AnalyseShape fills it, and GetBoundingParts indexes it by bone.
        /// </summary>
        private Matrix[] _boneTransforms;
        /// <summary>
        /// Names, colours and sphere pieces are parallel arrays indexed by mesh order. Each needs
        /// at least Model.Meshes.Count entries.
        /// </summary>
        private string[] _boundingPartNames;
        private Color[] _boundingSphereColours;

        // BoundingSpheres for each mesh part
        private Vector4[][] _boundingSpherePieces;

        //*********************************************************************
        /// <summary>
        /// The model shape constructor
        /// </summary>
        /// <param name="game">The game that the model shape belongs to</param>
        public ModelShape(Game game)
            : base(game)
        {
        }

        //*********************************************************************
        /// <summary>
        /// Gets the model
        /// </summary>
        protected Model Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// Gets the bone transforms
        /// This gives us transforms for all bones or pieces of the model, 
        /// with the default pose as being all identity matrices.
        /// </summary>
        protected Matrix[] BoneTransforms
        {
            get { return _boneTransforms; }
            set { _boneTransforms = value; }
        }

        /// <summary>
        /// Gets or sets the BoundingPartNames.
        /// </summary>
        public string[] BoundingPartNames
        {
            get { return _boundingPartNames; }
            set { _boundingPartNames = value; }
        }

        /// <summary>
        /// Gets or sets the BoundingSphereColours.
        /// </summary>
        protected Color[] BoundingSphereColours
        {
            get { return _boundingSphereColours; }
            set { _boundingSphereColours = value; }
        }

        /// <summary>
        /// Gets or sets the BoundingSpherePieces.
        /// </summary>
        public Vector4[][] BoundingSpherePieces
        {
            get { return _boundingSpherePieces; }
            set { _boundingSpherePieces = value; }
        }

        //*********************************************************************
        /// <summary>
        /// OnCreate method for assigning any newly created Non-Device components
        /// </summary>
        public override void Create()
        {
            base.Create();
        }

        //*********************************************************************
        /// <summary>
        /// Occurs when the game is re/created or device reset,
        /// or when user changes player aspect ratio, in ActiveCamera.Aspect setter.
        /// </summary>
        public override void OnCreateDevice()
        {
            base.OnCreateDevice();
        }

        //*********************************************************************
        /// <summary>
        /// Analyse shape
        /// </summary>
        public override void AnalyseShape()
        {
            // Need to Invoke first before using any other method
            GetBoneTransforms(); 

            // Important: Invoke base method last after invoking other methods
            base.AnalyseShape(); 
        }

        /// <summary>
        /// Get the bone tranforms
        /// </summary>
        private void GetBoneTransforms()
        {
            // A new array is filled on each call. Each entry is a bone's full transform relative
            // to the model root.
            _boneTransforms = new Matrix[_model.Bones.Count];
            // Collection of bone transforms is returned by the Model and is stored in the array _boneTransforms
            _model.CopyAbsoluteBoneTransformsTo( _boneTransforms );
        }

        //*********************************************************************
        /// <summary>
        /// Get the bounding parts
        /// </summary>
        /// <returns>The bounding parts for this model</returns>
        public override BoundingPartList GetBoundingParts()
        {
            BoundingPartList boundingParts = new BoundingPartList();

            // One BoundingPart is built per mesh, in the order of Model.Meshes.
            for (int i = 0; i < _model.Meshes.Count; i++)
            {
                ModelMesh meshResource = _model.Meshes[i];
                // Each Vector4 is a fraction across the cube around the mesh's bounding sphere,
                // with X, Y and Z for the centre and W for the radius.
                BoundingSphere[] boundingPieces = new BoundingSphere[_boundingSpherePieces[i].Length];
                int j = 0;

                foreach (Vector4 boundingSpherePiece in _boundingSpherePieces[i])
                {
                    // For a mesh sphere at the origin with radius 2, the piece (0.5, 1, 0.5, 0.25)
                    // gives centre (0, 2, 0) and radius 0.5. Fractions outside 0..1 place the
                    // sphere outside that cube.
                    float boundingRadius = boundingSpherePiece.W * meshResource.BoundingSphere.Radius;
                    float boundingXOffset = MathHelper.Lerp(meshResource.BoundingSphere.Center.X - meshResource.BoundingSphere.Radius,
                                                              meshResource.BoundingSphere.Center.X + meshResource.BoundingSphere.Radius,
                                                              boundingSpherePiece.X);
                    float boundingYOffset = MathHelper.Lerp(meshResource.BoundingSphere.Center.Y - meshResource.BoundingSphere.Radius,
                                                              meshResource.BoundingSphere.Center.Y + meshResource.BoundingSphere.Radius,
                                                              boundingSpherePiece.Y);
                    float boundingZOffset = MathHelper.Lerp(meshResource.BoundingSphere.Center.Z - meshResource.BoundingSphere.Radius,
                                                              meshResource.BoundingSphere.Center.Z + meshResource.BoundingSphere.Radius,
                                                              boundingSpherePiece.Z);
                    Vector3 boundingOffset = new Vector3(boundingXOffset,
                                                         boundingYOffset,
                                                         boundingZOffset);

                    // Pieces stay in the same space as the mesh's own bounding sphere. The bone
                    // transform is passed alongside them rather than applied here.
                    boundingPieces[j++] = new BoundingSphere(boundingOffset, boundingRadius);
                } //*****End foreach

                // This uses the mesh's parent bone, which requires GetBoneTransforms to have run
                // first.
                BoundingPart boundingPart = new BoundingPart(meshResource.BoundingSphere,
                                                             boundingPieces,
                                                             _boneTransforms[meshResource.ParentBone.Index],
                                                             _boundingPartNames[i],
                                                             _boundingSphereColours[i]);
                boundingParts.Add(boundingPart);
            } //****End for

            return boundingParts;
        }

        //*********************************************************************
        /// <summary>
        /// Update this model shape
        /// </summary>
        /// <param name="time">Current time</param>
        /// <param name="elapsedTime">Elapsed time between updates</param>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);
        }
    }
}
