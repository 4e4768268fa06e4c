// Stand-in for XNA Game Studio 3.1: VertexDeclaration. Describes nothing to any hardware.
namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }
}
