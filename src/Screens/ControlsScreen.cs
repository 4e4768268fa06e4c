/*
 * Shows a controls help page as a popup over the screen beneath it and closes it when cancel is
 * pressed. The constructor cuts the viewport into layout grids once. Each Draw fades the back
 * buffer toward white and draws the page texture named after the current page value inside the
 * central region. It then prints a back hint in the right footer cell.
 */
#region Using Statement

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Legends.Common;
using Legends.GameStateManagement;

#endregion

namespace Legends.Screens
{
    class ControlsScreen : GameScreen
    {

        #region Fields

        private ControlsScreenPages _page;
        private Rectangle _region, _titleRegion, _footerLeftRegion, _footerRightRegion;
        private SpriteFont _titleFont;

        #endregion

        #region Constructors

        public ControlsScreen()
        {
            this._page = ControlsScreenPages.Controls1;

            this.IsPopup = true; // THIS MAKES THE SCREEN DISPLAY BEHIND IT

            // The 0.05 margins on both axes leave the central cell [1,1] as the page area.
            var rects = LegendsGame.LayoutManager.GetCellRectangles(new[] { "0.05", "*", "0.05" }, new[] { "0.05", "*", "0.05" }, true);
            this._region = rects[1, 1];

            // The rects array is reused for a second grid that supplies the title cell and both
            // footer cells.
            rects = LegendsGame.LayoutManager.GetCellRectangles(new[] { "*", "0.15", "*" }, new[] { "0.1", "*", "0.1" }, true);
            this._titleRegion = rects[1, 0];

            this._footerLeftRegion = rects[0, 2];
            this._footerRightRegion = rects[2, 2];

        }

        #endregion

        #region Input Handling

        public override void HandleInput(Legends.Common.GameControls input)
        {
            // Exit screen.
            if (input.MenuSelect)
            {
                // A select press is consumed here, so when select and cancel arrive together the
                // screen stays open.
                return;
            }
            if (input.MenuCancel)
            {
                this.PlayMenuClick();
                this.ExitScreen();
            }
        }

        #endregion

        #region Load / Draw

        public override void LoadContent()
        {
            base.LoadContent();            
            this._titleFont = this.ScreenManager.Content.Load<SpriteFont>("Content/Fonts/Title1");
        }

        public override void Draw(GameTime gameTime)
        {
            // At a full TransitionAlpha of 255 the fade strength is 255 * 0.8 = 204 after
            // truncation to an int, so the screen below stays partly visible.
            this.ScreenManager.FadeBackBufferToColor(Color.White, (int)((float)this.TransitionAlpha * 0.8f));

            var graphicsDevice = this.ScreenManager.GraphicsDevice;

            this.ScreenManager.GraphicsDevice.Viewport = LegendsGame.EntireViewport;

            var viewport = this.ScreenManager.GraphicsDevice.Viewport;

            // These factors scale a 1024 x 768 layout to the back buffer: at 1280 x 720 they are
            // 1.25 and 0.9375, giving top 90, left 160, width 960 and height 540.
            var widthFactor = (float)this.ScreenManager.GraphicsDevice.PresentationParameters.BackBufferWidth / 1024;
            var heightFactor = (float)this.ScreenManager.GraphicsDevice.PresentationParameters.BackBufferHeight / 768;

            var imageTop = Convert.ToInt32(heightFactor * 96);
            var imageLeft = Convert.ToInt32(widthFactor * 128);
            var screenImageWidth = Convert.ToInt32(768 * widthFactor);
            var screenImageHeight = Convert.ToInt32(576 * heightFactor);

            var centerWidth = screenImageWidth / 2;

            // Immediate sorting applies device state at Begin, so the render-state changes just
            // after it affect these draws, and SaveState restores the earlier device state at End.
            this.ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = true;

            var titleRegion = new Rectangle(imageLeft, imageTop, screenImageWidth, screenImageHeight);

            // The page value's name forms the asset path, so Controls1 loads
            // Content/Textures/Controls1; the content manager caches loaded assets, so repeating
            // this every frame returns the same texture.
            var pageTexture = LegendsGame.ContentManager.Load<Texture2D>(string.Format("Content/Textures/{0}", this._page));

            var pageRect = LayoutManager.GetAspectCorrectRectForTexture(pageTexture, PointAlignment.MiddleCenter, this._region);

            this.ScreenManager.SpriteBatch.Draw(pageTexture, pageRect, Color.White);

            // The text alpha follows TransitionAlpha, so the hint fades in and out with the screen
            // while the page texture is drawn fully opaque.
            var tintColor = new Color(Color.White.R, Color.White.G, Color.White.B, this.TransitionAlpha);
            var controlTextContext = new TextContext
            {
                SpriteBatch = this.ScreenManager.SpriteBatch,
                Font = this.ScreenManager.HintFont,
                Color = tintColor,
                Scale = Constants.ControlsFontScale
            };
            var buttonTextContext = new TextContext
            {
                SpriteBatch = this.ScreenManager.SpriteBatch,
                Font = this.ScreenManager.ButtonFont,
                Color = tintColor,
                Scale = Constants.ButtonsFontScale
            };

            // The format string and its one argument go with two text contexts, one for the hint
            // font and one for the button font, along with whether the default player's gamepad is
            // connected.
            LayoutManager.DrawControlsText(controlTextContext, buttonTextContext, this._footerRightRegion,
                PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected,
                "{0} Back", ")"
            );

            this.ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
