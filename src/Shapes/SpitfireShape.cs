/*
 * Draws the Spitfire model with the shared aircraft effect, tinting each mesh by a per-mesh colour
 * and adding a cube-map reflection. Create fetches the static effect. OnCreateDevice then loads
 * the shader, model, skin texture and reflection map, and attaches a MeshInfo to the model's Tag,
 * which sets the scale modifier and later supplies the bounding parts. Render sets opaque,
 * depth-writing states and fills the camera and lighting parameters once. For each mesh it then
 * sets the world matrices and colour, points every mesh part at the shared effect and draws.
 * Preload fills the content cache with the same three assets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Shapes
{
    /// <summary>
    /// The spitfire fighter plane shape.
    /// </summary>
    public class SpitfireShape : ModelShape
    {
        #region Fields

        /// <summary>
        /// Static, shared by every Spitfire and reassigned on each Create call.
        /// </summary>
        static Legends.Effects.AircraftFx _fx;

        Color[] material;

        TextureCube reflection1;

        Texture2D texture;

        /// <summary>
        /// One colour for each mesh, chosen by mesh index: mesh 0 is tinted colourCockpit and
        /// meshes 1 to 6 are white.
        /// </summary>
        Color[] materialColours = new Color[] { colourCockpit, colourWhite, colourWhite, colourWhite, colourWhite, colourWhite, colourWhite };

        #endregion

        #region Constructors
        public SpitfireShape(Game game)
            : base(game)
        {
        }
        #endregion

        #region Public methods
        public override void Create()
        {
            _fx = Legends.Effects.FxFactory.Instance.GetAircraftFx();
            base.Create();
        }

        public override void OnCreateDevice()
        {
            _fx.LoadEffect(@"Content/Shaders/aircraft");
            // The content manager returns its cached model for a repeated asset name, so instances
            // share this Model and its Tag.
            Model = LegendsGame.ContentManager.Load<Model>(meshFileName);
            MeshInfo info = Model.Tag as MeshInfo;
            // The MeshInfo is built only when the Tag holds none, then cached there so later loads
            // reuse it.
            if (info == null)
            {
                info = new MeshInfo(Model, meshInfoName);
                Model.Tag = info;
            }
            ScaleModifier = info.ScaleModifier;

            texture = LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            reflection1 = LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
            // This assigns a reference to the same array as materialColours, not a copy.
            material = materialColours;
            base.OnCreateDevice();
        }

        public override void Render()
        {
            base.Render();

            // By default these should be the states that we want
            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            // Opaque drawing: depth is written, blending is off, and counter-clockwise faces are
            // culled.
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Aircraft"];
            // The camera position is passed as a Vector4 with w set to 0.
            _fx.ViewPositionParam.SetValue(new Vector4(LegendsGame.PlayerManager.RenderCamera.Position.X,
                LegendsGame.PlayerManager.RenderCamera.Position.Y, LegendsGame.PlayerManager.RenderCamera.Position.Z, 0f));
            _fx.SkinTextureParam.SetValue(texture);

            // No normal map is bound for this aircraft.
            _fx.NormalTextureParam.SetValue(null);
            _fx.DesaturationParam.SetValue(Desaturation);

            _fx.AmbientParam.SetValue(Environment.AmbientLighting);
            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);
            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            for (int i = 0; i < Model.Meshes.Count; i++)
            {
                ModelMesh mesh = Model.Meshes[i];
                // Combines the mesh's bone transform from the model hierarchy with the shape's
                // placement; a mesh on an identity bone just uses WorldMatrix.
                Matrix world = BoneTransforms[mesh.ParentBone.Index] * WorldMatrix;
                _fx.WorldParam.SetValue(world);
                // The effect also receives the inverse world matrix, which is recomputed for each
                // mesh.
                _fx.InverseWorldParam.SetValue(Matrix.Invert(world));
                _fx.WorldViewProjectionParam.SetValue(world * LegendsGame.PlayerManager.RenderCamera.View *
                    LegendsGame.PlayerManager.RenderCamera.Projection);
                // Always true with the seven-entry array above; the else path would draw white
                // with no reflection.
                if (materialColours.Length > 0)
                {
                    // Indexing by mesh number requires the model to have at most seven meshes.
                    _fx.MaterialParam.SetValue(material[i].ToVector4());
                    _fx.ReflectionTextureParam.SetValue(reflection1);
                }
                else
                {
                    _fx.MaterialParam.SetValue(Color.White.ToVector4());
                    _fx.ReflectionTextureParam.SetValue(null);
                }

                // mesh.Draw renders each part with that part's Effect, so the shared effect is
                // attached to every part first.
                for (int j = 0; j < mesh.MeshParts.Count; j++)
                    mesh.MeshParts[j].Effect = _fx.Effect;
                mesh.Draw();
            }
        }

        public override BoundingPartList GetBoundingParts()
        {
            // Requires OnCreateDevice to have run, because Model and its MeshInfo tag are set
            // there.
            return ((MeshInfo)Model.Tag).ExtractBoundingParts();
        }

        public static void Preload()
        {
            // Loads the same asset names that OnCreateDevice uses, so those later loads are served
            // from the content manager's cache.
            LegendsGame.ContentManager.Load<Model>(meshFileName);
            LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
        }
        #endregion

        #region Colours
        /// <summary>
        /// The body colour, used to tint the body skin texture.
        /// </summary>
        static Color colourBody = colourWhite;

        /// <summary>
        /// The colour of the cockpit glass.
        /// </summary>
        static Color colourCockpit = new Color(160, 160, 160, 5);

        /// <summary>
        /// The colour of the engine housings.
        /// </summary>
        static Color colourEngines = new Color(135 + 100, 134, byte.MaxValue, 0);

        /// <summary>
        /// The colour of the exhaust pipes.
        /// </summary>
        static Color colourPipes = colourWhite;

        /// <summary>
        /// White.
        /// </summary>
        static Color colourWhite = Color.White;

        #endregion

        #region Filenames
        /// <summary>
        /// The diffuse texture filename.
        /// </summary>
        static string diffuseFileName = @"Content/Textures/spitfire";

        /// <summary>
        /// The model file name of the mesh to load.
        /// </summary>
        static string meshFileName = @"Content/Meshes/spitfire";

        /// <summary>
        /// The name of the model in the mesh info.
        /// </summary>
        static string meshInfoName = "spitfire";

        /// <summary>
        /// The filename of the reflection map.
        /// </summary>
        static string reflectionFileName = @"Content/Textures/reflection_cubemap";

        #endregion
    }
}
