/*
 * Exposes a collection of temperature calibration points and a point division method as dependency
 * properties for the progress layout in XAML to bind to. The code-behind only loads the layout;
 * the division method is registered with a change callback, while the points property has none.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    ///     Interaction logic for UcTaskCalPointProgress.xaml
    /// </summary>
    public partial class UcTaskCalPointProgress : UserControl
    {
        #region Static Fields

        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", typeof (ObservableCollection<GeneralTemperatureTaskCalPointInfo>), typeof (UcTaskCalPointProgress), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to OneWay; WPF calls OnPointDivisionMethodChanged whenever the effective value
        /// changes, but not when a set leaves the value equal to the old one.
        /// </summary>
        public static readonly DependencyProperty PointDivisionMethodProperty = DependencyProperty.Register(
            "PointDivisionMethod", typeof (CalibrationPointDivisionMethod), typeof (UcTaskCalPointProgress), new PropertyMetadata(CalibrationPointDivisionMethod.OneWay, OnPointDivisionMethodChanged));

        #endregion

        #region Constructors and Destructors

        public UcTaskCalPointProgress()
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
                SetValue(PointsProperty, value);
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

        #endregion

        #region Methods

        /// <summary>
        /// Static because WPF metadata callbacks are shared by all instances; the control is
        /// reached by casting d, and e carries the old and new values.
        /// </summary>
        private static void OnPointDivisionMethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion
    }
}
