// Stand-in for XNA Game Studio 3.1: RenderTarget2D (not a Texture in 3.1). Draws nothing; GetTexture gives a blank texture of its size.
namespace Microsoft.Xna.Framework.Graphics
{
    public class RenderTarget2D : GraphicsResource
    {
        private readonly int width;
        private readonly int height;

        internal RenderTarget2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D GetTexture()
        {
            return new Texture2D(width, height);
        }
    }
}
