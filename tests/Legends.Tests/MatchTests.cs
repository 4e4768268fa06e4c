using System;
using System.Linq;
using Legends.GameStateManagement;
using Legends.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Legends.Tests.GameRunner;

namespace Legends.Tests
{
    /// <summary>
    /// Air War, Patrol and Duel, the game-over screen, the pause menu and player two joining a
    /// running match.
    /// </summary>
    public class MatchTests
    {
        // Air War through the menus with the lobby's defaults: the AI fills both teams of five,
        // hits score for the teams, and the 3-minute goal ends the match with the game-over screen.
        [Fact]
        public void AirWarIsFoughtToTheTimeLimit()
        {
            using (GameRunner run = new GameRunner())
            using (Shown shown = new Shown())
            {
                PlayScreen play = run.PlayThroughMenus<PlayScreen>(0, 2);
                run.Seconds(1);
                Assert.Equal(5, play.World.AlliesTeamCount);
                Assert.Equal(5, play.World.AxisTeamCount);
                AircraftInGame cpu = Aircraft(play, "-CPU");
                Assert.IsType<AIPilot>(cpu.Pilot);
                Vector3 start = cpu.WorldPosition;

                // 178 s in the match goes on; it ends at 3 minutes (later only on a tie).
                run.Seconds(177);
                Assert.Null(GameRunner.Top<GameOverScreen>());
                Assert.NotEqual(start, cpu.WorldPosition);
                run.WaitFor<GameOverScreen>(60);

                IStats allies = TeamStats(play, Teams.Allies);
                IStats axis = TeamStats(play, Teams.Axis);
                Assert.True(allies.BulletHitsFor > 0 && axis.BulletHitsFor > 0);
                Assert.True(allies.Score > 0 && axis.Score > 0);
                Assert.NotEqual(allies.Score, axis.Score);
                string text = shown.Next(run);
                Assert.Contains(allies.Score > axis.Score ? "You won!" : "You failed!", text);
                Assert.Matches(ScoreLine(Math.Max(allies.Score, axis.Score), Math.Min(allies.Score, axis.Score)), text);
            }
        }

        // The modes differ in team size: Patrol is two a side, Duel one a side (Air War's five is
        // above).
        [Fact]
        public void PatrolAndDuelFillSmallerTeams()
        {
            int[][] modes = { new[] { 1, 2 }, new[] { 2, 1 } };
            foreach (int[] mode in modes)
            {
                using (GameRunner run = new GameRunner())
                {
                    PlayScreen play = run.PlayThroughMenus<PlayScreen>(mode[0], 2);
                    run.Seconds(1);
                    Assert.Equal(mode[1], play.World.AlliesTeamCount);
                    Assert.Equal(mode[1], play.World.AxisTeamCount);
                }
            }
        }

        // The match ends when a team reaches the score limit or leads when time runs out, never on
        // a tie, and never with no goal. Scoring by hits is switched off (Paused) so only the
        // scores set here count; the clock runs in 1 s frames.
        [Fact]
        public void MatchEndsOnALimitButNeverOnATie()
        {
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = OpenMatch(run, EndGameTypes.ScoreLimitSmall, 5);
                play.Paused = true;
                TeamStats(play, Teams.Allies).AddScore(499);
                run.Seconds(1);
                Assert.Null(GameRunner.Top<GameOverScreen>());
                TeamStats(play, Teams.Axis).AddScore(500);
                run.Frames(2);
                Assert.NotNull(GameRunner.Top<GameOverScreen>());

                play = OpenMatch(run, EndGameTypes.TimeLimitShort, 5);
                play.Paused = true;
                TeamStats(play, Teams.Axis).AddScore(1);
                run.Game.TargetElapsedTime = TimeSpan.FromSeconds(1);
                run.Frames(178);
                Assert.Null(GameRunner.Top<GameOverScreen>());
                run.Frames(3);
                Assert.NotNull(GameRunner.Top<GameOverScreen>());

                play = OpenMatch(run, EndGameTypes.TimeLimitShort, 5);
                play.Paused = true;
                TeamStats(play, Teams.Allies).AddScore(3);
                TeamStats(play, Teams.Axis).AddScore(3);
                run.Game.TargetElapsedTime = TimeSpan.FromSeconds(1);
                run.Frames(200);
                Assert.Null(GameRunner.Top<GameOverScreen>());
                TeamStats(play, Teams.Allies).AddScore(1);
                run.Frames(2);
                Assert.NotNull(GameRunner.Top<GameOverScreen>());

                play = OpenMatch(run, EndGameTypes.None, 5);
                play.Paused = true;
                TeamStats(play, Teams.Allies).AddScore(5000);
                run.Game.TargetElapsedTime = TimeSpan.FromSeconds(1);
                run.Frames(700);
                Assert.Null(GameRunner.Top<GameOverScreen>());
            }
        }

        // The game-over screen of a single player who won: the headline, the team score winner
        // first, and every line of the player's stats.
        [Fact]
        public void GameOverShowsTheResultAndThePlayersStats()
        {
            using (GameRunner run = new GameRunner())
            using (Shown shown = new Shown())
            {
                PlayScreen play = OpenMatch(run, EndGameTypes.ScoreLimitSmall, 5);
                PlayerStats stats = LegendsGame.PlayerManager.PlayerOne.Stats;
                stats.AddScore(42);
                for (int i = 0; i < 3; i++)
                {
                    stats.AddKill();
                    stats.AddBulletHitsFor();
                    stats.AddRocketsFired();
                }
                for (int i = 0; i < 5; i++)
                    stats.AddBulletsFired();
                stats.AddDeath(false);
                stats.AddTeamDamage();
                stats.AddTeamDamage();
                TeamStats(play, Teams.Allies).AddScore(600);
                run.WaitFor<GameOverScreen>(2);

                string text = shown.Next(run);
                Assert.Contains("You won!", text);
                Assert.Contains("The Allies were victorious!", text);
                Assert.Matches(ScoreLine(TeamStats(play, Teams.Allies).Score, TeamStats(play, Teams.Axis).Score), text);
                Assert.Contains("\"Pilot 1\"", text);
                Assert.Contains("\nScore    " + stats.Score + "\n", text);
                Assert.Contains("\nKills    " + stats.Kills + "\n", text);
                Assert.Contains("\nDeaths    " + stats.Deaths + "\n", text);
                Assert.Contains(string.Format("\nAccuracy    {0:P1}\n", stats.Accuracy), text);
                Assert.Contains("\nTeam damage    " + stats.TeamDamage + "\n", text);
                Assert.Contains("\nBullets fired    " + stats.BulletsFired + "\n", text);
                Assert.Contains("\nRockets fired    " + stats.RocketsFired + "\n", text);
            }
        }

        // The headline speaks from the player's side: a lone Allied player whose team lost has
        // failed; when two humans fought on opposite sides, the winner is named and both players'
        // stats are shown.
        [Fact]
        public void GameOverHeadlineFollowsThePlayers()
        {
            using (GameRunner run = new GameRunner())
            using (Shown shown = new Shown())
            {
                PlayScreen play = OpenMatch(run, EndGameTypes.ScoreLimitSmall, 5);
                TeamStats(play, Teams.Axis).AddScore(600);
                run.WaitFor<GameOverScreen>(2);
                string text = shown.Next(run);
                Assert.Contains("You failed!", text);
                Assert.Contains("The Allies were defeated.", text);

                play = OpenMatch(run, EndGameTypes.ScoreLimitSmall, 5);
                run.Press(Keys.F2);
                LegendsGame.PlayerManager.PlayerTwo.Stats.AddScore(77);
                TeamStats(play, Teams.Axis).AddScore(600);
                run.WaitFor<GameOverScreen>(2);
                text = shown.Next(run);
                Assert.Contains("Victory to Pilot 2", text);
                Assert.Contains("& the Axis!", text);
                Assert.Contains("\"Pilot 1\"", text);
                Assert.Contains("\"Pilot 2\"", text);
                Assert.Contains("\n" + LegendsGame.PlayerManager.PlayerTwo.Stats.Score + "    Score\n", text);
            }
        }

        // Input waits 5 s; then Enter plays the same match again from 0 : 0 and Escape goes back to
        // the main menu.
        [Fact]
        public void GameOverWaitsThenPlaysAgainOrLeaves()
        {
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = OpenMatch(run, EndGameTypes.ScoreLimitSmall, 5);
                TeamStats(play, Teams.Allies).AddScore(600);
                GameOverScreen over = run.WaitFor<GameOverScreen>(2);
                run.Seconds(4);
                run.Press(Keys.Enter);
                Assert.Same(over, GameRunner.Top<GameOverScreen>());

                run.Seconds(1.5);
                run.Press(Keys.Enter);
                run.Seconds(1);
                Assert.Null(GameRunner.Top<GameOverScreen>());
                Assert.Same(play, GameRunner.Top<PlayScreen>());
                Assert.True(TeamStats(play, Teams.Allies).Score < 500);
                Assert.Equal(5, play.World.AlliesTeamCount);

                TeamStats(play, Teams.Allies).AddScore(600);
                run.WaitFor<GameOverScreen>(2);
                run.Seconds(5.5);
                run.Press(Keys.Escape);
                run.WaitFor<MainMenuScreen>();
                Assert.Null(GameRunner.Top<PlayScreen>());
            }
        }

        // Escape pauses the match (one human: Resume, Help, Quit); Resume goes on; Help opens over
        // the menu; Quit asks first and then goes back to the main menu.
        [Fact]
        public void PauseMenuResumesHelpsAndQuits()
        {
            using (GameRunner run = new GameRunner())
            using (Shown shown = new Shown())
            {
                PlayScreen play = OpenMatch(run, EndGameTypes.TimeLimitShort, 5);
                AircraftInGame cpu = Aircraft(play, "-CPU");
                run.Press(Keys.Escape);
                PauseMenuScreen pause = run.WaitFor<PauseMenuScreen>(1);
                Assert.Equal(ParticipantIndex.One, pause.Owner);
                Vector3 frozen = cpu.WorldPosition;
                run.Seconds(1);
                Assert.Equal(frozen, cpu.WorldPosition);
                string text = shown.Next(run);
                Assert.Contains("Resume Game", text);
                Assert.DoesNotContain("Drop out", text);

                run.Press(Keys.Enter);
                run.Seconds(1);
                Assert.Null(GameRunner.Top<PauseMenuScreen>());
                Assert.NotEqual(frozen, cpu.WorldPosition);

                run.Press(Keys.Escape);
                run.WaitFor<PauseMenuScreen>(1);
                run.Seconds(0.5);
                run.Press(Keys.Down);
                run.Press(Keys.Enter);
                run.WaitFor<ControlsScreen>(1);
                Assert.NotNull(GameRunner.Top<PauseMenuScreen>());
                run.Press(Keys.Escape);
                run.WaitFor<PauseMenuScreen>(2);

                run.Press(Keys.Down);
                run.Press(Keys.Enter);
                run.WaitFor<MessageBoxScreen>(1);
                Assert.Contains("Are you sure you want to end this battle?", shown.Next(run));
                run.Press(Keys.Escape);
                run.WaitFor<PauseMenuScreen>(2);
                Assert.Same(play, GameRunner.Top<PlayScreen>());
                run.Press(Keys.Enter);
                run.WaitFor<MessageBoxScreen>(1);
                run.Press(Keys.Enter);
                run.WaitFor<MainMenuScreen>();
                Assert.Null(GameRunner.Top<PlayScreen>());
            }
        }

        // F2 hands player two's aircraft from the AI to player two and splits the screen; with two
        // humans the pause menu offers "Drop out", which gives the aircraft back to the AI; select
        // (Enter) on the free slot takes it back.
        [Fact]
        public void PlayerTwoJoinsAndPlayerOneDropsOut()
        {
            using (GameRunner run = new GameRunner())
            using (Shown shown = new Shown())
            {
                PlayScreen play = OpenMatch(run, EndGameTypes.TimeLimitShort, 5);
                AircraftInGame one = Aircraft(play, "-P1");
                AircraftInGame two = Aircraft(play, "-P2");
                Assert.IsType<AIPilot>(two.Pilot);
                Assert.Equal(CameraManagerRenderMode.EntireViewport, LegendsGame.PlayerManager.RenderCamera.RenderCameraMode);

                run.Press(Keys.F2);
                Assert.True(LegendsGame.PlayerManager.PlayerTwoActive);
                Assert.Equal(ParticipantIndex.Two, Assert.IsType<HumanPilot>(two.Pilot).PlayerIndex);
                Assert.Equal(10, play.World.Entities.OfType<AircraftInGame>().Count());
                Assert.Equal(ParticipantIndex.Two, LegendsGame.PlayerManager.RenderCameraPlayer);
                Assert.Equal(CameraManagerRenderMode.BottomViewport, LegendsGame.PlayerManager.RenderCamera.RenderCameraMode);

                run.Press(Keys.Escape);
                run.WaitFor<PauseMenuScreen>(1);
                Assert.Contains("Drop out Pilot 1", shown.Next(run));
                run.Press(Keys.Down);
                run.Press(Keys.Enter);
                run.Seconds(1);
                Assert.Null(GameRunner.Top<PauseMenuScreen>());
                Assert.False(LegendsGame.PlayerManager.PlayerOneActive);
                Assert.IsType<AIPilot>(one.Pilot);
                Assert.IsType<HumanPilot>(two.Pilot);
                Assert.Equal(CameraManagerRenderMode.EntireViewport, LegendsGame.PlayerManager.RenderCamera.RenderCameraMode);

                run.Press(Keys.Enter);
                Assert.True(LegendsGame.PlayerManager.PlayerOneActive);
                Assert.Equal(ParticipantIndex.One, Assert.IsType<HumanPilot>(one.Pilot).PlayerIndex);
                Assert.Equal(CameraManagerRenderMode.BottomViewport, LegendsGame.PlayerManager.RenderCamera.RenderCameraMode);
            }
        }

        /// <summary>Opens a match the way LobbyScreen.LoadPlayScreen does once the loading screen
        /// has cleared the other screens (Sunny, Normal speed), with player one alone, as the lobby
        /// leaves it.</summary>
        private static PlayScreen OpenMatch(GameRunner run, EndGameTypes goal, int teamSize)
        {
            run.Game.TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            foreach (GameScreen screen in GameRunner.Screens.GetScreens())
                GameRunner.Screens.RemoveScreen(screen);
            LegendsGame.PlayerManager.PlayerOneActive = true;
            LegendsGame.PlayerManager.PlayerTwoActive = false;
            PlayScreen play = new PlayScreen(run.Game, MenuEnvironment.Sunny, teamSize, goal, GameSpeed.Normal);
            GameRunner.Screens.AddScreen(play);
            run.Seconds(0.5);
            return play;
        }

        private static AircraftInGame Aircraft(PlayScreen play, string suffix)
        {
            return play.World.Entities.OfType<AircraftInGame>().First(a => a.Name.EndsWith(suffix));
        }

        private static string ScoreLine(int winner, int loser)
        {
            return string.Format(@"(^|\n){0}\s+:\s+{1}\n", winner, loser);
        }
    }
}
