/*
 * Draws the FW190 aircraft model through a shared aircraft effect, with per-mesh bone transforms
 * and per-mesh material colours. Create fetches the effect from the factory into a static field.
 * OnCreateDevice loads the shader, model, diffuse texture and cube map, and attaches a MeshInfo to
 * the model. Render binds camera, lighting and desaturation, then draws each mesh.
 * GetBoundingParts reads from that MeshInfo, so both it and Render need OnCreateDevice to have run
 * first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Effects;

namespace Legends.Shapes
{
	/// <summary>
    /// Shows the FW190 shape into the game scene.
    /// </summary>
    public class FW190Shape : ModelShape
    {
        private static AircraftFx _fx;

        public FW190Shape(Game game)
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

            Model = LegendsGame.ContentManager.Load<Model>(meshFileName);
            // The content manager returns the same Model object on repeated loads, so the MeshInfo
            // stored in its Tag is built once and then shared by every FW190 shape.
            MeshInfo mi = Model.Tag as MeshInfo;
            if (mi == null)
            {
                mi = new MeshInfo(Model, meshInfoName);
                Model.Tag = mi;
            }
            ScaleModifier = mi.ScaleModifier;

            texture = LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
			reflection1 = LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
			
			material = materialColours;

            base.OnCreateDevice();
        }

        public override void Render()
        {
            base.Render();

            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            // Blending is switched off so the aircraft draws opaque even if an earlier draw, such
            // as a fireball, left alpha blending on.
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            _fx.Effect.CurrentTechnique = _fx.Effect.Techniques["Aircraft"];

            _fx.ViewPositionParam.SetValue(new Vector4(
                LegendsGame.PlayerManager.RenderCamera.Position.X,
                LegendsGame.PlayerManager.RenderCamera.Position.Y,
                LegendsGame.PlayerManager.RenderCamera.Position.Z, 0.0f));

            _fx.SkinTextureParam.SetValue(texture);
            _fx.NormalTextureParam.SetValue(null);
            // Passes the inherited Desaturation value straight to the shader on every frame.
            _fx.DesaturationParam.SetValue(Desaturation);

            _fx.AmbientParam.SetValue(Environment.AmbientLighting);
            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);

            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            for (int meshIndex = 0; meshIndex < Model.Meshes.Count; meshIndex++)
            {
                ModelMesh mesh = Model.Meshes[meshIndex];
                // The mesh's bone transform is applied before the shape's world matrix, because
                // XNA multiplies row vectors left to right; each part is placed within the model
                // before the whole model is moved.
                Matrix worldMatrix = BoneTransforms[mesh.ParentBone.Index] * WorldMatrix;

                _fx.WorldParam.SetValue(worldMatrix);
                _fx.InverseWorldParam.SetValue(Matrix.Invert(worldMatrix));
                _fx.WorldViewProjectionParam.SetValue(
                    worldMatrix
                        * LegendsGame.PlayerManager.RenderCamera.View
                        * LegendsGame.PlayerManager.RenderCamera.Projection);

                
                // The material is picked once per mesh by mesh index: mesh 0 gets colourCockpit
                // (160, 160, 160, alpha 5) and meshes 1 to 5 get white, all with the reflection
                // map. An empty colour array would give white and no reflection.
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

                for (int meshPartIndex = 0; meshPartIndex < mesh.MeshParts.Count; meshPartIndex++)
                {
                    // ModelMesh.Draw renders each part with the effect assigned here, so every
                    // part goes through the shared aircraft effect.
                    mesh.MeshParts[meshPartIndex].Effect = _fx.Effect;
                }

                mesh.Draw();
            }

        }

        public override BoundingPartList GetBoundingParts()
        {
            // Relies on OnCreateDevice having stored a MeshInfo in Model.Tag; the parts come from
            // that shared MeshInfo, not from per-instance arrays.
            return ((MeshInfo)Model.Tag).ExtractBoundingParts();
        }


        static public void Preload()
        {
            LegendsGame.ContentManager.Load<Model>(meshFileName);

            LegendsGame.ContentManager.Load<Texture2D>(diffuseFileName);
            
            LegendsGame.ContentManager.Load<TextureCube>(reflectionFileName);
            
		}

        #region Fields

        static Color colourBody = colourWhite;
		static Color colourCockpit = new Color(160, 160, 160, 5);
		static Color colourEngines = new Color(235, 134, 255, 0); //Isn't used, but don't delete it !!
		static Color colourPipes = colourWhite;
		static Color colourWhite = Color.White;
		
        static string diffuseFileName = "Content/Textures/FW190a";
        static string meshFileName = "Content/Meshes/FW190";
        static string reflectionFileName = "Content/Textures/reflection_cubemap";

        static string meshInfoName = "FW190";
        
        /// <summary>
        /// One colour per mesh in mesh order, read in Render through material.
        /// </summary>
        Color[] materialColours = new Color[] { colourCockpit, colourWhite, colourWhite, colourWhite, colourWhite, colourWhite };

        Color[] material;
        TextureCube reflection1;
        Texture2D texture;

        #endregion

    }
}
