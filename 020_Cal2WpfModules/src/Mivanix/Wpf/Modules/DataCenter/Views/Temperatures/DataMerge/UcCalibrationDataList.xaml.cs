/*
 * User control that exposes the currently selected CalibrationDataView as the
 * SelectedCalibrationData dependency property, which lets a parent view bind to or set the
 * selection. The property starts as null, and the constructor loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views.Temperatures.DataMerge
{
    using Cal2.DomainModel.TestConfiguration;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcCalibrationDataList.xaml
    /// </summary>
    public partial class UcCalibrationDataList : UserControl
    {
        #region Constructors
        public UcCalibrationDataList()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties

        #region SelectedCalibrationData

        /// <summary>
        /// The selected calibration data property.
        /// </summary>
        public static readonly DependencyProperty SelectedCalibrationDataProperty = DependencyProperty.Register("SelectedCalibrationData", typeof(CalibrationDataView), typeof(UcCalibrationDataList), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedCalibrationDataChanged)));

        private static void OnSelectedCalibrationDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reads and writes go through the dependency property system, so values set by bindings or
        /// styles show up here. WPF bindings call SetValue directly and do not go through this
        /// setter.
        /// </summary>
        public CalibrationDataView SelectedCalibrationData
        {
            get { return (CalibrationDataView)GetValue(SelectedCalibrationDataProperty); }
            set { this.SetValue(SelectedCalibrationDataProperty, value); }
        }

        #endregion

        #endregion
    }
}
