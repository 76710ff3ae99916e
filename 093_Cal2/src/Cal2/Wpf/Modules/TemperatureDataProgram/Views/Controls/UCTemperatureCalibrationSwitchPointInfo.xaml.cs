/*
 * Offers the same two bindable switches as the calibration point info control and opens a
 * reference-selection popup from its button. IsEnabledEdit starts true and
 * IsShowRefreshUncertainty starts false. Both are registered against this type, so they are
 * separate properties from the ones on the other control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls
{
    public partial class UcTemperatureCalibrationSwitchPointInfo : UserControl
    {
        public UcTemperatureCalibrationSwitchPointInfo()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty IsEnabledEditProperty = DependencyProperty.Register("IsEnabledEdit", typeof(bool), typeof(UcTemperatureCalibrationSwitchPointInfo), new PropertyMetadata(true));
        public static readonly DependencyProperty IsShowRefreshUncertaintyProperty = DependencyProperty.Register("IsShowRefreshUncertainty", typeof(bool), typeof(UcTemperatureCalibrationSwitchPointInfo), new PropertyMetadata(false));

        #region 属性
        public bool IsEnabledEdit
        {
            get { return (bool)GetValue(IsEnabledEditProperty); }
            set { SetValue(IsEnabledEditProperty, value); }
        }

        public bool IsShowRefreshUncertainty
        {
            get { return (bool)GetValue(IsShowRefreshUncertaintyProperty); }
            set { SetValue(IsShowRefreshUncertaintyProperty, value); }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Opening is one-way here: the handler sets IsOpen to true and never resets it.
        /// </summary>
        private void btnSelectReference_Click(object sender, RoutedEventArgs e)
        {
            this.popupSelectReference.IsOpen = true;
        }
        #endregion
    }
}
