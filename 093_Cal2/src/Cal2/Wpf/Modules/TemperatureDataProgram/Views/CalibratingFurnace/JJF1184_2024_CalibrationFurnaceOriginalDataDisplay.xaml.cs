/*
 * A WPF user control that shows the original calibration-furnace readings for each position, with
 * all of its inputs exposed as dependency properties so XAML can bind to them. The round-trip,
 * radial-test and edit flags, the unit text and the sequence number list are stored values with no
 * logic attached. SingleWidth is the one derived value. Whenever the position collection or the
 * overall width is replaced, a shared callback splits the overall width evenly across the
 * positions. If there are no positions, it uses a fixed width instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CalibratingFurnace
{
    /// <summary>
    /// JJF1184_2024_CalibrationFurnaceOriginalDataDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class JJF1184_2024_CalibrationFurnaceOriginalDataDisplay : UserControl
    {

        public static readonly DependencyProperty IsRoundTripProperty =
            DependencyProperty.Register("IsRoundTrip", typeof(bool),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(false));

        /// <summary>
        /// 是否正反行程
        /// </summary>
        public bool IsRoundTrip
        {
            get { return (bool)GetValue(IsRoundTripProperty); }
            set { SetValue(IsRoundTripProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(string),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(""));

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }

        }

        /// <summary>
        /// Setting this property runs ChangeSingleWidth, so assigning a new collection recomputes
        /// SingleWidth. Adding or removing items in the current collection raises no property
        /// change, so SingleWidth stays as it was.
        /// </summary>
        public static readonly DependencyProperty PositionSetPointDatasProperty =
            DependencyProperty.Register("PositionSetPointDatas", typeof(ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(new ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>(),ChangeSingleWidth));
        /// <summary>
        /// 校准组
        /// </summary>
        public ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> PositionSetPointDatas
        {
            get { return (ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>)GetValue(PositionSetPointDatasProperty); }
            set { SetValue(PositionSetPointDatasProperty, value); }
        }

        public static readonly DependencyProperty IsRadialTestProperty =
            DependencyProperty.Register("IsRadialTest", typeof(bool),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(false));
        /// <summary>
        /// 是否径向试验
        /// </summary>
        public bool IsRadialTest
        {
            get { return (bool)GetValue(IsRadialTestProperty); }
            set { SetValue(IsRadialTestProperty, value); }
        }

        /// <summary>
        /// Editing defaults to enabled (true), unlike the round-trip and radial-test flags, which
        /// default to false.
        /// </summary>
        public static readonly DependencyProperty IsEnableEditProperty =
          DependencyProperty.Register("IsEnableEdit", typeof(bool),
           typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(true));
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            get { return (bool)GetValue(IsEnableEditProperty); }
            set { SetValue(IsEnableEditProperty, value); }
        }

        public static readonly DependencyProperty SequenceNumberListProperty =
            DependencyProperty.Register("SequenceNumberList", typeof(ObservableCollection<int>),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(new ObservableCollection<int>()));

        /// <summary>
        /// 序号列表
        /// </summary>
        public ObservableCollection<int> SequenceNumberList
        {
            get { return (ObservableCollection<int>)GetValue(SequenceNumberListProperty); }
            set { SetValue(SequenceNumberListProperty, value); }
        }
        /// <summary>
        /// This property is wired to the same callback as PositionSetPointDatas, so a new total
        /// width is divided again across the current number of positions.
        /// </summary>
        public static readonly DependencyProperty OveralWidthProperty =
            DependencyProperty.Register("OveralWidth", typeof(double),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(0d, ChangeSingleWidth));
        /// <summary>
        /// 总宽
        /// </summary>
        public double OveralWidth
        {
            get { return (double)GetValue(OveralWidthProperty); }
            set { SetValue(OveralWidthProperty, value); }
        }

        /// <summary>
        /// ChangeSingleWidth writes this value. A value set directly lasts only until
        /// PositionSetPointDatas or OveralWidth next changes.
        /// </summary>
        public static readonly DependencyProperty SingleWidthProperty =
            DependencyProperty.Register("SingleWidth", typeof(double),
                typeof(JJF1184_2024_CalibrationFurnaceOriginalDataDisplay), new PropertyMetadata(0d));

        /// <summary>
        /// 每列宽
        /// </summary>
        public double SingleWidth
        {
            get { return (double)GetValue(SingleWidthProperty); }
            set { SetValue(SingleWidthProperty, value); }
        }

        /// <summary>
        /// This callback serves both triggering properties. It reads the current values of both
        /// from the control rather than e.NewValue, so the result is the same whichever one
        /// changed.
        /// </summary>
        private static void ChangeSingleWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as JJF1184_2024_CalibrationFurnaceOriginalDataDisplay;
            if (uc != null && uc.PositionSetPointDatas != null && uc.PositionSetPointDatas.Any())
            {
                // For example, OveralWidth 600 with 4 positions gives 150 per column. If
                // OveralWidth is still at its default of 0, every column gets 0.
                uc.SingleWidth = uc.OveralWidth / (uc.PositionSetPointDatas.Count);
            }
            else
            {
                // When there are no positions, whether the collection is null or empty, columns
                // fall back to a fixed width of 80.
                uc.SingleWidth = 80;
            }
        }
        public JJF1184_2024_CalibrationFurnaceOriginalDataDisplay()
        {
            // This loads the XAML layout. The dependency property defaults from the registrations
            // above already apply before any binding sets them.
            InitializeComponent();
        }

    }
}
