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
    /// No WPF application is hosted in the tests; as in WPF, the first one created (the API service's,
    /// on which its login sets the user) is the current one of its application domain. It is a
    /// DispatcherObject as in WPF, so the library's Application.Current.Dispatcher reads Mono's: no
    /// dispatcher runs on the thread that created it, so that is null and the library's view models
    /// run what they hand to the dispatcher at once, on the calling thread.
    /// </summary>
    public class Application : System.Windows.Threading.DispatcherObject
    {
        public Application()
        {
            if (Current == null)
                Current = this;
        }

        public static Application Current { get; private set; }

        public object TryFindResource(object resourceKey)
        {
            return null;
        }
    }
}
