/*
 * Runs the calibration of one loop sensor or transmitter unit inside a process test program, then
 * keeps its readings and results in the panel's test data. AutoCalibration goes through every
 * cycle, and within each cycle through the profile's set points in ascending and then descending
 * order. At each point it calls AutoCollectData or ConverselyCalibrationAutoCollectData, which
 * drive the source output and then block until a reading arrives or the user confirms one.
 * PointIndex, CycleIndex and CurrentTestStroke pick the data cell to fill, and
 * IsClickSaveValueCommand, set by NextCalPoint, releases the waits. OnStoppingCalibration aborts
 * the worker thread and clears every collecting flag.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.Util;
using System.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.ComponentModel.Composition;
using Cal2.Device.Base;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// Every method here casts with "as" and expects UUTInfo to be a
    /// LOOPSensorsTransmittersGaugeInfo, UUTTestData to be a
    /// Process_LOOP_SensorsTransmitters_TestData and the program profile to be a
    /// LOOPSensorsTransmittersCalibrationProfile; with any other type the cast yields null.
    /// </summary>
    public class SensorORTransmitterTestPanelViewModel
        : ProcessUUTTestPanelViewModelBase
    {
        #region 构造器
        public SensorORTransmitterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            if (this.UUTInfo is LOOPSensorsTransmittersGaugeInfo)
            {
                LOOPSensorsTransmittersGaugeInfo uutInfo1 = this.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            }
        }
        #endregion

        #region      override override
        /// <summary>
        /// Any exception raised while stopping is caught and dropped, so stopping never throws to
        /// the caller even when the thread or the data is in an unexpected state.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                {
                    // Abort is only attempted on a thread that exists and has not finished yet.
                    if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != System.Threading.ThreadState.Stopped)
                        autoCalibrationThread.Abort();
                    CanStartAutoCalibration = false;
                    IsCalibrating = IsShowDisplayValueCollentionPanel = IsCollecting = IsOnceCollectionFinished = false;

                    if (UUTTestData != null)
                    {
                        Process_LOOP_SensorsTransmitters_TestData ptd = UUTTestData as Process_LOOP_SensorsTransmitters_TestData;
                        if (ptd != null && ptd.SourceProcessData != null)
                        {
                            foreach (LOOPSensorsTransmitters_SetPointData pd in ptd.SourceProcessData)
                            {
                                if (pd.SetPointDataList == null)
                                    continue;

                                // ToList turns the point list into a List so that ForEach can
                                // clear both stroke flags on every point, leaving no row marked as
                                // being collected.
                                pd.SetPointDataList.ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// A second request is ignored while a read is running, because ReadDutElectricy sets
        /// IsCollecting. The read runs on a background thread so the UI stays responsive, and that
        /// thread does not keep the process alive at exit.
        /// </summary>
        public override void ManualCollectData()
        {
            if (IsCollecting)
                return;
            Thread readElectricity = new Thread(_ReadDutElectricy);
            readElectricity.IsBackground = true;
            readElectricity.Start();
        }

        /// <summary>
        /// Runs synchronously from start to finish. Auto start is turned off on every panel of the
        /// program at the start and turned back on only after results are calculated.
        /// </summary>
        public override void AutoCalibration()
        {
            IsCalibrating = true;
            IsCalibrationFinished = false;

            // All is used only to visit each panel, since the lambda always returns true; each
            // panel must be a ProcessUUTTestPanelViewModelBase or the cast yields null.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false;
                return true;
            });

            LOOPSensorsTransmittersCalibrationProfile cp = this.PROTestProgramViewModel.CalibrationProfile as LOOPSensorsTransmittersCalibrationProfile;
            this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;

            // CycleIndex is 1-based here; the collect methods use CycleIndex - 1 to select this
            // cycle's cell in each point's data.
            for (int i = 0; i < cp.Cycles; i++)
            {
                this.PROTestProgramViewModel.ButtonEvent();
                this.PROTestProgramViewModel.CycleIndex = CycleIndex = i + 1;
                this.PointIndex = -1;

                TestStroke[] testStrokes = new[] { TestStroke.Asc, TestStroke.Desc };
                foreach (var testStroke in testStrokes)
                {
                    CurrentTestStroke = testStroke;
                    // k counts the visits from 1 to Points.Count while j walks the indexes; with 3
                    // points the ascending stroke starts at j = -1 and gives 0, 1, 2, and the
                    // descending stroke starts at j = 3 and gives 2, 1, 0.
                    int k = 0;
                    int j = -1;
                    if (testStroke == TestStroke.Desc)
                    {
                        j = cp.Points.Count;//按点降序排列
                    }
                    while ((k += 1) <= cp.Points.Count)
                    {
                        if (testStroke == TestStroke.Asc)
                        {
                            j++;//按点升序排列
                        }
                        else
                        {
                            j--;//按点降序排列
                        }

                        // The same index j picks both the profile point and the matching
                        // SourceProcessData row, so the two lists must line up and have the same
                        // length.
                        this.PROTestProgramViewModel.CurrentSetPoint = cp.Points[j];
                        this.SelectedSourceProcessData = (UUTTestData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData[j];//显示采集过程的测试和点
                        PointIndex = j;

                        DispatcherInvoke(() =>
                        {
                        });
                        // The status is set before collecting; the collect methods set it again
                        // themselves.
                        this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                        //附加采集数据
                        if (cp.IsConverselyCalibration)
                        {
                            ConverselyCalibrationAutoCollectData();
                        }
                        else
                        {
                            AutoCollectData();
                        }
                        //获取标准表采点时的实际温度
                        GlobalDAO.GetEnvironmentRealInfo(cp);
                        // ButtonEvent is called once after each point, and once before each cycle
                        // starts.
                        this.PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }
            // Called only after every cycle and stroke is done: AssignmentData first, then
            // Calculate works out the results from the collected values.
            UUTTestData.AssignmentData();
            this.UUTTestData.Calculate();

            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsShowDisplayValueCollentionPanel = false;
            IsCalibrating = false;
            IsCalibrationFinished = true;

            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ProcessUUTTestPanelViewModelBase temp = t as ProcessUUTTestPanelViewModelBase;
                temp.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// If the multimeter range cannot be set, the method returns at once and the point's cell
        /// stays uncollected, while AutoCalibration carries on to the next point.
        /// </summary>
        public override void AutoCollectData()
        {
            if (!PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo))
            {
                return;
            }

            LOOPSensorsTransmittersGaugeInfo uutInfo = UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            LOOPSensorsTransmittersCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as LOOPSensorsTransmittersCalibrationProfile;
            // The cell is found from PointIndex and CycleIndex - 1, so both must already be set by
            // the caller.
            LOOPSensorsTransmitters_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
            bool isAsc = this.CurrentTestStroke == TestStroke.Asc;
            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

            double setValue = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
            // In this branch the set point is passed on as a new CalibrationPointInfo in its own
            // unit, and the same number becomes the manual process value.
            if (profile.IsConverselyCalibration)
            {
                //用标准表驱动输出
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, new CalibrationPointInfo(setValue, this.PROTestProgramViewModel.CurrentSetPoint.Unit));
                //同时按照用户量入的量程驱动电量
                this.PROTestProgramViewModel.ManualControlProcessValue = setValue;
            }
            else
            {
                // Outside the converse mode the UUT display is filled in ahead of time. On the
                // ascending stroke it shows the set value. On the descending stroke it shows the
                // ascending reading if one exists, so with set point 50 and an ascending reading
                // of 49.8 it shows 49.8.
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                if (isAsc)
                {
                    this.UUTDisplayValue = setValue;
                }
                else
                {
                    // NaN marks a cell that has no ascending reading yet.
                    if (!double.IsNaN(spdata.AscUUTValue))
                    {
                        this.UUTDisplayValue = spdata.AscUUTValue;
                    }
                    else
                    {
                        this.UUTDisplayValue = setValue;
                    }
                }
                this.UUTDisplayUnit = uutInfo.TransMitterUnit.Name;
            }

            // Exactly one of the two flags is true, showing which column of the row is being
            // collected.
            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;
            // Pauses 2.5 seconds after driving the output before reading starts; the wait that
            // follows blocks this thread until a meter reading arrives or the user saves a value.
            Thread.Sleep(2500);
            WaitForManualDataCollection();
            // Writes the value only if the cell for this stroke is still NaN, so a value already
            // stored by NextCalPoint is kept. Otherwise it takes the manual process value in
            // converse mode and the displayed UUT value elsewhere, and also stores the text
            // rounded to UUTDecimalDigits.
            DispatcherInvoke(() =>
            {
                if (this.CurrentTestStroke == TestStroke.Asc)
                {
                    if (double.IsNaN(spdata.AscUUTValue))
                    {
                        spdata.AscUUTValue = profile.IsConverselyCalibration ? this.PROTestProgramViewModel.ManualControlProcessValue : this.UUTDisplayValue;
                        spdata.AscUUTValueStr = DecimalDigitsRound.Round(spdata.AscUUTValue, this.UUTTestData.UUTDecimalDigits);
                    }
                }
                else
                {
                    if (double.IsNaN(spdata.DescUUTValue))
                    {
                        spdata.DescUUTValue = profile.IsConverselyCalibration ? this.PROTestProgramViewModel.ManualControlProcessValue : this.UUTDisplayValue;
                        spdata.DescUUTValueStr = DecimalDigitsRound.Round(spdata.DescUUTValue, this.UUTTestData.UUTDecimalDigits);
                    }
                }
            });
            // The UI is notified of the new values before the collecting flags are cleared.
            this.RaisePropertyChanged("UUTTestData");//触发属性改变事件
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// On each pass ButtonEvent is called, and a non-empty multimeter reading becomes the
        /// display value and ends the wait. From the third failed pass on (index 3) the manual
        /// input panel is opened. The loop also ends once NextCalPoint sets
        /// IsClickSaveValueCommand, and the flag is reset on both exits so the next wait starts
        /// cleared.
        /// </summary>
        public override void WaitForManualDataCollection()
        {
            int index = 0;
            do
            {
                this.PROTestProgramViewModel.ButtonEvent();
                if (this.PROTestProgramViewModel.CurrentMultimeterValue != null && !this.PROTestProgramViewModel.CurrentMultimeterValue.IsEmpty())
                {
                    UUTDisplayValue = this.PROTestProgramViewModel.CurrentMultimeterValue.Value;
                    break;
                }
                index++;
                if (index > 2)
                {
                    this.PROTestProgramViewModel.IsOpenDataInputPanel = true;
                }
            }
            while (!IsClickSaveValueCommand);
            IsClickSaveValueCommand = false;
        }

        /// <summary>
        /// When there is no calibration profile, UUTTestData is left as it is.
        /// </summary>
        public override void InitializeTestData()
        {
            LOOPSensorsTransmittersGaugeInfo uutInfo = UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            if (this.PROTestProgramViewModel.CalibrationProfile != null)
            {
                UUTTestData = new Process_LOOP_SensorsTransmitters_TestData(uutInfo, this.PROTestProgramViewModel.CalibrationProfile as LOOPSensorsTransmittersCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
        }

        /// <summary>
        /// Uses the calibration record's as-left data if present, else its as-found data. Blank
        /// data is built only when there is no record or the record has neither. In every case the
        /// current gauge info is then attached.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            LOOPSensorsTransmittersGaugeInfo uutInfo = UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Process_LOOP_SensorsTransmitters_TestData(uutInfo
                    , this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile
                    , GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                {
                    OtherItemTestData = CalRecord.AsLeftData;
                }
                else
                {
                    OtherItemTestData = CalRecord.AsFoundData;
                }
            }
            OtherItemTestData.UUTInfo = uutInfo;
        }

        /// <summary>
        /// dialogResult is set to true only when the dialog returns true. UUTInfo is replaced only
        /// if the edited unit can be turned back into a LOOPSensorsTransmittersGaugeInfo. The
        /// current unit's calibration profile data is copied onto the copy being edited.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            LOOPSensorsTransmittersGaugeInfo uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as LOOPSensorsTransmittersGaugeInfo;//通过副本来实现取消功能
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());
            var uut = (_tempUUTBaseInfo as LOOPSensorsTransmittersGaugeInfo).ConvertToUUT();
            if (this.UUTInfo.UUT != null)
            {
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            }
            EditUUTViewModel vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,//点击同批次按钮时不弹出
            };
            // ShowView returns a nullable bool; null or false is treated as a cancel and leaves
            // UUTInfo unchanged.
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.PROTestProgramViewModel.View, this.PROTestProgramViewModel.MyWindow);
            if (result != null && result.Value)
            {
                dialogResult = true;
                uutInfo = UUTBaseInfo.CreateInstance(uut) as LOOPSensorsTransmittersGaugeInfo;
                if (uutInfo != null)
                {
                    this.UUTInfo = uutInfo;
                }
            }
        }

        /// <summary>
        /// Parses the text typed in for the current stroke. If the text is not a number it returns
        /// without releasing the wait. On success it stores the number in the cell and the display,
        /// and sets IsClickSaveValueCommand so the waiting collect method goes on.
        /// </summary>
        public override void NextCalPoint()
        {
            if (this.PROTestProgramViewModel.IsConverselyCalibration)//反向采标时 按下确定按钮不进行数据保存
            {
                return;
            }

            double val = 0;
            LOOPSensorsTransmitters_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(spdata.AscUUTValueStr, out val))
                {
                    return;
                }
                spdata.AscUUTValue = val;
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTValueStr, out val))
                {
                    return;
                }
                spdata.DescUUTValue = val;
            }
            UUTDisplayValue = val;
            this.IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// Filling in default values is left to PaddingTestData, and only when the test data is of
        /// the loop type.
        /// </summary>
        public override void SetDefaultValue()
        {
            if (this.UUTTestData != null)
            {
                Process_LOOP_SensorsTransmitters_TestData ptd = this.UUTTestData as Process_LOOP_SensorsTransmitters_TestData;
                if (ptd != null)
                {
                    ptd.PaddingTestData();
                }
                    
            }
            
        }
        #endregion

        #region ConverselyCalibrationAutoCollectData
        /// <summary>
        /// 反向校准自动采标
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            // Here the user confirms each point through the input panel. The wait checks only
            // IsClickSaveValueCommand and has no time limit. Any exception is logged and not
            // rethrown, so AutoCalibration moves on to the next point.
            try
            {
                if (!PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo))
                {
                    return;
                }
                LOOPSensorsTransmittersCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as LOOPSensorsTransmittersCalibrationProfile;
                LOOPSensorsTransmitters_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_SensorsTransmitters_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
                LOOPSensorsTransmittersGaugeInfo uutInfo = UUTInfo as LOOPSensorsTransmittersGaugeInfo;
                this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;//手动录入数据的按钮不可见
                double setValue = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                if (profile.IsConverselyCalibration)
                {
                    this.PROTestProgramViewModel.ManualControlProcessValue = setValue;
                }
                else
                {
                    this.UUTDisplayValue = setValue;
                }

                bool isAsc = CurrentTestStroke == TestStroke.Asc;
                this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                spdata.IsAscCollecting = isAsc;
                spdata.IsDescCollecting = !isAsc;
                // The input panel opens at once, unlike the wait in AutoCollectData, which opens
                // it only after three passes without a reading.
                this.PROTestProgramViewModel.IsOpenDataInputPanel = true;
                //等待采集成功
                do
                {
                } while (!IsClickSaveValueCommand);
                IsClickSaveValueCommand = false;
                //数据采集成功后取得电器的测量值
                DispatcherInvoke(() =>
                {
                    // After confirmation the measured source output goes into the current stroke's
                    // value. If that reading is missing or empty, the cell is left as it was.
                    if (this.PROTestProgramViewModel.RealOutputSource != null && !this.PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (this.CurrentTestStroke == TestStroke.Asc)
                        {
                                    spdata.AscUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                        }
                        else
                        {
                                    spdata.DescUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                        }
                    }
                });
                // The panel is closed and the UI notified before the collecting flags are cleared.
                this.PROTestProgramViewModel.IsOpenDataInputPanel = false;

                this.RaisePropertyChanged("UUTTestData");//触发属性改变事件
                spdata.IsAscCollecting = spdata.IsDescCollecting = false;
                IsOnceCollectionFinished = false;

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        /// <summary>
        /// 得到标准设备采集的数据并设置
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity ReadDutElectricy()
        {
            // Waits CollectionTimes × 500 ms (for example 4 gives 2000 ms) while meter values
            // build up. It then returns the average of every value in MultimeterValueCollection,
            // in the unit of the first entry. This reads the profile from TestConfiguration, not
            // from the program view model.
            IsOnceCollectionFinished = false;
            IsCollecting = true;
            LOOPSensorsTransmittersCalibrationProfile profile = this.TestConfiguration.Profile as LOOPSensorsTransmittersCalibrationProfile;
            Thread.Sleep(profile.CollectionTimes * 500);//采集数据

            ObservableCollection<PhysicalQuantity> colletions = this.PROTestProgramViewModel.MultimeterValueCollection;
            // On an empty collection Average throws; the exception reaches _ReadDutElectricy,
            // which clears IsCollecting and logs it.
            PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(colletions.Select(t => t.Value).Average(),
                colletions.FirstOrDefault().Unit);
            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return pq;
        }

        /// <summary>
        /// The thread entry for ManualCollectData; it catches every exception, because an unhandled
        /// one on this thread would end the process.
        /// </summary>
        void _ReadDutElectricy()
        {
            try
            {
                var elec = ReadDutElectricy();
                DispatcherInvoke(() =>
                {
                });
            }
            catch (Exception ex)
            {
                IsCollecting = false;
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
