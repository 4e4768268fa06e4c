/*
 * Shows the game mode menu over a slowly swaying sky scene and starts the chosen mode. The
 * constructor adds the five entries, resumes the main music theme and builds a scene holding only
 * a skybox. LoadContent loads the font Draw uses for the mode description. On select,
 * OnSelectEntry stores the mode, score limit and selecting player in fields and passes a callback
 * to LoadingScreen. That callback later reads those fields to build the lobby or flight school
 * screen.
 */
namespace Legends.Screens
{
    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Legends.Common;
    using Legends.Environments;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>
    /// Play the game mode selection screen.
    /// </summary>
    internal class PlayMenuScreen : MenuScreen
    {
        #region Declarations
        public SceneItem Scene;
        private Skybox _skybox;
        private float _angle;
        private GameMode _gameMode;
        private Rectangle _hintRegion;
        private SpriteFont _infoFont;
        /// <summary>
        /// Score limit passed to the lobby; every mode case in OnSelectEntry overwrites the
        /// starting 500 before any load begins.
        /// </summary>
        private int _selectedScoreLimit = 500;
        /// <summary>
        /// Player who pressed select. The loader callbacks read its Value, and OnSelectEntry only
        /// starts a load after checking that it holds one.
        /// </summary>
        private PlayerIndex? _menuSelector = null;
        #endregion

        #region Initialization
            /// <summary>
            /// Play game screen initialization.
            /// </summary>
            /// <param name="game"></param>
            public PlayMenuScreen(Game game)
            : base("Game mode")
        {
            // OnSelectEntry and Draw treat an entry's index as a GameMode value, so these entries
            // must stay in the order of those enum values; only flight school is flagged as new.
            AppendMenuEntry(Constants.GameModeNames[(int)GameMode.AirWar]);
            AppendMenuEntry(Constants.GameModeNames[(int)GameMode.Patrol]);
            AppendMenuEntry(Constants.GameModeNames[(int)GameMode.Duel]);
            AppendMenuEntry(Constants.GameModeNames[(int)GameMode.AirShow]);
            AppendMenuEntry(Constants.GameModeNames[(int)GameMode.FlightSchool], true);

            LegendsGame.MusicManager.Theme = MusicThemeCues.MainTheme;
            LegendsGame.MusicManager.Resume();

            // Create the scene.
            IEnvironment environment = new MiddaySunnyEnvironment();

            Scene = new SceneItem(game);
            Scene.Environment = environment;

            // Skybox size.
            _skybox = new Skybox(game, Scene.Environment.SkyboxType, new Vector3(0, 0, 16));
            _skybox.Radius = 15f;
            _skybox.Name = "Skybox";
            Scene.Add(_skybox);

            LayoutManager layout = new LayoutManager(LegendsGame.EntireViewport);
            Rectangle[,] _layout = layout.GetCellRectangles(
                new string[] { "*" },
                new string[] { "*", "0.1", "0.1" },
                true);

            // Cell [0,1] pairs the single "*" entry with the first "0.1" entry; Draw writes the
            // mode description there.
            _hintRegion = _layout[0, 1];
        }

        #endregion Initialization

        /// <summary>
        /// Fields are set before LoadingScreen.Load because the load callbacks take no mode
        /// arguments and read these fields instead.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            _menuSelector = GameControls.Instance.MenuSelectWho;
            // A select with no identified player does nothing, so the callbacks never read an
            // empty _menuSelector from this call.
            if (!_menuSelector.HasValue)
            {
                return;
            }
            // Score limits per mode: AirWar 1000, Patrol 750, Duel 500, AirShow and FlightSchool
            // 0. Any other index falls to the default case and loads nothing.
            switch (entryIndex)
            {
                case (int)GameMode.AirWar:
                    _gameMode = GameMode.AirWar;
                    _selectedScoreLimit = 1000;
                    LoadingScreen.Load(ScreenManager, this.LoadLobbyScreen, false);
                    break;
                case (int)GameMode.Patrol:
                    _gameMode = GameMode.Patrol;
                    _selectedScoreLimit = 750;
                    LoadingScreen.Load(ScreenManager, this.LoadLobbyScreen, false);
                    break;
                case (int)GameMode.Duel:
                    _gameMode = GameMode.Duel;
                    _selectedScoreLimit = 500;
                    LoadingScreen.Load(ScreenManager, this.LoadLobbyScreen, false);
                    break;
                case (int)GameMode.AirShow:
                    _gameMode = GameMode.AirShow;
                    _selectedScoreLimit = 0;
                    LoadingScreen.Load(ScreenManager, this.LoadLobbyScreen, false);
                    break;
                case (int)GameMode.FlightSchool:
                    _gameMode = GameMode.FlightSchool;
                    _selectedScoreLimit = 0;
                    // Flight school skips the lobby, so both participants' aircraft are fixed here
                    // before loading.
                    LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle = PlayerVehicle.BF109;
                    LegendsGame.PlayerManager[ParticipantIndex.Two].Vehicle = PlayerVehicle.Spitfire;
                    LoadingScreen.Load(ScreenManager, this.LoadFlightSchoolScreen, true, 0.0f, MenuEnvironment.Sunny);
                    break;
                default:
                    break;
            }
        }

        protected override void OnCancel()
        {
            ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game));
            this.ExitScreen();
        }

        private void LoadLobbyScreen(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new LobbyScreen(ScreenManager.Game, _gameMode, _selectedScoreLimit, false, _menuSelector.Value));
        }

        private void LoadFlightSchoolScreen(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new PlayFlightSchoolScreen(
                ScreenManager.Game,
                MenuEnvironment.Sunny,
                2,
                GameSpeed.Speedy,
                _menuSelector.Value));
        }

        /// <summary>
        /// The sway phase grows by 0.3926991 (π/8) radians per second, so one full cycle takes 16
        /// seconds; at 60 frames per second each frame adds about 0.0065.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Just for demo mode environment and skybox.
            _angle += 0.3926991f *
                (float)gameTime.ElapsedGameTime.TotalSeconds;
            _angle %= MathHelper.TwoPi;

            // Yaw swings 0.12 radians either side of its base and pitch 0.12 either side of zero,
            // a quarter cycle apart; at _angle 0, yaw is at its base and pitch is 0.12.
            float yaw = 1.0367256f + (float)Math.Sin(-_angle) * 0.12f;
            float pitch = (float)Math.Cos(_angle) * 0.12f;

            // Centring the skybox on the render camera keeps it fixed relative to the view; the
            // world matrix is then rebuilt from the new position and rotation.
            _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
            _skybox.Rotation.Y = yaw;
            _skybox.Rotation.X = pitch;
            _skybox.CalcWorldMatrix();

            // The scene renders first so the description and the base menu draw over it.
            Scene.Render();

            // For game mode descriptions.
            ScreenManager.SpriteBatch.Begin();

            string description;
            // AirWar and any unmatched index use the default text.
            switch ((GameMode)this.SelectedEntry)
            {
                case GameMode.Patrol:
                    description = "You and your wingman get ambushed on routine patrol.";
                    break;

                case GameMode.Duel:
                    description = "Head to head with a rival Ace.";
                    break;

                case GameMode.AirShow:
                    description = "Get creative. Bullets are replaced with smoke trails.";
                    break;

                case GameMode.FlightSchool:
                    description = "Learn to fly. You really should.";
                    break;

                default:
                    description = "It's all out war. The whole squadron is engaged.";
                    break;
            }

            TextContext textContext = new TextContext();
            textContext.Font = _infoFont;
            textContext.Scale = 1.25f;
            textContext.Color = new Color(Color.DarkSlateGray.R, Color.DarkSlateGray.G,
                Color.DarkSlateGray.B, TransitionAlpha);
            textContext.SpriteBatch = ScreenManager.SpriteBatch;
            LayoutManager.DrawText(textContext, 0f, _hintRegion, PointAlignment.TopCenter, PointAlignment.TopCenter, description);

            ScreenManager.SpriteBatch.End();

            // base.Draw begins its own SpriteBatch pass, so it runs only after this one has ended.
            base.Draw(gameTime);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Draw uses _infoFont for the description, so it must be loaded before the first Draw.
            _infoFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/NormalFont");
        }
    }
}
