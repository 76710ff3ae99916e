/*
 * Code-behind for the new-task DUT panel; the constructor only loads its XAML layout and adds no
 * properties or handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer;


namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcNewTaskDUTPanel.xaml
    /// </summary>
    public partial class UcNewTaskDUTPanel : UserControl
    {
        public UcNewTaskDUTPanel()
        {
            InitializeComponent();
        }
    }
}
