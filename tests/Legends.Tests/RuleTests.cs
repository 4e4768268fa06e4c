using System;
using System.IO;
using System.Linq;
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

        // ConsoleText: Add drops the oldest line once it holds maxItems, and named entries
        // overwrite each other and survive Clear.
        [Fact]
        public void ConsoleTextKeepsARingOfLinesAndNamedEntries()
        {
            ConsoleText console = new ConsoleText(3);
            foreach (string line in new[] { "a", "b", "c", "d" })
                console.Add(line);
            Assert.Equal(new[] { "b", "c", "d" }, Enumerable.Range(0, console.Count).Select(i => console[i]));

            console.Add("speed", "1");
            console["speed"] = "2";
            console.Add("altitude", "3");
            Assert.Null(console["unknown"]);
            console.Clear();
            Assert.Equal(0, console.Count);
            Assert.Equal("2", console["speed"]);
            Assert.Equal(new[] { "altitude", "speed" }, console.NamedText.Keys);
        }
    }
}
