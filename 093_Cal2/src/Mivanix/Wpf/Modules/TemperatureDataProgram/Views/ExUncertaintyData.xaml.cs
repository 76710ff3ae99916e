/*
 * Exposes two bindable settings for the uncertainty data panel: the width of its data borders and
 * whether to show the second reference.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// SE/UUT：被检数据显示控件
    /// </summary>
    public partial class ExUncertaintyData : UserControl
    {
        /// <summary>
        /// Defaults to 110.0. The literal must stay a double, because a default whose type does not
        /// match the registered type double makes registration fail.
        /// </summary>
        public static readonly DependencyProperty UncertaintyDataBorderWidthProperty =
            DependencyProperty.Register("UncertaintyDataBorderWidth", typeof(double), typeof(ExUncertaintyData), new PropertyMetadata(110.0));

        public static readonly DependencyProperty IsShowSecondRefProperty =
          DependencyProperty.Register("IsShowSecondRef", typeof(bool), typeof(ExUncertaintyData), new PropertyMetadata(false));

        public ExUncertaintyData()
        {
            InitializeComponent();
        }

        public double UncertaintyDataBorderWidth
        {
            get { return (double)GetValue(UncertaintyDataBorderWidthProperty); }
            set { SetValue(UncertaintyDataBorderWidthProperty, value); }
        }

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue and adds no logic of its own.
        /// </summary>
        public bool IsShowSecondRef
        {
            get { return (bool)GetValue(IsShowSecondRefProperty); }
            set { SetValue(IsShowSecondRefProperty, value); }
        }
    }
}
