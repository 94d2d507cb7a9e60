// Stand-in for System.Speech.Synthesis.SpeechSynthesizer (Windows text-to-speech), which Mono lacks:
// it prints each text it would speak, as "[voice] text", to standard output.
using System;

namespace System.Speech.Synthesis
{
    public sealed class SpeechSynthesizer : IDisposable
    {
        public int Volume { get; set; } = 100;

        public void SpeakAsync(string textToSpeak) => Console.WriteLine("[voice] " + textToSpeak);

        public void SpeakAsyncCancelAll() { }

        public void Dispose() { }
    }
}
