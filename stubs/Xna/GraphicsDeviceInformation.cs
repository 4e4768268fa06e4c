// Stand-in for XNA Game Studio 3.1: GraphicsDeviceInformation, the settings a device is created with.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceInformation
    {
        internal GraphicsDeviceInformation(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
        }

        public PresentationParameters PresentationParameters { get; }
    }
}
