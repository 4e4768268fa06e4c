/*
 * Shows the demo's upsell screen: a cross-fading slideshow behind tinted header and footer bands,
 * two message systems that loop lists of extra features, and footer prompts to quit, unlock or
 * keep playing. The constructor lays out the regions and queues the first messages. LoadContent
 * must run before Update or Draw, because both index the slide array it creates. Update advances
 * the cross-fade, refills the message queues once both are empty, and cancels the screen when the
 * game becomes full. HandleInput raises Accepted or Cancelled and exits, or passes a buy press to
 * PlayerManager.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Legends.Common;
using Legends.GameStateManagement;
using Legends.Messages;
using System.Linq;

namespace Legends.Screens
{
    /// <summary>
    /// The buy screen the when the player plays the demo version.
    /// </summary>
    public class BuyScreen : GameScreen
    {
        /// <summary>
        /// Display time of each name message. Heading messages last repetitions times this, which
        /// keeps them in step with their names.
        /// </summary>
        const float CreditNameDuration = 7f;
        const float MESSAGE_HEADING_SCALE = 0.85f;
        const float MESSAGE_INFO_SCALE = 0.75f;

        /// <summary>
        /// Event fires when the screen is accepted
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        /// <summary>
        /// Event fires when the screen is cancelled
        /// </summary>
        public event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// A single gradient texture is tinted to draw both the header band and the footer band.
        /// </summary>
        Texture2D gradientTexture;
        SpriteFont _hintTextFont;
        const float BUTTONS_FONT_SCALE = .5f;
        SpriteFont _buttonsFont;
        SpriteFont _headingFont;

        const float HEADING_FONT_SCALE = 1f;

        SceneItem _scene;

        Rectangle _messageRect;
        Rectangle _headerRegion;
        Rectangle _footerRegion;
        Rectangle _footerLeftRegion;
        Rectangle _footerCenterRegion;
        Rectangle _footerRightRegion;
        MessageSystem _creditHeadingSystem;
        MessageSystem _creditNameSystem;
        /// <summary>
        /// _slideIndex is the slide fading in. _lastSlideTexture is the opaque slide beneath it.
        /// _slidePosition runs from 0 to 1 over SLIDE_DURATION_SECONDS.
        /// </summary>
        Texture2D _lastSlideTexture;
        Texture2D[] _slideTextures;
        const float SLIDE_DURATION_SECONDS = 2f;


        int _slideIndex = 0;
        float _slidePosition = 0f;

        /// <summary>
        /// Constructor / Initializer
        /// </summary>
        public BuyScreen(Game game)
        {
            IsPopup = false;

            // As the one-column grid below shows, cells are indexed [column, row]. So cells[1, 0]
            // is the top middle cell and cells[x, 2] is the footer row.
            Rectangle[,] cells = LegendsGame.LayoutManager.GetCellRectangles(new string[] { "*", "0.15", "*" }, new string[] { "0.15", "*", "0.1" }, true);

            _headerRegion = cells[1, 0];
            // The header is widened to the full viewport width.
            _headerRegion.X = LegendsGame.LayoutManager.EntireViewport.X;
            _headerRegion.Width = LegendsGame.LayoutManager.EntireViewport.Width;
            // Height grows by the cell's Y before Y moves to the viewport top, so the band keeps
            // the cell's bottom edge. With a cell at Y 40, height 60 and the viewport at 0, it
            // becomes Y 0, height 100.
            _headerRegion.Height = _headerRegion.Height + _headerRegion.Y;
            _headerRegion.Y = LegendsGame.LayoutManager.EntireViewport.Y;

            _messageRect = cells[1, 0];

            _footerLeftRegion = cells[0, 2];
            _footerCenterRegion = cells[1, 2];
            _footerRightRegion = cells[2, 2];

            // footer spanning all
            cells = LegendsGame.LayoutManager.GetCellRectangles(new string[] { "*" }, new string[] { "0.15", "*", "0.1" }, false);
            // The footer band is the union of the left and right footer cells plus the footer row
            // of a one-column grid, so it spans both layouts.
            _footerRegion = Rectangle.Union(_footerLeftRegion, _footerRightRegion);
            _footerRegion = Rectangle.Union(_footerRegion, cells[0, 2]);

            // Create our menu entries.
            //
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            _creditHeadingSystem = new MessageSystem(game);
            // Headings play across the entire viewport, while names play in the bottom viewport.
            _creditHeadingSystem.Viewport = LegendsGame.EntireViewport;

            _creditNameSystem = new MessageSystem(game);
            _creditNameSystem.Viewport = LegendsGame.BottomViewport;

            _slideIndex = 0;
            _slidePosition = 0;

            // load the messages
            LoadCreditMessages();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            gradientTexture = ScreenManager.Content.Load<Texture2D>("Content/Textures/gradient");

            // load slideshow
            _slideTextures = new Texture2D[] {
        ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide01")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide02")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide07")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide08")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide11")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide13")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide04")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide05")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide06")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide09")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide10")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide14")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide15")
        ,ScreenManager.Content.Load<Texture2D>("Content/Textures/buySlide16")
        };
        // The first slide starts as the background, so the first cross-fade blends slide 0 over
        // itself.
        _lastSlideTexture = _slideTextures[0];

            _hintTextFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/Heading2");
            _buttonsFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/xboxControllerSpriteFont");
            _headingFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/Title1");

            _creditHeadingSystem.DoLoadContent();
            _creditNameSystem.DoLoadContent();
        }

        /// <summary>
        /// Queues one heading with its name block, then a second pair. Each heading lasts 1 × 7
        /// seconds, the same as its block. Update calls this again whenever both queues drain, so
        /// the lists loop.
        /// </summary>
        private void LoadCreditMessages()
        {
            int repetitions;
            bool nameAlt = false;


            repetitions = 1;
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, MessageAnimationStyle.Countdown,
                (repetitions) * CreditNameDuration, "+ more flyable aircraft...", MESSAGE_HEADING_SCALE, null, true));
            AddNameCredit(@"] ""Hawker Tempest""
] ""Focke-Wulf FW-190 D9""", CreditNameDuration, ref nameAlt);

            repetitions = 1;
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, MessageAnimationStyle.Countdown,
                (repetitions) * CreditNameDuration, "+ more choices...", MESSAGE_HEADING_SCALE, null, true));
            AddNameCredit(@"] selectable environments: Morning, Day & Dusk
] selectable time limits
] selectable score limits", CreditNameDuration, ref nameAlt);
        }

        /// <summary>
        /// Add a new credit message with the given text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="nameAlt"></param>
        void AddNameCredit(string text, ref bool nameAlt)
        {
            // This overload uses the default CreditNameDuration.
            AddNameCredit(text, CreditNameDuration, ref nameAlt);
        }

        /// <summary>
        /// Add a new credit message with the given text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="nameAlt"></param>
        void AddNameCredit(string text, float duration, ref bool nameAlt)
        {
            // The message is queued on the name system at the info scale. nameAlt flips on every
            // call, so a shared flag alternates across successive names.
            _creditNameSystem.EnqueueMessage(new GenericTextMessage(_creditNameSystem, MessageAnimationStyle.Countdown,
                duration, text, MESSAGE_INFO_SCALE));
            nameAlt = !nameAlt;
        }

        void DoCancel()
        {
            // Subscribers hear Cancelled before the screen starts to exit.
            if (Cancelled != null)
            {
                Cancelled(this, EventArgs.Empty);
            }

            ExitScreen();
        }

        /// <summary>
        /// Capture input gestures
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(GameControls input)
        {
            // Select is tested before Cancel, and each branch returns, so a press acts once and
            // the buy check is skipped on that call.
            if (input.MenuSelect)
            {
                PlayMenuClick();

                // the user wishes to continue, so fire event
                if (Accepted != null)
                {
                    Accepted(this, EventArgs.Empty);
                }

                ExitScreen();
                return;
            }
            else if (input.MenuCancel)
            {
                PlayMenuClick();
                DoCancel();
                return;
            }

            // if not a full game, then check for buy button press
            if (LegendsGame.IsNotFullGame)
            {
                // determines which user pressed the buy button
                PlayerIndex? playerThatHitBuyGame =
                    GameControls.Instance.MenuMarketplaceSelectWho;

                // see if any player has pressed the "buy" button
                if (playerThatHitBuyGame != null)
                {
                    // The nullable player index is unwrapped after the null check above.
                    PlayerManager.HandleBuyGame((PlayerIndex)playerThatHitBuyGame,
                        (LegendsGame)ScreenManager.Game);
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Each frame adds elapsed seconds divided by 2. At 60 frames per second that is about
            // 0.0083, so a slide finishes in just over 2 seconds.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Step the slide animation
            _slidePosition += (float)gameTime.ElapsedGameTime.TotalSeconds / SLIDE_DURATION_SECONDS;

            // If slide has transitioned 100% then remove the previous slide and move ahead...
            if (_slidePosition > 1f)
            {
                // Move to next slide
                _slidePosition = 0f;
                // The slide that just finished fading in becomes the opaque background, and the
                // next one starts fading over it.
                _lastSlideTexture = _slideTextures[_slideIndex];

                // Step index to next slide
                _slideIndex++;

                // check for wrap around
                if (_slideIndex >= _slideTextures.Count())
                {
                    // With 14 slides, index 13 wraps back to 0.
                    _slideIndex = 0;
                }
            }

            // Both queues are updated before the emptiness check, so a refill happens on the frame
            // the last message ends.
            _creditHeadingSystem.Update(gameTime);
            _creditNameSystem.Update(gameTime);

            // are we coming to the end of the message
            if (_creditNameSystem.Count == 0 && _creditHeadingSystem.Count == 0)
            {
                LoadCreditMessages();
            }

            // Once the full game is unlocked, this raises Cancelled and exits. It repeats on each
            // Update that still runs while the screen transitions off.
            if (LegendsGame.IsFullGame)
                DoCancel();
        }

        public override void Draw(GameTime gameTime)
        {
            // The full viewport is restored first, because the message systems use other
            // viewports.
            ScreenManager.GraphicsDevice.Viewport = LegendsGame.EntireViewport;
            // The backdrop fades toward white at two thirds of the transition alpha.
            ScreenManager.FadeBackBufferToColor(Color.White, TransitionAlpha * 2 / 3);

            ScreenManager.SpriteBatch.Begin();

            // Slideshow...
            Rectangle viewportRectangle = new Rectangle(LegendsGame.EntireViewport.X, LegendsGame.EntireViewport.Y, LegendsGame.EntireViewport.Width, LegendsGame.EntireViewport.Height);

            // Fade position to alpha value
            float position = MathHelper.SmoothStep(1f, 0f, _slidePosition);
            // SmoothStep turns _slidePosition 0, 0.5 and 1 into 1, 0.5 and 0, easing the value
            // that PositionToAlpha turns into the incoming slide's alpha.
            byte alpha = PositionToAlpha(position);

            Rectangle destination = LayoutManager.GetTextureToFitRectangle(_lastSlideTexture, viewportRectangle);
            Color color = new Color((byte)255, (byte)255, (byte)255, (byte)255);
            // The background slide is drawn opaque first, so the translucent incoming slide drawn
            // next blends over it. Swapping the order would hide the fade.
            ScreenManager.SpriteBatch.Draw(_lastSlideTexture, destination, color);

            destination = LayoutManager.GetTextureToFitRectangle(_slideTextures[_slideIndex], viewportRectangle);
            color = new Color((byte)255, (byte)255, (byte)255, (byte)alpha);
            ScreenManager.SpriteBatch.Draw(_slideTextures[_slideIndex], destination, color);

            color = new Color((byte)64, (byte)128, (byte)64, (byte)128);
            // The bands are drawn after the slides so their half-alpha green tint lies on top.
            ScreenManager.SpriteBatch.Draw(gradientTexture, _headerRegion, color);

            color = new Color((byte)64, (byte)128, (byte)64, (byte)128);
            ScreenManager.SpriteBatch.Draw(gradientTexture, _footerRegion, color);

            TextContext headerContext = new TextContext();
            headerContext.SpriteBatch = ScreenManager.SpriteBatch;
            headerContext.Font = _headingFont;
            // Text alpha follows TransitionAlpha, so the text fades with the screen transition.
            headerContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            headerContext.Scale = 1f;


            // DRAW THE HEADING MESSAGE
            LayoutManager.DrawText(headerContext, 0f, _headerRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, "Unlock the full game?");

            TextContext bodyContext = new TextContext();
            bodyContext.SpriteBatch = ScreenManager.SpriteBatch;
            bodyContext.Font = _hintTextFont;
            bodyContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            bodyContext.Scale = 1f;

            TextContext buttonContext = new TextContext();
            buttonContext.SpriteBatch = ScreenManager.SpriteBatch;
            buttonContext.Font = _buttonsFont;
            buttonContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            buttonContext.Scale = BUTTONS_FONT_SCALE;

            // Both scales are reset for the Quit prompt, since these contexts are reused for all
            // three prompts.
            buttonContext.Scale = .5f;
            bodyContext.Scale = 1f;
            LayoutManager.DrawControlsText(bodyContext, buttonContext, _footerLeftRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} Quit", "'");

            // two steps for the buy button text...
            buttonContext.Scale = BUTTONS_FONT_SCALE + ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1) * 0.025f;
            // Sin(t × 6) + 1 ranges from 0 to 2, and times 0.025 gives 0 to 0.05. The button glyph
            // pulses between 0.5 and 0.55 and the text between 1 and 1.05, about once per 1.05
            // seconds.
            bodyContext.Scale = HEADING_FONT_SCALE + ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1) * 0.025f;

            // The position that the vertical line must meet
            Vector2 contactPoint = LayoutManager.GetPositionInRegion(_footerCenterRegion, PointAlignment.MiddleCenter);
            // The unlock prompt is anchored to the centre point of the middle footer cell rather
            // than fitted to a rectangle.
            LayoutManager.DrawControlsText(bodyContext, buttonContext, contactPoint,
                PointAlignment.MiddleCenter, LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} Unlock the full game",
                "(", "5");


            // The pulse is undone so the Keep playing prompt draws at base size.
            buttonContext.Scale = BUTTONS_FONT_SCALE;
            bodyContext.Scale = 1;
            LayoutManager.DrawControlsText(bodyContext, buttonContext, _footerRightRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} Keep playing", ")");

            // End drawing prompts
            ScreenManager.SpriteBatch.End();

            // The message systems draw after the sprite batch has ended.
            _creditHeadingSystem.Draw(gameTime);
            _creditNameSystem.Draw(gameTime);
        }
    }
}
