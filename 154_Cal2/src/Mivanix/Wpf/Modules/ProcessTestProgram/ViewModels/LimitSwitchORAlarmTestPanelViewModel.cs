/*
 * Runs one unit's limit-switch or alarm calibration. For each profile point, cycle and stroke
 * (ascending, then descending), AutoCalibration selects the point's row and calls
 * AutoSwitchCollectData. That method steps the check source across the point's switch interval
 * until the multimeter reading changes state and holds, then stores the source output as the set
 * value (ascending) or the reset value (descending). PointIndex, CycleIndex and CurrentTestStroke
 * are shared state read by AutoSwitchCollectData and NextCalPoint. When the operator declines to
 * adjust the interval, AutoSwitchCollectData increments PointIndex, and AutoCalibration treats
 * that as giving up the point.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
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
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.DataCenter.Views;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 压力液位温度流量 限位开关及超限报警ViewModel
    /// </summary>
    public class LimitSwitchORAlarmTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        object mcrdLock = new object();

        /// <summary>
        /// Builds the panel for one unit; all setup is done by the base constructor.
        /// </summary>
        public LimitSwitchORAlarmTestPanelViewModel(
              UUTBaseInfo uutInfo,
              TestProgramConfiguration testConfig,
              ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel) { }

        /// <summary>
        /// Process data row of the point under test; AutoCalibration sets it before each stroke to
        /// select that switch row.
        /// </summary>
        private LOOPLimitSwitchesAlarms_SetPointData _SelectedSwitchProcessData;
        public LOOPLimitSwitchesAlarms_SetPointData SelectedSwitchProcessData
        {
            get { return _SelectedSwitchProcessData; }
            set
            {
                SetPropertyValue(ref _SelectedSwitchProcessData, value, () => SelectedSwitchProcessData);
            }
        }

        /// <summary>
        /// True once the multimeter reading has changed from its value at stroke start and stayed
        /// changed; AutoSwitchCollectData sets it and NextCalPoint will not save without it.
        /// </summary>
        private bool _IsSwitchOccurred;
        public bool IsSwitchOccurred
        {
            get { return _IsSwitchOccurred; }
            set
            {
                SetPropertyValue(ref _IsSwitchOccurred, value, () => IsSwitchOccurred);
            }
        }

        /// <summary>
        /// The program view model calls this for each panel when calibration stops; any exception
        /// during the reset is swallowed, so the program's loop over the remaining panels still
        /// continues.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                // Aborting the calibration thread skips any cleanup that thread had not yet
                // reached, so the flags below are reset here instead.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != System.Threading.ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                CanStartAutoCalibration = false;
                IsCalibrating = IsShowDisplayValueCollentionPanel = false;
                IsCollecting = IsOnceCollectionFinished = false;
                if (UUTTestData != null)
                {
                    var processUUTTestData = UUTTestData as Process_LOOP_LimitSwitchesAlarms_TestData;
                    // Data of another type, or with no process rows, leaves the per-point
                    // collecting flags as they are.
                    if (processUUTTestData == null || processUUTTestData.SourceProcessData == null) return;
                    foreach (var processData in processUUTTestData.SourceProcessData)
                    {
                        if (processData.SetPointDataList == null) continue;
                        // Clears the ascending and descending collecting flags on every set point
                        // of every row, so no row stays marked as in progress.
                        processData.SetPointDataList.ToList().ForEach(t =>
                        {
                            t.IsAscCollecting = t.IsDescCollecting = false;
                        });
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 一键校准
        /// </summary>
        public override void AutoCalibration()
        {
            // Marks this panel busy, then disables one-click calibration on every panel until the
            // run ends; the lambda returns true so All visits each one.
            IsCalibrating = true;
            IsCalibrationFinished = false;
            //一键校准过程中临时禁用单个UUT一键校准功能
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false;
                return true;
            });
            // The profile is expected to be a limit-switch profile; its Points and Cycles drive
            // the loops below.
            var profile = PROTestProgramViewModel.CalibrationProfile as LOOPLimitSwitchesAlarmsCalibrationProfile;

            PROTestProgramViewModel.IsSwitchCalibration = true;

            // Points are tested only if the switch gear can be set; otherwise the run falls
            // straight through to the restore and calculation steps.
            if (PROTestProgramViewModel.SetSwitchGear())
            {
                for (int pointIndex = 0; pointIndex < profile.Points.Count; pointIndex++)
                {
                    PROTestProgramViewModel.ButtonEvent();
                    // AutoSwitchCollectData increments PointIndex when the operator cancels the
                    // interval adjustment; the checks after each stroke compare it with pointIndex
                    // to detect that.
                    this.PointIndex = pointIndex;

                    // Shows the operator the tip for this point through the dispatcher before any
                    // output starts.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(
                            string.Format(
                                LanguageHelper.Instance.GetString(
                                    "LANG_MODULE_TESTCENTER_PRONEW_SWITCHCALBRATIONTIPS"),
                                profile.Points[pointIndex]));
                    });

                    // Each cycle runs an ascending stroke, which finds the set value, then a
                    // descending stroke, which finds the reset value.
                    TestStroke[] strokes = new[] { TestStroke.Asc, TestStroke.Desc };

                    for (int cycleIndex = 0; cycleIndex < profile.Cycles; cycleIndex++)
                    {
                        PROTestProgramViewModel.CycleCount = profile.Cycles;
                        // CycleIndex is 1-based and the set point data is looked up with
                        // CycleIndex - 1; for example, the second cycle gives CycleIndex 2 and set
                        // point slot 1.
                        this.CycleIndex = PROTestProgramViewModel.CycleIndex = cycleIndex + 1;

                        foreach (var stroke in strokes)
                        {
                            this.CurrentTestStroke = stroke;
                            PROTestProgramViewModel.CurrentSetPoint = profile.Points[pointIndex];

                            // Rows in SourceProcessData match profile points by index.
                            SelectedSwitchProcessData = ((Process_LOOP_LimitSwitchesAlarms_TestData)UUTTestData).SourceProcessData[pointIndex];
                            //选中开关行
                            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                            //采集
                            AutoSwitchCollectData();

                            //Before control source output, get the environment data
                            DataAccess.GlobalDAO.GetEnvironmentRealInfo(profile);

                            PROTestProgramViewModel.ButtonEvent();
                            // A changed PointIndex means the operator declined the interval
                            // adjustment, so the remaining strokes and cycles for this point are
                            // skipped.
                            if (this.PointIndex != pointIndex)
                            {
                                break;
                            }
                        }
                        if (this.PointIndex != pointIndex)
                        {
                            break;
                        }
                    }
                    // For an abandoned point, every set point is flagged as collected in both
                    // directions even though no value was stored.
                    if (this.PointIndex != pointIndex)
                    {
                        foreach (var item in ((Process_LOOP_LimitSwitchesAlarms_TestData)UUTTestData).SourceProcessData[pointIndex].SetPointDataList)
                        {
                            item.IsAscCollected = item.IsDescCollected = true;
                        }
                    }


                }
            }

            // Reached whether or not any points were tested: switch mode is cleared, the status
            // returns to Calibrating and every panel gets one-click calibration back.
            PROTestProgramViewModel.IsSwitchCalibration = false;
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;

            IsShowDisplayValueCollentionPanel = false;
            IsCalibrating = false;
            IsCalibrationFinished = true;

            //一键校准过程中临时禁用单个UUT一键校准功能恢复
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var tempuuttest = t as ProcessUUTTestPanelViewModelBase;
                tempuuttest.CanStartAutoCalibration = true;
                return true;
            });
            //一键校准后送去评估
            UUTTestData.AssignmentData();
            // Assigns, then evaluates, whatever set and reset values were collected during the
            // run.
            UUTTestData.Calculate();

        }

        /// <summary>
        /// 初始化测试数据（开始）
        /// </summary>
        public override void InitializeTestData()
        {
            // Test data is rebuilt only when a profile is loaded; with no profile, UUTTestData
            // keeps its previous value.
            var tempinfo = this.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;

            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                UUTTestData = new Process_LOOP_LimitSwitchesAlarms_TestData(tempinfo, PROTestProgramViewModel.CalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);

            }
        }
        /// <summary>
        /// 初始化测试数据(结束)
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var tempinfo = this.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            // Starts fresh when there is no record or the record has neither as-left nor as-found
            // data (the && binds first); otherwise the record's data is reused, preferring as-left
            // over as-found.
            if (CalRecord == null || CalRecord.AsLeftData == null && CalRecord.AsFoundData == null)
            {
                //新建
                OtherItemTestData =
                    new Process_LOOP_LimitSwitchesAlarms_TestData(tempinfo,
                        PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile,
                        GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                //修改
                if (CalRecord.AsLeftData != null)
                {
                    //取己校准数据
                    OtherItemTestData = CalRecord.AsLeftData;
                }
                else
                {
                    //取原始数据
                    OtherItemTestData = CalRecord.AsFoundData;
                }
            }
            // The unit info is reattached in every branch, so reused record data refers to the
            // panel's current info.
            OtherItemTestData.UUTInfo = tempinfo;
        }

        /// <summary>
        /// Edits copies of the info, so cancelling leaves UUTInfo untouched; dialogResult is set to
        /// true only on confirmation and otherwise keeps the caller's value.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            //获得新的引用类型
            var tempinfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as LOOPLimitSwitchesAlarmsGaugeInfo;
            //获得新的临时引用类型
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tempinfo.BuildInfo());

            //编辑UUT时，同时修改校准项目列表中的Item，扩展对象以添加一个Item列表属性用于存放校准项目列表
            var uut = (_tempUUTBaseInfo as LOOPLimitSwitchesAlarmsGaugeInfo).ConvertToUUT();
            // Copies the existing unit's calibration profile data onto the edited unit, when there
            // is any.
            if (UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;

            //创建编辑UUT界面
            var eut = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true, IsShowEditBatchButton = false
            };
            var rdialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", eut,
                                                                PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);

            if (rdialogResult.HasValue && rdialogResult.Value)
            {
                dialogResult = true;
                // UUTInfo is replaced only when the edited unit converts back to limit-switch
                // gauge info; otherwise the old info stays while dialogResult is still true.
                tempinfo = UUTBaseInfo.CreateInstance(uut) as LOOPLimitSwitchesAlarmsGaugeInfo;
                if (tempinfo != null)
                    UUTInfo = tempinfo;
            }
        }

        /// <summary>
        /// 开关状态转换后，保存当前设定值或复位值
        /// </summary>
        public override void NextCalPoint()
        {
            // Saving is allowed only after a state change has been detected for the current
            // stroke.
            if (!IsSwitchOccurred)
                return;
            double setPoint = 0;
            // Picks the set point for the current point and cycle; CycleIndex is 1-based, hence
            // the - 1.
            var tempdata = (UUTTestData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
            // Ascending strokes save the typed set value and descending strokes the typed reset
            // value; text that does not parse as a number returns without saving or flagging the
            // save command.
            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(tempdata.SetValueStr, out setPoint))
                    return;
                tempdata.SetValue = setPoint;
            }
            else
            {
                if (!double.TryParse(tempdata.ResetValueStr, out setPoint))
                    return;
                tempdata.ResetValue = setPoint;
            }

            IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            // No default values are applied for this test type, whatever the data.
            if (UUTTestData != null)
            {
                var singleData = UUTTestData as Process_LOOP_LimitSwitchesAlarms_TestData;
                if (singleData != null)
                {
                    //不设置默认值
                }
            }
        }

        /// <summary>
        /// 对自动开关采集
        /// </summary>
        public void AutoSwitchCollectData()
        {
            // Relies on PointIndex, CycleIndex and CurrentTestStroke as AutoCalibration sets them,
            // so those must be assigned before this call.
            var tempSwitchPointData =
                            (UUTTestData as Process_LOOP_LimitSwitchesAlarms_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
            // Marks only the direction being collected, so only one of ascending or descending
            // shows as in progress.
            bool isAsc = (CurrentTestStroke == TestStroke.Asc);
            tempSwitchPointData.IsAscCollecting = isAsc;
            tempSwitchPointData.IsDescCollecting = !isAsc;

            //自动精细调结；输出开始直到输出关结束后，直接输出设定值。
            #region 自动精细调结
            var calibrationProfile = PROTestProgramViewModel.CalibrationProfile;
            // Each point carries its own search interval, step and wait time; they are copied to
            // locals so the adjustment dialog below can replace them.
            var Point = calibrationProfile.Points[PointIndex] as Pro_SwitchCalibrationPointInfo;
            double start = Point.SwitchIntervalLower;
            double end = Point.SwitchIntervalUpper;
            double resolution = Point.Resolution;

            double intervalTime = Point.IntervalTime;

            // The reading at stroke start is the reference state; a reading of 1 is treated as
            // switch on, anything else as off.
            var oldStatus = Convert.ToDouble((PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value);
            PROTestProgramViewModel.IsSwitchOn = (oldStatus == 1);

            IsSwitchOccurred = false;//开关没有状态转换

            // Each pass outputs one step, reads the switch and checks for overshoot; the loop ends
            // on a confirmed state change or when the operator cancels the adjustment.
            while (true)
            {
                PROTestProgramViewModel.ButtonEvent();
                //输出一次
                if (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    // Ascending steps up from the lower bound and descending steps down from the
                    // upper bound; a bound moves only when the source accepted the output, and
                    // with a virtual source nothing is output and neither bound moves. For
                    // example, lower 10, upper 12 and resolution 0.5 ascending output 10, 10.5, 11
                    // and so on.
                    if (isAsc)
                    {
                        if (PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo,
                            new CalibrationPointInfo(start, Point.Unit)))
                        {
                            start += resolution;
                            // IntervalTime is in seconds; a value of 1.5 gives a 1500 ms wait
                            // before reading the switch.
                            Thread.Sleep(Convert.ToInt32(intervalTime * 1000));
                        }
                    }
                    else
                    {
                        if (PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo,
                            new CalibrationPointInfo(end, Point.Unit)))
                        {
                            end -= resolution;
                            Thread.Sleep(Convert.ToInt32(intervalTime * 1000));
                        }
                    }
                }

                //获取读数
                var currentStatus = Convert.ToDouble((PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value);
                PROTestProgramViewModel.IsSwitchOn = (currentStatus == 1);

                IsSwitchOccurred = (currentStatus != oldStatus);//判断开关是否状态转换

                // A change must survive re-reads: i runs from 1 to 4, so up to four more readings
                // are taken. If any of them matches the old state, the change is discarded and
                // stepping continues; only when all four agree does i reach 5 and end the search.
                if (IsSwitchOccurred)
                {
                    int i = 1;
                    int max = 5;
                    do
                    {
                        currentStatus = Convert.ToDouble((PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value);
                        PROTestProgramViewModel.IsSwitchOn = (currentStatus == 1);
                        IsSwitchOccurred = (currentStatus != oldStatus);//判断开关是否状态转换
                        if (!IsSwitchOccurred)
                            break;
                        i++;
                    } while (i < max);

                    if (i == max)
                        break;
                }

                //判断是否需要修改step begin 
                if (start - end >= resolution)  //也可用来判断是否进行到最后一步
                {

                    // Reached when the step has moved at least one resolution past the far bound
                    // without a confirmed change. With lower 10, upper 12 and resolution 0.5
                    // ascending, start is 12.5 after 12 is output, and 12.5 - 12 = 0.5 opens the
                    // dialog.
                    System.Nullable<bool> result = null;
                    AdjustSwitchSectionViewModel vm = new AdjustSwitchSectionViewModel()
                    {
                        Resolution = resolution,
                        IntervalTime = intervalTime,
                        SwitchIntervalLower = Point.SwitchIntervalLower,
                        SwitchIntervalUpper = Point.SwitchIntervalUpper,
                        SetPoint = Point.SetPoint,
                        Unit = Point.Unit
                    };

                    // The dialog is shown through the dispatcher; result stays null unless the
                    // view returns a value, and null counts as cancel.
                    DispatcherInvoke(() =>
                    {
                        result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_ProNew_AdjustSwitchSectionView", vm, PROTestProgramViewModel.View);
                    });
                    if (result.HasValue && result.Value)
                    {
                        // Accepted values are written to the profile point as well as the locals,
                        // so the search restarts from the new bounds and later strokes and cycles
                        // use them too.
                        Point.SwitchIntervalLower = start = vm.SwitchIntervalLower;
                        Point.SwitchIntervalUpper = end = vm.SwitchIntervalUpper;
                        Point.Resolution = resolution = vm.Resolution;
                        Point.IntervalTime = intervalTime = vm.IntervalTime;
                    }
                    else
                    {
                        // Cancelling increments PointIndex, which AutoCalibration reads as giving
                        // up this point; no value is stored because IsSwitchOccurred is false at
                        // this point.
                        this.PointIndex += 1;
                        break;
                    }
                }

            }
            #endregion

            if (IsSwitchOccurred)
            {
                // With a real source, its current real output is stored as the set value
                // (ascending) or reset value (descending); with no source or a virtual one, the
                // value is collected manually instead.
                if (PROTestProgramViewModel.WorkingCheckSource != null && !PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    if (isAsc)
                    {
                        tempSwitchPointData.SetValue = PROTestProgramViewModel.RealOutputSource.Value;
                    }
                    else
                    {
                        tempSwitchPointData.ResetValue = PROTestProgramViewModel.RealOutputSource.Value;
                    }
                }
                else
                {
                    WaitForManualDataCollection();
                }
            }

            // Notifies the view of the updated data before the collecting flags are cleared.
            RaisePropertyChanged("UUTTestData");

            // Runs only when the loop exits normally; if the thread is aborted,
            // OnStoppingCalibration clears these flags instead.
            tempSwitchPointData.IsAscCollecting = tempSwitchPointData.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }
    }
}
