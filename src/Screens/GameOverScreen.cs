/*
 * Shows the end-of-match popup: a headline naming the winning side, the two team scores, each
 * pilot's stats and two prompts, one to play again and one to return to the menu. The constructor
 * takes the teams and stats, splits the screen into layout cells once and restarts the main theme.
 * LoadContent must run before Draw because Draw uses the fonts it loads. Each frame, Draw picks
 * the headline and stats layout from the player manager, and it advances the prompt fade only
 * while TimeToHandleInput is at or below zero. HandleInput either raises OnRestart and exits, or
 * loads the main menu through the loading screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Legends.Common;
using Legends.GameStateManagement;

namespace Legends.Screens
{
    class GameOverScreen : GameScreen
	{
        private const float RESULT_FONT_SCALE = 1.25f;
        private const float SCORE_FONT_SCALE = 1.75f;
        private const float PLAYER_HEADING_SCALE = 1.5f;
        /// <summary>
        /// Used both as the text scale of the stat rows and as the factor on each measured row
        /// height, so at 1.0 the rows stack exactly one measured line apart.
        /// </summary>
        private const float PLAYER_STATS_SCALE = 1.0f;

        private const float STATS_FONT_LINE_SPACING_FACTOR = 1.0f;

		private SpriteFont _resultFont;
        private SpriteFont _scoreFont;
        private SpriteFont _statsFont;
        private SpriteFont _controlsFont;
        private SpriteFont _buttonsFont;
        private SpriteFont _nameFont;

		/// <summary>
		/// Computed once in the constructor and reused by every Draw call.
		/// </summary>
		private Rectangle _resultRect;
        private Rectangle _scoreRect;
        private Rectangle _player1StatsRect;
        private Rectangle _player2StatsRect;
        private Rectangle _controls1Rect;
        private Rectangle _controls2Rect;

        /// <summary>
        /// Raised on menu select just before the screen exits. Having no subscriber is allowed.
        /// </summary>
        public event EventHandler OnRestart;

        /// <summary>
        /// The winner and loser values feed the headline and the score line, while the player 1 and
        /// player 2 stats feed the per-pilot columns and their better-than comparisons.
        /// </summary>
        private Teams _winnerTeam;
        private Teams _loserTeam;
        private IStats _winnerStats;
        private IStats _loserStats;
        private IStats _player1Stats;
        private IStats _player2Stats;

        /// <summary>
        /// Combines the screen's own transition with the controls fade, so the prompts appear only
        /// once both have finished and fade out with the screen. _controlsTransitionPosition
        /// starts at 1 (hidden) and counts down to 0 (fully shown).
        /// </summary>
        private byte ControlsAlpha { get { return PositionToAlpha(1.0f - (1.0f - TransitionPosition) * (1.0f - _controlsTransitionPosition)); } }
        /// <summary>
        /// 1 means the prompts are fully hidden. Draw counts it down towards 0 after the input
        /// delay has passed.
        /// </summary>
        private float _controlsTransitionPosition = 1.0f;

        public GameOverScreen(Teams winnerTeam, Teams loserTeam, IStats winnerStats, IStats loserStats, IStats player1Stats, IStats player2Stats) : base()
		{
            // Marked as a popup so it is layered over the screen beneath it. Draw only partly
            // fades the back buffer, so the scene below stays faintly visible.
            IsPopup = true;

			// Five-second delay. Draw shows no prompts until this has reached zero.
			TimeToHandleInput = new TimeSpan(0, 0, 5);

            _winnerTeam = winnerTeam;
            _winnerStats = winnerStats;

            _loserTeam = loserTeam;
            _loserStats = loserStats;

            _player1Stats = player1Stats;
            _player2Stats = player2Stats;

            // Returns cells indexed [column, row]: one full-width column and four rows sized
            // "0.3", "0.2", "*" and "0.1", for the headline, the score, the stats area and the
            // prompts.
            Rectangle[,] rects = LegendsGame.LayoutManager.GetCellRectangles(new string[] { "*" }, new string[] { "0.3", "0.2", "*", "0.1" }, true);

            _resultRect = rects[0, 0];
            _scoreRect = rects[0, 1];

            Rectangle bottomHalfRect = rects[0, 2];
            Rectangle controlsRect = rects[0, 3];

            // Splits the stats area into five columns: flexible outer margins, two "0.3" stat
            // columns and a "64" gap between them. Player 1 takes column 1 and player 2 takes
            // column 3.
            rects = LegendsGame.LayoutManager.GetCellRectangles(new string[] { "*", "0.3", "64", "0.3", "*" }, new string[] { "*" }, bottomHalfRect);
            _player1StatsRect = rects[1, 0];
            _player2StatsRect = rects[3, 0];

            // Two equal halves of the prompt row: "play again" on the left, "back to the menu" on
            // the right.
            rects = LegendsGame.LayoutManager.GetCellRectangles(new string[] { "*", "*" }, new string[] { "*" }, controlsRect);
            _controls1Rect = rects[0, 0];
            _controls2Rect = rects[1, 0];

			// Starts the main theme from the start each time a game-over screen is constructed.
			LegendsGame.MusicManager.PlayFromBeginning(MusicThemeCues.MainTheme, AudioStopOptions.AsAuthored);
		}

		public override void LoadContent()
		{
			base.LoadContent();

			_resultFont = this.ScreenManager.Content.Load<SpriteFont>(@"Content/Fonts/Title1");
			_scoreFont = this.ScreenManager.Content.Load<SpriteFont>(@"Content/Fonts/Title1");
            _statsFont = this.ScreenManager.Content.Load<SpriteFont>(@"Content/Fonts/NormalFont");
			_controlsFont = this.ScreenManager.Content.Load<SpriteFont>(@"Content/Fonts/Heading2");
            _buttonsFont = this.ScreenManager.Content.Load<SpriteFont>(@"Content/Fonts/xboxControllerSpriteFont");
			_nameFont = this.ScreenManager.Content.Load<SpriteFont>(@"Content/Fonts/InfoTitle1");
		}

		#region Update

		/// <summary>
		/// Handles input for quitting the game.
		/// </summary>
		public override void HandleInput(GameControls input)
		{
            // Cancel is checked first, so when cancel and select arrive in the same frame, the
            // screen quits instead of restarting. Input is read from GameControls.Instance, not
            // from the input argument.
            if (GameControls.Instance.EscapePressed || GameControls.Instance.MenuCancel)
			{
				Quit();
			}
            else if (GameControls.Instance.MenuSelect)
            {
                if (OnRestart != null)
                {
                    // Subscribers run before ExitScreen is called, while this screen is still
                    // active.
                    OnRestart(this, EventArgs.Empty);
                }

                this.ExitScreen();
            }
		}

		private void Quit()
		{
			// Goes through LoadingScreen instead of adding the menu directly. LoadMainMenuScreen
			// is its callback, and it adds the new main menu.
			LoadingScreen.Load(this.ScreenManager, LoadMainMenuScreen, false);
		}

		private void LoadMainMenuScreen(object sender, EventArgs e)
		{
            ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game));
		}

		#endregion

		#region Draw

        public override void Draw(GameTime gameTime)
		{
            // Fades to white at two-thirds of the transition alpha. With the screen fully on,
            // TransitionAlpha 255 gives 255 * 2 / 3 = 170 in integer arithmetic.
            ScreenManager.FadeBackBufferToColor(Color.White, TransitionAlpha * 2 / 3);

            ScreenManager.SpriteBatch.Begin();

            string text;

            TextContext textContext = new TextContext();
            textContext.SpriteBatch = this.ScreenManager.SpriteBatch;

            TextContext heading1Context = new TextContext();
            heading1Context.SpriteBatch = this.ScreenManager.SpriteBatch;
            heading1Context.Font = _resultFont;
            // The headline's alpha follows the screen transition, so it fades in and out with the
            // screen.
            heading1Context.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            heading1Context.Scale = RESULT_FONT_SCALE;

			Player player;
			// With a single active player, or both players on one team, the headline speaks to one
			// player as "you". Player one is chosen when active, otherwise player two.
			if (LegendsGame.PlayerManager.BothPlayersActive == false || LegendsGame.PlayerManager.PlayerOne.Team == LegendsGame.PlayerManager.PlayerTwo.Team)
			{
				if (LegendsGame.PlayerManager.PlayerOne.Active)
				{
					player = LegendsGame.PlayerManager.PlayerOne;
				}
				else
				{
					player = LegendsGame.PlayerManager.PlayerTwo;
				}

				if (player.Team == _winnerTeam)
				{
					text = String.Format("You won!\r\nThe {0} were victorious!", _winnerTeam);
				}
				else
				{
					// On a loss the message names the player's own team, not the winning one.
					text = String.Format("You failed!\r\nThe {0} were defeated.", player.Team);
				}

                LayoutManager.DrawText(heading1Context, 0.0f, _resultRect, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);
			}
			else
			{
				string winningPlayerName;
				// In a versus match, player one is named if their team won. In every other case
				// player two is named.
				if (LegendsGame.PlayerManager.PlayerOne.Team == _winnerTeam)
				{
					winningPlayerName = LegendsGame.PlayerManager.PlayerOne.Name;
				}
				else
				{
					winningPlayerName = LegendsGame.PlayerManager.PlayerTwo.Name;
				}

                text = String.Format("Victory to {0}\r\n& the {1}!", winningPlayerName, _winnerTeam);

                LayoutManager.DrawText(heading1Context, 0.0f, _resultRect, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);
			}		

            textContext.Font = _scoreFont;
            textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            textContext.Scale = SCORE_FONT_SCALE;
            // Always winner's score first, then loser's, whichever player is on each side.
            text = String.Format("{0}     :     {1}", _winnerStats.Score, _loserStats.Score);

            LayoutManager.DrawText(textContext, 0.0f, _scoreRect, PointAlignment.TopCenter, PointAlignment.TopCenter, text);

            // Stats

            if (LegendsGame.PlayerManager.BothPlayersActive)
            {
                // Player one is drawn right-aligned in the left column and player two left-aligned
                // in the right column. Each highlight flag is true only when that pilot is
                // strictly better: higher score, kills and accuracy, or lower deaths and team
                // damage. Tied values light neither side, so 5 kills against 5 kills shows no
                // sparkle.
                DrawPlayerStats(gameTime, LegendsGame.PlayerManager[ParticipantIndex.One].Name, _player1Stats, textContext, _player1StatsRect, true, _player1Stats.Score > _player2Stats.Score, _player1Stats.Kills > _player2Stats.Kills, _player1Stats.Deaths < _player2Stats.Deaths, _player1Stats.Accuracy > _player2Stats.Accuracy, _player1Stats.TeamDamage < _player2Stats.TeamDamage);
                DrawPlayerStats(gameTime, LegendsGame.PlayerManager[ParticipantIndex.Two].Name, _player2Stats, textContext, _player2StatsRect, false, _player2Stats.Score > _player1Stats.Score, _player2Stats.Kills > _player1Stats.Kills, _player2Stats.Deaths < _player1Stats.Deaths, _player2Stats.Accuracy > _player1Stats.Accuracy, _player2Stats.TeamDamage < _player1Stats.TeamDamage);
            }
            else
            {
                Rectangle rect = _player1StatsRect;

                // The lone column moves right by half its own X, in integer pixels. A column at X
                // = 200 moves to 300, and one at X = 101 moves by 50 to 151.
                rect.Offset(rect.X / 2, 0);

                if (LegendsGame.PlayerManager.PlayerOneActive)
                {
                    // A lone pilot goes through the short overload, so no highlight sparkles are
                    // drawn. It is right-aligned whichever player is active.
                    DrawPlayerStats(gameTime, LegendsGame.PlayerManager[ParticipantIndex.One].Name, _player1Stats, textContext, rect, true);
                }
                else
                {
                    DrawPlayerStats(gameTime, LegendsGame.PlayerManager[ParticipantIndex.Two].Name, _player2Stats, textContext, rect, true);
                }
            }

            // Buttons

            if (TimeToHandleInput <= TimeSpan.Zero)
            {
                // Counts the fade down over ControlsTextFadeInSeconds. It starts only after the
                // input delay has passed.
                _controlsTransitionPosition -= (float)(gameTime.ElapsedGameTime.TotalSeconds / Constants.ControlsTextFadeInSeconds);

                // Once the countdown passes 0, it is clamped back to 0 so ControlsAlpha holds the
                // prompts fully visible instead of the value drifting further below zero.
                if (_controlsTransitionPosition <= 0.0f || _controlsTransitionPosition >= 1.0f)
                {
                    _controlsTransitionPosition = MathHelper.Clamp(_controlsTransitionPosition, 0.0f, 1.0f);
                }

                TextContext buttonsContext = new TextContext();
                buttonsContext.SpriteBatch = textContext.SpriteBatch;
                buttonsContext.Font = _buttonsFont;
                // Prompt glyphs and text both use ControlsAlpha, so they appear together only
                // after the screen transition and the prompt fade have both run.
                buttonsContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, ControlsAlpha);
                buttonsContext.Scale = Constants.ButtonsFontScale;

                textContext.Font = _controlsFont;
                textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, ControlsAlpha);
                textContext.Scale = Constants.ControlsFontScale;

                // Passes the prompt's format string and a single character, along with both
                // contexts. The gamepad-connected flag is read from the default player's controls
                // on every frame.
                LayoutManager.DrawControlsText(textContext, buttonsContext, _controls1Rect, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} to Play again", "'");

                // Font, colour and scale are set again to the same values before the second
                // prompt, so it is drawn with exactly the settings of the first.
                textContext.Font = _controlsFont;
                textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, ControlsAlpha);
                textContext.Scale = Constants.ControlsFontScale;

                LayoutManager.DrawControlsText(textContext, buttonsContext, _controls2Rect, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} back to the menu", ")");
            }

			this.ScreenManager.SpriteBatch.End();

			// Called after SpriteBatch.End, so any drawing done by the base class runs outside
			// this screen's batch.
			base.Draw(gameTime);
		}

		#region Helpers

        /// <summary>
        /// Short form with every highlight flag false, used when only one pilot's stats are shown.
        /// </summary>
        private void DrawPlayerStats(GameTime gameTime, string playerName, IStats playerStats, TextContext textContext, Rectangle region, bool rightAlign)
        {
            DrawPlayerStats(gameTime, playerName, playerStats, textContext, region, rightAlign, false, false, false, false, false);
        }

        /// <summary>
        /// Draws the pilot's name centred on the region's top-centre point, then seven rows stacked
        /// downwards. Each row is positioned at a region corner plus playerStatsPos, which adds up
        /// the measured row heights. rightAlign anchors rows at the top-right corner with the label
        /// before the value and the sparkle on the left. Otherwise rows are anchored top-left, with
        /// the value first and the sparkle on the right.
        /// </summary>
        private void DrawPlayerStats(GameTime gameTime, string playerName, IStats playerStats, TextContext textContext, Rectangle region, bool rightAlign, bool isTopPilot, bool isTopKills, bool isBestDeaths, bool isBestAccuracy, bool isBestTeamDamage)
        {
            Vector2 playerStatsPos;
            Vector2 pos;
            Vector2 size;
            string text;
            
            // Stat rows are dark slate grey, with alpha following the screen transition.
            Color statsColor = new Color(Color.DarkSlateGray.R, Color.DarkSlateGray.G, Color.DarkSlateGray.B, TransitionAlpha);

            {
                // Sparkle effect

                float p = 0.1f;

                // The angle swings between -π/8 and +π/8 radians, about ±22.5 degrees, at 8
                // radians per second, so one full wobble takes 2π / 8 ≈ 0.785 s.
                float scoreSparkleAngle = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 8.0) * MathHelper.Pi / 8.0f;

                // Each later row is shifted by p·n seconds (0.1, 0.2, 0.3, 0.4), so the sparkles
                // wobble out of step with one another.
                float killsSparkleAngle = (float)Math.Sin((gameTime.TotalGameTime.TotalSeconds + p * 1) * 8.0) * MathHelper.Pi / 8.0f;

                float deathsSparkleAngle = (float)Math.Sin((gameTime.TotalGameTime.TotalSeconds + p * 2) * 8.0) * MathHelper.Pi / 8.0f;

                float accuracySparkleAngle = (float)Math.Sin((gameTime.TotalGameTime.TotalSeconds + p * 3) * 8.0) * MathHelper.Pi / 8.0f;

                float teamDamageSparkleAngle = (float)Math.Sin((gameTime.TotalGameTime.TotalSeconds + p * 4) * 8.0) * MathHelper.Pi / 8.0f;

                float sparkleScale = Constants.ButtonsFontScale;
                Color nameColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
                float nameScale = 1.0f;

                TextContext headingContext = new TextContext();
                headingContext.SpriteBatch = this.ScreenManager.SpriteBatch;
                headingContext.Font = _nameFont;

                // Button sparkle size

                TextContext sparkleContext = new TextContext();
                sparkleContext.SpriteBatch = textContext.SpriteBatch;
                sparkleContext.Font = _buttonsFont;
                sparkleContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
                sparkleContext.Scale = sparkleScale;
                // Half of the scaled size of the "." glyph. Its X is used as the gap between a
                // row's text and its sparkle.
                Vector2 sparkleSize = sparkleContext.Font.MeasureString(".") * (sparkleContext.Scale / 2.0f);

                if (rightAlign)
                {
                    // The offset starts at zero for each call, so rows begin directly below the
                    // name.
                    playerStatsPos = Vector2.Zero;

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopCenter);
                    text = String.Format("\"{0}\"", playerName);
                    headingContext.Color = nameColor;
                    headingContext.Scale = nameScale;
                    size = LayoutManager.DrawText(headingContext, 0.0f, pos, PointAlignment.MiddleCenter, text);
                    // The name's measured height is scaled by PLAYER_STATS_SCALE, not nameScale.
                    // Both are 1.0, so the first row starts exactly one name-height down.
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    // Rows are aligned top-right at the anchor, so longer text extends leftward
                    // and all values line up on the right edge.
                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("Score    {0}", playerStats.Score);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isTopPilot)
                    {
                        text = ".";
                        // Placed to the left of the row's text and centred on its height. With
                        // pos.X 600, size.X 120 and sparkleSize.X 10, the sparkle is centred at X
                        // 470.
                        LayoutManager.DrawText(sparkleContext, scoreSparkleAngle, new Vector2(pos.X - size.X - sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("Kills    {0}", playerStats.Kills);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isTopKills)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, killsSparkleAngle, new Vector2(pos.X - size.X - sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("Deaths    {0}", playerStats.Deaths);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isBestDeaths)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, deathsSparkleAngle, new Vector2(pos.X - size.X - sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    // P1 formats a fraction as a percentage with one decimal, so 0.4567 is shown
                    // as 45.7 with the current culture's percent sign.
                    text = String.Format("Accuracy    {0:P1}", playerStats.Accuracy);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isBestAccuracy)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, accuracySparkleAngle, new Vector2(pos.X - size.X - sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("Team damage    {0}", playerStats.TeamDamage);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isBestTeamDamage)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, teamDamageSparkleAngle, new Vector2(pos.X - size.X - sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    // The bullets and rockets rows are never highlighted. Their height is still
                    // added so later rows keep the same spacing.
                    text = String.Format("Bullets fired    {0}", playerStats.BulletsFired);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopRight);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("Rockets fired    {0}", playerStats.RocketsFired);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopRight, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);
                }
                else
                {
                    // Mirror of the right-aligned branch: every row is anchored at the region's
                    // top-left corner and grows rightward.
                    playerStatsPos = Vector2.Zero;

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopCenter);
                    text = String.Format("\"{0}\"", playerName);
                    headingContext.Color = nameColor;
                    headingContext.Scale = nameScale;
                    size = LayoutManager.DrawText(headingContext, 0.0f, pos, PointAlignment.MiddleCenter, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("{0}    Score", _player2Stats.Score);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isTopPilot)
                    {
                        text = ".";
                        // The sparkle sits past the right end of the text. With pos.X 700, size.X
                        // 120 and sparkleSize.X 10, it is centred at X 830.
                        LayoutManager.DrawText(sparkleContext, scoreSparkleAngle, new Vector2(pos.X + size.X + sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("{0}    Kills", _player2Stats.Kills);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isTopKills)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, killsSparkleAngle, new Vector2(pos.X + size.X + sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("{0}    Deaths", _player2Stats.Deaths);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isBestDeaths)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, deathsSparkleAngle, new Vector2(pos.X + size.X + sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    // Accuracy again uses P1, one decimal place with the culture's percent sign,
                    // here placed before the label.
                    text = String.Format("{0:P1}    Accuracy", _player2Stats.Accuracy);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isBestAccuracy)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, accuracySparkleAngle, new Vector2(pos.X + size.X + sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("{0}    Team damage", _player2Stats.TeamDamage);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    if (isBestTeamDamage)
                    {
                        text = ".";
                        LayoutManager.DrawText(sparkleContext, teamDamageSparkleAngle, new Vector2(pos.X + size.X + sparkleSize.X, pos.Y + size.Y / 2), PointAlignment.MiddleCenter, text);
                    }

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("{0}    Bullets fired", _player2Stats.BulletsFired);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);

                    pos = LayoutManager.GetPositionInRegion(region, PointAlignment.TopLeft);
                    pos = Vector2.Add(pos, playerStatsPos);

                    textContext.Font = _statsFont;
                    textContext.Color = statsColor;
                    textContext.Scale = PLAYER_STATS_SCALE;
                    text = String.Format("{0}    Rockets fired", _player2Stats.RocketsFired);
                    size = LayoutManager.DrawText(textContext, 0.0f, pos, PointAlignment.TopLeft, text);
                    playerStatsPos.Y += (size.Y * PLAYER_STATS_SCALE);
                }
            }
        }

		#endregion		

		#endregion
	}
}
