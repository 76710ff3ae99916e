/*
 * Records the readings of a measuring recorder under test. Each reading belongs to one set point,
 * channel, cycle and stroke, and there is also a separate search for switch points.
 * AutoCollectData and AutoCollectRecordData run the same sequence, the first for indicator values
 * and the second for recorded values. Each sets the multimeter gear, works out and drives the
 * source output, marks the stroke as collecting, waits, then writes the value on the dispatcher,
 * raises a change and clears the flags. AutoSwitchCollectData steps the source across an interval
 * and polls the multimeter until a change holds. NextCalPoint parses values the operator typed in.
 * The other members build test data, edit the UUT and stop calibration.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels {
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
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
    using Cal2.Util;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Threading;


    /// <summary>
    /// 记录仪测试面板 ViewModel
    /// </summary>
    public class MeasurementRecorderTestPanelViewModel : ProcessUUTTestPanelViewModelBase {
        #region fields

        /// <summary>
        /// Channel number, used 1-based: every lookup reads ChannelDataList[ChannelIndex - 1], so
        /// it must be set to 1 or more before collection or the non-switch path of NextCalPoint
        /// runs.
        /// </summary>
        private int _ChannelIndex = -1;

        //记录仪数据
        private Pro_SetPointData_Base _SelectedRecordSetPointData;
        private ProSwitch_SetPointData_Base _SelectedSwitchProcessData;
        /// <summary>
        /// Set by AutoSwitchCollectData when the multimeter reading differs from the first reading
        /// taken. While it is false, NextCalPoint returns at once in switch mode.
        /// </summary>
        private bool _IsSwitchOccurred;

        /// <summary>
        /// 是否录入记录误差
        /// </summary>
        private bool _IsRecordDataCalibrating;

        #endregion fields

        #region properties

        /// <summary>
        /// 记录仪通道
        /// </summary>
        /// <value>
        /// <c>ChannelIndex</c>.
        /// </value>
        public int ChannelIndex {
            get {
                return _ChannelIndex;
            }
            set {
                SetPropertyValue(ref _ChannelIndex, value, () => ChannelIndex);
            }
        }

        /// <summary>
        /// 当前选择的记录仪数据模型
        /// </summary>
        /// <value>
        /// <c>SelectedRecordSetPointData</c>.
        /// </value>
        /// <remarks>
        /// 记录仪数据列表的选择模型，用于数据列表的自定义双击编辑
        /// </remarks>
        public Pro_SetPointData_Base SelectedRecordSetPointData {
            get {
                return _SelectedRecordSetPointData;
            }

            set {
                SetPropertyValue(ref _SelectedRecordSetPointData, value, () => SelectedRecordSetPointData);
            }
        }

        public ProSwitch_SetPointData_Base SelectedSwitchProcessData {
            get {
                return _SelectedSwitchProcessData;
            }

            set {
                SetPropertyValue(ref _SelectedSwitchProcessData, value, () => SelectedSwitchProcessData);
            }
        }

        /// <summary>
        /// 开关是否动作
        /// </summary>
        public bool IsSwitchOccurred {
            get {
                return _IsSwitchOccurred;
            }

            set {
                // The switch search loop writes this again after every multimeter poll, so it
                // reflects the latest reading and not just the final result.
                SetPropertyValue(ref _IsSwitchOccurred, value, () => IsSwitchOccurred);
            }
        }

        /// <summary>
        /// 是否录入记录误差
        /// </summary>
        public bool IsRecordDataCalibrating {
            get {
                return _IsRecordDataCalibrating;
            }
            set {
                // Chooses, in NextCalPoint, which value strings are parsed (recorded or
                // indicator). It also chooses which simulate flag (IsSimulateRecord or
                // IsSimulateIndicator) makes that method return early.
                SetPropertyValue(ref _IsRecordDataCalibrating, value, () => IsRecordDataCalibrating);
            }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementRecorderTestPanelViewModel"/> class.
        /// </summary>
        /// <param name="uutInfo">The UUT info.</param>
        /// <param name="testConfig">The test config.</param>
        /// <param name="ptpViewModel">The PTP view model.</param>
        public MeasurementRecorderTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel) {
            Pro_MeasurementRecorderInfo recordGaugeInfo = uutInfo as Pro_MeasurementRecorderInfo;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Collects the indicator reading for the current point, channel, cycle and stroke. It
        /// stops at once if the multimeter gear cannot be set.
        /// </summary>
        public override void AutoCollectData() {
            if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo)) {
                return;
            }

            Pro_MeasurementRecorderCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile;
            // Path to the cell: SetPointDatas[PointIndex], then channel ChannelIndex - 1, then
            // cycle CycleIndex - 1. For example, ChannelIndex 2 and CycleIndex 1 give
            // ChannelDataList[1] and cycle slot 0.
            Pro_MeasurementRecorder_SingleCyclePointData spdata = (UUTTestData as Pro_JJG74_2005_TestData).SetPointDatas[PointIndex].ChannelDataList[ChannelIndex - 1].GetSetPointData(CycleIndex - 1) as Pro_MeasurementRecorder_SingleCyclePointData;

            Pro_MeasurementRecorderInfo uutInfo = UUTInfo as Pro_MeasurementRecorderInfo;

            // Reverse mode follows the UUT's IsSimulateIndicator flag. The same value is written
            // to both the profile and the program view model so they agree.
            profile.IsConverselyCalibration = PROTestProgramViewModel.IsConverselyCalibration = uutInfo.IsSimulateIndicator;

            bool isAsc;
            double setPoint = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

            isAsc = CurrentTestStroke == TestStroke.Asc;

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

            //如果是逆向测试，则根据校准类型计算出逆向校准输出点
            if (profile.IsConverselyCalibration) {
                // Reverse mode moves the output past the point in the stroke's direction. With set
                // point 100 and SetpointDeviation 2, ascending drives 98 and descending drives
                // 102.
                if (isAsc) {
                    setPoint -= profile.SetpointDeviation;
                } else {
                    setPoint += profile.SetpointDeviation;
                }
            }

            // The adjusted value goes to the source with the current set point's unit. The forward
            // branch below uses this adjusted value too, but there it equals the set point.
            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(setPoint, PROTestProgramViewModel.CurrentSetPoint.Unit));

            if (profile.IsConverselyCalibration) {
                // Shows the manual input button and seeds ManualControlProcessValue with the
                // adjusted output, so the operator's manual value starts from it.
                PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                //计算逆向模拟压力输出
                PROTestProgramViewModel.ManualControlProcessValue = setPoint;
            } else {
                // Fills the display ahead of time. Ascending shows the set point. Descending
                // reuses this cycle's ascending reading when it is not NaN, and falls back to the
                // set point otherwise.
                if (isAsc) {
                    UUTDisplayValue = setPoint;
                } else {
                    if (!double.IsNaN(spdata.AscUUTValue)) {
                        UUTDisplayValue = spdata.AscUUTValue;
                    } else {
                        UUTDisplayValue = setPoint;
                    }
                }
                UUTDisplayUnit = uutInfo.InputSignalUnit.ToString();
            }

            //第一个周期点启动数据采集
            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;

            // The value stored afterwards is whatever UUTDisplayValue or ManualControlProcessValue
            // holds once this call returns.
            WaitForManualDataCollection();

            DispatcherInvoke(() => {
                double value = 0;//数据采集

                if (profile.IsConverselyCalibration) {
                    // Reverse mode needs a non-empty real output source. Without one, a localized
                    // exception is thrown and nothing is stored.
                    if (PROTestProgramViewModel.RealOutputSource != null && !PROTestProgramViewModel.RealOutputSource.IsEmpty()) {
                        //手动调节时，模拟压力输出
                        value = PROTestProgramViewModel.ManualControlProcessValue;
                        // On a nonlinear scale with a simulated indicator, the manual value is
                        // converted with TemperatureToEMF before it is stored.
                        if (uutInfo.UUT.ScaleType == ProcessScaleType.NonlinearScale && uutInfo.IsSimulateIndicator) {
                            value = uutInfo.TemperatureToEMF(PROTestProgramViewModel.ManualControlProcessValue);
                        }
                    } else {
                        throw new Exception(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_GETPROCESSOUTPUTERROR"));
                    }
                } else {
                    value = UUTDisplayValue;
                }

                // The turning point is shared by both strokes. With 5 profile points, an ascending
                // reading at PointIndex 4 fills both slots, and a descending reading at PointIndex
                // 0 also fills the ascending slot.
                if (CurrentTestStroke == TestStroke.Asc) {
                    spdata.AscUUTValue = value;

                    if (PointIndex == profile.Points.Count - 1) {
                        spdata.DescUUTValue = value;
                    }
                } else {
                    spdata.DescUUTValue = value;
                    if (PointIndex == 0) {
                        spdata.AscUUTValue = value;
                    }
                }
            });

            // Raised after the dispatcher write so bindings read the updated cell.
            RaisePropertyChanged("UUTTestData");

            // Ends collection by clearing both flags on the cell. Setting isAsc has no effect past
            // this point.
            spdata.IsDescCollecting = spdata.IsAscCollecting = isAsc = false;//数据采集结束

            // Reset so the next collection starts from an unfinished state.
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// Same sequence as AutoCollectData, with four differences. Reverse mode follows
        /// IsSimulateRecord. The values go to the Recorded slots under the Record collecting flags.
        /// There is no display prefill. So in forward mode the stored value is whatever
        /// UUTDisplayValue already holds.
        /// </summary>
        public void AutoCollectRecordData() {
            if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo)) {
                return;
            }

            Pro_MeasurementRecorderCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile;
            Pro_MeasurementRecorder_SingleCyclePointData spdata = (UUTTestData as Pro_JJG74_2005_TestData).SetPointDatas[PointIndex].ChannelDataList[ChannelIndex - 1].GetSetPointData(CycleIndex - 1) as Pro_MeasurementRecorder_SingleCyclePointData;

            Pro_MeasurementRecorderInfo uutInfo = UUTInfo as Pro_MeasurementRecorderInfo;

            profile.IsConverselyCalibration = PROTestProgramViewModel.IsConverselyCalibration = uutInfo.IsSimulateRecord;

            bool isAsc;
            double setPoint = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

            isAsc = CurrentTestStroke == TestStroke.Asc;

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

            //如果是逆向测试，则根据校准类型计算出逆向校准输出点
            if (profile.IsConverselyCalibration) {
                if (isAsc) {
                    setPoint -= profile.SetpointDeviation;
                } else {
                    setPoint += profile.SetpointDeviation;
                }
            }

            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(setPoint, PROTestProgramViewModel.CurrentSetPoint.Unit));

            // Only reverse mode seeds the manual output. Forward mode leaves UUTDisplayValue as it
            // is.
            if (profile.IsConverselyCalibration) {
                PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                //计算逆向模拟压力输出
                PROTestProgramViewModel.ManualControlProcessValue = setPoint;
            }

            //第一个周期点启动数据采集
            spdata.IsAscRecordCollecting = isAsc;
            spdata.IsDescRecordCollecting = !isAsc;

            WaitForManualDataCollection();

            DispatcherInvoke(() => {
                double value = 0;//数据采集

                if (profile.IsConverselyCalibration) {
                    if (PROTestProgramViewModel.RealOutputSource != null && !PROTestProgramViewModel.RealOutputSource.IsEmpty()) {
                        //手动调节时，模拟压力输出
                        value = PROTestProgramViewModel.ManualControlProcessValue;
                        if (uutInfo.UUT.ScaleType == ProcessScaleType.NonlinearScale && uutInfo.IsSimulateRecord) {
                            value = uutInfo.TemperatureToEMF(PROTestProgramViewModel.ManualControlProcessValue);
                        }
                    } else {
                        throw new Exception(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_GETPROCESSOUTPUTERROR"));
                    }
                } else {
                    value = UUTDisplayValue;
                }

                // The same turning-point mirroring as AutoCollectData, applied to the recorded
                // values.
                if (CurrentTestStroke == TestStroke.Asc) {
                    spdata.AscRecordedValue = value;//数据采集

                    if (PointIndex == profile.Points.Count - 1) {
                        spdata.DescRecordedValue = value;
                    }
                } else {
                    spdata.DescRecordedValue = value;
                    if (PointIndex == 0) {
                        spdata.AscRecordedValue = value;
                    }
                }
            });

            RaisePropertyChanged("UUTTestData");

            spdata.IsAscRecordCollecting = spdata.IsDescRecordCollecting = isAsc = false;//数据采集结束

            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// Searches for the switch point by stepping the source by Resolution, pausing IntervalTime
        /// seconds after each step, and reading the multimeter, where a reading of 1 counts as on.
        /// Any exception is logged and not rethrown. In that case the steps that raise the change
        /// and clear the flags are skipped.
        /// </summary>
        public void AutoSwitchCollectData() {
            try {
                // Switch data is indexed by point and cycle only; there is no channel here.
                ProSwitch_SingleCyclePointData_Base spdata = (UUTTestData as Pro_JJG74_2005_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
                Pro_MeasurementRecorderInfo uutInfo = UUTInfo as Pro_MeasurementRecorderInfo;
                bool isAsc = CurrentTestStroke == TestStroke.Asc;

                spdata.IsAscCollecting = isAsc;
                spdata.IsDescCollecting = !isAsc;

                Pro_MeasurementRecorderCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile;

                ProNew_SwitchCalibrationPointInfo switchInfo = profile.SwitchPoints[PointIndex] as ProNew_SwitchCalibrationPointInfo;

                double switchIntervalLower = switchInfo.SwitchIntervalLower;
                double switchIntervalUpper = switchInfo.SwitchIntervalUpper;
                double resolution = switchInfo.Resolution;
                double interval = switchInfo.IntervalTime;
                // This first reading is the baseline. Any later reading that differs from it
                // counts as the switch acting.
                double originalSwitchStatus = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;

                PROTestProgramViewModel.IsSwitchOn = originalSwitchStatus == 1;

                IsSwitchOccurred = false;

                // Leaves the loop only on a confirmed change or when the operator cancels the
                // interval dialog.
                while (true) {
                    PROTestProgramViewModel.ButtonEvent();

                    // With a virtual source nothing is stepped, and the loop only polls the
                    // multimeter.
                    if (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed) {
                        // Ascending sends the lower bound and then raises it; descending sends the
                        // upper bound and then lowers it. With lower 10, resolution 0.5 and
                        // interval 0.5, it sends 10, 10.5, 11 and so on, sleeping 500 ms after
                        // each.
                        if (isAsc) {
                            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(switchIntervalLower, switchInfo.Unit));
                            switchIntervalLower += resolution;
                            System.Threading.Thread.Sleep(Convert.ToInt32(interval * 1000));
                        } else {
                            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(switchIntervalUpper, switchInfo.Unit));
                            switchIntervalUpper -= resolution;
                            System.Threading.Thread.Sleep(Convert.ToInt32(interval * 1000));
                        }
                    }

                    double switchStatus = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;

                    PROTestProgramViewModel.IsSwitchOn = switchStatus == 1;

                    IsSwitchOccurred = switchStatus != originalSwitchStatus;

                    // Confirms the change with up to four more reads, at count 1 to 4. If any read
                    // returns to the baseline, IsSwitchOccurred is false and stepping goes on. If
                    // all four still differ, count reaches 5 and the search ends.
                    if (IsSwitchOccurred) {
                        int count = 1;
                        int maxCount = 5;

                        do {
                            switchStatus = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;

                            PROTestProgramViewModel.IsSwitchOn = switchStatus == 1;

                            IsSwitchOccurred = switchStatus != originalSwitchStatus;

                            if (!IsSwitchOccurred) {
                                break;
                            }

                            count++;
                        } while (count < maxCount);

                        if (count == maxCount) {
                            break;
                        }
                    }

                    // True once the moving bound has passed the other one. For example, with lower
                    // 10, upper 12 and resolution 0.5 ascending, after sending 12 the lower bound
                    // is 12.5, and 12.5 - 12 >= 0.5 opens the dialog.
                    if (switchIntervalLower - switchIntervalUpper >= resolution) {
                        bool? result = null;
                        // The dialog starts from the values stored in switchInfo, not from the
                        // stepped local bounds.
                        var vm = new AdjustSwitchSectionViewModel {
                            Resolution = resolution,
                            IntervalTime = interval,
                            SwitchIntervalLower = switchInfo.SwitchIntervalLower,
                            SwitchIntervalUpper = switchInfo.SwitchIntervalUpper,
                            SetPoint = switchInfo.SetPoint,
                            Unit = switchInfo.Unit
                        };

                        // The dialog runs on the dispatcher, and result is read after
                        // DispatcherInvoke returns.
                        DispatcherInvoke(() => {
                            result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_ProNew_AdjustSwitchSectionView", vm, PROTestProgramViewModel.View);
                        });

                        if (result != null && result.Value) {
                            // Accepting writes the new interval, resolution and time both to the
                            // profile point and to the locals. The scan then restarts from the new
                            // bounds.
                            switchInfo.SwitchIntervalLower = switchIntervalLower = vm.SwitchIntervalLower;
                            switchInfo.SwitchIntervalUpper = switchIntervalUpper = vm.SwitchIntervalUpper;
                            switchInfo.Resolution = resolution = vm.Resolution;
                            switchInfo.IntervalTime = interval = vm.IntervalTime;
                        } else {
                            // Cancelling moves on to the next point with IsSwitchOccurred false.
                            // No value is stored, and NextCalPoint will return early.
                            PointIndex++;
                            break;
                        }
                    }
                }

                //数据采集
                if (IsSwitchOccurred) {
                    // A real source gives the stored value as the electrical output plus the EMF
                    // of the cold-junction value. For example, an output of 4.0 plus a converted
                    // CJC of 1.0 stores 5.0. Without a real source, the method waits for manual
                    // entry instead.
                    if (PROTestProgramViewModel.WorkingCheckSource != null && !PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed) {
                        if (isAsc) {
                            spdata.AscUUTActualValue = PROTestProgramViewModel.RealElectricOutputSource.Value;
                            spdata.AscCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                            spdata.AscUUTValue = spdata.AscUUTActualValue + uutInfo.TemperatureToEMF(spdata.AscCJCValue);
                        } else {
                            spdata.DescUUTActualValue = PROTestProgramViewModel.RealElectricOutputSource.Value;
                            spdata.DescCJCValue = PROTestProgramViewModel.RealOutputSourceCJC;
                            spdata.DescUUTValue = spdata.DescUUTActualValue + uutInfo.TemperatureToEMF(spdata.DescCJCValue);
                        }
                    } else {
                        WaitForManualDataCollection();
                    }
                }

                RaisePropertyChanged("UUTTestData");

                spdata.IsAscCollecting = spdata.IsDescCollecting = false;

                IsOnceCollectionFinished = false;
            } catch (Exception ex) {
                // Errors stop the search and are logged only; the caller is not told.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 下一个校准点
        /// </summary>
        public override void NextCalPoint() {
            // Switch mode parses the text entered for the current stroke. Unparseable text returns
            // without setting IsClickSaveValueCommand, so nothing is saved.
            if (PROTestProgramViewModel.IsSwitchCalibration) {
                if (!IsSwitchOccurred) {
                    return;
                }

                ProSwitch_SingleCyclePointData_Base spdata = (UUTTestData as Pro_JJG74_2005_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1);

                double data;
                if (CurrentTestStroke == TestStroke.Asc) {
                    if (!double.TryParse(spdata.AscUUTValueStr, out data)) {
                        return;
                    }
                    spdata.AscUUTValue = data;
                } else {
                    if (!double.TryParse(spdata.DescUUTValueStr, out data)) {
                        return;
                    }
                    spdata.DescUUTValue = data;
                }
            } else {
                Pro_MeasurementRecorderInfo uutInfo = UUTInfo as Pro_MeasurementRecorderInfo;

                // Returns when the simulate flag for the selected value kind is set, because
                // reverse mode takes those values through auto collection instead.
                if (IsRecordDataCalibrating) {
                    if (uutInfo.IsSimulateRecord) {
                        return;
                    }
                } else {
                    if (uutInfo.IsSimulateIndicator) {
                        return;
                    }
                }

                Pro_MeasurementRecorder_SingleCyclePointData spdata = (((UUTTestData as Pro_JJG74_2005_TestData).SetPointDatas[PointIndex].ChannelDataList[ChannelIndex - 1]).GetSetPointData(CycleIndex - 1) as Pro_MeasurementRecorder_SingleCyclePointData);

                double data;
                // The parse results are ignored here. Text that fails to parse leaves data at 0,
                // and 0 is shown.
                if (CurrentTestStroke == TestStroke.Asc) {
                    if (IsRecordDataCalibrating) {
                        double.TryParse(spdata.AscRecordedValueStr, out data);
                    } else {
                        double.TryParse(spdata.AscUUTValueStr, out data);
                    }
                } else {
                    if (IsRecordDataCalibrating) {
                        double.TryParse(spdata.DescRecordedValueStr, out data);
                    } else {
                        double.TryParse(spdata.DescUUTValueStr, out data);
                    }
                }

                UUTDisplayValue = data;
            }

            // Reached only when no early return was taken above.
            IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 当校准停止时被执行
        /// </summary>
        public override void OnStoppingCalibration() {
            try {
                // Aborts the automatic calibration thread unless it has already stopped.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != System.Threading.ThreadState.Stopped) {
                    autoCalibrationThread.Abort();
                }

                CanStartAutoCalibration = IsCollecting = IsCalibrating = IsOnceCollectionFinished = false;

                var data = UUTTestData as Pro_JJG74_2005_TestData;

                if (data == null || data.SetPointDatas == null) {
                    return;
                }

                foreach (var spdata in data.SetPointDatas) {
                    if (spdata.ChannelDataList == null) {
                        continue;
                    }

                    // Clears the indicator collecting flags on every cycle of every channel. The
                    // recorded-value flags and the switch data are left as they are. Any error in
                    // this method is swallowed by the empty catch.
                    spdata.ChannelDataList.ToList<Pro_SetPointData_Base>().ForEach(t => t.SetPointDataList.ToList<Pro_SingleCyclePointData_Base>().ForEach(s => s.IsAscCollecting = s.IsDescCollecting = false));
                }
            } catch {
            }
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void InitializeTestData() {
            // Does nothing without a calibration profile. Otherwise it builds fresh test data from
            // the recorder info, the profile and the global pressure transmitter accuracy.
            if (PROTestProgramViewModel.CalibrationProfile != null) {
                var pGaugeInfo = UUTInfo as Pro_MeasurementRecorderInfo;

                UUTTestData = new Pro_JJG74_2005_TestData(
                    UUTInfo as Pro_MeasurementRecorderInfo,
                    PROTestProgramViewModel.CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);

                // Only the calibration items whose ServiceCondition matches the UUT's are passed
                // on.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));

                // Copies whether record error is a selected test item into IsCalRecordData.
                IsCalRecordData = (UUTTestData as Pro_JJG74_2005_TestData).IsCheckTestItemOfRecordError;//加载记录误差标志
            }
        }

        public override void InitializeOtherItemTestData() {
            Pro_MeasurementRecorderInfo pGaugeInfo = UUTInfo as Pro_MeasurementRecorderInfo;

            // Reuses the calibration record's data, preferring AsLeftData over AsFoundData. Fresh
            // data is built only when the record or both of those are missing.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null)) {
                OtherItemTestData = new Pro_JJG74_2005_TestData(
                    pGaugeInfo,
                    PROTestProgramViewModel.CalibrationProfile as Pro_MeasurementRecorderCalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);
            } else {
                if (CalRecord.AsLeftData != null) {
                    OtherItemTestData = CalRecord.AsLeftData;
                } else {
                    OtherItemTestData = CalRecord.AsFoundData;
                }
            }

            // Set even on reused record data, so it always points to the current UUT info.
            OtherItemTestData.UUTInfo = pGaugeInfo;

            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑被测装置信息
        /// </summary>
        /// <param name="dialogResult">if set to <c>true</c> [dialog result].</param>
        public override void EditUUTInfo(ref bool dialogResult) {
            // Builds a working copy through two BuildInfo/LoadUUTInfo round trips and keeps it in
            // _tempUUTBaseInfo. The dialog then edits a UUT converted from that copy.
            var processRecordInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_MeasurementRecorderInfo;

            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(processRecordInfo.BuildInfo());

            UUT uut = (_tempUUTBaseInfo as Pro_MeasurementRecorderInfo).ConvertToUUT();
            if (UUTInfo.UUT != null) {
                // Carries the current profile data over to the UUT being edited.
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            }

            EditUUTViewModel vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false) {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);

            // When the dialog is accepted, dialogResult becomes true. UUTInfo and its input unit
            // are replaced only if CreateInstance returns recorder info.
            if (result != null && result == true) {
                dialogResult = true;

                processRecordInfo = UUTBaseInfo.CreateInstance(uut) as Pro_MeasurementRecorderInfo;
                if (processRecordInfo != null) {
                    UUTInfo = processRecordInfo;
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue() {
            // Padding runs only when the test data is the JJG74_2005 type; any other type is left
            // as it is.
            if (UUTTestData != null) {
                var data = UUTTestData as Pro_JJG74_2005_TestData;
                if (data != null) {
                    data.PaddingTestData();
                }
            }
        }

        #endregion methods
    }
}
