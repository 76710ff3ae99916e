/*
 * Exposes the state of the current point in a thermal simulation run as dependency properties so
 * the XAML layout and a parent view can bind to it: a collection of current point entries, the
 * selected entry, the point division method, mode and switch flags and the number of test groups.
 * The code-behind only loads the layout and forwards property access to GetValue and SetValue.
 * Only the points property is registered with a change callback.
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
    ///     Interaction logic for UcTaskCurrentCalPoint.xaml
    /// </summary>
    public partial class UcTaskCurrentCalPoint : UserControl
    {
        #region Static Fields

        /// <summary>
        /// Defaults to null; OnPointsChanged runs only when a different collection instance is
        /// assigned, not when items are added to or removed from the collection already set.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", typeof (ObservableCollection<ThermalSimulationCurrentPointInfo>), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(null, OnPointsChanged));

        public static readonly DependencyProperty SelectedPointProperty = DependencyProperty.Register(
            "SelectedPoint", typeof (ThermalSimulationCurrentPointInfo), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to OneWay, the same default as the other point controls that register this
        /// property.
        /// </summary>
        public static readonly DependencyProperty PointDivisionMethodProperty = DependencyProperty.Register(
            "PointDivisionMethod", typeof (CalibrationPointDivisionMethod), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(CalibrationPointDivisionMethod.OneWay));

        /// <summary>
        /// These flags default to false until a binding or caller sets them.
        /// </summary>
        public static readonly DependencyProperty IsAdvancedConfigModeProperty = DependencyProperty.Register(
            "IsAdvancedConfigMode", typeof (bool), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(false));

        public static readonly DependencyProperty IsElectricContactProperty = DependencyProperty.Register(
            "IsElectricContact", typeof (bool), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(false));

        public static readonly DependencyProperty IsAutoRecognizationSwitchActionProperty = DependencyProperty.Register(
            "IsAutoRecognizationSwitchAction", typeof (bool), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to 1, so an unbound control reports one test group; the getter's direct cast
        /// relies on the registration holding an int.
        /// </summary>
        public static readonly DependencyProperty TestGroupsProperty = DependencyProperty.Register(
            "TestGroups", typeof (int), typeof (UcTaskCurrentCalPoint), new PropertyMetadata(1));

        #endregion

        #region Constructors and Destructors

        public UcTaskCurrentCalPoint()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public ObservableCollection<ThermalSimulationCurrentPointInfo> Points
        {
            get
            {
                // The as-cast returns null both when nothing is set and when the stored value has
                // another type.
                return GetValue(PointsProperty) as ObservableCollection<ThermalSimulationCurrentPointInfo>;
            }
            set
            {
                SetValue(PointsProperty, value);
            }
        }

        /// <summary>
        /// Static callback shared by every instance; to act on a change, cast d to
        /// UcTaskCurrentCalPoint and read e.OldValue and e.NewValue, either of which may be null.
        /// </summary>
        private static void OnPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public ThermalSimulationCurrentPointInfo SelectedPoint
        {
            get
            {
                return GetValue(SelectedPointProperty) as ThermalSimulationCurrentPointInfo;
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
