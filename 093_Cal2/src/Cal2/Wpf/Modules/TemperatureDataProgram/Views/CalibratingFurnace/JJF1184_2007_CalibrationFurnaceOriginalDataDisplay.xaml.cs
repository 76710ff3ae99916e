/*
 * User control that holds a unit, three flags, a list of ints, a collection of
 * JJF1184_CalibrationFurnacePositionRoundSetPointData items and two widths as dependency
 * properties. ChangeSingleWidth watches OveralWidth and the collection property and derives
 * SingleWidth from them: the overall width divided by the item count, or 80 when the collection is
 * missing or empty. No other member holds logic.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CalibratingFurnace
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.Util;

    /// <summary>
    /// JJF1184_2007_CalibrationFurnaceOriginalDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1184_2007_CalibrationFurnaceOriginalDataDisplay : UserControl
    {
        /// <summary>
        /// IsRoundTrip starts false and is not read anywhere in this class.
        /// </summary>
        public static readonly DependencyProperty IsRoundTripProperty =
            DependencyProperty.Register("IsRoundTrip", typeof(bool), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(false));

        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The empty collection in the metadata is created once for the type, so instances that
        /// never assign this property all read the same object. Only assigning a new collection
        /// triggers ChangeSingleWidth; Add or Remove on the current one does not.
        /// </summary>
        public static readonly DependencyProperty PositionSetPointDatasProperty =
            DependencyProperty.Register(
                "PositionSetPointDatas",
                typeof(ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>),
                typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay),
                new PropertyMetadata(new ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>(), ChangeSingleWidth));

        public static readonly DependencyProperty IsRadialTestProperty =
            DependencyProperty.Register("IsRadialTest", typeof(bool), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// Unlike the other flags, editing defaults to enabled.
        /// </summary>
        public static readonly DependencyProperty IsEnableEditProperty =
            DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(true));

        /// <summary>
        /// This default list is one object shared across instances that leave the property unset.
        /// </summary>
        public static readonly DependencyProperty SequenceNumberListProperty =
            DependencyProperty.Register("SequenceNumberList", typeof(ObservableCollection<int>), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(new ObservableCollection<int>()));

        /// <summary>
        /// Both this property and PositionSetPointDatas trigger ChangeSingleWidth. No callback runs
        /// for defaults, so SingleWidth stays at its own default of 0 until one of them changes.
        /// </summary>
        public static readonly DependencyProperty OveralWidthProperty =
            DependencyProperty.Register("OveralWidth", typeof(double), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(0d, ChangeSingleWidth));

        /// <summary>
        /// Derived value. Writing it directly is allowed, but ChangeSingleWidth replaces it on the
        /// next change of OveralWidth or PositionSetPointDatas.
        /// </summary>
        public static readonly DependencyProperty SingleWidthProperty =
            DependencyProperty.Register("SingleWidth", typeof(double), typeof(JJF1184_2007_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(0d));

        public JJF1184_2007_CalibrationFurnaceOriginalDataDisplay()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The CLR wrappers forward to GetValue and SetValue only. Bindings set the dependency
        /// property without calling them, so validation or side effects belong in metadata
        /// callbacks instead.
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
        /// The changed value in e is not used. Reading both current properties makes either trigger
        /// produce the same width.
        /// </summary>
        private static void ChangeSingleWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataDispaly = d as JJF1184_2007_CalibrationFurnaceOriginalDataDisplay;
            // Divides only when there is at least one item. For example, OveralWidth 450 with 3
            // items makes SingleWidth 150; OveralWidth 0 with any items makes it 0.
            if (dataDispaly != null && dataDispaly.PositionSetPointDatas != null && dataDispaly.PositionSetPointDatas.Count > 0)
            {
                dataDispaly.SingleWidth = dataDispaly.OveralWidth / dataDispaly.PositionSetPointDatas.Count;
            }
            else
            {
                // With no collection or no items, SingleWidth is fixed at 80 and OveralWidth has
                // no effect.
                dataDispaly.SingleWidth = 80;
            }
        }
    }
}
