// Stand-in for XNA Game Studio 3.1: RenderState. Keeps the states the game sets.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Setters only store values here; in XNA they change the device's drawing state.
    /// </summary>
    public sealed class RenderState
    {
        internal RenderState()
        {
        }

        public bool AlphaBlendEnable { get; set; }

        public BlendFunction AlphaBlendOperation { get; set; }

        public Blend SourceBlend { get; set; }

        public Blend DestinationBlend { get; set; }

        public bool AlphaTestEnable { get; set; }

        public CompareFunction AlphaFunction { get; set; }

        public int ReferenceAlpha { get; set; }

        public bool DepthBufferEnable { get; set; }

        public bool DepthBufferWriteEnable { get; set; }

        public CullMode CullMode { get; set; }

        public bool PointSpriteEnable { get; set; }

        public float PointSizeMax { get; set; }
    }
}
