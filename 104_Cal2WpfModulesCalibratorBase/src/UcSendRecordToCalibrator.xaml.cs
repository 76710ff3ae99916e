/*
 * User control that builds its XAML content and adds one dependency property, IsWindowModel, which
 * this class never reads.
 */
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// UcSendRecordToCalibrator.xaml 的交互逻辑
    /// </summary>
    public partial class UcSendRecordToCalibrator : UserControl
    {
        public UcSendRecordToCalibrator()
        {
            InitializeComponent();
        }

        public bool IsWindowModel
        {
            get { return (bool)GetValue(IsWindowModelProperty); }
            set { SetValue(IsWindowModelProperty, value); }
        }
        /// <summary>
        /// Default false; because WPF sets dependency properties directly, any check or side effect
        /// must go in metadata callbacks rather than the property setter.
        /// </summary>
        public static readonly DependencyProperty IsWindowModelProperty =
            DependencyProperty.Register("IsWindowModel", typeof(bool), typeof(UcSendRecordToCalibrator), new PropertyMetadata(false));
    }
}
