using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Legends
{
    /// <summary>
    /// This class handles how to play music
    /// </summary>
    public class MusicManager
    {
        /// <summary>
        /// Holds the current theme and the cue last started for it; the cue stays null until music
        /// first plays.
        /// </summary>
        private MusicThemeCues _theme;
        private Cue _musicCue;

        public MusicManager() {/* do nothing */}

        /// <summary>
        /// Gets or sets the music theme.
        /// </summary>
        public MusicThemeCues Theme
        {
            get { return _theme; }
            set
            {
                // Setting the same theme again does nothing, so a playing track is not restarted.
                if (_theme != value)
                {
                    _theme = value;
                    if (Sound.MusicEnabled && _musicCue != null)
                    {
                        if (_musicCue.IsPlaying)
                        {
                            // A playing track switches at once to the new theme; a paused one is
                            // stopped and let go, so the next Resume starts the new theme fresh
                            // rather than continuing the old one.
                            PlayFromBeginning(_theme);
                        }
                        else if (_musicCue.IsPaused)
                        {
                            _musicCue.Stop(AudioStopOptions.AsAuthored);
                            _musicCue = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plays the currently loaded track.
        /// </summary>
        public void Resume()
        {
            // With music disabled, Resume, Pause and the theme switch leave the cue untouched.
            if (Sound.MusicEnabled)
            {
                if (_musicCue == null)
                {
                    PlayFromBeginning();
                }
                else if (_musicCue.IsPaused)
                {
                    _musicCue.Resume();
                }
                else if (_musicCue.IsPrepared || _musicCue.IsPreparing)
                {
                    // A cue that is prepared but not yet started is played; a stopped cue is not
                    // restarted here.
                    _musicCue.Play();
                }
            }
        }

        /// <summary>
        /// Pauses the currently loaded track.
        /// </summary>
        public void Pause()
        {
            if (Sound.MusicEnabled && _musicCue != null && _musicCue.IsPlaying)
            {
                _musicCue.Pause();
            }
        }

        /// <summary>
        /// Plays the given theme from the beginning.
        /// </summary>
        public void PlayFromBeginning(MusicThemeCues theme)
        {
            PlayFromBeginning(theme, AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Plays the given theme from the beginning.
        /// </summary>
        public void PlayFromBeginning(MusicThemeCues theme, AudioStopOptions stopOptions)
        {
            // The theme is stored even when music is disabled, so it is the one used once music is
            // enabled again.
            _theme = theme;
            if (Sound.MusicEnabled)
            {
                // The old cue is stopped whether playing or paused, before it is replaced.
                if (_musicCue != null && (_musicCue.IsPlaying || _musicCue.IsPaused))
                {
                    _musicCue.Stop(stopOptions);
                }
                _musicCue = Sound.PlayMusic(_theme);
            }
        }


        /// <summary>
        /// Plays the current theme from the beginning.
        /// </summary>
        public void PlayFromBeginning()
        {
            PlayFromBeginning(_theme);
        }
    }
}
