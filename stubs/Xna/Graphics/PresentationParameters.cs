// Stand-in for XNA Game Studio 3.1: PresentationParameters. A 1280 x 720 back buffer unless set otherwise.
namespace Microsoft.Xna.Framework.Graphics
{
    public class PresentationParameters
    {
        internal PresentationParameters()
        {
        }

        public int BackBufferWidth { get; internal set; } = 1280;

        public int BackBufferHeight { get; internal set; } = 720;

        public bool EnableAutoDepthStencil { get; set; }
    }
}
