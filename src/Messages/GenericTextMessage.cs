/*
 * Shows a timed text message through a MessageSystem. Every constructor ends in the seven-argument
 * one, which passes timing, scale and optional sound to MessageBase and builds a LayoutManager
 * over the whole-screen viewport. On each frame, Render asks MessageAnimation for position, scale
 * and alpha from the system's transition position, and multiplies in this message's own scale. It
 * then draws the text centred at that position, either alone or combined with button glyphs in the
 * button font at a reduced scale.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Legends.Common;

namespace Legends.Messages
{
    public class GenericTextMessage : MessageBase
    {
        #region Fields

        string _text;
        Legends.Common.LayoutManager _layout;
        MessageAnimation _animation = new MessageAnimation();
        string[] _buttonParms;
        bool _hasButtons = false;
        bool _useHeadingFont = false;

        #endregion

        #region Constructor

        /// <summary>
        /// The short overloads default to scale 1.0, no sound and the normal message font.
        /// </summary>
        public GenericTextMessage(MessageSystem messageSystem,
            MessageAnimationStyle animationStyle,
            float durationSeconds, string text) :
            this(messageSystem, animationStyle,
                durationSeconds, text, 1.0f, null, false)
        {
        }

        public GenericTextMessage(MessageSystem messageSystem,
            MessageAnimationStyle animationStyle,
            float durationSeconds, string text, float scale) :
            this(messageSystem, animationStyle,
                durationSeconds, text, scale, null, false)
        {
        }

        public GenericTextMessage(MessageSystem messageSystem,
            MessageAnimationStyle animationStyle,
            float durationSeconds, string text, float scale, SoundCues? messageSound) :
            this(messageSystem, animationStyle,
                durationSeconds, text, scale, messageSound, false)
        {
        }

        public GenericTextMessage(MessageSystem messageSystem,
            MessageAnimationStyle animationStyle,
            float durationSeconds, string text, float scale, SoundCues? messageSound, bool useHeadingFont) :
            base(messageSystem, animationStyle, durationSeconds, scale, messageSound)
        {
            _text = text;
            // Reads LegendsGame.EntireViewport when the message is built, so a message needs that
            // viewport set by LoadContent first. Later viewport changes do not reach this layout.
            _layout = new Legends.Common.LayoutManager(LegendsGame.EntireViewport);
            _useHeadingFont = useHeadingFont;
        }

        /// <summary>
        /// Chains to the four-argument constructor, so button messages always have scale 1.0, no
        /// sound and the normal font. No button arguments gives an empty array and the plain-text
        /// path, while an explicit null array throws on the Length check.
        /// </summary>
        public GenericTextMessage(MessageSystem messageSystem,
            MessageAnimationStyle animationStyle,
            float durationSeconds, string text, params string[] buttonParms) :
            this(messageSystem, animationStyle,
                durationSeconds, text)
        {
            _buttonParms = buttonParms;
            _hasButtons = _buttonParms.Length > 0;
        }

        #endregion

        #region Render

        public override void Render()
        {
            MessageSystem.SpriteBatch.Begin();



            TextContext text = new TextContext();
            text.SpriteBatch = MessageSystem.SpriteBatch;
            if (_useHeadingFont)
            {
                text.Font = MessageSystem.HeadingMessageFont;
            }
            else
            {
                text.Font = MessageSystem.MessageFont;
            }

            _animation.Perform(this.AnimationStyle,
                _layout, MessageSystem.TransitionPosition, MessageSystem.Viewport);

            // Scales the animation result by this message's Scale. For example, an animated scale
            // of 0.8 with Scale 1.5 draws at 1.2.
            _animation.Scale *= Scale;

            // Text is always white, with only the alpha taken from the animation, so messages fade
            // in and out without changing hue.
            text.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                _animation.TransitionAlpha);
            text.Scale = _animation.Scale;

            if (_hasButtons)
            {
                TextContext buttons = new TextContext();
                buttons.SpriteBatch = MessageSystem.SpriteBatch;
                buttons.Font = MessageSystem.ButtonFont;
                buttons.Color = new Color(Color.White.R, Color.White.G, Color.White.B,
                _animation.TransitionAlpha);
                // The button glyphs follow the animated scale but are shrunk by a fixed ratio
                // relative to the text.
                buttons.Scale = _animation.Scale * Constants.ButtonsToControlsScaleRatio;

                LayoutManager.DrawComboText(text, _animation.Position, PointAlignment.MiddleCenter, _text,
                    buttons, _buttonParms);
            }
            else
            {
                LayoutManager.DrawText(text, 0, _animation.Position, PointAlignment.MiddleCenter, _text);
            }

            MessageSystem.SpriteBatch.End();
        }
        #endregion
    }
}
