/*
 * Drives calibration of a flow volume totalizer as one panel in a process test program.
 * AutoCalibration walks every cycle and calibration point of the profile on the ascending stroke
 * only. For each point it sets the shared state that AutoCollectData reads: the parent program's
 * CurrentSetPoint, PointIndex, CycleIndex and CurrentTestStroke. AutoCollectData then drives the
 * source output and stores the unit's reading into that cycle's set-point data, and once every
 * point is done the test data is assigned and calculated. Other members build the test data from
 * the profile, stop a run, edit the unit info and average multimeter readings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.ViewModels;


namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 脉冲累积总量表
    /// </summary>
    public class CumulativeFlowTotalizerTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {


        /// <summary>
        /// 提示信息（基本误差）
        /// </summary>
        public string IndicationFluMsg
        {
            // Fixed prompt text for the fluctuation check, returned as two numbered lines joined
            // by CRLF.
            get
            {
                return "1.仪表不允许作间隔技术顺序的跳动。\r\n" +
                    "2.显示值的波动量一般不能大于其分辨力，而对于分辨力很高的仪表(b<0.1a%F·S)，波动量也不能大于两个分辨力。波动量以波动偏离波动中值的大小来衡量。";
            }
        }

        /// <summary>
        /// 提示信息（基本误差）
        /// </summary>
        public string IndicationShiftMsg
        {
            // Fixed single-line prompt text for the drift check.
            get
            {
                return "1.在1h内示值漂移不能大于允许基本误差的1/4。";
            }
        }

        /// <summary>
        /// Fixed single-line prompt text for the continuous-operation check.
        /// </summary>
        public string KeepWorkingMsgItem
        {
            get
            {
                return "1. 仪表在24h连续工作后，其基本误差仍符合要求。";
            }
        }

        /// <summary>
        /// All three arguments are handed to the base panel, which holds UUTInfo, the test
        /// configuration and the parent program view-model used throughout this class.
        /// </summary>
        public CumulativeFlowTotalizerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            if (this.UUTInfo is FLOWVolumeTotalizersGaugeInfo)
            {
                FLOWVolumeTotalizersGaugeInfo _t = this.UUTInfo as FLOWVolumeTotalizersGaugeInfo;

            }
        }

        /// <summary>
        /// 停止校准
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // Any exception raised while stopping is caught and ignored, so stopping never throws
            // to the caller.
            try
            {
                // The auto-calibration thread is aborted only when it exists and has not already
                // reached the Stopped state.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                this.CanStartAutoCalibration = false;
                // The chained assignment sets all four UI state flags to false in one statement.
                this.IsCalibrating = this.IsShowDisplayValueCollentionPanel = this.IsCollecting = this.IsOnceCollectionFinished = false;
                if (this.UUTTestData != null)
                {
                    var temp = this.UUTTestData as Process_FLOW_VolumeTotalizers_TestData;
                    if (temp != null && temp.SourceProcessData != null)
                    {
                        // Each point's set-point data has its collecting flags cleared, so no
                        // point is still marked as collecting once the run stops; points without a
                        // list are skipped.
                        foreach (var item in temp.SourceProcessData)
                        {
                            if (item.SetPointDataList == null) continue;
                            item.SetPointDataList.ToList().ForEach(t =>
                            {
                                t.IsAscCollecting = t.IsDescCollecting = false;
                            });
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 手动采集数据
        /// </summary>
        public override void ManualCollectData()
        {
            // If a collection is already running, a second one is not started.
            if (this.IsCollecting) return;
            // The read runs on its own thread because ReadDutElectricy sleeps while readings
            // accumulate, and the caller should not block for that time.
            ThreadStart work = new ThreadStart(() =>
            {
                try
                {
                    var assigmentValue = ReadDutElectricy();
                }
                catch (Exception e)
                {
                    // IsCollecting is reset on failure so a later manual collection is not blocked
                    // by the guard above.
                    this.IsCollecting = false;
                    Cal2Logger.Instance.Exception(e);
                }
            });
            Thread t = new Thread(work);
            // Being a background thread, it does not keep the process alive when the application
            // exits.
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// 自动校准
        /// </summary>
        public override void AutoCalibration()
        {
            this.IsCalibrating = true;
            this.IsCalibrationFinished = false;
            // All is used only to visit every panel, and the lambda always returns true; start is
            // disabled on every panel of the program while this run is in progress.
            this.PROTestProgramViewModel.UUTTestPanels.All(t => { (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false; return true; });
            var calProfile = this.PROTestProgramViewModel.CalibrationProfile as FLOWVolumeTotalizersCalibrationProfile;
            this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;
            // CycleIndex is 1-based; AutoCollectData later reads set-point data with CycleIndex -
            // 1.
            for (int i = 0; i < calProfile.Cycles; i++)
            {
                this.PROTestProgramViewModel.ButtonEvent();
                this.PROTestProgramViewModel.CycleIndex = this.CycleIndex = i + 1;
                this.PointIndex = -1;
                // Only the ascending stroke is iterated here.
                foreach (TestStroke item in new TestStroke[] { TestStroke.Asc})
                {
                    this.CurrentTestStroke = item;
                    int d = 0;
                    // j starts at -1 and is incremented before use, so the ascending pass visits
                    // points 0 to Count-1. For example, with 3 points d takes the values 1, 2 and
                    // 3, and j takes 0, 1 and 2.
                    int j = -1;
                    if (item == TestStroke.Desc)
                    {
                        j = calProfile.Points.Count;
                    }
                    // d is pre-incremented inside the condition, so the loop body runs exactly
                    // Points.Count times.
                    while ((d = d + 1) <= calProfile.Points.Count)
                    {
                        if (item == TestStroke.Asc)
                        {
                            j++;
                        }
                        else
                        {
                            j--;
                        }

                        // The set point, the selected source data and PointIndex must be set
                        // before AutoCollectData, which reads all of them.
                        this.PROTestProgramViewModel.CurrentSetPoint = calProfile.Points[j];
                        this.SelectedSourceProcessData = (this.UUTTestData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData[j];
                        this.PointIndex = j;
                        AutoCollectData();
                        // Environment readings are fetched after each point has been collected.
                        GlobalDAO.GetEnvironmentRealInfo(calProfile);
                        this.PROTestProgramViewModel.ButtonEvent();
                    }
                }

            }

            // Assignment runs before Calculate, and only after every cycle and point is done.
            this.UUTTestData.AssignmentData();
            this.UUTTestData.Calculate();
            // After data collection the program status goes back from CollectingData to
            // Calibrating.
            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            this.IsShowDisplayValueCollentionPanel = false;
            this.IsCalibrating = false;
            this.IsCalibrationFinished = true;
            // Start is re-enabled on every panel once the run has finished.
            this.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ProcessUUTTestPanelViewModelBase tt = t as ProcessUUTTestPanelViewModelBase;
                tt.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// 自动采集数据
        /// </summary>
        public override void AutoCollectData()
        {
            // When the multimeter gear cannot be set, the method returns without touching the
            // source or any test data.
            if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo)) return;
            var calProfile = this.PROTestProgramViewModel.CalibrationProfile as FLOWVolumeTotalizersCalibrationProfile;
            // Picks the current point's data for the current cycle, converting the 1-based
            // CycleIndex to a 0-based index.
            var testData = (this.UUTTestData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);

            bool isAscending = this.CurrentTestStroke == TestStroke.Asc;
            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            // On the ascending stroke the target is the set point itself; on any other stroke it
            // is the value already recorded on the ascending pass.
            double realCalValue = isAscending
                ? this.PROTestProgramViewModel.CurrentSetPoint.SetPoint
                : testData.AscUUTValue;

            // In conversely mode the source is driven to realCalValue in the set point's unit, the
            // data input button is shown, and the manual process value is prefilled.
            if (calProfile.IsConverselyCalibration)
            {
                this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, new CalibrationPointInfo(realCalValue, this.PROTestProgramViewModel.CurrentSetPoint.Unit));
                this.PROTestProgramViewModel.ManualControlProcessValue = realCalValue;
            }
            else
            {

                // Otherwise the source follows the set point, and the display value and unit are
                // prefilled from the set point and the unit's selected output item.
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                this.UUTDisplayValue =realCalValue;
                this.UUTDisplayUnit = (this.UUTInfo as FLOWVolumeTotalizersGaugeInfo).OutputSeletedItem.Name;
            }
            // Exactly one of the two collecting flags is true, matching the current stroke.
            testData.IsAscCollecting = isAscending;
            testData.IsDescCollecting = !isAscending;
            // The value is stored only after WaitForManualDataCollection returns.
            this.WaitForManualDataCollection();
            this.DispatcherInvoke(new Action(() =>
            {
                // The value is written on the dispatcher and only when AscUUTValue is still NaN,
                // so a value already saved through NextCalPoint is kept. Otherwise the manual
                // process value is used in conversely mode and the display value in normal mode.
                if (double.IsNaN(testData.AscUUTValue))
                    testData.AscUUTValue = calProfile.IsConverselyCalibration ? this.PROTestProgramViewModel.ManualControlProcessValue : this.UUTDisplayValue;
            }));
            this.RaisePropertyChanged("UUTTestData");
            // Both collecting flags are cleared after the value is stored, ending this point's
            // collection state.
            testData.IsAscCollecting = testData.IsDescCollecting = false;
            this.IsOnceCollectionFinished = false;
        }


        /// <summary>
        /// Collects one point with the data input panel open and always drives the source to the
        /// current set point. The stored value comes from the program's RealOutputSource rather
        /// than from the display value.
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            try
            {
                if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo)) return;
                var calProfile = this.PROTestProgramViewModel.CalibrationProfile as FLOWVolumeTotalizersCalibrationProfile;
                var testData = (this.UUTTestData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
                var uutPressureInfo = this.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
                double realCalValue = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                // Prefills whichever field the operator edits in the active mode.
                if (calProfile.IsConverselyCalibration)
                    this.PROTestProgramViewModel.ManualControlProcessValue = realCalValue;
                else
                    this.UUTDisplayValue = realCalValue;
                bool isAscending = this.CurrentTestStroke == TestStroke.Asc;
                this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                testData.IsAscCollecting = isAscending;
                testData.IsDescCollecting = !isAscending;
                // The data input panel stays open only while waiting, and it is closed again after
                // the value is read.
                this.PROTestProgramViewModel.IsOpenDataInputPanel = true;
                this.WaitForManualDataCollection();
                this.DispatcherInvoke(new Action(() =>
                {
                    // On the ascending stroke, AscUUTValue is overwritten whenever
                    // RealOutputSource is present and not empty; otherwise the stored value is
                    // left unchanged.
                    if (this.PROTestProgramViewModel.RealOutputSource != null && !this.PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (this.CurrentTestStroke == TestStroke.Asc)
                            testData.AscUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                    }
                }));
                this.PROTestProgramViewModel.IsOpenDataInputPanel = false;
                this.RaisePropertyChanged("UUTTestData");
                testData.IsAscCollecting = testData.IsDescCollecting = false;
                this.IsOnceCollectionFinished = false;
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown to the caller.
                Cal2Logger.Instance.Exception(e);
            }
        }
        
        /// <summary>
        ///  采集电力信号
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity ReadDutElectricy()
        {
            // The flags are set before the wait, so the UI shows collection in progress for the
            // whole sleep.
            this.IsOnceCollectionFinished = false;
            this.IsCollecting = true;
            var calProfile = this.TestConfiguration.Profile as FLOWVolumeTotalizersCalibrationProfile;
            // The wait is CollectionTimes × 500 ms; for example, 4 gives a 2000 ms pause.
            Thread.Sleep(calProfile.CollectionTimes * 500);
            var masterData = this.PROTestProgramViewModel.MultimeterValueCollection;
            // The result is the mean of all collected multimeter values, in the unit of the first
            // reading; for example, readings 10.0 and 10.2 give 10.1. The profile is taken from
            // TestConfiguration here, not from the program view-model.
            var val = PhysicalQuantity.CreateRightInstance(masterData.Select(t => t.Value).Average(), masterData.FirstOrDefault().Unit);
            this.IsCollecting = false;
            this.IsOnceCollectionFinished = true;
            return val;
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void InitializeTestData()
        {
            var uut = (this.UUTInfo as FLOWVolumeTotalizersGaugeInfo);
            // UUTTestData is rebuilt only when a calibration profile exists; otherwise it is left
            // as it was.
            if (this.PROTestProgramViewModel.CalibrationProfile != null)
            {
                var temp = this.PROTestProgramViewModel.CalibrationProfile as FLOWVolumeTotalizersCalibrationProfile;
                if (temp != null)
                {
                    // A profile with no points gets SetPointNumber points, all at the unit's
                    // TotalFlow in Hz. For example, SetPointNumber 3 with TotalFlow 1000 gives
                    // three 1000 Hz points.
                    if (temp.Points == null || temp.Points.Count == 0)
                    {
                        temp.Points = new ObservableCollection<CalibrationPointInfo>();
                        for (int i = 0; i < temp.SetPointNumber; i++)
                        {
                            temp.Points.Add(new CalibrationPointInfo() { SetPoint = uut.TotalFlow,Unit= "Hz" });
                        }
                    }
                }
                // The accuracy passed in comes from the global pressure transmitter parameter.
                this.UUTTestData
                    = new Process_FLOW_VolumeTotalizers_TestData(
                    uut,
                    this.PROTestProgramViewModel.CalibrationProfile as FLOWVolumeTotalizersCalibrationProfile,
                    Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy
                    );
            }
        }

        /// <summary>
        /// 初始化其它项目的测试数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var uut = (this.UUTInfo as FLOWVolumeTotalizersGaugeInfo);
            // Fresh test data is created when there is no record, or when the record has neither
            // as-left nor as-found data.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new Process_FLOW_VolumeTotalizers_TestData(
                    uut,
                    this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile,
                    Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy
                    );
            }
            else
            {
                // As-left data is preferred over as-found data when both exist.
                if (this.CalRecord.AsLeftData != null)
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                else
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
            }
            // The current unit info is assigned in every branch, so loaded record data points at
            // this panel's unit.
            this.OtherItemTestData.UUTInfo = uut;
        }

        /// <summary>
        /// 编辑被校设备信息
        /// </summary>
        /// <param name="dialogResult">是否保存编辑的值</param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The unit info is reloaded from its built info twice and converted to a UUT, and the
            // dialog edits that UUT.
            var tempTest = Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as FLOWVolumeTotalizersGaugeInfo;
            this._tempUUTBaseInfo = FLOWVolumeTotalizersGaugeInfo.LoadUUTInfo(tempTest.BuildInfo());
            var uut = (this._tempUUTBaseInfo as FLOWVolumeTotalizersGaugeInfo).ConvertToUUT();
            if (this.UUTInfo.UUT != null)
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData; //这里的赋值是因为：过程参数修改时，新增或删除点需要更新这个属性
            EditUUTViewModel vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };
            // The dialog is parented to the program's view and window.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer,
               "EditUUTView", vm, this.PROTestProgramViewModel.View, this.PROTestProgramViewModel.MyWindow);
            // Only an explicit true result saves; null or false leaves UUTInfo and dialogResult as
            // they were.
            if (result != null && result.Value == true)
            {
                dialogResult = true;
                // When CreateInstance does not yield this gauge type, UUTInfo is kept, but
                // dialogResult is still true.
                FLOWVolumeTotalizersGaugeInfo pt = FLOWVolumeTotalizersGaugeInfo.CreateInstance(uut) as FLOWVolumeTotalizersGaugeInfo;
                if (pt != null)
                    this.UUTInfo = pt;
            }
        }


        /// <summary>
        /// 下个校准点
        /// </summary>
        public override void NextCalPoint()
        {
            // Does nothing in conversely calibration mode.
            if (this.PROTestProgramViewModel.IsConverselyCalibration) return;
            double d = 0;
            var tempData = (this.UUTTestData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
            if (this.CurrentTestStroke == TestStroke.Asc)
            {
                // Text that cannot be parsed as a double makes the method return with no changes.
                if (!double.TryParse(tempData.AscUUTValueStr, out d)) return;
                tempData.AscUUTValue = d;
            }
            // On the ascending stroke this is the parsed value; on any other stroke nothing is
            // parsed and d stays 0.
            this.UUTDisplayValue = d;
            // Marks that a value was saved for the current point.
            this.IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 设置默认设备误差
        /// </summary>
        public override void SetDefaultValue()
        {
           
            if (this.UUTTestData != null)
            {
                var pUutTestData = this.UUTTestData as Process_FLOW_VolumeTotalizers_TestData;
                if (pUutTestData != null)
                {
                }
            }
        }
     }
}
