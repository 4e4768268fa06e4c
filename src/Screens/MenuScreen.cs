namespace Legends.Screens
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Legends.GameStateManagement;
    using Legends.Common;

    /// <summary>
    /// Base class for screens that contain a menu of options.
    /// The user can move up and down to select an entry, 
    /// or cancel to back out of the screen.
    /// </summary>
    internal abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// Index into menuEntries. It is only kept in range by wrap-around in HandleInput, so
        /// removing entries can leave it pointing past the end.
        /// </summary>
        int selectedEntry = 0;
        /// <summary>
        /// Title layout region.
        /// </summary>
        private Rectangle _titleRegion;

        private Rectangle _footerLeftRegion;

        private Rectangle _footerRightRegion;
        private string _menuTitle;
        /// <summary>
        /// Menu title font.
        /// </summary>
        /// <remarks>
        /// This is the font for the title above the menu.
        /// </remarks>
        private SpriteFont _titleFont;

        public ParticipantIndex? Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string MenuTitle
        {
            get { return _menuTitle; }
            set { _menuTitle = value; }
        }

        public int SelectedEntry
        {
            get { return selectedEntry; }
        }

        /// <summary>
        /// Gets or sets the player that owns this menu.
        /// </summary>
        private ParticipantIndex? _owner = null;
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle) :
            this(menuTitle, null)
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle, ParticipantIndex? owner)
        {
            _menuTitle = menuTitle;
            _owner = owner;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            LayoutManager layout = new LayoutManager(LegendsGame.EntireViewport);
            // The column and row specs mix fixed fractions with "*". Cells are indexed [column,
            // row]: the title is the middle column of the top row, and the footer hints sit in the
            // bottom-left and bottom-right cells.
            Rectangle[,] _layout = layout.GetCellRectangles(
                new string[] { "*", "0.15", "*" },
                new string[] { "0.1", "*", "0.1" },
                true);

            _titleRegion = _layout[1, 0];
            _footerLeftRegion = _layout[0, 2];
            _footerRightRegion = _layout[2, 2];
        }

        public override void LoadContent()
        {
            _titleFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/Title1");

            // Forces a collection right after loading content.
            System.GC.Collect();
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting or cancelling the menu.
        /// </summary>
        public override void HandleInput(GameControls input)
        {
            IMenuControls controls;
            // An owned menu reads only its owner's controls; an unowned menu takes the shared
            // input passed in.
            if (_owner != null)
            {
                controls = LegendsGame.PlayerManager[_owner.Value].Controls;
            }
            else
            {
                controls = input;
            }
            // Move to the previous menu entry?
            if (controls.MenuUp)
            {
                selectedEntry--;

                // Wraps to the last entry. With an empty list this becomes -1, and MenuDown then
                // resets it to 0.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                PlayMenuTap();
            }

            // Move to the next menu entry?
            if (controls.MenuDown)
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                PlayMenuTap();
            }

            // Accept or cancel the menu?
            if (controls.MenuSelect)
            {
                PlayMenuClick();
                OnSelectEntry(selectedEntry);
            }
            else if (controls.MenuCancel)
            {
                PlayMenuClick();
                OnCancel();
            }
        }

        /// <summary>
        /// When derived classes want to respond to a menu selection, they must override this
        /// method instead of HandleInput. This makes it easier to determine exactly which
        /// player initiated the selection.
        /// </summary>
        protected abstract void OnSelectEntry(int entryIndex);

        /// <summary>
        /// When derived classes want to respond to a menu cancel, they must override this
        /// method instead of HandleInput. This makes it easier to determine exactly which
        /// player initiated the cancel.
        /// </summary>
        protected abstract void OnCancel();

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Viewport = LegendsGame.EntireViewport;

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 position = new Vector2(viewport.Width * 0.4f, ScreenManager.GraphicsDevice.Viewport.Height * 0.3f);
            // Squaring the transition position makes the slide ease out. Menus enter from up to
            // 256 px on the left and leave up to 512 px to the right.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == GameStateManagement.ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            // Draw the menu entries in this screen.
            ScreenManager.SpriteBatch.Begin();

            TextContext textContext = new TextContext();
            textContext.SpriteBatch = ScreenManager.SpriteBatch;
            textContext.Font = ScreenManager.ButtonFont;

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen highlights its entry, so a covered menu shows all entries
                // in the same plain style.
                bool isSelected = IsActive && (i == selectedEntry);

                Color color;
                float scale;

                if (isSelected)
                {
                    // Pulsate the size of the selected menu entry.
                    double time = gameTime.TotalGameTime.TotalSeconds;

                    // Sin + 1 ranges over 0..2, so the selected entry's scale pulses between 1.0
                    // and 1.1.
                    float pulsate = (float)Math.Sin(time * 6) + 1;

                    color = new Color(255, 238, 214);
                    scale = 1 + pulsate * 0.05f;
                }
                else
                {
                    color = Color.White;
                    scale = 1;
                }

                // Modify the alpha to fade text out during transitions.
                color = new Color(color.R, color.G, color.B, TransitionAlpha);

                // Draw text, centered on the middle of each line.
                var origin = new Vector2(0, ScreenManager.Font.LineSpacing / 2);

                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, menuEntries[i].Text, position, color, 0, origin, scale, SpriteEffects.None, 0);

                if (menuEntries[i].ShowNew)
                {
                    Color badgeColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
                    // The "new" badge rocks by up to ±π/16 radians.
                    float rotation = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 8) * MathHelper.Pi / 16;

                    textContext.Color = badgeColor;
                    textContext.Scale = 0.55f;

                    // This zero-height rectangle ends at half the entry's X position, so the badge
                    // sits to the left of the entry text on the same line.
                    Rectangle rect = new Rectangle(0, (int)position.Y, (int)position.X / 2, 0);

                    Vector2 pos = LayoutManager.GetPositionInRegion(rect, PointAlignment.MiddleRight);

                    LayoutManager.DrawText(textContext, rotation, pos, PointAlignment.MiddleCenter, "6");
                }

                position.Y += ScreenManager.Font.LineSpacing;
            }

            Color textColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);

            if (!string.IsNullOrEmpty(_menuTitle))
            {
                TextContext titleText = new TextContext();
                titleText.SpriteBatch = ScreenManager.SpriteBatch;
                titleText.Font = _titleFont;
                string title = string.Format("= {0} =", _menuTitle);

                titleText.Color = textColor;
                titleText.Scale = 1.0f;

                LayoutManager.DrawText(titleText, 0.0f, _titleRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, title);
            }

            // draw the navigation buttons:
            TextContext hintText = new TextContext();
            hintText.SpriteBatch = ScreenManager.SpriteBatch;
            hintText.Font = ScreenManager.HintFont;

            textContext.Color = textColor;
            textContext.Scale = Constants.ButtonsFontScale;

            hintText.Color = textColor;
            hintText.Scale = Constants.ControlsFontScale;

            // Button glyphs show only when the relevant player has a gamepad connected: the owner
            // if there is one, otherwise the default player.
            bool canShowButtons = _owner != null && LegendsGame.PlayerManager[_owner.Value].Controls.IsGamePadConnected
                || _owner == null && LegendsGame.PlayerManager.DefaultPlayer.Controls.IsGamePadConnected;

            LayoutManager.DrawControlsText(
                hintText,
                textContext,
                _footerLeftRegion,
                PointAlignment.MiddleCenter,
                PointAlignment.MiddleCenter,
                canShowButtons,
                "{0} Select",
                "'");

            LayoutManager.DrawControlsText(
                hintText,
                textContext,
                _footerRightRegion,
                PointAlignment.MiddleCenter,
                PointAlignment.MiddleCenter,
                canShowButtons,
                "{0} Back",
                ")");

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Adds a menu entry to the menu.
        /// </summary>
        /// <remarks>
        /// This inner method is here just to make it easier in the future to
        /// change the text used.
        /// </remarks>
        /// <param name="text">The text for the menu entry.</param>
        /// <param name="showNew">True if we should flag this menu entry as new, otherwise false.</param>
        public void AppendMenuEntry(string text, bool showNew)
        {
            AppendMenuEntry(new MenuEntry(text, showNew));
        }

        /// <summary>
        /// Adds a menu entry to the menu.
        /// </summary>
        /// <remarks>
        /// This inner method is here just to make it easier in the future to
        /// change the text used.
        /// </remarks>
        /// <param name="menuEntry">The menu entry to add.</param>
        public void AppendMenuEntry(MenuEntry menuEntry)
        {
            MenuEntries.Add(menuEntry);
        }

        /// <summary>
        /// Adds a menu entry to the menu.
        /// </summary>
        /// <remarks>
        /// This inner method is here just to make it easier in the future to
        /// change the text used.
        /// </remarks>
        /// <param name="text">The text for the menu entry.</param>
        public void AppendMenuEntry(string text)
        {
            AppendMenuEntry(text, false);
        }
    } // End of class
} // End of namespace
