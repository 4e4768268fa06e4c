using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Legends.Messages
{
    /// <summary>
    /// Base message class
    /// </summary>
    public class MessageBase : IMessage
    {
        /// <summary>
        /// This is set only by the constructor; the property has no setter.
        /// </summary>
        private MessageSystem _messageSystem;

        // The current state of the message
        private MessageAnimationStyle _animationStyle;
        /// <summary>
        /// These defaults are always overwritten, because both constructors assign every field.
        /// </summary>
        private float _durationSeconds = 1.0f;
        private float _scale = 1.0f;
        /// <summary>
        /// Null means the message plays no sound.
        /// </summary>
        private SoundCues? _messageSound = null;

        /// <summary>
        /// Gets or sets the message scale
        /// </summary>
        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Returns a reference to this message's message system
        /// </summary>
        public MessageSystem MessageSystem
        {
            get { return _messageSystem; }
        }

        /// <summary>
        /// Gets or sets the message duration seconds
        /// </summary>
        public float DurationSeconds
        {
            get { return _durationSeconds; }
            set { _durationSeconds = value; }
        }

        /// <summary>
        /// Gets or sets the message animation style
        /// </summary>
        public MessageAnimationStyle AnimationStyle
        {
            get { return _animationStyle; }
            set { _animationStyle = value; }
        }

        /// <summary>
        /// Message constructor
        /// </summary>
        /// <param name="messageSystem">The message system that handles this message</param>
        /// <param name="animationStyle">The message animation style</param>
        /// <param name="durationSeconds">The duration in seconds</param>
        /// <param name="scale">The message scale</param>
        /// <param name="messageSound">The sound that the message plays</param>
        public MessageBase(MessageSystem messageSystem, MessageAnimationStyle animationStyle, float durationSeconds, 
                            float scale, SoundCues? messageSound)
        {
            // The three-argument constructor comes here with scale 1 and no sound.
            _messageSystem = messageSystem;
            _animationStyle = animationStyle;
            _durationSeconds = durationSeconds;
            _scale = scale;
            _messageSound = messageSound;
        }

        /// <summary>
        /// Message constructor
        /// </summary>
        /// <param name="messageSystem">The message system that handles this message</param>
        /// <param name="animationStyle">The message animation style</param>
        /// <param name="durationSeconds">The duration in seconds</param>
        public MessageBase(MessageSystem messageSystem, MessageAnimationStyle animationStyle, float durationSeconds)
            : this(messageSystem, animationStyle, durationSeconds, 1f, null)
        {
        }

        /// <summary>
        /// Virtual render method
        /// </summary>
        public virtual void Render()
        {
        }

        /// <summary>
        /// Gets or sets the Message Sound
        /// </summary>
        public SoundCues? MessageSound
        {
            // Null means no sound; any SoundCues value selects one.
            get { return _messageSound; }
            set { _messageSound = value; }
        }
    }
}
