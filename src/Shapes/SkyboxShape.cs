/*
 * Draws a textured skybox model behind the scene, with the texture picked from the skybox type.
 * The constructor and OnCreateDevice both run Setup, which loads the mesh and texture unless the
 * type is None. Create fetches the shared static effect and then calls OnCreateDevice, which loads
 * the shader. RefreshForEnvironment lets the current Environment's skybox type replace the one
 * given at construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Legends.Effects;

namespace Legends.Shapes
{
    public class SkyboxShape : Shape
    {
        #region Constants
        private static string meshFileName = "Content/Meshes/skybox";
        private static string textureFileNameFormat = "Content/Textures/{0}";
        #endregion
        #region Fields
        /// <summary>
        /// Static, so all skybox shapes share one effect.
        /// </summary>
        private static SkyboxFx _fx;

        private Model _model;
        private Color material;

        private SkyboxTypes _skyboxType;

        private static Color colourWhite = Color.White;
        private Texture2D texture;
        #endregion
        #region Initialisation
        public SkyboxShape(Game game, SkyboxTypes skyboxType) : base (game)
        {
            _skyboxType = skyboxType;

            Setup();
        }
        #endregion
        #region Properties
        public SkyboxTypes SkyboxType
        {
            get { return _skyboxType; }
        }
        #endregion
        #region Methods
        public override void Create()
        {
            _fx = FxFactory.Instance.GetSkyboxFx();
            // Calls OnCreateDevice directly so the shader is loaded and Setup runs again once the
            // effect exists.
            OnCreateDevice();
        }

        public override void OnCreateDevice()
        {
            _fx.LoadEffect("Content/Shaders/skybox");

            Setup();
        }

        private void Setup()
        {
            // With None, neither the model nor a texture is loaded here.
            if (_skyboxType != SkyboxTypes.None)
            {
                CreateShape();
            }
        }

        /// <summary>
        /// Creates the skybox (dome) used in the game.
        /// </summary>
        public void CreateShape()
        {
            // Load the model from a data file.
            _model = LegendsGame.ContentManager.Load<Model>(meshFileName);

            // No bone transform information for a skybox

            RefreshForEnvironment();

            material = colourWhite;
        }

        /// <summary>
        /// Reloads the skybox texture for the current environment.
        /// </summary>
        public void RefreshForEnvironment()
        {
            if (Environment != null)
            {
                // Whenever an Environment is present its type takes precedence over the one passed
                // to the constructor.
                _skyboxType = Environment.SkyboxType;
            }

            // The texture name is the enum name, so each SkyboxTypes value needs a matching
            // texture file. None has none, so it loads nothing.
            if (_skyboxType != SkyboxTypes.None)
                texture = LegendsGame.ContentManager.Load<Texture2D>(String.Format(textureFileNameFormat, _skyboxType));
        }

        public override void Render()
        {
            base.Render();

            // Depth testing and writing are off so the skybox never hides geometry and anything
            // drawn later paints over it; blending is off as well.
            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = false;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Skybox"];

            // <available class="Skybox">
            _fx.WorldViewProjectionParam.SetValue(WorldMatrix * LegendsGame.PlayerManager.RenderCamera.View * LegendsGame.PlayerManager.RenderCamera.Projection);
            // Only the combined transform and the texture are set; the skybox takes no lighting
            // parameters.
            _fx.SkinTextureParam.SetValue(texture);
            // </available>

            for (int meshIndex = 0; meshIndex < _model.Meshes.Count; meshIndex++)
            {
                var mesh = _model.Meshes[meshIndex];

                for (var meshPartIndex = 0; meshPartIndex < mesh.MeshParts.Count; meshPartIndex++)
                {
                    mesh.MeshParts[meshPartIndex].Effect = _fx.Effect;
                }
                mesh.Draw();
            }
        }
        #endregion
        #region Caching/preloading
        /// <summary>
        /// Preload this asset into the cache
        /// </summary>
        public static void Preload()
        {
            LegendsGame.ContentManager.Load<Model>(meshFileName);

            foreach (var skyboxTypeName in Constants.SkyboxTypeNames)
            {
                // Names are compared as strings against None's enum name, and every other name
                // becomes a texture path built the same way as in RefreshForEnvironment.
                if (skyboxTypeName != SkyboxTypes.None.ToString())
                {
                    LegendsGame.ContentManager.Load<Texture2D>(String.Format(textureFileNameFormat, skyboxTypeName));
                }
            }
        }
        #endregion
    }
}
