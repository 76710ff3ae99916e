namespace Mivanix.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.Views
{
    using System.Windows;
    using Mivanix.Metro.Controls;
    using Mivanix.Wpf.Business.Base;
    using Mivanix.Windows.UI;

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramSetDegradeListView")]
    public partial class YLKSetDegradeListView : MetroWindow
    {
        /// <summary>
        /// The export key pairs this window with the view model exported under the same YLK string,
        /// so keep both strings identical.
        /// </summary>
        public YLKSetDegradeListView()
        {
            this.InitializeComponent();
        }
    }
}
