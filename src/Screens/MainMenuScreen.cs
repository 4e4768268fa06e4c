/*
 * Shows the main menu over a slowly swaying skybox. The constructor builds the four entries,
 * starts the main music theme and sets up a scene holding a skybox for a midday sunny environment.
 * Draw moves the skybox, then draws the menu through base.Draw. Choosing an entry loads another
 * screen, adds the help screen, or takes the same exit path as cancelling, which asks for
 * confirmation before exiting, or shows a buy screen when the game is not the full version.
 */
namespace Legends.Screens
{
    using Legends;
    using Microsoft.Xna.Framework;
    using Legends.Environments;
    using System;

    internal class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Sway phase in radians, moved forward in Draw and kept within 0 to 2π.
        /// </summary>
        private float _angle;
        public SceneItem Scene;
        private Skybox _skybox;

        public MainMenuScreen(Game game)
            : base("Main menu")
        {
            // The order of entries fixes the indexes OnSelectEntry switches on: 0 is Play Game, 1
            // Help, 2 Credits and 3 Exit.
            base.AppendMenuEntry("Play Game");
            base.AppendMenuEntry("Help");
            base.AppendMenuEntry("Credits");
            base.AppendMenuEntry("Exit");
            LegendsGame.MusicManager.Theme = MusicThemeCues.MainTheme;
            LegendsGame.MusicManager.Resume();
            IEnvironment environment = new MiddaySunnyEnvironment();
            this.Scene = new SceneItem(game);
            this.Scene.Environment = environment;
            // The skybox type comes from the environment; the skybox is added to the scene so that
            // Scene.Render draws it.
            this._skybox = new Skybox(game, this.Scene.Environment.SkyboxType, new Vector3(0f, 0f, 16f));
            this._skybox.Radius = 15f;
            this._skybox.Name = "Skybox";
            this.Scene.Add(this._skybox);
        }

        protected override void OnSelectEntry(int entryIndex)
        {
            switch (entryIndex)
            {
                default:
                        return;

                case 0:
                        // Play and Credits go through LoadingScreen, whose callback adds the next
                        // screen; Help is added directly on top.
                        LoadingScreen.Load(base.ScreenManager, new EventHandler<EventArgs>(this.LoadGameplayScreen), false);
                        return;

                case 1:
                        base.ScreenManager.AddScreen(new ControlsScreen());
                        return;

                case 2:
                        LoadingScreen.Load(base.ScreenManager, new EventHandler<EventArgs>(this.LoadCreditsScreen), false);
                        return;

                case 3:
                        // Exit takes the cancel path, so both routes ask before quitting.
                        this.OnCancel();
                        return;
            }
        }

        protected override void OnCancel()
        {
            if (LegendsGame.IsNotFullGame)
            {
                BuyScreen screen = new BuyScreen(base.ScreenManager.Game);
                // Accepting the buy screen also exits the game.
                screen.Accepted += new EventHandler<EventArgs>(this.ExitMessageBoxAccepted);
                base.ScreenManager.AddScreen(screen);
            }
            else
            {
                MessageBoxScreen messageBox = new MessageBoxScreen("Are you sure you want to quit?");
                messageBox.Accepted += new EventHandler<EventArgs>(this.ExitMessageBoxAccepted);
                base.ScreenManager.AddScreen(messageBox);
            }
        }

        private void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            base.ScreenManager.Game.Exit();
        }

        private void LoadGameplayScreen(object sender, EventArgs e)
        {
            base.ScreenManager.AddScreen(new PlayMenuScreen(base.ScreenManager.Game));
        }

        private void LoadCreditsScreen(object sender, EventArgs e)
        {
            base.ScreenManager.AddScreen(new CreditsScreen(base.ScreenManager.Game));
        }

        public override void Draw(GameTime gameTime)
        {
            // 0.3926991 rad/s is π/8, giving one full sway cycle every 16 seconds; the modulo
            // keeps the phase bounded.
            this._angle += 0.3926991f * ((float)gameTime.ElapsedGameTime.TotalSeconds);
            this._angle %= MathHelper.TwoPi;
            // Yaw swings up to 0.12 rad either side of its base value and pitch up to 0.12 rad
            // either side of zero. Sine and cosine put the two a quarter-cycle apart, so together
            // they trace a small loop.
            float y = 1.0367256f + (((float)Math.Sin((double)-this._angle)) * 0.12f);
            float x = ((float)Math.Cos((double)this._angle)) * 0.12f;
            // Centring the skybox on the render camera each frame keeps it around the viewer. The
            // world matrix is recalculated after position and rotation change, and the scene is
            // drawn before base.Draw.
            this._skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
            this._skybox.Rotation.Y = y;
            this._skybox.Rotation.X = x;
            this._skybox.CalcWorldMatrix();
            this.Scene.Render();
            base.Draw(gameTime);
        }
    }
}
