using System;
using System.IO;
using Legends.Common;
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
    }
}
