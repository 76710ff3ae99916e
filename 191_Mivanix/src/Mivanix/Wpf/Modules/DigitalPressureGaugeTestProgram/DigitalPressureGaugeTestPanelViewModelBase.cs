/*
 * Holds the shared view-model for one digital pressure gauge panel in a calibration test program:
 * the gauge communication link, the last-calibration info bar, the cell-editing commands and the
 * UUT reading logic that derived panels build on. A connection starts in
 * CreateWorkingDigitalPressureGaugeInstance on a background thread. That method loads the
 * communication library named by CurrentCommunicationDUTModel, keeps it in
 * WorkingDigitalPressureGauge, then calls InitializeUUTReadingDevice, which starts the
 * ReadUUTLiveData polling thread. UUTValue is written both by that poller, from the gauge every
 * 200 ms, and by AutoReadValue, from a camera recognizer. CloseReadUUTLiveData stops polling and
 * closes the link, and it runs first on every reconnect. Derived panels must supply CreateTestData
 * and may override the empty virtual hooks.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.DataAccess;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram
{
    /// <summary>
    /// Abstract: a derived panel must implement CreateTestData, which ImportOtherItemTestData calls
    /// when no UUTTestData exists yet.
    /// </summary>
    public abstract class DigitalPressureGaugeTestPanelViewModelBase : UUTTestPanelViewModelBase
    {
        #region //命令绑定
        /// <summary>
        /// The commands are created once in the constructor. The TextBox-related ones receive the
        /// control itself as their parameter.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand GetCalibrationDataLastTimeCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CloseCalDataLastTimeInfoCommand { get; private set; }

        /// <summary>
        /// 输入校准时间
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CalibrationDataLastTimeLostFocusCommand { get; private set; }
        #endregion

        /// <summary>
        /// True only once UUTTestData exists. GetCalibrationDataLastTimeCommand uses it as its
        /// can-execute check, so that command is unavailable until test data has been created or
        /// imported.
        /// </summary>
        public bool CanGetCalibrationDataLastTime
        {
            get { return UUTTestData != null; }
        }

        private ConfigurableDevice _WorkingDigitalPressureGauge;
        public ConfigurableDevice WorkingDigitalPressureGauge
        {
            get { return _WorkingDigitalPressureGauge; }
            set
            {
                // The flags are reset only when SetPropertyValue reports a change and the new
                // value is null, so clearing the gauge also withdraws user calibration and
                // direct-write calibration support.
                if (this.SetPropertyValue(ref this._WorkingDigitalPressureGauge, value, "WorkingDigitalPressureGauge") == true)
                {
                    if (value == null)
                    {
                        this.IsUserCalibrationSupported = false;
                        this.IsSupportsDirectWriteDataCalibration = false;
                    }
                }
            }
        }

        public bool CanAutoCommunication
        {
            get
            {
                // A missing gauge, a missing communication instance or a virtual one all count as
                // unable to communicate. The poller then reads nothing, and CloseReadUUTLiveData
                // does not set the Disconnect status.
                if (WorkingDigitalPressureGauge == null || WorkingDigitalPressureGauge.CommInstance == null || WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                    return false;
                return true;
            }
        }

        public int address;
        public string MAC = null;

        private PressureCalibrationData _UserCalibrationData;
        public PressureCalibrationData UserCalibrationData
        {
            get { return _UserCalibrationData; }
            set { this.SetPropertyValue(ref this._UserCalibrationData, value, () => this.UserCalibrationData); }
        }

        private bool _IsSupportGetHistoryCalibrationData;
        /// <summary>
        /// 是否支持读取历史校准数据
        /// </summary>
        public bool IsSupportGetHistoryCalibrationData
        {
            get { return _IsSupportGetHistoryCalibrationData; }
            set { this.SetPropertyValue(ref this._IsSupportGetHistoryCalibrationData, value, () => this.IsSupportGetHistoryCalibrationData); }
        }

        private bool _IsExistHistoryUserCalibrationData = false;
        /// <summary>
        /// 是否存在历史校准数据
        /// </summary>
        public bool IsExistHistoryUserCalibrationData
        {
            get { return _IsExistHistoryUserCalibrationData; }
            set { this.SetPropertyValue(ref this._IsExistHistoryUserCalibrationData, value, () => this.IsExistHistoryUserCalibrationData); }
        }

        private bool _IsParticipateCalibration = true;
        /// <summary>
        /// 是否参与校准
        /// </summary>
        public bool IsParticipateCalibration
        {
            get { return _IsParticipateCalibration; }
            set { this.SetPropertyValue(ref this._IsParticipateCalibration, value, () => this.IsParticipateCalibration); }
        }

        private bool _IsSupportCancelZero;
        public bool IsSupportCancelZero
        {
            get { return _IsSupportCancelZero; }
            set { this.SetPropertyValue(ref this._IsSupportCancelZero, value, () => this.IsSupportCancelZero); }
        }

        private SetPointDataBase _SelectedStabilitySetPointData;
        public SetPointDataBase SelectedStabilitySetPointData
        {
            get { return _SelectedStabilitySetPointData; }
            set { this.SetPropertyValue(ref this._SelectedStabilitySetPointData, value, () => this.SelectedStabilitySetPointData); }
        }

        /// <summary>
        /// Called by ImportOtherItemTestData with UUTInfo cast to DigitalPressureGaugeInfo, the
        /// chosen profile and the global digital gauge accuracy setting. The result becomes
        /// UUTTestData.
        /// </summary>
        protected abstract TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy);


        /// <summary>
        /// 是否显示校准数据的上次校准信息栏
        /// </summary>
        private bool _IsShowCalDataLastTimeInfo = false;
        /// <summary>
        /// Set true by ShowCalDataLastTimeInfo for a non-null record. Set false by
        /// CloseCalDataLastTimeInfo, by CalibrationDataLastTimeLostFocus and by a null record.
        /// </summary>
        public bool IsShowCalDataLastTimeInfo
        {
            get { return _IsShowCalDataLastTimeInfo; }
            set { this.SetPropertyValue(ref this._IsShowCalDataLastTimeInfo, value, () => this.IsShowCalDataLastTimeInfo); }
        }

        /// <summary>
        /// 上次校准记录ID
        /// </summary>
        private string _CalDataLastTimeID = string.Empty;
        public string CalDataLastTimeID
        {
            get { return _CalDataLastTimeID; }
            set { this.SetPropertyValue(ref this._CalDataLastTimeID, value, () => this.CalDataLastTimeID); }
        }

        /// <summary>
        /// 上次校准人
        /// </summary>
        private string _CalDataLastTimeOperator = string.Empty;
        public string CalDataLastTimeOperator
        {
            get { return _CalDataLastTimeOperator; }
            set { this.SetPropertyValue(ref this._CalDataLastTimeOperator, value, () => this.CalDataLastTimeOperator); }
        }

        /// <summary>
        /// 上次校准日期
        /// </summary>
        private string _CalDataLastTimeCalDate = string.Empty;
        public string CalDataLastTimeCalDate
        {
            get { return _CalDataLastTimeCalDate; }
            set { this.SetPropertyValue(ref this._CalDataLastTimeCalDate, value, () => this.CalDataLastTimeCalDate); }
        }

        /// <summary>
        /// 上次校准后的有效期
        /// </summary>
        private string _CalDataLastTimeDueDate = string.Empty;
        public string CalDataLastTimeDueDate
        {
            get { return _CalDataLastTimeDueDate; }
            set { this.SetPropertyValue(ref this._CalDataLastTimeDueDate, value, () => this.CalDataLastTimeDueDate); }
        }

        public DigitalPressureGaugeTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The can-execute lambda reads CanGetCalibrationDataLastTime each time it is queried,
            // so no separate flag has to be kept in sync with UUTTestData.
            this.GetCalibrationDataLastTimeCommand = new Windows.Mvvm.DelegateCommand(GetCalibrationDataLastTime, () => this.CanGetCalibrationDataLastTime);
            // These four handlers switch a calibration-data TextBox between a read-only display
            // look and an editable look. Any parameter that is not a TextBox is ignored.
            this.CalibrationDataLostFocusCommand = new Windows.Mvvm.DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new Windows.Mvvm.DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new Windows.Mvvm.DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new Windows.Mvvm.DelegateCommand<object>(CalibrationDataMouseLeave);
            this.CloseCalDataLastTimeInfoCommand = new Windows.Mvvm.DelegateCommand(CloseCalDataLastTimeInfo);
            this.CalibrationDataLastTimeLostFocusCommand = new Windows.Mvvm.DelegateCommand(CalibrationDataLastTimeLostFocus);
        }

        /// <summary>
        /// When the pointer leaves, Focusable is derived from IsReadOnly: a box left editable after
        /// a double-click stays focusable, and a read-only box cannot take focus.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                txt.Focusable = txt.IsReadOnly ? false : true;
            }
        }

        /// <summary>
        /// Returns the box to display mode: a background with alpha 0 (fully transparent), centred
        /// text, read-only and not focusable. Editing then requires another double-click.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                txt.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
                txt.TextAlignment = TextAlignment.Center;
                txt.IsReadOnly = true;
                txt.Focusable = false;
            }
        }

        /// <summary>
        /// Enters edit mode with a writable box, an opaque white background and left-aligned text.
        /// All text is selected, so typing replaces the old value. Focusable is not changed here;
        /// CalibrationDataMouseLeave sets it from IsReadOnly.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                txt.IsReadOnly = false;
                txt.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                txt.TextAlignment = TextAlignment.Left;
                txt.SelectAll();
            }
        }

        /// <summary>
        /// Empty hook for derived panels, bound to CalibrationDataLostFocusCommand.
        /// </summary>
        public virtual void CalibrationDataLostFocus(object sender)
        {

        }

        /// <summary>
        /// Leaving the last-time input hides the info bar. The ID, operator and date texts are
        /// kept, so showing the bar again without a new record shows the same values.
        /// </summary>
        public virtual void CalibrationDataLastTimeLostFocus(object sender)
        {
            this.IsShowCalDataLastTimeInfo = false;
        }

        /// <summary>
        /// Empty hook bound to GetCalibrationDataLastTimeCommand. Derived panels can use
        /// ShowCalDataLastTimeInfo to display a found record, or pass null to clear it.
        /// </summary>
        public virtual void GetCalibrationDataLastTime()
        {

        }

        /// <summary>
        /// Empty virtual hook for derived panels.
        /// </summary>
        public virtual void AutoGetCalibrationDataLastTime()
        {

        }

        /// <summary>
        /// 显示上次校准记录
        /// </summary>
        /// <param name="record"></param>
        protected void ShowCalDataLastTimeInfo(CalibrationRecord record)
        {
            // A null record hides the bar and clears every field. When CalibrationInfo is null,
            // the ID and the date lines are skipped. When there is no
            // due date, the previous due date text stays.
            if (record != null)
            {
                this.IsShowCalDataLastTimeInfo = true;
                if (record.CalibrationInfo != null)
                {
                    this.CalDataLastTimeID = record.CalibrationInfo.RecordNo;
                }

                this.CalDataLastTimeOperator = record.Operator;
                if (record.CalibrationInfo != null)
                {
                    // ToShortDateString formats with the current thread culture, so the shown date
                    // layout follows the UI language settings.
                    this.CalDataLastTimeCalDate = record.CalibrationInfo.CalibrationDate.ToShortDateString();
                    if (record.CalibrationInfo.DueDate.HasValue)
                    {
                        this.CalDataLastTimeDueDate = record.CalibrationInfo.DueDate.Value.ToShortDateString();
                    }
                }
            }
            else
            {
                this.IsShowCalDataLastTimeInfo = false;
                this.CalDataLastTimeID = string.Empty;
                this.CalDataLastTimeOperator = string.Empty;
                this.CalDataLastTimeCalDate = string.Empty;
                this.CalDataLastTimeDueDate = string.Empty;
            }
        }

        /// <summary>
        /// 隐藏上次校准记录
        /// </summary>
        protected void CloseCalDataLastTimeInfo()
        {
            this.IsShowCalDataLastTimeInfo = false;
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The info is rebuilt from its BuildInfo output, and _tempUUTBaseInfo is loaded again
            // from that result. That value serves as the pre-edit baseline that
            // IsIndictorInfoChange compares against.
            DigitalPressureGaugeInfo AtmosphericPressureInfoNew = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as DigitalPressureGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(AtmosphericPressureInfoNew.BuildInfo());

            // The dialog edits a UUT model built from the baseline. The current calibration
            // profile data is carried over, so the edited UUT keeps its profile.
            var uutModel = (_tempUUTBaseInfo as DigitalPressureGaugeInfo).ConvertToUUT();
            if (this.UUTInfo.UUT != null)
                uutModel.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            // The dialog shows an OK button, locks the UUT type, hides batch editing and is
            // flagged as opened from a test program.
            var editUUTVM = new EditUUTViewModel(uutModel, null, this.TestConfiguration.Configuration, base.TestProgramViewModel.IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            var res = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTVM, this.TestProgramViewModel.View, this.TestProgramViewModel.MyWindow);
            // Only a true dialog result changes anything. Cancel or close leaves UUTInfo as it was
            // and dialogResult untouched.
            if (res.HasValue == true && res.Value == true)
            {
                dialogResult = true;
                AtmosphericPressureInfoNew = UUTBaseInfo.CreateInstance(uutModel) as DigitalPressureGaugeInfo;
                if (AtmosphericPressureInfoNew != null)
                {
                    this.UUTInfo = AtmosphericPressureInfoNew;
                    // UUTInfo is replaced before the base call, so the base edit logic works with
                    // the new info.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Reports a change when any of sensor type, range, accuracy or resolution differs from the
        /// _tempUUTBaseInfo baseline; other fields are not compared. EditUUTInfo must have run
        /// first so the baseline is set.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            DigitalPressureGaugeInfo _tmpUUTInfo = _tempUUTBaseInfo as DigitalPressureGaugeInfo;
            DigitalPressureGaugeInfo currentUUTInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as DigitalPressureGaugeInfo;
            bool isChanged = false;

            if (_tmpUUTInfo.SensorType != currentUUTInfo.SensorType) isChanged = true;
            if (_tmpUUTInfo.Range != currentUUTInfo.Range) isChanged = true;
            if (_tmpUUTInfo.Accuracy != currentUUTInfo.Accuracy) isChanged = true;
            if (_tmpUUTInfo.Resolution != currentUUTInfo.Resolution) isChanged = true;

            return isChanged;
        }

        /// <summary>
        /// Builds the input format and step from the UUT resolution, rounded first to 7 decimals.
        /// The format table covers 0 to 7 decimal digits. For example, if GetDataDigits returns 2
        /// for a resolution of 0.01, the format is "0.00", and the interval text "0.01" becomes
        /// ".01" after the "0." prefix is replaced.
        /// </summary>
        public override void SetUUTDataFormat()
        {
            DigitalPressureGaugeInfo UUTInfoNew = UUTInfo as DigitalPressureGaugeInfo;
            double uutResolution = System.Math.Round(UUTInfoNew.Resolution, 7);
            int uutResolutionDig = Util.DecimalDigitsRound.GetDataDigits(uutResolution);
            string[] strFormat = new string[8] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            base.UUTDataInputInterval = Util.DecimalDigitsRound.Round(uutResolution, uutResolutionDig).Replace("0.", ".");
            base.UUTDataInputFormat = strFormat[uutResolutionDig];
        }

        /// <summary>
        /// NaN gives an empty string. Other values are rounded to as many decimals as GetDataDigits
        /// reports for the unrounded Resolution. ReadUUTLiveData uses this for the displayed UUT
        /// reading.
        /// </summary>
        public string RoundUUTValue(double d)
        {
            if (double.IsNaN(d)) return "";
            DigitalPressureGaugeInfo UUTInfoNew = UUTInfo as DigitalPressureGaugeInfo;
            int uutResDig = Util.DecimalDigitsRound.GetDataDigits(UUTInfoNew.Resolution);
            return Util.DecimalDigitsRound.Round(d, uutResDig);
        }

        /// <summary>
        /// In adjustment mode the gauge link is left open. Otherwise the communication instance is
        /// closed if one exists.
        /// </summary>
        public override void CloseDevice()
        {
            if (!TestProgramViewModel.IsInAdjustmentMode)
            {
                if (this.WorkingDigitalPressureGauge != null && this.WorkingDigitalPressureGauge.CommInstance != null)
                    this.WorkingDigitalPressureGauge.CommInstance.Close();
            }
        }

        /// <summary>
        /// Focus events not raised by a NumericUpDown are marked handled and ignored.
        /// handleNumericUpDownGetFocus blocks re-entry while this panel is made the current focus
        /// panel and the input backgrounds are refreshed.
        /// </summary>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            Metro.Controls.NumericUpDown ntb = e.Source as Metro.Controls.NumericUpDown;
            if (ntb == null || handleNumericUpDownGetFocus)
            {
                e.Handled = true;
                return;
            }
            handleNumericUpDownGetFocus = true;

            TestProgramViewModel.CurrentFocusUUTPanel = this;
            TestProgramViewModel.SetDataInputBackground();

            e.Handled = true;
            handleNumericUpDownGetFocus = false;
        }

        /// <summary>
        /// Does nothing without OtherItemTestData. When no test data exists yet, the profile is
        /// chosen in this order: the test program's profile, then one built from the UUT type's
        /// stored profile data, then a new PressureCalibrationProfile.
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            if (this.OtherItemTestData != null)
            {
                if (this.UUTTestData == null)
                {//创建测试新数据对象
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        //使用UUTTypes中的测试配置
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);
                            // Environment info, calibration date and verifier are filled in only
                            // when the stored data produced a subclass rather than a plain
                            // CalibrationProfileBase.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(profile);
                                profile.CalibrationDate = DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    this.UUTTestData = CreateTestData(UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                // Zero shift and static pressure values are set before the import, for both new
                // and existing test data.
                SetZeroShiftValue();
                SetStaticPressureZeroPercentValue();

                UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        public virtual void SetZeroShiftValue()
        {

        }

        public virtual void SetStaticPressureZeroPercentValue()
        {

        }

        public void AutoReadValue(ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            #region 3006050258+W(设置线性系数后自动读值显示的数据不对)
            // Pauses 200 ms on the calling thread before any reading is taken.
            Thread.Sleep(200);
            #endregion
            Device.Interfaces.Pressure.IInstrumentRecognizer cameraInstance = null;
            // A Gen2 recognizer is the reader of the auto-reader entry bound to this panel;
            // otherwise the single scanned camera instance is used. With no matching entry, the
            // reader stays null and the simulated branch runs.
            if (this.TestProgramViewModel.IsGen2Recognizer)
            {
                var autoReaderVm = this.TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (autoReaderVm != null)
                    cameraInstance = autoReaderVm.Reader;
            }
            else
            {
                cameraInstance = ScanedCamera.CameraInstance;
            }

            if (cameraInstance != null && cameraInstance.IsStartReading)
            {
                #region 2006172288+L(数字表读值选项，对读中每个压力点优化识别值)
                double sourceRecognizeValue = double.NaN, confirmedValue = double.NaN;
                double setPoint = TestProgramViewModel.CurrentSetPoint.SetPoint;
                // Makes up to three recognition attempts against the current set point and stops
                // at the first non-NaN value that passes the tolerance check with a multiple of 5.
                for (int readIndex = 0; readIndex < 3; readIndex++)
                {
                    sourceRecognizeValue = Wpf.Modules.TestProgramBase.AutoReaderValueOptimizer.GetRecognizeValue(cameraInstance, UUTInfo, Device.Base.AutoCamera.MeterType.DigitalPressureGauge, true, Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount, setPoint);
                    if (!double.IsNaN(sourceRecognizeValue))
                    {
                        double optimizedValue = sourceRecognizeValue;
                        if (IsRecognizerValueWithinTolerance(ref optimizedValue, setPoint, 5))
                        {
                            confirmedValue = optimizedValue;
                            break;
                        }
                    }
                }
                // Fallback order: the accepted value, else the raw value of the last attempt, else
                // NaN. For example, with attempts of 10.3 (rejected), 10.4 (rejected) and NaN, the
                // result is NaN, because only the last attempt's raw value is kept.
                if (!double.IsNaN(confirmedValue))
                    UUTValue = confirmedValue;
                else if (!double.IsNaN(sourceRecognizeValue))
                    UUTValue = sourceRecognizeValue;
                else
                    UUTValue = double.NaN;
                #endregion

                // The camera image is saved for every camera read, whether or not a value was
                // recognized.
                NotTappedUUTValueImageFileID = SaveCameraImage(cameraInstance);
            }
            else
            {//模拟值 方便测试
                // Without an active reader, the set point of the profile point at PointIndex is
                // looked up in the pressure data for cycle CycleIndex - 1, and that set point
                // itself becomes the UUT value.
                var setPoint = UUTTestData.Profile.Points[TestProgramViewModel.PointIndex].SetPoint;
                RoundTripDigitalPressureGaugeSetPointData tempSetPoint = (UUTTestData as JJG875_2019_TestData).PressureData.Where(t => t.SetPoint == setPoint && t.CycleIndex == TestProgramViewModel.CycleIndex - 1).FirstOrDefault();
                UUTValue = tempSetPoint.SetPoint;
            }
            // Set on every path, including when UUTValue ended up NaN.
            IsConfirmUUTValue = true;
        }
        /// <summary>
        /// Returns true when either value is NaN, since there is nothing to compare. For digital
        /// gauge info, the tolerance comes from GetTolerance at the set point with NaN as its
        /// second argument; other info types use the base check.
        /// </summary>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            bool result = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                DigitalPressureGaugeInfo uutInfo = UUTInfo as DigitalPressureGaugeInfo;
                if (uutInfo != null)
                {
                    double tolerance = uutInfo.GetTolerance(setPoint, double.NaN);
                    result = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                }
                else
                {
                    result = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return result;
        }

        /// <summary>
        /// Starts as UnknownDevice. CreateWorkingDigitalPressureGaugeInstance also restores
        /// UnknownDevice if this is set to null, and that value means auto communication is not
        /// supported.
        /// </summary>
        private Wpf.ModuleBase.Configuration.CommunicableDUTDeviceInfo _CurrentCommunicationDUTModel = Wpf.ModuleBase.Configuration.MeteorologicalDeviceHelper.UnknownDevice;
        public Wpf.ModuleBase.Configuration.CommunicableDUTDeviceInfo CurrentCommunicationDUTModel
        {
            get { return _CurrentCommunicationDUTModel; }
            set { SetPropertyValue(ref _CurrentCommunicationDUTModel, value, () => CurrentCommunicationDUTModel); }
        }

        private ModuleBase.Configuration.CommunicatibleDeviceConnectStatus _DUTConnectStatus;
        public ModuleBase.Configuration.CommunicatibleDeviceConnectStatus DUTConnectStatus
        {
            get { return _DUTConnectStatus; }
            set { SetPropertyValue(ref _DUTConnectStatus, value, () => DUTConnectStatus); }
        }

        private Domain.DigitalPressureGaugeCommunicationConfig _DUTCommunicationConfig;
        public Domain.DigitalPressureGaugeCommunicationConfig DUTCommunicationConfig
        {
            get { return _DUTCommunicationConfig; }
            set { SetPropertyValue(ref _DUTCommunicationConfig, value, () => DUTCommunicationConfig); }
        }

        /// <summary>
        /// Set by InitializeUUTReadingDevice and cleared by CloseReadUUTLiveData.
        /// CreateWorkingDigitalPressureGaugeInstance reports Connected only when this is non-null
        /// after initialization.
        /// </summary>
        protected Thread uutLiveDataThread = null;//读取被校表实时数据线程
        /// <summary>
        /// Order matters: the status is set first (only when auto communication is possible), then
        /// the poller is aborted, and only then is the link closed, so no read runs on a closed
        /// link. A virtual instance is never closed here.
        /// </summary>
        public void CloseReadUUTLiveData()
        {
            if (this.CanAutoCommunication)
                DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.Disconnect;

            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }
            uutLiveDataThread = null;

            if (WorkingDigitalPressureGauge != null && WorkingDigitalPressureGauge.CommInstance != null && !WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
            {
                WorkingDigitalPressureGauge.CommInstance.Close();
            }
        }

        public void CreateWorkingDigitalPressureGaugeInstance()
        {
            // Runs the whole connect sequence on a background thread so the UI is not blocked.
            // Every exception is caught at the end and reported as ConnectionFailed.
            Thread th = new Thread(() =>
            {
                try
                {
                    CloseReadUUTLiveData();
                    // Setting the gauge to null also clears the user-calibration and direct-write
                    // flags through the property setter.
                    WorkingDigitalPressureGauge = null;

                    // Only this status change is marshalled through DispatcherInvoke; later status
                    // writes in this method run directly on the worker thread.
                    DispatcherInvoke(() =>
                    {
                        DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.OnConnection;
                    });
                    if (CurrentCommunicationDUTModel == null)
                    {
                        CurrentCommunicationDUTModel = Wpf.ModuleBase.Configuration.MeteorologicalDeviceHelper.UnknownDevice;
                    }
                    // A missing config or the NA mode gives NotConfigured, and an unknown model
                    // gives NotSupportingAutoCommunication. In both cases no device is created and
                    // no status is set after this.
                    if (DUTCommunicationConfig == null || DUTCommunicationConfig.CommTypeID == Device.Communications.CommunicationMode.NA.ID)
                    {
                        DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.NotConfigured;
                    }
                    else if (CurrentCommunicationDUTModel == ModuleBase.Configuration.MeteorologicalDeviceHelper.UnknownDevice)
                    {
                        DUTConnectStatus = Wpf.ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.NotSupportingAutoCommunication;
                    }
                    else
                    {
                        // The model's CommunicationLibrary is resolved by name. If it cannot be
                        // resolved, or the created object is not an ISolutionDevice,
                        // WorkingDigitalPressureGauge stays null and the result is
                        // ConnectionFailed.
                        Type type = Type.GetType(CurrentCommunicationDUTModel.CommunicationLibrary);
                        if (type != null)
                        {
                            var solutionDevice = Activator.CreateInstance(type) as Cal2.Device.Interfaces.Base.ISolutionDevice;
                            var configurableDevice = new ConfigurableDevice();
                            configurableDevice.CommInstance = solutionDevice;
                            if (solutionDevice != null)
                            {
                                {
                                    // solutionDevice is disposed when this block ends, unless it
                                    // is kept as WorkingDigitalPressureGauge's CommInstance.
                                    try
                                    {
                                        CommunicationConfiguration config = null;
                                        // Only the Network mode produces a configuration in this
                                        // block. When config is null the device is never opened,
                                        // the finally block disposes it, and the status ends as
                                        // ConnectionFailed.
                                        if (DUTCommunicationConfig.CommTypeID == Device.Communications.CommunicationMode.Network.ID)
                                        {
                                            config = new CommunicationConfiguration()
                                            {
                                                CommunicationMode = Device.Communications.CommunicationMode.Network,
                                                IPAddress = DUTCommunicationConfig.IPAddress,
                                                Port = DUTCommunicationConfig.Port.ToString()
                                            };
                                        }
                                        else if (DUTCommunicationConfig.CommTypeID == Device.Communications.CommunicationMode.SerialPort.ID)
                                        {
                                        }

                                        if (config != null)
                                        {
                                            solutionDevice.InitializeCommunication(config);
                                            try
                                            {
                                                if (solutionDevice.Open())
                                                {
                                                    var digitalPressureGauge = solutionDevice as Cal2.Device.Interfaces.Pressure.IPressureGauge;
                                                    // The device is kept only if it opened, implements
                                                    // IPressureGauge and IsExist reports the instrument
                                                    // present. Otherwise it is closed, and the finally
                                                    // block disposes it.
                                                    if (digitalPressureGauge != null && solutionDevice.IsExist()) //数字表实体存在
                                                    {
                                                        WorkingDigitalPressureGauge = configurableDevice;
                                                        WorkingDigitalPressureGauge.CurrentCommunicationConfig = config;
                                                    }
                                                    else
                                                    {
                                                        solutionDevice.Close();
                                                    }
                                                }
                                                else
                                                {
                                                    solutionDevice.Close();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Cal2Logger.Instance.Exception(ex);
                                                // An open or probe failure is logged and the device
                                                // closed. The null gauge then leads to
                                                // ConnectionFailed again below.
                                                DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.ConnectionFailed;
                                                solutionDevice.Close();
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (WorkingDigitalPressureGauge != configurableDevice)
                                        {
                                            solutionDevice.Dispose();
                                        }
                                    }
                                }
                            }
                        }

                        // InitializeUUTReadingDevice sets the status itself; Connected is set
                        // here only when it succeeded and polling is running.
                        if (WorkingDigitalPressureGauge != null)
                        {
                            // InitializeUUTReadingDevice also returns true when opening failed and
                            // it set ConnectionFailed. Checking uutLiveDataThread makes sure
                            // Connected is reported only when polling really started.
                            if (InitializeUUTReadingDevice() && uutLiveDataThread != null)
                                DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.Connected;
                        }
                        else
                        {
                            DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.ConnectionFailed;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the sequence is logged and shown as ConnectionFailed. A gauge
                    // assigned before the exception is not cleared here.
                    Cal2Logger.Instance.Exception(ex);
                    DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.ConnectionFailed;
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Returns false for a missing or NA configuration, an unknown model, no usable
        /// communication instance, or an exception, setting the matching status each time. It
        /// returns true otherwise, even when opening failed and the status is ConnectionFailed.
        /// </summary>
        public bool InitializeUUTReadingDevice()
        {
            try
            {
                DUTConnectStatus = Wpf.ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.OnConnection;
                if (DUTCommunicationConfig == null || DUTCommunicationConfig.CommTypeID == Device.Communications.CommunicationMode.NA.ID)
                {
                    DUTConnectStatus = Wpf.ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.NotConfigured;
                    return false;
                }
                if (CurrentCommunicationDUTModel == Wpf.ModuleBase.Configuration.MeteorologicalDeviceHelper.UnknownDevice)
                {
                    DUTConnectStatus = Wpf.ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.NotSupportingAutoCommunication;
                    return false;
                }
                if (CanAutoCommunication == false)
                {
                    DUTConnectStatus = Wpf.ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.ConnectionFailed;
                    return false;
                }
                // An instance whose DeviceCommInstance is already connected is reused without
                // opening again; otherwise Open is tried.
                if ((WorkingDigitalPressureGauge.CommInstance.DeviceCommInstance != null &&
                    WorkingDigitalPressureGauge.CommInstance.DeviceCommInstance.Connected) ||
                    WorkingDigitalPressureGauge.CommInstance.Open())
                {
                    // The device is initialized for the configured UUT type, only the
                    // IPressureGauge interface, and the global work mode.
                    var argument = new Device.Base.DeviceInitializationArgument()
                    {
                        UUTType = TestConfiguration.UUTType,
                        InterfaceTypes = new List<Type> { typeof(Cal2.Device.Interfaces.Pressure.IPressureGauge) },
                        WorkMode = GlobalParam.Instance.WorkMode
                    };
                    WorkingDigitalPressureGauge.CommInstance.InitializeDevice(argument);

                    // Each call starts a new polling thread. It is named after the panel and given
                    // the UI culture before starting, so number formatting in ReadUUTLiveData
                    // follows the UI language.
                    uutLiveDataThread = new Thread(ReadUUTLiveData);
                    uutLiveDataThread.IsBackground = true;
                    uutLiveDataThread.Name = this.PanelName + "UUTReadLiveDataThread";
                    LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                    uutLiveDataThread.Start();
                    DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.Connected;
                }
                else
                {
                    DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.ConnectionFailed;
                }
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                DUTConnectStatus = ModuleBase.Configuration.CommunicatibleDeviceConnectStatus.ConnectionFailed;
                return false;
            }
        }

        /// <summary>
        /// Polls every 200 ms until the thread is aborted or a UserException occurs. Other
        /// exceptions are logged and the loop continues on the next tick. Nothing is read while
        /// CanAutoCommunication is false.
        /// </summary>
        private void ReadUUTLiveData()
        {
            while (true)
            {
                Thread.Sleep(200);
                try
                {
                    if (this.CanAutoCommunication)
                    {
                        // In test mode a fake reading is made: the set point plus up to 0.01,
                        // rounded to 4 decimals. For example, set point 10 and NextDouble 0.537
                        // give 10.00537, shown as 10.0054.
                        if (Device.Base.SystemTestDevice.IsTestMode)
                        {
                            var rd = new Random(DateTime.Now.Millisecond);
                            double value = System.Math.Round(TestProgramViewModel.CurrentSetPoint.SetPoint + rd.NextDouble() * 0.01, 4);
                            this.UUTValue = value;
                            this.UUTValueString = RoundUUTValue(value);
                        }
                        else
                        {
                            Cal2.Device.Interfaces.Pressure.IPressureGauge idpg = WorkingDigitalPressureGauge.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureGauge;
                            if (idpg != null)
                            {
                                var currentData = idpg.GetPressure();
                                // The display unit is the gauge's reported unit unless the UUT
                                // range defines one. For example, a reading of 100 kPa on a range
                                // in MPa is shown as 0.1.
                                Cal2.MetrologyBase.Unit displayUnit = currentData.Unit;
                                if ((UUTInfo as DigitalPressureGaugeInfo).Range != null)
                                {
                                    displayUnit = (UUTInfo as DigitalPressureGaugeInfo).Range.Unit;
                                }
                                int displayDigits = Util.DecimalDigitsRound.GetDataDigits((UUTInfo as DigitalPressureGaugeInfo).Resolution);

                                // The reference is shown with one more decimal than the UUT
                                // resolution. For example, 3 resolution digits give the format F4,
                                // so 10.12345 is shown as 10.1235.
                                this.RefValue = Util.DecimalDigitsRound.RoundDouble(TestProgramViewModel.RealReferencePressure.P, displayDigits + 1);
                                if (!double.IsNaN(this.RefValue))
                                    this.RefValueString = this.RefValue.ToString(string.Format("F{0}", displayDigits + 1));

                                // A NaN reading is shown as "---" rather than an empty string,
                                // while UUTValue itself stays NaN.
                                this.UUTValue = Cal2.MetrologyBase.UnitConverter.TransferUnit(currentData.P, currentData.Unit, displayUnit);
                                if (!double.IsNaN(this.UUTValue))
                                    this.UUTValueString = RoundUUTValue(this.UUTValue);
                                else
                                    this.UUTValueString = "---";

                                this.UUTUnitString = displayUnit.ToString();
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {

                    // The abort raised by CloseReadUUTLiveData ends the loop here.
                    return;
                }
                catch (Cal2.Exceptions.UserException)
                {

                    // A UserException also ends polling, but DUTConnectStatus keeps its last value
                    // and the gauge link stays open.
                    return;
                }
                catch (Exception ex)
                {
                    // Any other error is logged, and polling resumes on the next cycle with the
                    // same device.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }
    }
}
