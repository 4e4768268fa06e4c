#region Using Statements
using System;
using Legends.Common;
using Legends.GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Legends.Screens
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        private const float BUTTONS_FONT_SCALE = .5f;

        #region Events

        Texture2D gradientTexture;
        SpriteFont _hintTextFont;
        SpriteFont _buttonsFont;
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;
      
        string message;
        #endregion
        Microsoft.Xna.Framework.Rectangle _messageRect, _footerLeftRegion, _footerRightRegion,
        _footerRegion;

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen()
            : this(null)
        {
        
        }

        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }

        bool _showCancelButton = true;
        /// <summary>
        /// Every constructor ends here; the message may be null or empty, in which case Draw skips
        /// the message text and shows only the buttons.
        /// </summary>
        public MessageBoxScreen(string message, bool showCancelButton)
        {
            this.message = message;
            _showCancelButton = showCancelButton;

            IsPopup = true;

            // Splits the whole viewport into a centred column 0.75 wide and two 0.25 rows; the
            // middle cell of the first row holds the message and the one below it holds the
            // buttons.
            var cellRects =
            LegendsGame.LayoutManager.GetCellRectangles(
            new string[] { "*", "0.75", "*" },
            new string[] { "*", "0.25", "0.25", "*" },
            true);

            _messageRect = cellRects[1, 1];

            var footerRect = cellRects[1, 2];

            // Splits the footer into left and right thirds around a 0.15 gap, so OK and Back sit
            // apart.
            cellRects =
            LegendsGame.LayoutManager.GetCellRectangles(
            new string[] { "*", "0.15", "*" },
            new string[] { "*" },
            footerRect);

            _footerLeftRegion = cellRects[0, 0];
            _footerRightRegion = cellRects[2, 0];
            // When only one button shows, it is centred across the span of both side regions
            // rather than in either of them.
            _footerRegion = Rectangle.Union
            (_footerLeftRegion, _footerRightRegion);


         



            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);


        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            gradientTexture = ScreenManager.Content.Load<Texture2D>("Content/Textures/gradient");
            _hintTextFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/Heading2");
            _buttonsFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/xboxControllerSpriteFont");
        }


        #endregion

        #region Handle Input

        public override void HandleInput(GameControls input)
        { 

            // With no cancel button, cancel also accepts, so a single-choice box can always be
            // closed with either button.
            if (input.MenuSelect || 
                // OR
                (false == _showCancelButton
                && input.MenuCancel)) // aka single choice selection dialog
            {
                // Raise the accepted event, then exit the message box.
                PlayMenuClick();
                // Accepted is raised before ExitScreen, so handlers run while the box is still on
                // the screen stack.
                if (Accepted != null)
                {
                    Accepted(this, EventArgs.Empty);
                }
                ExitScreen();
            }
            else if (_showCancelButton && input.MenuCancel)
            {
                // Raise the cancelled event, then exit the message box.
                PlayMenuClick();
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draw the message box screen. This darkens down the gameplay screen
        /// that is underneath us, and then draws the message box itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {


            // Reset viewport to entire form. 
            ScreenManager.GraphicsDevice.Viewport = LegendsGame.EntireViewport;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToColor(Color.White, TransitionAlpha * 2 / 3);

            // Draw hint tip
            ScreenManager.SpriteBatch.Begin();

            // Covers the whole viewport so the gradient tints everything drawn beneath the popup.
            Rectangle gradientRect = new Rectangle
                (LegendsGame.EntireViewport.X,
                LegendsGame.EntireViewport.Y,
                LegendsGame.EntireViewport.Width,
                LegendsGame.EntireViewport.Height);

            // Alpha 192 of 255 leaves the underlying screens partly visible through the gradient.
            var gradientColor = new Color(255, 255, 255, 192);


            ScreenManager.SpriteBatch.Draw(
                gradientTexture, gradientRect, gradientColor);

            if (!String.IsNullOrEmpty(message))
            {
            
                var textContext = new TextContext();
                textContext.SpriteBatch = ScreenManager.SpriteBatch;
                textContext.Font = ScreenManager.Font;
                // Text alpha follows TransitionAlpha so the text fades in and out with the 0.2
                // second transition.
                textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                TransitionAlpha);
                textContext.Scale = 1f;

      
                LayoutManager.DrawText(textContext,
                0f, _messageRect, PointAlignment.BottomCenter, PointAlignment.BottomCenter,
                message);   
           
            }

            var defaultTextContext = new TextContext();
            defaultTextContext.SpriteBatch = ScreenManager.SpriteBatch;
            defaultTextContext.Font = _hintTextFont;
            defaultTextContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                TransitionAlpha);
            defaultTextContext.Scale = 1f;


            var buttonsTextContext = new TextContext();
            buttonsTextContext.SpriteBatch = ScreenManager.SpriteBatch;
            buttonsTextContext.Font = _buttonsFont;
            buttonsTextContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                TransitionAlpha);
            // The controller glyph font is drawn at half size next to the hint text.
            buttonsTextContext.Scale = BUTTONS_FONT_SCALE;


            // The cancel button is drawn only when cancel input is handled as a separate choice.
            if (_showCancelButton)
            {
                LayoutManager.DrawControlsText(defaultTextContext, buttonsTextContext,
                _footerLeftRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} OK", "'");

                   LayoutManager.DrawControlsText(defaultTextContext, buttonsTextContext,
                _footerRightRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} Back", ")");
            }
            else
            {
                LayoutManager.DrawControlsText(defaultTextContext, buttonsTextContext,
               _footerRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
               LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected, "{0} OK", "'");
            }

           ScreenManager.SpriteBatch.End();
          

        }


        #endregion
    }
}
