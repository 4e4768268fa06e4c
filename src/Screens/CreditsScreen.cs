/*
 * Plays the credits as two timed message queues drawn over a slowly swaying skybox. The
 * constructor builds a scene whose skybox comes from a fixed environment, then fills one queue
 * with section headings and the other with names. Each heading gets a duration equal to the total
 * of the names queued under it, so the two queues advance in step. Update advances both queues and
 * returns to the main menu once both are empty; select or cancel returns there early. Draw turns
 * the skybox, renders the scene, then draws both queues on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.GameStateManagement;
using Legends.Environments;
using Legends.Common;
using Legends.Messages;

namespace Legends.Screens
{
    class CreditsScreen : GameScreen
    {
        SceneItem _scene;
        Skybox _skybox;

        /// <summary>
        /// Rotation angle in radians, advanced in Draw and kept below 2π.
        /// </summary>
        float _angle;

        /// <summary>
        /// Headings and names run in separate systems over the whole viewport, so a heading's
        /// duration can cover a run of names in the other queue.
        /// </summary>
        MessageSystem _creditHeadingSystem, _creditNameSystem;
        /// <summary>
        /// Base display time of one name; every heading duration is a multiple of it.
        /// </summary>
        const float CreditNameDuration = 4F;

        public CreditsScreen(Game game)
        {
            _creditHeadingSystem = new MessageSystem(game);
            _creditHeadingSystem.Viewport = LegendsGame.EntireViewport;
            _creditNameSystem = new MessageSystem(game);
            _creditNameSystem.Viewport = LegendsGame.EntireViewport;

            IEnvironment env = new HeavyEnvironment();

            _scene = new SceneItem(game);
            _scene.Environment = env;

            // This starting position is replaced in every Draw by the camera position.
            _skybox = new Skybox(game, _scene.Environment.SkyboxType, new Vector3(0, 0, 16));
            _skybox.Radius = 15;
            _skybox.Name = "Skybox";
            _scene.Add(_skybox);

            // The messages are queued in the constructor, so they already exist before LoadContent
            // loads the systems' content.
            LoadCreditMessages();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Both message systems load their content here, alongside the screen's own.
            _creditHeadingSystem.DoLoadContent();
            _creditNameSystem.DoLoadContent();
        }

        private void LoadCreditMessages()
        {
            int textBoxCount = 0;
            // Shared by every AddNameCredit call and never reset, so the name styles keep
            // alternating across sections.
            bool nameAlt = false;

            // heading
            textBoxCount = 1;
            // One text box at twice the base time, 1 × 4 × 2 = 8, matches the single name queued
            // next for 2 × 4 = 8.
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration * 2F,
                "Entirely conceived, designed,\r\nproduced & constructed by:"));
            // Queued directly rather than through AddNameCredit, so it uses the Countdown style
            // and does not flip nameAlt.
            _creditNameSystem.EnqueueMessage(new GenericTextMessage(_creditNameSystem, 
                MessageAnimationStyle.Countdown,
                2 * CreditNameDuration,
                "Sam \"Ace\" Carter"));

            // MUSIC heading
            textBoxCount = 1;
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration * 2F,
                "Featuring original music composed and performed by:"));
            // This is the first AddNameCredit call: with nameAlt false it gets CreditName and
            // leaves nameAlt true.
            AddNameCredit("Chris \"Drumroll\" Bennett", 2 * CreditNameDuration, ref nameAlt);

            // thanks heading
            textBoxCount = 11;
            // Eleven names at the base time follow, so the heading lasts 11 × 4 = 44.
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration,
                "Special thanks to the following people\r\nfor their support and ideas:"));
            AddNameCredit("Jamie Carter",ref nameAlt);
            AddNameCredit("Robin Carter",ref nameAlt);
            AddNameCredit("Flt Lt Alex \"Falcon\" Morgan RAF (Ret'd)",ref nameAlt);
            AddNameCredit("Chris \"Drumroll\" Bennett",ref nameAlt);
            AddNameCredit("Pat \"Comet\" Fischer",ref nameAlt);
            AddNameCredit("Dr Lee \"Gadget\" Novak",ref nameAlt);
            AddNameCredit("Dana \"Mr Fixit\" Ortiz",ref nameAlt);
            AddNameCredit("Kim \"Swerve\" Lindqvist",ref nameAlt);
            AddNameCredit("Taylor \"Wildcard\" Brooks",ref nameAlt);
            AddNameCredit("Jordan Ellis",ref nameAlt);
            AddNameCredit("Casey \"Zed\" Hughes",ref nameAlt);

            // thanks to MS for XNA
            textBoxCount = 5;
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration,
                "Thanks to Microsoft & the XNA Team\r\nfor making this game possible.\r\nIn particular..."));
            AddNameCredit("Riley Grant", ref nameAlt);
            AddNameCredit("Morgan Pryce", ref nameAlt);
            AddNameCredit("Quinn Adler", ref nameAlt);
            AddNameCredit("Avery Stone", ref nameAlt);
            AddNameCredit("Reese Holt", ref nameAlt);

            // thanks for button images
            textBoxCount = 2;
            // Two names at 1.5 × 4 = 6 each total 12, the same as 2 × 4 × 1.5.
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration * 1.5F,
                "For the excellent Button & Keyboard images:"));
            AddNameCredit("XNA Button Pack images\r\nDrew Palmer\r\nhttp://buttons.example",1.5F * CreditNameDuration,ref nameAlt);
            AddNameCredit("PC Keyboard Key Icons (windows version)\r\n'Kit Nobody?'\r\nhttp://keyicons.example",1.5F * CreditNameDuration,ref nameAlt);

            // thanks to Internets
            textBoxCount = 5;
            // Five names at the base time follow: 5 × 4 × 1 = 20.
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration * 1F,
                "For various sound effects:"));
            AddNameCredit("http://www.soundsnap.com",CreditNameDuration,ref nameAlt);
            AddNameCredit("http://www.flashkit.com",CreditNameDuration,ref nameAlt);
            AddNameCredit("http://www.a1freesoundeffects.com",CreditNameDuration,ref nameAlt);
            AddNameCredit("http://www.partnersinrhyme.com",CreditNameDuration,ref nameAlt);
            AddNameCredit("http://www.sounddogs.com",CreditNameDuration,ref nameAlt);

            // thanks more Internets
            textBoxCount = 2;
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration * 1F,
                "For sky and explosion textures:"));
            AddNameCredit("http://www.cgtextures.com/",CreditNameDuration,ref nameAlt);
            AddNameCredit("http://textures.example/",CreditNameDuration,ref nameAlt);

            // thank you
            textBoxCount = 1;
            // The closing heading lasts 1 × 4 × 3 = 12, matching the final name message queued for
            // 3 × 4 = 12.
            _creditHeadingSystem.EnqueueMessage(new GenericTextMessage(_creditHeadingSystem, 
                MessageAnimationStyle.CreditHeading,
                textBoxCount * CreditNameDuration * 3F,
                "Thanks for playing \"Air Legends\""));
            _creditNameSystem.EnqueueMessage(new GenericTextMessage(_creditNameSystem, 
                MessageAnimationStyle.Countdown,
                3 * CreditNameDuration,
                "Stay tuned for more at...\r\nhttp://games.example"));
        }

        private void AddNameCredit(string text, ref bool nameAlt)
        {
            AddNameCredit(text, CreditNameDuration, ref nameAlt);
        }

        /// <summary>
        /// Picks the style from nameAlt and then flips it through the ref, so consecutive names
        /// alternate between CreditName and CreditNameAlt. Callers must pass the same variable each
        /// time for the alternation to hold.
        /// </summary>
        private void AddNameCredit(string text, float duration, ref bool nameAlt)
        {
            MessageAnimationStyle style;
            if (nameAlt)
                style = MessageAnimationStyle.CreditNameAlt;
            else
                style = MessageAnimationStyle.CreditName;

            _creditNameSystem.EnqueueMessage(new GenericTextMessage(_creditNameSystem, 
                style,
                duration,
                text));
            nameAlt = !nameAlt;
        }

        /// <summary>
        /// The main menu is added before this screen exits, so it takes over as the credits leave.
        /// </summary>
        private void DoCancel()
        {
            // back to menu
            ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game));
            ExitScreen();
        }

        public override void HandleInput(GameControls input)
        {
            base.HandleInput(input);

            // Reads the shared GameControls instance; either select or cancel ends the credits at
            // once.
            if (GameControls.Instance.MenuSelect ||
                GameControls.Instance.MenuCancel)
            {
                DoCancel();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            _creditHeadingSystem.Update(gameTime);
            _creditNameSystem.Update(gameTime);

            // Both queues empty means every heading and name has run, so the screen returns to the
            // menu by itself.
            if ((_creditNameSystem.Count == 0) && (_creditHeadingSystem.Count == 0))
            {
                DoCancel();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // π/8 radians per second of elapsed time makes one full turn take 16 seconds; the
            // modulo keeps the angle below 2π.
            _angle += (float)(Math.PI / 8.0D) * (float)gameTime.ElapsedGameTime.TotalSeconds;
            _angle %= MathHelper.TwoPi;

            // Sine and cosine of the same angle make yaw and pitch trace a loop a quarter turn out
            // of phase: yaw swings 0.12 either side of its fixed offset, while pitch swings
            // between -0.12 and 0.12.
            float aX = 1.0367256F + (float)Math.Sin((double)(-_angle)) * 0.12F;
            float aY = (float)Math.Cos((double)_angle) * 0.12F;

            // Centring the skybox on the render camera keeps its 15-unit radius around the viewer
            // wherever the camera moves.
            _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
            _skybox.Rotation.Y = aX;
            _skybox.Rotation.X = aY;
            // The world matrix is recomputed after position and rotation are set, so the render
            // that follows uses this frame's values.
            _skybox.CalcWorldMatrix();

            _scene.Render();

            // message queue
            _creditHeadingSystem.Draw(gameTime);
            // Drawn after the scene so the text lies over the sky, with names drawn after
            // headings.
            _creditNameSystem.Draw(gameTime);
        }
    }
}
