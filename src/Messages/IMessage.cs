/*
 * A renderable message with a settable duration in seconds, animation style and optional sound
 * cue.
 */
using Microsoft.Xna.Framework.Audio;

namespace Legends.Messages
{
    public interface IMessage
    {
        void Render();
        float DurationSeconds { get; set; }
        MessageAnimationStyle AnimationStyle { get; set; }
        SoundCues? MessageSound { get; set; }
    }
}
