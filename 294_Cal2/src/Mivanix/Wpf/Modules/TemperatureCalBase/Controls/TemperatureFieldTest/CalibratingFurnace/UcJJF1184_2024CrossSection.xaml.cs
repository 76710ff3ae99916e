/*
 * Code-behind that only loads its markup through InitializeComponent and defines no bindable
 * properties or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace
{
    /// <summary>
    /// Interaction logic for UcJJF1184_2024CrossSection.xaml
    /// </summary>
    public partial class UcJJF1184_2024CrossSection 
    {
        public UcJJF1184_2024CrossSection()
        {
            InitializeComponent();
        }
    }
}
