namespace Mivanix.Wpf.Modules.TemperatureDataProgram.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using Mivanix.Metro.Controls;
    using Mivanix.Wpf.Modules.TemperatureDataProgram.ViewModels;

    /// <summary>
    /// 测试数据管理窗口
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Cal2UI_ManageTestData_View")]
    public partial class ManageTestDataView : MetroWindow
    {
        #region Constructors

        /// <summary>
        /// Window exported by name through ExportUIVisualizer; InitializeComponent loads its XAML.
        /// </summary>
        public ManageTestDataView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
