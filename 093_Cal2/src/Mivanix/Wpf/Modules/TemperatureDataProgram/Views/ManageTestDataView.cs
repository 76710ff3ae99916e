/*
 * Code-behind for a MetroWindow with no logic of its own: the constructor only loads the
 * markup-defined content, and the class carries an ExportUIVisualizer key string.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.Metro.Controls;
    using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

    /// <summary>
    /// 测试数据管理窗口
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_ManageTestData_View")]
    public partial class ManageTestDataView : MetroWindow
    {
        #region Constructors

        public ManageTestDataView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
