/*
 * Drives one unit-under-test panel in a blood pressure simulator calibration program, covering
 * four test items: simulated blood pressure range, pressure readings repeatability, pulse rate
 * error and air tightness. Bound properties expose one chart line per item, along with the
 * selected set point and TextBox editing commands for the view. During a test, pressure samples
 * are written to per-item CSV files through up to two StreamWriters guarded by csvLock, and a
 * RealTimeWaveformDetector turns the samples into waveform segments whose amplitudes and periods
 * go into the current set point data. Selecting a set point rebuilds its chart and reloads its CSV
 * file. An Init*Chart method must run before the matching update method, because it creates the
 * detector and picks the set point those methods use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;
using System.Linq;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.IO;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    public class BloodPressureSimulatorTestPanelViewModel : UUTTestPanelViewModelBase
    {
        /// <summary>
        /// Path of the file most recently opened by InitWriter. LoadCacheData builds its own local
        /// path with the same name and does not read this field.
        /// </summary>
        private string csvFilePath;
        /// <summary>
        /// Primary CSV writer, used when isSecondWriter is false. It stays null until InitWriter
        /// opens it and after CloseWriter releases it, and WriteDataToCsv skips writing while it is
        /// null.
        /// </summary>
        private StreamWriter csvWriter;
        /// <summary>
        /// Second CSV writer, selected by isSecondWriter = true, so that two item files can be open
        /// and written at the same time.
        /// </summary>
        private StreamWriter csvWriter2;
        /// <summary>
        /// Serialises WriteDataToCsv and CloseWriter for both writers, so a batch is never written
        /// to a writer that is being closed under the same lock.
        /// </summary>
        private readonly object csvLock = new object();
        /// <summary>
        /// Zero point for the relative-time CSV column and for each chart point's TimeLong. Every
        /// Init*Chart method resets it, so it always belongs to whichever chart was initialised
        /// last.
        /// </summary>
        private DateTime chartStartTime;
        /// <summary>
        /// Set by InitPressureRepeatabilityChart so that IsPressureRepeatabilityEnd discards the
        /// first batch that yields segments and only counts the batches after it.
        /// </summary>
        bool IsIntialPressureRepeatabilitySegments = false;
        /// <summary>
        /// Set point chosen by index in InitSimulateBloodChart. It receives the amplitude points
        /// found by UpdateSimulateBloodPressureRangeAmplitude.
        /// </summary>
        BloodPressureSimulatorBloodRangeSetPointData currentSimulateBloodPressureRangeSetPointData = null;
        /// <summary>
        /// Repeatability set point chosen in InitPressureRepeatabilityChart.
        /// IsPressureRepeatabilityEnd writes each converted amplitude into it.
        /// </summary>
        BloodPressureSimulatorRepeatabilitySetPointData currentRepeatabilitySetPointData = null;
        /// <summary>
        /// Pulse rate set point chosen in InitPulseRateErrorChart. UpdatePulseRateErrorSegment
        /// passes waveform segments to it.
        /// </summary>
        BloodPressureSimulatorPulseRateErrorSetPointData currentPulsRateErrorSetPointData = null;
        /// <summary>
        /// (average, amplitude) points counted so far for the current repeatability set point.
        /// Reaching ten of them ends the measurement.
        /// </summary>
        private List<Point> currentPressureRepeatabilitySegments;
        /// <summary>
        /// Like IsIntialPressureRepeatabilitySegments, but for pulse rate error: the first batch
        /// that produces segments after init is discarded.
        /// </summary>
        bool IsIntialPulsRate = false;
        /// <summary>
        /// One detector shared by every item. It is null until an Init*Chart method creates it, and
        /// each such method replaces it, so segment state never carries over from one item or set
        /// point to the next.
        /// </summary>
        RealTimeWaveformDetector detector = null;
        /// <summary>
        /// File name templates, where {0} is the set point index, so each set point of an item has
        /// its own file inside the test data's directory.
        /// </summary>
        public const string SimulateBloodPressureRangePath = "SimulateBloodPressureRange_{0}.csv";
        public const string SimulateBloodPressureRangeAmplitudePath = "SimulateBloodPressureRangeAmplitude_{0}.csv";
        public const string PressureRepeatabilityPath = "PressureRepeatability_{0}.csv";
        public const string PulseRateErrorPath = "PulseRateError_{0}.csv";
        /// <summary>
        /// Air tightness has a single file with no index; GetCSVFileName ignores the index for it.
        /// </summary>
        public const string AirTightnessDataSavePath = "AirTightnessData.csv";

        #region 绑定属性和方法
        private int _SelectTabIndex = 0;
        public int SelectTabIndex
        {
            get { return _SelectTabIndex; }
            set
            {
                SetPropertyValue(ref _SelectTabIndex, value, () => SelectTabIndex);
            }
        }

        /// <summary>
        /// Starts true, and InitSimulateBloodChart sets it back to true every time the chart is
        /// rebuilt.
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeChart = true;
        /// <summary>
        /// 是否自动跟踪更新弹速满量程测量的Chart
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeChart
        {
            get { return _IsAutoTraceOfSimulateBloodPressureRangeChart; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeChart, value, () => IsAutoTraceOfSimulateBloodPressureRangeChart); }
        }

        /// <summary>
        /// Holds the single range line shown by the chart. InitSimulateBloodChart clears it and
        /// adds a fresh line, and the private setter keeps the view from swapping the collection
        /// itself.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeLines
        {
            get { return _SimulateBloodPressureRangeLines; }
            private set
            {
                SetPropertyValue(ref _SimulateBloodPressureRangeLines, value, () => SimulateBloodPressureRangeLines);
            }
        }

        /// <summary>
        /// InitSimulateBloodChart replaces it with a new empty line. AppendTmpPoints writes to
        /// whatever instance this property holds at the time of the call.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeLine
        {
            get { return _SimulateBloodPressureRangeLine; }
            set
            {
                SetPropertyValue(ref _SimulateBloodPressureRangeLine, value, () => SimulateBloodPressureRangeLine);
            }
        }
        /// <summary>
        /// Set to true by InitSimulateBloodChart together with the range chart's flag.
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChart;
        /// <summary>
        /// 是否自动跟踪更新弹速满量程测量的Chart
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChart
        {
            get { return _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChart; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChart, value, () => IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChart); }
        }   /// <summary>
            /// 添加每个A/B/C点的曲线 每个图独立
            /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeAmplitudeLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Shows the amplitude samples that UpdateSimulateBloodPressureRangeAmplitude extracts from
        /// detected segments, and the cached amplitude file when a set point is reselected.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeAmplitudeLines
        {
            get { return _SimulateBloodPressureRangeAmplitudeLines; }
            private set
            {
                SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLines, value, () => SimulateBloodPressureRangeAmplitudeLines);
            }
        }

        /// <summary>
        /// Replaced by a new empty line on each InitSimulateBloodChart call, so amplitudes from one
        /// set point never mix with those of another.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeAmplitudeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeAmplitudeLine
        {
            get { return _SimulateBloodPressureRangeAmplitudeLine; }
            set
            {
                SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLine, value, () => SimulateBloodPressureRangeAmplitudeLine);
            }
        }
        /// <summary>
        /// Index into RangeSetPointData. Negative values, for example when nothing is selected,
        /// make the selection handler return before anything is reset.
        /// </summary>
        private int _SelectSimulateBloodPressureRangeIndex = 0;
        public int SelectSimulateBloodPressureRangeIndex
        {
            get { return _SelectSimulateBloodPressureRangeIndex; }
            set
            {
                SetPropertyValue(ref _SelectSimulateBloodPressureRangeIndex, value, () => SelectSimulateBloodPressureRangeIndex);
            }
        }

        /// <summary>
        /// Set to true by InitPressureRepeatabilityChart.
        /// </summary>
        private bool _IsAutoTraceOfRepeatabilityChart;
        /// <summary>
        /// 是否自动跟踪重复性的Chart
        /// </summary>
        public bool IsAutoTraceOfRepeatabilityChart
        {
            get { return _IsAutoTraceOfRepeatabilityChart; }
            set { SetPropertyValue(ref _IsAutoTraceOfRepeatabilityChart, value, () => IsAutoTraceOfRepeatabilityChart); }
        }

        /// <summary>
        /// Holds the single repeatability line; InitPressureRepeatabilityChart clears it and adds a
        /// new line.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PressureRepeatabilityAmplitudeLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PressureRepeatabilityAmplitudeLines
        {
            get { return _PressureRepeatabilityAmplitudeLines; }
            private set
            {
                SetPropertyValue(ref _PressureRepeatabilityAmplitudeLines, value, () => PressureRepeatabilityAmplitudeLines);
            }
        }

        /// <summary>
        /// Target of AppendTmpPoints for the PressureRepeatability item; it is replaced on every
        /// repeatability chart init.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _PressureRepeatabilityAmplitudeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> PressureRepeatabilityAmplitudeLine
        {
            get { return _PressureRepeatabilityAmplitudeLine; }
            set
            {
                SetPropertyValue(ref _PressureRepeatabilityAmplitudeLine, value, () => PressureRepeatabilityAmplitudeLine);
            }
        }
        /// <summary>
        /// Index into RepeatabilitySetPointData; a negative value skips the chart reset and the
        /// reload.
        /// </summary>
        private int _SelectPressureRepeatabilityIndex = 0;
        public int SelectPressureRepeatabilityIndex
        {
            get { return _SelectPressureRepeatabilityIndex; }
            set
            {
                SetPropertyValue(ref _SelectPressureRepeatabilityIndex, value, () => SelectPressureRepeatabilityIndex);
            }
        }


        /// <summary>
        /// Set to true by InitPulseRateErrorChart.
        /// </summary>
        private bool _IsAutoTraceOfPulseRateErrorChart;
        /// <summary>
        /// 是否自动跟踪脉率误差的Chart
        /// </summary>
        public bool IsAutoTraceOfPulseRateErrorChart
        {
            get { return _IsAutoTraceOfPulseRateErrorChart; }
            set { SetPropertyValue(ref _IsAutoTraceOfPulseRateErrorChart, value, () => IsAutoTraceOfPulseRateErrorChart); }
        }

        /// <summary>
        /// Holds the single pulse rate error line, rebuilt by InitPulseRateErrorChart.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PulseRateErrorAmplitudeLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PulseRateErrorAmplitudeLines
        {
            get { return _PulseRateErrorAmplitudeLines; }
            private set
            {
                SetPropertyValue(ref _PulseRateErrorAmplitudeLines, value, () => PulseRateErrorAmplitudeLines);
            }
        }

        /// <summary>
        /// Target of AppendTmpPoints for the PulseRateError item.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _PulseRateErrorAmplitudeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> PulseRateErrorAmplitudeLine
        {
            get { return _PulseRateErrorAmplitudeLine; }
            set
            {
                SetPropertyValue(ref _PulseRateErrorAmplitudeLine, value, () => PulseRateErrorAmplitudeLine);
            }
        }
        /// <summary>
        /// Index into PulseRateErrorSetPointData; a negative value skips the chart reset and the
        /// reload.
        /// </summary>
        private int _SelectPulseRateErrorIndex = 0;
        public int SelectPulseRateErrorIndex
        {
            get { return _SelectPulseRateErrorIndex; }
            set
            {
                SetPropertyValue(ref _SelectPulseRateErrorIndex, value, () => SelectPulseRateErrorIndex);
            }
        }

        /// <summary>
        /// Set to true by InitPressureChartOfAirTightnessTestItem.
        /// </summary>
        private bool _IsAutoTraceOfAirTightnessChart;
        /// <summary>
        /// 是否自动跟踪压力Chart
        /// </summary>
        public bool IsAutoTraceOfAirTightnessChart
        {
            get { return _IsAutoTraceOfAirTightnessChart; }
            set { SetPropertyValue(ref _IsAutoTraceOfAirTightnessChart, value, () => IsAutoTraceOfAirTightnessChart); }
        }
        /// <summary>
        /// Unlike the other lines, this one starts null and is only created in
        /// InitPressureChartOfAirTightnessTestItem. That method must therefore run before air
        /// tightness points are appended.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _AirTightnessLine;
        /// <summary>
        /// 气密性曲线
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> AirTightnessLine
        {
            get { return _AirTightnessLine; }
            set
            {
                SetPropertyValue(ref _AirTightnessLine, value, () => AirTightnessLine);
            }
        }

        /// <summary>
        /// Holds the single air tightness line. Unlike the other line collections, it has a public
        /// setter.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _AirTightnessLines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> AirTightnessLines
        {
            get { return _AirTightnessLines; }
            set
            {
                SetPropertyValue(ref _AirTightnessLines, value, () => AirTightnessLines);
            }
        }

        /// <summary>
        /// Holds the two dashed horizontal markers added by
        /// InitChartMarkLineOfAirTightnessTestItem. The chart init clears it, so the markers must
        /// be added after that init.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> _AirTightnessLiveDataMarkLines = new Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// 实时数据Chart的标记线
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>> AirTightnessLiveDataMarkLines
        {
            get { return _AirTightnessLiveDataMarkLines; }
            private set
            {
                SetPropertyValue(ref _AirTightnessLiveDataMarkLines, value, () => AirTightnessLiveDataMarkLines);
            }
        }

        /// <summary>
        /// Expressed in DutStaticPressureInputUnit. DutStaticPressureInputValueChanged converts it
        /// into UUTValue in the DUT unit.
        /// </summary>
        private double _DutStaticPressureInputValue;
        /// <summary>
        /// 被检仪表静态压力输入
        /// </summary>
        public double DutStaticPressureInputValue
        {
            get { return _DutStaticPressureInputValue; }
            set
            {
                SetPropertyValue(ref _DutStaticPressureInputValue, value, () => DutStaticPressureInputValue);
            }
        }

        /// <summary>
        /// Unit of DutStaticPressureInputValue. Changing it recomputes the input value from
        /// UUTValue instead of changing UUTValue.
        /// </summary>
        private string _DutStaticPressureInputUnit;
        /// <summary>
        /// 被检仪表静态压力设置值单位
        /// </summary>
        public string DutStaticPressureInputUnit
        {
            get { return _DutStaticPressureInputUnit; }
            set
            {
                SetPropertyValue(ref _DutStaticPressureInputUnit, value, () => DutStaticPressureInputUnit);
            }
        }

        /// <summary>
        /// Unit that the air tightness set point is converted into by
        /// AirTighnessDataInputUnitChanged.
        /// </summary>
        private string _AirTighnessDataInputUnit;
        /// <summary>
        /// 被检仪表的气密性数据单位
        /// </summary>
        public string AirTighnessDataInputUnit
        {
            get { return _AirTighnessDataInputUnit; }
            set
            {
                SetPropertyValue(ref _AirTighnessDataInputUnit, value, () => AirTighnessDataInputUnit);
            }
        }

        /// <summary>
        /// Text already rounded to the UUT resolution digits by DecimalDigitsRound.Round.
        /// </summary>
        private string _InitialPressureValueOfAirTighness;
        /// <summary>
        /// 气密性起始压力输入值
        /// </summary>
        public string InitialPressureValueOfAirTighness
        {
            get { return _InitialPressureValueOfAirTighness; }
            set
            {
                SetPropertyValue(ref _InitialPressureValueOfAirTighness, value, () => InitialPressureValueOfAirTighness);
            }
        }

        /// <summary>
        /// AirTighnessDataInputUnitChanged sets it to the same text as the initial value.
        /// </summary>
        private string _EndPressureValueOfAirTighness;
        /// <summary>
        /// 气密性结束压力输入值
        /// </summary>
        public string EndPressureValueOfAirTighness
        {
            get { return _EndPressureValueOfAirTighness; }
            set
            {
                SetPropertyValue(ref _EndPressureValueOfAirTighness, value, () => EndPressureValueOfAirTighness);
            }
        }

        private double _AirTighnessTestDuration;
        /// <summary>
        /// 气密性实验时长
        /// </summary>
        public double AirTighnessTestDuration
        {
            get { return _AirTighnessTestDuration; }
            set
            {
                SetPropertyValue(ref _AirTighnessTestDuration, value, () => AirTighnessTestDuration);
            }
        }

        /// <summary>
        /// 被检仪表静态压力输入范围值改变处理命令
        /// </summary>
        public IDelegateCommand DutStaticPressureInputValueChangedCommand { get; private set; }

        /// <summary>
        /// 被检仪表静态压力单位改变处理命令
        /// </summary>
        public IDelegateCommand DutStaticPressureInputUnitChangedCommand { get; private set; }

        /// <summary>
        /// 被检仪表的气密性数据单位改变处理命令
        /// </summary>
        public IDelegateCommand AirTighnessDataInputUnitChangedCommand { get; private set; }

        /// <summary>
        /// 数据失去焦点命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// 鼠标左键双击命令
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }


        /// <summary>
        /// 失去键盘焦点命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }


        /// <summary>
        /// 鼠标离开命令
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// 弹速满量程更改测试项的测试点选择改变命令
        /// </summary>
        public IDelegateCommand SimulateBloodPressureRangeSetPointSelectChangedCommand { get; private set; }

        /// <summary>
        /// 重复性更改测试项的测试点选择改变命令
        /// </summary>
        public IDelegateCommand RepeatabilitySetPointSelectChangedCommand { get; private set; }

        /// <summary>
        /// 热忱误差更改测试项的测试点选择改变命令
        /// </summary>
        public IDelegateCommand PulseRateErrorSetPointSelectChangedCommand { get; private set; }

        /// <summary>
        /// 设置弹速范围测试项数据中判定通过的命令
        /// </summary>
        public IDelegateCommand SetPassResultOfSimulateBloodPressureRangeSetPointDataCommand { get; private set; }

        /// <summary>
        /// 设置弹速范围测试项数据中判定不通过的命令
        /// </summary>
        public IDelegateCommand SetUnPassResultOfSimulateBloodPressureRangeSetPointDataCommand { get; private set; }

        /// <summary>
        /// Only wires the commands to private handlers; test data, charts, the detector and the
        /// writers are all created later by the initialisation methods.
        /// </summary>
        public BloodPressureSimulatorTestPanelViewModel(
            UUTBaseInfo uutInfo,
            TestProgramConfiguration testConfig,
            PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            #region 记录CalibrationDataDoubleClickCommand和CalibrationDataLostKeyBoardFocusCommand命令,进行初始化拷贝
            // These four commands take an object parameter and act only when it is a TextBox (or,
            // for lost focus, a set point data object). Together they make a grid cell switch
            // between a read-only display and edit mode.
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
            #endregion

            //弹速满量程更改测试项的测试点选择改变命令
            this.SimulateBloodPressureRangeSetPointSelectChangedCommand = new DelegateCommand(SimulateBloodPressureRangeSetPointSelectChanged);
            this.RepeatabilitySetPointSelectChangedCommand = new DelegateCommand(RepeatabilitySetPointSelectChanged);
            this.PulseRateErrorSetPointSelectChangedCommand = new DelegateCommand(PulseRateErrorSetPointSelectChanged);


            //设置弹速范围测试项数据中判定通过的命令
            this.SetPassResultOfSimulateBloodPressureRangeSetPointDataCommand = new DelegateCommand<object>(SetPassResultOfSimulateBloodPressureRangeSetPointData);

            //设置弹速范围测试项数据中判定不通过的命令
            this.SetUnPassResultOfSimulateBloodPressureRangeSetPointDataCommand = new DelegateCommand<object>(SetUnPassResultOfSimulateBloodPressureRangeSetPointData);

            //被检仪表静态压力输入范围值改变处理命令
            this.DutStaticPressureInputValueChangedCommand = new DelegateCommand(DutStaticPressureInputValueChanged);

            //被检仪表静态压力单位改变处理命令
            this.DutStaticPressureInputUnitChangedCommand = new DelegateCommand(DutStaticPressureInputUnitChanged);

            //被检仪表的气密性数据单位改变处理命令
            this.AirTighnessDataInputUnitChangedCommand = new DelegateCommand(AirTighnessDataInputUnitChanged);
        }
        /// <summary>
        /// 鼠标离开命令
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataMouseLeave(object obj)
        {
            // Lets a TextBox take focus only while it is editable, so a cell that has gone back to
            // read-only can no longer be focused once the mouse leaves it.
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                txt.Focusable = !txt.IsReadOnly;
            }
        }
        /// <summary>
        /// 失去键盘焦点命令
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            // Returns the cell to display mode: a transparent background, centred text, read-only
            // and not focusable.
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                // Alpha 0 makes the brush fully transparent whatever its RGB values are.
                txt.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));//背景透明
                txt.TextAlignment = TextAlignment.Center;
                txt.IsReadOnly = true;
                txt.Focusable = false;
            }
        }

        /// <summary>
        /// 鼠标左键双击命令
        /// </summary>
        /// <param name="obj"></param>
        private void CalibrationDataDoubleClick(object obj)
        {
            // Enters edit mode on double click. SelectAll means the first keystroke replaces the
            // whole value. Focusability is restored afterwards by the mouse-leave handler, which
            // reads IsReadOnly.
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                txt.IsReadOnly = false;
                txt.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));//背景变白
                txt.TextAlignment = TextAlignment.Left;
                txt.SelectAll();
            }
        }

        /// <summary>
        /// 数据失去焦点命令
        /// </summary>
        /// <param name="sender"></param>
        private void CalibrationDataLostFocus(object sender)
        {
            // Only RoundTripBloodPressureSimulatorSetPointData is handled; any other argument is
            // ignored.
            if (sender is RoundTripBloodPressureSimulatorSetPointData)
            {
                // Through the base DispatcherInvoke, the steps run in order: copy the edit into
                // the test data, recalculate the set point, stamp its finish time, then let the
                // program check whether calibration is complete. The check has to come last
                // because it depends on the recalculated result.
                base.DispatcherInvoke(new Action(() =>
                {
                    (base.UUTTestData as JJF1626_2017_TestData).AssignmentData(sender as RoundTripBloodPressureSimulatorSetPointData); //将编辑的数据赋给UUTTestData
                    (sender as RoundTripBloodPressureSimulatorSetPointData).Calculate();//报数据重新进行计算
                    (sender as RoundTripBloodPressureSimulatorSetPointData).FinishTestDate = DateTime.Now;//设置完成时间
                    (TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel).IsCalibratUUtFinshed();//判断是否完成校准
                }));
            }
        }

        /// <summary>
        /// 编辑UUTInfo数据
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // A round trip through BuildInfo and LoadUUTInfo yields a copy, so the dialog edits a
            // UUT built from a copy and the current UUTInfo is untouched until OK.
            // _tempUUTBaseInfo keeps the pre-edit values that IsIndictorInfoChange compares
            // against.
            BloodPressureSimulatorInfo oldInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as BloodPressureSimulatorInfo;
            //1. 对临时UUTBaseInfo数据进行初始化 
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(oldInfo.BuildInfo());

            //2. 将UUTBaseInfo转换为UUT，因为UUTBasInfo为不可数据库查询的类
            Cal2.DomainModel.UUT uut = (this._tempUUTBaseInfo as BloodPressureSimulatorInfo).ConvertToUUT();
            //如果UUTInfo的UUT不为空则将UUT的CalProfileData赋值，不然可能的测试模块属性将会丢失
            if (null != UUTInfo.UUT)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;

            //3. 将UUT作为实例化编辑模块的参数
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, null,
                base.TestConfiguration.Configuration, base.TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
                IsSaveToDatabase = !(this.TestProgramViewModel.IsGen2Recognizer && this.TestProgramViewModel.IsRecognizingMultipleDutInfo)
            };

            //编辑弹窗
            bool? flag = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", editUUTViewModel,
                                         TestProgramViewModel.View, base.TestProgramViewModel.MyWindow);

            //判断保存修改按钮是否被点击
            if (flag != null && flag.Value)
            {
                // dialogResult becomes true only on OK; on cancel it keeps the caller's value and
                // UUTInfo is unchanged.
                dialogResult = true;
                //重新赋值被检仪表类
                oldInfo = UUTBaseInfo.CreateInstance(uut) as BloodPressureSimulatorInfo;
                // If CreateInstance does not produce a BloodPressureSimulatorInfo, UUTInfo is kept
                // even though dialogResult is already true.
                if (oldInfo != null)
                {
                    // UUTInfo is replaced before the base EditUUTInfo runs, so the base logic sees
                    // the edited unit.
                    this.UUTInfo = oldInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// 判断被检表信息是否发生变化
        /// </summary>
        /// <returns></returns>
        public override bool IsIndictorInfoChange()
        {
            // Compares the snapshot taken by EditUUTInfo with a fresh copy of the current UUTInfo.
            // Only sensor type ID, range, accuracy and resolution count, and any single difference
            // returns true. EditUUTInfo must have run first, because it fills _tempUUTBaseInfo.
            BloodPressureSimulatorInfo tempUUT = this._tempUUTBaseInfo as BloodPressureSimulatorInfo;
            BloodPressureSimulatorInfo tUUT = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as BloodPressureSimulatorInfo;
            bool isChange = false;
            //压力传感器类型
            if (tempUUT.SensorType.TypeID != tUUT.SensorType.TypeID)
                isChange = true;

            //量程范围
            if (tempUUT.Range != tUUT.Range)
                isChange = true;

            //准确度
            if (tempUUT.Accuracy != tUUT.Accuracy)
                isChange = true;

            //分辨率
            if (tempUUT.Resolution != tUUT.Resolution)
                isChange = true;
            // All four checks always run; the result is true when at least one of them differs.
            return isChange;
        }

        /// <summary>
        /// 设置UUT数据输入框的格式和值
        /// </summary>
        public override void SetUUTDataFormat()
        {
            // Rounding the resolution to 7 decimals keeps it within what the format table below
            // can represent. If GetDataDigits returns 2 for a resolution of 0.01, the input format
            // becomes "0.00".
            BloodPressureSimulatorInfo pressureGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;
            double pres = Math.Round(pressureGaugeInfo.Resolution, 7);
            int digits = DecimalDigitsRound.GetDataDigits(pres);

            // The entries cover 0 to 7 decimal places, so digits is used directly as the index; a
            // digit count above 7 has no entry.
            string[] format = new string[]
            {
                "0",
                "0.0",
                "0.00",
                "0.000",
                "0.0000",
                "0.00000",
                "0.000000",
                "0.0000000",
            };
            // The interval string drops the leading zero: for example, a rounded resolution "0.01"
            // becomes ".01".
            base.UUTDataInputInterval = DecimalDigitsRound.Round(pres, digits).Replace("0.", ".");
            base.UUTDataInputFormat = format[digits];
        }

        /// <summary>
        /// UUT的值用分辨力规则计算后的值
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public string RoundUUTValue(double d)
        {
            // NaN, meaning a value not measured yet, becomes an empty string so the cell shows
            // blank instead of "NaN".
            if (double.IsNaN(d))
            {
                return "";
            }
            BloodPressureSimulatorInfo pressureGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;
            // Uses the same resolution-based digit count as the input format, so displayed values
            // match what the input box accepts.
            int digits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);
            return DecimalDigitsRound.Round(d, digits);
        }

        /// <summary>
        /// 输入数据的Control获得焦点处理方法
        /// </summary>
        /// <param name="e"></param>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            // handleNumericUpDownGetFocus stops re-entry: while this handler sets the current
            // panel and repaints the input backgrounds, any nested focus event is simply marked
            // handled.
            NumericUpDown numericUpDown = e.Source as NumericUpDown;
            if (numericUpDown == null || handleNumericUpDownGetFocus)
            {
                e.Handled = true;
                return;
            }

            // The flag is set before the calls that can raise focus events and cleared after them;
            // the event is marked handled on every path.
            handleNumericUpDownGetFocus = true;
            base.TestProgramViewModel.CurrentFocusUUTPanel = this;
            base.TestProgramViewModel.SetDataInputBackground();
            e.Handled = true;
            handleNumericUpDownGetFocus = false;
        }
        #endregion

        #region 继承UUTTestPanelViewModelBase状态测试数据实现方法

        /// <summary>
        /// Creates the simulator's test data (JJF1626-2017) for the UUT, profile and accuracy.
        /// </summary>
        protected TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, Cal2.DomainModel.Calibration.AccuracyGradesSetting accuracy)
        {
            // Always builds JJF1626_2017_TestData; UUT info that is not a
            // BloodPressureSimulatorInfo is passed on as null.
            return new JJF1626_2017_TestData(uutInfo as BloodPressureSimulatorInfo, profile, accuracy);
        }

        /// <summary>
        /// 外部导入的其他测试通道的数据赋值
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            // Does nothing unless other-item data exists. If UUTTestData is missing, it is created
            // first so the import has a target.
            if (this.OtherItemTestData != null)
            {
                if (this.UUTTestData == null)
                {
                    // Profile choice, in order: the program's current profile, then one rebuilt
                    // from the UUT's stored CalProfileData, and otherwise a new
                    // PressureCalibrationProfile.
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else if (this.UUTInfo.UUT != null && this.UUTInfo.UUT.CalProfileData != null)
                    {
                        //根据UUT历史校准记录创建一个校准规程实例
                        profile = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTInfo.UUT.CalProfileData);

                        // This is an exact type test. A profile rebuilt as the plain base class
                        // skips the environment info, calibration date and verifier stamping.
                        if (profile.GetType() != typeof(CalibrationProfileBase))
                        {
                            GlobalDAO.GetEnvironmentInfo(profile);
                            profile.CalibrationDate = DateTime.Now;
                            profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                        }
                    }

                    // UUT
                    this.UUTTestData = CreateTestData(this.UUTInfo as BloodPressureSimulatorInfo, profile, null);
                }
                // Import always runs against UUTTestData, whether it already existed or was just
                // created.
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        /// <summary>
        /// 初始化UUTTestData
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile nothing is initialised, and any existing UUTTestData
            // keeps its old profile and items.
            if (this.TestProgramViewModel.CalibrationProfile != null)
            {
                BloodPressureSimulatorInfo pGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;

                if (this.UUTTestData == null)
                {
                    // UUT
                    this.UUTTestData = new JJF1626_2017_TestData(
                        UUTInfo as PressureGaugeInfo,
                        this.TestProgramViewModel.CalibrationProfile, null);
                }
                else
                {
                    // Existing test data is reused and only gets the new profile, so its ID stays
                    // the same and so do the CSV directory LoadCacheData and InitWriter use.
                    this.UUTTestData.Profile = this.TestProgramViewModel.CalibrationProfile;
                }

                //测试前重新初始化UUT的数据
                ObservableCollection<CalibrationItem> calibrationItems =
                    new ObservableCollection<CalibrationItem>
                    (
                        TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                        t => t.ServiceCondition == pGaugeInfo.ServiceCondition)
                    );

                // Only the calibration items whose ServiceCondition matches the UUT's are loaded
                // into the test data.
                this.UUTTestData.InitialCalibrationItems(calibrationItems);


                // OtherItemTestData receives the same profile and the same filtered item
                // collection, so both data sets describe the same items.
                if (this.OtherItemTestData != null)
                {
                    this.OtherItemTestData.Profile = this.TestProgramViewModel.CalibrationProfile;
                    // The panel's unit string comes from the lower range limit, and it is only set
                    // when OtherItemTestData exists.
                    this.UUTUnitString = pGaugeInfo.Range.Down.SUnit;

                    this.OtherItemTestData.InitialCalibrationItems(calibrationItems);
                }
            }
        }


        /// <summary>
        /// 初始化OtherItemTestData
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            // With no record, or with a record that has neither as-left nor as-found data, the
            // method starts fresh. Otherwise it reuses stored data, preferring as-left over
            // as-found.
            BloodPressureSimulatorInfo pressureGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                // UUT
                this.OtherItemTestData = new JJF1626_2017_TestData(
                    pressureGaugeInfo,
                    this.TestProgramViewModel.CalibrationProfile, null);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
            }

            // Stored data always gets the current UUT info before its items are reinitialised.
            this.OtherItemTestData.UUTInfo = pressureGaugeInfo;
            //初始化UUT校准项
            this.OtherItemTestData.InitialCalibrationItems(
                                new ObservableCollection<CalibrationItem>(
                                TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where
                                (
                                    t => t.ServiceCondition == pressureGaugeInfo.ServiceCondition
                                )));
        }
        #endregion

        #region 质量控制
        /// <summary>
        /// 设置弹速范围测试项数据中判定通过的命令
        /// </summary>
        /// <param name="sender"></param>
        private void SetPassResultOfSimulateBloodPressureRangeSetPointData(object sender)
        {
            // The command argument is the Popup itself. It is closed in every case, and the result
            // is set only when its DataContext is a range set point.
            Popup popup = sender as Popup;
            if (popup != null)
            {
                popup.IsOpen = false;
                BloodPressureSimulatorBloodRangeSetPointData data = popup.DataContext as BloodPressureSimulatorBloodRangeSetPointData;
                if (data != null)
                {
                    // The manual flag is set together with the verdict, and it marks the Passed
                    // value as chosen by the user.
                    data.IsResultManuallyDetermined = true;
                    data.Passed = true;
                }
            }
        }

        /// <summary>
        /// 设置弹速满量程测试项数据中判定不通过的命令
        /// </summary>
        /// <param name="sender"></param>
        private void SetUnPassResultOfSimulateBloodPressureRangeSetPointData(object sender)
        {
            // Mirror of the pass command, setting Passed to false.
            Popup popup = sender as Popup;
            if (popup != null)
            {
                popup.IsOpen = false;
                BloodPressureSimulatorBloodRangeSetPointData data = popup.DataContext as BloodPressureSimulatorBloodRangeSetPointData;
                if (data != null)
                {
                    data.IsResultManuallyDetermined = true;
                    data.Passed = false;
                }
            }
        }

        #endregion

        #region 被检仪表静态压力处理器和气密性数据单位转换
        /// <summary>
        /// 被检仪表静态压力输入范围值改变处理命令
        /// </summary>
        private void DutStaticPressureInputValueChanged()
        {
            // Runs only when the program view model has a DUT unit and an input unit is chosen. It
            // converts the value into the DUT unit and rounds it to the resolution digits.
            BloodPressureSimulatorTestProgramViewModel btpVM = TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel;
            if (btpVM != null && !Unit.IsEmpty(btpVM.DUTUnit) && !String.IsNullOrEmpty(DutStaticPressureInputUnit))
            {
                BloodPressureSimulatorInfo pressureGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;
                int digits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);

                // For example, 1 kPa entered while the DUT unit is mmHg converts to about 7.50
                // mmHg, which is then rounded to the resolution digits.
                double tempUUTValue = UnitConverter.TransferUnit(DutStaticPressureInputValue, Unit.GetUnit(DutStaticPressureInputUnit), btpVM.DUTUnit);
                UUTValue = DecimalDigitsRound.RoundDouble(tempUUTValue, digits);
            }
        }

        /// <summary>
        /// 被检仪表静态压力单位改变处理命令
        /// </summary>
        private void DutStaticPressureInputUnitChanged()
        {
            // The reverse direction: UUTValue stays the master value, and a new input unit only
            // re-expresses it, so switching units never changes the measured value.
            BloodPressureSimulatorTestProgramViewModel btpVM = TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel;
            if (btpVM != null && !Unit.IsEmpty(btpVM.DUTUnit) && !String.IsNullOrEmpty(DutStaticPressureInputUnit))
            {
                BloodPressureSimulatorInfo pressureGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;
                int digits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);

                // Converts from the DUT unit into the newly selected input unit.
                double tempUUTValue = UnitConverter.TransferUnit(UUTValue, btpVM.DUTUnit, Unit.GetUnit(DutStaticPressureInputUnit));
                DutStaticPressureInputValue = DecimalDigitsRound.RoundDouble(tempUUTValue, digits);
            }
        }


        /// <summary>
        /// 被检仪表的气密性数据单位改变处理命令
        /// </summary>
        private void AirTighnessDataInputUnitChanged()
        {
            // Converts the profile's air tightness set point from the DUT unit into the chosen
            // unit. The profile is cast to BloodPressureSimulatorCalibrationProfile and used
            // without a null check.
            BloodPressureSimulatorTestProgramViewModel btpVM = TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel;
            if (btpVM != null && !Unit.IsEmpty(btpVM.DUTUnit) && !String.IsNullOrEmpty(AirTighnessDataInputUnit))
            {
                BloodPressureSimulatorInfo pressureGaugeInfo = UUTInfo as BloodPressureSimulatorInfo;
                int digits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);

                BloodPressureSimulatorCalibrationProfile profile = btpVM.CalibrationProfile as BloodPressureSimulatorCalibrationProfile;

                double airTightnessData = UnitConverter.TransferUnit(profile.AirTightnessSetPoint.SetPoint, btpVM.DUTUnit, Unit.GetUnit(AirTighnessDataInputUnit));
                //用最高值和最低值 -> 最初和最终
                //按分辨力取值
                InitialPressureValueOfAirTighness = DecimalDigitsRound.Round(airTightnessData, digits);
                // Both limits start at the same converted set point.
                EndPressureValueOfAirTighness = DecimalDigitsRound.Round(airTightnessData, digits);
            }
        }

        #endregion

        #region 测试项目的数据绑定
        /// <summary>
        /// 弹速满量程更改测试项的测试点选择改变
        /// </summary>
        public void SimulateBloodPressureRangeSetPointSelectChanged()
        {
            // Returns early while this item is the one currently under live control, so that
            // changing the selection mid-test does not reset its chart, detector or segment list.
            try
            {
                TestItemCalibrationPointSettings testItemCalibrationPointSettings = (TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel).CurrentControlTestItem;
                if (testItemCalibrationPointSettings != null && testItemCalibrationPointSettings.TestItemID == "SimulateBloodPressureRange")
                {
                    return;
                }

                // A valid index rebuilds both range charts and reloads the range file and the
                // amplitude file for that set point.
                if (SelectSimulateBloodPressureRangeIndex < 0) return;
                InitSimulateBloodChart(SelectSimulateBloodPressureRangeIndex);
                LoadCacheData(SelectSimulateBloodPressureRangeIndex, BloodPressureSimulatorItemType.SimulateBloodPressureRange);
                LoadCacheData(SelectSimulateBloodPressureRangeIndex, BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude);
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 重复性更改测试项的测试点选择改变
        /// </summary>
        public void RepeatabilitySetPointSelectChanged()
        {
            // Same pattern as the range handler, protecting the item
            // "BloodPressureReadingsRepeatability".
            try
            {
                TestItemCalibrationPointSettings testItemCalibrationPointSettings = (TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel).CurrentControlTestItem;

                if (testItemCalibrationPointSettings != null && testItemCalibrationPointSettings.TestItemID == "BloodPressureReadingsRepeatability")
                {
                    return;
                }
                if (SelectPressureRepeatabilityIndex < 0) return;
                InitPressureRepeatabilityChart(SelectPressureRepeatabilityIndex);
                LoadCacheData(SelectPressureRepeatabilityIndex, BloodPressureSimulatorItemType.PressureRepeatability);
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 热忱误差更改测试项的测试点选择改变
        /// </summary>
        public void PulseRateErrorSetPointSelectChanged()
        {
            // Same pattern, protecting the item "PulseRateError".
            try
            {
                TestItemCalibrationPointSettings testItemCalibrationPointSettings = (TestProgramViewModel as BloodPressureSimulatorTestProgramViewModel).CurrentControlTestItem;

                if (testItemCalibrationPointSettings != null && testItemCalibrationPointSettings.TestItemID == "PulseRateError")
                {
                    return;
                }
                if (SelectPulseRateErrorIndex < 0) return;
                InitPulseRateErrorChart(SelectPulseRateErrorIndex);
                LoadCacheData(SelectPulseRateErrorIndex, BloodPressureSimulatorItemType.PulseRateError);
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 气密性加载图表
        /// </summary>
        public void LoadAirTightnessChart()
        {
            // Air tightness has no set point list, so index 0 is passed and GetCSVFileName ignores
            // it.
            try
            {
                InitPressureChartOfAirTightnessTestItem();
                LoadCacheData(0, BloodPressureSimulatorItemType.AirTightness);
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }


        /// <summary>
        /// Does nothing until the test data exists and has an ID, because the ID names the CSV
        /// directory.
        /// </summary>
        private void LoadCacheData(int index, BloodPressureSimulatorItemType bloodPressureSimulatorItemType)
        {
            if (UUTTestData == null) return;
            if (string.IsNullOrEmpty(UUTTestData.ID)) return;

            // Path pattern: calibration process data directory / test data ID / item file name,
            // the same path InitWriter writes to.
            string fileName = GetCSVFileName(index, bloodPressureSimulatorItemType);
            string csvDirectory = Path.Combine(Cal2FileSystem.Instance.BLOODPRESSURESIMULATOR_CALPROCESSDATAS_DIR, UUTTestData.ID);
            string csvFilePath = Path.Combine(csvDirectory, fileName);
            // The file is read on the calling thread; only the chart append goes through
            // DispatcherInvoke.
            var data = LoadDataFromCsv(csvFilePath);

            DispatcherInvoke(new Action(() =>
            {
                AppendTmpPoints(data, bloodPressureSimulatorItemType);
            }));
        }

        /// <summary>
        /// Each data row holds three comma-separated columns: timestamp, milliseconds since chart
        /// start, and pressure, in the layout WriteDataToCsv writes.
        /// </summary>
        public List<Cal2Chart2DPoint> LoadDataFromCsv(string filePath)
        {
            List<Cal2Chart2DPoint> points = new List<Cal2Chart2DPoint>();

            try
            {
                // A missing file is normal for a set point that was never measured, and gives an
                // empty list.
                if (!File.Exists(filePath))
                    return points;  // 文件不存在时返回空集合

                var lines = File.ReadAllLines(filePath);

                var pressureWithTimestamps = new List<PointData>();

                // 跳过第一行表头，从第二行开始读取数据
                for (int i = 1; i < lines.Length; i++)
                {
                    var line = lines[i];
                    var values = line.Split(',');

                    // Rows with fewer than three fields are skipped. For example, a row
                    // "<timestamp>,1500,120.5" gives TimeLong 1.5 s and YValue 120.5.
                    if (values.Length >= 3)
                    {
                        points.Add(new Cal2Chart2DPoint()
                        {
                            TimeAt = DateTime.Parse(values[0]),
                            TimeLong = TimeSpan.FromMilliseconds(double.Parse(values[1])),
                            YValue = double.Parse(values[2])
                        });
                    }
                }

                return points;  // 返回读取到的数据
            }
            catch (Exception e)
            {
                // A parse error stops reading; the points parsed before the bad row are still
                // returned below.
                Cal2Logger.Instance.Exception(e);
            }

            return points;  // 如果出现异常，返回空集合
        }

        /// <summary>
        /// 初始化图表和线条
        /// </summary>
        public void InitialAllChart()
        {
            // Runs all four reloads in this order. Each one resets chartStartTime, and three of
            // them replace the detector, so afterwards chartStartTime belongs to the air tightness
            // chart and the detector to pulse rate error.
            SimulateBloodPressureRangeSetPointSelectChanged();
            RepeatabilitySetPointSelectChanged();
            PulseRateErrorSetPointSelectChanged();
            LoadAirTightnessChart();
        }

        /// <summary>
        /// 清除图表线条
        /// </summary>
        public void ClearAllChartLine(bool clearSimulateBloodPressureRangeChartLine = true, bool clearPressureRepeatabilityAmplitudeChartLine = true, bool clearPulseRateErrorAmplitudeChartLine = true,bool clearAirTightnessChartLine = true)
        {
            // Removes lines from their collections without touching their points; the line
            // properties still hold the old objects until the next init replaces them.
            if (clearSimulateBloodPressureRangeChartLine == true)
            {
                this.SimulateBloodPressureRangeLines.Clear();
                this.SimulateBloodPressureRangeAmplitudeLines.Clear();
            }
            if (clearPressureRepeatabilityAmplitudeChartLine == true)
                this.PressureRepeatabilityAmplitudeLines.Clear();
            if (clearPulseRateErrorAmplitudeChartLine == true)
                this.PulseRateErrorAmplitudeLines.Clear();

            if (clearAirTightnessChartLine == true)
            {
                this.AirTightnessLines.Clear();
                this.AirTightnessLiveDataMarkLines.Clear();
            }
        }

        /// <summary>
        /// 清除弹速满量程测试项图表数据点
        /// </summary>
        public void ClearChartPointsOfSimulateBloodPressureRangeTestItem()
        {
            // Keeps the line objects and empties their point collections, so the chart shows
            // nothing while later appends still land on the same line.
            foreach (var line in this.SimulateBloodPressureRangeLines)
            {
                line.DataSource.Collection.Clear();
            }
        }

        /// <summary>
        /// 清除气密性测试项图表数据点
        /// </summary>
        public void ClearChartPointsOfAirTightnessTestItem()
        {
            foreach (var line in this.AirTightnessLines)
            {
                line.DataSource.Collection.Clear();
            }
        }

        public void InitSimulateBloodChart(int index)//两个lines
        {
            // No test data means there are no set points to select, so the charts are left
            // untouched.
            if (UUTTestData == null) return;
            IsAutoTraceOfSimulateBloodPressureRangeChart = true;
            //清除弹速满量程图表数据线
            SimulateBloodPressureRangeLines.Clear();
            // A new line with an empty point list becomes the append target, so old points never
            // mix with the new set point's points.
            SimulateBloodPressureRangeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeLine", new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
            SimulateBloodPressureRangeLines.Add(SimulateBloodPressureRangeLine);

            IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChart = true;
            //清除弹速满量程图表数据线
            SimulateBloodPressureRangeAmplitudeLines.Clear();
            SimulateBloodPressureRangeAmplitudeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeAmplitudeLine", new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
            SimulateBloodPressureRangeAmplitudeLines.Add(SimulateBloodPressureRangeAmplitudeLine);

            // The index must be valid for RangeSetPointData; this set point then receives the
            // amplitudes detected from now on.
            currentSimulateBloodPressureRangeSetPointData = (UUTTestData as JJF1626_2017_TestData).RangeSetPointData[index];
            chartStartTime = DateTime.Now;

            // The new detector works in the UUT's range unit and starts with no segment history.
            detector = new RealTimeWaveformDetector((UUTInfo as PressureGaugeInfo).Range.Unit);
            // Clearing the list means the first UpdateSimulateBloodPressureRangeAmplitude call
            // passes no previous segment to the detector.
            simulateBloodPressureRangeSegments.Clear();
        }
        public void InitPressureRepeatabilityChart(int index)
        {
            // Same early return as the range chart when there is no test data.
            if (UUTTestData == null) return;
            IsAutoTraceOfRepeatabilityChart = true;
            //清除重复性图表数据线
            PressureRepeatabilityAmplitudeLines.Clear();
            PressureRepeatabilityAmplitudeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>("PressureRepeatabilityAmplitudeLine", new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
            PressureRepeatabilityAmplitudeLines.Add(PressureRepeatabilityAmplitudeLine);
            chartStartTime = DateTime.Now;
            currentRepeatabilitySetPointData = (UUTTestData as JJF1626_2017_TestData).RepeatabilitySetPointData[index];
            // A new list together with the flag below makes the ten-segment count start from zero
            // for this set point.
            currentPressureRepeatabilitySegments = new List<Point>();
            IsIntialPressureRepeatabilitySegments = true;
            detector = new RealTimeWaveformDetector((UUTInfo as PressureGaugeInfo).Range.Unit);
        }

        public void InitPulseRateErrorChart(int index)
        {
            // Same early return when there is no test data.
            if (UUTTestData == null) return;
            IsAutoTraceOfPulseRateErrorChart = true;
            //清除热忱误差图表数据线
            PulseRateErrorAmplitudeLines.Clear();
            PulseRateErrorAmplitudeLine = new Cal2Chart2DLine<Cal2Chart2DPoint>("PulseRateErrorAmplitudeLine", new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
            PulseRateErrorAmplitudeLines.Add(PulseRateErrorAmplitudeLine);
            chartStartTime = DateTime.Now;
            currentPulsRateErrorSetPointData = (UUTTestData as JJF1626_2017_TestData).PulseRateErrorSetPointData[index];
            detector = new RealTimeWaveformDetector((UUTInfo as PressureGaugeInfo).Range.Unit);
            // The flag makes UpdatePulseRateErrorSegment ignore batches until the first one that
            // yields segments, and drop that one as well.
            IsIntialPulsRate = true;
        }
        /// <summary>
        /// 初始化气密性测试项图表
        /// </summary>
        public void InitPressureChartOfAirTightnessTestItem()
        {
            // Unlike the other init methods, this one does not need UUTTestData and creates no
            // detector.
            IsAutoTraceOfAirTightnessChart = true;
            //清除图表数据线
            AirTightnessLines.Clear();
            AirTightnessLine = new Cal2Chart2DLine<Cal2Chart2DPoint>("AirTightnessLine", new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
            AirTightnessLines.Add(AirTightnessLine);
            chartStartTime = DateTime.Now;
            // The start and tolerance markers are removed here, so
            // InitChartMarkLineOfAirTightnessTestItem has to be called after this method.
            AirTightnessLiveDataMarkLines.Clear();
        }

        /// <summary>
        /// 初始化气密性实时数据图表的标记线
        /// </summary>
        /// <param name="startPressure">最高气密性数据</param>
        /// <param name="tolerancePressure">最低气密性数据</param>
        public void InitChartMarkLineOfAirTightnessTestItem(double startPressure, double tolerancePressure)
        {
            // Replaces both markers, so calling it again does not stack duplicates.
            AirTightnessLiveDataMarkLines.Clear();
            //实验起始压力线条为绿色
            SolidColorBrush startMarkBrush = new SolidColorBrush() { Color = Colors.Green, Opacity = 0.5 };
            // WPF dash values are multiples of the pen thickness: with thickness 1, each dash is
            // 20 units drawn and 10 units blank.
            Pen startDashedPen = new Pen(startMarkBrush, 1) { DashStyle = new DashStyle(new[] { 20d, 10d }, 0) };
            Cal2Chart2DPoint startPoint = new Cal2Chart2DPoint() { YValue = startPressure };
            // The same localised text is used for both the marker's name and its label.
            Cal2Chart2DMarkLine<Cal2Chart2DPoint> startMarkLine = new Cal2Chart2DMarkLine<Cal2Chart2DPoint>(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRTIGHTNESS_START_PRESSURE"),
                startPoint, System.Windows.Controls.Orientation.Horizontal, startDashedPen, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRTIGHTNESS_START_PRESSURE"));
            AirTightnessLiveDataMarkLines.Add(startMarkLine);

            //实验允许的压力下线条为红色
            SolidColorBrush toleranceMarkBrush = new SolidColorBrush() { Color = Colors.Red, Opacity = 0.5 };
            Pen toleranceDashedPen = new Pen(toleranceMarkBrush, 1) { DashStyle = new DashStyle(new[] { 20d, 10d }, 0) };
            Cal2Chart2DPoint tolerancePoint = new Cal2Chart2DPoint() { YValue = tolerancePressure };
            // The red line sits at tolerancePressure, the lowest pressure allowed for the test.
            Cal2Chart2DMarkLine<Cal2Chart2DPoint> toleranceMarkLine = new Cal2Chart2DMarkLine<Cal2Chart2DPoint>(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRTIGHTNESS_ALLOW_PRESSURE"),
                tolerancePoint, System.Windows.Controls.Orientation.Horizontal, toleranceDashedPen, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRTIGHTNESS_ALLOW_PRESSURE"));
            AirTightnessLiveDataMarkLines.Add(toleranceMarkLine);
        }

        /// <summary>
        /// Appends one row per sample to the selected writer, and silently does nothing if
        /// InitWriter has not opened it.
        /// </summary>
        public void WriteDataToCsv(List<PressureWithTimestamp> tmpReferencePressureData, bool isSecondWriter = false)
        {
            StreamWriter csvWriterDynamicSelected = isSecondWriter ? csvWriter2 : csvWriter;

            if (csvWriterDynamicSelected != null)
            {
                try
                {
                    lock (csvLock)
                    {
                        foreach (var item in tmpReferencePressureData)
                        {
                            // Relative time is measured from chartStartTime: a sample taken 1.25 s
                            // after the chart was initialised is written as 1250.
                            double timeGap = (item.Timestamp - chartStartTime).TotalMilliseconds;
                            csvWriterDynamicSelected.WriteLine($"{item.Timestamp:yyyy-MM-dd HH:mm:ss.fff},{timeGap},{item.PressureData.P}");
                        }
                        // Flushing after every batch lets LoadCacheData read a complete file while
                        // the writer is still open.
                        csvWriterDynamicSelected.Flush();
                    }
                }
                catch (Exception e)
                {
                    // A write failure is logged, and the writer stays open for later batches.
                    Cal2Logger.Instance.Exception(e);
                }
            }
        }

        /// <summary>
        /// Opens the file for one item and set point in the directory named by the test data ID,
        /// creating the directory if needed. Any writer already open in the same slot is closed
        /// first.
        /// </summary>
        internal void InitWriter(int index, BloodPressureSimulatorItemType bloodPressureSimulatorItemType, bool isSecondWriter = false)
        {
            try
            {
                string fileName = GetCSVFileName(index, bloodPressureSimulatorItemType);
                // UUTTestData must be JJF1626_2017_TestData with an ID; any failure is logged and
                // the writer may stay null, in which case writes are skipped.
                string csvDirectory = Path.Combine(Cal2FileSystem.Instance.BLOODPRESSURESIMULATOR_CALPROCESSDATAS_DIR, (UUTTestData as JJF1626_2017_TestData).ID);
                if (!Directory.Exists(csvDirectory))
                {
                    Directory.CreateDirectory(csvDirectory);
                }

                csvFilePath = Path.Combine(csvDirectory, fileName);
                // An existing file is deleted, and errors during the delete are ignored. The
                // writer below opens with append set to false, which truncates the file anyway.
                if (File.Exists(csvFilePath))
                {
                    try
                    {
                        File.Delete(csvFilePath);
                    }
                    catch { }
                }

                // The three header columns match the row layout of WriteDataToCsv and the header
                // row LoadDataFromCsv skips.
                string header = LanguageHelper.Instance.GetString("LANG_COMMON_TIME_STAMP") + "," + LanguageHelper.Instance.GetString("LANG_COMMON_TEST_RELATIVE_TIME") + "(ms)," + LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE_VALUE");

                if (isSecondWriter)
                {
                    if (csvWriter2 != null)
                    {
                        csvWriter2.Close(); // 关闭文件
                        csvWriter2 = null;
                    }

                    // The header is flushed right away, so even a test stopped before any samples
                    // leaves a file with a header.
                    csvWriter2 = new StreamWriter(csvFilePath, false, Encoding.UTF8); // 用这个参数可以覆盖文件
                    csvWriter2.WriteLine(header); // 写入表头
                    csvWriter2.Flush();
                }
                else
                {
                    if (csvWriter != null)
                    {
                        csvWriter.Close(); // 关闭文件
                        csvWriter = null;
                    }

                    csvWriter = new StreamWriter(csvFilePath, false, Encoding.UTF8); // 用这个参数可以覆盖文件
                    csvWriter.WriteLine(header); // 写入表头
                    csvWriter.Flush();
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Maps an item and index to a file name. For example, PressureRepeatability with index 2
        /// gives "PressureRepeatability_2.csv".
        /// </summary>
        private string GetCSVFileName(int index, BloodPressureSimulatorItemType bloodPressureSimulatorItemType)
        {

            switch (bloodPressureSimulatorItemType)
            {
                case BloodPressureSimulatorItemType.SimulateBloodPressureRange:
                    return string.Format(SimulateBloodPressureRangePath, index);
                case BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude:
                    return string.Format(SimulateBloodPressureRangeAmplitudePath, index);
                case BloodPressureSimulatorItemType.PressureRepeatability:
                    return string.Format(PressureRepeatabilityPath, index);
                case BloodPressureSimulatorItemType.PulseRateError:
                    return string.Format(PulseRateErrorPath, index);
                case BloodPressureSimulatorItemType.AirTightness:
                    return AirTightnessDataSavePath;
            }
            // An item type not listed above gives an empty name.
            return string.Empty;
        }

        /// <summary>
        /// After closing, the field is set to null so that later WriteDataToCsv calls for that slot
        /// do nothing until InitWriter runs again.
        /// </summary>
        internal void CloseWriter(bool isSecondWriter = false)
        {
            StreamWriter csvWriterDynamicSelected = isSecondWriter ? csvWriter2 : csvWriter;

            if (csvWriterDynamicSelected != null)
            {
                lock (csvLock)
                {
                    csvWriterDynamicSelected.Flush();
                    csvWriterDynamicSelected.Close();  // 关闭文件
                    if (isSecondWriter)
                        csvWriter2 = null;
                    else
                        csvWriter = null;
                }
            }
        }

        /// <summary>
        /// Turns raw samples into chart points, with TimeLong relative to chartStartTime. It does
        /// not switch threads, so callers off the UI thread have to dispatch it, as LoadCacheData
        /// does.
        /// </summary>
        internal void AppendTmpPoints(List<Cal2.MetrologyBase.PressureWithTimestamp> tmpReferencePressureData, BloodPressureSimulatorItemType bloodPressureSimulatorItemType)
        {
            IEnumerable<Cal2Chart2DPoint> chartPoint = tmpReferencePressureData.Select(d => new Cal2Chart2DPoint()
            {
                YValue = d.PressureData.P,
                TimeAt = d.Timestamp,
                TimeLong = d.Timestamp - chartStartTime
            });

            AppendTmpPoints(chartPoint, bloodPressureSimulatorItemType);
        }

        /// <summary>
        /// Routes the points to the line of the given item. The Select above is deferred, so the
        /// points are only created when AppendPoints enumerates them.
        /// </summary>
        private void AppendTmpPoints(IEnumerable<Cal2Chart2DPoint> chartPoint, BloodPressureSimulatorItemType bloodPressureSimulatorItemType)
        {
            switch (bloodPressureSimulatorItemType)
            {
                case BloodPressureSimulatorItemType.SimulateBloodPressureRange:
                    this.SimulateBloodPressureRangeLine.AppendPoints(chartPoint);
                    break;
                case BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude:
                    this.SimulateBloodPressureRangeAmplitudeLine.AppendPoints(chartPoint);
                    break;
                case BloodPressureSimulatorItemType.PressureRepeatability:
                    this.PressureRepeatabilityAmplitudeLine.AppendPoints(chartPoint);
                    break;
                case BloodPressureSimulatorItemType.PulseRateError:
                    this.PulseRateErrorAmplitudeLine.AppendPoints(chartPoint);
                    break;
                case BloodPressureSimulatorItemType.AirTightness:
                    this.AirTightnessLine.AppendPoints(chartPoint);
                    break;
            }
        }

        /// <summary>
        /// Every segment detected for the current range set point. Its last element is passed back
        /// to the detector as context, and InitSimulateBloodChart clears it.
        /// </summary>
        List<WaveformSegment> simulateBloodPressureRangeSegments = new List<WaveformSegment>();
        /// <summary>
        /// 更新弹速满量程的幅值，每个范围点都有一个值
        /// </summary>
        /// <param name="data"></param>
        internal List<PressureWithTimestamp> UpdateSimulateBloodPressureRangeAmplitude(List<PressureWithTimestamp> data)
        {
            // The new samples go to the detector along with the last segment found so far. A null
            // or empty result means no segment was completed by this batch.
            List<WaveformSegment> singleSegment = detector.AddPoints(data.Select(d => new PressurePoint() { TimeAt = d.Timestamp, Value = d.PressureData.P }).ToList(), true, simulateBloodPressureRangeSegments.LastOrDefault(), 5);
            if (singleSegment != null && singleSegment.Any())
            {
                simulateBloodPressureRangeSegments.AddRange(singleSegment);
                var jjf1626_2017TestData = UUTTestData as JJF1626_2017_TestData;

                // The amplitude point list is created on first use and then grows by one point per
                // detected segment.
                if (currentSimulateBloodPressureRangeSetPointData.AmplitudePoints == null)
                    currentSimulateBloodPressureRangeSetPointData.AmplitudePoints = new List<Point>();

                currentSimulateBloodPressureRangeSetPointData.AmplitudePoints.AddRange(singleSegment.Select(d => d.AmplitudePoint));

                // Every amplitude sample of every new segment becomes a chart point, timed
                // relative to chartStartTime.
                IEnumerable<Cal2Chart2DPoint> chartPoint = singleSegment.SelectMany(d => d.AmplitudeList.Select(_2 => new Cal2Chart2DPoint() { YValue = _2.Value, TimeAt = _2.TimeAt, TimeLong = _2.TimeAt - chartStartTime }));//加载所有幅值数据
                // The chart append is dispatched; the return below enumerates the deferred query a
                // second time and so builds its own point objects.
                DispatcherInvoke(new Action(() =>
                {
                    AppendTmpPoints(chartPoint, BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude);
                }));

                // Returns the amplitude samples in the form WriteDataToCsv takes; when no segment
                // was found, an empty list is returned instead.
                return chartPoint.Select(d => new PressureWithTimestamp() { PressureData = new Pressure() { P = d.YValue }, Timestamp = d.TimeAt }).ToList();
            }
            else
                return new List<PressureWithTimestamp>();
        }

        //检查波形段数据是否完成采集
        internal bool IsPressureRepeatabilityEnd(List<PressureWithTimestamp> data)
        {
            // ProcessWaveforms returns one point per detected segment, holding its average value
            // and its amplitude.
            List<Point> singleSegment = ProcessWaveforms(data.Select(d => new PressurePoint() { TimeAt = d.Timestamp, Value = d.PressureData.P }).ToList(), true);
            // The first batch that yields segments after InitPressureRepeatabilityChart is dropped
            // and does not count toward the ten.
            if (IsIntialPressureRepeatabilitySegments && singleSegment != null && singleSegment.Count > 0)
            {
                IsIntialPressureRepeatabilitySegments = false;
                return false;
            }
            if (singleSegment != null && singleSegment.Any())
            {
                // Positions passed to the set point are 1-based and continue from what was stored
                // before: with 3 stored and 2 new segments, they are 4 and 5.
                int index = currentPressureRepeatabilitySegments.Count;
                int count = singleSegment.Count;
                for (int i = 0; i < count; i++)
                {
                    // Each amplitude goes through AmplitudeValueConverter before it is stored,
                    // while the point kept in the list holds the unconverted amplitude.
                    var tmp = AmplitudeValueConverter(singleSegment[i].Y);
                    currentRepeatabilitySetPointData.SetRepeatabilitySetPointDataAmplitude(index + i + 1, tmp);//设置压力重复性的幅值
                }
                currentPressureRepeatabilitySegments.AddRange(singleSegment);
            }

            // The measurement ends once ten or more segments are counted; one large batch can push
            // the count past ten.
            return currentPressureRepeatabilitySegments.Count >= 10;
        }
        /// <summary>
        /// 幅值转换方法，讲电信号的幅值转换为真实值的幅值
        /// </summary>
        /// <param name="amplitude"></param>
        private double AmplitudeValueConverter(double amplitude)
        {
            // Maps an amplitude linearly from the UUT range onto the electrical signal range. It
            // applies only when the profile enables electrical amplitude and its upper value is
            // above its lower value; otherwise the input is returned unchanged.
            if ((TestProgramViewModel.CalibrationProfile is BloodPressureSimulatorCalibrationProfile bp) && bp.IsElectricalSignalAmplitude && UUTInfo is BloodPressureSimulatorInfo uut && bp.ElectricalSignalAmplitudeRangeUrv > bp.ElectricalSignalAmplitudeRangeLrv)
            {
                double a = uut.Range.Up.P - uut.Range.Down.P;
                double b = bp.ElectricalSignalAmplitudeRangeUrv - bp.ElectricalSignalAmplitudeRangeLrv;
                double c = amplitude - uut.Range.Down.P;

                // Example: UUT range 0 to 300 and electrical range 0 to 5 give a = 300, b = 5 and
                // c = 150 for an amplitude of 150, so the result is 150 / 300 × 5 + 0 = 2.5.
                return c / a * b + bp.ElectricalSignalAmplitudeRangeLrv;
            }
            else
                return amplitude;
        }
        /// <summary>
        /// 处理波形段
        /// </summary>
        /// <param name="pressureValues">传入的波形段数据</param>
        /// <returns></returns>
        public List<Point> ProcessWaveforms(List<PressurePoint> pressureValues, bool isReturnAmplitude = true)
        {
            // The detector must already exist. Each segment becomes a point with X as its average
            // value and Y as its amplitude, or its period when isReturnAmplitude is false.
            List<Point> points = new List<Point>();
            // Unlike the range update, no previous segment is passed here, so any carry-over
            // between batches is left to the detector.
            List<WaveformSegment> singleSegment = detector.AddPoints(pressureValues, false, null, 5);
            foreach (WaveformSegment item in singleSegment)
            {
                points.Add(new Point(item.AverageValue, isReturnAmplitude ? item.Amplitude : item.Period));
            }
            return points;
        }


        /// <summary>
        /// 更新热忱误差数据点
        /// </summary>
        /// <param name="data"></param>
        public void UpdatePulseRateErrorSegment(List<PressureWithTimestamp> data)
        {
            // Converts the samples to detector points using the same shared detector that
            // InitPulseRateErrorChart created.
            List<PressurePoint> pressurePoints = data.Select(d => new PressurePoint() { TimeAt = d.Timestamp, Value = d.PressureData.P }).ToList();
            List<WaveformSegment> singleSegment = detector.AddPoints(pressurePoints, false, null, 5);
            // The first batch that yields segments after init is discarded, as in the
            // repeatability check.
            if (IsIntialPulsRate && singleSegment.Count > 0)//跳过数据列表第一行
            {
                IsIntialPulsRate = false;
                return;
            }
            // Until that first batch arrives, nothing is forwarded to the set point.
            if (IsIntialPulsRate)
                return;
            //传递波形段数据及其波形段个数数据
            currentPulsRateErrorSetPointData.SetWaveformData(singleSegment);
        }

        #endregion
    }
}
