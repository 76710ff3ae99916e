/*
 * Code-behind for a Metro window whose size follows a check box. The Loaded handler and both
 * toggle handlers call one sizing routine. That routine resizes the window, its main panel and one
 * grid row together, so the three sizes always stay in step.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData
{
    /// <summary>
    /// NewLaboratoryView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_BaseData_NewLaboratoryView")]
    public partial class NewLaboratoryView : MetroWindow
    {
        public NewLaboratoryView()
        {
            InitializeComponent();
            // Sizing waits for Loaded because the check box and the grid row must already exist in
            // the loaded tree.
            Loaded += ESealSetView_Loaded;
        }

        private void ESealSetView_Loaded(object sender, RoutedEventArgs e)
        {
            WindowSizeSet();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            WindowSizeSet();
        }
        private void EsealTypeCb_OnUnchecked(object sender, RoutedEventArgs e)
        {
            WindowSizeSet();
        }

        private void WindowSizeSet()
        {
            // A null check state counts as unchecked. When checked, the sizes are 700, 620 and
            // 150. When unchecked, they are 570, 490 and 0. So the window and panel each shrink by
            // 130, while the row collapses to zero height.
            bool bCheck = EsealTypeCb.IsChecked.GetValueOrDefault();
            Height = bCheck ? 700 : 570;
            MainContentPanel.Height = bCheck ? 620 : 490;
            BizSealRow.Height = bCheck ? new GridLength(150) : new GridLength(0);
        }
    }
}
