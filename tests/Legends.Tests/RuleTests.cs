using System;
using System.IO;
using Legends.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Legends.Tests
{
    public class RuleTests
    {
        // Settings.Load: a missing or malformed file throws (no defaults are returned); a good
        // file is read, and the elements it leaves out keep their defaults.
        [Fact]
        public void SettingsLoadThrowsOnBadFilesAndReadsGoodOnes()
        {
            string file = Path.Combine(Path.GetTempPath(), "legends-settings-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                Assert.Throws<FileNotFoundException>(() => Settings.Load(file));

                File.WriteAllText(file, "<Settings><Scene>Dusk</Scene>");
                Assert.Throws<InvalidOperationException>(() => Settings.Load(file));

                File.WriteAllText(file, "<?xml version=\"1.0\"?>\n<Settings>\n" +
                    "  <GameSpeed>Speedy</GameSpeed>\n  <Scene>Dusk</Scene>\n</Settings>\n");
                Settings settings = Settings.Load(file);
                Assert.Equal(GameSpeed.Speedy, settings.GameSpeed);
                Assert.Equal(MenuEnvironment.Dusk, settings.Scene);
                Assert.True(settings.AllowMultiSampling);
                Assert.True(settings.MusicEnabled);
                Assert.Equal(75, settings.ForceRefreshRate);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // LayoutManager: a picture fitted to a rectangle keeps its own aspect and is centred on
        // the axis it overflows; a viewport's bottom half starts half its height below its own top.
        [Fact]
        public void LayoutKeepsTheAspectAndSplitsFromTheViewportTop()
        {
            Rectangle target = new Rectangle(0, 0, 200, 100);
            Assert.Equal(new Rectangle(0, -50, 200, 200), LayoutManager.GetRectangleToFitRectangle(new Rectangle(0, 0, 100, 100), target));
            Assert.Equal(new Rectangle(-100, 0, 400, 100), LayoutManager.GetRectangleToFitRectangle(new Rectangle(0, 0, 400, 100), target));

            LayoutManager layout = new LayoutManager(new Viewport { Y = 100, Height = 600 });
            Assert.Equal(100, layout.TopViewport.Y);
            Assert.Equal(400, layout.BottomViewport.Y);
            Assert.Equal(300, layout.BottomViewport.Height);
        }
    }
}
