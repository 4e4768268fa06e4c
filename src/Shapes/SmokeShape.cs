/*
 * Draws one textured, alpha-blended smoke quad through a smoke effect shared by every instance.
 * The constructor builds the quad, texture and vertex declaration. Create fetches the shared
 * effect and calls OnCreateDevice, which loads the shader and rebuilds the geometry. Render relies
 * on Create having run, because it uses that static effect. It also reads the world matrix,
 * opacity, colour and environment lighting set on the shape beforehand.
 */
using System;
using Legends.Effects;
using Legends.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Shapes
{
    public class SmokeShape : Shape
    {
        /// <summary>
        /// Static, so every SmokeShape draws with the effect set by the latest Create.
        /// </summary>
        private static SmokeFx _fx;
        
        Color material;
        Texture2D texture;

        private static Color colourWhite = Color.White;
        /// <summary>
        /// Tint sent to the shader as the diffuse colour. Callers set it before each draw.
        /// </summary>
        private Color _smokeColor = Color.White;


        public SmokeShape(Game game)
            : base(game)
        {
            this.Setup();
        }


        public Color SmokeColor
        {
            get { return this._smokeColor; }
            set { this._smokeColor = value; }
        }

        public override void Create()
        {
            _fx = FxFactory.Instance.GetSmokeFx();

            OnCreateDevice();
        }

        public override void OnCreateDevice()
        {
            _fx.LoadEffect("Content/Shaders/smoke");

            this.Setup();

        }
        private void Setup()
        {
            this.CreateShape();
        }

        public void CreateShape()
        {
            // Frees the quad and declaration of an earlier call before making new ones.
            Dispose();
            buffer = Plane(1, 1);
            texture = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Smoke");

            material = colourWhite;

            // Declares VertexPositionColor vertices, matching the stride Render passes to
            // SetSource.
            vertexDecl = new VertexDeclaration(this.GameInstance.GraphicsDevice, VertexPositionColor.VertexElements);

        }

 

        public override void Render()
        {
            base.Render();

            // Depth testing stays on so smoke is hidden behind solid geometry. Depth writes are
            // off so overlapping translucent quads do not block one another.
            this.GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            this.GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            this.GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            // Standard alpha blend: result = source × source alpha + destination × (1 − source
            // alpha).
            this.GameInstance.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            this.GameInstance.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            // No culling, so the quad shows from either side.
            this.GameInstance.GraphicsDevice.RenderState.CullMode = CullMode.None;


            this.GameInstance.GraphicsDevice.VertexDeclaration = this.vertexDecl;
            this.GameInstance.GraphicsDevice.Vertices[0].SetSource(buffer, 0, VertexPositionColor.SizeInBytes);


            _fx.Effect.Begin();
            _fx.Effect.Techniques[0].Passes[0].Begin();

            // XNA uses row vectors, so the world, view and projection matrices combine in that
            // order. The view always comes from the render camera.
            _fx.WorldViewProjectionParam.SetValue(this.WorldMatrix * LegendsGame.PlayerManager.RenderCamera.View * LegendsGame.PlayerManager.RenderCamera.Projection);
            _fx.OpacityParam.SetValue(this.Opacity);
            _fx.Tex0Param.SetValue(texture);
            _fx.DiffuseColorParam.SetValue(_smokeColor.ToVector4());
            _fx.AmbientParam.SetValue(this.Environment.AmbientLighting);
            _fx.DirectionalDirectionParam.SetValue(this.Environment.DirectionalLighting.Direction);
            _fx.DirectionalColorParam.SetValue(this.Environment.DirectionalLighting.Color);
            _fx.PointPositionParam.SetValue(this.Environment.PointLighting.Position);
            _fx.PointColorParam.SetValue(this.Environment.PointLighting.Color);
            _fx.PointFactorParam.SetValue(this.Environment.PointLighting.PointFactor);

            // CommitChanges is needed because these parameters are set after the pass has begun.
            _fx.Effect.CommitChanges();

            // Two triangles from the start of the buffer form the quad.
            this.GameInstance.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);


            _fx.Effect.Techniques[0].Passes[0].End();
            _fx.Effect.End();
            
        }

        /// <summary>
        /// Loading the texture ahead of time fills the content manager's cache, so the first
        /// CreateShape does not pay the load cost.
        /// </summary>
        public static void Preload()
        {
            LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Smoke");
        }

    }




}
