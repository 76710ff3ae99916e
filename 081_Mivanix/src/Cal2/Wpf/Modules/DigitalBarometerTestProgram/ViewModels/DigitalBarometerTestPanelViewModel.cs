/*
 * Drives one panel in a digital barometer test program: it builds JJG1084_2013_TestData from the
 * calibration profile and the configured items, fills in earlier calibration data on request or
 * automatically, and sets the input format from the instrument's resolution. For automatic
 * readings, CreateWorkingDigitalBarometer first calls CloseReadUUTLiveData to tear down any
 * earlier link. It then creates the communication class named by CurrentCommunicationDUTModel,
 * opens it with CurrentCommunicationConfig and keeps it as WorkingDigitalBarometer only if the
 * device answers. InitializeUUTReadingDevice then starts a background thread that polls the device
 * every 200 ms and writes UUTValue, RefValue and their display strings.
 * DUTCommunicationConnectStatus records each stage of that sequence, and CanAutoCommunication
 * gates both the polling loop and the teardown.
 */
namespace Cal2.Wpf.Modules.DigitalBarometerTestProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Cal2.DataAccess;
    using Cal2.DataAccess.DataClass;
    using Cal2.Device.Base;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.Exceptions;
    using Cal2.Metro.Controls;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Scanner;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Modules.BarometerTestProgram.Domain;
    using Cal2.Wpf.Modules.DataProgramBase.Controls;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;

    /// <summary>
    /// DigitalBarometerTestPanelViewModel
    /// </summary>
    public class DigitalBarometerTestPanelViewModel : UUTTestPanelViewModelBase
    {
        /// <summary>
        /// 当前工作的数字气压计
        /// </summary>
        private ConfigurableDevice _WorkingDigitalBarometer;

        /// <summary>
        /// 用户校准数据
        /// </summary>
        private PressureCalibrationData _UserCalibrationData;

        /// <summary>
        /// 读取被检仪器LiveData的线程
        /// </summary>
        protected Thread uutLiveDataThread;

        /// <summary>
        /// 被检仪器通讯连接状态
        /// </summary>
        private CommunicatibleDeviceConnectStatus _DUTCommunicationConnectStatus;

        /// <summary>
        /// 获取上次检定数据命令
        /// </summary>
        public IDelegateCommand GetCalibrationDataLastTimeCommand { get; private set; }

        /// <summary>
        /// 关闭上次检定数据信息命令
        /// </summary>
        public IDelegateCommand CloseCalDataLastTimeInfoCommand { get; private set; }

        /// <summary>
        /// 检定数据失去焦点命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// 检定数据双击命令
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>
        /// 检定数据失去键盘焦点命令
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        /// <summary>
        /// 检定数据鼠标离开命令
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// 是否可以获取上次检定数据
        /// </summary>
        public bool CanGetCalibrationDataLastTime
        {
            get
            {
                // Serves as the can-execute predicate of GetCalibrationDataLastTimeCommand,
                // because the dialog it opens reads UUTTestData.Profile. UUTTestData is set by
                // InitializeTestData, or by ImportOtherItemTestData when no test data existed yet.
                return this.UUTTestData != null;
            }
        }

        /// <summary>
        /// 获取/设置当前工作的数字气压计
        /// </summary>
        public ConfigurableDevice WorkingDigitalBarometer
        {
            get
            {
                return this._WorkingDigitalBarometer;
            }

            set
            {
                if (this.SetPropertyValue(ref this._WorkingDigitalBarometer, value, "WorkingDigitalBarometer"))
                {
                    // CanAutoCommunication is computed from this property and has no field of its
                    // own, so its change is raised here only when SetPropertyValue reports that
                    // the stored device actually changed.
                    this.RaisePropertyChanged(() => this.CanAutoCommunication);
                }
            }
        }

        /// <summary>
        /// 获取/设置被检仪器信息
        /// </summary>
        public override UUTBaseInfo UUTInfo
        {
            get
            {
                return base.UUTInfo;
            }

            set
            {
                // The base value is stored before the unit string is derived, so the getter
                // already returns the new info while UUTUnitString is being updated.
                base.UUTInfo = value;
                if (value == null)
                {
                    this.UUTUnitString = "";
                }
                else
                {
                    DigitalBarometerInfo info = value as DigitalBarometerInfo;
                    // The value is cast with as, so the unit is read only from a
                    // DigitalBarometerInfo. ReadUUTLiveData later overwrites UUTUnitString on
                    // every poll with the unit it converted to.
                    this.UUTUnitString = info.GetMeasureRangeUnit();
                }
            }
        }

        /// <summary>
        /// 是否可以自动通讯
        /// </summary>
        public bool CanAutoCommunication
        {
            get
            {
                // False when there is no working device, when it has no communication instance, or
                // when that instance is virtual. ReadUUTLiveData skips polling while this is
                // false, and CloseReadUUTLiveData only reports Disconnect while it is true.
                if (this.WorkingDigitalBarometer == null || this.WorkingDigitalBarometer.CommInstance == null || this.WorkingDigitalBarometer.CommInstance.IsVirtualed)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 是否支持用户校准
        /// </summary>
        public override bool IsUserCalibrationSupported
        {
            get
            {
                // The && short-circuits, so the type test against IATMUserCalibration is reached
                // only after CanAutoCommunication has proved that WorkingDigitalBarometer and its
                // CommInstance are not null and not virtual.
                return this.CanAutoCommunication && this.WorkingDigitalBarometer.CommInstance is IATMUserCalibration;
            }
        }

        /// <summary>
        /// 是否支持直接写入数据校准
        /// </summary>
        public override bool IsSupportsDirectWriteDataCalibration
        {
            get
            {
                // Constant for this panel type, whatever the connected device.
                return true;
            }
        }

        /// <summary>
        /// 获取/设置用户校准数据
        /// </summary>
        public PressureCalibrationData UserCalibrationData
        {
            get
            {
                return this._UserCalibrationData;
            }

            set
            {
                this.SetPropertyValue(ref this._UserCalibrationData, value, () => this.UserCalibrationData);
            }
        }

        /// <summary>
        /// 是否存在历史用户校准数据
        /// </summary>
        public bool IsExistHistoryUserCalibrationData
        {
            get
            {
                return this._IsExistHistoryUserCalibrationData;
            }

            set
            {
                this.SetPropertyValue(ref this._IsExistHistoryUserCalibrationData, value, () => this.IsExistHistoryUserCalibrationData);
            }
        }

        /// <summary>
        /// 是否参与检定
        /// </summary>
        public bool IsParticipateCalibration
        {
            get
            {
                return this._IsParticipateCalibration;
            }

            set
            {
                this.SetPropertyValue(ref this._IsParticipateCalibration, value, () => this.IsParticipateCalibration);
            }
        }

        /// <summary>
        /// 是否显示上次检定数据信息
        /// </summary>
        public bool IsShowCalDataLastTimeInfo
        {
            get
            {
                return this._IsShowCalDataLastTimeInfo;
            }

            set
            {
                this.SetPropertyValue(ref this._IsShowCalDataLastTimeInfo, value, () => this.IsShowCalDataLastTimeInfo);
            }
        }

        /// <summary>
        /// 上次检定数据记录ID
        /// </summary>
        public string CalDataLastTimeID
        {
            get
            {
                return this._CalDataLastTimeID;
            }

            set
            {
                this.SetPropertyValue(ref this._CalDataLastTimeID, value, () => this.CalDataLastTimeID);
            }
        }

        /// <summary>
        /// 上次检定数据检定员
        /// </summary>
        public string CalDataLastTimeOperator
        {
            get
            {
                return this._CalDataLastTimeOperator;
            }

            set
            {
                this.SetPropertyValue(ref this._CalDataLastTimeOperator, value, () => this.CalDataLastTimeOperator);
            }
        }

        /// <summary>
        /// 上次检定数据检定日期
        /// </summary>
        public string CalDataLastTimeCalDate
        {
            get
            {
                return this._CalDataLastTimeCalDate;
            }

            set
            {
                this.SetPropertyValue(ref this._CalDataLastTimeCalDate, value, () => this.CalDataLastTimeCalDate);
            }
        }

        /// <summary>
        /// 上次检定数据下次检定日期
        /// </summary>
        public string CalDataLastTimeDueDate
        {
            get
            {
                return this._CalDataLastTimeDueDate;
            }

            set
            {
                this.SetPropertyValue(ref this._CalDataLastTimeDueDate, value, () => this.CalDataLastTimeDueDate);
            }
        }

        /// <summary>
        /// 当前通讯仪器
        /// </summary>
        public CommunicableDUTDeviceInfo CurrentCommunicationDUTModel
        {
            get
            {
                return this._CurrentCommunicationDUTModel;
            }

            set
            {
                this.SetPropertyValue(ref this._CurrentCommunicationDUTModel, value, () => this.CurrentCommunicationDUTModel);
            }
        }

        /// <summary>
        /// 当前通讯配置
        /// </summary>
        public DigitalBarometerCommunicationConfig CurrentCommunicationConfig
        {
            get
            {
                return this._CurrentCommunicationConfig;
            }

            set
            {
                this.SetPropertyValue(ref this._CurrentCommunicationConfig, value, () => this.CurrentCommunicationConfig);
            }
        }

        /// <summary>
        /// 是否存在历史用户校准数据
        /// </summary>
        private bool _IsExistHistoryUserCalibrationData = false;

        /// <summary>
        /// 检定统计项
        /// </summary>
        private bool _IsParticipateCalibration = true;

        /// <summary>
        /// 是否显示上次检定数据信息
        /// </summary>
        private bool _IsShowCalDataLastTimeInfo = false;

        /// <summary>
        /// 上次检定数据记录ID
        /// </summary>
        private string _CalDataLastTimeID = string.Empty;

        /// <summary>
        /// 上次检定数据检定员
        /// </summary>
        private string _CalDataLastTimeOperator = string.Empty;

        /// <summary>
        /// 上次检定数据检定日期
        /// </summary>
        private string _CalDataLastTimeCalDate = string.Empty;

        /// <summary>
        /// 上次检定数据下次检定日期
        /// </summary>
        private string _CalDataLastTimeDueDate = string.Empty;

        /// <summary>
        /// 当前通讯仪器
        /// </summary>
        private CommunicableDUTDeviceInfo _CurrentCommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;

        /// <summary>
        /// 当前通讯配置
        /// </summary>
        private DigitalBarometerCommunicationConfig _CurrentCommunicationConfig = new DigitalBarometerCommunicationConfig();

        /// <summary>
        /// 处理数值调节框的获取焦点事件2次的问题
        /// </summary>
        private bool handleNumericUpDownGetFocus = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uutInfo">压力真空表信息</param>
        /// <param name="testConfig">检定规程</param>
        /// <param name="ptpViewModel">压力检定父类</param>
        public DigitalBarometerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Only the last-calibration-data command has a can-execute predicate. The four
            // DelegateCommand<object> handlers receive the TextBox or result row passed as the
            // command parameter and ignore any other type.
            this.GetCalibrationDataLastTimeCommand = new DelegateCommand(this.GetCalibrationDataLastTime, () => this.CanGetCalibrationDataLastTime);
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(this.CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(this.CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(this.CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(this.CalibrationDataMouseLeave);

            // Closing the info box only hides it; the four CalDataLastTime strings keep their
            // values until ShowCalDataLastTimeInfo is called with a null record.
            this.CloseCalDataLastTimeInfoCommand = new DelegateCommand(this.CloseCalDataLastTimeInfo);
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="obj">TextBox控件对象</param>
        private void CalibrationDataMouseLeave(object obj)
        {
            // Part of an edit cycle with the double-click and lost-keyboard-focus handlers.
            // Leaving the box with the mouse makes it focusable again only if a double-click has
            // made it editable, so a box locked as read-only stays out of the focus chain.
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                txt.Focusable = txt.IsReadOnly ? false : true;
            }
        }

        /// <summary>
        /// 文本框失去焦点
        /// </summary>
        /// <param name="obj">TextBox控件对象</param>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                // Alpha 0 gives a fully transparent background, so the box looks like a plain cell
                // again. It is then centred and locked read-only and unfocusable until the next
                // double-click.
                txt.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                txt.TextAlignment = TextAlignment.Center;
                txt.IsReadOnly = true;
                txt.Focusable = false;
            }
        }

        /// <summary>
        /// 文本框双击事件
        /// </summary>
        /// <param name="obj">TextBox控件对象</param>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                TextBox txt = obj as TextBox;
                // Reverses the lost-keyboard-focus styling with an opaque white background and
                // left alignment, and SelectAll lets typing replace the old value. Focusable is
                // not set here; the mouse-leave handler restores it once IsReadOnly is false.
                txt.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                txt.TextAlignment = TextAlignment.Left;
                txt.IsReadOnly = false;
                txt.SelectAll();
            }
        }

        /// <summary>
        /// 检定数据文本框失去焦点
        /// </summary>
        /// <param name="sender">检定数据控件</param>
        private void CalibrationDataLostFocus(object sender)
        {
            // The last-calibration-data box is hidden on any focus loss, before the null and type
            // checks, so it closes even when nothing is written back.
            this.IsShowCalDataLastTimeInfo = false;

            if (this.UUTTestData == null)
            {
                return;
            }

            // Only a DigitalBarometerSetPointFinalResult is written back. On the dispatcher it is
            // first assigned into UUTTestData, then recalculated, and only then stamped with the
            // finish time, so the stored row carries the edited reading.
            if (sender is DigitalBarometerSetPointFinalResult)
            {
                this.DispatcherInvoke(() =>
                {
                    this.UUTTestData.AssignmentData(sender as DigitalBarometerSetPointFinalResult);
                    (sender as DigitalBarometerSetPointFinalResult).Calculate();
                    (sender as DigitalBarometerSetPointFinalResult).FinishTestDate = DateTime.Now;
                });
            }
        }

        /// <summary>
        /// 初始化检定数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile the method does nothing, and UUTTestData keeps its
            // previous value, which may be null.
            if (this.TestProgramViewModel.CalibrationProfile != null)
            {
                //// 初始化检定数据
                DigitalBarometerInfo pGaugeInfo = this.UUTInfo as DigitalBarometerInfo;
                // The accuracy passed in comes from the global digital barometer settings, not
                // from the UUT info.
                this.UUTTestData = new JJG1084_2013_TestData(this.UUTInfo as DigitalBarometerInfo, this.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalBarometer.Accuracy);
                // Under JJG only the items whose ServiceCondition equals the instrument's
                // ServiceCondition are loaded. For example, an item configured for another service
                // condition is left out. Other standards load the whole list through the
                // JJG1084_2013_TestData overload.
                if (this.TestProgramViewModel.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    this.UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
                }
                else
                {
                    (this.UUTTestData as JJG1084_2013_TestData).InitialCalibrationItems(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList);
                }
            }
        }

        /// <summary>
        /// 初始化其他项目的检定数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            // The same cast result is later assigned as the UUT info of whichever test data is
            // chosen below.
            DigitalBarometerInfo pGaugeInfo = this.UUTInfo as DigitalBarometerInfo;
            ////将导入的检定数据赋值给当前Panel的检定数据
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                // A fresh data set is built when there is no record, or when the record has
                // neither as-left nor as-found data.
                this.OtherItemTestData = new JJG1084_2013_TestData(pGaugeInfo, this.TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.DigitalBarometer.Accuracy);
            }
            else
            {
                // As-left data takes priority over as-found data whenever both exist on the
                // record.
                if (this.CalRecord.AsLeftData != null)
                {
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                }
                else
                {
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
                }
            }

            // Imported data may come from a stored record, so its UUT info is replaced with the
            // current panel's info before the calibration items are set.
            this.OtherItemTestData.UUTInfo = pGaugeInfo;
            // The filter matches the one in InitializeTestData: under JJG only items for the
            // instrument's ServiceCondition are loaded.
            if (this.TestProgramViewModel.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                this.OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
            else
            {
                (this.OtherItemTestData as JJG1084_2013_TestData).InitialCalibrationItems(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList);
                // For non-JJG standards the appearance-check-with-code and function-with-code
                // items, when present, are cleared from the checked set after the items are
                // loaded.
                if ((this.OtherItemTestData as JJG1084_2013_TestData).TestItemOfAppearanceCheckWithCode != null)
                {
                    (this.OtherItemTestData as JJG1084_2013_TestData).TestItemOfAppearanceCheckWithCode.IsCheck = false;
                }

                if ((this.OtherItemTestData as JJG1084_2013_TestData).TestItemOfFunctionWithCode != null)
                {
                    (this.OtherItemTestData as JJG1084_2013_TestData).TestItemOfFunctionWithCode.IsCheck = false;
                }
            }
        }

        /// <summary>
        /// 获取上次检定压力表数据
        /// </summary>
        public void GetCalibrationDataLastTime()
        {
            // In station mode (traditional model off and stations supported), the station that
            // owns this panel pushes its current UUT info into the panel first, so the search
            // dialog uses up-to-date instrument data.
            if (!this.TestConfiguration.UsingTraditionalModel && this.TestProgramViewModel.IsSupportStation)
            {
                var model = this.TestProgramViewModel.TestProgramStations.FirstOrDefault(t => t.UUTPanel == this);
                if (model != null)
                {
                    model.UpdateUUTPanelUUTInfo();
                }
            }

            // UUTTestData must not be null here, which the command's can-execute predicate ensures
            // for the command path.
            GetLastTimePressureDataViewModel vm = new GetLastTimePressureDataViewModel(this.UUTInfo, this.UUTTestData.Profile);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", vm);

            // A false or null dialog result leaves UUTTestData untouched.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The selected row is loaded from the database and turned into a full record. Its
                // TestData is used as JJG1084_2013_TestData to seed the current data. Unlike the
                // automatic path, no info box is shown here.
                var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(vm.CalibrationDataView);
                var dlt = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);

                var data = dlt.TestData as JJG1084_2013_TestData;
                (this.UUTTestData as JJG1084_2013_TestData).InitialCalibrationDataLastTime(data);
            }
        }

        /// <summary>
        /// 自动获取检定压力表数据
        /// </summary>
        public virtual void AutoGetCalibrationDataLastTime()
        {
            // The info box is hidden first, so it stays hidden when no matching record is found.
            this.IsShowCalDataLastTimeInfo = false;
            // A calibration interval and its date type are both required to compute the search
            // window below.
            if (this.UUTInfo != null && this.UUTInfo.CalInterval.HasValue && this.UUTInfo.CalIntervalDateType != null)
            {
                // The search model looks up earlier records by factory number.
                GetLastTimePressureDataViewModel vm = new GetLastTimePressureDataViewModel(this.UUTInfo, this.UUTTestData.Profile, ScannerDataSubType.FactoryNo);
                // The due date computed from now, minus now, gives the interval length as a
                // TimeSpan. For example, with a 12-month interval this is about 365 days.
                TimeSpan calIntervalDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(DateTime.Now, UUTInfo.CalInterval.Value, this.UUTInfo.CalIntervalDateType) - DateTime.Now;
                // Picks the newest passing record whose CalDate is no earlier than three months
                // before now minus one interval. With a 12-month interval, passing records up to
                // about 15 months old qualify. A null list or no match gives a null result.
                CalibrationDataView cdv = vm?.CalibrationDataViewList?.OrderByDescending(t => t.CalDate).FirstOrDefault(t => t.CalDate >= DateTime.Now.AddMonths(-3) - calIntervalDate && t.TestResultStatus == CalibrationRecordTestItemStatus.Pass);

                if (cdv != null)
                {
                    var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(cdv);
                    var dlt = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);

                    var data = dlt.TestData as JJG1084_2013_TestData;
                    (this.UUTTestData as JJG1084_2013_TestData).InitialCalibrationDataLastTime(data);
                    // Only this automatic path shows the record number, operator and dates of the
                    // record it used.
                    this.ShowCalDataLastTimeInfo(dlt);
                }
            }
        }

        /// <summary>
        /// 显示上次检定数据信息记录
        /// </summary>
        /// <param name="record">上次检定数据记录</param>
        protected void ShowCalDataLastTimeInfo(CalibrationRecord record)
        {
            // With a record, the box is shown. The ID and dates are set only when CalibrationInfo,
            // or its DueDate, is present; a missing part keeps the value from an earlier record
            // instead of being cleared.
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
                    // ToShortDateString formats by the current culture, so the shown text follows
                    // the UI language.
                    this.CalDataLastTimeCalDate = record.CalibrationInfo.CalibrationDate.ToShortDateString();
                    if (record.CalibrationInfo.DueDate != null)
                    {
                        this.CalDataLastTimeDueDate = record.CalibrationInfo.DueDate.Value.ToShortDateString();
                    }
                }
            }
            else
            {
                // A null record both hides the box and clears all four texts.
                this.IsShowCalDataLastTimeInfo = false;
                this.CalDataLastTimeID = string.Empty;
                this.CalDataLastTimeOperator = string.Empty;
                this.CalDataLastTimeCalDate = string.Empty;
                this.CalDataLastTimeDueDate = string.Empty;
            }
        }

        /// <summary>
        /// 关闭上次检定压力表数据信息
        /// </summary>
        public void CloseCalDataLastTimeInfo()
        {
            // Only visibility changes here; the texts remain for the next showing.
            this.IsShowCalDataLastTimeInfo = false;
        }

        /// <summary>
        /// 编辑UUT信息
        /// </summary>
        /// <param name="dialogResult">dialogResult</param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            /////TDAP支持修改数据
            var pGaugeInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as DigitalBarometerInfo;
            // The info is copied through BuildInfo and LoadUUTInfo, so the edit works on a copy.
            // The TDAP flag, device address and DC info are saved first so they can be put back
            // onto the info rebuilt after the dialog.
            var isTdap = pGaugeInfo.IsTDAPDevice;
            var ipAddress = pGaugeInfo.DeviceAddress;
            var dc = pGaugeInfo.TdapDCInfo;

            // This snapshot is what IsIndictorInfoChange later compares against, so EditUUTInfo
            // must run before that check.
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(pGaugeInfo.BuildInfo());
            UUT pUUT = (this._tempUUTBaseInfo as DigitalBarometerInfo).ConvertToUUT();
            // The UUT's calibration profile data is carried onto the edited UUT, so the profile
            // survives the edit.
            if (this.UUTInfo.UUT != null)
            {
                pUUT.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            }
            EditUUTViewModel dataContext = new EditUUTViewModel(pUUT, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };

            // dialogResult is set only on a true result; on cancel the caller's value is left as
            // it was and the panel's UUT info is unchanged.
            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", dataContext, this.TestProgramViewModel.View, this.TestProgramViewModel.MyWindow);
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                // The panel info is replaced only if the edited UUT converts back to a
                // DigitalBarometerInfo. The assignment goes through the UUTInfo setter, which also
                // refreshes UUTUnitString.
                pGaugeInfo = UUTBaseInfo.CreateInstance(pUUT) as DigitalBarometerInfo;
                /////重新给压力表赋值
                if (pGaugeInfo != null)
                {
                    this.UUTInfo = pGaugeInfo;
                    /////恢复TDAP信息
                    if (isTdap)
                    {
                        // The TDAP values are restored only when the original info was a TDAP
                        // device.
                        this.UUTInfo.IsTDAPDevice = isTdap;
                        this.UUTInfo.DeviceAddress = ipAddress;
                        this.UUTInfo.TdapDCInfo = dc;
                    }

                    // The base logic runs only after the new info and its TDAP fields are in
                    // place.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// 压力表信息是否更改
        /// </summary>
        /// <returns>压力表信息是否更改</returns>
        public override bool IsIndictorInfoChange()
        {
            // Compares the snapshot taken in EditUUTInfo with a fresh copy of the current info.
            // Any difference in sensor type, range, accuracy or resolution returns true; all other
            // fields are ignored.
            DigitalBarometerInfo oldPressureGaugeInfo = this._tempUUTBaseInfo as DigitalBarometerInfo;
            DigitalBarometerInfo newPressureGaugeInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as DigitalBarometerInfo;
            bool modifyFlag = false;
            if (oldPressureGaugeInfo.SensorType != newPressureGaugeInfo.SensorType)
            {
                modifyFlag = true;
            }

            if (oldPressureGaugeInfo.Range != newPressureGaugeInfo.Range)
            {
                modifyFlag = true;
            }

            if (oldPressureGaugeInfo.Accuracy != newPressureGaugeInfo.Accuracy)
            {
                modifyFlag = true;
            }

            if (oldPressureGaugeInfo.Resolution != newPressureGaugeInfo.Resolution)
            {
                modifyFlag = true;
            }

            return modifyFlag;
        }

        /// <summary>
        /// 设置压力表实测值数据录入框的输入格式
        /// </summary>
        public override void SetUUTDataFormat()
        {
            DigitalBarometerInfo pGaugeInfo = this.UUTInfo as DigitalBarometerInfo;
            // The resolution is rounded to 7 decimals to match the longest pattern in keyFormat.
            // Index n selects a pattern with n decimals; for example, an index of 2 selects
            // "0.00".
            double resolution = Math.Round(pGaugeInfo.Resolution, 7);
            string[] keyFormat = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            int index = DecimalDigitsRound.GetDataDigits(resolution);
            // The step string drops the leading "0." to "." as shown; for example, "0.01" becomes
            // ".01".
            this.UUTDataInputInterval = DecimalDigitsRound.Round(resolution, index).Replace("0.", ".");
            this.UUTDataInputFormat = keyFormat[index];
        }

        /// <summary>
        /// 保留压力表数据数位的计算
        /// </summary>
        /// <param name="d">计算值</param>
        /// <returns>string类型计算值</returns>
        public string RoundUUTValue(double d)
        {
            // NaN gives an empty string instead of a number.
            if (Double.IsNaN(d))
            {
                return "";
            }

            DigitalBarometerInfo pGaugeInfo = this.UUTInfo as DigitalBarometerInfo;
            // Uses the same digit rule as SetUUTDataFormat, so live readings show as many decimals
            // as the input boxes accept.
            int index = DecimalDigitsRound.GetDataDigits(pGaugeInfo.Resolution);
            return DecimalDigitsRound.Round(d, index);
        }

        /// <summary>
        /// 关闭仪器Close
        /// </summary>
        public override void CloseDevice()
        {
            // In adjustment mode the connection is left open. Outside it the instance is closed
            // even when virtual, unlike in CloseReadUUTLiveData, and the polling thread is not
            // stopped here.
            if (!this.TestProgramViewModel.IsInAdjustmentMode)
            {
                if (this.WorkingDigitalBarometer != null)
                {
                    if (this.WorkingDigitalBarometer.CommInstance != null)
                    {
                        this.WorkingDigitalBarometer.CommInstance.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 数值获取焦点事件
        /// </summary>
        /// <param name="e">RoutedEventArgs</param>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            //// 解决数字调节按钮和键盘调节的问题
            NumericUpDown pNumericUpDown = e.Source as NumericUpDown;
            // The flag is raised while the panel takes focus, so a second GotFocus from the
            // NumericUpDown during that work falls to the else branch and is only marked handled.
            // The panel becomes CurrentFocusUUTPanel before SetDataInputBackground runs, so the
            // highlight applies to this panel.
            if (pNumericUpDown != null && !this.handleNumericUpDownGetFocus)
            {
                this.handleNumericUpDownGetFocus = true;
                this.TestProgramViewModel.CurrentFocusUUTPanel = this;
                this.TestProgramViewModel.SetDataInputBackground();
                e.Handled = true;
                this.handleNumericUpDownGetFocus = false;
            }
            else
            {
                // Sources other than a NumericUpDown, and repeated events, are swallowed with no
                // other effect.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 导入其他方式检定结果
        /// </summary>
        public override void ImportOtherItemTestData()
        {
            // Without imported data there is nothing to merge, and UUTTestData is left as it is.
            if (this.OtherItemTestData != null)
            {
                if (this.UUTTestData == null)
                {
                    // The profile comes from the test program if it has one, otherwise from the
                    // UUT's stored CalProfileData, and otherwise it stays an empty
                    // PressureCalibrationProfile.
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        ////加载UUT校准规程的配置信息
                        if (this.UUTInfo.UUT != null && this.UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTInfo.UUT.CalProfileData);
                            // Only a derived profile type gets environment data, today's date and
                            // the logged-in user as verifier; a bare CalibrationProfileBase is
                            // used as returned.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                GlobalDAO.GetEnvironmentInfo(profile);
                                profile.CalibrationDate = DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }

                    this.UUTTestData = new JJG1084_2013_TestData(this.UUTInfo as DigitalBarometerInfo, profile, GlobalParam.Instance.DigitalBarometer.Accuracy);
                }

                // The merge always targets UUTTestData, which is non-null at this point.
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }

        /// <summary>
        /// 获取/设置压力真空表通讯连接状态
        /// </summary>
        public CommunicatibleDeviceConnectStatus DUTCommunicationConnectStatus
        {
            get
            {
                return this._DUTCommunicationConnectStatus;
            }

            set
            {
                this.SetPropertyValue(ref this._DUTCommunicationConnectStatus, value, () => this.DUTCommunicationConnectStatus);
            }
        }

        /// <summary>
        /// 关闭读取UUT LiveData
        /// </summary>
        public void CloseReadUUTLiveData()
        {
            // The display is reset at once, even if no thread or device exists.
            this.UUTValueString = "---";

            /////关闭压力表自动通讯时，通讯状态设置为断开连接
            if (this.CanAutoCommunication)
            {
                // Disconnect is reported only when a real, non-virtual device was in use, so
                // statuses such as NotConfigured or NotSupportingAutoCommunication are kept.
                this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.Disconnect;
            }

            if (this.uutLiveDataThread != null)
            {
                if (this.uutLiveDataThread.ThreadState != ThreadState.Stopped)
                {
                    // Aborting raises ThreadAbortException inside ReadUUTLiveData, which catches
                    // it and returns.
                    this.uutLiveDataThread.Abort();
                }
            }

            // The field is always cleared, so InitializeUUTReadingDevice and
            // CreateWorkingDigitalBarometer can tell that no reader is running.
            this.uutLiveDataThread = null;
            if (this.WorkingDigitalBarometer != null)
            {
                if (this.WorkingDigitalBarometer.CommInstance != null)
                {
                    // Virtual instances are left open; only real connections are closed.
                    if (!this.WorkingDigitalBarometer.CommInstance.IsVirtualed)
                    {
                        this.WorkingDigitalBarometer.CommInstance.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 准备被检数字气压计
        /// </summary>
        public void CreateWorkingDigitalBarometer()
        {
            try
            {
                // The old reader and connection are torn down and the device cleared first.
                // CanAutoCommunication stays false until a new device has proved itself, so the
                // polling loop cannot read a half-built device.
                this.CloseReadUUTLiveData();
                this.WorkingDigitalBarometer = null;
                // This status is set through the dispatcher, while the later status changes in
                // this method are set directly.
                this.DispatcherInvoke(() =>
                {
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.OnConnection;
                });

                // A null model is replaced with UnknownDevice so that the checks below can compare
                // against it.
                if (this.CurrentCommunicationDUTModel == null)
                {
                    this.CurrentCommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                }

                // With no configuration, or mode NA, no device is created and the status is
                // NotConfigured.
                if (this.CurrentCommunicationConfig == null || this.CurrentCommunicationConfig.CommTypeID == CommunicationMode.NA.ID)
                {
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.NotConfigured;
                }
                else if (this.CurrentCommunicationDUTModel == MeteorologicalDeviceHelper.UnknownDevice)
                {
                    // An unknown model has no communication library to load, so automatic
                    // communication is reported as unsupported.
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.NotSupportingAutoCommunication;
                }
                else
                {
                    // The model's CommunicationLibrary string is resolved to a type. An
                    // unresolvable name gives null, which leads to ConnectionFailed below.
                    Type commInstanceType = Type.GetType(this.CurrentCommunicationDUTModel.CommunicationLibrary);
                    if (commInstanceType != null)
                    {
                        // The as cast gives null when the created object is not an
                        // ISolutionDevice. In that case no config is applied and the status ends
                        // as ConnectionFailed.
                        var digitalBarometer = Activator.CreateInstance(commInstanceType) as Cal2.Device.Interfaces.Base.ISolutionDevice;
                        // The wrapper is created before the instance is validated, and the finally
                        // block compares WorkingDigitalBarometer with this wrapper to decide
                        // whether to dispose.
                        ConfigurableDevice model = new ConfigurableDevice();
                        model.CommInstance = digitalBarometer;

                        if (digitalBarometer != null)
                        {
                            // The created instance is disposed when the block ends, unless it is
                            // kept as WorkingDigitalBarometer.
                            try
                            {
                                CommunicationConfiguration config = null;
                                // Only the Network and SerialPort modes produce a configuration.
                                // Network passes the IP address and the port as a string,
                                // SerialPort passes the port name and settings; any other mode
                                // leaves config null, so the instance is never opened.
                                if (this.CurrentCommunicationConfig.CommTypeID == CommunicationMode.Network.ID)
                                {
                                    config = new CommunicationConfiguration() { CommunicationMode = CommunicationMode.Network, IPAddress = this.CurrentCommunicationConfig.IPAddress, Port = this.CurrentCommunicationConfig.Port.ToString() };
                                }
                                else if (this.CurrentCommunicationConfig.CommTypeID == CommunicationMode.SerialPort.ID)
                                {
                                    config = new CommunicationConfiguration() { CommunicationMode = CommunicationMode.SerialPort, SerialPort = this.CurrentCommunicationConfig.SerialPort, SerialPortConfig = this.CurrentCommunicationConfig.SerialPortConfig };
                                }

                                if (config != null)
                                {
                                    digitalBarometer.InitializeCommunication(config);
                                    // The instance is kept only if Open succeeds, it implements
                                    // IDigitalBarometer and IsExist confirms a barometer answers;
                                    // otherwise the opened link is closed again.
                                    if (digitalBarometer.Open())
                                    {
                                        if (digitalBarometer is IDigitalBarometer && (digitalBarometer as IDigitalBarometer).IsExist())
                                        {
                                            this.WorkingDigitalBarometer = model;
                                        }
                                        else
                                        {
                                            digitalBarometer.Close();
                                        }
                                    }
                                    else
                                    {
                                        digitalBarometer.Close();
                                    }
                                }
                            }
                            finally
                            {
                                if (this.WorkingDigitalBarometer != model)
                                {
                                    digitalBarometer.Dispose();
                                }
                            }
                        }
                    }

                    // A kept device goes straight to InitializeUUTReadingDevice, which sets its
                    // own statuses. Connected is set again only if that call returned true and a
                    // reader thread now exists.
                    if (this.WorkingDigitalBarometer != null)
                    {
                        ////准备被检定压力真空表仪器
                        if (this.InitializeUUTReadingDevice() && this.uutLiveDataThread != null)
                            this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                    }
                    else
                    {
                        // Covers an unresolvable type, an instance of the wrong type, an
                        // unsupported mode, a failed open, and a device that did not answer
                        // IsExist.
                        this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception during setup is logged and reported as ConnectionFailed. The
                // device may still be null, so CanAutoCommunication stays false.
                Cal2Logger.Instance.Exception(e);
                this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
            }
        }

        /// <summary>
        /// 初始化被校仪器,如果被校仪器可以通讯的话
        /// </summary>
        /// <returns>是否准备成功</returns>
        public bool InitializeUUTReadingDevice()
        {
            try
            {
                /////压力真空表连接成功,初始化获取压力值
                this.UUTValueString = "---";
                // Unlike CreateWorkingDigitalBarometer, this method sets the status directly
                // without going through the dispatcher.
                this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.OnConnection;

                // The checks repeat those of CreateWorkingDigitalBarometer, so the method can be
                // called on its own with the same outcome statuses.
                if (this.CurrentCommunicationConfig == null || this.CurrentCommunicationConfig.CommTypeID == CommunicationMode.NA.ID)
                {
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.NotConfigured;
                    return false;
                }

                if (this.CurrentCommunicationDUTModel == MeteorologicalDeviceHelper.UnknownDevice)
                {
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.NotSupportingAutoCommunication;
                    return false;
                }

                // Fails when there is no working device, or when it is virtual.
                if (!this.CanAutoCommunication)
                {
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                    return false;
                }

                // An existing connected channel is reused. Because of the short-circuit, Open is
                // tried only when the channel is missing or disconnected.
                if ((this.WorkingDigitalBarometer.CommInstance.DeviceCommInstance != null && this.WorkingDigitalBarometer.CommInstance.DeviceCommInstance.Connected) || this.WorkingDigitalBarometer.CommInstance.Open())
                {
                    // The device is initialised for the IDigitalBarometer interface, with the
                    // configured UUT type and the global work mode.
                    DeviceInitializationArgument argument = new DeviceInitializationArgument()
                    {
                        UUTType = this.TestConfiguration.UUTType,
                        InterfaceTypes = new List<Type>() { typeof(IDigitalBarometer) },
                        WorkMode = GlobalParam.Instance.WorkMode
                    };

                    this.WorkingDigitalBarometer.CommInstance.InitializeDevice(argument);
                    // A background thread does not keep the process alive on exit. The name
                    // combines the panel name with a suffix so each panel's reader can be told
                    // apart. The culture is applied before Start, so number formatting in the loop
                    // matches the UI.
                    this.uutLiveDataThread = new Thread(this.ReadUUTLiveData);
                    this.uutLiveDataThread.IsBackground = true;
                    this.uutLiveDataThread.Name = this.PanelName + "UUTReadLiveDataThread";
                    LanguageHelper.Instance.SetNonUIThreadCulture(this.uutLiveDataThread);
                    this.uutLiveDataThread.Start();
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                }
                else
                {
                    this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                }

                // True is also returned when the open failed on this path. The ConnectionFailed
                // status and the uutLiveDataThread field still being null tell the two cases
                // apart, which is why CreateWorkingDigitalBarometer checks the thread as well.
                return true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                this.DUTCommunicationConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                return false;
            }
        }

        /// <summary>
        /// 读取被检压力表LiveData
        /// </summary>
        private void ReadUUTLiveData()
        {
            // Runs until the thread is aborted or a UserException occurs, with one poll about
            // every 200 ms, or roughly five reads per second.
            while (true)
            {
                Thread.Sleep(200);

                try
                {
                    // While the device is cleared or virtual, each pass only sleeps, so the loop
                    // survives a reconnect that swaps the device.
                    if (this.CanAutoCommunication)
                    {
                        if (SystemTestDevice.IsTestMode)
                        {
                            // In test mode the value is simulated as the current set point plus a
                            // random amount in [0, 0.01), rounded to 4 decimals. For example, a
                            // set point of 1013.25 gives a value between 1013.25 and 1013.26.
                            Random random = new Random(DateTime.Now.Millisecond);
                            double valueTest = Math.Round(this.TestProgramViewModel.CurrentSetPoint.SetPoint + random.NextDouble() * 0.01, 4);
                            this.UUTValue = valueTest;
                            this.UUTValueString = this.RoundUUTValue(valueTest);
                        }
                        else
                        {
                            // Instances that are not an IDigitalBarometer are skipped silently on
                            // every pass.
                            var digitalBarometer = this.WorkingDigitalBarometer.CommInstance as IDigitalBarometer;
                            if (digitalBarometer != null)
                            {
                                Pressure pressure = digitalBarometer.GetBarometerPressure();
                                // The device's unit is used only when the UUT has no range;
                                // otherwise the reading is converted to the range unit.
                                Unit resultUnit = pressure.Unit;
                                if ((this.UUTInfo as DigitalBarometerInfo).Range != null)
                                {
                                    resultUnit = (this.UUTInfo as DigitalBarometerInfo).Range.Unit;
                                }

                                int index = DecimalDigitsRound.GetDataDigits((this.UUTInfo as DigitalBarometerInfo).Resolution);
                                // The reference is rounded to one more decimal than the UUT
                                // resolution gives. For example, an index of 2 rounds the
                                // reference to 3 decimals and formats it with "F3".
                                this.RefValue = DecimalDigitsRound.RoundDouble(this.TestProgramViewModel.RealReferencePressure.P, index + 1);
                                // A NaN reference leaves the previous RefValueString on screen.
                                if (!double.IsNaN(this.RefValue))
                                { 
                                    this.RefValueString = this.RefValue.ToString(string.Format("F{0}", index + 1));
                                }

                                this.UUTValue = UnitConverter.TransferUnit(pressure.P, pressure.Unit, resultUnit);
                                if (!Double.IsNaN(this.UUTValue))
                                {
                                    this.UUTValueString = this.RoundUUTValue(this.UUTValue);
                                }
                                else
                                {
                                    // A NaN reading shows the same "---" placeholder that
                                    // CloseReadUUTLiveData and InitializeUUTReadingDevice use.
                                    this.UUTValueString = "---";
                                }

                                this.UUTUnitString = resultUnit.ToString();
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // This is the normal way the loop ends, when CloseReadUUTLiveData aborts the
                    // thread.
                    return;
                }
                catch (UserException)
                {
                    // A UserException ends polling without logging. The field keeps pointing to
                    // the finished thread until CloseReadUUTLiveData clears it.
                    return;
                }
                catch (Exception ex)
                {
                    // Any other error is logged, and the loop continues with the next poll after
                    // the sleep.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }
    }
}
