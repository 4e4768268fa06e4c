/*
 * Wraps the XACT audio engine, one effects sound bank and one optional music bank behind static
 * methods. Initialize must run before any play call, Update must be called regularly while sounds
 * play, and Shutdown releases everything. Cues are looked up by enum value name, so each SoundCues
 * or MusicThemeCues name has to match a cue in its bank.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Legends
{
    public static class Sound
    {
        private static AudioEngine _audioEngine;
        private static SoundBank _soundBank;
        private static SoundBank _soundBankMusic;
        private static WaveBank _waveBank;
        private static WaveBank _waveBankMusic;
        /// <summary>
        /// True only when both music files loaded and the game settings enable music. Every music
        /// method checks it and does nothing otherwise.
        /// </summary>
        private static bool _musicEnabled = false;

        public static bool MusicEnabled { get { return _musicEnabled; } }

        /// <summary>
        /// Returns the playing cue so the caller can keep it, change it or pass it to Stop.
        /// SoundCues.None yields null without touching the bank.
        /// </summary>
        public static Cue Play(SoundCues sound)
        {
            if (sound == SoundCues.None)
                return null;

            Cue res = _soundBank.GetCue(sound.ToString());
            if (res != null)
            {
                res.Play();
            }

            return res;
        }

        /// <summary>
        /// The named cue variable is set before Play, so the cue starts with that value already
        /// applied.
        /// </summary>
        public static Cue Play(SoundCues sound, string variableName, float variableValue)
        {
            if (sound == SoundCues.None)
                return null;

            Cue res = _soundBank.GetCue(sound.ToString());
            if (res != null)
            {
                res.SetVariable(variableName, variableValue);
                res.Play();
            }

            return res;
        }

        /// <summary>
        /// Returns null whenever music is disabled, so callers must allow for a missing cue.
        /// </summary>
        public static Cue PlayMusic(MusicThemeCues music)
        {
            if(_musicEnabled)
            {
                Cue res = _soundBankMusic.GetCue(music.ToString());
                if(res != null)
                {
                    res.Play();
                }

                return res;
            }

            return null;
        }

        public static Cue PlayMusic(MusicThemeCues music, string variableName, float variableValue)
        {
            if (_musicEnabled)
            {
                Cue res = _soundBankMusic.GetCue(music.ToString());
                if (res != null)
                {
                    res.SetVariable(variableName, variableValue);
                    res.Play();
                }
                return res;
            }

            return null;
        }

        /// <summary>
        /// Use this version only for sounds that have no AudioEmitter to link them to for 3d positional sound.
        /// </summary>
        public static void PlayCue(SoundCues sound)
        {
            // Fire-and-forget: no Cue is handed back, so the sound cannot be stopped or changed
            // afterwards.
            if (sound != SoundCues.None)
                _soundBank.PlayCue(sound.ToString());
        }

        public static void PlayCueMusic(MusicThemeCues music)
        {
            if(_musicEnabled)
            {
                _soundBankMusic.PlayCue(music.ToString());
            }
        }

        /// <summary>
        /// MUST occur regularly so the AudioEngine can do regular querying and cleanup.
        /// </summary>
        public static void Update()
        {
            _audioEngine.Update();
        }

        public static void Stop(Cue cue)
        {
            // Stops at once rather than as authored in the cue.
            cue.Stop(AudioStopOptions.Immediate);
        }

        #region Initialization

        public static void Initialize()
        {
            // The effects banks load outside any try block, so a missing effects file ends
            // Initialize with an exception.
            _audioEngine = new AudioEngine("Content/Audio/Audio.xgs");
            _waveBank = new WaveBank(_audioEngine, "Content/Audio/WaveBank.xwb");
            _soundBank = new SoundBank(_audioEngine, "Content/Audio/SoundBank.xsb");

            // NOTE:
            // The reason why we have these wrapped with try catch statements is so you can
            // work on the game without generating these two extra files, which can take a while,
            // unnecessarily when testing code changes.
            try
            {
                // The wave bank loads before the sound bank that refers to it. If either fails,
                // the catch leaves music off and disposes whichever of the pair was already
                // created.
                _waveBankMusic = new WaveBank(_audioEngine, "Content/Audio/WaveBankMusic.xwb");
                _soundBankMusic = new SoundBank(_audioEngine, "Content/Audio/SoundBankMusic.xsb");

                _musicEnabled = LegendsGame.Settings.MusicEnabled;
            }
            catch
            {
                _musicEnabled = false;
                if(_soundBankMusic != null)
                {
                    _soundBankMusic.Dispose();
                    _soundBankMusic = null;
                }

                if(_waveBankMusic != null)
                {
                    _waveBankMusic.Dispose();
                    _waveBankMusic = null;
                }
            }
        }

        public static void Shutdown()
        {
            // Banks are disposed before the audio engine they were created with. Each field is
            // nulled, so a second Shutdown call does nothing.
            if (_soundBank != null)
            {
                _soundBank.Dispose();
                _soundBank = null;
            }

            if (_waveBank != null)
            {
                _waveBank.Dispose();
                _waveBank = null;
            }

            if (_soundBankMusic != null)
            {
                _soundBankMusic.Dispose();
                _soundBankMusic = null;
            }

            if (_waveBankMusic != null)
            {
                _waveBankMusic.Dispose();
                _waveBankMusic = null;
            }

            if (_audioEngine != null)
            {
                _audioEngine.Dispose();
                _audioEngine = null;
            }
        }

        #endregion
    }
}
