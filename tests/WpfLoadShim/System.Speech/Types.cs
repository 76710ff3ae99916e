// Load-only shim of System.Speech for the tests under Mono (see the project file): the bare field
// type of the library's speech helper, so that examining the library's types works.
namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer { }
}
