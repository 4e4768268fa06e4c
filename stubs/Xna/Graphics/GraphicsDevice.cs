// Stand-in for XNA Game Studio 3.1: GraphicsDevice. Keeps what is set on it and draws nothing.
// The one thing shown: Present prints the frame's DrawString texts to standard output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        // The texts SpriteBatch.DrawString drew this frame, at their screen positions.
        internal readonly List<KeyValuePair<Vector2, string>> frameStrings = new List<KeyValuePair<Vector2, string>>();
        private string lastPrinted;
        private Stopwatch sinceLastPrint;

        internal GraphicsDevice(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            Viewport = new Viewport { Width = presentationParameters.BackBufferWidth, Height = presentationParameters.BackBufferHeight };
        }

        public PresentationParameters PresentationParameters { get; }

        public Viewport Viewport { get; set; }

        public RenderState RenderState { get; } = new RenderState();

        public VertexStreamCollection Vertices { get; } = new VertexStreamCollection();

        public VertexDeclaration VertexDeclaration { get; set; }

        public IndexBuffer Indices { get; set; }

        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }

        // The stand-in's back buffer is blank, so the resolved texture stays blank.
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        // Called once a frame by Game.EndDraw: prints the frame's strings, top to bottom, when they
        // differ from the last printed frame and half a second has passed since.
        internal void Present()
        {
            if (frameStrings.Count > 0)
            {
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<Vector2, string> s in frameStrings.OrderBy(s => s.Key.Y).ThenBy(s => s.Key.X))
                    text.Append(s.Value).Append('\n');
                string frame = text.Append(new string('-', 40)).Append('\n').ToString();
                if (frame != lastPrinted && (sinceLastPrint == null || sinceLastPrint.Elapsed.TotalSeconds >= 0.5))
                {
                    Console.Out.Write(frame);
                    Console.Out.Flush();
                    lastPrinted = frame;
                    sinceLastPrint = Stopwatch.StartNew();
                }
            }
            frameStrings.Clear();
        }
    }
}
