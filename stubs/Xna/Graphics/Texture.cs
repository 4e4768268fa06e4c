// Stand-in for XNA Game Studio 3.1: Texture. A blank (black) picture of its size; Save writes it as a BMP file.
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : GraphicsResource
    {
        internal readonly int width;
        internal readonly int height;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // A 24-bit uncompressed BMP (file header, info header, bottom-up rows padded to 4 bytes), all black.
        public void Save(string filename, ImageFileFormat format)
        {
            int stride = (width * 3 + 3) & ~3;
            using (BinaryWriter w = new BinaryWriter(File.Create(filename)))
            {
                w.Write((byte)'B');
                w.Write((byte)'M');
                w.Write(54 + stride * height);
                w.Write(0);
                w.Write(54);
                w.Write(40);
                w.Write(width);
                w.Write(height);
                w.Write((short)1);
                w.Write((short)24);
                w.Write(0);
                w.Write(stride * height);
                w.Write(2835);
                w.Write(2835);
                w.Write(0);
                w.Write(0);
                w.Write(new byte[stride * height]);
            }
        }
    }
}
