/*
 * Drives the lobby and the loading screen after it with GameRunner, pressing keys a frame at a
 * time and reading the lobby's private fields by reflection through Field. Each test owns a fresh
 * GameRunner in a using block. OpenLobby skips the splash and menus by queuing the
 * loading-then-lobby pair directly, while the first test walks the menus itself. Started is the
 * shared check that a lobby has handed over to a match. Tests that turn Guide.SimulateTrialMode
 * off rely on GameRunner.Dispose turning it back on, so the next test starts in the trial again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Legends.GameStateManagement;
using Legends.Messages;
using Legends.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Legends.Tests.GameRunner;

namespace Legends.Tests
{
    /// <summary>The lobby, the loading screen that follows it and the trial locks.</summary>
    public class LobbyTests
    {
        /// <summary>
        /// Read live from the player manager on each call, so it reflects joins, leaves and vehicle
        /// changes made by key presses in between.
        /// </summary>
        private static Player PlayerTwo
        {
            get { return LegendsGame.PlayerManager.PlayerTwo; }
        }

        /// <summary>
        /// Builds the private field name from the slot number, so State(lobby, 2) reads
        /// _player2LobbyState; any number but 1 or 2 makes Field throw MissingFieldException.
        /// </summary>
        private static LobbyPlayerState State(LobbyScreen lobby, int player)
        {
            return Field<LobbyPlayerState>(lobby, "_player" + player + "LobbyState");
        }

        // Opens the lobby the way PlayMenuScreen does: a loading screen, then the game's LobbyScreen.
        private static LobbyScreen OpenLobby(GameRunner run, GameMode mode)
        {
            // The lobby exists only once the loading screen runs this callback, so it cannot be
            // returned here and is found by waiting for it to be on top, for up to 20 s of frames.
            // Calling this while a lobby is open stacks a new loading screen and lobby over it.
            LoadingScreen.Load(GameRunner.Screens, (s, e) => GameRunner.Screens.AddScreen(
                new LobbyScreen(run.Game, mode, 0, false, PlayerIndex.One)), false);
            return run.WaitFor<LobbyScreen>();
        }

        // The text of the one hint the loading screen shows.
        private static string HintShown(LoadingScreen loading)
        {
            MessageSystem hints = Field<MessageSystem>(loading, "_hintMessages");
            // Asserting the count first keeps Peek below from throwing on an empty queue and makes
            // sure there is no second hint the test would miss.
            Assert.Equal(1, hints.Count);
            return Field<string>(Field<Queue<IMessage>>(hints, "_messageQueue").Peek(), "_text");
        }

        // The lobby has handed over to the loading screen of the match.
        private static bool Started(LobbyScreen lobby)
        {
            // Either condition counts: the lobby is still fading out on the first frames after the
            // handover, and IndexOf returns -1 once it has been removed.
            return GameRunner.Top<LoadingScreen>() != null &&
                (lobby.ScreenState == ScreenState.TransitionOff ||
                Array.IndexOf(GameRunner.Screens.GetScreens(), lobby) < 0);
        }

        [Fact]
        public void PlayerTwoJoinsBothReadyAndTheMatchStarts()
        {
            // The lobby from the menus: F2 joins player two, B and ] ready them, then loading and play.
            using (GameRunner run = new GameRunner())
            {
                // 480 frames outlast the splash; unlike ToPlayMenu there is no 1 s pause on each
                // menu, so every Enter arrives as soon as its screen is on top.
                run.Seconds(8);
                run.Press(Keys.Enter);
                run.WaitFor<MainMenuScreen>();
                run.Press(Keys.Enter);
                run.WaitFor<PlayMenuScreen>();
                run.Press(Keys.Enter);
                LobbyScreen lobby = run.WaitFor<LobbyScreen>();
                Assert.Equal(LobbyPlayerState.Inactive, State(lobby, 2));

                // F2 moves player two from Inactive straight to choosing an aircraft.
                run.Press(Keys.F2);
                Assert.True(PlayerTwo.Active);
                Assert.Equal(LobbyPlayerState.ChoosingAircraft, State(lobby, 2));
                run.Press(Keys.B);
                Assert.Equal(LobbyPlayerState.Ready, State(lobby, 1));
                // The handover happens inside the two frames of this Press, as soon as the second
                // player is Ready.
                run.Press(Keys.OemCloseBrackets);
                Assert.Equal(LobbyPlayerState.Ready, State(lobby, 2));
                Assert.True(Started(lobby));

                // Select is never pressed on the loading screen, so the match comes up from the
                // countdown alone: not within 7 s of the start, but within 10 s.
                run.Seconds(7);
                Assert.Null(GameRunner.Top<PlayScreen>());
                run.WaitFor<PlayScreen>(3);
            }
        }

        [Fact]
        public void RowsStepAndClampAndAirShowHasNoGoalRow()
        {
            // Left and right change the selected row and stop at both ends; Air Show skips Goal.
            using (GameRunner run = new GameRunner())
            {
                LobbyScreen lobby = OpenLobby(run, GameMode.AirWar);
                // More presses than steps are used in each direction below, so each check covers
                // reaching the end of a row and staying there.
                for (int i = 0; i < 3; i++)
                    run.Press(Keys.Right);
                Assert.Equal(MenuEnvironment.Dusk, lobby.SelectedEnvironment);
                for (int i = 0; i < 3; i++)
                    run.Press(Keys.Left);
                Assert.Equal(MenuEnvironment.Sunny, lobby.SelectedEnvironment);

                run.Press(Keys.Down);
                for (int i = 0; i < 3; i++)
                    run.Press(Keys.Right);
                Assert.Equal(GameSpeed.MANIC, Field<GameSpeed>(lobby, "_selectedGameSpeed"));
                run.Press(Keys.Left);
                Assert.Equal(GameSpeed.Speedy, Field<GameSpeed>(lobby, "_selectedGameSpeed"));

                run.Press(Keys.Down);
                Assert.Equal(EndGameTypes.TimeLimitShort, Field<EndGameTypes>(lobby, "_selectedEndGame"));
                // Seven presses each way from TimeLimitShort end on ScoreLimitLarge and then None,
                // the two ends of the goal row.
                for (int i = 0; i < 7; i++)
                    run.Press(Keys.Right);
                Assert.Equal(EndGameTypes.ScoreLimitLarge, Field<EndGameTypes>(lobby, "_selectedEndGame"));
                for (int i = 0; i < 7; i++)
                    run.Press(Keys.Left);
                Assert.Equal(EndGameTypes.None, Field<EndGameTypes>(lobby, "_selectedEndGame"));

                // A fresh Air Show lobby: with no goal row, the second Down has nowhere to go and
                // the selection stays on the speed row.
                lobby = OpenLobby(run, GameMode.AirShow);
                run.Press(Keys.Down);
                run.Press(Keys.Down);
                Assert.Equal(LobbyMenuItems.ChooseGameSpeed, Field<LobbyMenuItems>(lobby, "_selectedMenuItem"));
                run.Press(Keys.Right);
                Assert.Equal(GameSpeed.Speedy, Field<GameSpeed>(lobby, "_selectedGameSpeed"));
                // The goal keeps its default even though Right was pressed, because the press went
                // to the speed row.
                Assert.Equal(EndGameTypes.TimeLimitShort, Field<EndGameTypes>(lobby, "_selectedEndGame"));
            }
        }

        [Fact]
        public void SceneAndSpeedDefaultFromTheSettingsFile()
        {
            // A settings file with Dusk and Speedy makes those the lobby's first choices.
            string path = "settings-RELEASE.xml";
            // The real settings file in the test working directory is edited and put back in
            // finally, so a failed assertion does not leave Dusk and Speedy for later tests.
            string original = File.ReadAllText(path);
            try
            {
                // The lazy pattern keeps each match inside one element; since . stops at a
                // newline, the value must sit on one line for the replace to take.
                string changed = Regex.Replace(original, "<Scene>.*?</Scene>", "<Scene>Dusk</Scene>");
                changed = Regex.Replace(changed, "<GameSpeed>.*?</GameSpeed>", "<GameSpeed>Speedy</GameSpeed>");
                File.WriteAllText(path, changed);
                // The runner is built after the write, so the changed file is in place before the
                // game starts.
                using (GameRunner run = new GameRunner())
                {
                    LobbyScreen lobby = OpenLobby(run, GameMode.Patrol);
                    Assert.Equal(MenuEnvironment.Dusk, lobby.SelectedEnvironment);
                    Assert.Equal(GameSpeed.Speedy, Field<GameSpeed>(lobby, "_selectedGameSpeed"));
                }
            }
            finally
            {
                File.WriteAllText(path, original);
            }
        }

        [Fact]
        public void LoadingScreenShowsHintsNextHintAndPlayNow()
        {
            // "Loading..." (select ignored) until the lobby is gone, then "Get ready... N" with a
            // hint; E or F1 shows the next hint and restarts the timer; select plays at once
            // ("Play NOW!").
            using (GameRunner run = new GameRunner())
            {
                OpenLobby(run, GameMode.AirWar);
                // Ready with player two inactive is enough to start, so the loading screen is on
                // top right after this press.
                run.Press(Keys.B);
                LoadingScreen loading = GameRunner.Top<LoadingScreen>();
                Assert.False(Field<bool>(loading, "_loadingComplete"));
                // Select is pressed while loading is not yet complete; the same loading screen
                // still being on top a second later shows it was ignored.
                run.Press(Keys.Enter);
                run.Seconds(1);
                Assert.Same(loading, GameRunner.Top<LoadingScreen>());
                Assert.True(Field<bool>(loading, "_loadingComplete"));
                int count = int.Parse(Field<string>(loading, "_countdownSecondsText"));
                // The range allows for the frames already run between loading completing and this
                // read.
                Assert.InRange(count, 5, 7);

                string hint = HintShown(loading);
                run.Seconds(1);
                // One second later the timer has dropped below 6.5; E pushes it back above 7.9,
                // showing a restart rather than a small bump.
                Assert.True(Field<float>(loading, "_timeRemaining") < 6.5f);
                run.Press(Keys.E);
                Assert.True(Field<float>(loading, "_timeRemaining") > 7.9f);
                Assert.NotEqual(hint, HintShown(loading));

                // F1, held as a terminal holds a key, moves on by exactly one hint.
                Queue<Hints> queue = Field<Queue<Hints>>(LegendsGame.HintSystem, "_hintsQueue");
                // Held for 0.15 s, about 9 frames, F1 must rotate the queue exactly once, first
                // hint to the back: [a, b, c] becomes [b, c, a].
                Hints[] before = queue.ToArray();
                run.Hold(Keys.F1, 0.15);
                Assert.Equal(before.Skip(1).Concat(before.Take(1)), queue);

                run.Press(Keys.Enter);
                // Six frames are enough here, since select now starts play at once.
                run.WaitFor<PlayScreen>(0.1);
            }
        }

        [Fact]
        public void StartNeedsEveryActivePlayerReadyOnUnlockedSceneAndGoal()
        {
            // The start rule: a locked scene or goal holds a Ready player in the trial, a choosing
            // player blocks, an inactive slot does not.
            using (GameRunner run = new GameRunner())
            {
                LobbyScreen lobby = OpenLobby(run, GameMode.AirWar);
                // Both keys land in one frame: player one is Ready while the scene moves to
                // Morning, which the trial locks, so ten frames later there is still no start.
                run.Press(Keys.B, Keys.Right);
                Assert.Equal(LobbyPlayerState.Ready, State(lobby, 1));
                Assert.Equal(MenuEnvironment.Morning, lobby.SelectedEnvironment);
                run.Frames(10);
                Assert.False(Started(lobby));

                run.Press(Keys.F1);
                run.Press(Keys.Left);
                run.Press(Keys.Down);
                run.Press(Keys.Down);
                // Scene back on Sunny, but the goal moves on to TimeLimitMedium, another locked
                // choice, so Ready again does not start.
                run.Press(Keys.B, Keys.Right);
                Assert.Equal(LobbyPlayerState.Ready, State(lobby, 1));
                Assert.Equal(EndGameTypes.TimeLimitMedium, Field<EndGameTypes>(lobby, "_selectedEndGame"));
                run.Frames(10);
                Assert.False(Started(lobby));

                // Everything is now unlocked, yet player two joining puts a choosing player in the
                // lobby, which blocks the start.
                run.Press(Keys.F2);
                run.Press(Keys.Left);
                Assert.Equal(EndGameTypes.TimeLimitShort, Field<EndGameTypes>(lobby, "_selectedEndGame"));
                Assert.Equal(LobbyPlayerState.ChoosingAircraft, State(lobby, 2));
                Assert.False(Started(lobby));

                // Two F1 presses leave player one Inactive, so once player two is Ready the empty
                // slot does not hold the start.
                run.Press(Keys.F1);
                run.Press(Keys.F1);
                Assert.Equal(LobbyPlayerState.Inactive, State(lobby, 1));
                run.Press(Keys.OemCloseBrackets);
                Assert.True(Started(lobby));
            }
        }

        [Fact]
        public void TrialRefusesReadyOnLockedChoicesTheFullGameAccepts()
        {
            // The trial allows Spitfire, Sunny and 3 minutes only; the full game takes the rest.
            using (GameRunner run = new GameRunner())
            {
                LobbyScreen lobby = OpenLobby(run, GameMode.AirWar);
                // The Tempest is locked, so B leaves player one choosing.
                run.Press(Keys.E);
                Assert.Equal(PlayerVehicle.Tempest, PlayerOne.Vehicle);
                run.Press(Keys.B);
                Assert.Equal(LobbyPlayerState.ChoosingAircraft, State(lobby, 1));
                // The aircraft is changed again and the scene moves off Sunny; Ready is still
                // refused.
                run.Press(Keys.E);
                run.Press(Keys.Right);
                run.Press(Keys.B);
                Assert.Equal(LobbyPlayerState.ChoosingAircraft, State(lobby, 1));
                // Scene back on Sunny, then the goal moves off 3 minutes, the last locked choice
                // tried.
                run.Press(Keys.Left);
                run.Press(Keys.Down);
                run.Press(Keys.Down);
                run.Press(Keys.Right);
                run.Press(Keys.B);
                Assert.Equal(LobbyPlayerState.ChoosingAircraft, State(lobby, 1));
                Assert.False(Started(lobby));

                Guide.SimulateTrialMode = false;
                // With the trial off, the goal row is left off 3 minutes, the scene goes to
                // Morning and the aircraft to Tempest, and Ready starts at once.
                run.Press(Keys.Up);
                run.Press(Keys.Up);
                run.Press(Keys.Right);
                run.Press(Keys.E);
                run.Press(Keys.B);
                Assert.True(Started(lobby));
                Assert.Equal(PlayerVehicle.Tempest, PlayerOne.Vehicle);
                // The lobby's scene choice is what LegendsGame.Settings.Scene holds once the match
                // starts.
                Assert.Equal(MenuEnvironment.Morning, LegendsGame.Settings.Scene);
            }
        }

        [Fact]
        public void TrialSwapsALockedCpuAircraftAtTheStart()
        {
            // Player two leaves the lobby on a Tempest; next time, as CPU, the trial start swaps it
            // for the Allies' Spitfire, while the full game keeps it.
            using (GameRunner run = new GameRunner())
            {
                OpenLobby(run, GameMode.AirWar);
                run.Press(Keys.F2);
                // Two presses of player two's aircraft key step it on to the Tempest.
                run.Press(Keys.NumPad7);
                run.Press(Keys.NumPad7);
                Assert.Equal(PlayerVehicle.Tempest, PlayerTwo.Vehicle);
                // Escape leaves for the play menu; the reopened lobby has player two inactive, yet
                // their Tempest is kept.
                run.Press(Keys.Escape);
                run.WaitFor<PlayMenuScreen>();
                run.Press(Keys.Enter);
                LobbyScreen lobby = run.WaitFor<LobbyScreen>();
                Assert.Equal(LobbyPlayerState.Inactive, State(lobby, 2));
                Assert.Equal(PlayerVehicle.Tempest, PlayerTwo.Vehicle);
                // Player one starts alone, so player two flies as CPU and the trial swaps the
                // locked Tempest for the Spitfire.
                run.Press(Keys.B);
                Assert.True(Started(lobby));
                Assert.Equal(PlayerVehicle.Spitfire, PlayerTwo.Vehicle);

                Guide.SimulateTrialMode = false;
                // Set directly so the full-game start sees a Tempest to keep.
                PlayerTwo.Vehicle = PlayerVehicle.Tempest;
                lobby = OpenLobby(run, GameMode.AirWar);
                run.Press(Keys.B);
                Assert.True(Started(lobby));
                Assert.Equal(PlayerVehicle.Tempest, PlayerTwo.Vehicle);
            }
        }

        [Fact]
        public void DuelSlotsAlwaysFlyOppositeAircraft()
        {
            // In Duel the other slot always gets the opposite type: on opening the lobby and on
            // every change by either player.
            using (GameRunner run = new GameRunner())
            {
                OpenLobby(run, GameMode.AirWar);
                run.Press(Keys.E);
                Assert.Equal(PlayerVehicle.Tempest, PlayerOne.Vehicle);
                Assert.Equal(PlayerVehicle.BF109, PlayerTwo.Vehicle);

                // Duel fits player two to player one's aircraft on opening: Tempest pairs with
                // FW190, Spitfire with BF109.
                OpenLobby(run, GameMode.Duel);
                Assert.Equal(PlayerVehicle.FW190, PlayerTwo.Vehicle);
                run.Press(Keys.E);
                Assert.Equal(PlayerVehicle.Spitfire, PlayerOne.Vehicle);
                Assert.Equal(PlayerVehicle.BF109, PlayerTwo.Vehicle);
                run.Press(Keys.E);
                Assert.Equal(PlayerVehicle.Tempest, PlayerOne.Vehicle);
                Assert.Equal(PlayerVehicle.FW190, PlayerTwo.Vehicle);

                run.Press(Keys.F2);
                // Changes by player two repair player one's slot the same way.
                run.Press(Keys.NumPad7);
                Assert.Equal(PlayerVehicle.Spitfire, PlayerTwo.Vehicle);
                Assert.Equal(PlayerVehicle.BF109, PlayerOne.Vehicle);
                run.Press(Keys.NumPad7);
                Assert.Equal(PlayerVehicle.Tempest, PlayerTwo.Vehicle);
                Assert.Equal(PlayerVehicle.FW190, PlayerOne.Vehicle);

                // Player two leaves an Air War lobby on a Spitfire; Duel then pairs the FW190.
                OpenLobby(run, GameMode.AirWar);
                run.Press(Keys.F2);
                run.Press(Keys.NumPad7);
                run.Press(Keys.F2);
                Assert.Equal(PlayerVehicle.Spitfire, PlayerTwo.Vehicle);
                // On opening, player one's FW190 decides the pairing, so the Spitfire player two
                // left on becomes a Tempest.
                OpenLobby(run, GameMode.Duel);
                Assert.Equal(PlayerVehicle.FW190, PlayerOne.Vehicle);
                Assert.Equal(PlayerVehicle.Tempest, PlayerTwo.Vehicle);
            }
        }
    }
}
