// Load-only shim of PresentationFramework for the tests under Mono (see the project file).
namespace System.Windows
{
    public class Window
    {
    }
}
