/*
 * A user control whose code-behind only registers dependency properties (a set-point data object,
 * a border thickness, a border width and two flags) and wraps each in a CLR property. Values the
 * parent sets or binds therefore flow through the WPF property system to the bindings in the
 * control's XAML. The constructor does nothing beyond building the component.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// OriginalUUTData_SPRT.xaml 的交互逻辑
    /// </summary>
    public partial class OriginalUUTData_SPRT : UserControl
    {
        /// <summary>
        /// No change callback is given, so a new set-point object is seen only by whatever binds to
        /// this property. With a null default, nothing is shown until the parent supplies one.
        /// </summary>
        public static readonly DependencyProperty SetPointDataProperty = DependencyProperty.Register("SetPointData", typeof(TemperatureDUTSetPointDataBase), typeof(OriginalUUTData_SPRT), new PropertyMetadata(null));
        /// <summary>
        /// FistBorderThickness is used under this exact name by the bindings. Its registered
        /// default is a zero Thickness (a struct takes no null default).
        /// </summary>
        public static readonly DependencyProperty FistBorderThicknessProperty = DependencyProperty.Register("FistBorderThickness", typeof(Thickness), typeof(OriginalUUTData_SPRT), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// The default is written as a double (110.0) because the registered type is double. WPF
        /// rejects a default of any other type when the property is registered, so a plain 110
        /// would throw the first time the class is used.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(OriginalUUTData_SPRT), new PropertyMetadata(110.0));

        /// <summary>
        /// Both flags default to false and have no callbacks, so they change the view only through
        /// bindings that read them.
        /// </summary>
        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(OriginalUUTData_SPRT), new PropertyMetadata(false));
        public static readonly DependencyProperty IsWaterTriplePointProperty = DependencyProperty.Register("IsWaterTriplePoint", typeof(bool), typeof(OriginalUUTData_SPRT), new PropertyMetadata(false));

        public OriginalUUTData_SPRT()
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

        public bool IsWaterTriplePoint
        {
            get { return (bool)GetValue(IsWaterTriplePointProperty); }
            set { SetValue(IsWaterTriplePointProperty, value); }
        }
    }
}
