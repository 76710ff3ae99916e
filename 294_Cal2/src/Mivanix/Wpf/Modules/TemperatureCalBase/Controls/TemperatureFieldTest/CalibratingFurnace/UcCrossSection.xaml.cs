/*
 * Code-behind for a cross-section view. It exposes a CalibratingFurnaceTestPointList and an
 * IsCalibrateAxialPoint flag as dependency properties, so the markup and a hosting view can bind
 * to them. The constructor loads the markup first and then assigns a fresh list, so each instance
 * gets its own points.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace
{
    /// <summary>
    /// Interaction logic for UcCrossSection.xaml
    /// </summary>
    public partial class UcCrossSection
    {
        public static readonly DependencyProperty CalibratingFurnaceTestPointsProperty =
            DependencyProperty.Register("CalibratingFurnaceTestPoints", typeof(CalibratingFurnaceTestPointList), typeof(UcCrossSection));

        public CalibratingFurnaceTestPointList CalibratingFurnaceTestPoints
        {
            get => (CalibratingFurnaceTestPointList)GetValue(CalibratingFurnaceTestPointsProperty);
            set => SetValue(CalibratingFurnaceTestPointsProperty, value);
        }

        /// <summary>
        /// Defaults to true when nothing sets or binds the property.
        /// </summary>
        public static readonly DependencyProperty IsCalibrateAxialPointProperty =
            DependencyProperty.Register("IsCalibrateAxialPoint", typeof(bool), typeof(UcCrossSection), new PropertyMetadata(true));

        public bool IsCalibrateAxialPoint
        {
            get => (bool)GetValue(IsCalibrateAxialPointProperty);
            set => SetValue(IsCalibrateAxialPointProperty, value);
        }

        public UcCrossSection()
        {
            InitializeComponent();
            // This is a local value; a binding that a parent places on the property replaces this
            // list.
            CalibratingFurnaceTestPoints = new CalibratingFurnaceTestPointList();
        }
    }
}
