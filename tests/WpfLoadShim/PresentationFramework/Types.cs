// Load-only shim of PresentationFramework for the tests under Mono (see the project file): the two
// types with something to say; Names.cs holds the other bare names.
namespace System.Windows
{
    /// <summary>
    /// Serializable, with no base, only because Mono's BinaryFormatter refuses a class whose field is
    /// declared of a type that is not (SimpleViewModel.MyViewWindow, always null when a profile is
    /// copied), where .NET copies the null field.
    /// </summary>
    [Serializable]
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
