// Load-only names of System.Speech, which Mono lacks: the type the library's fields name, bare.
namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer
    {
    }
}
