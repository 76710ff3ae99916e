/*
 * Code-behind for a user control whose layout is loaded from XAML by InitializeComponent. It
 * exposes dependency properties that a parent sets or binds: the set-point data object to show,
 * two layout values, and a flag for the no-editing state. The class has no logic of its own, so
 * everything the control shows comes from bindings in its XAML against these properties.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// OriginalUUTData_TC.xaml 的交互逻辑
    /// </summary>
    public partial class OriginalUUTData_TC : UserControl
    {
        #region Dependency Properties

        public TemperatureDUTSetPointDataBase SetPointData
        {
            // The getter casts whatever the property store holds, so it returns null until a value
            // is set.
            get { return (TemperatureDUTSetPointDataBase)GetValue(SetPointDataProperty); }

            set { SetValue(SetPointDataProperty, value); }
        }

        /// <summary>
        /// XAML bindings call SetValue directly and skip this CLR wrapper, so the registered name
        /// must match the property name and logic put in the setter would not run. Null metadata
        /// leaves the default at null.
        /// </summary>
        public static readonly DependencyProperty SetPointDataProperty = DependencyProperty.Register("SetPointData", typeof(TemperatureDUTSetPointDataBase), typeof(OriginalUUTData_TC), null);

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

        /// <summary>
        /// Null metadata gives the Thickness default, which is zero on all four sides.
        /// </summary>
        public static readonly DependencyProperty FistBorderThicknessProperty = DependencyProperty.Register("FistBorderThickness", typeof(Thickness), typeof(OriginalUUTData_TC), null);

        /// <summary>
        /// The default is written as 110.0 because WPF requires the default's type to be exactly
        /// double; an int literal such as 110 would make registration throw when the type is first
        /// used.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(OriginalUUTData_TC), new PropertyMetadata(110.0));

        public bool IsNoEditing
        {
            get { return (bool)GetValue(IsNoEditingProperty); }

            set { SetValue(IsNoEditingProperty, value); }
        }

        public static readonly DependencyProperty IsNoEditingProperty = DependencyProperty.Register("IsNoEditing", typeof(bool), typeof(OriginalUUTData_TC), new PropertyMetadata(false));

        #endregion

        public OriginalUUTData_TC()
        {
            // InitializeComponent builds the elements declared in XAML, so nothing named there
            // exists before this call.
            InitializeComponent();
        }
    }
}
