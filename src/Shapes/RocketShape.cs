/*
 * Draws a rocket model with a shared rocket effect and supplies its diagnostic bounding spheres.
 * Create fetches the static effect from FxFactory before handing on to base.Create. OnCreateDevice
 * loads the shader, mesh, diffuse texture and reflection cube map, and points material at the
 * colour table. Render sets render state and lighting once, then for each mesh sets transforms and
 * material on the shared effect before drawing it. Preload loads the same three assets ahead of
 * time so later loads find them in the content cache.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Legends.Effects;

namespace Legends.Shapes
{
    public class RocketShape : ModelShape
    {
        #region Constants
        private static string diffuseFileName = "Content/Textures/rocket";
        private static string meshFileName = "Content/Meshes/rocket";
        private static string reflectionFileName = "Content/Textures/reflection_cubemap";
        #endregion
        #region Fields
        /// <summary>
        /// Static, so every RocketShape shares one effect instance, reassigned from the factory on
        /// each Create.
        /// </summary>
        private static RocketFx _fx;

        private Color[] material;

        private TextureCube reflection1;
        private Texture2D texture;

        #region Diagnostics

        /// <summary>
        /// The three diagnostics arrays are matched by index: entry 0 pairs YellowGreen, the name
        /// Body and the first Vector4 array, and entries 1 and 2 do the same for the two fins.
        /// </summary>
        private Color[] boundingSphereColours = new[]
        { 
            Color.YellowGreen,
            Color.Green,
            Color.Yellow
        };

        private string[] boundingSphereNames = new[]
        {
            "Body",
            "Fin1",
            "Fin2"
        };

        private Vector4[][] boundingSpherePieces = new[]
        { 
            new[] { new Vector4(0.5f, 0.5f, 0.5f, 1f) },
            new[] { new Vector4(0.5f, 0.5f, 0.5f, 1f) },
            new[] { new Vector4(0.5f, 0.5f, 0.5f, 1f) }
        };
        #endregion

        /// <summary>
        /// Read by mesh index in Render, one colour per mesh. Static fields initialise before
        /// instance fields, so colourWhite is already Color.White when this array is built.
        /// </summary>
        private Color[] materialColours = new[]
            {
                colourWhite,
                colourWhite,
                colourWhite
            };
        
        private static Color colourBody = colourWhite;
        private static Color colourCockpit = new Color(160, 160, 160, 5);
        private static Color colourEngines = new Color(235, 134, 255, 0);
        private static Color colourPipes = colourWhite;
        private static Color colourWhite = Color.White;
        #endregion
        #region Initialisation
        public RocketShape(Game game)
            : base(game)
        {
        }

        public override void Create()
        {
            _fx = FxFactory.Instance.GetRocketFx();
            base.Create();
        }

        
        public override void OnCreateDevice()
        {
            _fx.LoadEffect("Content/Shaders/rocket");
            // Load the model from a data file.

            Model = LegendsGame.ContentManager.Load<Model>(meshFileName);

            texture = LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            reflection1 = LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);

            // Arrays are reference types, so this shares the materialColours array rather than
            // copying it.
            material = materialColours;

            base.OnCreateDevice();
        }
        #endregion
        #region Methods
        public override void Render()
        {
            base.Render();

            // Depth testing and writing are on so the rocket hides and is hidden by other solid
            // geometry; counter-clockwise faces are culled.
            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Rocket"];
            // The camera position is passed as a Vector4 with w set to 0.
            _fx.ViewPositionParam.SetValue(new Vector4(LegendsGame.PlayerManager.RenderCamera.Position.X, LegendsGame.PlayerManager.RenderCamera.Position.Y, LegendsGame.PlayerManager.RenderCamera.Position.Z, 0f));
            _fx.SkinTextureParam.SetValue(texture);
            _fx.NormalTextureParam.SetValue(null);
            _fx.AmbientParam.SetValue(Environment.AmbientLighting);
            
            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);
            
            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            for (int meshIndex = 0; meshIndex < Model.Meshes.Count; meshIndex++)
            {
                var mesh = Model.Meshes[meshIndex];

                // World transform matrix.
                var local = WorldMatrix;

                // Every mesh uses the shape's world matrix as it is, with no bone transform, so
                // all meshes share one placement.
                _fx.WorldParam.SetValue(local);

                _fx.InverseWorldParam.SetValue(Matrix.Invert(local));

                _fx.WorldViewProjectionParam.SetValue(local * LegendsGame.PlayerManager.RenderCamera.View * LegendsGame.PlayerManager.RenderCamera.Projection);

                for (var meshPartIndex = 0; meshPartIndex < mesh.MeshParts.Count; meshPartIndex++)
                {
                    // <available class="Enemy">
                    if (materialColours.Length > 0)
                    {
                        // Colour is chosen by mesh index, not part index, so every part of one
                        // mesh gets the same material and reflection map.
                        _fx.MaterialParam.SetValue(material[meshIndex].ToVector4());
                        _fx.ReflectionTextureParam.SetValue(reflection1);
                    }
                    else
                    {
                        _fx.MaterialParam.SetValue(Color.White.ToVector4());
                        _fx.ReflectionTextureParam.SetValue(null);
                    }
                    // </available>

                    mesh.MeshParts[meshPartIndex].Effect = _fx.Effect;
                }

                // Draw uses the effect just assigned to each part, with the parameters set above
                // for this mesh.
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
            // The three diagnostics arrays go to the base-class properties before the base builds
            // the bounding-part list.
            BoundingSphereColours = boundingSphereColours;
            BoundingPartNames = boundingSphereNames;
            BoundingSpherePieces = boundingSpherePieces;

            return base.GetBoundingParts();
        }
        
        #endregion
        #region Caching/preloading
        /// <summary>
        /// Preload this asset into the cache
        /// </summary>
        public static void Preload()
        {
            // Same asset names as OnCreateDevice, so the content manager caches them and later
            // loads return the cached objects.
            LegendsGame.ContentManager.Load<Model>(meshFileName);
            LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
        }
        #endregion
    }
}
