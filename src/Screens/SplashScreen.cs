/*
 * Shows a short sequence of full-screen slides with a fade between them, then waits for a player
 * to press select. LoadContent loads the slides through a content manager owned by the screen.
 * Once the screen has finished transitioning on, Update moves a 0-to-1 position through the
 * current slide, steps to the next slide each time it passes 1, and holds on the last. Draw layers
 * the current slide over the previous one, fading it in near the end of the slide, and adds a
 * pulsing prompt once the last slide is fully shown. HandleInput then assigns controller indices
 * to two players and moves to the main menu.
 */
#region Using Statements

using System;
using System.Linq;
using Legends.GameStateManagement;
using Legends.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

#endregion

namespace Legends.Screens
{
    class SplashScreen : GameScreen
    {
        #region Constants

        const float SLIDE_DURATION_SECONDS = 3; // how long to show a slide for
        /// <summary>
        /// Fraction of a slide's time after which the overlay fade begins; the fade spans the last
        /// 0.2 of the slide.
        /// </summary>
        const float SlideBeginFadeAtPos = 0.8F;

        #endregion

        #region Fields

        Texture2D backgroundTexture;

        Texture2D bionicTexture;

        ContentManager content;

        /// <summary>
        /// The slide drawn underneath; it starts as the first slide, so the first slide is drawn
        /// under itself until the index moves on.
        /// </summary>
        Texture2D _lastSlideTexture;
        Texture2D[] _slideTextures;
        int _slideIndex;
        /// <summary>
        /// Progress through the current slide, from 0 to 1.
        /// </summary>
        float _slidePosition;

        #endregion

        #region Initialization

        public SplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Load and Unload

        public override void LoadContent()
        {
            // The content manager is created once and reused if LoadContent runs again;
            // UnloadContent releases everything it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);

            _slideTextures = new Texture2D[]
            {
                content.Load<Texture2D>("Content/Textures/Bionic"),
                content.Load<Texture2D>("Content/Textures/Splash")
            };
            _lastSlideTexture = _slideTextures[0];
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Slides do not advance while the screen is still transitioning.
            if (TransitionPosition > 0)
                return;

            // At 3 seconds per slide, a 1/60-second frame adds about 0.0056.
            _slidePosition += (float)gameTime.ElapsedGameTime.TotalSeconds / SLIDE_DURATION_SECONDS;

            // Past the end of a slide, the current one becomes the underlay and the index moves
            // on. On the final slide the position is held at 1, which is the state the prompt and
            // the input check wait for.
            if (_slidePosition > 1)
            {
                // shown whole screen?
                if (_slideIndex < _slideTextures.Count() - 1)
                {
                    // go to next
                    _slidePosition = 0;
                    _lastSlideTexture = _slideTextures[_slideIndex];
                    _slideIndex++;
                }
                else
                {
                    // last one, clamp it
                    _slidePosition = 1;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport vp = ScreenManager.GraphicsDevice.Viewport;

            // create a destination rectangle for the background image that has the same aspect ratio
            // as the displayed image, and that takes up the entire screen
            Rectangle prevTexFullScreen = LayoutManager.GetAspectCorrectRectForTexture(_lastSlideTexture, PointAlignment.MiddleCenter, vp);
            // Both slides are fitted to the viewport and centred, each keeping its own aspect
            // ratio.
            Rectangle curTexFullScreen = LayoutManager.GetAspectCorrectRectForTexture(_slideTextures[_slideIndex], PointAlignment.MiddleCenter, vp);

            // the alpha is calculated from the transition amount (for the fade)
            Byte slideAlpha = TransitionAlpha;
            // The overlay stays invisible until the fade point.
            Byte nextSlideAlpha = 0; // this overlays the main slide to fade between the two

            // if transition not going, and slide position nearly last, fade
            if (TransitionPosition <= 0 && _slidePosition >= SlideBeginFadeAtPos)
            {
                // Lerp from 0 to 1 returns its amount unchanged, so pos maps slide positions 0.8
                // to 1 onto 0 to 1. SmoothStep then eases value from 1 down to 0; for example, a
                // slide position of 0.9 gives pos 0.5 and value 0.5.
                float pos = MathHelper.Lerp(0, 1, (_slidePosition - SlideBeginFadeAtPos) / (1 - SlideBeginFadeAtPos));
                float value = MathHelper.SmoothStep(1, 0, pos);
                // PositionToAlpha converts the eased value into the overlay's alpha.
                nextSlideAlpha = PositionToAlpha(value);
            }

            // additional bionic clone
            Vector2 pos2 = new Vector2(vp.Width / 2, vp.Height * 0.9F);
            float transitionPos = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == Legends.GameStateManagement.ScreenState.TransitionOn)
            {
                pos2.X -= transitionPos * 256;
            }
            else
            {
                pos2.X += transitionPos * 512;
            }

            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // draw texture in with aligned rect
            ScreenManager.SpriteBatch.Draw(_lastSlideTexture, prevTexFullScreen, new Color(255, 255, 255, slideAlpha));
            // In one alpha-blended batch, the previous slide is drawn with the screen's transition
            // alpha and the current slide on top with the fade alpha.
            ScreenManager.SpriteBatch.Draw(_slideTextures[_slideIndex], curTexFullScreen, new Color(255, 255, 255, nextSlideAlpha));

            // write out help text when no more slides
            if (_slideIndex == 1 && _slidePosition >= 1)
            {
                // Index 1 is the last of the two slides, so the prompt only appears once the final
                // slide is fully shown.
                Color fadeColor = Color.White;

                double seconds = gameTime.TotalGameTime.TotalSeconds;
                // Sine of six times the game seconds, plus 1, ranges from 0 to 2. This makes the
                // scale vary between 1 and 1.1, one pulse about every 1.05 seconds.
                float pulsate = (float)Math.Sin(seconds * 6) + 1;
                fadeColor = Color.White;

                float scale = 1 + pulsate * 0.05f;
                // The prompt takes the screen's transition alpha, so it fades out with the screen.
                fadeColor = new Color(fadeColor.R, fadeColor.G, fadeColor.B, TransitionAlpha);

                TextContext text = new TextContext()
                {
                    SpriteBatch = ScreenManager.SpriteBatch,
                    Font = ScreenManager.HintFont,
                    Color = fadeColor,
                    Scale = scale
                };

                // The secondary text uses the button font at half the prompt's scale.
                TextContext subText = new TextContext()
                {
                    SpriteBatch = text.SpriteBatch,
                    Font = ScreenManager.ButtonFont,
                    Color = fadeColor,
                    Scale = scale * 0.5f
                };

                LayoutManager lm = new LayoutManager(LegendsGame.EntireViewport);
                // The prompt is aligned to the bottom centre of cell rs[0, 1] of a layout built
                // over the whole viewport from the entries "*" and "*", "0.25".
                Rectangle[,] rs = lm.GetCellRectangles(new string[] { "*" }, new string[] { "*", "0.25" }, true);

                // draw instructions
                LayoutManager.DrawControlsText(text, subText,
                    rs[0, 1], PointAlignment.BottomCenter,
                    PointAlignment.BottomCenter,
                    LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected,
                    "Press {0} to continue", "'");
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Respond to player input.
        /// </summary>
        public override void HandleInput(GameControls input)
        {
            // Input is ignored until the last slide is fully shown, the same condition under which
            // the prompt is drawn.
            if (_slideIndex == 1 && _slidePosition >= 1)
            {
                PlayerIndex? pi = input.MenuSelectWho;
                // MenuSelectWho is null while nobody has pressed select.
                if (pi != null)
                {
                    // set player control index
                    LegendsGame.PlayerManager.Players[0].PlayerControlIndex = pi.Value;
                    // The pressing controller goes to the first player; the second player gets Two
                    // if that was One, otherwise One. For example, a press on Three gives Three
                    // and One.
                    if (pi.Value == PlayerIndex.One)
                            LegendsGame.PlayerManager.Players[1].PlayerControlIndex = PlayerIndex.Two;
                        else {
                            LegendsGame.PlayerManager.Players[1].PlayerControlIndex = PlayerIndex.One;
                        }

                    // skip to main menu screen
                    ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game));
                    // The main menu is added before this screen starts exiting.
                    ExitScreen();
                }
            }
        }

        #endregion
    }
}
