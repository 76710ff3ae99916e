/*
 * Code-behind for a user control that only loads its XAML layout.
 */
namespace Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe
{
    using System.Windows.Controls;

    /// <summary>
    /// UcT02Box.xaml 的交互逻辑
    /// </summary>
    public partial class UcT02Box : UserControl
    {
        public UcT02Box()
        {
            this.InitializeComponent();
        }
    }
}
