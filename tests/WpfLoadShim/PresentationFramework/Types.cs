// Load-only shim of PresentationFramework for the tests under Mono (see the project file): the two
// types with something to say; Names.cs holds the other bare names.
namespace System.Windows
{
    /// <summary>
    /// Serializable only because Mono's BinaryFormatter refuses a class whose field is declared of a
    /// type that is not (SimpleViewModel.MyViewWindow, always null when a profile is copied), where
    /// .NET copies the null field; the tests' WindowsBase marks DispatcherObject so too. A
    /// DispatcherObject as in WPF, whose dispatcher is that of the thread that created it (a test
    /// program's ShowModalInfo compares it with the calling thread).
    /// </summary>
    [Serializable]
    public class Window : System.Windows.Threading.DispatcherObject
    {
        public Window()
        {
            _ = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }
    }

    /// <summary>
    /// No WPF application is hosted in the tests; as in WPF, the first one created (the API service's,
    /// on which its login sets the user) is the current one of its application domain. It is a
    /// DispatcherObject as in WPF, whose dispatcher is that of the thread that created it (Mono's
    /// Dispatcher, which the tests' copy of WindowsBase runs at once on the calling thread: see
    /// WindowsBase/WindowsBasePatch.csproj), so Application.Current.Dispatcher is never null.
    /// </summary>
    public class Application : System.Windows.Threading.DispatcherObject
    {
        public Application()
        {
            // WPF's DispatcherObject takes its thread's dispatcher when created; Mono's reads it later.
            _ = System.Windows.Threading.Dispatcher.CurrentDispatcher;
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
