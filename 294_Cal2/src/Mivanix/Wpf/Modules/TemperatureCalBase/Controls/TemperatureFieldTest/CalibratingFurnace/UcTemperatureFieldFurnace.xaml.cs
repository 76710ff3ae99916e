/*
 * Code-behind for a furnace temperature-field view. It exposes a CalibratingFurnaceTestPointList
 * under the name TestPoint, plus an IsCalibrateAxialPoint flag, as dependency properties for
 * binding. The constructor loads the markup and then gives the instance its own list.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace
{
    /// <summary>
    /// Interaction logic for UcTemperatureFieldFurnace.xaml
    /// </summary>
    public partial class UcTemperatureFieldFurnace
    {
        public static readonly DependencyProperty TestPointProperty =
            DependencyProperty.Register("TestPoint", typeof(CalibratingFurnaceTestPointList), typeof(UcTemperatureFieldFurnace));

        public CalibratingFurnaceTestPointList TestPoint
        {
            get => (CalibratingFurnaceTestPointList)GetValue(TestPointProperty);
            set => SetValue(TestPointProperty, value);
        }

        /// <summary>
        /// Defaults to true unless a caller sets or binds the property.
        /// </summary>
        public static readonly DependencyProperty IsCalibrateAxialPointProperty =
            DependencyProperty.Register("IsCalibrateAxialPoint", typeof(bool), typeof(UcTemperatureFieldFurnace), new PropertyMetadata(true));

        public bool IsCalibrateAxialPoint
        {
            get => (bool)GetValue(IsCalibrateAxialPointProperty);
            set => SetValue(IsCalibrateAxialPointProperty, value);
        }

        public UcTemperatureFieldFurnace()
        {
            InitializeComponent();
            // A binding or an assignment from a hosting view replaces this default list.
            TestPoint = new CalibratingFurnaceTestPointList();
        }
    }
}
