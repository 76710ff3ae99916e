/*
 * Runs the switch-point calibration of a temperature switch for one unit under test.
 * AutoCalibration walks the profile's switch points, then each cycle, then an ascending and a
 * descending stroke. For each stroke, AutoSwitchCollectData steps the check source through the
 * point's interval and polls the multimeter until the switch state changes and holds, then stores
 * the source reading as the set or reset value. PointIndex, CycleIndex and CurrentTestStroke are
 * shared between these methods and select the single-cycle record being filled.
 * AutoSwitchCollectData may advance PointIndex to skip a point, and AutoCalibration watches for
 * that. UUTTestData must already be a Pro_TemperatureSwitch_TestData, as built by
 * InitializeTestData, before calibration starts.
 */
using System;
using System.Linq;
using System.Threading;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 温度新校准-开关校准
    /// </summary>
    public class TemperatureSwitchTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        /// <summary>
        /// Points at the switch point record of the point being tested; AutoCalibration reassigns
        /// it before every stroke.
        /// </summary>
        private ProSwitch_SetPointData_Base _SelectedSwitchProcessData;
        /// <summary>
        /// 当前温度开关过程点数据
        /// </summary>
        public ProSwitch_SetPointData_Base SelectedSwitchProcessData
        {
            get { return _SelectedSwitchProcessData; }
            set { SetPropertyValue(ref  _SelectedSwitchProcessData, value, () => SelectedSwitchProcessData); }
        }




        /// <summary>
        /// 是否发生切换
        /// </summary>
        public bool IsSwitchOccurred
        {
            // Written only by AutoSwitchCollectData while it polls the multimeter; NextCalPoint
            // accepts a typed value only while this is true.
            get { return _IsSwitchOccurred; }
            set { SetPropertyValue(ref _IsSwitchOccurred, value, () => IsSwitchOccurred); }
        }
        private bool _IsSwitchOccurred;

        /// <summary>
        /// Adds no state of its own; everything is taken from the base panel.
        /// </summary>
        public TemperatureSwitchTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
        }

        /// <summary>
        /// Blocks its caller for the whole run: message boxes go through DispatcherInvoke and every
        /// stroke sleeps between source steps. Cleanup, re-enabling and the final calculation run
        /// even when SetSwitchGear fails and no point is tested.
        /// </summary>
        public override void AutoCalibration()
        {
            IsCalibrating = true;
            IsCalibrationFinished = false;
            // All is used only to visit every panel (the lambda always returns true), so auto
            // calibration is disabled on all panels while this one runs.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var vm = t as ProcessUUTTestPanelViewModelBase;
                vm.CanStartAutoCalibration = false;
                return true;
            });
            // The loop bounds come from this profile: SwitchPoints gives the point count and
            // SwitchCycle the cycles per point.
            var profile = PROTestProgramViewModel.CalibrationProfile as Pro_TemperatureSwitchCalibrationProfile;
            IsShowDisplayValueCollentionPanel = true;//是否显示读取值面板
            PROTestProgramViewModel.IsSwitchCalibration = true;
            if (PROTestProgramViewModel.SetSwitchGear())
            {
                for (int pointIndex = 0; pointIndex < profile.SwitchPoints.Count; pointIndex++)
                {
                    // ButtonEvent is where a paused run waits, so a pause takes effect before each
                    // point and after each stroke.
                    PROTestProgramViewModel.ButtonEvent();
                    // PointIndex is set to the loop index here; if AutoSwitchCollectData skips the
                    // point, it increments PointIndex, and the checks below then break out of the
                    // cycle and stroke loops.
                    PointIndex = pointIndex;
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCALBRATIONTIPS"), profile.SwitchPoints[pointIndex].ToString()));
                    });
                    // Each cycle runs the ascending stroke first, then the descending one.
                    var strokeTemp = new[] { TestStroke.Asc, TestStroke.Desc };
                    for (int i = 0; i < profile.SwitchCycle; i++)
                    {
                        PROTestProgramViewModel.CycleCount = profile.SwitchCycle;
                        // CycleIndex is 1-based; for SwitchCycle = 3 it takes 1, 2, 3, and the
                        // collectors read slot CycleIndex - 1 (0, 1, 2) of the point's data.
                        PROTestProgramViewModel.CycleIndex = CycleIndex = i + 1;
                        foreach (var stroke in strokeTemp)
                        {
                            CurrentTestStroke = stroke;
                            PROTestProgramViewModel.CurrentSetPoint = profile.SwitchPoints[pointIndex];
                            SelectedSwitchProcessData = (UUTTestData as Pro_TemperatureSwitch_TestData).SwitchProcessData[pointIndex];
                            (UUTTestData as Pro_TemperatureSwitch_TestData).SwitchProcessData[pointIndex].UUTRefValue = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

                            (UUTTestData as Pro_TemperatureSwitch_TestData).SwitchProcessData[pointIndex].UUTRefElectricValue =
                                 (UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(PROTestProgramViewModel.CurrentSetPoint.SetPoint);

                            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

                            // Returns only when a switch was confirmed or the point was skipped
                            // from the interval dialog.
                            AutoSwitchCollectData();
                            GlobalDAO.GetEnvironmentRealInfo(profile);
                            PROTestProgramViewModel.ButtonEvent();//如果暂停则会暂停到此处
                            if (PointIndex != pointIndex) break;
                        }
                        if (PointIndex != pointIndex) break;
                    }

                    // A skipped point gets every cycle record marked as collected in both
                    // directions.
                    if (PointIndex != pointIndex)
                    {
                        foreach (var data in (UUTTestData as Pro_TemperatureSwitch_TestData).SwitchProcessData[pointIndex].SetPointDataList)
                        {
                            data.IsAscCollected = data.IsDescCollected = true;
                        }
                    } 
                }
            }
            // Restores the program and panel state whether the run finished or points were
            // skipped.
            PROTestProgramViewModel.IsSwitchCalibration = false;
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsShowDisplayValueCollentionPanel = false;//是否显示读取值面板
            IsCalibrating = false;
            IsCalibrationFinished = true;
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var vm = t as ProcessUUTTestPanelViewModelBase;
                vm.CanStartAutoCalibration = true;
                return true;
            });

            // The collected points are assigned into the test data first, then Calculate runs over
            // them.
            UUTTestData.AssignmentData();
            UUTTestData.Calculate();
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void InitializeTestData()
        {
            // Does nothing if there is no calibration profile. Only calibration items whose
            // ServiceCondition matches the gauge's are handed to the test data.
            var pGaugeInfo = UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                // The accuracy passed in is taken from the global pressure transmitter setting.
                UUTTestData = new Pro_TemperatureSwitch_TestData(pGaugeInfo, PROTestProgramViewModel.CalibrationProfile as Pro_TemperatureSwitchCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                    UUTTestData.InitialCalibrationItems(
                        new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(
                            PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                                t =>
                                t.ServiceCondition ==
                                pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// 其它项初始化测试数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            // If a calibration record exists, its as-left data is preferred over its as-found
            // data. New test data is built only when there is no record or both are null.
            var pGaugeInfo = UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            //创建新的数据
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Pro_TemperatureSwitch_TestData(pGaugeInfo,
                                                                       PROTestProgramViewModel.CalibrationProfile as
                                                                       ProcessCalibrationProfile,
                                                                       GlobalParam.Instance.PressureTransmitter.
                                                                           Accuracy);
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
            // Loaded records also get the current gauge info, so later calculations use the live
            // UUT settings.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                OtherItemTestData.InitialCalibrationItems(
                    new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(
                        PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                            t =>
                            t.ServiceCondition ==
                            pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑UUTInfo
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The dialog edits tempUUT, which is built from _tempUUTBaseInfo. UUTInfo is replaced
            // only if the dialog returns true and CreateInstance yields a
            // Pro_TemperatureSwitchGaugeInfo.
            var pGaugeInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_TemperatureSwitchGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(pGaugeInfo.BuildInfo());
            var tempUUT = (_tempUUTBaseInfo as Pro_TemperatureSwitchGaugeInfo).ConvertToUUT();
            if (UUTInfo.UUT != null)
            {
                // Carries the current calibration profile data over to the UUT being edited.
                tempUUT.CalProfileData = UUTInfo.UUT.CalProfileData;
            }
            var outParam = new EditUUTViewModel(tempUUT, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,//测试程序界面调用,
                IsShowEditBatchButton = false
            };
            // ShowView returns a nullable bool; null or false leaves dialogResult and UUTInfo
            // unchanged.
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", outParam, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            if (result != null && result.Value)
            {
                dialogResult = true;
                pGaugeInfo = UUTBaseInfo.CreateInstance(tempUUT) as Pro_TemperatureSwitchGaugeInfo;
                if (pGaugeInfo != null)
                {
                    UUTInfo = pGaugeInfo;
                    // Refreshes the input electric unit to match the newly assigned gauge info.
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        public override void NextCalPoint()
        {
            // A manual value is saved only after a switch has been detected. Text that cannot be
            // parsed leaves the value unchanged and the save flag unset. The ascending stroke
            // stores the set value, the descending stroke the reset value.
            if (!IsSwitchOccurred)
                return;
            double value = 0;
            // Same addressing as AutoSwitchCollectData: the current point's record for slot
            // CycleIndex - 1, so cycle 1 maps to slot 0.
            var data = (UUTTestData as Pro_TemperatureSwitch_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_TemperatureSwitch_SingleCyclePointData;
            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(data.SetValueStr, out value))
                    return;
                data.SetValue = value;
            }
            else
            {
                if (!double.TryParse(data.ResetValueStr, out value))
                    return;
                data.ResetValue = value;
            }
            // Reached only after a successful parse and store.
            IsClickSaveValueCommand = true;
        }


        /// <summary>
        /// Stops a running calibration and clears every collecting flag. Any exception is caught
        /// and discarded, so stopping never throws to the caller.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                // The thread is aborted only if it exists and has not already stopped.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                CanStartAutoCalibration = false;
                IsCollecting = IsCalibrating = false;
                IsOnceCollectionFinished = false;
                var switchItems = UUTTestData as Pro_TemperatureSwitch_TestData;
                if (switchItems != null && switchItems.SwitchProcessData != null)
                {
                    foreach (var data in switchItems.SwitchProcessData)
                    {
                        // Records without a cycle list are skipped; the others have both
                        // collecting markers cleared.
                        if (data.SetPointDataList == null) continue;
                        (data.SetPointDataList).ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                    }
                }


            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Ignored while a reading is in progress. The reading runs on a background thread so the
        /// collection wait stays off the caller's thread. The averaged value is not kept here.
        /// </summary>
        public override void ManualCollectData()
        {
            if (IsCollecting == true) return;
            var thread = new Thread(() =>
            {
                try
                {
                    var val = ReadDutElectricy();
                }
                catch (Exception ex)
                {
                    // A failed reading resets IsCollecting so a later manual collection can start;
                    // the exception is logged.
                    IsCollecting = false;
                    Cal2Logger.Instance.Exception(ex);
                }
            });
            // A background thread does not keep the process alive on exit.
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// 初始设定值
        /// </summary>
        public override void SetDefaultValue()
        {
            //清空测试数据
            if (UUTTestData != null)
            {
                // Padding applies only when the test data is switch test data; other types are
                // left untouched.
                var data = UUTTestData as Pro_TemperatureSwitch_TestData;
                if (data != null)
                {
                    data.PaddingTestData();
                }
            }
        }

        /// <summary>
        /// Waits CollectionTimes × 500 ms (for example, 4 gives 2000 ms), then averages the values
        /// currently in MultimeterValueCollection. The unit is taken from the first entry. On an
        /// empty collection Average throws, and ManualCollectData catches and logs that.
        /// </summary>
        public PhysicalQuantity ReadDutElectricy()
        {
            IsOnceCollectionFinished = false;
            IsCollecting = true;
            var profile = TestConfiguration.Profile as Pro_TemperatureSwitchCalibrationProfile;
            Thread.Sleep(profile.CollectionTimes * 500);
            var list = PROTestProgramViewModel.MultimeterValueCollection;

            var result = PhysicalQuantity.CreateRightInstance(list.Select(t => t.Value).Average(),
                                                             list.FirstOrDefault().Unit);
            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return result;
        }

        /// <summary>
        /// Ramps the source toward the switch point and detects the switch through the multimeter
        /// reading, where 1 means on. Exits when a change is confirmed, or when the user cancels
        /// the interval dialog; that cancel skips the point by incrementing PointIndex.
        /// </summary>
        public void AutoSwitchCollectData()
        {
            var data = (UUTTestData as Pro_TemperatureSwitch_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_TemperatureSwitch_SingleCyclePointData;

            bool IsAsc;
            if (CurrentTestStroke == TestStroke.Asc)
            {
                IsAsc = true;
            }
            else
            {
                IsAsc = false;
            }
            // Exactly one of the two collecting flags is set, matching the stroke.
            data.IsAscCollecting = IsAsc;
            data.IsDescCollecting = !IsAsc;


            var profile = (PROTestProgramViewModel.CalibrationProfile as Pro_TemperatureSwitchCalibrationProfile);

            var currentPoint = profile.SwitchPoints[PointIndex] as ProNew_SwitchCalibrationPointInfo;

            
            // The ascending stroke starts at the lower bound and raises it by resolution each
            // step. The descending stroke starts at the upper bound and lowers it. Interval is the
            // wait between steps, in seconds.
            var lower =  currentPoint.SwitchIntervalLower;//下限

            var upper = currentPoint.SwitchIntervalUpper;//上限

            var resolution = currentPoint.Resolution;//间隔

            var interval = currentPoint.IntervalTime;//时间

            // The baseline state is read before any step; later readings count as a switch only
            // when they differ from it.
            var switchState = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;
            PROTestProgramViewModel.IsSwitchOn = switchState == 1;//是否切换
            IsSwitchOccurred = false;
            while (true)
            {
                // Gives a pause a chance to take effect on every polling pass.
                PROTestProgramViewModel.ButtonEvent();
                //控制源切换输出值
                if (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    if (IsAsc)
                    {
                        // The bound moves only when AutoControlSourceOutput reports success;
                        // otherwise the same value is sent again on the next pass.
                        if (PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(lower, currentPoint.Unit)))
                        {
                            lower += resolution;
                            // Seconds converted to milliseconds, e.g. 1.5 gives 1500.
                            Thread.Sleep(Convert.ToInt32(interval * 1000));
                        }
                    }
                    else
                    {
                        if (PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(upper, currentPoint.Unit)))
                        {
                            upper -= resolution;
                            Thread.Sleep(Convert.ToInt32(interval * 1000));
                        }
                    }
                }
                var newSwitchState = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;
                PROTestProgramViewModel.IsSwitchOn = newSwitchState == 1;
                IsSwitchOccurred = newSwitchState != switchState;
                if(IsSwitchOccurred)
                {
                    // Debounce: count starts at 1 and rises with each re-read that still differs
                    // from the baseline. Reaching 5 means four extra confirming reads, and the
                    // ramp ends with IsSwitchOccurred true. A re-read equal to the baseline clears
                    // IsSwitchOccurred and the ramp continues.
                    int count = 1;
                    var max_Count = 5;
                    do
                    {
                        newSwitchState = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;
                        PROTestProgramViewModel.IsSwitchOn = newSwitchState == 1;
                        IsSwitchOccurred = newSwitchState != switchState;
                        if (!IsSwitchOccurred)
                            break;
                        count++;
                    } while (count < max_Count);
                    if (count == max_Count)
                        break;
                }
                //如果第一次不切换
                if (lower - upper >= resolution)
                {
                    bool? result =null;
                    var vm = new AdjustSwitchSectionViewModel
                    {
                        Resolution = resolution,
                        IntervalTime = interval,
                        SwitchIntervalLower = currentPoint.SwitchIntervalLower,
                        SwitchIntervalUpper = currentPoint.SwitchIntervalUpper,
                        SetPoint = currentPoint.SetPoint,
                        Unit = currentPoint.Unit
                    };
                    // The dialog runs through DispatcherInvoke, and its result is captured in the
                    // outer result variable.
                    DispatcherInvoke(() =>
                    {
                        result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_ProNew_AdjustSwitchSectionView", vm, PROTestProgramViewModel.View);
                    });
                    if (result.HasValue && result.Value)
                    {
                        // Accepted values are written into the profile point as well, and the ramp
                        // restarts from the new bounds.
                        lower = currentPoint.SwitchIntervalLower = vm.SwitchIntervalLower;

                        upper = currentPoint.SwitchIntervalUpper  = vm.SwitchIntervalUpper;

                        resolution = currentPoint.Resolution = vm.Resolution;

                        interval = currentPoint.IntervalTime = vm.IntervalTime;
                    }
                    else//如果没有输入值，就直接跳过了
                    {
                        // With IsSwitchOccurred false here, nothing is stored, and AutoCalibration
                        // sees the changed PointIndex.
                        PointIndex += 1;
                        break;
                    }
                }
            }
            if (IsSwitchOccurred)
            {
                //发生了切换
                if (PROTestProgramViewModel.WorkingCheckSource != null && !PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    if (IsAsc)
                    {
                        // The source's actual output and its cold-junction value at the moment of
                        // switching become the set value on the ascending stroke and the reset
                        // value on the descending one.
                        data.SetValue = PROTestProgramViewModel.RealOutputSource.Value;
                        data.AscCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                    }
                    else
                    {
                        data.ResetValue = PROTestProgramViewModel.RealOutputSource.Value;
                        data.DescCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                    }
                }
                else
                {
                    WaitForManualDataCollection();
                }
            }
            // Runs after a skip as well: the UI is notified and both collecting flags are cleared.
            RaisePropertyChanged("UUTTestData");
            data.IsAscCollecting = data.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }
    }
}
