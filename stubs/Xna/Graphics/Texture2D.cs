// Stand-in for XNA Game Studio 3.1: Texture2D. A blank picture of its size.
namespace Microsoft.Xna.Framework.Graphics
{
    public class Texture2D : Texture
    {
        internal Texture2D(int width, int height)
            : base(width, height)
        {
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }
    }
}
