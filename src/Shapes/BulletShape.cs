/*
 * Draws a bullet model through a shared effect and describes it as a single bounding sphere.
 * Create fetches the effect from the factory. OnCreateDevice loads the shader, mesh, diffuse
 * texture and reflection cube map. Render binds camera, lighting and transforms, then draws each
 * mesh. Render reads the model, texture and material that OnCreateDevice sets, so it must run
 * after it. Preload loads the same assets early, so later loads come from the content manager's
 * cache.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Effects;

namespace Legends.Shapes
{
    public class BulletShape : ModelShape
    {
        /// <summary>
        /// Static, so all bullets share one effect instance, and each Render resets every parameter
        /// it uses before drawing.
        /// </summary>
        private static BulletFx _fx;

        public BulletShape(Game game)
            : base(game)
        {

        }

        public override void Create()
        {
            _fx = FxFactory.Instance.GetBulletFx();
 
            base.Create();
        }

        public override void OnCreateDevice()
        {
            _fx.LoadEffect("Content/Shaders/bullet");

            Model = LegendsGame.ContentManager.Load<Model>(meshFileName);

            texture = LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            reflection1 = LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
            // Points at the same array as materialColours, so the length test in Render and the
            // read from material see the same entries.
            material = materialColours;

            base.OnCreateDevice();
        }

        public override void Render()
        {
            base.Render();

            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            // Depth test and depth write are on and counter-clockwise faces are culled; alpha
            // blending is not set here and keeps whatever state the previous draw left.
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Bullet"];

            _fx.ViewPositionParam.SetValue(new Vector4(
                LegendsGame.PlayerManager.RenderCamera.Position.X,
                LegendsGame.PlayerManager.RenderCamera.Position.Y,
                LegendsGame.PlayerManager.RenderCamera.Position.Z, 0.0f));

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
                ModelMesh mesh = Model.Meshes[meshIndex];
                // Each mesh uses the shape's world matrix as it is, with no bone transform, so all
                // meshes of the bullet model share one placement.
                Matrix worldMatrix = WorldMatrix;

                _fx.WorldParam.SetValue(worldMatrix);
                _fx.InverseWorldParam.SetValue(Matrix.Invert(worldMatrix));
                _fx.WorldViewProjectionParam.SetValue(
                    worldMatrix
                        * LegendsGame.PlayerManager.RenderCamera.View
                        * LegendsGame.PlayerManager.RenderCamera.Projection);

                for (int meshPartIndex = 0; meshPartIndex < mesh.MeshParts.Count; meshPartIndex++)
                {
                    // The colour is picked by mesh index, so all parts of a mesh share it; the
                    // single white entry gives mesh 0 white plus the reflection map.
                    if (materialColours.Length > 0)
                    {
                        _fx.MaterialParam.SetValue(material[meshIndex].ToVector4());
                        _fx.ReflectionTextureParam.SetValue(reflection1);
                    }
                    else
                    {
                        _fx.MaterialParam.SetValue(Color.White.ToVector4());
                        _fx.ReflectionTextureParam.SetValue(null);
                    }
                    // Each part is pointed at the shared effect, and mesh.Draw below renders every
                    // part through the effect its part holds.
                    mesh.MeshParts[meshPartIndex].Effect = _fx.Effect;
                }

                mesh.Draw();
            }
        }

        public override BoundingPartList GetBoundingParts()
        {
            // Hands this instance's one-sphere description (one name, one colour, one piece) to
            // the base properties before calling the base implementation.
            BoundingSphereColours = boundingSphereColours;
            BoundingPartNames = boundingSphereNames;
            BoundingSpherePieces = boundingSpherePieces;
            
            return base.GetBoundingParts();
        }

        static public void Preload()
        {
            // Static, so it can run before any bullet exists; the loaded results are discarded.
            LegendsGame.ContentManager.Load<Model>(meshFileName);

            LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);

            LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);

        }

        static Color colourBody = colourWhite;
        static Color colourCockpit = new Color(160, 160, 160, 5); //Isn't used, but don't delete it !!
        static Color colourEngines = new Color(235, 134, 255, 0); //Isn't used, but don't delete it !!
        static Color colourPipes = colourWhite;
        static Color colourWhite = Color.White;

        Color[] materialColours = new Color[] { colourWhite };

        static string diffuseFileName = "Content/Textures/bullet";
        static string meshFileName = "Content/Meshes/bullet";
        static string reflectionFileName = "Content/Textures/reflection_cubemap";

        Color[] material;

        Color[] boundingSphereColours = new Color[] { Color.YellowGreen };
        string[] boundingSphereNames = new string[] { "Bullet" };
        Vector4[][] boundingSpherePieces = new Vector4[][] {
            new Vector4[] {
                new Vector4(0.5f, 0.5f, 0.5f, 1f)
            }
        };

        TextureCube reflection1;

        Texture2D texture;

    }
}
