/*
 * Draws a fireball as a textured, alpha-blended quad, tinted by FireballColor and faded by
 * Opacity. The constructor builds the quad, vertex declaration and texture. Create fetches the
 * shared effect, and OnCreateDevice loads the shader and rebuilds all of that, so Render needs
 * Create to have run. Render draws the two triangles inside one effect pass.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Effects;

namespace Legends.Shapes
{
	/// <summary>
    /// Shows the Fireball shape into the game scene.
    /// </summary>
	public class FireballShape : Shape
	{
		/// <summary>
		/// Static, so all fireballs share one effect, and Render sets every parameter before each
		/// draw.
		/// </summary>
		private static FireballFx _fx;


		private static Color colourWhite = Color.White;


		private Color material;

		private Color _fireballColor = Color.White;

        public Color FireballColor
        {
            get { return _fireballColor; }
            set { _fireballColor = value; }
        }

		private Texture2D texture;

		public FireballShape(Game game)
			: base(game)
		{
            Setup();
		}

        public override void Create()
        {
            
            _fx = FxFactory.Instance.GetFireballFx();
            
            OnCreateDevice();
        }

		public override void OnCreateDevice()
		{
            _fx.LoadEffect("Content/Shaders/fireball");

			// Runs CreateShape again after the constructor's call, so the buffer, texture and
			// declaration are rebuilt each time the device is created.
			Setup();
		}

		private void Setup()
		{
			CreateShape();
		}

		public void CreateShape()
		{
			// Frees the quad and declaration of an earlier call before making new ones.
			Dispose();
			buffer = Plane(1, 1);

			texture = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Fireball");

			material = colourWhite;

			vertexDecl = new VertexDeclaration(GameInstance.GraphicsDevice, VertexPositionColor.VertexElements);
		}

        public override void Render()
        {
            base.Render();

            GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            // Depth is tested but not written, so the see-through quad is hidden by solid geometry
            // without blocking what is drawn after it. Blending mixes by source alpha, and culling
            // is off so the quad shows from both sides.
            GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GameInstance.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GameInstance.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.None;

            GameInstance.GraphicsDevice.VertexDeclaration = vertexDecl;
            GameInstance.GraphicsDevice.Vertices[0].SetSource(buffer, 0, VertexPositionColor.SizeInBytes);

            _fx.Effect.Begin();
            _fx.Effect.Techniques[0].Passes[0].Begin();

            _fx.WorldViewProjectionParam.SetValue(WorldMatrix
                * LegendsGame.PlayerManager.RenderCamera.View
                * LegendsGame.PlayerManager.RenderCamera.Projection);

            _fx.OpacityParam.SetValue(Opacity);
            _fx.Tex0Param.SetValue(texture);
            _fx.DiffuseColorParam.SetValue(_fireballColor.ToVector4());
            _fx.AmbientParam.SetValue(Environment.AmbientLighting);
            _fx.DirectionalDirectionParam.SetValue(Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(Environment.DirectionalLighting.Color);
            _fx.PointPositionParam.SetValue(Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(Environment.PointLighting.PointFactor);

            // The parameters were set after the pass began, so they must be committed here;
            // otherwise the draw would use the old values.
            _fx.Effect.CommitChanges();
            // Draws two triangles from vertex 0 of the triangle list, which reads six vertices.
            GameInstance.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);

            _fx.Effect.Techniques[0].Passes[0].End();
            _fx.Effect.End();
        }

        public static void Preload()
        {
            LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Fireball");
        }
    }
}
