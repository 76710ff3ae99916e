/*
 * Code-behind that only loads the XAML layout of a view exported to the UI visualizer by key.
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_AutoReaderOffLineWaitView")]
    public partial class AutoReaderOffLineWaitView
    {
        public AutoReaderOffLineWaitView()
        {
            InitializeComponent();
        }
    }
}
