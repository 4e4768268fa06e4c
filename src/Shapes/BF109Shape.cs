/*
 * Draws the Bf 109 as a model-based shape, using a mesh, a diffuse texture and a reflection cube
 * map from the shared content manager and the shared aircraft effect. Create fetches the effect
 * from the factory. OnCreateDevice loads the shader and assets, and stores MeshInfo in Model.Tag
 * or reuses the one already there; that object supplies ScaleModifier and the bounding parts.
 * Render sets render state and effect parameters from the camera and the Environment lighting,
 * then draws each mesh with its own matrices and material colour. OnCreateDevice must run before
 * Render or GetBoundingParts, because both read what it loads.
 */
#region Using Statements
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Legends.Effects;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Plane = Microsoft.Xna.Framework.Plane;
#endregion

namespace Legends.Shapes
{
    /// <summary>
    /// Bf 109
    /// </summary>
    public class BF109Shape : ModelShape
    {
        #region Properties

        // colour of the wings & aft - white
        static Color colourBody = colourWhite;
        // colour of the cockpit - grey
        static Color colourCockpit = new Color(160, 160, 160, 5);

        static Color colourEngines = new Color(235, 134, 255, 0);
        // colour of the pipes - white
        static Color colourPipes = colourWhite;
        static Color colourWhite = Color.White;

        static string diffuseFileName = @"Content/Textures/bf109a";
        static string meshFileName = @"Content/Meshes/bf109";
        static string meshInfoName = "bf109";
        static string reflectionFileName = @"Content/Textures/reflection_cubemap";
        /// <summary>
        /// Loads the same assets as OnCreateDevice ahead of time; the content manager caches by
        /// asset name, so the later loads return the already loaded objects.
        /// </summary>
        static public void Preload()
        {
            LegendsGame.ContentManager.Load<Microsoft.Xna.Framework.Graphics.Model>(meshFileName);
            LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
        }

        /// <summary>
        /// Static, so all Bf 109 shapes share one effect wrapper, and each Create assigns it again
        /// from the factory.
        /// </summary>
        private static AircraftFx _fx;

        /// <summary>
        /// One colour per mesh position with the cockpit first; Render indexes it by mesh number,
        /// so it needs at least as many entries as the model has meshes.
        /// </summary>
        Color[] materialColours = new Color[] { colourCockpit, colourWhite, colourWhite, colourWhite, colourWhite, 
                                                colourWhite };
        Color[] material;

        TextureCube reflection1;
        Texture2D texture;
        #endregion
        /// <summary>
        /// Constructor method for a ModelShape.
        /// </summary>
        /// <param name="game">The main Game object.</param>
        public BF109Shape(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Called when the Shape is created.
        /// </summary>
        public override void Create()
        {
            // The effect is fetched before base.Create runs.
            _fx = FxFactory.Instance.GetAircraftFx();
            base.Create();
        }

        /// <summary>
        /// Called after the device has been created.
        /// </summary>
        public override void OnCreateDevice()
        {
            _fx.LoadEffect(@"Content/Shaders/aircraft");

            Model = LegendsGame.ContentManager.Load<Model>(meshFileName);

            // The loaded Model is shared through the content manager cache, so keeping MeshInfo in
            // its Tag builds it once and every shape using this mesh reuses it.
            MeshInfo meshinfo = Model.Tag as MeshInfo;


            if (meshinfo == null)
            {
                meshinfo = new MeshInfo(Model, meshInfoName);
                Model.Tag = meshinfo;
            }
            // This is the value Aircraft multiplies into its Scale.
            ScaleModifier = meshinfo.ScaleModifier;

            texture = LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            reflection1 = LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);

            // material stays null until this point, so Render cannot run before device creation.
            material = materialColours;
            base.OnCreateDevice();
        }

        public override void Render()
        {
            base.Render();

            // Depth testing and writing are switched on, blending off and counter-clockwise faces
            // culled on every draw, so the model does not depend on state left by earlier draws.
            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Aircraft"];

            // The camera position is passed as a Vector4 with w set to 0.
            _fx.ViewPositionParam.SetValue(new Vector4(LegendsGame.PlayerManager.RenderCamera.Position.X,
                                                       LegendsGame.PlayerManager.RenderCamera.Position.Y,
                                                       LegendsGame.PlayerManager.RenderCamera.Position.Z, 0));

            _fx.SkinTextureParam.SetValue(texture);
            // No normal map is bound for this aircraft.
            _fx.NormalTextureParam.SetValue((Texture2D)null);

            _fx.DesaturationParam.SetValue(Desaturation);

            _fx.AmbientParam.SetValue(Environment.AmbientLighting);
            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);

            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            for (int j = 0; j < Model.Meshes.Count; j++)
            {
                ModelMesh mesh = Model.Meshes[j];
                // The mesh's bone transform is combined with the shape's world matrix; its inverse
                // and the world-view-projection product are computed again for each mesh.
                Matrix local = BoneTransforms[mesh.ParentBone.Index] * WorldMatrix;
                _fx.WorldParam.SetValue(local);
                _fx.InverseWorldParam.SetValue(Matrix.Invert(local));
                _fx.WorldViewProjectionParam.SetValue(local *
                    LegendsGame.PlayerManager.RenderCamera.View *
                    LegendsGame.PlayerManager.RenderCamera.Projection);


                // The test reads materialColours but the colour comes from material; with an empty
                // list the mesh would get plain white and no reflection map.
                if (materialColours.Length > 0)
                {
                    _fx.MaterialParam.SetValue(material[j].ToVector4());
                    _fx.ReflectionTextureParam.SetValue(reflection1);
                }
                else
                {
                    _fx.MaterialParam.SetValue(Color.White.ToVector4());
                    _fx.ReflectionTextureParam.SetValue((Texture2D)null);
                }

                for (int i = 0; i < mesh.MeshParts.Count; i++)
                {
                    // Each part is given the shared effect before Draw, because ModelMesh.Draw
                    // renders with the effects assigned to its parts.
                    mesh.MeshParts[i].Effect = _fx.Effect;
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Relies on OnCreateDevice having stored MeshInfo in Model.Tag.
        /// </summary>
        public override BoundingPartList GetBoundingParts()
        {
            return ((MeshInfo)Model.Tag).ExtractBoundingParts();
        }
    }
}
