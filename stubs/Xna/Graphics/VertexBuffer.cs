// Stand-in for XNA Game Studio 3.1: VertexBuffer. Keeps nothing; SetData does nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
        }

        public void SetData<T>(T[] data) where T : struct
        {
        }
    }
}
