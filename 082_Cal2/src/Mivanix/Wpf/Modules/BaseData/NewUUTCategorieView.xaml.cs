using System.Windows;
using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.BaseData
{
    [ExportUIVisualizer("Cal2UI_BaseData_NewUUTCategorieView")]
    /// <summary>
    /// NewUUTCategorieView.xaml 的交互逻辑
    /// </summary>
    public partial class NewUUTCategorieView : MetroWindow
    {
        /// <summary>
        /// The export key must match the string callers pass when resolving this dialog; keep both
        /// in step.
        /// </summary>
        public NewUUTCategorieView()
        {
            InitializeComponent();
        }
    }
}
