/*
 * Drives the test panel for one atmospheric pressure sensor under test. It builds
 * JJG001_2015_TestData from the sensor info, the calibration profile and the global accuracy
 * setting, and keeps only the calibration items whose service condition matches the sensor. It
 * also edits the sensor info through a dialog and records a snapshot that IsIndictorInfoChange
 * later compares against. Previous calibration results can be pulled in by dialog or by an
 * automatic search, and both paths need UUTTestData to exist first. Text box commands switch entry
 * cells between read-only and editable, and stopping a calibration unlocks the multimeter
 * keyboard.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel;
using Cal2.Metro.Controls;
using Cal2.DomainModel.Calibration.TestItem;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.ViewModels
{
    public class AtmosphericPressureSensorTestPanelViewModel : UUTTestPanelViewModelBase
    {
        /// <summary>
        /// Backing field for whether the sensor reports an electric signal. The UUTInfo setter and
        /// InitializeTestData both overwrite it from the sensor info.
        /// </summary>
        bool _IsElectricSignalData = false;
        /// <summary>
        /// 獲取或設定 是否順電訊號資料
        /// </summary>
        public bool IsElectricSignalData
        {
            get { return _IsElectricSignalData; }
            set { base.SetPropertyValue(ref _IsElectricSignalData, value, "IsElectricSignalData"); }
        }

        /// <summary>
        /// Can-execute test for GetCalibrationDataLastTimeCommand. GetCalibrationDataLastTime reads
        /// UUTTestData.Profile, so the command stays disabled until test data exists.
        /// </summary>
        public bool CanGetCalibrationDataLastTime
        {
            get
            {
                return (UUTTestData != null);
            }
        }

        /// <summary>
        /// Keeps the signal flag and unit string in step with the assigned sensor. A null value
        /// sets the flag to true and clears the unit; any other value is read as an
        /// AtmosphericPressureSensorInfo.
        /// </summary>
        public override UUTBaseInfo UUTInfo
        {
            get
            {
                return base.UUTInfo;
            }
            set
            {
                base.UUTInfo = value;

                if (value == null)
                {
                    IsElectricSignalData = true;
                    UUTUnitString = "";
                }
                else
                {
                    var gaugeInfo = (value as AtmosphericPressureSensorInfo);
                    IsElectricSignalData = gaugeInfo.IsElectricSignalData;
                    UUTUnitString = gaugeInfo.GetOutputSignalUnit();
                }
            }
        }

        bool _IsOpenChannelMenu = false;
        public bool IsOpenChannelMenu
        {
            get
            {
                return _IsOpenChannelMenu;
            }
            set
            {
                base.SetPropertyValue(ref _IsOpenChannelMenu, value, () => IsOpenChannelMenu);
            }
        }        

        /// <summary>
        /// Can-execute test for EditMultimeterInfoCommand. It is false when there is no owning
        /// program view model and while that program reports it is calibrating.
        /// </summary>
        public bool CanEditMultimeterInfo
        {
            get
            {
                if (TestProgramViewModel == null) return false;
                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }
        /// <summary>
        /// Device that EditMultimeterInfo passes to the editor and whose communication instance
        /// OnStoppingCalibration unlocks.
        /// </summary>
        ConfigurableDevice _WorkingMultimeter = null;
        /// <summary>
        /// 獲取或設定 WorkingMultimeter
        /// </summary>
        public ConfigurableDevice WorkingMultimeter
        {
            get
            {
                return _WorkingMultimeter;
            }
            set
            {
                base.SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter");
            }
        }

        /// <summary>
        /// Controls the previous-calibration banner. ShowCalDataLastTimeInfo sets it; the close
        /// command, any lost focus on a data cell and the start of AutoGetCalibrationDataLastTime
        /// clear it.
        /// </summary>
        bool _IsShowCalDataLastTimeInfo = false;
        /// <summary>
        /// 獲取或設定 是否顯示前次校正資料訊息
        /// </summary>
        public bool IsShowCalDataLastTimeInfo
        {
            get { return _IsShowCalDataLastTimeInfo; }
            set
            {
                base.SetPropertyValue(ref _IsShowCalDataLastTimeInfo, value, () => IsShowCalDataLastTimeInfo);
            }
        }

        /// <summary>
        /// Filled only by ShowCalDataLastTimeInfo. When a record has no CalibrationInfo, this value
        /// keeps whatever it held before.
        /// </summary>
        string _CalDataLastTimeID = string.Empty;
        /// <summary>
        /// 獲取或設定 前次校正資料實體記錄編號
        /// </summary>
        public string CalDataLastTimeID
        {
            get { return _CalDataLastTimeID; }
            set
            {
                base.SetPropertyValue(ref _CalDataLastTimeID, value, () => CalDataLastTimeID);
            }
        }

        string _CalDataLastTimeOperator = string.Empty;
        /// <summary>
        /// 獲取或設定 前次校正資料實體記錄的操作者
        /// </summary>
        public string CalDataLastTimeOperator
        {
            get { return _CalDataLastTimeOperator; }
            set
            {
                base.SetPropertyValue(ref _CalDataLastTimeOperator, value, () => CalDataLastTimeOperator);
            }
        }

        /// <summary>
        /// Set only when the record has CalibrationInfo, in the short date format of the current
        /// culture.
        /// </summary>
        string _CalDataLastTimeCalDate = string.Empty;
        /// <summary>
        /// 獲取或設定 前次校正資料實體記錄的校正日期
        /// </summary>
        public string CalDataLastTimeCalDate
        {
            get { return _CalDataLastTimeCalDate; }
            set
            {
                base.SetPropertyValue(ref _CalDataLastTimeCalDate, value, () => CalDataLastTimeCalDate);
            }
        }

        /// <summary>
        /// Left unchanged when the record's due date has no value, so it can still show an earlier
        /// record's date.
        /// </summary>
        string _CalDataLastTimeDueDate = string.Empty;
        /// <summary>
        /// 獲取或設定 前次校正資料實體記錄的校正期限
        /// </summary>
        public string CalDataLastTimeDueDate
        {
            get { return _CalDataLastTimeDueDate; }
            set
            {
                base.SetPropertyValue(ref _CalDataLastTimeDueDate, value, () => CalDataLastTimeDueDate);
            }
        }

        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        /// <summary>      
        /// 獲取或設定 輸入的指示值失去焦點命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>      
        /// 獲取或設定 輸入的指示值雙擊的命令
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>      
        /// 獲取或設定 輸入的指示值失去鍵盤 焦點命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        /// <summary>      
        /// 獲取或設定 輸入的指示值滑鼠離開命令
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>      
        /// 獲取或設定 獲取前次校正記錄
        /// </summary>
        public IDelegateCommand GetCalibrationDataLastTimeCommand { get; private set; }

        /// <summary>      
        /// 獲取或設定 排除前次校正資料資訊
        /// </summary>
        public IDelegateCommand CloseCalDataLastTimeInfoCommand { get; private set; }

        #region 建構式
        /// <summary>
        /// Wires each command to its handler. Only the multimeter and last-time commands have
        /// can-execute predicates, and these are evaluated against current state each time they are
        /// queried.
        /// </summary>
        public AtmosphericPressureSensorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            EditMultimeterInfoCommand = new DelegateCommand(
                EditMultimeterInfo,
                () => CanEditMultimeterInfo);

            CalibrationDataLostFocusCommand = new DelegateCommand<object>(this.CalibrationDataLostFocus);

            CalibrationDataDoubleClickCommand = new DelegateCommand<object>(this.CalibrationDataDoubleClick);

            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(this.CalibrationDataLostKeyBoardFocus);

            CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(this.CalibrationDataMouseLeave);

            GetCalibrationDataLastTimeCommand = new DelegateCommand(GetCalibrationDataLastTime, () => CanGetCalibrationDataLastTime);

            this.CloseCalDataLastTimeInfoCommand = new DelegateCommand(this.CloseCalDataLastTimeInfo);
        }
        #endregion

        #region InitializeTestData

        /// <summary>
        /// 初始測試資料
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile nothing is created and UUTTestData keeps its previous
            // value.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = (UUTInfo as AtmosphericPressureSensorInfo);
                this.UUTTestData = CreateTestData((UUTInfo as AtmosphericPressureSensorInfo),
                    TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
                this.IsElectricSignalData = (UUTInfo as AtmosphericPressureSensorInfo).IsElectricSignalData;
                this.UUTUnitString = (UUTInfo as AtmosphericPressureSensorInfo).GetOutputSignalUnit();

                // Only items whose ServiceCondition equals the sensor's are passed on. An empty
                // match gives the test data an empty item collection.
                this.UUTTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>
                    (from t in TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList
                     where t.ServiceCondition == pGaugeInfo.ServiceCondition
                     select t));
            }
        }

        /// <summary>   
        /// 創建量測資料
        /// </summary>
        /// <param name="uutInfo">送校件資訊</param>
        /// <param name="profile">校正條件</param>
        /// <param name="accuracy">精度等級</param>
        /// <returns></returns>
        protected TestDataBase CreateTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
        {
            // Always yields the JJG001_2015 test data type, which later casts in this class rely
            // on.
            return new JJG001_2015_TestData((uutInfo as AtmosphericPressureSensorInfo), profile, accuracy);
        }

        /// <summary>
        /// 初始OtherItem測試資料
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            // Chooses the source of the other-item data: a new JJG001_2015_TestData when there is
            // no record or the record has neither as-left nor as-found data, otherwise the as-left
            // data, falling back to as-found.
            AtmosphericPressureSensorInfo pGaugeInfo = (UUTInfo as AtmosphericPressureSensorInfo);

            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new JJG001_2015_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile,
                    GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
            }

            // Reused record data is re-pointed at the current sensor info, so edits to the sensor
            // carry into the stored data.
            this.OtherItemTestData.UUTInfo = pGaugeInfo;

            // For JJG configurations the items are filtered by service condition. Other standards
            // take the full list and uncheck the appearance-check-with-code item when one exists.
            if (TestProgramViewModel.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                this.OtherItemTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>
                    (from t in TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList
                     where t.ServiceCondition == pGaugeInfo.ServiceCondition
                     select t));
            else
            {
                this.OtherItemTestData.InitialCalibrationItems(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList);

                if ((this.OtherItemTestData as JJG001_2015_TestData).TestItemOfAppearanceCheckWithCode != null)
                {
                    (this.OtherItemTestData as JJG001_2015_TestData).TestItemOfAppearanceCheckWithCode.IsCheck = false;
                }
            }
        }

        /// <summary>
        /// 匯入OtherItem測試資料
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            // Does nothing until other-item data has been initialized. Test data is created on
            // demand so the import always has a target.
            if (this.OtherItemTestData != null)
            {
                if (this.UUTTestData == null)
                {
                    // Profile priority: the program's current profile first, then the profile
                    // stored on the UUT, and otherwise this empty pressure profile.
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (this.UUTInfo.UUT != null && this.UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTInfo.UUT.CalProfileData);

                            // Only a profile of a derived type is filled with environment info,
                            // the current time as calibration date, and the logged-in user as
                            // verifier; a plain base instance is used as is.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(profile);
                                profile.CalibrationDate = DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }

                    this.UUTTestData = CreateTestData((UUTInfo as AtmosphericPressureSensorInfo),
                        profile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
                }

                // Merges the other-item results into the main test data, whether or not that data
                // existed before this call.
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        #region 事件處理
        /// <summary>
        /// 編輯多功能校正器資訊
        /// </summary>
        private void EditMultimeterInfo()
        {
            // Passes WorkingMultimeter as is, which may be null if no device was chosen.
            this.TestProgramViewModel.EditLabDeviceInfo(this.WorkingMultimeter);
        }

        /// <summary>
        /// 編輯送校件資訊
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Each BuildInfo and LoadUUTInfo round trip produces a separate object, so the dialog
            // works on a copy. _tempUUTBaseInfo keeps the pre-edit state for IsIndictorInfoChange.
            var tempUUTInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as AtmosphericPressureSensorInfo;
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tempUUTInfo.BuildInfo());

            var objUUT = (this._tempUUTBaseInfo as AtmosphericPressureSensorInfo).ConvertToUUT();

            // The stored calibration profile data is carried over so the edited UUT keeps it.
            if (UUTInfo.UUT != null) objUUT.CalProfileData = UUTInfo.UUT.CalProfileData;

            var viewModel = new EditUUTViewModel(objUUT, null, base.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };
            // The result is nullable, and only an explicit true counts as confirmation.
            var result = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", viewModel, this.TestProgramViewModel.View, this.TestProgramViewModel.MyWindow);
            if (result.HasValue && result == true)
            {
                dialogResult = true;
                // Rebuilds sensor info from the edited UUT. If the result is not an
                // AtmosphericPressureSensorInfo, UUTInfo stays unchanged although dialogResult is
                // already true.
                tempUUTInfo = Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo.CreateInstance(objUUT) as AtmosphericPressureSensorInfo;
                if (tempUUTInfo != null)
                {
                    // Assigning through the overridden setter refreshes the signal flag and unit
                    // before the base class handles the edit.
                    this.UUTInfo = tempUUTInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }

            
        }

        /// <summary>
        /// 取得前次校正資料
        /// </summary>
        public void GetCalibrationDataLastTime()
        {
            // Requires UUTTestData to be non-null. The dialog offers records matching the sensor
            // and current profile.
            GetLastTimePressureDataViewModel viewModel = new GetLastTimePressureDataViewModel(this.UUTInfo, this.UUTTestData.Profile);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", viewModel);
            if (result.HasValue && result.Value)
            {
                // Loads the full record behind the chosen view row and hands its test data, as
                // JJG001_2015_TestData, to the current test data. Unlike the automatic path, this
                // does not show the banner.
                var calRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(viewModel.CalibrationDataView));

                JJG001_2015_TestData testData = calRecord.TestData as JJG001_2015_TestData;
                (this.UUTTestData as JJG001_2015_TestData).InitialCalibrationDataLastTime(testData);
            }
        }

        /// <summary>
        /// Searches automatically for a suitable earlier record and, if one is found, loads it and
        /// shows the banner.
        /// </summary>
        public virtual void AutoGetCalibrationDataLastTime()
        {
            // The banner is hidden first, so a stale one disappears when the search finds nothing.
            this.IsShowCalDataLastTimeInfo = false;
            // Skips the search unless the sensor has both a calibration interval value and an
            // interval date type.
            if (this.UUTInfo != null && this.UUTInfo.CalInterval.HasValue && this.UUTInfo.CalIntervalDateType != null)
            {
                GetLastTimePressureDataViewModel viewModel = new GetLastTimePressureDataViewModel(this.UUTInfo, this.UUTTestData.Profile, ScannerDataSubType.FactoryNo);
                // Span from now to the due date that the interval would give. For a 12-month
                // interval this is about 365 days.
                TimeSpan calIntervalDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(DateTime.Now, UUTInfo.CalInterval.Value, this.UUTInfo.CalIntervalDateType) - DateTime.Now;
                // Takes the newest passing record dated after now minus three months minus that
                // span. With a 12-month interval, records from roughly the last 15 months qualify.
                // A null list or no match leaves calibrationDataView null.
                var calibrationDataView = viewModel?.CalibrationDataViewList?.OrderByDescending(t => t.CalDate)
                    .FirstOrDefault(t => t.CalDate >= DateTime.Now.AddMonths(-3) - calIntervalDate && t.TestResultStatus == CalibrationRecordTestItemStatus.Pass);
                if (calibrationDataView != null)
                {
                    var calRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(calibrationDataView));
                    JJG001_2015_TestData testData = calRecord.TestData as JJG001_2015_TestData;
                    (this.UUTTestData as JJG001_2015_TestData).InitialCalibrationDataLastTime(testData);
                    ShowCalDataLastTimeInfo(calRecord);
                }
            }
        }
        /// <summary>
        /// 顯示前次校正資料訊息
        /// </summary>
        /// <param name="record"></param>
        protected void ShowCalDataLastTimeInfo(CalibrationRecord record)
        {
            // A non-null record shows the banner and copies its number, operator, calibration date
            // and due date. A null record hides the banner and clears all four fields.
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
        /// 排除前次校正資料訊息
        /// </summary>       
        public void CloseCalDataLastTimeInfo()
        {
            this.IsShowCalDataLastTimeInfo = false;
        }

        /// <summary>
        /// 獲得送校件指示值輸入焦點
        /// </summary>
        /// <param name="e">事件參數</param>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            // Focus events from anything other than a NumericUpDown are marked handled and
            // ignored.
            NumericUpDown numericUpDown = e.Source as NumericUpDown;

            // The flag stops the handler from running again while it is already running, for
            // example if setting the background raises another focus event.
            if (numericUpDown == null || handleNumericUpDownGetFocus)
            {
                e.Handled = true;    //設置OK,直接跳出函數
                return;
            }

            handleNumericUpDownGetFocus = true;           //設為真,檢驗程序進入處理過程

            // Marks this panel as the focused one, which SetDataInputBackground then uses to set
            // the input background.
            this.TestProgramViewModel.CurrentFocusUUTPanel = this;

            this.TestProgramViewModel.SetDataInputBackground();              //設置背景色

            e.Handled = true;

            handleNumericUpDownGetFocus = false;             //設為假, 檢驗程序離開處理過程
        }

        /// <summary>
        /// 停止校驗時
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // Keys are unlocked only on a real device that is enabled and online. The base stop
            // logic runs in every case afterward.
            var multimeter = this.WorkingMultimeter?.CommInstance;
            if (multimeter != null && !multimeter.IsVirtualed && multimeter.Enabled && multimeter.Online)
            {
                // 解鎖多功能校正器的按鍵
                multimeter.LockKeyboard(false);
            }
            base.OnStoppingCalibration();
        }

        /// <summary>
        /// 判斷送校件資訊是否更改
        /// </summary>
        /// <returns>true:送校件資訊已更改 false:送校件資訊沒有更改</returns>
        public override bool IsIndictorInfoChange()
        {
            // Compares the snapshot taken in EditUUTInfo with a fresh copy of the current info.
            // EditUUTInfo must have run first, and both TransferFunction values must be non-null.
            var temp = this._tempUUTBaseInfo as AtmosphericPressureSensorInfo;
            var cur = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as AtmosphericPressureSensorInfo;

            bool isChange = false;

            // Any one of the six compared fields differing counts as a change; other fields are
            // ignored.
            if (temp.SensorType != cur.SensorType) isChange = true;
            if (temp.Range != cur.Range) isChange = true;
            if (temp.Accuracy != cur.Accuracy) isChange = true;
            if (temp.Resolution != cur.Resolution) isChange = true;
            if (temp.OutputSignal != cur.OutputSignal) isChange = true;
            if (temp.TransferFunction.ID != cur.TransferFunction.ID) isChange = true;

            return isChange;
        }

        /// <summary>
        /// 設定送校件測試資料格式
        /// </summary>
        /// <returns></returns>
        public override void SetUUTDataFormat()
        {
            // Derives the input step and display format from the sensor's resolution.
            AtmosphericPressureSensorInfo pGaugeInfo = (UUTInfo as AtmosphericPressureSensorInfo);
            double accurate = pGaugeInfo.Resolution;
            //取送校件精度，用作給校正值控制項提供輸入顯示位數的依據
            accurate = Math.Round(accurate, 7);
            int dataDigits = DecimalDigitsRound.GetDataDigits(accurate);
            // The digit count indexes these eight formats, so it must lie between 0 and 7. For
            // example, two digits selects "0.00".
            string[] formats = new string[8] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };

            // Dropping the leading "0." turns an interval string such as "0.01" into ".01".
            UUTDataInputInterval = DecimalDigitsRound.Round(accurate, dataDigits).Replace("0.", ".");
            UUTDataInputFormat = formats[dataDigits];
        }

        /// <summary>
        /// 輸入的指示值失去焦點 命令
        /// </summary>       
        protected void CalibrationDataLostFocus(object sender)
        {
            // Any lost focus hides the previous-calibration banner, even when there is no test
            // data yet.
            this.IsShowCalDataLastTimeInfo = false;

            if (this.UUTTestData == null) return;

            // Only set-point result rows are processed. On the UI thread, the entered data is
            // assigned first, then the row is calculated, then its finish time is stamped.
            if (sender is AtmosphericPressureSensorSetPointFinalResult)
            {
                DispatcherInvoke(() =>
                {
                    (this.UUTTestData as JJG001_2015_TestData).AssignmentData(sender as AtmosphericPressureSensorSetPointFinalResult);
                    (sender as AtmosphericPressureSensorSetPointFinalResult).Calculate();
                    (sender as AtmosphericPressureSensorSetPointFinalResult).FinishTestDate = DateTime.Now;
                });
            }
        }

        /// <summary>
        /// 輸入的指示值雙擊的命令
        /// </summary>       
        void CalibrationDataDoubleClick(object obj)
        {
            // A double-click makes the cell editable with an opaque white background, left
            // alignment and all text selected.
            if (obj is TextBox)
            {
                var tb = obj as TextBox;
                tb.IsReadOnly = false;
                tb.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                tb.TextAlignment = TextAlignment.Left;
                tb.SelectAll();
            }
        }

        /// <summary>
        /// 輸入的指示值失去鍵盤焦點命令
        /// </summary>
        /// <param name="obj"></param>
        void CalibrationDataLostKeyBoardFocus(object obj)
        {
            // Reverses the double-click state: transparent background, centered text, read-only
            // and not focusable.
            if (obj is TextBox)
            {
                var tb = obj as TextBox;
                tb.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                tb.TextAlignment = TextAlignment.Center;
                tb.IsReadOnly = true;
                tb.Focusable = false;
            }
        }

        /// <summary>
        /// 輸入的指示值滑鼠離開命令
        /// </summary>
        void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                var tb = obj as TextBox;
                // A read-only cell is not focusable, so it can be typed into only after a
                // double-click makes it editable.
                tb.Focusable = tb.IsReadOnly ? false : true;
            }
        }

        /// <summary>
        /// 取得輸出訊號型態
        /// </summary>
        /// <returns>輸出訊號型態</returns>
        public override string GetOutputSignalType()
        {
            // Returns the output signal's unit only for electric-signal sensors, and an empty
            // string otherwise.
            AtmosphericPressureSensorInfo sensorInfo = this.UUTInfo as AtmosphericPressureSensorInfo;
            if (sensorInfo.IsElectricSignalData)
                return sensorInfo.OutputSignal.Unit;
            else
                return "";

        }
        #endregion
        #endregion
    }
}
