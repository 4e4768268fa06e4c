// Stand-in for XNA Game Studio 3.1: the game only names Microsoft.Xna.Framework.Media in a using
// line and calls nothing in it; this empty type lets that line stand.
namespace Microsoft.Xna.Framework.Media
{
    internal static class MediaPlaceholder
    {
    }
}
