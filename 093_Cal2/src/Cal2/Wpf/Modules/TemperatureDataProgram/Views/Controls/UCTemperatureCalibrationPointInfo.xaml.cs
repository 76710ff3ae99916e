/*
 * Exposes two bindable switches and opens the reference-selection popup when its button is
 * clicked. IsEnabledEdit defaults to true and IsShowRefreshUncertainty defaults to false. A
 * control left unbound therefore allows editing and keeps the uncertainty-refresh option off.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Controls
{
    public partial class UcTemperatureCalibrationPointInfo : UserControl
    {
        public UcTemperatureCalibrationPointInfo()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty IsEnabledEditProperty = DependencyProperty.Register("IsEnabledEdit", typeof(bool), typeof(UcTemperatureCalibrationPointInfo), new PropertyMetadata(true));
        public static readonly DependencyProperty IsShowRefreshUncertaintyProperty = DependencyProperty.Register("IsShowRefreshUncertainty", typeof(bool), typeof(UcTemperatureCalibrationPointInfo), new PropertyMetadata(false));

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
        /// Only sets IsOpen to true; nothing in this handler closes the popup again.
        /// </summary>
        private void btnSelectReference_Click(object sender, RoutedEventArgs e)
        {
            this.popupSelectReference.IsOpen = true;
        }
        #endregion
    }
}
