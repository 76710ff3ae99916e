// What the device-communication tool's view models (212) touch of PresentationFramework through
// their views' elements: a tab scrolls its send and receive boxes to the end after each command
// and reply (DeviceCommViewModelBase.Send, ClientInstance_DataReceived); the socket server shows
// a new server's page (WebServerViewModel.CreateNewTCPServer sets its DataContext), reads the
// page's title box when a client connects (WebServerPageViewModel.OnListening) and clears the
// port box when it refuses a port. Nothing is drawn or scrolled.
namespace System.Windows
{
    public partial class FrameworkElement
    {
        /// <summary>The object the element's bindings read (not propagated to children here).</summary>
        public object DataContext { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class TextBoxBase : System.Windows.Controls.Control
    {
        public void ScrollToEnd()
        {
        }
    }
}

namespace System.Windows.Controls
{
    public class TextBox : System.Windows.Controls.Primitives.TextBoxBase
    {
        private string text = string.Empty;

        /// <summary>The box's text; empty, never null, as in WPF (which turns null into "").</summary>
        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; }
        }
    }
}
