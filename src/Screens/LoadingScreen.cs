/*
 * A transition screen that sits between two screens. Load tells every current screen to exit,
 * builds this screen with an environment and skybox, and adds it to the manager. Draw sets
 * otherScreensAreGone once this screen is active and alone. Update then marks loading complete,
 * and when the countdown set by MinimumDurationSeconds reaches zero it removes itself and calls
 * loadNextScreen. While it waits it cycles hints and shows a countdown. Only when loadingIsSlow is
 * set does it also sway the skybox and draw prompts. Input can end the countdown after loading
 * completes, or restart it with a new hint.
 */
using System;
using Microsoft.Xna.Framework;
using Legends.GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Legends.Common;
using Legends.Environments;
using Legends.Messages;
using Color = Microsoft.Xna.Framework.Graphics.Color;
namespace Legends.Screens
{
    internal class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Set by the MinimumDurationSeconds setter, lowered in Update and clamped at 0.
        /// </summary>
        private float _timeRemaining; // seconds

        /// <summary>
        /// Radians, advanced in Draw only when loadingIsSlow is set and wrapped below 2π.
        /// </summary>
        private float _angle;

        public SceneItem Scene;
        Skybox _skybox;

        private Rectangle _hintsRegion, _loadingRegion;
        private Rectangle _footerLeftRegion, _footerCenterRegion;  
        IEnvironment _environment;

        // If we loading takes a long time, show an indicator.
        bool loadingIsSlow;

        /// <summary>
        /// Called from Update right after this screen removes itself from the manager.
        /// </summary>
        EventHandler<EventArgs> loadNextScreen;

        // Tracks whether the other screens have been removed off the screen queue.
        bool otherScreensAreGone;

        // Tracks whether the setup screen transition has been completed.
        private bool _loadingComplete;

        /// <summary>
        /// Combines the two positions as 1 - (1 - a)(1 - b). For example, TransitionPosition 0 with
        /// _controlsTransitionPosition 0.5 gives 1 - 1 × 0.5 = 0.5. If either position is 1, the
        /// result is 1.
        /// </summary>
        private byte ControlsAlpha
        {
            get
            {
                return PositionToAlpha
                (1f - (1f - TransitionPosition) * (1f - _controlsTransitionPosition));
            }
        }

        private float _minimumDurationSeconds;
        /// <summary>
        /// The setter also resets _timeRemaining, so assigning it restarts the countdown. Load
        /// assigns it after construction for this reason.
        /// </summary>
        public float MinimumDurationSeconds
        {
            get { return _minimumDurationSeconds; }
            set
            {
                _minimumDurationSeconds = value;
                _timeRemaining = value;
            }
        }

        public IEnvironment Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        MessageSystem _hintMessages;
        string _countdownSecondsText = string.Empty;

        /// <summary>
        /// Starts at 1 and is lowered toward 0 in Draw, but only after loading is complete.
        /// </summary>
        private float _controlsTransitionPosition = 1f;

        /// <summary>
        /// Dusk maps to DuskOrangeEnvironment and Morning to HeavyEnvironment. Any other value,
        /// such as the Sunny passed by the short Load overload, gives MiddaySunnyEnvironment.
        /// </summary>
        private LoadingScreen(MenuEnvironment menuEnvironment)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            _hintMessages = new MessageSystem(LegendsGame.ScreenManager.Game);
            _hintMessages.Viewport = LegendsGame.EntireViewport;

            switch (menuEnvironment)
            {
                case MenuEnvironment.Dusk:
                    _environment = new DuskOrangeEnvironment();
                    break;
                case MenuEnvironment.Morning:
                    _environment = new HeavyEnvironment();
                    break;
                default:
                    _environment = new MiddaySunnyEnvironment();
                    break;
            }

         
            Scene = new SceneItem(LegendsGame.ScreenManager.Game);
            Scene.Environment = _environment;
            // The skybox starts at (0, 0, 16). Draw moves it to the render camera each frame.
            _skybox = new Skybox(LegendsGame.ScreenManager.Game, Scene.Environment.SkyboxType, Vector3.Zero + new Vector3(0, 0, 16));
            _skybox.Radius = 15f;
            _skybox.Name = "Skybox";
            Scene.Add(_skybox);

            var layoutManager = new LayoutManager(LegendsGame.EntireViewport);

            // One column and two rows ("*" and "0.1"). Cell [0,0] holds the hints, and cell [0,1]
            // is the footer strip that is split below.
            var cellRects = layoutManager.GetCellRectangles(
            new string[] { "*" },
            new string[] { "*", "0.1" },
            true);
            _hintsRegion = cellRects[0, 0];

            // The footer strip is divided into three "*" columns, which become left, center and
            // right (loading text) regions.
            cellRects =
            layoutManager.GetCellRectangles(
            new string[] { "*", "*", "*" },
            new string[] { "*" },
            cellRects[0, 1]);

            _footerLeftRegion = cellRects[0, 0];
            _footerCenterRegion = cellRects[1, 0];
            _loadingRegion = cellRects[2, 0];
         

        }




        public override void LoadContent()
        {
            base.LoadContent();
            // The hint system loads its content here, before Update and Draw start queuing and
            // drawing hints.
            _hintMessages.DoLoadContent();
        }


        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        public static void Load(ScreenManager screenManager, EventHandler<EventArgs> loadNextScreen,
     bool loadingIsSlow)
        {
            // Uses a zero minimum duration, so the countdown is already at 0 and the screen leaves
            // as soon as the other screens are gone.
            Load(screenManager, loadNextScreen, loadingIsSlow, 0f, MenuEnvironment.Sunny);
        }


        public static void Load(ScreenManager screenManager,
            EventHandler<EventArgs> loadNextScreen,
            bool loadingIsSlow, float minimumDurationSeconds,
            MenuEnvironment menuEnvironment)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();


            // Create and activate the screen.
            LoadingScreen loadingScreen = new LoadingScreen(menuEnvironment);
            loadingScreen.loadingIsSlow = loadingIsSlow;
            loadingScreen.loadNextScreen = loadNextScreen;
            // Assigned through the property so that _timeRemaining is set as well.
            loadingScreen.MinimumDurationSeconds = minimumDurationSeconds;
            screenManager.AddScreen(loadingScreen);

        }





        #region Update and Draw



        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
            bool coveredByOtherScreen)
        {
           
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            _hintMessages.Update(gameTime);

            _timeRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            
       
            // Once time runs out, the count stays at 0 and the countdown text is cleared, so "Get
            // ready..." shows no number.
            if (_timeRemaining <= 0)
            {
                _timeRemaining = 0;
                _countdownSecondsText = string.Empty;
            }
            else
            {
                // totalSeconds is what Truncate returns, and subSeconds is the remainder.
                float totalSeconds = MathHelperExtended.Truncate(_timeRemaining);
                float subSeconds = _timeRemaining - totalSeconds;

                // While the text is empty, it is filled only when subSeconds is below 0.1 or above
                // 0.9, close to a whole-number boundary. After that it is updated every frame.
                if (string.IsNullOrEmpty(_countdownSecondsText))
                {
                    if (subSeconds < 0.1f || subSeconds > 0.9f)
                    {
                        _countdownSecondsText = string.Format("{0}", totalSeconds);
                    }
                }
                else
                {
                    _countdownSecondsText = string.Format("{0}", totalSeconds);
                }

                
                // New hints are queued only while the countdown is running and the hint queue is
                // empty.
                if (_hintMessages.Count == 0)
                {
                    EnqueueHintMessage();
                }
            }


            // otherScreensAreGone is set in Draw, so completion is noticed on the first Update
            // after a Draw that finds this screen active and alone.
            if (otherScreensAreGone)
            {
                _loadingComplete = true;
            }
            if (_loadingComplete & _timeRemaining <= 0)
            {
                // The screen is removed before the callback, so it is already out of the manager
                // when loadNextScreen runs.
                ScreenManager.RemoveScreen(this);

                loadNextScreen(this, EventArgs.Empty);
            }
        }

        private void EnqueueHintMessage()
        {

            _hintMessages.EnqueueMessage(LegendsGame.HintSystem.DequeueNextHint(_hintMessages), true);

        }

        /// <summary>
        /// MenuSelect ends the countdown only after loading is complete. MenuAltSelect restarts the
        /// countdown at the full minimum and queues a hint, and it works even before loading is
        /// complete.
        /// </summary>
        public override void HandleInput(GameControls input)
        {
            base.HandleInput(input);

            if (_loadingComplete && input.MenuSelect)
            {
                _timeRemaining = 0f;
          
            }
            else if (input.MenuAltSelect)
            {  
                _timeRemaining = _minimumDurationSeconds;
                EnqueueHintMessage();
            
            }          
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This check runs on every Draw, whether or not loadingIsSlow is set. The rest of the
            // drawing happens only when it is set.
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }


            if (loadingIsSlow)
            {
                // Advances π/8 radians per second, so one full turn of _angle takes 16 seconds.
                _angle += MathHelper.PiOver4 / 2f * (float)gameTime.ElapsedGameTime.TotalSeconds;

                _angle %= MathHelper.TwoPi;

                float shakeRadius = 0.12f;

                // Sin and cos of the same angle, each scaled by 0.12, make the rotation trace a
                // small circle: Y sways ±0.12 around 1.0367256 and X sways ±0.12 around 0.
                float offsetX = 1.0367256f + (float)Math.Sin(-_angle) * shakeRadius;
               
                float offsetY = (float)Math.Cos(_angle) * shakeRadius;

                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;

                _skybox.Rotation.Y = offsetX;
                _skybox.Rotation.X = offsetY;
                // The world matrix is recomputed after the position and rotation change and before
                // the scene renders.
                _skybox.CalcWorldMatrix();
                Scene.Render();

                string message;

                if (_loadingComplete)
                {
                    message = string.Format("Get ready... {0}", _countdownSecondsText);
                }
                else
                {
                    message = "Loading...";
                }

               

                // All sprite text below is drawn between this Begin and the End further down. The
                // hint messages are drawn after End.
                ScreenManager.SpriteBatch.Begin();

               
                var buttonsTextContext = new TextContext()
                {
                    SpriteBatch = ScreenManager.SpriteBatch,
                    Font = ScreenManager.ButtonFont,
                    Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                TransitionAlpha), 
                Scale = Constants.ButtonsFontScale
                };

                var controlsTextContext = new TextContext()
                {
                    SpriteBatch = ScreenManager.SpriteBatch,
                    Font = ScreenManager.HintFont,
                    Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                TransitionAlpha),               
                Scale = Constants.ControlsFontScale 
                };

                LayoutManager.DrawControlsText(controlsTextContext, buttonsTextContext,
                _footerLeftRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} Next hint", "&");
              
                // The position falls by elapsed / ControlsTextFadeInSeconds each frame, so it goes
                // from 1 to 0 over that many seconds. The clamp keeps it inside [0, 1].
                if (_loadingComplete)
                {
                    // The prompt fades in over ControlsTextFadeInSeconds.
                    _controlsTransitionPosition -=
                    (float)(gameTime.ElapsedGameTime.TotalSeconds / Constants.ControlsTextFadeInSeconds);

                    if (_controlsTransitionPosition <= 0
                        || _controlsTransitionPosition >= 1)
                    {
                        _controlsTransitionPosition =
                      MathHelper.Clamp(_controlsTransitionPosition, 0f, 1f);
                    }

                    // The same two text contexts are reused with ControlsAlpha, so only the "Play
                    // NOW!" prompt fades in. The "Next hint" prompt has already been drawn at
                    // TransitionAlpha.
                    buttonsTextContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                ControlsAlpha);

                    controlsTextContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                ControlsAlpha);

                    LayoutManager.DrawControlsText(controlsTextContext, buttonsTextContext,
                _footerCenterRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected,
                "{0} Play NOW!", "'");
                }
                      
                // Shows "Loading..." or "Get ready..." with the countdown, right-aligned in the
                // right footer region.
                LayoutManager.DrawText(
                    new TextContext()
                    {
                        SpriteBatch = ScreenManager.SpriteBatch,
                        Font = ScreenManager.Font,
                        Color = new Color(Color.White.R, Color.White.G, Color.White.B, 
                       TransitionAlpha), Scale = 1f
                    },
                    0f, _loadingRegion, PointAlignment.MiddleRight, PointAlignment.MiddleRight,
                       message);

                    
               

                ScreenManager.SpriteBatch.End();


                _hintMessages.Draw(gameTime);

            }
        }


        #endregion
    }
}
