// Stand-in for XNA Game Studio 3.1: ResolveTexture2D. The stand-in's back buffer is blank, so a resolved one is too.
namespace Microsoft.Xna.Framework.Graphics
{
    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height)
        {
        }
    }
}
