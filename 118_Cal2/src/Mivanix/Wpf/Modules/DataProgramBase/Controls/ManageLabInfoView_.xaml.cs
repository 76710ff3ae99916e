/*
 * Code-behind for the lab management window. The attribute registers it with the UI visualizer
 * under its key, so it can be opened as a dialog by that key, and the code-behind only loads the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;


namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for ManageLabInfoView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView")]
    public partial class ManageLabInfoView : MetroWindow
    {
        public ManageLabInfoView()
        {
            InitializeComponent();
        }
    }
}
