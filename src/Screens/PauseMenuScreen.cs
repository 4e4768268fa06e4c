using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Legends.Screens
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Events

        /// <summary>
        /// Event raised when the player drops out.
        /// </summary>
        public event EventHandler<PauseMenuScreenEventArgs> DropOut;

        /// <summary>
        /// Event raised when the user elects to resume the game.
        /// </summary>
        public event EventHandler<EventArgs> OnResume;

        #endregion
        #region Fields
        /// <summary>
        /// Overwritten by the constructor; when false, Quit leaves with no confirmation box.
        /// </summary>
        bool _confirmQuit = true;

        /// <summary>
        /// Stays -1 when no drop-out entry is added, and no entry index is ever -1.
        /// </summary>
        int _menuItemIdDropOut = -1;

        int _menuItemIdHelp = -1;

        int _menuItemIdQuit = -1;

        int _menuItemIdResume = -1;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(ParticipantIndex? owner, bool confirmQuit)
            : base("Paused", owner)
        {
            _confirmQuit = confirmQuit;
            // Create our menu entries.
            int index = -1;

            // Add entries to the menu.
            AppendMenuEntry("Resume Game");
            index++;
            _menuItemIdResume = index;

            // Drop out is offered only when both players are active and a particular player opened
            // the menu, so later item ids move down by one.
            if (LegendsGame.PlayerManager.BothPlayersActive && owner.HasValue)
            {
                // The owner name comes from the player list, indexed by the owner's participant
                // index.
                AppendMenuEntry(string.Format("Drop out {0}", LegendsGame.PlayerManager.Players[(int)Owner.Value].Name));
                index++;
                _menuItemIdDropOut = index;
            }

            AppendMenuEntry("Help");
            index++;
            _menuItemIdHelp = index;
            AppendMenuEntry("Quit");
            index++;
            _menuItemIdQuit = index;
            // Flag that there is no need for a background screen.
            IsPopup = true;
        }

        #endregion
        #region Handle Input

        /// <summary>
        /// Respond to any menu selection.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            if (entryIndex == _menuItemIdResume)
            {
                // Listeners hear the resume before the screen begins to close.
                if (OnResume != null) OnResume(this, EventArgs.Empty);
                ExitScreen();
                return;
            }
            if (entryIndex == _menuItemIdDropOut)
            {
                // The args carry the owner so the handler knows which player is leaving.
                if (DropOut != null) DropOut(this, new PauseMenuScreenEventArgs(Owner));
                ExitScreen();
                return;
            }
            if (entryIndex == _menuItemIdHelp)
            {
                // Help opens on top; the pause menu stays open beneath it.
                ScreenManager.AddScreen(new ControlsScreen());
                return;
            }
            if (entryIndex == _menuItemIdQuit)
            {
                if (_confirmQuit)
                {
                    MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to end this battle?");
                    // Quit runs only if the box is accepted; cancelling leaves the pause menu in
                    // place.
                    confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmQuitMessageBox);
                }
                else
                {
                    Quit();
                }
                return;
            }
        }

        /// <summary>
        /// When the user cancels the pause menu, resume the game.
        /// </summary>
        protected override void OnCancel()
        {
            if (OnResume != null) OnResume(this, EventArgs.Empty);
            ExitScreen();
        }

        #endregion
        #region QuitMessageBox

        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            Quit();
        }

        private void Quit()
        {
            // The loading screen replaces the current screens, then calls LoadMainMenuScreen to
            // add the main menu.
            LoadingScreen.Load(ScreenManager, LoadMainMenuScreen, false);
        }

        private void LoadMainMenuScreen(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game));
        }

        #endregion
        #region Draw

        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen that is underneath us.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToColor(Color.White, TransitionAlpha* 2 / 3);

            // Let any derived class draw its specific content by calling MenuScreen.Draw(gameTime).
            base.Draw(gameTime);
        }

        #endregion
    }
    /// <summary>
    /// Custom event argument which identifies the player who is dropping out.
    /// </summary>
    public class PauseMenuScreenEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the index of the player.
        /// </summary>
        ParticipantIndex? _owner;
        public PauseMenuScreenEventArgs(ParticipantIndex? owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Indicates which player is dropping.
        /// </summary>
        public ParticipantIndex? Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

    }
}
