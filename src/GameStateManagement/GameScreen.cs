#region Using Statements
using System;
using System.Xml;
using Legends.Common;
using Microsoft.Xna.Framework;
#endregion

namespace Legends.GameStateManagement
{
    /// <summary>
    /// A screen is one layer of the ScreenManager's stack. It transitions on when added, off when
    /// covered by another screen or when it exits, and is removed from its manager once its
    /// exit transition is over.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        /// <summary>
        /// 1 is fully off, 0 is fully on; a new screen starts fully off.
        /// </summary>
        private float transitionPosition = 1;

        private ScreenState screenState = ScreenState.TransitionOn;
        private bool isExiting;
        private bool otherScreenHasFocus;

        #endregion

        #region Properties

        /// <summary>
        /// The manager this screen belongs to, set by ScreenManager.AddScreen.
        /// </summary>
        public ScreenManager ScreenManager { get; set; }

        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        /// <summary>
        /// A popup does not cover the screens below it, so they stay on.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// Counted down by the ScreenManager while this screen has focus; input is handled only
        /// once it is zero or less.
        /// </summary>
        public TimeSpan TimeToHandleInput { get; set; }

        public float TransitionPosition
        {
            get { return transitionPosition; }
        }

        /// <summary>
        /// 255 when the screen is fully on, 0 when it is fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return PositionToAlpha(transitionPosition); }
        }

        /// <summary>
        /// True only for the screen that has focus while it is transitioning on or active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                    (screenState == ScreenState.TransitionOn || screenState == ScreenState.Active);
            }
        }

        #endregion

        #region Virtual Methods

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void HandleInput(GameControls input) { }

        public virtual void Draw(GameTime gameTime) { }

        public virtual void Shutdown() { }

        public virtual void PopulateDumpXML(XmlElement element) { }

        /// <summary>
        /// Moves the transition: off when exiting (then removes the screen) or covered, otherwise
        /// on.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting || coveredByOtherScreen)
            {
                screenState = ScreenState.TransitionOff;

                if (MoveTransition(gameTime, TransitionOffTime, 1))
                {
                    if (isExiting)
                    {
                        ScreenManager.RemoveScreen(this);
                    }
                    else
                    {
                        screenState = ScreenState.Hidden;
                    }
                }
            }
            else
            {
                screenState = MoveTransition(gameTime, TransitionOnTime, 0) ?
                    ScreenState.Active : ScreenState.TransitionOn;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the screen's exit: a screen with no TransitionOffTime is removed at once, others
        /// transition off and then remove themselves.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                isExiting = true;
            }
        }

        #endregion

        #region Menu Sounds

        protected void PlayMenuClick()
        {
            Sound.Play(SoundCues.MenuClick);
        }

        protected void PlayMenuTap()
        {
            Sound.Play(SoundCues.MenuTap);
        }

        protected void PlayMenuMessage()
        {
            Sound.Play(SoundCues.Message);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps a transition position to an alpha: 255 at 0 (fully on), 0 at 1 (fully off).
        /// </summary>
        protected static byte PositionToAlpha(float position)
        {
            return (byte)(255 - position * 255);
        }

        /// <summary>
        /// Moves the transition position toward target (0 or 1) by the elapsed share of time; a
        /// zero time gets there at once. Returns true once the position is at target.
        /// </summary>
        private bool MoveTransition(GameTime gameTime, TimeSpan time, float target)
        {
            float step = time > TimeSpan.Zero ?
                (float)(gameTime.ElapsedGameTime.TotalSeconds / time.TotalSeconds) : 1;

            transitionPosition = MathHelper.Clamp(transitionPosition + (target > 0 ? step : -step), 0, 1);
            return transitionPosition == target;
        }

        #endregion
    }
}
