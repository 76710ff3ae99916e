/*
 * Code-behind for the task basic-info control; its constructor only loads the XAML layout and it
 * defines no other members.
 */
using Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcTaskBasicInfo.xaml
    /// </summary>
    public partial class UcTaskBasicInfo : UserControl
    {
        public UcTaskBasicInfo()
        {
            InitializeComponent();
        }
    }
}
