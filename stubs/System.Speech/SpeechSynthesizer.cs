// Stand-in for Windows' System.Speech, which Mono lacks: only the members AutoKey calls.
// It hands the text to Debian's espeak-ng, with the volume and rate passed on.
using System.Diagnostics;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer
    {
        // 0 to 100, as on Windows; espeak-ng's amplitude runs 0 to 200, 100 being its default.
        public int Volume { get; set; } = 100;

        // -10 to 10, as on Windows; 0 is espeak-ng's default of 175 words a minute.
        public int Rate { get; set; }

        public void SpeakAsync(string textToSpeak)
        {
            Process.Start("espeak-ng", "-a " + Volume + " -s " + (175 + 15 * Rate) + " \"" + textToSpeak.Replace("\"", "\\\"") + "\"");
        }
    }
}
