// Stand-in for XNA Game Studio 3.1: GameWindow. There is no window; the title is only kept.
namespace Microsoft.Xna.Framework
{
    public class GameWindow
    {
        internal GameWindow()
        {
        }

        public string Title { get; set; }
    }
}
