/*
 * On each Loaded event, sets the column count of baseInfo and featureInfo from the measured width
 * of baseInfo, one column per 222 units, capped at two.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// UcDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UcDutInfoView
    {
        public UcDutInfoView()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            double width = this.baseInfo.ActualWidth;
            
            // The cast truncates: width 500 gives 2, 300 gives 1, anything under 222 gives 0.
            // Later resizing does not recompute this.
            int cols = (int)(width / 222);
            if (cols > 2)
            {
                cols = 2;
            }
            this.baseInfo.Columns = cols;
            this.featureInfo.Columns = cols;
          
        }
       
    }
}
