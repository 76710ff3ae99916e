// What the device-communication tool's view models (212) touch of PresentationCore through their
// views' elements: the socket server's page asks for the port box's focus when it refuses a port
// (WebServerViewModel.CreateNewTCPServer, WebServerPageViewModel.StartTCP), and every view
// model reaches its view's dispatcher (view.Dispatcher.BeginInvoke).
namespace System.Windows
{
    public partial class UIElement
    {
        /// <summary>
        /// As in WPF, an element takes its thread's dispatcher when created (Mono's DispatcherObject
        /// finds one only if the thread has made it), so view.Dispatcher is never null.
        /// </summary>
        public UIElement()
        {
            _ = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>Nothing takes the keyboard focus here; WPF's answer when it cannot.</summary>
        public bool Focus()
        {
            return false;
        }
    }
}
