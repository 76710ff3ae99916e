namespace Mivanix.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.Views
{
    using System.Windows;
    using Mivanix.Metro.Controls;
    using Mivanix.Wpf.Business.Base;
    using Mivanix.Windows.UI;

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView")]
    public partial class YLJSetDegradeListView : MetroWindow
    {
        /// <summary>
        /// The export key pairs this window with the view model exported under the same YLJ string,
        /// so keep both strings identical.
        /// </summary>
        public YLJSetDegradeListView()
        {
            this.InitializeComponent();
        }
    }
}
