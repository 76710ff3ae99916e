/*
 * Drives the editor for blood pressure simulator calibration records. It fills a new record with
 * default UUT, calibration and test data values, or rebinds a stored record to the lookup lists,
 * and it rebuilds test data when range, unit, resolution or service condition change. Recorded
 * process curves are read from CSV files in a folder named after each test data ID, passing
 * through LoadCacheData, GetCSVFileName, LoadDataFromCsv and AppendTmpPoints into one of three
 * chart sets. As-found data goes to the "TestData" charts when CalRecord.JJGCalibrationMode is
 * false and to the "AsFoundData" charts when it is true; as-left data is drawn only when it is
 * true. InitializeCalibrationRecord or CreateByCalibrationRecord must prepare CalRecord before
 * FormLoad, which rebinds lookups and then calls ShowCharts for each data set present; the same
 * folders can be zipped and exported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Forms;
using Cal2.Wpf.Business.Helper;
using System.IO;
using Cal2.Wpf.Business.ViewModels;
using System.Diagnostics;
using Cal2.Metro;
using Cal2Chart;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// 只用于校准数据中心
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1626_2017_BloodPressureSimulatorDataProgramViewModel")]
    public class JJF1626_2017_NIBPDataProgramViewModel : PressureDataProgramViewModel
    {
        #region ChartLine绑定

        #region test chart

        /// <summary>
        /// Templates for per-set-point process files. GetCSVFileName puts the selected set-point
        /// index into {0}, so index 2 for the range item gives SimulateBloodPressureRange_2.csv.
        /// LoadCacheData looks for that file in the folder named after the test data ID under the
        /// process data directory.
        /// </summary>
        public const string SimulateBloodPressureRangePath = "SimulateBloodPressureRange_{0}.csv";
        /// <summary>
        /// The amplitude file uses the same index as the range file, because both are loaded for
        /// one range selection with the same index.
        /// </summary>
        public const string SimulateBloodPressureRangeAmplitudePath = "SimulateBloodPressureRangeAmplitude_{0}.csv";
        /// <summary>
        /// Read for the repeatability chart using the repeatability selection index; index 0 gives
        /// PressureRepeatability_0.csv.
        /// </summary>
        public const string PressureRepeatabilityPath = "PressureRepeatability_{0}.csv";
        /// <summary>
        /// Read for the pulse rate error chart using the pulse rate selection index; index 4 gives
        /// PulseRateError_4.csv.
        /// </summary>
        public const string PulseRateErrorPath = "PulseRateError_{0}.csv";

        /// <summary>
        /// Has no index placeholder because there is one air tightness file per test data folder.
        /// ShowAirTightnessChart passes index 0, and GetCSVFileName ignores the index for this
        /// item.
        /// </summary>
        public const string AirTightnessDataSavePath = "AirTightnessData.csv";

        /// <summary>
        /// 自动更新检测模拟血压范围图表
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeChartOfTestData = true;
        /// <summary>
        /// Starts true. It is set true again each time a range set point is loaded for as-found
        /// data outside JJG mode. This class never sets it false itself.
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeChartOfTestData
        {
            get {  return _IsAutoTraceOfSimulateBloodPressureRangeChartOfTestData; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeChartOfTestData, value, () => IsAutoTraceOfSimulateBloodPressureRangeChartOfTestData); }
        }

        /// <summary>
        /// Holds at most the one line built by AppendTmpPoints, which clears the collection before
        /// adding a new line. The private setter keeps this instance for the life of the view
        /// model, and ClearAllChart empties it.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeLinesOfTestData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeLinesOfTestData
        {
            get { return _SimulateBloodPressureRangeLinesOfTestData; }
            private set { SetPropertyValue(ref _SimulateBloodPressureRangeLinesOfTestData, value, () => SimulateBloodPressureRangeLinesOfTestData); }
        }

        /// <summary>
        /// Replaced by a fresh named line on every load of this item, so points from an earlier set
        /// point never mix with the new ones. SetPropertyValue raises the change notice for the new
        /// instance.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeLineOfTestData
        {
            get { return _SimulateBloodPressureRangeLineOfTestData; }
            set { SetPropertyValue(ref _SimulateBloodPressureRangeLineOfTestData, value, () => SimulateBloodPressureRangeLineOfTestData); }
        }

        /// <summary>
        /// 自动更新检测模拟血压范围幅度图表
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfTestData;
        /// <summary>
        /// Starts false, unlike the range flag. One chained assignment sets both flags true
        /// whenever a range set point is loaded.
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfTestData
        {
            get { return _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfTestData; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfTestData, value, () => IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfTestData); }
        }

        /// <summary>
        /// Filled the same way as the range collection, with the curve read from the amplitude file
        /// of the same index.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeAmplitudeLinesOfTestData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeAmplitudeLinesOfTestData
        {
            get { return _SimulateBloodPressureRangeAmplitudeLinesOfTestData; }
            private set { SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLinesOfTestData, value, () => SimulateBloodPressureRangeAmplitudeLinesOfTestData); }
        }

        /// <summary>
        /// Rebuilt together with the range line, because the two loads run back to back for one
        /// selection.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeAmplitudeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeAmplitudeLineOfTestData
        {
            get { return _SimulateBloodPressureRangeAmplitudeLineOfTestData; }
            set { SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLineOfTestData, value, () => SimulateBloodPressureRangeAmplitudeLineOfTestData); }
        }

        /// <summary>
        /// Index of the chosen range set point, used as {0} in both range file names. A negative
        /// value makes SimulateBloodPressureRangeSetPointSelectChanged return before loading
        /// anything. It starts at 0, so the first ShowCharts call reads the files for index 0.
        /// </summary>
        private int _SelectSimulateBloodPressureRangeIndexOfTestData = 0;
        public int SelectSimulateBloodPressureRangeIndexOfTestData
        {
            get { return _SelectSimulateBloodPressureRangeIndexOfTestData; }
            set { SetPropertyValue(ref _SelectSimulateBloodPressureRangeIndexOfTestData, value, () => SelectSimulateBloodPressureRangeIndexOfTestData); }
        }

        /// <summary>
        /// 压力重复性图表
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PressureRepeatabilityAmplitudeLinesOfTestData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Receives the repeatability curve of as-found data when JJG mode is off. Each load clears
        /// it and adds one new line.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PressureRepeatabilityAmplitudeLinesOfTestData
        {
            get { return _PressureRepeatabilityAmplitudeLinesOfTestData; }
            private set { SetPropertyValue(ref _PressureRepeatabilityAmplitudeLinesOfTestData, value, () => PressureRepeatabilityAmplitudeLinesOfTestData); }
        }

        private Cal2Chart2DLine<Cal2Chart2DPoint> _PressureRepeatabilityAmplitudeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        /// <summary>
        /// A new instance is created on each repeatability load, always with the same name string
        /// and a blue pen of width 1.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> PressureRepeatabilityAmplitudeLineOfTestData
        {
            get { return _PressureRepeatabilityAmplitudeLineOfTestData; }
            set { SetPropertyValue(ref _PressureRepeatabilityAmplitudeLineOfTestData, value, () => PressureRepeatabilityAmplitudeLineOfTestData); }
        }

        /// <summary>
        /// Picks which PressureRepeatability_{index}.csv is read for the TestData set. A negative
        /// value stops the load; the starting value is 0.
        /// </summary>
        private int _SelectPressureRepeatabilityIndexOfTestData = 0;
        public int SelectPressureRepeatabilityIndexOfTestData
        {
            get { return _SelectPressureRepeatabilityIndexOfTestData; }
            set { SetPropertyValue(ref _SelectPressureRepeatabilityIndexOfTestData, value, () => SelectPressureRepeatabilityIndexOfTestData); }
        }

        /// <summary>
        /// 自动更新检测重复性图表
        /// </summary>
        private bool _IsAutoTraceOfRepeatabilityChartOfTestData;
        /// <summary>
        /// Set true by RepeatabilitySetPointSelectChanged just before it reloads the repeatability
        /// chart for as-found data outside JJG mode.
        /// </summary>
        public bool IsAutoTraceOfRepeatabilityChartOfTestData
        {
            get {  return _IsAutoTraceOfRepeatabilityChartOfTestData; }
            set { SetPropertyValue(ref _IsAutoTraceOfRepeatabilityChartOfTestData, value, () => IsAutoTraceOfRepeatabilityChartOfTestData); }
        }

        /// <summary>
        /// Set true just before the pulse rate chart is reloaded for as-found data outside JJG
        /// mode.
        /// </summary>
        private bool _IsAutoTraceOfPulseRateErrorChartOfTestData;
        public bool IsAutoTraceOfPulseRateErrorChartOfTestData
        {
            get {  return _IsAutoTraceOfPulseRateErrorChartOfTestData; }
            set { SetPropertyValue(ref _IsAutoTraceOfPulseRateErrorChartOfTestData, value, () => IsAutoTraceOfPulseRateErrorChartOfTestData); }
        }

        /// <summary>
        /// 脉率误差图表
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PulseRateErrorAmplitudeLinesOfTestData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Holds the single pulse rate error line drawn from PulseRateError_{index}.csv.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PulseRateErrorAmplitudeLinesOfTestData
        {
            get { return _PulseRateErrorAmplitudeLinesOfTestData; }
            private set { SetPropertyValue(ref _PulseRateErrorAmplitudeLinesOfTestData, value, () => PulseRateErrorAmplitudeLinesOfTestData); }
        }

        private Cal2Chart2DLine<Cal2Chart2DPoint> _PulseRateErrorAmplitudeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        /// <summary>
        /// Replaced with a new line on each pulse rate load, so the chart shows one set point at a
        /// time.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> PulseRateErrorAmplitudeLineOfTestData
        {
            get { return _PulseRateErrorAmplitudeLineOfTestData; }
            set { SetPropertyValue(ref _PulseRateErrorAmplitudeLineOfTestData, value, () => PulseRateErrorAmplitudeLineOfTestData); }
        }

        private int _SelectPulseRateErrorIndexOfTestData = 0;
        /// <summary>
        /// Index placed in PulseRateError_{0}.csv for the TestData set. A negative value stops the
        /// load; the starting value is 0.
        /// </summary>
        public int SelectPulseRateErrorIndexOfTestData
        {
            get { return _SelectPulseRateErrorIndexOfTestData; }
            set { SetPropertyValue(ref _SelectPulseRateErrorIndexOfTestData, value, () => SelectPulseRateErrorIndexOfTestData); }
        }

        /// <summary>
        /// 自动更新检测气密性图表
        /// </summary>
        private bool _IsAutoTraceOfAirTightnessChartOfTestData;
        /// <summary>
        /// Set true by ShowAirTightnessChart before it loads the air tightness file for as-found
        /// data outside JJG mode.
        /// </summary>
        public bool IsAutoTraceOfAirTightnessChartOfTestData
        {
            get {  return _IsAutoTraceOfAirTightnessChartOfTestData; }
            set { SetPropertyValue(ref _IsAutoTraceOfAirTightnessChartOfTestData, value, () => IsAutoTraceOfAirTightnessChartOfTestData); }
        }

        /// <summary>
        /// 气密性图表
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _AirTightnessLineOfTestData;
        /// <summary>
        /// Has no initializer, so it stays null until the first air tightness load creates it. The
        /// other single-line properties start with an empty line.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> AirTightnessLineOfTestData
        {
            get { return _AirTightnessLineOfTestData; }
            set { SetPropertyValue(ref _AirTightnessLineOfTestData, value, () => AirTightnessLineOfTestData); }
        }

        /// <summary>
        /// Its setter is public, unlike the range, repeatability and pulse rate collections.
        /// AppendTmpPoints and ClearAllChart act on whatever instance is current.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _AirTightnessLinesOfTestData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> AirTightnessLinesOfTestData
        {
            get { return _AirTightnessLinesOfTestData; }
            set { SetPropertyValue(ref _AirTightnessLinesOfTestData, value, () => AirTightnessLinesOfTestData); }
        }

        #endregion test chart

        #region AsFound chart

        /// <summary>
        /// 自动更新检测模拟血压范围图表
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeChartOfAsFoundData = true;
        /// <summary>
        /// As-found counterpart, used only when CalRecord.JJGCalibrationMode is true. It starts
        /// true and is set true again on each range load in that mode.
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeChartOfAsFoundData
        {
            get {  return _IsAutoTraceOfSimulateBloodPressureRangeChartOfAsFoundData; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeChartOfAsFoundData, value, () => IsAutoTraceOfSimulateBloodPressureRangeChartOfAsFoundData); }
        }

        /// <summary>
        /// Gets the range curve of as-found data in JJG mode. It follows the same
        /// clear-then-add-one-line cycle as the TestData collection.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeLinesOfAsFoundData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeLinesOfAsFoundData
        {
            get { return _SimulateBloodPressureRangeLinesOfAsFoundData; }
            private set { SetPropertyValue(ref _SimulateBloodPressureRangeLinesOfAsFoundData, value, () => SimulateBloodPressureRangeLinesOfAsFoundData); }
        }

        /// <summary>
        /// Recreated on every as-found range load in JJG mode.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeLineOfAsFoundData
        {
            get { return _SimulateBloodPressureRangeLineOfAsFoundData; }
            set { SetPropertyValue(ref _SimulateBloodPressureRangeLineOfAsFoundData, value, () => SimulateBloodPressureRangeLineOfAsFoundData); }
        }

        /// <summary>
        /// 自动更新检测模拟血压范围幅度图表
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsFoundData;
        /// <summary>
        /// Starts false. It is set true together with the range flag on each as-found range load in
        /// JJG mode.
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsFoundData
        {
            get { return _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsFoundData; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsFoundData, value, () => IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsFoundData); }
        }

        /// <summary>
        /// Amplitude curve of as-found data in JJG mode, read from the amplitude file with the same
        /// index as the range file.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData
        {
            get { return _SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData; }
            private set { SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData, value, () => SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData); }
        }

        /// <summary>
        /// Recreated alongside the as-found range line, because both loads share one selection.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeAmplitudeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeAmplitudeLineOfAsFoundData
        {
            get { return _SimulateBloodPressureRangeAmplitudeLineOfAsFoundData; }
            set { SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLineOfAsFoundData, value, () => SimulateBloodPressureRangeAmplitudeLineOfAsFoundData); }
        }

        /// <summary>
        /// Index used for both range files when as-found data is shown in JJG mode. It is separate
        /// from the TestData index, so each chart set keeps its own selection.
        /// </summary>
        private int _SelectSimulateBloodPressureRangeIndexOfAsFoundData = 0;
        public int SelectSimulateBloodPressureRangeIndexOfAsFoundData
        {
            get { return _SelectSimulateBloodPressureRangeIndexOfAsFoundData; }
            set { SetPropertyValue(ref _SelectSimulateBloodPressureRangeIndexOfAsFoundData, value, () => SelectSimulateBloodPressureRangeIndexOfAsFoundData); }
        }

        /// <summary>
        /// 压力重复性图表
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PressureRepeatabilityAmplitudeLinesOfAsFoundData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Repeatability curve of as-found data in JJG mode.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PressureRepeatabilityAmplitudeLinesOfAsFoundData
        {
            get { return _PressureRepeatabilityAmplitudeLinesOfAsFoundData; }
            private set { SetPropertyValue(ref _PressureRepeatabilityAmplitudeLinesOfAsFoundData, value, () => PressureRepeatabilityAmplitudeLinesOfAsFoundData); }
        }

        private Cal2Chart2DLine<Cal2Chart2DPoint> _PressureRepeatabilityAmplitudeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        /// <summary>
        /// A new line replaces this one on every repeatability load in JJG mode.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> PressureRepeatabilityAmplitudeLineOfAsFoundData
        {
            get { return _PressureRepeatabilityAmplitudeLineOfAsFoundData; }
            set { SetPropertyValue(ref _PressureRepeatabilityAmplitudeLineOfAsFoundData, value, () => PressureRepeatabilityAmplitudeLineOfAsFoundData); }
        }

        /// <summary>
        /// Index placed in PressureRepeatability_{0}.csv for as-found data in JJG mode. A negative
        /// value stops the load.
        /// </summary>
        private int _SelectPressureRepeatabilityIndexOfAsFoundData = 0;
        public int SelectPressureRepeatabilityIndexOfAsFoundData
        {
            get { return _SelectPressureRepeatabilityIndexOfAsFoundData; }
            set { SetPropertyValue(ref _SelectPressureRepeatabilityIndexOfAsFoundData, value, () => SelectPressureRepeatabilityIndexOfAsFoundData); }
        }

        /// <summary>
        /// 自动更新检测重复性图表
        /// </summary>
        private bool _IsAutoTraceOfRepeatabilityChartOfAsFoundData;
        /// <summary>
        /// Set true just before the as-found repeatability load in JJG mode.
        /// </summary>
        public bool IsAutoTraceOfRepeatabilityChartOfAsFoundData
        {
            get {  return _IsAutoTraceOfRepeatabilityChartOfAsFoundData; }
            set { SetPropertyValue(ref _IsAutoTraceOfRepeatabilityChartOfAsFoundData, value, () => IsAutoTraceOfRepeatabilityChartOfAsFoundData); }
        }

        private bool _IsAutoTraceOfPulseRateErrorChartOfAsFoundData;
        /// <summary>
        /// Set true just before the as-found pulse rate load in JJG mode.
        /// </summary>
        public bool IsAutoTraceOfPulseRateErrorChartOfAsFoundData
        {
            get {  return _IsAutoTraceOfPulseRateErrorChartOfAsFoundData; }
            set { SetPropertyValue(ref _IsAutoTraceOfPulseRateErrorChartOfAsFoundData, value, () => IsAutoTraceOfPulseRateErrorChartOfAsFoundData); }
        }

        /// <summary>
        /// 脉率误差图表
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PulseRateErrorAmplitudeLinesOfAsFoundData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Pulse rate error curve of as-found data in JJG mode.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PulseRateErrorAmplitudeLinesOfAsFoundData
        {
            get { return _PulseRateErrorAmplitudeLinesOfAsFoundData; }
            private set { SetPropertyValue(ref _PulseRateErrorAmplitudeLinesOfAsFoundData, value, () => PulseRateErrorAmplitudeLinesOfAsFoundData); }
        }

        private Cal2Chart2DLine<Cal2Chart2DPoint> _PulseRateErrorAmplitudeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        /// <summary>
        /// Rebuilt on each as-found pulse rate load in JJG mode.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> PulseRateErrorAmplitudeLineOfAsFoundData
        {
            get { return _PulseRateErrorAmplitudeLineOfAsFoundData; }
            set { SetPropertyValue(ref _PulseRateErrorAmplitudeLineOfAsFoundData, value, () => PulseRateErrorAmplitudeLineOfAsFoundData); }
        }

        /// <summary>
        /// Index placed in PulseRateError_{0}.csv for as-found data in JJG mode. A negative value
        /// stops the load.
        /// </summary>
        private int _SelectPulseRateErrorIndexOfAsFoundData = 0;
        public int SelectPulseRateErrorIndexOfAsFoundData
        {
            get { return _SelectPulseRateErrorIndexOfAsFoundData; }
            set { SetPropertyValue(ref _SelectPulseRateErrorIndexOfAsFoundData, value, () => SelectPulseRateErrorIndexOfAsFoundData); }
        }

        /// <summary>
        /// 自动更新检测气密性图表
        /// </summary>
        private bool _IsAutoTraceOfAirTightnessChartOfAsFoundData;
        /// <summary>
        /// Set true just before the as-found air tightness load in JJG mode.
        /// </summary>
        public bool IsAutoTraceOfAirTightnessChartOfAsFoundData
        {
            get {  return _IsAutoTraceOfAirTightnessChartOfAsFoundData; }
            set { SetPropertyValue(ref _IsAutoTraceOfAirTightnessChartOfAsFoundData, value, () => IsAutoTraceOfAirTightnessChartOfAsFoundData); }
        }

        /// <summary>
        /// 气密性图表
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _AirTightnessLineOfAsFoundData;
        /// <summary>
        /// Null until the first as-found air tightness load in JJG mode.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> AirTightnessLineOfAsFoundData
        {
            get { return _AirTightnessLineOfAsFoundData; }
            set { SetPropertyValue(ref _AirTightnessLineOfAsFoundData, value, () => AirTightnessLineOfAsFoundData); }
        }

        /// <summary>
        /// Public setter. The as-found air tightness line for JJG mode is added here.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _AirTightnessLinesOfAsFoundData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> AirTightnessLinesOfAsFoundData
        {
            get { return _AirTightnessLinesOfAsFoundData; }
            set { SetPropertyValue(ref _AirTightnessLinesOfAsFoundData, value, () => AirTightnessLinesOfAsFoundData); }
        }

        #endregion AsFound chart

        #region AsLeft chart
        /// <summary>
        /// 自动更新检测模拟血压范围图表
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeChartOfAsLeftData = true;
        /// <summary>
        /// As-left charts are filled only in JJG mode. Outside that mode the as-left branches of
        /// every loader do nothing, so the as-left properties stay empty.
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeChartOfAsLeftData
        {
            get { return _IsAutoTraceOfSimulateBloodPressureRangeChartOfAsLeftData; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeChartOfAsLeftData, value, () => IsAutoTraceOfSimulateBloodPressureRangeChartOfAsLeftData); }
        }

        /// <summary>
        /// Range curve of as-left data, cleared and refilled with one line per load.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeLinesOfAsLeftData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeLinesOfAsLeftData
        {
            get { return _SimulateBloodPressureRangeLinesOfAsLeftData; }
            private set { SetPropertyValue(ref _SimulateBloodPressureRangeLinesOfAsLeftData, value, () => SimulateBloodPressureRangeLinesOfAsLeftData); }
        }

        /// <summary>
        /// Recreated on each as-left range load.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeLineOfAsLeftData
        {
            get { return _SimulateBloodPressureRangeLineOfAsLeftData; }
            set { SetPropertyValue(ref _SimulateBloodPressureRangeLineOfAsLeftData, value, () => SimulateBloodPressureRangeLineOfAsLeftData); }
        }

        /// <summary>
        /// 自动更新检测模拟血压范围幅度图表
        /// </summary>
        private bool _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsLeftData;
        /// <summary>
        /// Starts false. It is set true together with the range flag on each as-left range load.
        /// </summary>
        public bool IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsLeftData
        {
            get { return _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsLeftData; }
            set { SetPropertyValue(ref _IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsLeftData, value, () => IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsLeftData); }
        }

        /// <summary>
        /// Amplitude curve of as-left data, loaded with the same index as the as-left range curve.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData
        {
            get { return _SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData; }
            private set { SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData, value, () => SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData); }
        }

        /// <summary>
        /// Rebuilt alongside the as-left range line.
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _SimulateBloodPressureRangeAmplitudeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        public Cal2Chart2DLine<Cal2Chart2DPoint> SimulateBloodPressureRangeAmplitudeLineOfAsLeftData
        {
            get { return _SimulateBloodPressureRangeAmplitudeLineOfAsLeftData; }
            set { SetPropertyValue(ref _SimulateBloodPressureRangeAmplitudeLineOfAsLeftData, value, () => SimulateBloodPressureRangeAmplitudeLineOfAsLeftData); }
        }

        /// <summary>
        /// Index used for both as-left range files. A negative value stops the load.
        /// </summary>
        private int _SelectSimulateBloodPressureRangeIndexOfAsLeftData = 0;
        public int SelectSimulateBloodPressureRangeIndexOfAsLeftData
        {
            get { return _SelectSimulateBloodPressureRangeIndexOfAsLeftData; }
            set { SetPropertyValue(ref _SelectSimulateBloodPressureRangeIndexOfAsLeftData, value, () => SelectSimulateBloodPressureRangeIndexOfAsLeftData); }
        }

        /// <summary>
        /// 压力重复性图表
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PressureRepeatabilityAmplitudeLinesOfAsLeftData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Repeatability curve of as-left data.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PressureRepeatabilityAmplitudeLinesOfAsLeftData
        {
            get { return _PressureRepeatabilityAmplitudeLinesOfAsLeftData; }
            private set { SetPropertyValue(ref _PressureRepeatabilityAmplitudeLinesOfAsLeftData, value, () => PressureRepeatabilityAmplitudeLinesOfAsLeftData); }
        }

        private Cal2Chart2DLine<Cal2Chart2DPoint> _PressureRepeatabilityAmplitudeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        /// <summary>
        /// Recreated on each as-left repeatability load.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> PressureRepeatabilityAmplitudeLineOfAsLeftData
        {
            get { return _PressureRepeatabilityAmplitudeLineOfAsLeftData; }
            set { SetPropertyValue(ref _PressureRepeatabilityAmplitudeLineOfAsLeftData, value, () => PressureRepeatabilityAmplitudeLineOfAsLeftData); }
        }

        /// <summary>
        /// Index placed in the as-left repeatability file name. A negative value stops the load.
        /// </summary>
        private int _SelectPressureRepeatabilityIndexOfAsLeftData = 0;
        public int SelectPressureRepeatabilityIndexOfAsLeftData
        {
            get { return _SelectPressureRepeatabilityIndexOfAsLeftData; }
            set { SetPropertyValue(ref _SelectPressureRepeatabilityIndexOfAsLeftData, value, () => SelectPressureRepeatabilityIndexOfAsLeftData); }
        }

        /// <summary>
        /// 自动更新检测重复性图表
        /// </summary>
        private bool _IsAutoTraceOfRepeatabilityChartOfAsLeftData;
        /// <summary>
        /// Set true just before the as-left repeatability load.
        /// </summary>
        public bool IsAutoTraceOfRepeatabilityChartOfAsLeftData
        {
            get { return _IsAutoTraceOfRepeatabilityChartOfAsLeftData; }
            set { SetPropertyValue(ref _IsAutoTraceOfRepeatabilityChartOfAsLeftData, value, () => IsAutoTraceOfRepeatabilityChartOfAsLeftData); }
        }

        private bool _IsAutoTraceOfPulseRateErrorChartOfAsLeftData;
        /// <summary>
        /// Set true just before the as-left pulse rate load.
        /// </summary>
        public bool IsAutoTraceOfPulseRateErrorChartOfAsLeftData
        {
            get { return _IsAutoTraceOfPulseRateErrorChartOfAsLeftData; }
            set { SetPropertyValue(ref _IsAutoTraceOfPulseRateErrorChartOfAsLeftData, value, () => IsAutoTraceOfPulseRateErrorChartOfAsLeftData); }
        }

        /// <summary>
        /// 脉率误差图表
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _PulseRateErrorAmplitudeLinesOfAsLeftData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        /// <summary>
        /// Pulse rate error curve of as-left data.
        /// </summary>
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> PulseRateErrorAmplitudeLinesOfAsLeftData
        {
            get { return _PulseRateErrorAmplitudeLinesOfAsLeftData; }
            private set { SetPropertyValue(ref _PulseRateErrorAmplitudeLinesOfAsLeftData, value, () => PulseRateErrorAmplitudeLinesOfAsLeftData); }
        }

        private Cal2Chart2DLine<Cal2Chart2DPoint> _PulseRateErrorAmplitudeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>();
        /// <summary>
        /// Recreated on each as-left pulse rate load.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> PulseRateErrorAmplitudeLineOfAsLeftData
        {
            get { return _PulseRateErrorAmplitudeLineOfAsLeftData; }
            set { SetPropertyValue(ref _PulseRateErrorAmplitudeLineOfAsLeftData, value, () => PulseRateErrorAmplitudeLineOfAsLeftData); }
        }

        /// <summary>
        /// Index placed in the as-left pulse rate file name. A negative value stops the load.
        /// </summary>
        private int _SelectPulseRateErrorIndexOfAsLeftData = 0;
        public int SelectPulseRateErrorIndexOfAsLeftData
        {
            get { return _SelectPulseRateErrorIndexOfAsLeftData; }
            set { SetPropertyValue(ref _SelectPulseRateErrorIndexOfAsLeftData, value, () => SelectPulseRateErrorIndexOfAsLeftData); }
        }

        /// <summary>
        /// 自动更新检测气密性图表
        /// </summary>
        private bool _IsAutoTraceOfAirTightnessChartOfAsLeftData;
        /// <summary>
        /// Set true just before the as-left air tightness load.
        /// </summary>
        public bool IsAutoTraceOfAirTightnessChartOfAsLeftData
        {
            get { return _IsAutoTraceOfAirTightnessChartOfAsLeftData; }
            set { SetPropertyValue(ref _IsAutoTraceOfAirTightnessChartOfAsLeftData, value, () => IsAutoTraceOfAirTightnessChartOfAsLeftData); }
        }

        /// <summary>
        /// 气密性图表
        /// </summary>
        private Cal2Chart2DLine<Cal2Chart2DPoint> _AirTightnessLineOfAsLeftData;
        /// <summary>
        /// Null until the first as-left air tightness load creates it.
        /// </summary>
        public Cal2Chart2DLine<Cal2Chart2DPoint> AirTightnessLineOfAsLeftData
        {
            get { return _AirTightnessLineOfAsLeftData; }
            set { SetPropertyValue(ref _AirTightnessLineOfAsLeftData, value, () => AirTightnessLineOfAsLeftData); }
        }

        /// <summary>
        /// Public setter. It holds the as-left air tightness line once one has been loaded.
        /// </summary>
        private Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> _AirTightnessLinesOfAsLeftData = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
        public Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>> AirTightnessLinesOfAsLeftData
        {
            get { return _AirTightnessLinesOfAsLeftData; }
            set { SetPropertyValue(ref _AirTightnessLinesOfAsLeftData, value, () => AirTightnessLinesOfAsLeftData); }
        }

        #endregion AsLeft chart

        #endregion ChartLine绑定

        #region 绑定字段

        /// <summary>
        /// Filled once in the constructor with the names of mmHg and kPa, in that order.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 绑定UUTRange单位选项
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); }
        }

        /// <summary>
        /// Filled once in the constructor. A record's service condition is swapped for the entry
        /// with the same ID, so the selected value is one of these objects.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// 绑定使用条件
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }

        /// <summary>
        /// Starts from the gas medium list. FormLoad appends the record's medium when it is
        /// missing, and a new record takes the first entry as its default.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// 绑定常用介质
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList); }
        }

        /// <summary>
        /// CreateByCalibrationRecord and FormLoad swap the record's sensor type for the entry here
        /// with the same TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// 绑定传感器类型
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }

        /// <summary>
        /// Six fixed choices from 1 down to 0.00001. Changing the selection reruns
        /// RedoInitializeTestData(false) through ResolutionSelectionChanged.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 绑定分辨力
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// Rebuilt by InitialTestItem from the configured items whose ServiceCondition matches the
        /// UUT's, and handed to the item edit dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// 绑定校准项
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, () => CalibrationItemList); }
        }

        /// <summary>
        /// Set true when a stored record has NoPassContent. After a successful calculation it
        /// mirrors IsShowNoPassExpander.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 不合格原因
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
        }

        /// <summary>
        /// Shown after a successful Calculate when there is no-pass text or the user edited it.
        /// InitilizeProfile and NewCalibration hide it again.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 展开不合格
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
        }

        /// <summary>
        /// True only when the as-found process folder existed when a stored record was opened.
        /// InitializeCalibrationRecord does not set it.
        /// </summary>
        private bool _IsShowExportAsFoundProcessData;

        public bool IsShowExportAsFoundProcessData
        {
            get { return _IsShowExportAsFoundProcessData; }
            set { SetPropertyValue(ref _IsShowExportAsFoundProcessData, value, () => IsShowExportAsFoundProcessData); }
        }

        /// <summary>
        /// Same rule for the as-left process folder.
        /// </summary>
        private bool _IsShowExportAsLeftProcessData;

        public bool IsShowExportAsLeftProcessData
        {
            get { return _IsShowExportAsLeftProcessData; }
            set { SetPropertyValue(ref _IsShowExportAsLeftProcessData, value, () => IsShowExportAsLeftProcessData); }
        }

        /// <summary>
        /// Plain setter with no change notice. CreateByCalibrationRecord sets it to the process
        /// data directory plus the as-found test data ID, which is the folder LoadCacheData reads
        /// and the export zips.
        /// </summary>
        private string _AsFoundProcessDataPath;

        public string AsFoundProcessDataPath
        {
            get { return _AsFoundProcessDataPath; }
            set { _AsFoundProcessDataPath = value; }
        }

        /// <summary>
        /// As-left counterpart, built from the as-left test data ID.
        /// </summary>
        private string _AsLeftProcessDataPath;
        public string AsLeftProcessDataPath
        {
            get { return _AsLeftProcessDataPath; }
            set { _AsLeftProcessDataPath = value; }
        }

        #endregion

        #region 命令绑定

        /// <summary>
        /// FormLoad
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 绑定面板精度
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 绑定测试地点
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// UUTRange上限和下限数字框发生与Text有关时间发生
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// UUTRang单位发生变化事件
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 绑定高度差修正
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        /// <summary>
        /// 绑定校准项
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        /// <summary>
        /// 绑定导出校准初始数据
        /// </summary>
        public IDelegateCommand ExportAsFoundProcessDataCommand { get; private set; }

        /// <summary>
        /// 绑定导出校准最终数据
        /// </summary>
        public IDelegateCommand ExportAsLeftProcessDataCommand { get; private set; }
        #region Chart绑定

        #region test data

        ///// <summary>
        ///// 绑定点击模拟血压范围检定点下拉框银项事件
        ///// </summary>
        public IDelegateCommand SimulateBloodPressureRangeSetPointSelectChangedCommand { get; private set; }
        ///// <summary>
        ///// 重复性检定点下拉框
        ///// </summary>
        public IDelegateCommand RepeatabilitySetPointSelectChangedCommand { get; private set; }
        ///// <summary>
        ///// 脉率误差检定点下拉框
        ///// </summary>
        public IDelegateCommand PulseRateErrorSetPointSelectChangedCommand { get; private set; }

        /// <summary>
        /// 把点判定为合格
        /// </summary>
        public IDelegateCommand SetPassResultOfSimulateBloodPressureRangeSetPointDataCommand { get; private set; }
        /// <summary>
        /// 把点判定为不合格
        /// </summary>
        public IDelegateCommand SetUnPassResultOfSimulateBloodPressureRangeSetPointDataCommand { get; private set; }
        #endregion test data

        #endregion Chart绑定
        #endregion 命令绑定

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJF1626_2017_NIBPDataProgramViewModel()
            : base()
        {
            // Stored in the base field _View; it names the view that goes with this view model.
            _View = "Cal2UI_PressureDataProgram_JJF1626_2017_NIBPDataProgramView";

            #region Command响应函数绑定
            // Activating the view runs FormLoad, which rebinds the lookups and draws the charts.
            ActivateCommand = new DelegateCommand(FormLoad);

            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);

            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);

            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);

            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);

            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);

            // The can-execute delegate allows item editing only while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            ExportAsFoundProcessDataCommand = new DelegateCommand(ExportAsFoundProcessData);

            ExportAsLeftProcessDataCommand = new DelegateCommand(ExportAsLeftProcessData);

            #region Command绑定

            // The set-point commands carry the test data whose chart must reload. The handlers
            // read the selected index from their own properties, not from the parameter.
            SimulateBloodPressureRangeSetPointSelectChangedCommand = new DelegateCommand<TestDataBase>(SimulateBloodPressureRangeSetPointSelectChanged);//绑定模拟血压模拟血压范围函数事件函数

            RepeatabilitySetPointSelectChangedCommand = new DelegateCommand<TestDataBase>(RepeatabilitySetPointSelectChanged);

            PulseRateErrorSetPointSelectChangedCommand = new DelegateCommand<TestDataBase>(PulseRateErrorSetPointSelectChanged);

            // The pass and no-pass commands take an object parameter, which the handlers expect to
            // be the Popup showing the set point.
            SetPassResultOfSimulateBloodPressureRangeSetPointDataCommand = new DelegateCommand<object>(SetPassResultOfSimulateBloodPressureRangeSetPointData);

            SetUnPassResultOfSimulateBloodPressureRangeSetPointDataCommand = new DelegateCommand<object>(SetUnPassResultOfSimulateBloodPressureRangeSetPointData);

            #endregion

            #endregion

            // Only mmHg and kPa are offered as range units; the array holds their names.
            UUTRangeUnit = (from u in new List<Unit>() { PressureUnit.mmHg, PressureUnit.kPa } select u.Name).ToArray();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Resolution choices, from whole units down to five decimals.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // Lookups are loaded once per view model, before any record is bound, because the
            // record setup methods match record values against these lists.
            WorkMediumList = WorkMediumHelper.GetAllGasmediumData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
        }

        #region ChartLine初始化

        #region Test chart

        /// <summary>
        /// 清空所有chart绑定数据
        /// </summary>
        public void ClearAllChart()
        {
            // Empties all fifteen chart collections, five per set. The single-line properties keep
            // their last line objects, but those lines are no longer in any collection. The ?.
            // skips a collection that was set to null through a public setter.
            SimulateBloodPressureRangeLinesOfTestData?.Clear();
            SimulateBloodPressureRangeAmplitudeLinesOfTestData?.Clear();
            PressureRepeatabilityAmplitudeLinesOfTestData?.Clear();
            PulseRateErrorAmplitudeLinesOfTestData?.Clear();
            AirTightnessLinesOfTestData?.Clear();

            SimulateBloodPressureRangeLinesOfAsFoundData?.Clear();
            SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData?.Clear();
            PressureRepeatabilityAmplitudeLinesOfAsFoundData?.Clear();
            PulseRateErrorAmplitudeLinesOfAsFoundData?.Clear();
            AirTightnessLinesOfAsFoundData?.Clear();

            SimulateBloodPressureRangeLinesOfAsLeftData?.Clear();
            SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData?.Clear();
            PressureRepeatabilityAmplitudeLinesOfAsLeftData?.Clear();
            PulseRateErrorAmplitudeLinesOfAsLeftData?.Clear();
            AirTightnessLinesOfAsLeftData?.Clear();
        }

        /// <summary>
        /// Reloads both range charts for the selected set point. For as-found data with JJG mode
        /// off and index 3, it reads SimulateBloodPressureRange_3.csv and
        /// SimulateBloodPressureRangeAmplitude_3.csv from the folder of testData.ID into the
        /// TestData charts. With JJG mode on, the AsFound index and charts are used instead.
        /// </summary>
        public void SimulateBloodPressureRangeSetPointSelectChanged(TestDataBase testData)
        {
            try
            {
                // A null parameter leaves every chart unchanged.
                if (testData == null)
                    return;

                if (testData.DataType == TestDataType.AsFound)
                {
                    if (!this.CalRecord.JJGCalibrationMode)
                    {
                        // The return exits the whole method, so a negative index leaves both range
                        // charts as they were.
                        if (SelectSimulateBloodPressureRangeIndexOfTestData < 0)
                            return;
                        // The chained assignment sets the range flag, then the amplitude flag,
                        // both to true before loading.
                        IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfTestData = IsAutoTraceOfSimulateBloodPressureRangeChartOfTestData = true;
                        this.LoadCacheData(SelectSimulateBloodPressureRangeIndexOfTestData, BloodPressureSimulatorItemType.SimulateBloodPressureRange, testData);
                        // Uses the same index as the range file, so the two curves of one set
                        // point are always loaded as a pair.
                        this.LoadCacheData(SelectSimulateBloodPressureRangeIndexOfTestData, BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude, testData);
                    }
                    // This test is the opposite of the previous one, so exactly one of the two
                    // as-found branches runs.
                    if (this.CalRecord.JJGCalibrationMode)
                    {
                        if (SelectSimulateBloodPressureRangeIndexOfAsFoundData < 0)
                            return;
                        IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsFoundData = IsAutoTraceOfSimulateBloodPressureRangeChartOfAsFoundData = true;
                        this.LoadCacheData(SelectSimulateBloodPressureRangeIndexOfAsFoundData, BloodPressureSimulatorItemType.SimulateBloodPressureRange, testData);
                        this.LoadCacheData(SelectSimulateBloodPressureRangeIndexOfAsFoundData, BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude, testData);
                    }
                }
                else if (testData.DataType == TestDataType.AsLeft)
                {
                    // Outside JJG mode as-left data has no chart set, so nothing is loaded.
                    if (this.CalRecord.JJGCalibrationMode)
                    {
                        if (SelectSimulateBloodPressureRangeIndexOfAsLeftData < 0)
                            return;
                        IsAutoTraceOfSimulateBloodPressureRangeAmplitudeChartOfAsLeftData = IsAutoTraceOfSimulateBloodPressureRangeChartOfAsLeftData = true;
                        this.LoadCacheData(SelectSimulateBloodPressureRangeIndexOfAsLeftData, BloodPressureSimulatorItemType.SimulateBloodPressureRange, testData);
                        this.LoadCacheData(SelectSimulateBloodPressureRangeIndexOfAsLeftData, BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude, testData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the loads is logged and not rethrown. The charts keep
                // whatever state they had reached.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Reloads the repeatability chart for the selected set point. It routes by data type and
        /// JJG mode in the same way as the range handler; for example, index 1 reads
        /// PressureRepeatability_1.csv.
        /// </summary>
        public void RepeatabilitySetPointSelectChanged(TestDataBase testData)
        {
            try
            {
                if (testData == null)
                    return;

                if (testData.DataType == TestDataType.AsFound)
                {
                    if (!this.CalRecord.JJGCalibrationMode)
                    {
                        // A negative index exits without touching the chart.
                        if (SelectPressureRepeatabilityIndexOfTestData < 0)
                            return;
                        IsAutoTraceOfRepeatabilityChartOfTestData = true;
                        this.LoadCacheData(SelectPressureRepeatabilityIndexOfTestData, BloodPressureSimulatorItemType.PressureRepeatability, testData); ;
                    }
                    // The opposite of the previous test, so only one as-found branch runs.
                    if (this.CalRecord.JJGCalibrationMode)
                    {
                        if (SelectPressureRepeatabilityIndexOfAsFoundData < 0)
                            return;
                        IsAutoTraceOfRepeatabilityChartOfAsFoundData = true;
                        this.LoadCacheData(SelectPressureRepeatabilityIndexOfAsFoundData, BloodPressureSimulatorItemType.PressureRepeatability, testData);
                    }
                }
                else if (testData.DataType == TestDataType.AsLeft)
                {
                    // As-left repeatability data is loaded only in JJG mode.
                    if (this.CalRecord.JJGCalibrationMode)
                    {
                        if (SelectPressureRepeatabilityIndexOfAsLeftData < 0)
                            return;
                        IsAutoTraceOfRepeatabilityChartOfAsLeftData = true;
                        this.LoadCacheData(SelectPressureRepeatabilityIndexOfAsLeftData, BloodPressureSimulatorItemType.PressureRepeatability, testData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, as in the range handler.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Reloads the pulse rate error chart with the same routing as the other set-point
        /// handlers; index 0 reads PulseRateError_0.csv.
        /// </summary>
        public void PulseRateErrorSetPointSelectChanged(TestDataBase testData)
        {
            try
            {
                if (testData == null)
                    return;

                if (testData.DataType == TestDataType.AsFound)
                {
                    if (!this.CalRecord.JJGCalibrationMode)
                    {
                        // A negative index exits before any file is read.
                        if (SelectPulseRateErrorIndexOfTestData < 0)
                            return;
                        IsAutoTraceOfPulseRateErrorChartOfTestData = true;
                        this.LoadCacheData(SelectPulseRateErrorIndexOfTestData, BloodPressureSimulatorItemType.PulseRateError, testData);
                    }
                    if (this.CalRecord.JJGCalibrationMode)
                    {
                        // The index of the AsFound set guards the JJG-mode branch.
                        if (SelectPulseRateErrorIndexOfAsFoundData < 0)
                            return;
                        IsAutoTraceOfPulseRateErrorChartOfAsFoundData = true;
                        this.LoadCacheData(SelectPulseRateErrorIndexOfAsFoundData, BloodPressureSimulatorItemType.PulseRateError, testData);
                    }
                }
                else if (testData.DataType == TestDataType.AsLeft)
                {
                    if (this.CalRecord.JJGCalibrationMode)
                    {
                        // In JJG mode the as-left index guards the load, and a negative value
                        // stops it.
                        if (SelectPulseRateErrorIndexOfAsLeftData < 0)
                            return;
                        IsAutoTraceOfPulseRateErrorChartOfAsLeftData = true;
                        this.LoadCacheData(SelectPulseRateErrorIndexOfAsLeftData, BloodPressureSimulatorItemType.PulseRateError, testData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the caller continues.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Draws every chart type for one test data in this order: air tightness, then range and
        /// amplitude, then repeatability, then pulse rate. Each set-point chart uses the index
        /// currently selected for its set, which is 0 before the user picks anything.
        /// </summary>
        public void ShowCharts(TestDataBase testData)
        {
            this.ShowAirTightnessChart(testData);

            SimulateBloodPressureRangeSetPointSelectChanged(testData);

            RepeatabilitySetPointSelectChanged(testData);

            PulseRateErrorSetPointSelectChanged(testData);
        }

        /// <summary>
        /// Loads the air tightness curve with index 0, because its file has no index. It has no
        /// negative-index guard because no selection is involved. Routing by data type and JJG mode
        /// is the same as in the set-point handlers.
        /// </summary>
        public void ShowAirTightnessChart(TestDataBase testData)
        {
            // Null data leaves the air tightness charts unchanged.
            if (testData == null)
                return;

            // As-found data chooses between the TestData and AsFound sets depending on JJG mode.
            if (testData.DataType == TestDataType.AsFound)
            {
                if (!this.CalRecord.JJGCalibrationMode)
                {
                    IsAutoTraceOfAirTightnessChartOfTestData = true;
                    this.LoadCacheData(0, BloodPressureSimulatorItemType.AirTightness, testData);
                }
                if (this.CalRecord.JJGCalibrationMode)
                {
                    IsAutoTraceOfAirTightnessChartOfAsFoundData = true;
                    this.LoadCacheData(0, BloodPressureSimulatorItemType.AirTightness, testData);
                }
            }
            else if (testData.DataType == TestDataType.AsLeft)
            {
                // As-left air tightness is shown only in JJG mode.
                if (this.CalRecord.JJGCalibrationMode)
                {
                    IsAutoTraceOfAirTightnessChartOfAsLeftData = true;
                    this.LoadCacheData(0, BloodPressureSimulatorItemType.AirTightness, testData);
                }
            }
        }

        /// <summary>
        /// Builds the path as the process directory, then testData.ID, then the file name, and
        /// passes the parsed points to AppendTmpPoints for the set matching testData.DataType. For
        /// ID A1, repeatability and index 1, it reads A1 then PressureRepeatability_1.csv. An empty
        /// ID, as after NewCalibration, returns before any chart is touched.
        /// </summary>
        private void LoadCacheData(int index, BloodPressureSimulatorItemType bloodPressureSimulatorItemType, TestDataBase testData)
        {
            if (testData == null || string.IsNullOrEmpty(testData.ID))
                return;

            // An unhandled item type yields an empty name, so the path is the folder itself.
            // File.Exists is false for a folder, so no points are read.
            string chartPointFileName = this.GetCSVFileName(index, bloodPressureSimulatorItemType);
            // This is the same folder CreateByCalibrationRecord checks to enable the export
            // commands.
            string path = Path.Combine(Cal2FileSystem.Instance.BLOODPRESSURESIMULATOR_CALPROCESSDATAS_DIR, testData.ID);
            string csvPath = Path.Combine(path, chartPointFileName);
            // A missing file gives an empty list, and AppendTmpPoints still swaps in an empty
            // line, so the chart is blanked rather than left with old points.
            var csvPoints = LoadDataFromCsv(csvPath);
            AppendTmpPoints(csvPoints, bloodPressureSimulatorItemType, testData.DataType);
        }

        /// <summary>
        /// 读取CSV文件中的时间和数值数据
        /// </summary>
        /// <param name="filePath">CSV文件完整路径</param>
        public List<Cal2Chart2DPoint> LoadDataFromCsv(string filePath)
        {
            // Created before the try so the catch path can still return whatever rows were parsed
            // before a failure.
            List<Cal2Chart2DPoint> points = new List<Cal2Chart2DPoint>();
            try
            {
                // A missing file is not an error: the caller gets an empty list.
                if (!File.Exists(filePath))
                    return points;

                // Reads the whole file at once. The loop below starts at row 1, so the first line
                // is treated as a header and never parsed.
                var lines = File.ReadAllLines(filePath);
                List<PointData> dataPoints = new List<PointData>();

                //跳过第一行
                for (int i = 1; i < lines.Length; i++)
                {
                    // Each row needs at least three columns: time, milliseconds and value. Shorter
                    // rows are skipped and extra columns are ignored. DateTime.Parse and
                    // double.Parse use the current culture, and one bad cell throws, which ends
                    // the loop with only the rows before it kept.
                    string line = lines[i];
                    var columns = line.Split(',');

                    //至少要3列：时间，ms，值
                    if (columns.Length < 3)
                        continue;
                    // 解析时间
                    DateTime timeAt = DateTime.Parse(columns[0]);
                    // 解析ms
                    double ms = double.Parse(columns[1]);
                    // 解析值
                    double yValue = double.Parse(columns[2]);
                    // The millisecond column is truncated to whole milliseconds, so 1500.7 becomes
                    // a TimeSpan of 1.5 s. The first column becomes TimeAt and the third becomes
                    // YValue.
                    points.Add(new Cal2Chart2DPoint { TimeAt = timeAt, TimeLong = new TimeSpan(0, 0, 0, 0, (int)ms), YValue = yValue });
                }
                // Normal exit, returning every parsed row in file order.
                return points;
            }
            catch (Exception ex)
            {
                // Parse or IO failures are logged, and the partial list is returned below.
                Cal2Logger.Instance.Exception(ex);
            }
            return points;
        }

        /// <summary>
        /// Replaces the chart of one item rather than extending it. The target collection is
        /// cleared, then a new named line with an empty point list and a blue pen of width 1 is
        /// created, added to the collection and given the points. The set is chosen by data type
        /// and JJG mode as in the handlers; as-left data outside JJG mode and an Unknown data type
        /// change nothing.
        /// </summary>
        private void AppendTmpPoints(IEnumerable<Cal2Chart2DPoint> chartPoint, BloodPressureSimulatorItemType bloodPressureSimulatorItemType, TestDataType dataType)
        {
            if (dataType == TestDataType.AsFound)
            {
                // As-found data outside JJG mode goes to the TestData chart set.
                if (!this.CalRecord.JJGCalibrationMode)
                {
                    switch (bloodPressureSimulatorItemType)
                    {
                        case BloodPressureSimulatorItemType.SimulateBloodPressureRange:
                            SimulateBloodPressureRangeLinesOfTestData.Clear();
                            // Each line's name string matches its property name, so the five lines
                            // of a set can be told apart.
                            SimulateBloodPressureRangeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeLineOfTestData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            // The line is added to the collection before its points are appended.
                            // The collection then holds only this line.
                            SimulateBloodPressureRangeLinesOfTestData.Add(SimulateBloodPressureRangeLineOfTestData);
                            SimulateBloodPressureRangeLineOfTestData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude:
                            SimulateBloodPressureRangeAmplitudeLinesOfTestData.Clear();
                            // The amplitude curve follows the same clear, create, add, append
                            // order as the range curve.
                            SimulateBloodPressureRangeAmplitudeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeAmplitudeLineOfTestData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            SimulateBloodPressureRangeAmplitudeLinesOfTestData.Add(SimulateBloodPressureRangeAmplitudeLineOfTestData);
                            SimulateBloodPressureRangeAmplitudeLineOfTestData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.PressureRepeatability:
                            PressureRepeatabilityAmplitudeLinesOfTestData.Clear();
                            PressureRepeatabilityAmplitudeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>("PressureRepeatabilityAmplitudeLineOfTestData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            PressureRepeatabilityAmplitudeLinesOfTestData.Add(PressureRepeatabilityAmplitudeLineOfTestData);
                            PressureRepeatabilityAmplitudeLineOfTestData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.PulseRateError:
                            PulseRateErrorAmplitudeLinesOfTestData.Clear();
                            // The pulse rate line is rebuilt with the same pen as the other
                            // charts.
                            PulseRateErrorAmplitudeLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>("PulseRateErrorAmplitudeLineOfTestData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            PulseRateErrorAmplitudeLinesOfTestData.Add(PulseRateErrorAmplitudeLineOfTestData);
                            PulseRateErrorAmplitudeLineOfTestData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.AirTightness:
                            AirTightnessLinesOfTestData.Clear();
                            // AirTightnessLineOfTestData first stops being null here.
                            AirTightnessLineOfTestData = new Cal2Chart2DLine<Cal2Chart2DPoint>("AirTightnessLineOfTestData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            AirTightnessLinesOfTestData.Add(AirTightnessLineOfTestData);
                            AirTightnessLineOfTestData.AppendPoints(chartPoint);
                            break;
                    }
                }
                // This test is the opposite of the one above, so as-found data fills the AsFound
                // set only in JJG mode.
                if (this.CalRecord.JJGCalibrationMode)
                {
                    switch (bloodPressureSimulatorItemType)
                    {
                        case BloodPressureSimulatorItemType.SimulateBloodPressureRange:
                            SimulateBloodPressureRangeLinesOfAsFoundData.Clear();
                            SimulateBloodPressureRangeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeLineOfAsFoundData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            SimulateBloodPressureRangeLinesOfAsFoundData.Add(SimulateBloodPressureRangeLineOfAsFoundData);
                            SimulateBloodPressureRangeLineOfAsFoundData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude:
                            SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData.Clear();
                            SimulateBloodPressureRangeAmplitudeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeAmplitudeLineOfAsFoundData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            SimulateBloodPressureRangeAmplitudeLinesOfAsFoundData.Add(SimulateBloodPressureRangeAmplitudeLineOfAsFoundData);
                            SimulateBloodPressureRangeAmplitudeLineOfAsFoundData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.PressureRepeatability:
                            PressureRepeatabilityAmplitudeLinesOfAsFoundData.Clear();
                            PressureRepeatabilityAmplitudeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>("PressureRepeatabilityAmplitudeLineOfAsFoundData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            PressureRepeatabilityAmplitudeLinesOfAsFoundData.Add(PressureRepeatabilityAmplitudeLineOfAsFoundData);
                            PressureRepeatabilityAmplitudeLineOfAsFoundData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.PulseRateError:
                            PulseRateErrorAmplitudeLinesOfAsFoundData.Clear();
                            PulseRateErrorAmplitudeLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>("PulseRateErrorAmplitudeLineOfAsFoundData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            PulseRateErrorAmplitudeLinesOfAsFoundData.Add(PulseRateErrorAmplitudeLineOfAsFoundData);
                            PulseRateErrorAmplitudeLineOfAsFoundData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.AirTightness:
                            AirTightnessLinesOfAsFoundData.Clear();
                            // AirTightnessLineOfAsFoundData is first created here.
                            AirTightnessLineOfAsFoundData = new Cal2Chart2DLine<Cal2Chart2DPoint>("AirTightnessLineOfAsFoundData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            AirTightnessLinesOfAsFoundData.Add(AirTightnessLineOfAsFoundData);
                            AirTightnessLineOfAsFoundData.AppendPoints(chartPoint);
                            break;
                    }
                }
            }
            else if (dataType == TestDataType.AsLeft)
            {
                // As-left data is drawn only in JJG mode; with the flag off this method does
                // nothing for it.
                if (this.CalRecord.JJGCalibrationMode)
                {
                    switch (bloodPressureSimulatorItemType)
                    {
                        case BloodPressureSimulatorItemType.SimulateBloodPressureRange:
                            SimulateBloodPressureRangeLinesOfAsLeftData.Clear();
                            SimulateBloodPressureRangeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeLineOfAsLeftData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            SimulateBloodPressureRangeLinesOfAsLeftData.Add(SimulateBloodPressureRangeLineOfAsLeftData);
                            SimulateBloodPressureRangeLineOfAsLeftData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude:
                            SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData.Clear();
                            SimulateBloodPressureRangeAmplitudeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>("SimulateBloodPressureRangeAmplitudeLineOfAsLeftData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            SimulateBloodPressureRangeAmplitudeLinesOfAsLeftData.Add(SimulateBloodPressureRangeAmplitudeLineOfAsLeftData);
                            SimulateBloodPressureRangeAmplitudeLineOfAsLeftData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.PressureRepeatability:
                            PressureRepeatabilityAmplitudeLinesOfAsLeftData.Clear();
                            PressureRepeatabilityAmplitudeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>("PressureRepeatabilityAmplitudeLineOfAsLeftData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            PressureRepeatabilityAmplitudeLinesOfAsLeftData.Add(PressureRepeatabilityAmplitudeLineOfAsLeftData);
                            PressureRepeatabilityAmplitudeLineOfAsLeftData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.PulseRateError:
                            PulseRateErrorAmplitudeLinesOfAsLeftData.Clear();
                            PulseRateErrorAmplitudeLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>("PulseRateErrorAmplitudeLineOfAsLeftData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            PulseRateErrorAmplitudeLinesOfAsLeftData.Add(PulseRateErrorAmplitudeLineOfAsLeftData);
                            PulseRateErrorAmplitudeLineOfAsLeftData.AppendPoints(chartPoint);
                            break;
                        case BloodPressureSimulatorItemType.AirTightness:
                            AirTightnessLinesOfAsLeftData.Clear();
                            // AirTightnessLineOfAsLeftData is first created here.
                            AirTightnessLineOfAsLeftData = new Cal2Chart2DLine<Cal2Chart2DPoint>("AirTightnessLineOfAsLeftData", new List<Cal2Chart2DPoint>(), new System.Windows.Media.Pen(Brushes.Blue, 1));
                            AirTightnessLinesOfAsLeftData.Add(AirTightnessLineOfAsLeftData);
                            AirTightnessLineOfAsLeftData.AppendPoints(chartPoint);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps an item type to its file name. Index 4 with PulseRateError gives
        /// PulseRateError_4.csv, air tightness always gives AirTightnessData.csv, and any other
        /// type gives an empty string.
        /// </summary>
        private string GetCSVFileName(int index, BloodPressureSimulatorItemType bloodPressureSimulatorItemType)
        {
            switch (bloodPressureSimulatorItemType)
            {
                case BloodPressureSimulatorItemType.SimulateBloodPressureRange:
                    return String.Format(SimulateBloodPressureRangePath, index);
                case BloodPressureSimulatorItemType.SimulateBloodPressureRangeAmplitude:
                    return String.Format(SimulateBloodPressureRangeAmplitudePath, index);
                case BloodPressureSimulatorItemType.PressureRepeatability:
                    return String.Format(PressureRepeatabilityPath, index);
                case BloodPressureSimulatorItemType.PulseRateError:
                    return String.Format(PulseRateErrorPath, index);
                case BloodPressureSimulatorItemType.AirTightness:
                    return (AirTightnessDataSavePath);
                default:
                    return string.Empty;
            }
        }

    #endregion Test chart

        #endregion ChartLine初始化

        /// <summary>
        /// 载入初始化一些只需要载入一次的初始化值
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Base setup runs first. The UUT info is then replaced by a fresh
            // BloodPressureSimulatorInfo before the last-time data lookup runs.
            base.InitializeCalibrationRecord(record);
            CalRecord.UUTInfo = new BloodPressureSimulatorInfo();
            // When GetLastTimeCalibrationData returns false for this UUT type and configuration
            // ID, the new record gets the defaults below. When it returns true, these defaults are
            // skipped.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                // Starts with an empty device list, takes the UUT type from the configuration, and
                // leaves name and factory number blank.
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;//绑定选择的设备新
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                var p = CalRecord.UUTInfo as BloodPressureSimulatorInfo;

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list entry whose ID equals the global default; FirstOrDefault
                    // gives null if none matches. Further down, the value is overwritten by the
                    // global default object itself.
                    p.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    // The first medium in the list becomes the default.
                    p.WorkMeidum = WorkMediumList[0];
                }

                // Defaults are sensor type G and resolution 0.01.
                p.SensorType = PressureSensorType.G;
                p.Resolution = 0.01;

                // Accuracy defaults to a fixed value with FSPercent 0.75.
                p.Accuracy = new PressureAccuracy();
                p.Accuracy.Type = AccuracyType.FixedValue;
                p.Accuracy.FSPercent = 0.75;

                // Range defaults to 0 to 400 mmHg, and Range.Unit follows the lower bound's unit.
                p.Range.Down.P = 0;
                p.Range.Down.Unit = PressureUnit.mmHg;
                p.Range.Up.P = 400;
                p.Range.Up.Unit = PressureUnit.mmHg;
                p.Range.Unit = p.Range.Down.Unit;
                // Extended info is created only when it is missing, so existing extended values
                // survive.
                if (p.BloodPressureSimulatorExtendInfo == null)
                    p.BloodPressureSimulatorExtendInfo = new BloodPressureSimulatorExtendInfo();
                // Each extended limit gets a default only when it has no value: repetitive
                // tolerance 10, both pulse rate error terms 1, and gas tightness 2.25.
                if (!p.BloodPressureSimulatorExtendInfo.RepetitiveTolerance.HasValue)
                    p.BloodPressureSimulatorExtendInfo.RepetitiveTolerance = 10;
                if (!p.BloodPressureSimulatorExtendInfo.PulseRateErrorRD.HasValue)
                    p.BloodPressureSimulatorExtendInfo.PulseRateErrorRD = 1;
                if (!p.BloodPressureSimulatorExtendInfo.PulseRateErrorConst.HasValue)
                    p.BloodPressureSimulatorExtendInfo.PulseRateErrorConst = 1;
                if (!p.BloodPressureSimulatorExtendInfo.GasTightness.HasValue)
                    p.BloodPressureSimulatorExtendInfo.GasTightness = 2.25;

                // Measurement standards start as an empty list.
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }
            // OriginalAccuracy is cleared on every new record. CreateByCalibrationRecord shows the
            // cancel-degrade option only when this value is set.
            var psi = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            psi.OriginalAccuracy = null;

            #region 相关准则

            // Rebuilt from the configuration's norms, in their order, on every new record.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm soi = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(soi);
            }
            // The first norm gives the record's norm code and name. With no norms, those two
            // fields are not assigned here.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion

            var pti = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            // Covers the case where last-time data was loaded without a medium; the first list
            // entry is used.
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];
            // Assigns the global default object itself rather than the matching
            // ServiceConditionList entry. FormLoad later swaps it for the list entry with the same
            // ID.
            pti.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;//绑定设备和选择的检测楼层连在一起
            //设定记录编号
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

            // Certificate number starts blank.
            CalRecord.CalibrationInfo.CertificateNo = "";

            //计量检定周期
            InitializeCalibrationInterval();
            //检测日期
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            //周期类型
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            //下次检定日期
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate,
                                                        CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //核验日期
            CalRecord.CalibrationInfo.VerificationDate = null;
            // Received date is copied from the UUT info.
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            // Environment fields are filled through GlobalDAO.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            // Certificate wording comes from the global blood pressure simulator settings, and the
            // current user becomes verifier. Audit and upload states are cleared for the new
            // record.
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.BloodPressureSimulator.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // Laboratory is the default one for the logged-in user's ID.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // A new collection holding the configuration's items. InitialTestItem later filters it
            // by service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            // JJG mode gives BusinessType.Calibration; otherwise BusinessType.Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            //检测费用
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // This object mainly carries DataType into InitializeData. With initialAllInfo true,
            // that method builds a new JJF1626_2017_TestData and copies only the data type over.
            CalRecord.AsFoundData = new JJF1626_2017_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, null);

            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The management commands capture CalRecord and the view, so they are rebuilt for each
            // record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            // Title uses the localized text for a new record.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWBLOODPRESSURESIMULATERCALRECORD");
        }

        /// <summary>
        /// 根据已有数据信息创建数据中心资料
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData does nothing, and InitialTestItem
            // re-applies items only to data without an ID.
            this.IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITBLOODPRESSURESIMULATERCALRECORD");
            // The stored record is bound as it is; the steps below repair and rebind its parts.
            CalRecord = record;

            #region 辅助

            // A record stored without a test configuration gets a minimal one that points back to
            // the record, its UUT configuration and type, with a blank profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // A stored BusinessType of Unknow is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // Norm code and name are refreshed from the first stored norm, when one exists.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Units are rebuilt from the stored SUnit strings of both bounds, and Range.Unit
            // follows the lower bound.
            var pti = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            pti.Range.Down.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Range.Up.Unit = Unit.GetUnit(pti.Range.Up.SUnit);
            pti.Range.Unit = pti.Range.Down.Unit;

            // Stops at the first list entry with a matching ID, so the selection is one of the
            // list's own objects.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pti.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pti.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // Falls back to the global default's ID only when the record still holds
            // ServiceConditionType.Unknown.
            if (pti.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            // An empty medium falls back to the first list entry.
            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];

            // Only a record that still keeps an OriginalAccuracy offers the cancel-degrade option.
            if (pti.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            // Sensor type is swapped for the list entry with the same TypeID.
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pti.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pti.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            //绑定数据记录的uutinfo
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // Stored no-pass text makes the content visible.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            #endregion

            // Commands are rebuilt against the stored record, as for new records.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);


            // Export for each data set is offered only when its process folder exists. The path is
            // also kept for the export command.
            if (CalRecord.AsFoundData != null && CalRecord.AsFoundData is JJF1626_2017_TestData g)
            {
                AsFoundProcessDataPath = Path.Combine(Cal2FileSystem.Instance.BLOODPRESSURESIMULATOR_CALPROCESSDATAS_DIR, g.ID);
                IsShowExportAsFoundProcessData = Directory.Exists(AsFoundProcessDataPath);
            }
            // Same check for as-left data, using its own ID.
            if (CalRecord.AsLeftData != null && CalRecord.AsLeftData is JJF1626_2017_TestData h)
            {
                AsLeftProcessDataPath = Path.Combine(Cal2FileSystem.Instance.BLOODPRESSURESIMULATOR_CALPROCESSDATAS_DIR, h.ID);
                IsShowExportAsLeftProcessData = Directory.Exists(AsLeftProcessDataPath);
            }
        }

        public override void FormLoad()
        {
            // The cast yields null for UUT info of another type, which skips the rebinding below.
            var pti = CalRecord.UUTInfo as BloodPressureSimulatorInfo;

            // These two flags simply mirror whether each data set exists.
            if (CalRecord.AsFoundData != null)
                IsAsFoundDataHasValue = true;
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
                IsAsLeftDataHasValue = true;
            else
                IsAsLeftDataHasValue = false;
            #region 辅助


            if (pti != null)
            {
                // ServiceCondition and SensorType are replaced by matching list entries by ID.
                // FirstOrDefault yields null when no entry matches.
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                // A medium missing from WorkMediumList is appended, so the selection can show it.
                // The value is then reassigned from the list.
                var p = WorkMediumList.Where(t => t == pti.WorkMeidum).FirstOrDefault();
                if (string.IsNullOrEmpty(p))
                {
                    WorkMediumList.Add(pti.WorkMeidum);
                }
                pti.WorkMeidum = WorkMediumList.Where(t => t == pti.WorkMeidum).FirstOrDefault();//绑定测试介质
            }

            #endregion

            // The base load runs after the lookups are rebound.
            base.FormLoad();
            //保证绑定在页面上的数值不会发生变化
            InitialTestItem(CalRecord.AsFoundData);
            // Items are set up for both data sets; InitialTestItem ignores a null one.
            InitialTestItem(CalRecord.AsLeftData);
            if (CalRecord.AsFoundData != null)
            {
                // ShowCharts routes on DataType and draws nothing for Unknown, so an Unknown type
                // is set to the type of its slot first.
                if (CalRecord.AsFoundData != null && CalRecord.AsFoundData.DataType == TestDataType.Unknown)
                    CalRecord.AsFoundData.DataType = TestDataType.AsFound;
                ShowCharts(CalRecord.AsFoundData);
            }
            if (CalRecord.AsLeftData != null)
            {
                // The as-left slot gets TestDataType.AsLeft before its charts are drawn.
                if (CalRecord.AsLeftData != null && CalRecord.AsLeftData.DataType == TestDataType.Unknown)
                    CalRecord.AsLeftData.DataType = TestDataType.AsLeft;
                ShowCharts(CalRecord.AsLeftData);
            }
        }

        /// <summary>
        /// 检定结果计算
        /// </summary>
        protected override void Calculate()
        {
            // The calculation method is refreshed from global settings before the base computes
            // results.
            RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// 计算检定结果
        /// </summary>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // On failure, the visibility flags below are left unchanged.
            bool isSuccess = (base.Calculate(isShowMessage));

            if (isSuccess)
            {
                // The expander shows when there is no-pass text or the user edited it, and content
                // visibility follows it.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                // As-left data decides the degrade option when present; otherwise as-found data
                // decides. With both present, only the as-left pass state counts.
                var p = CalRecord.AsLeftData != null ? CalRecord.AsLeftData as JJF1626_2017_TestData : CalRecord.AsFoundData as JJF1626_2017_TestData;
                // IsShowDegrade is true when the chosen data does not pass its data calculation.
                IsShowDegrade = !p.GetIsDataCalcPass();
            }
            return isSuccess;
        }

        /// <summary>
        /// Both data sets take the calculation method from global settings; data of another type is
        /// skipped by the null check.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (CalRecord.AsLeftData != null)
            {
                var t2 = CalRecord.AsLeftData as JJF1626_2017_TestData;
                if (t2 != null)
                    t2.CalculationMethod = GlobalParam.Instance.BloodPressureSimulator.CalculationMethod;
            }
            if (CalRecord.AsFoundData != null)
            {
                var t1 = CalRecord.AsFoundData as JJF1626_2017_TestData;
                if (t1 != null)
                    t1.CalculationMethod = GlobalParam.Instance.BloodPressureSimulator.CalculationMethod;
            }
        }

        /// <summary>
        /// 绑定新建
        /// </summary>
        public override void NewCalibration()
        {
            // Charts are cleared before the base starts a new record, so no curve of the old
            // record stays visible.
            ClearAllChart();
            base.NewCalibration();
            IsShowNoPassExpander = false;
            // JJG mode is taken from the global setting when the new record starts, and it steers
            // all chart routing afterwards.
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            // Clearing the IDs makes LoadCacheData skip these data sets and makes InitialTestItem
            // treat them as unsaved.
            if (CalRecord.AsFoundData != null && !String.IsNullOrEmpty(CalRecord.AsFoundData.ID))
                CalRecord.AsFoundData.ID = String.Empty;
            if (CalRecord.AsLeftData != null && !String.IsNullOrEmpty(CalRecord.AsLeftData.ID))
                CalRecord.AsLeftData.ID = String.Empty;
        }

        /// <summary>
        /// 绑定修改配置
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Without test data there is no profile to edit.
            if (CalRecord.TestData == null)
                return;
            // Edits a clone, so cancelling leaves the current profile untouched.
            CalibrationProfileBase pt = CalRecord.TestData.Profile.Clone() as BloodPressureSimulatorCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            var uut = CalRecord.UUTInfo.ConvertToUUT();

            // The profile counts as user-defined unless the record already has a calculated Pass
            // or UnPass result.
            bool isSelfDef = true;
            if (CalRecord.CalibrationInfo != null &&
                (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                 && CalRecord.CalibrationInfo.IsCalculation == true)
            {
                isSelfDef = false;
            }
            var uutHelp = new UUTCalProfileHelper(uut, pt, true, isSelfDef, MyViewWindow, "");
            // A cancelled or rejected dialog returns with no change.
            if (!uutHelp.IsOK)
                return;
            pt = uutHelp.Profile;
            // IsCalculation false marks the record as needing a new calculation. Both data sets
            // then get the same profile object and recompute their points through
            // InitilizeProfile.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = pt;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = pt;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 绑定修改校准项
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog edits CalibrationItemList, with editing allowed per IsEnableEdit.
            var itemVM = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? isok = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", itemVM, MyViewWindow);
            // Only a true result reapplies items; null or false change nothing further. Reapplying
            // goes through InitialTestItem for both data sets, which rebuilds the list from the
            // record's item config.
            if (isok.HasValue && isok.Value)
            {
                ServiceConditionSelectionChanged();
            }
        }

        /// <summary>
        /// 输出检测的原始数据
        /// </summary>
        private void ExportAsFoundProcessData()
        {
            // Zips the as-found process folder into ProcessData.zip inside a folder the user
            // picks, then opens that folder.
            try
            {
                // A missing path or folder shows the localized data-not-exist error instead.
                if (!String.IsNullOrEmpty(AsFoundProcessDataPath) && Directory.Exists(AsFoundProcessDataPath))
                {
                    FolderBrowserDialog fbd = new FolderBrowserDialog();
                    fbd.ShowNewFolderButton = true;
                    // Cancel aborts before any file is written.
                    if (fbd.ShowDialog() == DialogResult.Cancel)
                        return;
                    string destPath = Path.Combine(fbd.SelectedPath, "ProcessData.zip");

                    ZipHelper.ZipFileDirectory(AsFoundProcessDataPath, destPath);

                    // Process.Start with a folder path opens it in the shell.
                    Process.Start(fbd.SelectedPath);
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATADOESNOTEXIST"));
                }
            }
            catch (Exception ex)
            {
                // Zip and dialog failures are logged and not shown.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 输出检测的原始数据
        /// </summary>
        private void ExportAsLeftProcessData()
        {
            // Same steps as the as-found export, using the as-left process folder.
            try
            {
                if (!String.IsNullOrEmpty(AsLeftProcessDataPath) && Directory.Exists(AsLeftProcessDataPath))
                {
                    FolderBrowserDialog fbd = new FolderBrowserDialog();
                    fbd.ShowNewFolderButton = true;
                    if (fbd.ShowDialog() == DialogResult.Cancel)
                        return;
                    string destPath = Path.Combine(fbd.SelectedPath, "ProcessData.zip");

                    ZipHelper.ZipFileDirectory(AsLeftProcessDataPath, destPath);

                    Process.Start(fbd.SelectedPath);
                }
                else
                {
                    // A missing as-left folder shows the same error text as for as-found data.
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DATADOESNOTEXIST"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Marks one range set point as passed by hand. The command parameter must be the Popup;
        /// anything else is ignored.
        /// </summary>
        private void SetPassResultOfSimulateBloodPressureRangeSetPointData(object sender)
        {
            Popup popup = sender as Popup;
            if (popup != null)
            {
                // The popup is closed before the data is touched, even when its DataContext is not
                // a range set point.
                popup.IsOpen = false;

                var data = popup.DataContext as BloodPressureSimulatorBloodRangeSetPointData;
                if (data != null)
                {
                    // Sets the manual flag together with Passed, so the result is recorded as
                    // manually determined.
                    data.IsResultManuallyDetermined = true;
                    data.Passed = true;
                }
            }
        }

        /// <summary>
        /// Same steps as the pass command, but stores Passed as false.
        /// </summary>
        private void SetUnPassResultOfSimulateBloodPressureRangeSetPointData(object sender)
        {
            Popup popup = sender as Popup;
            if (popup != null)
            {
                popup.IsOpen = false;
                var data = popup.DataContext as BloodPressureSimulatorBloodRangeSetPointData;
                if (data != null)
                {
                    data.IsResultManuallyDetermined = true;
                    data.Passed = false;
                }
            }
        }

        /// <summary>
        /// 除初始化ManageUUTInfoCommand,CalibratorSettingCommand三个不需要InitializeData外
        /// 其余初始化项目需要重新实现此函数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="initialAllInfo"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is rebuilt from the UUT info and stored on the test configuration first,
            // even when data is null.
            var pcInfo = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pcInfo);
            if (data != null)
            {
                // DataType is saved because with initialAllInfo the object is replaced.
                var dataType = data.DataType;

                if (initialAllInfo)
                {
                    // A new object drops all previous results and set points.
                    data = new JJF1626_2017_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, null);
                }

                data.DataType = dataType;
                // Decimal digits follow the UUT resolution, and reference data gets one more
                // digit; if the UUT has 2 digits, references get 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pcInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                // The result resets to in-calibration in both modes.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                if (initialAllInfo)
                {
                    // Only a rebuilt object gets the profile and fresh points and items. With
                    // initialAllInfo false, the existing object keeps its profile and set points.
                    data.Profile = CalRecord.TestConfiguration.Profile;
                    InitilizeProfile(data);//计算误差点
                    InitialTestItem(data);//保证绑定在页面上的数值不会发生变化
                }
            }

            // Null in gives null out.
            return data;
        }

        /// <summary>
        /// 创建JJF1626_2017_TestData
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Same steps as InitializeData with initialAllInfo true, but for a given data type and
            // without an existing object.
            var pcInfo = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pcInfo);
            var testData = new JJF1626_2017_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, null);

            testData.DataType = dataType;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pcInfo.Resolution);
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(testData);//计算误差点
            InitialTestItem(testData);//保证绑定在页面上的数值不会发生变化
            return testData;
        }

        /// <summary>
        /// Sets CalibrationItemList to the items for the UUT's service condition. For new or
        /// unsaved data, it also applies those items to the test data.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            var td = testdata as JJF1626_2017_TestData;
            var pcInfo = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            // With no stored item config, items come from the UUT configuration. A deep copy made
            // by binary serialize then deserialize becomes the record's config, so the record and
            // the configuration do not share item objects.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
            // If the filter finds no items for this service condition, the configuration is used
            // again and replaces the stored config. This happens, for example, after switching to
            // a condition the stored config lacks.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            if (td != null)
            {
                // Items are applied only for a new record or data without an ID; saved data keeps
                // its own items.
                if (IsNew || String.IsNullOrEmpty(td.ID))
                    td.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// 校准配置初始化
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private BloodPressureSimulatorCalibrationProfile InitializeProfile(BloodPressureSimulatorInfo pInfo)
        {
            // Starts a new profile with the UUT range and symmetric point division.
            BloodPressureSimulatorCalibrationProfile profile = new BloodPressureSimulatorCalibrationProfile();
            profile.Range = pInfo.Range;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // When the current test data already has a blood pressure simulator profile, that
            // object is reused and only its range is updated. Its own division method is kept, and
            // changes go to that shared instance.
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is BloodPressureSimulatorCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as BloodPressureSimulatorCalibrationProfile;
                profile.Range = pInfo.Range;
            }
            // Test item settings are initialized from the UUT configuration and info in both
            // cases.
            profile.InitializeTestItemProfile(CalRecord.UUTConfiguration, pInfo);
            return profile;
        }

        /// <summary>
        /// Resets the result, recalculates points through testData.InitilizeProfile(true), rebinds
        /// pressure data and hides the no-pass expander.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            JJF1626_2017_TestData testData = data as JJF1626_2017_TestData;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }

            // Grouping and set-point rounding run after the points are recalculated.
            InitialBindingPressureData(testData);
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Only new records are rebuilt; a stored record's data stays as saved. True rebuilds
        /// objects and points, while false refreshes only digits and result on the same objects.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (IsNew)
            {
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        #region  验证数据是否可信

        /// <summary>
        /// Starts from the base result. Each failed check sets false and appends the localized
        /// field name, the not-empty text and a line break, so every problem is listed.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isok = true;

            isok = (base.ValidBaseInfo(ref errorMessage));

            #region 绑定
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                isok = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";//仪器名称为空
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isok = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";//使用条件为空
            }
            // Whether the accuracy is valid is decided by IsValidAccuracy.
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                isok = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";//准确度等级为空
            }
            // The range fails when either bound is NaN or the lower bound has no unit.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null)
            {
                isok = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";//压力范围为空
            }

            // A resolution that is NaN, zero or negative fails; 0.01 passes.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                isok = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // An Unknow sensor type fails.
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                isok = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            #endregion

            // False if the base or any check above failed.
            return isok;
        }

        /// <summary>
        /// 绑定压力原始数据
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Null data is ignored.
            if (testData == null)
                return;

            JJF1626_2017_TestData _testData = testData as JJF1626_2017_TestData;
            // The grouped list is rebuilt only for JJF1626_2017_TestData that has pressure data.
            if (_testData != null && _testData.PressureData != null)
            {
                //绑定分组数据列表
                _testData.InitilizeGroupedTestDataList();
            }

            // The profile rounds the set points of every calibration point in the pressure data.
            testData.Profile.RoundSetPoint(_testData.PressureData.Select(t => t.CalibrationPoint), testData);
        }

        #endregion


        #region 私有方法

        /// <summary>
        /// 绑定检测项状态
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Data of another type returns false, and nothing is bound.
            JJF1626_2017_TestData testData = testDataBase as JJF1626_2017_TestData;
            if (testData == null)
                return false;

            // Each WithCode item's status follows its plain item through an expression; two items
            // are bound.
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfStaticRangeCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfStaticRangeCheck);

            return true;
        }

        /// <summary>
        /// 解绑检测项
        /// </summary>
        /// <param name="testDataBase"></param>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Undoes both bindings; data of other types is ignored.
            var testData = testDataBase as JJF1626_2017_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfStaticRangeCheckWithCode.TestItemStatusUnBinding();
            }
        }

        #endregion

        /// <summary>
        /// 绑定分辨率下拉选项改变时触发的事件
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Returns unless the UUT info is a BloodPressureSimulatorInfo.
            var pInfo = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            if (pInfo == null)
                return;
            
         
            // Only decimal digits and result are refreshed; the set points are kept.
            RedoInitializeTestData(false);
           
        }

        private void ServiceConditionSelectionChanged()
        {

            // Re-filters the items for the new service condition on both data sets.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// UUTRange上限和下限数字框发生与Text有关时间发生
        /// </summary>
        private void RangeTextChanged()
        {
            // Changing range bounds changes set points, so new-record data is rebuilt fully.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// UUTRang单位发生变化事件
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var pInfo = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            // Range.Unit follows the lower bound's SUnit. The data objects are kept, and only
            // digits are refreshed.
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }


        /// <summary>
        /// 绑定高度差修正命令，打开高度差修正窗体
        /// </summary>
        /// <param name="obj"></param>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            // Without test data there is no profile to correct.
            if (CalRecord.TestData == null)
                return;
            // The dialog edits a clone, so cancelling discards every change.
            var profile = CalRecord.TestData.Profile.Clone() as BloodPressureSimulatorCalibrationProfile;

            // The dialog is seeded with the current correction settings.
            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH,
                profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume, true);

                bool? isok = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
                // Only a true result applies the edit.
                if (isok.HasValue && isok.Value)
                {
                    // The six correction values are copied back onto the cloned profile.
                    profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                    profile.DeltaH = vm.DeltaH;
                    profile.GravityAcceleration = vm.GravityAcceleration;
                    profile.MediumDensity = vm.MediumDensity;
                    profile.IsGasMediume = vm.IsGasMediume;
                    profile.RelativeMolecularMass = vm.RelativeMolecularMass;
                    // The same edited profile object is given to both data sets.
                    if (CalRecord.AsLeftData != null)
                    {
                        CalRecord.AsLeftData.Profile = profile;
                    }
                    if (CalRecord.AsFoundData != null)
                    {
                        CalRecord.AsFoundData.Profile = profile;
                    }
                    // Calculate(false) recomputes the results with the new correction, without
                    // showing a message.
                    Calculate(false);
                }
        }

        /// <summary>
        /// 选择默认值
        /// </summary>
        /// <param name="testData"></param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Fills the UUT readings with the reference readings for each set point, ascending and
            // descending. Every element must be RoundTripBloodPressureSimulatorSetPointData,
            // because foreach casts each one.
            JJF1626_2017_TestData testdata = testData as JJF1626_2017_TestData;

            string uutDataFormatStr = String.Empty;
            string mStandardDataFormatStr = String.Empty;

            if (testdata != null)
            {
                if (testdata.PressureData != null)
                {
                    // For example, AscRefValue 120.0 gives AscUUTValue 120.0, and the descending
                    // pair is copied the same way.
                    foreach (RoundTripBloodPressureSimulatorSetPointData p in testdata.PressureData)
                    {
                        p.AscUUTValue = p.AscRefValue;
                        p.DescUUTValue = p.DescRefValue;
                    }
                }
            }
        }
    }
}
