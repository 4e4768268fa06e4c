// Stand-in for XNA Game Studio 3.1: WaveBank (XACT). Needs its file; holds no sound.
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (!File.Exists(nonStreamingWaveBankFilename))
                throw new FileNotFoundException("Wave bank not found.", nonStreamingWaveBankFilename);
        }

        public void Dispose() { }
    }
}
