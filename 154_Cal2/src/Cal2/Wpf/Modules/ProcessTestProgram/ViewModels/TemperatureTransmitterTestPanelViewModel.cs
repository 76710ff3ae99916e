/*
 * View model for a temperature transmitter test panel that runs and records calibration against a
 * set of points. AutoCalibration loops over the profile's cycles, doing an ascending pass and then
 * a descending pass over the set points. At each point it has the program view model drive the
 * source, records the reference values, and calls AutoCollectData. AutoCollectData averages
 * multimeter readings through ReadDutElectricy into the single-cycle point data and, when display
 * values are checked, fills display values by hand or by conversion. CycleIndex, PointIndex and
 * CurrentTestStroke are shared with the program view model and must be set before AutoCollectData
 * or NextCalPoint index SourceProcessData. The remaining methods stop calibration, build test data
 * from the profile or a stored record, edit the UUT through a dialog and derive input formats.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Selbera.Domain;
using Cal2.Device.Base;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 通用数字温度变送器测试面板视图模型。
    /// </summary>
    public class TemperatureTransmitterTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {

        #region Properties

        /// <summary>
        /// Backing field for SelectedDisplaySourceProcessData; AutoCalibration sets it to the same
        /// source entry as SelectedSourceProcessData for each point.
        /// </summary>
        private Pro_SetPointData_Base _SelectedDisplaySourceProcessData;

        /// <summary>
        /// 当前选中的显示数据项
        /// </summary>
        public Pro_SetPointData_Base SelectedDisplaySourceProcessData
        {
            get
            {
                return _SelectedDisplaySourceProcessData;
            }
            set
            {
                // Assigned through the base SetPropertyValue, which receives the property name.
                SetPropertyValue(ref _SelectedDisplaySourceProcessData, value, "SelectedDisplaySourceProcessData");
            }
        }


        #endregion




        #region Constructors

        /// <summary>
        /// 通用数字温度变送器测试面板视图模型构造函数。
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="testConfig"></param>
        /// <param name="ptpViewModel"></param>
        public TemperatureTransmitterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig
            , ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // OutputUnitString is taken from the UUT's output signal unit only when the UUT info
            // is a Pro_TemperatureGaugeInfoBase; otherwise it keeps whatever the base constructor
            // left.
            if (UUTInfo is Pro_TemperatureGaugeInfoBase)
            {
                var uutInfo2 = UUTInfo as Pro_TemperatureGaugeInfoBase;
                OutputUnitString = uutInfo2.OutputSignalUnit.Name;
            }
        }

        #endregion




        #region Methods

        /// <summary>
        /// 响应停止校准动作。
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // Any exception raised while stopping is caught and ignored, so the stop action itself
            // never throws.
            try
            {
                // The auto-calibration thread is aborted only when it exists and has not already
                // stopped.
                if (autoCalibrationThread != null)
                    if (autoCalibrationThread.ThreadState != ThreadState.Stopped)
                        autoCalibrationThread.Abort();

                CanStartAutoCalibration = false;
                IsCollecting = IsCalibrating = false;
                IsOnceCollectionFinished = false;

                // When UUTTestData is not Pro_Transmitter_TestData, the cast yields null and no
                // per-point collecting flags are cleared.
                var utd = (UUTTestData as Pro_Transmitter_TestData);
                if (utd != null && utd.SourceProcessData != null)
                {
                    foreach (var spD in utd.SourceProcessData)
                    {
                        // Source entries without a set-point list are skipped; every other entry
                        // has both collecting flags cleared on each of its points.
                        if (spD.SetPointDataList == null) continue;
                        spD.SetPointDataList.ToList().ForEach(t =>
                        {
                            t.IsAscCollecting = t.IsDescCollecting = false;
                        });
                    }
                }
            }
            catch { };
        }


        /// <summary>
        /// 手动采集数据。
        /// </summary>
        public override void ManualCollectData()
        {
            // A manual read is ignored while a collection is already running.
            if (IsCollecting) return;
            // The read runs on a background thread because ReadDutElectricy sleeps for the
            // collection delay. The returned value is not used; only the flags the read sets and
            // clears take effect.
            var tmpThread = new Thread(new ThreadStart(() =>
            {
                var read = ReadDutElectricy();
            }));
            tmpThread.IsBackground = true;
            tmpThread.Start();
        }

        /// <summary>
        /// 自动校准。
        /// </summary>
        public override void AutoCalibration()
        {
            // For this one UUT subtype, a working multimeter must expose IFieldbusTransmitter and
            // connect to the transmitter. Otherwise a message is shown on the UI thread and
            // calibration does not start. When there is no working multimeter, the check is
            // skipped.
            if (UUTInfo.SubUUTType.UUTTypeID == 40002020)
            {
                if (PROTestProgramViewModel.WorkingMultimeter != null)
                {
                    var device = PROTestProgramViewModel.WorkingMultimeter.CommInstance as IFieldbusTransmitter;
                    if (device == null)
                    {
                        DispatcherInvoke(new Action(() => {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CANTCHECKHARTTRANS"));
                        }));
                        return;
                    }
                    if (!device.ConnectTransmitter(40002020, false, null))
                    {
                        DispatcherInvoke(new Action(() => {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_NOTRANS"));
                        }));
                        return;
                    }
                }
            }

            // Calibration stops here if the multimeter gear cannot be set for this UUT.
            if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo)) return;
            IsCalibrating = true;
            IsCalibrationFinished = false;
            // All with a lambda that always returns true visits every panel. It is used to turn
            // off auto-start on all panels while this one calibrates.
            PROTestProgramViewModel.UUTTestPanels.All(t => { (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false; return true; });
            var cKData = PROTestProgramViewModel.CalibrationProfile as Pro_TransmittersCalibrationProfile;
            IsShowDisplayValueCollentionPanel = cKData.IsCheckDisplayValue;
            // Each cycle runs an ascending stroke and then a descending stroke over the same
            // points.
            TestStroke[] teststroke = { TestStroke.Asc, TestStroke.Desc };

            for (int cycleCount = 0; cycleCount < cKData.Cycles; cycleCount++)
            {
                PROTestProgramViewModel.ButtonEvent();
                PROTestProgramViewModel.CycleIndex = CycleIndex = cycleCount + 1;
                // PointIndex is reset to -1 at the start of each cycle.
                PointIndex = -1;
                foreach (var stroke in teststroke)
                {
                    CurrentTestStroke = stroke;
                    var pointCount = 0;
                    // setPointIndex starts one step outside the range, so the first step lands on
                    // the first or last point. With 5 points, Asc starts at -1 and visits 0..4;
                    // Desc starts at 5 and visits 4..0.
                    var setPointIndex = -1;
                    if (stroke == TestStroke.Desc)
                    {
                        setPointIndex = cKData.Points.Count;
                    }
                    // pointCount is incremented before the comparison, so the body runs exactly
                    // Points.Count times per stroke; with zero points it never runs.
                    while ((pointCount += 1) <= cKData.Points.Count)
                    {
                        if (stroke == TestStroke.Asc)
                        {
                            setPointIndex += 1;
                        }
                        else
                        {
                            setPointIndex -= 1;
                        }
                        PROTestProgramViewModel.CurrentSetPoint = cKData.Points[setPointIndex];
                        PointIndex = setPointIndex;

                        // The source is set to the current set point, then the code waits 1.5
                        // seconds before any reading.
                        PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, PROTestProgramViewModel.CurrentSetPoint);

                        Thread.Sleep(1500);

                        // SourceProcessData is indexed with the same index as cKData.Points, so
                        // the two lists are expected to be aligned.
                        SelectedSourceProcessData = (UUTTestData as Pro_Transmitter_TestData).SourceProcessData[setPointIndex];
                        SelectedDisplaySourceProcessData = (UUTTestData as Pro_Transmitter_TestData).SourceProcessData[setPointIndex];

                        // Reference values are written on the UI thread, and only when
                        // RealOutputSource exists and is not empty. They are stored against the
                        // entry at PointIndex.
                        DispatcherInvoke(new Action(() =>
                        {
                            if (PROTestProgramViewModel.RealOutputSource != null && !PROTestProgramViewModel.RealOutputSource.IsEmpty())
                            {
                                (UUTTestData as Pro_Transmitter_TestData).SourceProcessData[PointIndex].UUTRefValue =
                                PROTestProgramViewModel.RealOutputSource.Value;
                                (UUTTestData as Pro_Transmitter_TestData).SourceProcessData[PointIndex].UUTRefElectricValue = PROTestProgramViewModel.RealElectricOutputSource.Value;
                            }
                        }));

                        // Status is set to CollectingData before the blocking collection for this
                        // point.
                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

                        AutoCollectData();

                        // After each point, environment info is read into the calibration profile
                        // and the button event is raised again.
                        GlobalDAO.GetEnvironmentRealInfo(cKData);
                        PROTestProgramViewModel.ButtonEvent();//开启采集信号检测.
                    }
                }
            }
            // After all cycles the status returns to Calibrating, the display panel is hidden and
            // every panel can start auto calibration again.
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsShowDisplayValueCollentionPanel = false;
            IsCalibrating = false;
            IsCalibrationFinished = true;
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var tmpViewModel = t as ProcessUUTTestPanelViewModelBase;
                tmpViewModel.CanStartAutoCalibration = true;
                return true;
            });
        }



        /// <summary>
        /// 自动采集数据。
        /// </summary>
        public override void AutoCollectData()
        {
            // CycleIndex is 1-based, so one is subtracted: during cycle 2 the data comes from
            // GetSetPointData(1) of the current point.
            var spdata = ((UUTTestData as Pro_Transmitter_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex-1) as Pro_Transmitters_SingleCyclePointData);
            var uutInfo = UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            // While this point is collected, exactly one of the two stroke flags is true.
            var isAscCollecting = (CurrentTestStroke == TestStroke.Asc);
            spdata.IsAscCollecting = isAscCollecting;
            spdata.IsDescCollecting = !isAscCollecting;
            PROTestProgramViewModel.ButtonEvent();
            if (PROTestProgramViewModel.IsCheckDisplayValue)
            {
                // The proposed display value is the set point on the ascending stroke. On the
                // descending stroke it is the ascending display value already stored for this
                // point and cycle.
                UUTDisplayValue = isAscCollecting ? (PROTestProgramViewModel.CurrentSetPoint.SetPoint) : (spdata.AscUUTDisplayValue);
                UUTDisplayUnit = (UUTInfo as Pro_TemperatureTransmitterGaugeInfo).InputSignalUnit.ToString();
            }

            // This blocking read returns the averaged reading, whose Value goes into the ascending
            // or descending UUT value for the current stroke.
            var read = this.ReadDutElectricy();
            if (isAscCollecting)
                spdata.AscUUTValue = read.Value;
            else
                spdata.DescUUTValue = read.Value;

            if (PROTestProgramViewModel.IsCheckDisplayValue)
            {
                // Display values are entered by hand in this branch. A NaN UUTDisplayValue after
                // the wait means nothing usable was entered, so the set point is stored instead.
                if (PROTestProgramViewModel.IsConSTSoftware)//如果手动采集显示值.
                {
                    WaitForManualDataCollection();
                    DispatcherInvoke(new Action(() =>
                    {
                        if (CurrentTestStroke == TestStroke.Asc)
                        {
                            if (!double.IsNaN(UUTDisplayValue))
                                spdata.AscUUTDisplayValue = (UUTDisplayValue);
                            else
                                spdata.AscUUTDisplayValue = (PROTestProgramViewModel.CurrentSetPoint.SetPoint);
                        }
                        else
                        {
                            if (!double.IsNaN(UUTDisplayValue))
                                spdata.DescUUTDisplayValue = (UUTDisplayValue);
                            else
                                spdata.DescUUTDisplayValue = (PROTestProgramViewModel.CurrentSetPoint.SetPoint);
                        }
                    }));
                }
                else//否则自动采集转换为数字温度.
                {
                    // Without manual entry, the display value is the stroke's electrical reading
                    // converted to temperature by the UUT info.
                    DispatcherInvoke(new Action(() =>
                    {
                        if (CurrentTestStroke == TestStroke.Asc)
                        {
                            spdata.AscUUTDisplayValue = (uutInfo.OutputSignalToTemperature(spdata.AscUUTValue));
                        }
                        else
                        {
                            spdata.DescUUTDisplayValue = (uutInfo.OutputSignalToTemperature(spdata.DescUUTValue));
                        }
                    }));
                }
            }

            // Watchers are notified of the changed test data, then the point's collecting flags
            // and IsOnceCollectionFinished are cleared.
            RaisePropertyChanged("UUTTestData");
            (spdata).IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }


        /// <summary>
        /// 为当前采集信号做标记。
        /// </summary>
        public override void NextCalPoint()
        {
            // The display string typed for the current stroke is parsed. If parsing fails, the
            // method returns with no value stored and IsClickSaveValueCommand left unchanged.
            var tmpValue = (double)0;
            // The same point and cycle lookup as in AutoCollectData, using PointIndex and the
            // 1-based CycleIndex.
            var spdata = ((UUTTestData as Pro_Transmitter_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex-1) as Pro_Transmitters_SingleCyclePointData);
            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(spdata.AscUUTDisplayValueStr, out tmpValue)) return;
                UUTDisplayValue = spdata.AscUUTDisplayValue = tmpValue;
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTDisplayValueStr, out tmpValue)) return;
                UUTDisplayValue = spdata.DescUUTDisplayValue = tmpValue;
            }
            // On success the parsed value goes into both UUTDisplayValue and the stroke's display
            // value before IsClickSaveValueCommand is set.
            IsClickSaveValueCommand = true;
        }


        /// <summary>
        /// 读取被检定表数据。
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity ReadDutElectricy()
        {
            // These collecting flags are cleared again at the end of a normal read.
            IsOnceCollectionFinished = false;
            IsCollecting = true;

            var profile = TestConfiguration.Profile as Pro_TransmittersCalibrationProfile;
            // The wait is the larger of DelayCollectionTimes seconds and CollectionTimes × 500 ms.
            // For example, DelayCollectionTimes 2 and CollectionTimes 6 give 2000 against 3000, so
            // the sleep is 3000 ms.
            var delayTime = profile.DelayCollectionTimes * 1000;
            var sleepTime = (int)((delayTime > profile.CollectionTimes * 500) ? delayTime : profile.CollectionTimes * 500);
            Thread.Sleep(sleepTime);

            var values = PROTestProgramViewModel.MultimeterValueCollection;
            // The unit comes from the first collected reading, or from the profile's
            // InputSignalUnit when nothing was collected.
            var unit = (values.Count == 0) ? Unit.Parse(profile.InputSignalUnit) : values.FirstOrDefault().Unit;  


            var tmpUUTInfo = UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            // In test mode, the UUT's standard output for the current set point is returned in its
            // output signal unit. This early return happens before IsCollecting and
            // IsOnceCollectionFinished are reset.
            if (SystemTestDevice.IsTestMode)
            {
                return PhysicalQuantity.CreateRightInstance(tmpUUTInfo.GetStandardOutputValue(PROTestProgramViewModel.CurrentSetPoint.SetPoint), Unit.Parse(tmpUUTInfo.OutputSignalUnit.Name));
            }

            // PhysicalQuantity.Empty is returned when no readings were collected. Otherwise the
            // readings are averaged, so 4.0, 4.2 and 4.4 give 4.2 in the first reading's unit.
            var result = PhysicalQuantity.Empty;
            if(values.Select(t=>t.Value) != null && 
               values.Select(t => t.Value).ToList().Count > 0)
            {
                 result = PhysicalQuantity.CreateRightInstance(values.Select(t => t.Value).Average(), unit);
            }
            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return result;
        }


        /// <summary>
        ///初始化 UUT 数据。
        /// </summary>
        public override void InitializeTestData()
        {
            // With no calibration profile, UUTTestData is left as it was.
            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

                // New transmitter test data is built from the UUT info and the profile, with
                // accuracy taken from GlobalParam's PressureTransmitter setting.
                UUTTestData = new Pro_Transmitter_TestData(
                    UUTInfo as Pro_TemperatureTransmitterGaugeInfo,
                    PROTestProgramViewModel.CalibrationProfile as Pro_TransmittersCalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);
                // Only calibration items whose ServiceCondition matches the UUT's are loaded;
                // nothing is loaded when the configured list is null.
                if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                    UUTTestData.InitialCalibrationItems(
                       new ObservableCollection<CalibrationItem>(
                       PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                       t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }


        /// <summary>
        /// 初始化校准原始数据。
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            // Fresh test data is built when there is no record or the record holds neither as-left
            // nor as-found data. Otherwise as-left data is preferred over as-found.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Pro_Transmitter_TestData(
                    pGaugeInfo,
                    PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);

            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }

            // UUTInfo is assigned in both branches, so data reused from the record refers to the
            // current UUT info.
            OtherItemTestData.UUTInfo = pGaugeInfo;

            if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                OtherItemTestData.InitialCalibrationItems(
                   new ObservableCollection<CalibrationItem>(
                   PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                   t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 修改型号信息.
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The UUT info is rebuilt twice through BuildInfo and LoadUUTInfo. The second result
            // is kept in _tempUUTBaseInfo and converted into the UUT that the edit dialog works
            // on.
            var tmpUUTInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_TemperatureTransmitterGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tmpUUTInfo.BuildInfo());
            var tmpUUT = (_tempUUTBaseInfo as Pro_TemperatureTransmitterGaugeInfo).ConvertToUUT();
            // Any existing CalProfileData is carried over to the UUT being edited.
            if (UUTInfo.UUT != null)
                tmpUUT.CalProfileData = UUTInfo.UUT.CalProfileData;
            var vm = new EditUUTViewModel(tmpUUT, null, TestConfiguration.Configuration,false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")
                ,
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            var tmpResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            // Only a true dialog result sets dialogResult and replaces UUTInfo, and only when
            // CreateInstance yields temperature transmitter info. On cancel, dialogResult is left
            // untouched.
            if (tmpResult.HasValue && tmpResult.Value)
            {
                dialogResult = true;

                tmpUUTInfo = UUTBaseInfo.CreateInstance(tmpUUT) as Pro_TemperatureTransmitterGaugeInfo;
                if (tmpUUTInfo != null)
                {
                    UUTInfo = tmpUUTInfo;
                    // The input electric unit is set again from the new UUT info.
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        /// <summary>
        /// 根据 UUT 类型设置默认值。
        /// </summary>
        public override void SetDefaultValue()
        {
            if (UUTTestData != null)
            {
                var pData = UUTTestData as Pro_Transmitter_TestData;
                if (pData != null)
                {

                    // Padding is applied only when the test data is transmitter test data.
                    pData.PaddingTestData();
                }
            }
        }

        /// <summary>
        /// 应用UUT数据格式
        /// </summary>
        public override void SetUUTDataFormat()
        {
            var profile = TestConfiguration.Profile as Pro_TransmittersCalibrationProfile;
            // With no transmitter profile, zero decimal places are used.
            var tempDigit = 0;
            if (profile != null)
                tempDigit = profile.TemperatureDigit;
            // TemperatureDigit indexes both arrays, so it must be between 0 and 7. With digit 2
            // the format is "0.00" and the interval "0.01" becomes ".01"; with digit 0 the
            // interval stays "1".
            var formatnumf = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            var intervalnumf = new string[] { "1", "0.1", "0.01", "0.001", "0.0001", "0.00001", "0.000001", "0.0000001" };

            UUTDataInputInterval = intervalnumf[tempDigit].Replace("0.", ".");
            UUTDataInputFormat = formatnumf[tempDigit];
        }
        #endregion




    }
}
