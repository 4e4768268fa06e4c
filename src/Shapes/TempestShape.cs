/*
 * Draws the tempest aircraft model with the shared aircraft effect, placing each mesh by its bone
 * transform. OnCreateDevice loads the shader, mesh and textures, builds a MeshInfo for the model
 * only when Model.Tag lacks one, and copies its scale modifier to the shape. Render sets render
 * state, camera, desaturation and lighting once, then per mesh sets transforms and material before
 * drawing. GetBoundingParts reads that same MeshInfo, so OnCreateDevice must have run first.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Legends.Effects;

namespace Legends.Shapes
{
    public class TempestShape : ModelShape
    {
        #region Constants
        private static string diffuseFileName = "Content/Textures/tempest";
        private static string meshFileName = "Content/Meshes/tempest";
        private static string meshInfoName = "tempest";
        private static string reflectionFileName = "Content/Textures/reflection_cubemap";
        #endregion
        #region Fields
        /// <summary>
        /// Static and shared by every TempestShape, reassigned from the factory on each Create.
        /// </summary>
        private static AircraftFx _fx;

        private Color[] material;

        /// <summary>
        /// One colour per mesh, read by mesh index in Render; the fourth entry, index 3, is the
        /// cockpit colour and the rest are white.
        /// </summary>
        private Color[] materialColours = new[]
            {
                colourWhite,
                colourWhite,
                colourWhite,
                colourCockpit,
                colourWhite,
                colourWhite
            };
        
        private static Color colourBody = colourWhite;
        private static Color colourCockpit = new Color(160, 160, 160, 5);
        private static Color colourEngines = new Color(235, 134, 255, 0);
        private static Color colourPipes = colourWhite;
        private static Color colourWhite = Color.White;

        private TextureCube reflection1;
        private Texture2D texture;
        #endregion
        #region Initialisation
        public TempestShape(Game game)
            : base(game)
        {
        }

        public override void Create()
        {
            _fx = FxFactory.Instance.GetAircraftFx();
            base.Create();
        }

        
        public override void OnCreateDevice()
        {
            _fx.LoadEffect("Content/Shaders/aircraft");
            // Load the model from a data file.

            Model = LegendsGame.ContentManager.Load<Model>(meshFileName);

            // Look up the bone transform information from the Tag property.

            var meshInfo = Model.Tag as MeshInfo;

            // The content manager returns the same Model object for repeat loads, so the tag set
            // here stays for later instances and MeshInfo is built once per model.
            if (meshInfo == null)
            {
                meshInfo = new MeshInfo(Model, meshInfoName);
                Model.Tag = meshInfo;
            }

            // The shape's scale comes from the model's MeshInfo rather than a fixed value.
            ScaleModifier = meshInfo.ScaleModifier;

            texture = LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            reflection1 = LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);

            material = materialColours;

            base.OnCreateDevice();
        }
        #endregion
        #region Methods
        public override void Render()
        {
            base.Render();

            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            // Depth on and blending off, so the aircraft draws as opaque solid geometry.
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            // Render...
            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Aircraft"];
            _fx.ViewPositionParam.SetValue(new Vector4(LegendsGame.PlayerManager.RenderCamera.Position.X, LegendsGame.PlayerManager.RenderCamera.Position.Y, LegendsGame.PlayerManager.RenderCamera.Position.Z, 0f));
            // <available class="Aircraft">
            _fx.SkinTextureParam.SetValue(texture);
            _fx.NormalTextureParam.SetValue(null);
            // Desaturation comes from the base shape and is passed to the shader as it is.
            _fx.DesaturationParam.SetValue(Desaturation);
            // </available>
            _fx.AmbientParam.SetValue(Environment.AmbientLighting);

            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);

            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            for (int meshIndex = 0; meshIndex < Model.Meshes.Count; meshIndex++)
            {
                var mesh = Model.Meshes[meshIndex];

                // Compute animated bone transform.

                // World transform matrix.

                var local = BoneTransforms[mesh.ParentBone.Index] * WorldMatrix;

                // Each mesh is moved by its parent bone's transform and then by the shape's world
                // matrix, so meshes keep their places relative to one another; the inverse and
                // world-view-projection below come from this same matrix.
                _fx.WorldParam.SetValue(local);

                _fx.InverseWorldParam.SetValue(Matrix.Invert(local));

                _fx.WorldViewProjectionParam.SetValue(local * LegendsGame.PlayerManager.RenderCamera.View * LegendsGame.PlayerManager.RenderCamera.Projection);

                // <available class="Aircraft">
                if (materialColours.Length > 0)
                {
                    // Material is read by mesh index, so mesh 3 gets the cockpit colour along with
                    // the reflection cube map; an empty colour table would fall back to white with
                    // no reflection.
                    _fx.MaterialParam.SetValue(material[meshIndex].ToVector4());
                    _fx.ReflectionTextureParam.SetValue(reflection1);
                }
                else
                {
                    _fx.MaterialParam.SetValue(Color.White.ToVector4());
                    _fx.ReflectionTextureParam.SetValue(null);
                }
                // </available>

                for (var meshPartIndex = 0; meshPartIndex < mesh.MeshParts.Count; meshPartIndex++)
                {
                    // Each part is pointed at the shared effect, so Draw uses the parameters just
                    // set for this mesh.
                    mesh.MeshParts[meshPartIndex].Effect = _fx.Effect;
                }

                mesh.Draw();
            }
        }
        #endregion
        #region Loading data
        /// <summary>
        /// Gets bounding spheres in local space
        /// </summary>
        /// <returns>Array of tuples <name,center,radius> describing the bones, or an empty array</returns>
        public override BoundingPartList GetBoundingParts()
        {
            // Needs OnCreateDevice to have stored the MeshInfo in Model.Tag first.
            return ((MeshInfo)Model.Tag).ExtractBoundingParts();
        }
        #endregion
        #region Caching/preloading
        /// <summary>
        /// Preload this asset into the cache
        /// </summary>
        public static void Preload()
        {
            // Loads the same asset names as OnCreateDevice so later loads come from the content
            // cache; no MeshInfo is built here.
            LegendsGame.ContentManager.Load<Model>(meshFileName);
            LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
        }
        #endregion
    }
}
