/*
 * Displays one PushValveWay through data binding and closes itself when the element wired to
 * Fv_MouseDown is pressed.
 */
using Cal2.Wpf.Modules.PressureScannerTestProgram.Domain;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// UcShowPushWayImage.xaml 的交互逻辑
    /// </summary>
    public partial class UcShowPushWayImage
    {
        public UcShowPushWayImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the DataContext is
        /// set.
        /// </summary>
        public UcShowPushWayImage( PushValveWay way):this()
        {
            this.DataContext = way;
        }

        private void Fv_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
