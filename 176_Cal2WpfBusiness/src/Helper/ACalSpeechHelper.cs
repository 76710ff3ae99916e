using System;
using System.IO;
using System.Speech.AudioFormat;
using System.Speech.Synthesis;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Speaks prompts aloud through the system's speech synthesizer. One instance serves the whole
    /// program, so a new prompt can cut off the one still being spoken.
    /// </summary>
    public class ACalSpeechHelper
    {
        private static readonly ACalSpeechHelper _Instance = new ACalSpeechHelper();

        private SpeechSynthesizer _Synthesizer;

        public static ACalSpeechHelper Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Starts speaking the text and returns at once.
        /// </summary>
        /// <param name="text">What to say.</param>
        /// <param name="isInterrupt">Whether the prompt still being spoken stops first.</param>
        /// <param name="volume">The volume, 0 to 100 (the synthesizer's default 100 when left out).</param>
        /// <param name="rate">The speaking rate, -10 to 10 (the synthesizer's default 0 when left out).</param>
        public void StartInstantSpeak(string text, bool isInterrupt = false, int volume = 100, int rate = 0)
        {
            if (_Synthesizer == null)
            {
                _Synthesizer = new SpeechSynthesizer();
            }
            if (isInterrupt)
            {
                _Synthesizer.SpeakAsyncCancelAll();
            }
            _Synthesizer.Volume = volume;
            _Synthesizer.Rate = rate;
            _Synthesizer.SpeakAsync(text);
        }

        /// <summary>
        /// Drops the prompts still waiting to be spoken, and the one being spoken.
        /// </summary>
        public void ClearQueue()
        {
            if (_Synthesizer != null)
            {
                _Synthesizer.SpeakAsyncCancelAll();
            }
        }

        /// <summary>
        /// How long the text takes to speak at the synthesizer's default rate: the text is spoken
        /// into an audio stream, whose length gives the time.
        /// </summary>
        /// <param name="text">What would be said.</param>
        public static TimeSpan CalculateSpeechDuration(string text)
        {
            var format = new SpeechAudioFormatInfo(16000, AudioBitsPerSample.Sixteen, AudioChannel.Mono);
            using (var synthesizer = new SpeechSynthesizer())
            using (var stream = new MemoryStream())
            {
                synthesizer.SetOutputToAudioStream(stream, format);
                synthesizer.Speak(text);
                return TimeSpan.FromSeconds((double)stream.Length / format.AverageBytesPerSecond);
            }
        }
    }
}
