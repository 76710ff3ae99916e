/*
 * Exposes the settings of a temperature calibration point editor as dependency properties so a
 * parent view can bind them into this control's XAML: the point collection, the selected point,
 * the point division method, several switch and mode flags and the number of test groups. The
 * code-behind holds no logic beyond InitializeComponent, and all state lives in the WPF property
 * system. The getters and setters only forward to GetValue and SetValue, so any reaction to a
 * value change must be made in the XAML or through a property-changed callback. Bindings write
 * through SetValue directly and skip the CLR setters.
 */
#region using

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    ///     Interaction logic for UcTaskCalPoint.xaml
    /// </summary>
    public partial class UcTaskCalPoint : UserControl
    {
        #region Static Fields

        /// <summary>
        /// Registered with a null default, so Points is null until a binding or caller supplies a
        /// collection; the getter's as-cast also yields null for a value of any other type.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", typeof (ObservableCollection<GeneralTemperatureTaskCalPointInfo>), typeof (UcTaskCalPoint), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedPointProperty = DependencyProperty.Register(
            "SelectedPoint", typeof (GeneralTemperatureTaskCalPointInfo), typeof (UcTaskCalPoint), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to OneWay; the getter casts the boxed value directly, which holds because the
        /// registered type and the default are both CalibrationPointDivisionMethod.
        /// </summary>
        public static readonly DependencyProperty PointDivisionMethodProperty = DependencyProperty.Register(
            "PointDivisionMethod", typeof (CalibrationPointDivisionMethod), typeof (UcTaskCalPoint), new PropertyMetadata(CalibrationPointDivisionMethod.OneWay));

        /// <summary>
        /// The boolean flags registered from here on all default to false until a binding or caller
        /// sets them.
        /// </summary>
        public static readonly DependencyProperty IsAdvancedConfigModeProperty = DependencyProperty.Register(
            "IsAdvancedConfigMode", typeof (bool), typeof (UcTaskCalPoint), new PropertyMetadata(false));

        public static readonly DependencyProperty IsElectricContactProperty = DependencyProperty.Register(
            "IsElectricContact", typeof (bool), typeof (UcTaskCalPoint), new PropertyMetadata(false));

        public static readonly DependencyProperty IsSwitchControlTypeProperty = DependencyProperty.Register(
            "IsSwitchControlType", typeof (bool), typeof (UcTaskCalPoint), new PropertyMetadata(false));
        
        public static readonly DependencyProperty IsAutoRecognizationSwitchActionProperty = DependencyProperty.Register(
            "IsAutoRecognizationSwitchAction", typeof (bool), typeof (UcTaskCalPoint), new PropertyMetadata(false));
        
        /// <summary>
        /// The field name differs from the registered name: XAML bindings refer to
        /// "IsToleranceRangeOfSwitch", which matches the CLR wrapper, while code-behind must pass
        /// this field to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty IsToleranceRangeOfSwitchPropertyProperty = DependencyProperty.Register(
            "IsToleranceRangeOfSwitch", typeof(bool), typeof(UcTaskCalPoint), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to 1 rather than 0, so a control with no binding reports a single test group.
        /// </summary>
        public static readonly DependencyProperty TestGroupsProperty = DependencyProperty.Register(
            "TestGroups", typeof (int), typeof (UcTaskCalPoint), new PropertyMetadata(1));

        #endregion

        #region Constructors and Destructors

        public UcTaskCalPoint()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public ObservableCollection<GeneralTemperatureTaskCalPointInfo> Points
        {
            get
            {
                return GetValue(PointsProperty) as ObservableCollection<GeneralTemperatureTaskCalPointInfo>;
            }
            set
            {
                // Assigning a new collection changes the property value; adding or removing items
                // in the existing collection leaves the value unchanged and is seen only by
                // bindings that listen to the collection's own change events.
                SetValue(PointsProperty, value);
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

        public CalibrationPointDivisionMethod PointDivisionMethod
        {
            get
            {
                return (CalibrationPointDivisionMethod) GetValue(PointDivisionMethodProperty);
            }
            set
            {
                SetValue(PointDivisionMethodProperty, value);
            }
        }

        public bool IsAdvancedConfigMode
        {
            get
            {
                return (bool) GetValue(IsAdvancedConfigModeProperty);
            }
            set
            {
                SetValue(IsAdvancedConfigModeProperty, value);
            }
        }

        public bool IsElectricContact
        {
            get
            {
                return (bool) GetValue(IsElectricContactProperty);
            }
            set
            {
                SetValue(IsElectricContactProperty, value);
            }
        }

        public bool IsSwitchControlType
        {
            get
            {
                return (bool) GetValue(IsSwitchControlTypeProperty);
            }
            set
            {
                SetValue(IsSwitchControlTypeProperty, value);
            }
        }

        public bool IsAutoRecognizationSwitchAction
        {
            get
            {
                return (bool) GetValue(IsAutoRecognizationSwitchActionProperty);
            }
            set
            {
                SetValue(IsAutoRecognizationSwitchActionProperty, value);
            }
        }

        public bool IsToleranceRangeOfSwitch
        {
            get
            {
                return (bool)GetValue(IsToleranceRangeOfSwitchPropertyProperty);
            }
            set
            {
                SetValue(IsToleranceRangeOfSwitchPropertyProperty, value);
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

        #endregion
    }
}
