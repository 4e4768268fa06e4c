// Stand-in for XNA Game Studio 3.1: VertexStream. Keeps the source set on it.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class VertexStream
    {
        internal VertexBuffer vertexBuffer;
        internal int offsetInBytes;
        internal int vertexStride;

        internal VertexStream()
        {
        }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            vertexBuffer = vb;
            this.offsetInBytes = offsetInBytes;
            this.vertexStride = vertexStride;
        }
    }
}
