/*
 * Exposes a device-under-test calibration item, its selected point, the number of test groups and
 * a rate-control switch as dependency properties for the XAML layout to bind to. Besides these
 * forwarding properties, the code-behind shows or collapses two named rate-test elements of the
 * layout whenever a checkbox's enabled state changes.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Business.Base.ViewModels;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    ///     Interaction logic for UcTaskDUTCalPoint.xaml
    /// </summary>
    public partial class UcTaskDUTCalPoint : UserControl
    {
        #region Static Fields

        /// <summary>
        /// Null by default; the getter's as-cast returns null until a
        /// TemperatureCalibrationItemViewModel is supplied.
        /// </summary>
        public static readonly DependencyProperty TestItemProperty = DependencyProperty.Register(
            "TestItem", typeof (TemperatureCalibrationItemViewModel), typeof (UcTaskDUTCalPoint), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedPointProperty = DependencyProperty.Register(
            "SelectedPoint", typeof (GeneralTemperatureTaskCalPointInfo), typeof (UcTaskDUTCalPoint), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to 1 test group.
        /// </summary>
        public static readonly DependencyProperty TestGroupsProperty = DependencyProperty.Register(
            "TestGroups", typeof (int), typeof (UcTaskDUTCalPoint), new PropertyMetadata(1));

        /// <summary>
        /// Defaults to false until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty EnableControlTemperatureRateProperty = DependencyProperty.Register(
            "EnableControlTemperatureRate", typeof (bool), typeof (UcTaskDUTCalPoint), new PropertyMetadata(false));

        #endregion

        #region Constructors and Destructors

        public UcTaskDUTCalPoint()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public TemperatureCalibrationItemViewModel TestItem
        {
            get
            {
                return GetValue(TestItemProperty) as TemperatureCalibrationItemViewModel;
            }
            set
            {
                SetValue(TestItemProperty, value);
            }
        }

        public GeneralTemperatureTaskCalPointInfo SelectedPoint
        {
            get
            {
                return GetValue(SelectedPointProperty) as GeneralTemperatureTaskCalPointInfo;
            }
            set
            {
                SetValue(SelectedPointProperty, value);
            }
        }

        public int TestGroups
        {
            get
            {
                return (int) GetValue(TestGroupsProperty);
            }
            set
            {
                SetValue(TestGroupsProperty, value);
            }
        }

        /// <summary>
        /// 控制电源勾选或者不勾选控制电源速率
        /// </summary>
        public bool EnableControlTemperatureRate
        {
            get
            {
                return (bool) GetValue(EnableControlTemperatureRateProperty);
            }
            set
            {
                SetValue(EnableControlTemperatureRateProperty, value);
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Follows the checkbox's IsEnabled state rather than its IsChecked state: enabling it
        /// shows ascRateTest and descRateTest, and disabling it collapses both, which removes them
        /// from layout instead of only hiding them. A sender that is not a CheckBox is ignored.
        /// </summary>
        private void CheckBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var _checkBox = sender as CheckBox;
            if (_checkBox != null)
            {
                if (_checkBox.IsEnabled)
                {
                    // The chained assignment sets descRateTest first and then gives ascRateTest
                    // the same value, so both elements change together.
                    ascRateTest.Visibility = descRateTest.Visibility = Visibility.Visible;
                }
                else
                {
                    ascRateTest.Visibility = descRateTest.Visibility = Visibility.Collapsed;
                }
            }
            
        }

        #endregion
    }
}
