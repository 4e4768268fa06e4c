// Stand-in for XNA Game Studio 3.1: TextureCube. Blank, 1 x 1.
namespace Microsoft.Xna.Framework.Graphics
{
    public class TextureCube : Texture
    {
        internal TextureCube()
            : base(1, 1)
        {
        }
    }
}
