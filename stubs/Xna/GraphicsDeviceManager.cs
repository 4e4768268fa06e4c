// Stand-in for XNA Game Studio 3.1: GraphicsDeviceManager. Registers itself as the game's
// IGraphicsDeviceService and, when the game starts, ranks the one device it offers, raises
// PreparingDeviceSettings and creates the stand-in GraphicsDevice (1280 x 720 unless preferred otherwise).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDevice GraphicsDevice { get; private set; }
        public bool PreferMultiSampling { get; set; }
        public int PreferredBackBufferWidth { get; set; } = 1280;
        public int PreferredBackBufferHeight { get; set; } = 720;

        protected virtual void RankDevices(List<GraphicsDeviceInformation> foundDevices) { }

        internal void CreateDevice()
        {
            PresentationParameters parameters = new PresentationParameters();
            parameters.BackBufferWidth = PreferredBackBufferWidth;
            parameters.BackBufferHeight = PreferredBackBufferHeight;
            List<GraphicsDeviceInformation> found = new List<GraphicsDeviceInformation> { new GraphicsDeviceInformation(parameters) };
            RankDevices(found);
            PreparingDeviceSettings?.Invoke(this, new PreparingDeviceSettingsEventArgs(found[0]));
            GraphicsDevice = new GraphicsDevice(found[0].PresentationParameters);
        }
    }
}
