// Stand-in for XNA Game Studio 3.1: SoundBank (XACT). Needs its file; hands out silent cues by name.
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException("Sound bank not found.", filename);
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }

        public void Dispose() { }
    }
}
