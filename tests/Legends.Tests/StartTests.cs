/*
 * Checks start-up: the game opens on the splash screen, and Enter after a wait leads to a main
 * menu that ends up as the only screen.
 */
using Legends.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Legends.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashThenMainMenu()
        {
            using (GameRunner run = new GameRunner())
            {
                Assert.IsType<SplashScreen>(GameRunner.Screens.GetScreens()[0]);
                run.Seconds(8);
                run.Press(Keys.Enter);
                run.WaitFor<MainMenuScreen>();
                // The wait before counting screens gives the splash time to leave the list.
                run.Seconds(2);
                Assert.Single(GameRunner.Screens.GetScreens());
            }
        }
    }
}
