/*
 * Subclasses the XNA graphics device manager; RankDevices passes the found devices straight to the
 * base ranking, so device choice stays the standard one.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    public class LegendsGraphicsDeviceManager : GraphicsDeviceManager
    {
        public LegendsGraphicsDeviceManager(Game game)
            : base(game)
        {
        }

        protected override void RankDevices(List<GraphicsDeviceInformation> foundDevices)
        {
            base.RankDevices(foundDevices);
        }
    }
}
