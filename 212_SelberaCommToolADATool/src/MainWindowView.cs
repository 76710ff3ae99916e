using System.Windows;
using Xceed.Wpf.AvalonDock;

namespace Selbera.CommTool.ADATool
{
    /// <summary>
    /// The tool's main window: its content is the docking manager that holds the help, socket
    /// server and connection tabs of MainWindowViewModel.
    /// </summary>
    public class MainWindowView : Window
    {
        internal DockingManager dockingManager = new DockingManager();

        public MainWindowView()
        {
            Content = dockingManager;
        }
    }
}
