/*
 * Declares the bindable inputs of a panel bound to a single set-point record, a
 * TemperatureDUTSetPointDataBase, rather than a whole test record. The other inputs are the
 * thickness of the first border, a border width and the IsNoEditing flag. None of the four
 * registrations has a change callback, so the class runs no code of its own when a value changes.
 * The wrappers only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Helpers;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    
    public partial class OriginalUUTData_Thermometer : UserControl
    {
        public static readonly DependencyProperty SetPointDataProperty =
            DependencyProperty.Register("SetPointData",
                                        typeof(TemperatureDUTSetPointDataBase),
                                        typeof(OriginalUUTData_Thermometer), new PropertyMetadata(null));

        /// <summary>
        /// Registered with PropertyMetadata() and no explicit default, so WPF uses
        /// default(Thickness), which is zero on all four sides, until a value is set.
        /// </summary>
        public static readonly DependencyProperty FistBorderThicknessProperty =
        DependencyProperty.Register("FistBorderThickness",
                                    typeof(Thickness),
                                    typeof(OriginalUUTData_Thermometer), new PropertyMetadata());

        /// <summary>
        /// Defaults to 110.0, the same value as the uncertainty panel's border width default; the
        /// literal must be a double to match the registered type.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
        DependencyProperty.Register("BorderWidth",
                                    typeof(double),
                                    typeof(OriginalUUTData_Thermometer), new PropertyMetadata(110.0));

        /// <summary>
        /// Registered under "IsNoEditing" with a false default and no change callback.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty =
       DependencyProperty.Register("IsNoEditing",
                                   typeof(bool),
                                   typeof(OriginalUUTData_Thermometer), new PropertyMetadata(false));

        public OriginalUUTData_Thermometer()
        {
            InitializeComponent();
        }

        public TemperatureDUTSetPointDataBase SetPointData
        {
            get { return (TemperatureDUTSetPointDataBase)GetValue(SetPointDataProperty); }
            set { SetValue(SetPointDataProperty, value); }
        }

        public Thickness FistBorderThickness
        {
            get { return (Thickness)GetValue(FistBorderThicknessProperty); }
            set { SetValue(FistBorderThicknessProperty, value); }
        }


        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }


        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }
            set { SetValue(IsNoEditingProperty, value); }
        }

     
    }

}
