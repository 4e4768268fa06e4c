// Stand-in for XNA Game Studio 3.1: Cue (XACT). Silent; keeps its state as XACT reports it:
// prepared until played, then playing, paused or stopped.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Keeps one play state that Play, Pause, Resume and Stop move between and the Is properties
    /// read; IsPreparing and IsStopping are always false.
    /// </summary>
    public class Cue : IDisposable
    {
        private enum State { Prepared, Playing, Paused, Stopped }

        private State state = State.Prepared;

        internal Cue()
        {
        }

        public bool IsDisposed { get; private set; }
        public bool IsPaused { get { return state == State.Paused; } }
        public bool IsPlaying { get { return state == State.Playing; } }
        public bool IsPrepared { get { return state == State.Prepared; } }
        public bool IsPreparing { get { return false; } }
        public bool IsStopped { get { return state == State.Stopped; } }
        public bool IsStopping { get { return false; } }

        public void Play()
        {
            state = State.Playing;
        }

        public void Pause()
        {
            if (state == State.Playing)
                state = State.Paused;
        }

        public void Resume()
        {
            if (state == State.Paused)
                state = State.Playing;
        }

        public void Stop(AudioStopOptions options)
        {
            state = State.Stopped;
        }

        public void SetVariable(string name, float value)
        {
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
