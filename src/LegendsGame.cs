/*
 * Runs the game's main loop and holds its shared services (screen manager, hint system, shape
 * factory, music, players, layout, viewports, settings and console text) in static fields that
 * other code reads through static properties. The constructor loads settings, sets up the graphics
 * device manager and the gamer-services components, and adds the splash screen to the screen
 * manager. LoadContent then creates the content manager, console font and viewports, and BeginRun
 * builds the player manager and gives each controller a gamer name. Update and Draw each run
 * inside a try block, and any exception goes to ShowExceptionMessage. That method sets a flag that
 * stops later updating and drawing, shows a message box when gamer services exist, and exits.
 * EndDraw overlays the console when it is toggled on, and takes one screenshot each time the
 * screenshot control goes down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml;
using System.Xml.Serialization;

using Legends.Screens;
using Legends.GameStateManagement;
using Legends.Shapes;
using Legends.Common;

namespace Legends
{
    /// <summary>
    /// To avoid inconsistencies with the graphic hardware, the Xbox 360 uses a
    /// 1280 x 720 coordinate system. This means that all coordinates and sizes
    /// should be designed with the 16:9 aspect ratio and 1280 x 720 resolution
    /// in mind. Coordinates in this coordinates system are scaled to the actual
    /// backbuffer size using the current viewport.
    /// </summary>
    public class LegendsGame : Game
    {
        /// <summary>
        /// Logical drawing size in pixels. The constructor asks for a back buffer of exactly this
        /// size, so with the device keeping it the camera aspect ratio built in BeginRun is 1280 /
        /// 720 ≈ 1.78.
        /// </summary>
        public const int FixedDrawingHeight = 720;
        public const int FixedDrawingWidth = 1280;

        private int preferredWindowHeight = FixedDrawingHeight;
        private int preferredWindowWidth = FixedDrawingWidth;

        /// <summary>
        /// Created only in BeginRun and only when Settings.DrawBoundingSpheres is set. XNA runs
        /// LoadContent before BeginRun, so the first LoadContent sees null and skips
        /// OnCreateDevice.
        /// </summary>
        private static BoundingSphereRenderer _boundingSphereRenderer = null;

        /// <summary>
        /// Built by the static initializer, so code can write console lines before any content is
        /// loaded.
        /// </summary>
        private static ConsoleText _consoleText = new ConsoleText(50);
        private static Viewport _bottomViewport;
        private static SpriteFont _consoleFont;
        private static PlatformID _currentPlatform;
        private static Viewport _entireViewport;
        private static MusicManager _musicManager;
        private static PlayerManager _playerManager;
        private static LayoutManager _layoutManager;
        private static ShapeFactory _shapeFactory;
        private static Viewport _topViewport;
        private static ContentManager contentManager;
        private static ScreenManager screenManager;
        private static HintSystem _hintSystem;
        public static GameState GameState = GameState.Started;
        /// <summary>
        /// Folder taken from the loaded settings; TakeScreenshot creates it on demand.
        /// </summary>
        private string _screenshotPath;
        /// <summary>
        /// Latch that turns a held screenshot control into a single capture. TakeScreenshot sets
        /// it, and EndDraw clears it on the first frame the control is up.
        /// </summary>
        private bool _screenshotTaken = false;
        /// <summary>
        /// Placeholder until the constructor replaces it with Settings.Load, so static readers only
        /// see default values before that point.
        /// </summary>
        private static Settings _settings = new Settings();
        /// <summary>
        /// Flipped in Update on each console-toggle press and read in EndDraw to decide whether
        /// RenderConsole runs.
        /// </summary>
        private bool _showConsole = false;

        // Fixed-resolution drawing.
        private RenderTarget2D drawBuffer;
        private DepthStencilBuffer drawDepthBuffer;
        /// <summary>
        /// Set to false in the constructor. It controls whether PreparingDeviceSettings requests an
        /// automatic depth-stencil buffer, and whether BeginDraw and EndDraw route drawing through
        /// drawBuffer.
        /// </summary>
        private bool enableDrawScaling;
        private LegendsGraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        // Xbox Live.
        private GamerServicesComponent _gamerServices = null;
        /// <summary>
        /// Left null when creating the gamer-services components throws. ShowExceptionMessage then
        /// exits at once instead of showing a message box.
        /// </summary>
        private GuideX _guide = null;
        /// <summary>
        /// Once true, Initialize, Update and Draw skip all their work, so a crashed game only waits
        /// for the message box and exits.
        /// </summary>
        private bool _showingException = false;


        /// <summary>
        /// Evaluated from Guide.IsTrialMode on every access rather than cached. Trial mode gives
        /// TimeTrial, and anything else gives FullGame.
        /// </summary>
        public static UserExperience UserExperience
        {
            get
            {
                UserExperience result = UserExperience.FullGame;
                if (Guide.IsTrialMode)
                    result = UserExperience.TimeTrial;

                return result;
            }
        }

        public static bool IsDemo
        {
            get { return UserExperience == UserExperience.Demo; }
        }

        public static bool IsTimeTrial
        {
            get { return UserExperience == UserExperience.TimeTrial; }
        }

        public static bool IsFullGame
        {
            get { return UserExperience == UserExperience.FullGame; }
        }

        public static bool IsNotFullGame
        {
            get { return !IsFullGame; }
        }

        public LegendsGame()
        {
            // If creating or adding either component throws, both references are reset to null,
            // and the rest of the code treats gamer services as absent.
            try
            {
                _gamerServices = new GamerServicesComponent(this);
                Components.Add(_gamerServices);

                _guide = new GuideX(this);
                Components.Add(_guide);
            }
            catch
            {
                _gamerServices = null;
                _guide = null;
            }

            // Loaded before the graphics manager is created, because the multisampling preference
            // and the screenshot folder are read from it.
            _settings = Settings.Load("settings-RELEASE.xml");

            _screenshotPath = _settings.ScreenShotPath;

            graphics = new LegendsGraphicsDeviceManager(this);

            graphics.PreferMultiSampling = _settings.AllowMultiSampling;

            // Runs while the device is being created, so the depth-stencil choice is made before
            // any drawing happens.
            graphics.PreparingDeviceSettings +=
                new EventHandler<PreparingDeviceSettingsEventArgs>(PreparingDeviceSettings);
            enableDrawScaling = false;

            preferredWindowWidth = FixedDrawingWidth;
            preferredWindowHeight = FixedDrawingHeight;
            graphics.PreferredBackBufferWidth = preferredWindowWidth;
            graphics.PreferredBackBufferHeight = preferredWindowHeight;

            // With a variable time step, Update runs once per frame with whatever time has passed.
            // Time-based logic must scale by ElapsedGameTime, as PlayerStats.Update does.
            IsFixedTimeStep = false;

            screenManager = new ScreenManager(this);
            screenManager.DrawOrder = 0;
            Components.Add(screenManager);

            _hintSystem = new HintSystem();

            // Added in the constructor, so it is the first screen the manager holds when the loop
            // starts.
            screenManager.AddScreen(new SplashScreen());

            _shapeFactory = new ShapeFactory(this);
        }

        /// <summary>
        /// Gives the controller at the gamer's PlayerIndex the signed-in gamer. Any exception is
        /// swallowed, so a sign-in can never reach the game's crash handling.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            try
            {
                GameControls.Instance[e.Gamer.PlayerIndex].SetGamer(e.Gamer);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the signed-out gamer with the placeholder name for that controller index.
        /// Failures are swallowed, the same as in SignedInGamer_SignedIn.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            try
            {
                GameControls.Instance[e.Gamer.PlayerIndex].SetGamer(Player.FormatUnknownPlayerName(e.Gamer.PlayerIndex));
            }
            catch (Exception)
            {
            }
        }

        public static ScreenManager ScreenManager
        {
            get { return screenManager; }
        }

        public static HintSystem HintSystem
        {
            get { return _hintSystem; }
        }

        public static ShapeFactory ShapeFactory
        {
            get { return _shapeFactory; }
        }

        public static ConsoleText ConsoleText
        {
            get { return _consoleText; }
        }

        public static SpriteFont ConsoleFont
        {
            get { return _consoleFont; }
        }

        public static Viewport EntireViewport
        {
            get { return _entireViewport; }
            set { _entireViewport = value; }
        }

        public static Viewport TopViewport
        {
            get { return _topViewport; }
            set { _topViewport = value; }
        }

        public static Viewport BottomViewport
        {
            get { return _bottomViewport; }
            set { _bottomViewport = value; }
        }

        public static MusicManager MusicManager
        {
            get { return _musicManager; }
        }

        public static ContentManager ContentManager
        {
            get { return contentManager; }
        }

        public static Settings Settings
        {
            get { return _settings; }
        }

        public static PlayerManager PlayerManager
        {
            get { return _playerManager; }
        }

        public static LayoutManager LayoutManager
        {
            get { return _layoutManager; }
        }

        public static BoundingSphereRenderer BoundingSphereRenderer
        {
            get { return _boundingSphereRenderer; }
        }

        public static PlatformID CurrentPlatform
        {
            get { return _currentPlatform; }
        }

        /// <summary>
        /// With draw scaling on, the device gets no automatic depth buffer, because
        /// BeginDrawScaling binds drawDepthBuffer with the off-screen target. With scaling off, the
        /// device keeps its own depth buffer.
        /// </summary>
        private void PreparingDeviceSettings(object sender,
            PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.EnableAutoDepthStencil =
                !enableDrawScaling;
        }

        /// <summary>
        /// base.Initialize also initializes the components and calls LoadContent, so failures
        /// during content loading are caught here too and routed to ShowExceptionMessage.
        /// </summary>
        protected override void Initialize()
        {
            if (!_showingException)
            {
                try
                {
                    _currentPlatform = Environment.OSVersion.Platform;

                    Sound.Initialize();
                    _musicManager = new MusicManager();

                    Window.Title = "Legends";

                    base.Initialize();
                }
                catch (Exception ex)
                {
                    ShowExceptionMessage(ex);
                }
            }
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            // Built with no root directory, so asset names must carry their own "Content/" prefix,
            // as the console font path does.
            contentManager = new ContentManager(Services);

            _consoleFont = contentManager.Load<SpriteFont>("Content/Fonts/ConsoleFont");
            
            if (_boundingSphereRenderer != null)
                _boundingSphereRenderer.OnCreateDevice();

            // Create viewports.
            _layoutManager =
                new LayoutManager(GraphicsDevice.Viewport);

            // Splits the screen into two halves. For a 1280 x 720 viewport, the top half is Y 0
            // with height 360, and the bottom half is Y 360 with height 360. With an odd height
            // such as 721, both halves get 360 and the last row stays uncovered.
            _entireViewport = GraphicsDevice.Viewport;
            _topViewport = _entireViewport;
            _bottomViewport = _entireViewport;
            _topViewport.Height = _entireViewport.Height / 2;
            _bottomViewport.Height = _entireViewport.Height / 2;
            _bottomViewport.Y = _topViewport.Height;

            // Forces a collection right after loading, so garbage left by loading is collected
            // here rather than during play.
            GC.Collect();
        }

        /// <summary>
        /// After this runs the static ContentManager property returns null. Code that loads through
        /// it must not run until LoadContent has built a new one.
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();

            Sound.Shutdown();

            contentManager.Unload();
            contentManager.Dispose();
            contentManager = null;

            if (drawDepthBuffer != null)
            {
                drawDepthBuffer.Dispose();
                drawDepthBuffer = null;
            }

            if (drawBuffer != null)
            {
                drawBuffer.Dispose();
                drawBuffer = null;
            }

            if (spriteBatch != null)
            {
                spriteBatch.Dispose();
                spriteBatch = null;
            }
        }

        protected override void BeginRun()
        {
            // The projection uses a 45° field of view, a depth range of 1 to 1000, and the aspect
            // ratio of the real viewport. A 1280 x 720 viewport gives 1.777….
            float fieldOfView = MathHelper.PiOver4;
            float width = GraphicsDevice.Viewport.Width;
            float height = GraphicsDevice.Viewport.Height;
            float aspectRatio = width / height;
            float nearPlane = 1.0f;
            float farPlane = 1000.0f;

            _playerManager =
                new PlayerManager(fieldOfView, aspectRatio, nearPlane, farPlane);

            try
            {
                SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
                SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

                // Walks controllers One through Four and names each with its gamertag or, if
                // nobody is signed in, the placeholder name. If any step throws, the controllers
                // after it keep whatever name they already had.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    SignedInGamer gamer = Gamer.SignedInGamers[i];
                    string name;
                    if (gamer != null)
                        name = gamer.Gamertag;
                    else
                        name = Player.FormatUnknownPlayerName(i);

                    GameControls.Instance[i].SetGamer(name);
                }
            }
            catch (Exception)
            {
            }

            base.BeginRun();

            // Checked after base.BeginRun, so the renderer exists from the first Update onward
            // whenever the setting is on.
            if (Settings.DrawBoundingSpheres)
            {
                _boundingSphereRenderer = new BoundingSphereRenderer(this);
            }
        }

        protected override void Update(GameTime gameTime)
        {
            // If an exception has occured, don't update or render the game.
            if (!_showingException)
            {
                try
                {
                    // The time helper is fed first, so components updated by base.Update read this
                    // frame's elapsed and total time.
                    TimeSpan elapsedTime = gameTime.ElapsedGameTime;
                    TimeSpan totalTime = gameTime.TotalGameTime;
                    ElapsedTimeHelper.Update(totalTime, elapsedTime);

                    GameControls.Instance.Update();

                    // ToggleConsolePressed is read once per frame, so each report of a press flips
                    // the console exactly once.
                    if (GameControls.Instance.ToggleConsolePressed)
                        _showConsole = !_showConsole;

                    Sound.Update();

                    base.Update(gameTime);
                }
                catch (Exception ex)
                {
                    ShowExceptionMessage(ex);
                }
            }
        }

        /// <summary>
        /// Unloads the built-in Content manager, not the static contentManager. It then reports the
        /// exception and makes sure the game exits, either from the message box callback or right
        /// away.
        /// </summary>
        private void ShowExceptionMessage(Exception ex)
        {
            // Unload the game content because we will be loading
            // new content (the exception dialog assets).
            Content.Unload();

            _showingException = true;

            // Display an exception message to tell the user that
            // the game has crashed.
            string longExceptionText;

            // Return a slightly shortened message that contains the type of exception,
            // the source, and the stack trace.
            string sanitizedMessage = "An exception occured";

            if (_guide != null && _gamerServices != null)
            {
                string exceptionText = FormatShortException(ex);
                // Shortens the text to at most 255 characters. A 1,000-character stack trace shows
                // its first 255, and a 40-character one shows whole.
                longExceptionText = exceptionText.Substring(0, Math.Min(255, exceptionText.Length));

                try
                {
                    // The message box is asynchronous. This call returns at once, and
                    // ExceptionMessageCallback exits after the player closes the box.
                    _guide.ShowMessage(
                        PlayerIndex.One,
                        sanitizedMessage,
                        longExceptionText,
                        new string[] { "Ok" },
                        0,
                        MessageBoxIcon.None,
                        ExceptionMessageCallback,
                        null);
                }
                catch (Exception)
                {
                    //  That failed.  Now just exit. 
                    Exit();
                }
            }
            else
            {
                //  Just exit, we couldn't display text anyway.
                Exit();
            }
        }

        /// <summary>
        /// Returns the exception's full ToString text (type, message and stack trace). A null
        /// exception gives an empty string, which the 255-character cut leaves empty.
        /// </summary>
        private static string FormatShortException(Exception ex)
        {
            if (ex == null)
                return string.Empty;
            else
                return ex.ToString();
        }

        /// <summary>
        /// Ends the message box and then exits whether or not ending it succeeded.
        /// </summary>
        private void ExceptionMessageCallback(IAsyncResult result)
        {
            try
            {
                Guide.EndShowMessageBox(result);
            }
            catch (Exception)
            {
            }

            Exit();
        }

        protected override bool BeginDraw()
        {
            // Scaling is set up only when the base class agrees to draw this frame. A false result
            // skips Draw and EndDraw for that frame.
            if (!base.BeginDraw())
                return false;

            BeginDrawScaling();

            return true;
        }

        protected override void Draw(GameTime gameTime)
        {
            // If an exception has occured, don't update or render the game.
            if (!_showingException)
            {
                try
                {
                    // Clears to black before any screen draws, so areas no screen covers show
                    // black.
                    GraphicsDevice.Clear(Color.Black);

                    base.Draw(gameTime);
                }
                catch (Exception ex)
                {
                    ShowExceptionMessage(ex);
                }
            }
        }

        private void RenderConsole()
        {
            // Switches back to the full viewport, because screens may have left a half-screen
            // viewport set.
            ScreenManager.GraphicsDevice.Viewport = EntireViewport;

            // SaveState restores the device render states after End, so the overlay does not
            // change state for later drawing.
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend,
               SpriteSortMode.BackToFront, SaveStateMode.SaveState);

            int lineHeight = _consoleFont.LineSpacing;
            int linesAvailableForNamed = ScreenManager.GraphicsDevice.Viewport.Height / lineHeight - 1;
            int linesAvailable = linesAvailableForNamed;
            Vector2 position = new Vector2(0, 0);

            foreach (KeyValuePair<string, string> item in _consoleText.NamedText)
            {
                string t = string.Format("{0} = {1}",
                    item.Key, item.Value);
                ScreenManager.SpriteBatch.DrawString(_consoleFont, t, position, Color.DarkRed);
                position.Y += lineHeight;
                linesAvailable--;
            }


            for (int i = _consoleText.Count - Math.Min(linesAvailable, _consoleText.Count);
                linesAvailable > 0 && i < _consoleText.Count;
                i++, linesAvailable--)
            {
                ScreenManager.SpriteBatch.DrawString(_consoleFont, _consoleText[i], position, Color.DarkSlateGray);
                position.Y += lineHeight;
            }

            ScreenManager.SpriteBatch.End();
        }

        protected override void EndDraw()
        {
            // The console is drawn before EndDrawScaling and base.EndDraw, so it becomes part of
            // the frame that is scaled and presented.
            if (_showConsole)
            {
                RenderConsole();
            }

            EndDrawScaling();
            base.EndDraw();

            if (GameControls.Instance.ScreenShotPressed)
            {
                if (!_screenshotTaken)
                    TakeScreenshot();
            }
            else
            {
                _screenshotTaken = false;
            }
        }

        /// <summary>
        /// Saves the back buffer as the lowest-numbered ScreenshotN.bmp that does not yet exist.
        /// With Screenshot1 and Screenshot2 present it writes Screenshot3, but with only
        /// Screenshot2 present it writes Screenshot1. A direct call while the latch is set does
        /// nothing.
        /// </summary>
        public void TakeScreenshot()
        {
            if (!_screenshotTaken)
            {
                _screenshotTaken = true;

                // Saves the back buffer as the first free ScreenshotN.bmp in the screenshot folder.
                Directory.CreateDirectory(_screenshotPath);
                int n = 1;
                while (File.Exists(Path.Combine(_screenshotPath, "Screenshot" + n + ".bmp")))
                    n++;

                PresentationParameters pp = GraphicsDevice.PresentationParameters;
                using (ResolveTexture2D screenshot = new ResolveTexture2D(GraphicsDevice,
                    pp.BackBufferWidth, pp.BackBufferHeight, 1, SurfaceFormat.Color))
                {
                    GraphicsDevice.ResolveBackBuffer(screenshot);
                    screenshot.Save(Path.Combine(_screenshotPath, "Screenshot" + n + ".bmp"), ImageFileFormat.Bmp);
                }
            }
        }

        private void TakeDumpXML(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement dump = doc.CreateElement("Dump");
            doc.AppendChild(dump);

            XmlAttribute time = dump.OwnerDocument.CreateAttribute("TimeStamp");
            time.Value = DateTime.Now.ToString();
            dump.Attributes.Append(time);

            ScreenManager.PopulateDumpXML(dump);

            doc.Save(fileName);
        }

        /// <summary>
        /// Sends the frame's drawing into drawBuffer and its depth buffer only when scaling is on
        /// and the buffer exists. Otherwise drawing goes straight to the back buffer.
        /// </summary>
        private void BeginDrawScaling()
        {
            // switch to debug render target
            if (enableDrawScaling && drawBuffer != null)
            {
                GraphicsDevice.SetRenderTarget(0, drawBuffer);
                GraphicsDevice.DepthStencilBuffer = drawDepthBuffer;
            }
        }

        private void EndDrawScaling()
        {
            if (!enableDrawScaling || drawBuffer == null)
                return;

            int width = GraphicsDevice.PresentationParameters.BackBufferWidth;
            int height = GraphicsDevice.PresentationParameters.BackBufferHeight;

            // resolve to backbuffer for present
            using (ResolveTexture2D resolveTexture =
                new ResolveTexture2D(GraphicsDevice,
                    width,
                    height,
                    1,
                    SurfaceFormat.Color))
            {
                GraphicsDevice.ResolveBackBuffer(resolveTexture);
            }

            // restore rendertarget (the backbuffer) and depth buffer
            GraphicsDevice.DepthStencilBuffer = null;
            GraphicsDevice.SetRenderTarget(0, null);

            // scale rendertarget to backbuffer
            // clear whole backbuffer first to black (for letterbox borders)
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            // Fits the 16:9 image into the back buffer. A 1280 x 1024 buffer has aspect ratio
            // 1.25, so it is letterboxed: the height is (int)(1280 / 1.778 + 0.5) = 720 and the
            // bars are (1024 − 720) / 2 = 152 pixels, giving the rectangle (0, 152, 1280, 720). A
            // 2560 x 1080 buffer is pillarboxed: the width is 1920 and the bars are 320 pixels
            // each.
            float aspectRatio = (float)pp.BackBufferWidth / (float)pp.BackBufferHeight;
            float targetAspectRatio = 16.0f / 9.0f;

            Rectangle fullscreen;
            if (aspectRatio <= targetAspectRatio)
            {
                // letter box
                int presentHeight = (int)((pp.BackBufferWidth / targetAspectRatio) + 0.5f);
                int barHeight = (pp.BackBufferHeight - presentHeight) / 2;
                fullscreen = new Rectangle(
                    0,
                    barHeight,
                    pp.BackBufferWidth,
                    presentHeight
                    );
            }
            else
            {
                // pillar box
                int presentWidth = (int)((pp.BackBufferHeight * targetAspectRatio) + 0.5f);
                int barWidth = (pp.BackBufferWidth - presentWidth) / 2;
                fullscreen = new Rectangle(
                    barWidth,
                    0,
                    presentWidth,
                    pp.BackBufferHeight
                    );
            }

            // Clears only the colour target to black, so the bars around the scaled image come out
            // black.
            GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 1.0f, 0);

            spriteBatch.Begin(SpriteBlendMode.None,
                SpriteSortMode.Deferred,
                SaveStateMode.None);
            spriteBatch.Draw(drawBuffer.GetTexture(),
                fullscreen,
                Color.White);
            spriteBatch.End();
        }
    }
}
