/*
 * Code-behind for a thermostatic bath view. It exposes a ThermostaticBathTestPointList as a
 * dependency property, and the constructor gives each instance its own list after the markup
 * loads. The property wrapper appears above its static registration field; this is fine because
 * the static field is set before any instance exists.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank
{
    /// <summary>
    /// Interaction logic for UcThermostaticBath.xaml
    /// </summary>
    public partial class UcThermostaticBath
    {
        #region ThermostaticBathTestPoints

        public ThermostaticBathTestPointList ThermostaticBathTestPoints
        {
            get => (ThermostaticBathTestPointList)GetValue(ThermostaticBathTestPointsProperty);
            set => SetValue(ThermostaticBathTestPointsProperty, value);
        }

        public static readonly DependencyProperty ThermostaticBathTestPointsProperty =
            DependencyProperty.Register("ThermostaticBathTestPoints", typeof(ThermostaticBathTestPointList), typeof(UcThermostaticBath));

        #endregion


        public UcThermostaticBath()
        {
            InitializeComponent();
            // Assigned after InitializeComponent; a later binding from a parent replaces this
            // instance.
            ThermostaticBathTestPoints = new ThermostaticBathTestPointList();

        }
    }
}
