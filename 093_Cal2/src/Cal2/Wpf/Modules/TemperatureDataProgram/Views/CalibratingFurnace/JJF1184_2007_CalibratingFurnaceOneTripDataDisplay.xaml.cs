/*
 * User control that exposes eight dependency properties: three flags, a unit string, a collection
 * of JJF1184_CalibrationFurnacePositionRoundSetPointData items, a list of ints and two widths. The
 * only logic is ChangeSingleWidth, which is registered on both PositionSetPointDatas and
 * OveralWidth. It keeps SingleWidth equal to the overall width split evenly across the items, and
 * uses a fixed 80 when there are none.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CalibratingFurnace
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.Util;

    /// <summary>
    /// JJF1184_2007_CalibratingFurnaceOneTripDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1184_2007_CalibratingFurnaceOneTripDataDisplay : UserControl
    {
        /// <summary>
        /// Defaults to false; no code in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsRoundTripProperty =
            DependencyProperty.Register("IsRoundTrip", typeof(bool), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(false));

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The default collection passed to PropertyMetadata is one object, so every instance that
        /// never sets this property shares it. The callback fires only when the property value is
        /// replaced, not when items are added to or removed from the collection, so those edits
        /// leave SingleWidth as it was.
        /// </summary>
        public static readonly DependencyProperty PositionSetPointDatasProperty =
            DependencyProperty.Register(
                "PositionSetPointDatas",
                typeof(ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>),
                typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay),
                new PropertyMetadata(new ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>(), ChangeSingleWidth));

        public static readonly DependencyProperty IsRadialTestProperty =
            DependencyProperty.Register("IsRadialTest", typeof(bool), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// IsEnableEdit is the only flag here whose default is true.
        /// </summary>
        public static readonly DependencyProperty IsEnableEditProperty =
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(true));

        /// <summary>
        /// Like the set point default, this empty list is a single instance shared by every control
        /// that never sets it.
        /// </summary>
        public static readonly DependencyProperty SequenceNumberListProperty =
            DependencyProperty.Register("SequenceNumberList", typeof(ObservableCollection<int>), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(new ObservableCollection<int>()));

        /// <summary>
        /// Changing OveralWidth recomputes SingleWidth. Callbacks run only on a change, so a
        /// control left at the default of 0 keeps SingleWidth at 0 until one of the two watched
        /// properties changes.
        /// </summary>
        public static readonly DependencyProperty OveralWidthProperty =
            DependencyProperty.Register("OveralWidth", typeof(double), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(0d, ChangeSingleWidth));

        /// <summary>
        /// Has no callback or coercion, so a value set directly lasts only until the next
        /// OveralWidth or PositionSetPointDatas change overwrites it.
        /// </summary>
        public static readonly DependencyProperty SingleWidthProperty =
            DependencyProperty.Register("SingleWidth", typeof(double), typeof(JJF1184_2007_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(0d));

        public JJF1184_2007_CalibratingFurnaceOneTripDataDisplay()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// These wrappers only call GetValue and SetValue. WPF bindings and styles bypass them, so
        /// any logic placed here would not run for those paths.
        /// </summary>
        public bool IsRoundTrip
        {
            get { return (bool)this.GetValue(IsRoundTripProperty); }
            set { this.SetValue(IsRoundTripProperty, value); }
        }

        public string Unit
        {
            get { return (string)this.GetValue(UnitProperty); }
            set { this.SetValue(UnitProperty, value); }
        }

        public ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData> PositionSetPointDatas
        {
            get
            {
                return (ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>)this.GetValue(PositionSetPointDatasProperty);
            }

            set
            {
                this.SetValue(PositionSetPointDatasProperty, value);
            }
        }

        public bool IsRadialTest
        {
            get { return (bool)this.GetValue(IsRadialTestProperty); }
            set { this.SetValue(IsRadialTestProperty, value); }
        }

        public bool IsEnableEdit
        {
            get { return (bool)this.GetValue(IsEnableEditProperty); }
            set { this.SetValue(IsEnableEditProperty, value); }
        }

        public ObservableCollection<int> SequenceNumberList
        {
            get { return (ObservableCollection<int>)this.GetValue(SequenceNumberListProperty); }
            set { this.SetValue(SequenceNumberListProperty, value); }
        }

        public double OveralWidth
        {
            get { return (double)this.GetValue(OveralWidthProperty); }
            set { this.SetValue(OveralWidthProperty, value); }
        }

        public double SingleWidth
        {
            get { return (double)this.GetValue(SingleWidthProperty); }
            set { this.SetValue(SingleWidthProperty, value); }
        }

        /// <summary>
        /// Shared callback for OveralWidth and PositionSetPointDatas. It ignores e and reads both
        /// current values, so the result is the same whichever property fired.
        /// </summary>
        private static void ChangeSingleWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataDispaly = d as JJF1184_2007_CalibratingFurnaceOneTripDataDisplay;
            // Division needs a non-null, non-empty collection. For example, OveralWidth 600 with 4
            // items gives a SingleWidth of 150.
            if (dataDispaly != null && dataDispaly.PositionSetPointDatas != null && dataDispaly.PositionSetPointDatas.Count > 0)
            {
                dataDispaly.SingleWidth = dataDispaly.OveralWidth / dataDispaly.PositionSetPointDatas.Count;
            }
            else
            {
                // A null or empty collection falls back to a fixed width of 80, regardless of
                // OveralWidth.
                dataDispaly.SingleWidth = 80;
            }
        }
    }
}
