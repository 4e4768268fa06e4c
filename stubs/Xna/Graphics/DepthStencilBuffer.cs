// Stand-in for XNA Game Studio 3.1: DepthStencilBuffer. Holds nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class DepthStencilBuffer : GraphicsResource
    {
        internal DepthStencilBuffer()
        {
        }
    }
}
