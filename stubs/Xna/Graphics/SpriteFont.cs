// Stand-in for XNA Game Studio 3.1: SpriteFont, with fixed metrics: 10 pixels a character, 18 a line.
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        internal SpriteFont()
        {
        }

        public int LineSpacing
        {
            get { return 18; }
        }

        // Width of the longest line times 10, height of the lines times LineSpacing.
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(10 * lines.Max(l => l.TrimEnd('\r').Length), LineSpacing * lines.Length);
        }
    }
}
