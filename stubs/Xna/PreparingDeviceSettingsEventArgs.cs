// Stand-in for XNA Game Studio 3.1: PreparingDeviceSettingsEventArgs, raised before the device is created.
using System;

namespace Microsoft.Xna.Framework
{
    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        internal PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            GraphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get; }
    }
}
