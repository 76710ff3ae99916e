/*
 * User control that exposes the chosen CalibrationTaskDataView as the SelectedCalibrationTask
 * dependency property, so an enclosing view can bind to or set the selection. The constructor
 * loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views.Temperatures.DataMerge
{
    using Cal2.DomainModel.TestConfiguration;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcCalibrationTaskList.xaml.
    /// </summary>
    public partial class UcCalibrationTaskList : UserControl
    {
        #region Constructors
        public UcCalibrationTaskList()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties

        #region SelectedCalibrationTask

        /// <summary>
        /// The selected calibration task property.
        /// </summary>
        public static readonly DependencyProperty SelectedCalibrationTaskProperty = DependencyProperty.Register("SelectedCalibrationTask", typeof(CalibrationTaskDataView), typeof(UcCalibrationTaskList), new PropertyMetadata(null));

        /// <summary>
        /// Wraps SelectedCalibrationTaskProperty and returns null until a value is set. Bindings
        /// update the value through SetValue without calling this setter.
        /// </summary>
        public CalibrationTaskDataView SelectedCalibrationTask
        {
            get { return (CalibrationTaskDataView)GetValue(SelectedCalibrationTaskProperty); }
            set { this.SetValue(SelectedCalibrationTaskProperty, value); }
        }

        #endregion

        #endregion
    }
}
