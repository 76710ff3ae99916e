/*
 * Code-behind for the MetroWindow that ScriptiManagementViewModel opens by this visualizer key for
 * Add and Edit; it only loads its XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UserDevices.Views
{
    /// <summary>
    /// NewScriptMethodView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_NewScriptMethodView")]
    public partial class NewScriptMethodView : MetroWindow
    {
        public NewScriptMethodView()
        {
            InitializeComponent();
        }
    }
}
