// Stand-in for XNA Game Studio 3.1: VertexStream. Draws nothing, so the source set on it is not kept.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class VertexStream
    {
        internal VertexStream()
        {
        }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }
}
