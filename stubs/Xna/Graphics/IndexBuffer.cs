// Stand-in for XNA Game Studio 3.1: IndexBuffer. The game only names the type (it sets Indices to null).
namespace Microsoft.Xna.Framework.Graphics
{
    public class IndexBuffer : GraphicsResource
    {
        internal IndexBuffer()
        {
        }
    }
}
