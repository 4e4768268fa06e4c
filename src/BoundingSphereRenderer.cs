using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Effects;

namespace Legends
{
    /// <summary>
    /// Draws a bounding sphere as three circles (around the X, Y and Z axes) of coloured lines,
    /// for the DrawBoundingSpheres setting.
    /// </summary>
    public class BoundingSphereRenderer
    {
        private const int Segments = 24;

        private LegendsGame _game;
        private BoundingSphereFx _fx;
        private VertexBuffer _buffer;
        private VertexDeclaration _vertexDecl;
        // A unit circle in each of the XY, XZ and YZ planes, as a line list.
        private VertexPositionColor[] _vertices = new VertexPositionColor[3 * Segments * 2];

        /// <summary>
        /// Builds the circles and creates the device resources, since LegendsGame creates the
        /// renderer after its LoadContent has run.
        /// </summary>
        public BoundingSphereRenderer(LegendsGame game)
        {
            _game = game;
            for (int i = 0; i < Segments; i++)
            {
                float a1 = MathHelper.TwoPi * i / Segments;
                float a2 = MathHelper.TwoPi * (i + 1) / Segments;
                Vector2 p1 = new Vector2((float)Math.Cos(a1), (float)Math.Sin(a1));
                Vector2 p2 = new Vector2((float)Math.Cos(a2), (float)Math.Sin(a2));
                _vertices[i * 2].Position = new Vector3(p1.X, p1.Y, 0);
                _vertices[i * 2 + 1].Position = new Vector3(p2.X, p2.Y, 0);
                _vertices[(Segments + i) * 2].Position = new Vector3(p1.X, 0, p1.Y);
                _vertices[(Segments + i) * 2 + 1].Position = new Vector3(p2.X, 0, p2.Y);
                _vertices[(2 * Segments + i) * 2].Position = new Vector3(0, p1.X, p1.Y);
                _vertices[(2 * Segments + i) * 2 + 1].Position = new Vector3(0, p2.X, p2.Y);
            }
            OnCreateDevice();
        }

        /// <summary>
        /// Creates the effect, vertex buffer and declaration.
        /// </summary>
        public void OnCreateDevice()
        {
            _fx = FxFactory.Instance.GetBoundingSphereFx();
            _fx.LoadEffect("Content/Shaders/boundingsphere");
            _buffer = new VertexBuffer(_game.GraphicsDevice, VertexPositionColor.SizeInBytes * _vertices.Length,
                BufferUsage.WriteOnly);
            _vertexDecl = new VertexDeclaration(_game.GraphicsDevice, VertexPositionColor.VertexElements);
        }

        /// <summary>
        /// Draws the sphere with the render camera, in the given colour (its alpha blends).
        /// </summary>
        public void Draw(BoundingSphere sphere, Color colour)
        {
            for (int i = 0; i < _vertices.Length; i++)
                _vertices[i].Color = colour;
            _buffer.SetData(_vertices);

            GraphicsDevice device = _game.GraphicsDevice;
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            device.VertexDeclaration = _vertexDecl;
            device.Vertices[0].SetSource(_buffer, 0, VertexPositionColor.SizeInBytes);

            _fx.WorldViewProjectionParam.SetValue(Matrix.CreateScale(new Vector3(sphere.Radius)) *
                Matrix.CreateTranslation(sphere.Center) *
                LegendsGame.PlayerManager.RenderCamera.View *
                LegendsGame.PlayerManager.RenderCamera.Projection);

            _fx.Effect.Begin();
            _fx.Effect.Techniques[0].Passes[0].Begin();
            device.DrawPrimitives(PrimitiveType.LineList, 0, _vertices.Length / 2);
            _fx.Effect.Techniques[0].Passes[0].End();
            _fx.Effect.End();
        }
    }
}
