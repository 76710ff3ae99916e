using System.Windows;

namespace Selbera.CommTool.ADATool
{
    /// <summary>
    /// The tool's main window: the toolbar of MainWindowViewModel's commands and the docking
    /// manager that holds the help, socket server and connection tabs.
    /// </summary>
    public partial class MainWindowView : Window
    {
        public MainWindowView()
        {
            InitializeComponent();
        }
    }
}
