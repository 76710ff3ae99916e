using System.Windows;
using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.BaseData.View
{
    /// <summary>
    /// StationSelectionDUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_StationSelectionDUTView")]
    public partial class StationSelectionDUTView : MetroWindow
    {
        /// <summary>
        /// The export key must match the string callers use to resolve this dialog.
        /// </summary>
        public StationSelectionDUTView()
        {
            InitializeComponent();
        }
    }
}
