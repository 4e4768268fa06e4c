// Stand-in for XNA Game Studio 3.1: DynamicVertexBuffer. Its content is never lost; SetData does nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class DynamicVertexBuffer : VertexBuffer
    {
        public DynamicVertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice, sizeInBytes, usage)
        {
        }

        public bool IsContentLost
        {
            get { return false; }
        }

        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride, SetDataOptions options) where T : struct
        {
        }
    }
}
