// Load-only shim of PresentationFramework for the tests under Mono (see the project file).
namespace System.Windows
{
    public class Window
    {
    }

    /// <summary>
    /// No WPF application is hosted in the tests, so there is no current one.
    /// </summary>
    public class Application
    {
        public static Application Current
        {
            get { return null; }
        }

        public object TryFindResource(object resourceKey)
        {
            return null;
        }
    }
}
