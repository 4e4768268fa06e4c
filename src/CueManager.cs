/*
 * Keeps the sound cues started through it in a list so they can be stopped, adjusted and disposed
 * together. Play starts a cue through Legends.Sound and adds it when one comes back. Update,
 * called each frame, drops null or disposed entries and disposes cues that have finished. Stop
 * halts the remaining cues, and Dispose disposes and removes every entry.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;

namespace Legends
{
    public class CueManager : List<Cue>, IDisposable
    {
        public CueManager()
            : base()
        {
        }

        public virtual void Dispose()
        {
            Dispose(true);
            // SuppressFinalize after the cues are disposed keeps the finalizer from running for an
            // object already cleaned up.
            GC.SuppressFinalize(this);
        }

        // call this from the game's update method to dispose sounds
        // once they have stopped.
        public void Update()
        {
            Cue cue;
            // The index only advances when the cue at it is kept; after RemoveAt the next cue
            // slides into slot i and is checked without incrementing.
            for (int i = 0; i < Count; )
            {
                cue = this[i];
                if (cue == null || cue.IsDisposed)
                {
                    RemoveAt(i);
                }
                else
                {
                    // A cue that is still stopping is kept until a later Update sees it fully
                    // stopped.
                    if (cue.IsStopped)
                    {
                        cue.Dispose();
                        RemoveAt(i);
                        cue = null;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        public Cue Play(SoundCues sound)
        {
            Cue cue = Legends.Sound.Play(sound);
            // A null cue is not stored, so the list only holds cues that actually started.
            if (cue != null)
            {
                Add(cue);
            }
            return cue;
        }

        public Cue Play(SoundCues sound, String variableName, float variableValue)
        {
            Cue cue = Legends.Sound.Play(sound, variableName, variableValue);
            if (cue != null)
            {
                Add(cue);
            }

            return cue;
        }

        public void SetVariable(String name, float value)
        {
            // Applies the variable to each cue currently held; cues started later do not receive
            // it.
            foreach (Cue cue in this)
            {
                if (cue != null)
                {
                    cue.SetVariable(name, value);
                }
            }
        }

        public void Stop(AudioStopOptions options)
        {
            Cue cue;
            for (int i = 0; i < Count; )
            {
                cue = this[i];
                if (cue == null || cue.IsDisposed)
                {
                    RemoveAt(i);
                }
                else
                {
                    // Cues already stopped or stopping are skipped here and left for Update to
                    // dispose.
                    if (cue.IsStopped || cue.IsStopping)
                    {
                        i++;
                    }
                    else
                    {
                        cue.Stop(options);
                        // With Immediate the cue ends at once and is disposed here; with
                        // AsAuthored it plays out and is disposed later by Update once IsStopped.
                        if (options == AudioStopOptions.Immediate)
                        {
                            cue.Dispose();
                            RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the cues when called from Dispose; from the finalizer the cues are left alone,
        /// as they may already have been finalized.
        /// </summary>
        protected virtual void Dispose(Boolean all)
        {
            if (!all)
                return;
            IDisposable disposable;
            // i stays 0, so each pass disposes and removes the first entry until the list is
            // empty.
            for (int i = 0; i < Count; )
            {
                disposable = this[i];
                if (disposable == null)
                {
                    RemoveAt(i);
                }
                else
                {
                    disposable.Dispose();
                    disposable = null;
                    RemoveAt(i);
                }
            }
        }

        ~CueManager()
        {
            Dispose(false);
        }
    }
}
