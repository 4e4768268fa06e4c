/*
 * Shows queued messages one at a time as a drawable game component. The head of the queue is the
 * current message. Update plays a sound when the message starts, advances a 0-to-1 transition
 * position by elapsed time over the message's duration, and dequeues the message once the position
 * passes 1. Draw asks the head to render itself. The batch and fonts exposed as properties exist
 * only after LoadContent has run, either through the game's component loading or through
 * DoLoadContent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Legends.Messages
{
    public class MessageSystem : DrawableGameComponent
    {
        #region Fields

        private SpriteBatch _spriteBatch;
        private SpriteFont _headingMessageFont;
        private SpriteFont _messageFont;
        private SpriteFont _buttonFont;
        private Viewport _viewport;

        private Queue<IMessage> _messageQueue;

        /// <summary>
        /// Progress of the current message from 0 to 1. It is reset to 0 whenever the head changes,
        /// and a value of 0 is what triggers the start sound.
        /// </summary>
        private float _transitionPosition = 0.0f;

        private SoundCues? _messageSound = null;

        #endregion

        #region Properties

        public SoundCues? MessageSound
        {
            get { return _messageSound; }
            set { _messageSound = value; }
        }

        #endregion

        #region Constructor

        public MessageSystem(Game game)
            : this(game, null)
        {
        }

        public MessageSystem(Game game, SoundCues? messageSound)
            : base(game)
        {
            _messageQueue = new Queue<IMessage>();
            _messageSound = messageSound;
        }

        #endregion

        #region Properties
        public Viewport Viewport
        {
            get { return _viewport; }
            set { _viewport = value; }
        }

        /// <summary>
        /// Gets the number of messages currently in the queue
        /// </summary>
        public int Count
        {
            get { return _messageQueue.Count; }
        }

        /// <summary>
        /// Clears all Messages from the queue
        /// </summary>
        public void Clear()
        {
            // Resetting the position makes the next enqueued message start from 0 and play its
            // start sound.
            _messageQueue.Clear();
            _transitionPosition = 0f;
        }

        public SpriteBatch SpriteBatch { get { return _spriteBatch; } }
        public SpriteFont MessageFont { get { return _messageFont; } }
        public SpriteFont HeadingMessageFont { get { return _headingMessageFont; } }
        public SpriteFont ButtonFont { get { return _buttonFont; } }
        public float TransitionPosition { get { return _transitionPosition; } }

        public byte TransitionAlpha
        {
            get { return PositionToAlpha(_transitionPosition); }
        }

        /// <summary>
        /// The curve p(1-p)^2 is 0 at both ends and peaks at p=1/3 with 4/27, which times 6.7 is
        /// about 0.993. Alpha therefore rises quickly to about 253 and falls slowly: p=0 gives 0,
        /// p=0.5 gives 213 and p=1 gives 0.
        /// </summary>
        private byte PositionToAlpha(float position)
        {
            float fadeFactor = position * (1.0f - position) * (1.0f - position);
            float fadeIntensity = 1.0f - fadeFactor * 6.7f;

            return (byte)(255.0f - (fadeIntensity * 255.0f));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Public entry that runs LoadContent on demand; each call creates a new SpriteBatch and
        /// loads the fonts again through the content manager.
        /// </summary>
        public virtual void DoLoadContent()
        {
            LoadContent();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            _spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            _messageFont = Game.Content.Load<SpriteFont>(@"Content/Fonts/Heading2");
            _headingMessageFont = Game.Content.Load<SpriteFont>(@"Content/Fonts/Title1");
            _buttonFont = Game.Content.Load<SpriteFont>(@"Content/Fonts/xboxControllerSpriteFont");
        }

        /// <summary>
        /// Adds the specified Message to the queue
        /// </summary>
        /// <param name="message">a fully-configured Message</param>
        public void EnqueueMessage(IMessage message)
        {
            EnqueueMessage(message, false);
        }

        /// <summary>
        /// Changes the current message, if any, to the next message in the queue
        /// </summary>
        public void NextMessage()
        {
            if (_messageQueue.Count > 0)
            {
                _messageQueue.Dequeue();
                _transitionPosition = 0f;
            }
        }

        /// <summary>
        /// Adds the specified Message to the queue
        /// </summary>
        /// <param name="message">a fully-configured Message</param>
        /// <param name="killCurrent">If true, the Current messages will be killed</param>
        public void EnqueueMessage(IMessage message, bool killCurrent)
        {
            // With killCurrent the head is dropped and the transition restarted, so the next
            // queued message becomes current and gets its start sound. On an empty queue the flag
            // has no effect.
            if (killCurrent && _messageQueue.Count > 0)
            {
                _messageQueue.Dequeue();
                _transitionPosition = 0f;
            }
            _messageQueue.Enqueue(message);
        }

        /// <summary>
        /// Updates this MessageSystem
        /// </summary>
        /// <param name="gameTime">current game timing information</param>
        public override void Update(GameTime gameTime)
        {
            if (_messageQueue.Count > 0)
            {
                var currentMessage = _messageQueue.Peek();

                // The start sound plays while the position is still exactly 0, on the first Update
                // after a message becomes current, and the message's own sound takes precedence
                // over the system default. A frame with zero elapsed time leaves the position at
                // 0, so the check passes again.
                if (_transitionPosition == 0f)
                {
                    if (currentMessage.MessageSound.HasValue)
                        Sound.Play(currentMessage.MessageSound.Value);
                    else if (_messageSound.HasValue)
                        Sound.Play(_messageSound.Value);
                }

                // Example: with DurationSeconds 2 and 1/60 s frames, each Update adds 1/120, so
                // the position passes 1 after about 2 seconds of updates. A duration of 0 with
                // positive elapsed time gives infinity and removes the message on its first
                // Update.
                _transitionPosition = TransitionPosition + ((float)gameTime.ElapsedGameTime.TotalSeconds / currentMessage.DurationSeconds);

                if (TransitionPosition > 1.0f)
                {
                    _messageQueue.Dequeue();
                    _transitionPosition = 0f;
                }
            }
        }

        /// <summary>
        /// Draws the current message, if there is one
        /// </summary>
        /// <param name="gameTime">current game time information</param>
        public override void Draw(GameTime gameTime)
        {
            // Only the head is drawn, and how it looks is left to the message's own Render.
            if (Visible)
            {
                if (_messageQueue.Count > 0)
                {
                    var message = _messageQueue.Peek();
                    message.Render();
                }
            }
        }

        #endregion
    }
}
