using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Legends.GameStateManagement;
using Legends.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Legends.Tests
{
    public class MenuTests
    {
        // The main menu: the arrows move between the entries, Help and Credits come back with Escape,
        // and Exit in the trial brings the buy screen, whose OK ends the game.
        [Fact]
        public void MainMenuReachesHelpCreditsAndBuy()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                run.Press(Keys.Down);
                run.Press(Keys.Enter);
                run.WaitFor<ControlsScreen>();
                run.Press(Keys.Enter);
                Assert.IsType<ControlsScreen>(GameRunner.Screens.GetScreens().Last());
                run.Press(Keys.Escape);
                run.WaitFor<MainMenuScreen>();
                run.Seconds(1);
                Assert.Single(GameRunner.Screens.GetScreens());

                run.Press(Keys.Down);
                run.Press(Keys.Enter);
                run.WaitFor<CreditsScreen>();
                run.Seconds(1);
                Assert.Single(GameRunner.Screens.GetScreens());
                run.Press(Keys.Escape);
                run.WaitFor<MainMenuScreen>();
                run.Seconds(1);
                Assert.Single(GameRunner.Screens.GetScreens());

                // The new menu starts on Play Game; Up wraps round to Exit.
                run.Press(Keys.Up);
                run.Press(Keys.Enter);
                run.WaitFor<BuyScreen>();
                run.Seconds(1);
                run.Press(Keys.Enter);
                Assert.True(Ends(run));
            }
        }

        // Select also leaves the credits, and so does their end (about 132 s), each back to
        // a single main menu.
        [Fact]
        public void CreditsReturnToMenuOnSelectAndAtTheEnd()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                OpenCredits(run);
                run.Press(Keys.Enter);
                run.WaitFor<MainMenuScreen>();
                run.Seconds(1);
                Assert.Single(GameRunner.Screens.GetScreens());

                OpenCredits(run);
                run.Seconds(125);
                Assert.IsType<CreditsScreen>(GameRunner.Screens.GetScreens().Last());
                run.WaitFor<MainMenuScreen>(10);
                run.Seconds(1);
                Assert.Single(GameRunner.Screens.GetScreens());
            }
        }

        // The main menu in the full game: Exit asks "Are you sure you want to quit?"; Back keeps the menu,
        // OK ends the game.
        [Fact]
        public void FullGameExitAsksToQuit()
        {
            using (GameRunner run = new GameRunner())
            {
                Guide.SimulateTrialMode = false;
                OpenMainMenu(run);
                string shown = run.Shown(() => run.Press(Keys.Escape));
                Assert.IsType<MessageBoxScreen>(GameRunner.Screens.GetScreens().Last());
                Assert.Contains("Are you sure you want to quit?", shown);
                run.Press(Keys.Escape);
                run.Seconds(1);
                Assert.IsType<MainMenuScreen>(Assert.Single(GameRunner.Screens.GetScreens()));

                run.Press(Keys.Up);
                run.Press(Keys.Enter);
                run.WaitFor<MessageBoxScreen>();
                run.Press(Keys.Enter);
                Assert.True(Ends(run));
            }
        }

        // Each of the five modes leads to its own lobby, and Flight School to its lesson.
        [Fact]
        public void GameModeMenuLeadsToEachLobby()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                run.Press(Keys.Enter);
                run.WaitFor<PlayMenuScreen>();
                string[] modes = { "Air war", "Patrol", "Duel", "Air show" };
                for (int mode = 0; mode < modes.Length; mode++)
                {
                    for (int i = 0; i < mode; i++)
                        run.Press(Keys.Down);
                    string shown = run.Shown(() =>
                    {
                        run.Press(Keys.Enter);
                        run.WaitFor<LobbyScreen>();
                    });
                    Assert.Contains("= " + modes[mode] + " Lobby =", shown);
                    run.Seconds(1);
                    run.Press(Keys.Escape);
                    run.WaitFor<PlayMenuScreen>();
                    run.Seconds(1);
                    Assert.Single(GameRunner.Screens.GetScreens());
                }
                run.Press(Keys.Up);
                run.Press(Keys.Enter);
                run.WaitFor<LoadingScreen>();
                run.WaitFor<PlayFlightSchoolScreen>(30);
                Assert.Single(GameRunner.Screens.GetScreens());
            }
        }

        // The purchase: F12 on the buy screen asks for a sign-in, since nobody is signed in; the
        // game adds no message and stays on the buy screen.
        [Fact]
        public void BuyAsksForSignIn()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                run.Press(Keys.Escape);
                run.WaitFor<BuyScreen>();
                run.Seconds(1);
                string errors = Errors(() => run.Press(Keys.F12));
                Assert.Contains("sign-in asked for", errors);
                run.Seconds(1);
                Assert.IsType<BuyScreen>(GameRunner.Screens.GetScreens().Last());
                Assert.Empty(GameRunner.Screens.GetScreens().OfType<MessageBoxScreen>());
            }
        }

        // BuyScreen: "Keep playing" (Escape) goes back to the menu, and the screen closes by
        // itself once the game is full; neither ends the game.
        [Fact]
        public void BuyScreenClosesOnKeepPlayingAndOnUnlock()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                run.Press(Keys.Escape);
                run.WaitFor<BuyScreen>();
                run.Seconds(1);
                run.Press(Keys.Escape);
                run.Seconds(1);
                Assert.IsType<MainMenuScreen>(Assert.Single(GameRunner.Screens.GetScreens()));

                run.Press(Keys.Escape);
                run.WaitFor<BuyScreen>();
                Guide.SimulateTrialMode = false;
                run.Seconds(1);
                Assert.IsType<MainMenuScreen>(Assert.Single(GameRunner.Screens.GetScreens()));
                Assert.False(Ends(run, 0.5));
            }
        }

        // Music: a theme chosen while the music is paused, as the main menu chooses its own,
        // starts afresh.
        [Fact]
        public void MusicStartsTheNewThemeAfterAPause()
        {
            using (GameRunner run = new GameRunner())
            {
                MusicManager music = LegendsGame.MusicManager;
                music.PlayFromBeginning(MusicThemeCues.Action);
                music.Pause();
                OpenMainMenu(run);
                Cue cue = GameRunner.Field<Cue>(music, "_musicCue");
                Assert.Equal(MusicThemeCues.MainTheme, music.Theme);
                Assert.True(cue.IsPlaying);
            }
        }

        // Console: OemTilde shows the console's lines, a second press hides them.
        [Fact]
        public void TildeTogglesConsole()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                // Named entries, listed first, may still hold an earlier test's aircraft.
                LegendsGame.ConsoleText.NamedText.Clear();
                LegendsGame.ConsoleText.Add("console probe line");
                string shown = run.Shown(() => run.Press(Keys.OemTilde));
                Assert.Contains("console probe line", shown);
                Assert.Contains("= Main menu =", shown);
                shown = run.Shown(() => run.Press(Keys.OemTilde));
                Assert.DoesNotContain("console probe line", shown);
                Assert.Contains("= Main menu =", shown);
            }
        }

        // Console in an Air War match: it shows each aircraft's named lines, and they change as
        // the aircraft fly.
        [Fact]
        public void ConsoleShowsAircraftLinesInAirWar()
        {
            using (GameRunner run = new GameRunner())
            {
                OpenMainMenu(run);
                run.Press(Keys.Enter);
                run.WaitFor<PlayMenuScreen>();
                run.Press(Keys.Enter);
                run.WaitFor<LobbyScreen>();
                run.Seconds(2);
                run.Press(Keys.Enter);
                PlayScreen play = run.WaitFor<PlayScreen>(30);
                run.Seconds(1);
                AircraftInGame[] aircraft = play.World.Entities.OfType<AircraftInGame>().ToArray();
                Assert.Equal(10, aircraft.Length);
                string[] before = aircraft.Select(a => Position(a)).ToArray();
                string shown = run.Shown(() => run.Press(Keys.OemTilde));
                foreach (AircraftInGame a in aircraft)
                    Assert.Contains(Position(a), shown);
                run.Seconds(1);
                string[] after = aircraft.Select(a => Position(a)).ToArray();
                for (int i = 0; i < aircraft.Length; i++)
                {
                    Assert.StartsWith("Aircraft \"" + aircraft[i].Name + "\" Position:", after[i]);
                    Assert.NotEqual(before[i], after[i]);
                }
            }
        }

        // Each press of PrintScreen saves one image in the settings' screenshot folder,
        // however long it is held.
        [Fact]
        public void PrintScreenSavesOneImagePerPress()
        {
            using (GameRunner run = new GameRunner())
            {
                string folder = Path.GetFullPath(LegendsGame.Settings.ScreenShotPath);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                try
                {
                    run.Press(Keys.PrintScreen);
                    run.Hold(Keys.PrintScreen, 0.5);
                    run.Frames(1);
                    string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                    Assert.Equal(new[] { "Screenshot1.bmp", "Screenshot2.bmp" }, files);
                }
                finally
                {
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, true);
                }
            }
        }

        // An exception in a screen's Update shows the crash message and the game exits.
        [Fact]
        public void CrashShowsMessageAndExits()
        {
            using (GameRunner run = new GameRunner())
            {
                GameRunner.Screens.AddScreen(new ThrowingScreen());
                bool ended = false;
                string errors = Errors(() => ended = Ends(run));
                Assert.True(ended);
                Assert.Contains("An exception occured", errors);
                Assert.Contains("test crash", errors);
            }
        }

        private sealed class ThrowingScreen : GameScreen
        {
            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                throw new InvalidOperationException("test crash");
            }
        }

        /// <summary>Opens the main menu as the splash does on select.</summary>
        private static void OpenMainMenu(GameRunner run)
        {
            foreach (GameScreen screen in GameRunner.Screens.GetScreens())
                screen.ExitScreen();
            GameRunner.Screens.AddScreen(new MainMenuScreen(run.Game));
            run.Seconds(1);
            Assert.IsType<MainMenuScreen>(Assert.Single(GameRunner.Screens.GetScreens()));
        }

        private static void OpenCredits(GameRunner run)
        {
            run.Press(Keys.Down);
            run.Press(Keys.Down);
            run.Press(Keys.Enter);
            run.WaitFor<CreditsScreen>();
            run.Seconds(1);
        }

        /// <summary>Runs the game loop; true when Run returns (the game has exited) in time.</summary>
        private static bool Ends(GameRunner run, double seconds = 5)
        {
            Task loop = Task.Run(() => run.Game.Run());
            if (loop.Wait(TimeSpan.FromSeconds(seconds)))
                return true;
            run.Game.Exit();
            loop.Wait();
            return false;
        }

        private static string Errors(Action action)
        {
            TextWriter stderr = Console.Error;
            StringWriter errors = new StringWriter();
            Console.SetError(errors);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return errors.ToString();
        }

        private static string Position(AircraftInGame aircraft)
        {
            return LegendsGame.ConsoleText[string.Format("Aircraft {0:X8} 1", aircraft.GetHashCode())];
        }
    }
}
