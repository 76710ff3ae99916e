/*
 * User control whose dependency properties carry a unit, three flags, a list of ints, a collection
 * of JJF1184_2024_CalibrationFurnacePositionRoundSetPointData items, and two widths. Its only
 * behaviour is ChangeSingleWidth, which runs when OveralWidth or PositionSetPointDatas changes. It
 * sets SingleWidth to OveralWidth divided by the item count, or to 80 when the collection is null
 * or empty.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CalibratingFurnace
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.Util;

    /// <summary>
    /// JJF1184_2024_CalibratingFurnaceOneTripDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1184_2024_CalibratingFurnaceOneTripDataDisplay : UserControl
    {
        /// <summary>
        /// Default false; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsRoundTripProperty =
            DependencyProperty.Register("IsRoundTrip", typeof(bool), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(false));

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The empty default collection is one object created with the metadata, shared by all
        /// instances that never assign the property. ChangeSingleWidth fires only when a different
        /// collection is assigned; adding or removing items in place does not recompute
        /// SingleWidth.
        /// </summary>
        public static readonly DependencyProperty PositionSetPointDatasProperty =
            DependencyProperty.Register(
                "PositionSetPointDatas",
                typeof(ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>),
                typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay),
                new PropertyMetadata(new ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>(), ChangeSingleWidth));

        public static readonly DependencyProperty IsRadialTestProperty =
            DependencyProperty.Register("IsRadialTest", typeof(bool), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// Editing is on by default, while the other two flags default to false.
        /// </summary>
        public static readonly DependencyProperty IsEnableEditProperty =
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(true));

        /// <summary>
        /// One shared empty list serves as the default for every instance.
        /// </summary>
        public static readonly DependencyProperty SequenceNumberListProperty =
            DependencyProperty.Register("SequenceNumberList", typeof(ObservableCollection<int>), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(new ObservableCollection<int>()));

        /// <summary>
        /// Triggers ChangeSingleWidth on change. At the 0 default no callback has run, so
        /// SingleWidth reads 0 until OveralWidth or the collection property is changed.
        /// </summary>
        public static readonly DependencyProperty OveralWidthProperty =
            DependencyProperty.Register("OveralWidth", typeof(double), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(0d, ChangeSingleWidth));

        /// <summary>
        /// No callback is attached. A directly assigned value lasts only until ChangeSingleWidth
        /// runs again.
        /// </summary>
        public static readonly DependencyProperty SingleWidthProperty =
            DependencyProperty.Register("SingleWidth", typeof(double), typeof(JJF1184_2024_CalibratingFurnaceOneTripDataDisplay), new PropertyMetadata(0d));

        public JJF1184_2024_CalibratingFurnaceOneTripDataDisplay()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Wrappers only forward to GetValue and SetValue. Bindings write the dependency property
        /// directly, so extra logic here would be skipped for them.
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

        public ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> PositionSetPointDatas
        {
            get
            {
                return (ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>)this.GetValue(PositionSetPointDatasProperty);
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
        /// Used by both OveralWidth and PositionSetPointDatas. It ignores e and reads current
        /// values, so the order in which the two are set does not change the final width.
        /// </summary>
        private static void ChangeSingleWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataDispaly = d as JJF1184_2024_CalibratingFurnaceOneTripDataDisplay;
            // The count check prevents dividing by zero. For example, OveralWidth 800 with 5 items
            // gives a SingleWidth of 160.
            if (dataDispaly != null && dataDispaly.PositionSetPointDatas != null && dataDispaly.PositionSetPointDatas.Count > 0)
            {
                dataDispaly.SingleWidth = dataDispaly.OveralWidth / dataDispaly.PositionSetPointDatas.Count;
            }
            else
            {
                // No items or no collection gives a fixed 80, whatever OveralWidth is.
                dataDispaly.SingleWidth = 80;
            }
        }
    }
}
