/*
 * Code-behind for a user control that exposes a temperature set point
 * (TemperatureDUTSetPointDataBase) through SetPointData, along with a Thickness, a width and the
 * IsNoEditing flag. All four are plain dependency properties with no change callbacks; the control
 * only stores what its parent assigns.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// OriginalUUTData_RTD.xaml 的交互逻辑
    /// </summary>
    public partial class OriginalUUTData_RTD : UserControl
    {
        public OriginalUUTData_RTD()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SetPointDataProperty =
            DependencyProperty.Register("SetPointData", typeof(TemperatureDUTSetPointDataBase), typeof(OriginalUUTData_RTD));

        public TemperatureDUTSetPointDataBase SetPointData
        {
            get { return (TemperatureDUTSetPointDataBase)GetValue(SetPointDataProperty); }
            set { SetValue(SetPointDataProperty, value); }
        }

        /// <summary>
        /// Without metadata, FistBorderThickness starts as a Thickness of zero on every side until
        /// a caller sets it.
        /// </summary>
        public static readonly DependencyProperty FistBorderThicknessProperty =
            DependencyProperty.Register("FistBorderThickness", typeof(Thickness), typeof(OriginalUUTData_RTD));

        public Thickness FistBorderThickness
        {
            get { return (Thickness)GetValue(FistBorderThicknessProperty); }
            set { SetValue(FistBorderThicknessProperty, value); }
        }
        /// <summary>
        /// The default must be the double 110.0, because Register checks the default against
        /// typeof(double) and an int literal such as 110 would throw when the type is initialised.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
           DependencyProperty.Register("BorderWidth", typeof(double), typeof(OriginalUUTData_RTD), new UIPropertyMetadata(110.0));

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty =
           DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(OriginalUUTData_RTD), new UIPropertyMetadata(false));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }
    }
}
