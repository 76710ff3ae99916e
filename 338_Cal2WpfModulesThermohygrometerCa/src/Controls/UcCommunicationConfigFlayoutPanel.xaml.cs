/*
 * Code-behind for a communication configuration flyout panel. The constructor only loads the XAML,
 * so its layout lives in the markup and this class adds no members.
 */
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.DomainModel;
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for UcCommunicationConfigFlayoutPanel.xaml
    /// </summary>
    public partial class UcCommunicationConfigFlayoutPanel : UserControl
    {
        public UcCommunicationConfigFlayoutPanel()
        {
            InitializeComponent();
        }
    }
}
