// Stand-in for XNA Game Studio 3.1: AudioEngine (XACT). Needs its settings file; makes no sound.
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            if (!File.Exists(settingsFile))
                throw new FileNotFoundException("XACT settings file not found.", settingsFile);
        }

        public void Update() { }

        public void Dispose() { }
    }
}
