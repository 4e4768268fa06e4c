#region Using Statements
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Legends.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml;
#endregion

namespace Legends.GameStateManagement
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent 
    {
        

        #region Fields

        /// <summary>
        /// Stretched to the whole viewport with a translucent tint by FadeBackBufferToColor, so any
        /// plain texture works here.
        /// </summary>
        private Texture2D blankTexture;

        private ContentManager content;
        private SpriteFont font;
        private SpriteFont _buttonFont;
        private SpriteFont _hintFont;

        private IGraphicsDeviceService graphicsDeviceService;
        private SpriteBatch spriteBatch = null;

        private List<GameScreen> screens = new List<GameScreen>();
        private List<GameScreen> screensToUpdate = new List<GameScreen>();

        #endregion

        #region Properties

        /// <summary>
        /// The game this manager belongs to.
        /// </summary>
        public new Microsoft.Xna.Framework.Game Game { get { return base.Game; } }

        /// <summary>
        /// The graphics device of the game.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        { get { return Game.GraphicsDevice; } }
        
        /// <summary>
        /// The content manager shared by all the screens.
        /// </summary>
        public ContentManager Content
        { get { return content; } }


        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        

        /// <summary>
        /// A default font shared by all the screens. This saves
        /// each screen having to bother loading their own local copy.
        /// </summary>
        public SpriteFont Font
        { get { return font; } }


        public SpriteFont ButtonFont { get { return _buttonFont; } }
        public SpriteFont HintFont { get { return _hintFont; } }

        private bool traceEnabled;

        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            content = new ContentManager(game.Services);
            
            // The constructor fails at once when the game has no graphics device service, so later
            // null checks on this field can only ever see a non-null service.
            graphicsDeviceService = (IGraphicsDeviceService) 
                game.Services.GetService(typeof(IGraphicsDeviceService));
            if (graphicsDeviceService == null)
            {
                throw new InvalidOperationException("No graphics device service.");
            }
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Assets load through this manager's own ContentManager, so UnloadContent releases
            // them without touching content owned by the game.
            font = content.Load<SpriteFont>(@"Content/Fonts/Heading1");
            _hintFont = content.Load<SpriteFont>(@"Content/Fonts/Heading2");
            _buttonFont = content.Load<SpriteFont>(@"Content/Fonts/xboxControllerSpriteFont");
            blankTexture = content.Load<Texture2D>(@"Content/Textures/blank");

            // tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // tell each of the screens to unload their content.
            content.Unload();
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            this.screensToUpdate.Clear();

            // Copied so that screens added or removed while updating do not change the list being
            // walked; RemoveScreen also strips a screen from this copy, so a removed screen is not
            // updated later in the same frame.
            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // While the game window is inactive no screen receives input, because every screen
            // starts out as if another one had focus.
            bool otherScreenHasFocus = !Game.IsActive;

            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        // A screen can hold off input for a while after it appears; the delay is
                        // counted down only while the screen holds focus, and input is handled on
                        // the first frame after it reaches zero or less.
                        if (screen.TimeToHandleInput > TimeSpan.Zero)
                        {
                            screen.TimeToHandleInput -= gameTime.ElapsedGameTime;
                        }
                        else
                        {
                            screen.HandleInput(GameControls.Instance);
                        }

                        // Focus is claimed even on frames spent counting down the delay, so
                        // screens below never receive that input.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }

            // Print debug trace?
            if (traceEnabled)
            {
                TraceScreens();
            }
        }

        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
            {
                screenNames.Add(screen.GetType().Name);
            }

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Drawing runs bottom to top, the reverse of the update order, so the topmost screen
            // is painted last and appears in front.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                {
                    continue;
                }
                
                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;

            // Content is loaded now only when a device exists; otherwise LoadContent picks the
            // screen up later.
            if (graphicsDeviceService != null &&
                graphicsDeviceService.GraphicsDevice != null)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (graphicsDeviceService != null &&
                graphicsDeviceService.GraphicsDevice != null)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);

            // Also removed from the pending update list, so a screen exited during Update is not
            // updated again this frame.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha){
            FadeBackBufferToColor(Color.Black, alpha);
        }

        public void FadeBackBufferToColor(Color color, int alpha)
        {
            // The viewport is reset to the full screen so the fade covers everything and not just
            // the last viewport that was set.
            GraphicsDevice.Viewport = LegendsGame.EntireViewport;
            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, GraphicsDevice.Viewport.Width,
                                                 GraphicsDevice.Viewport.Height),
                             new Color(color.R, color.G, color.B, (byte)alpha));
            spriteBatch.End();
        }
        #endregion

        #region Dump XML
        /// <summary>
        /// Iterates all screens (my child nodes),
        /// appending their XML information to the release document.
        /// </summary>
        /// <param name="element">Parent XML element in which to append my nodes to.</param>
        public void PopulateDumpXML(XmlElement element)
        {
            string MyTypeName = this.GetType().Name;

            XmlElement rootElement =
                element.OwnerDocument.CreateElement(MyTypeName);

            element.AppendChild(rootElement);

            //for every screen still visible
            foreach (GameScreen screen in screens)
            {
                // Hidden screens are left out of the dump, the same rule Draw uses.
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.PopulateDumpXML(rootElement);
            }
        }
        #endregion
    }
}
