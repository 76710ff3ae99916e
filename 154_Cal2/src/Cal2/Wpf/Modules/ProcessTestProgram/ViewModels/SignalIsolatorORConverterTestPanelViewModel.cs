/*
 * Drives the calibration of one signal isolator or converter unit under test, one set-point record
 * at a time. AutoCalibration repeats the profile's cycles, and each cycle runs an ascending pass
 * and then a descending pass over the profile points. For each point it publishes the set point,
 * selects the point's source data and sets PointIndex, then calls AutoCollectData or
 * ConverselyCalibrationAutoCollectData. Both of those read PointIndex, CycleIndex and
 * CurrentTestStroke to find the per-cycle record they fill, so these must be set before either one
 * is called. ManualCollectData instead averages multimeter readings on a background thread, and
 * OnStoppingCalibration clears every collecting flag.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Threading;
using System.Collections.ObjectModel;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DataAccess;


using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;


using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// Panel view model for one unit under test; its per-point values live in
    /// Process_LOOP_SignalIsolatorConverters_TestData.SourceProcessData, indexed in step with the
    /// profile's Points.
    /// </summary>
    public class SignalIsolatorORConverterTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        public SignalIsolatorORConverterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            if (this.UUTInfo is LOOPSignalIsolatorConvertersGaugeInfo)
            {
                LOOPSignalIsolatorConvertersGaugeInfo uutInfo1 = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            }
        }

        /// <summary>
        /// 停止校准
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // Any exception raised while stopping is swallowed, so a stop request always returns
            // normally to its caller.
            try
            {
                // The thread is aborted only when it exists and is not already stopped.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                this.CanStartAutoCalibration = false;
                // Chained assignment evaluates right to left, clearing all four panel flags in one
                // statement.
                this.IsShowDisplayValueCollentionPanel = this.IsCalibrating = this.IsCollecting = this.IsOnceCollectionFinished = false;

                if (this.UUTTestData != null)
                {
                    Process_LOOP_SignalIsolatorConverters_TestData data = this.UUTTestData as Process_LOOP_SignalIsolatorConverters_TestData;
                    if (data != null)
                    {
                        if (data.SourceProcessData != null)
                        {
                            foreach (LOOPSignalIsolatorConverters_SetPointData SPData in data.SourceProcessData)
                            {
                                if (SPData.SetPointDataList == null) continue;
                                // Both stroke flags are cleared on every set-point entry, so no
                                // record is left marked as being collected after a stop.
                                SPData.SetPointDataList.ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                            }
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
            // A read already in progress blocks a second one; IsCollecting is raised inside
            // ReadDutElectricy on the worker thread.
            if (this.IsCollecting) return;
            Thread thread = new Thread((ThreadStart)delegate { ManualReadDataThreadFunction(); });
            // As a background thread it does not keep the process alive when the application
            // exits.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 自动校准
        /// </summary>
        public override void AutoCalibration()
        {
            // These flags stay set until every cycle and both strokes finish, and are reversed at
            // the end of this method.
            this.IsCalibrating = true;
            this.IsCalibrationFinished = false;
            //禁用同时采集按钮
            this.PROTestProgramViewModel.UUTTestPanels.All(t => { (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false; return true; });
            // This profile's Cycles, Points and IsConverselyCalibration values drive the whole
            // loop below.
            LOOPSignalIsolatorConvertersCalibrationProfile ConvertersCalibrationProfile = this.PROTestProgramViewModel.CalibrationProfile as LOOPSignalIsolatorConvertersCalibrationProfile;
            //禁用自动打开输入对话框
            this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;
            // CycleIndex is 1-based, and the collect methods read record CycleIndex - 1; for
            // example i = 0 gives CycleIndex 1 and record 0.
            for (int i = 0; i < ConvertersCalibrationProfile.Cycles; i++)
            {
                this.PROTestProgramViewModel.ButtonEvent();

                this.PROTestProgramViewModel.CycleIndex = this.CycleIndex = i + 1;

                // PointIndex is reset before the strokes of each cycle.
                this.PointIndex = -1;
                // Every cycle runs the ascending stroke first and the descending stroke second.
                TestStroke[] teststrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                foreach (TestStroke strokeitem in teststrokes)
                {
                    this.CurrentTestStroke = strokeitem;
                    int index = 0;
                    //控制源点的输出
                    //同时根据校准数据的方向填充【升】，【降】
                    int pointIndex = -1;
                    if (strokeitem == TestStroke.Desc)
                    {
                        // The descending pass starts one past the last index, so its first
                        // decrement lands on the last point; with 3 points, Asc visits 0,1,2 and
                        // Desc visits 2,1,0.
                        pointIndex = ConvertersCalibrationProfile.Points.Count;
                    }
                    // The pre-increment gives exactly Points.Count iterations for each stroke.
                    while ((++index) <= ConvertersCalibrationProfile.Points.Count)
                    {
                        if (strokeitem == TestStroke.Asc)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            pointIndex--;
                        }

                        // The set point, the selected source data and PointIndex are all set
                        // before collecting, because the collect methods read them;
                        // SourceProcessData must hold at least Points.Count entries.
                        this.PROTestProgramViewModel.CurrentSetPoint = ConvertersCalibrationProfile.Points[pointIndex];
                        this.SelectedSourceProcessData = (this.UUTTestData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData[pointIndex];
                        this.PointIndex = pointIndex;
                        this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                        // Reverse-mode profiles take the value through the input panel, and the
                        // others take it from the display value.
                        if (ConvertersCalibrationProfile.IsConverselyCalibration)
                        {
                            ConverselyCalibrationAutoCollectData();
                        }
                        else
                        {
                            AutoCollectData();
                        }

                        //读取环境数据
                        GlobalDAO.GetEnvironmentRealInfo(ConvertersCalibrationProfile);

                        this.PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }
            // Test data is assigned and then calculated, and only after all cycles and strokes are
            // complete.
            this.UUTTestData.AssignmentData();
            this.UUTTestData.Calculate();
            // Status returns to Calibrating, and the finished flags let the panels re-enable the
            // buttons.
            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            this.IsShowDisplayValueCollentionPanel = false;
            this.IsCalibrating = false;
            this.IsCalibrationFinished = true;
            //启用同时采集按钮
            this.PROTestProgramViewModel.UUTTestPanels.All(t => { ProcessUUTTestPanelViewModelBase viewModel = t as ProcessUUTTestPanelViewModelBase; viewModel.CanStartAutoCalibration = true; return true; });
        }

        /// <summary>
        /// 自动采集数据
        /// </summary>
        public override void AutoCollectData()
        {
            // If the multimeter range cannot be set, the method returns before any flag is raised,
            // and this point gets no value.
            if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo)) return;

            LOOPSignalIsolatorConvertersGaugeInfo uutInfos = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            LOOPSignalIsolatorConvertersCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as LOOPSignalIsolatorConvertersCalibrationProfile;
            // This is the record for the current point and the current cycle, which is zero-based
            // here.
            LOOPSignalIsolatorConverters_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData[this.PointIndex].GetSetPointData(CycleIndex - 1);
            Boolean isAsc = this.CurrentTestStroke == TestStroke.Asc;
            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            double res = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
            //控制设备相应的输出档位
            if (profile.IsConverselyCalibration)
            {
                // In reverse mode the source is driven from a new point built from the set point's
                // value and unit, and the manual process value is seeded with that same value.
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, new CalibrationPointInfo(res, this.PROTestProgramViewModel.CurrentSetPoint.Unit));
                this.PROTestProgramViewModel.ManualControlProcessValue = res;
            }
            else
            {
                // The display value is seeded from the set point on the ascending stroke. On the
                // descending stroke it uses the point's ascending reading when one exists; for
                // example, a set point of 12 with an ascending reading of 12.03 starts the descent
                // at 12.03.
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                if (isAsc)
                    this.UUTDisplayValue = res;
                else
                    if (!double.IsNaN(spdata.AscUUTValue))
                        this.UUTDisplayValue = spdata.AscUUTValue;
                    else
                        this.UUTDisplayValue = res;
                this.UUTDisplayUnit = uutInfos.OutputUnitStr;
            }
            // Exactly one stroke flag is raised, so only the matching ascending or descending cell
            // is marked as collecting.
            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;
            // A fixed wait of 2.5 s comes before the wait for manual collection.
            Thread.Sleep(2500);
            WaitForManualDataCollection();
            // The value is written on the dispatcher thread and only when it is still NaN, so an
            // existing value is kept. The text form is rounded to UUTDecimalDigits.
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
            // Raises a change notification so bindings to UUTTestData refresh after the write.
            this.RaisePropertyChanged("UUTTestData");
            // The collecting flags are cleared once the value is stored, ready for the next point.
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            this.IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// 等待手动采集数据
        /// </summary>
        public override void WaitForManualDataCollection()
        {
            base.WaitForManualDataCollection();
        }

        /// <summary>
        /// 初始化校准数据
        /// </summary>
        public override void InitializeTestData()
        {
            LOOPSignalIsolatorConvertersGaugeInfo uutInfo = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            // Without a calibration profile, UUTTestData is left unchanged.
            if (this.PROTestProgramViewModel.CalibrationProfile != null)
                this.UUTTestData = new Process_LOOP_SignalIsolatorConverters_TestData(uutInfo, this.PROTestProgramViewModel.CalibrationProfile as LOOPSignalIsolatorConvertersCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);

        }

        /// <summary>
        /// 初始化其他项目校准数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            LOOPSignalIsolatorConvertersGaugeInfo uutInfo = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            // New test data is built when there is no record, or when the record has neither
            // as-left nor as-found data.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                //新建一个校准数据
                this.OtherItemTestData = new Process_LOOP_SignalIsolatorConverters_TestData(uutInfo, (this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile), GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
            else
            {
                // As-left data is preferred over as-found data when both exist.
                if (this.CalRecord.AsLeftData != null)
                {
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                }
                else
                {
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
                }
            }
            // Whichever data is chosen, it is given the panel's current unit info.
            this.OtherItemTestData.UUTInfo = uutInfo;
        }

        /// <summary>
        /// 编辑被校准对象
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The edit record is built from the current info through BuildInfo and LoadUUTInfo and
            // then ConvertToUUT; this.UUTInfo changes only after the dialog confirms.
            LOOPSignalIsolatorConvertersGaugeInfo uutInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as LOOPSignalIsolatorConvertersGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());
            Cal2.DomainModel.UUT uut_Rec = (_tempUUTBaseInfo as LOOPSignalIsolatorConvertersGaugeInfo).ConvertToUUT();
            // The existing calibration profile data carries over onto the record being edited.
            if (this.UUTInfo.UUT != null) uut_Rec.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut_Rec, null, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            // Only a true result counts; null or false leaves dialogResult and UUTInfo as they
            // were.
            bool? ret = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", editUUTViewModel, this.PROTestProgramViewModel.View, this.PROTestProgramViewModel.MyWindow);
            if (ret.HasValue && ret.Value)
            {
                dialogResult = true;
                // If CreateInstance yields another type, the cast gives null and UUTInfo is kept,
                // though dialogResult is still true.
                uutInfo = UUTBaseInfo.CreateInstance(uut_Rec) as LOOPSignalIsolatorConvertersGaugeInfo;
                if (uutInfo != null)
                    this.UUTInfo = uutInfo;
            }
        }

        /// <summary>
        /// 声明当前校准是否进行下一点
        /// </summary>
        public override void NextCalPoint()
        {
            // In reverse mode this returns at once and stores nothing.
            if (this.PROTestProgramViewModel.IsConverselyCalibration) return;
            double value = 0;
            LOOPSignalIsolatorConverters_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData[this.PointIndex].GetSetPointData(CycleIndex - 1);
            if (this.CurrentTestStroke == TestStroke.Asc)
            {
                // If the typed text does not parse, the method returns without setting
                // IsClickSaveValueCommand, so nothing is recorded.
                if (!double.TryParse(spdata.AscUUTValueStr, out value))
                    return;
                else
                    spdata.AscUUTValue = value;
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTValueStr, out value))
                    return;
                else
                    spdata.DescUUTValue = value;
            }
            // The parsed value is shown, and the flag is set that the wait loop in
            // ConverselyCalibrationAutoCollectData polls.
            this.UUTDisplayValue = value;
            this.IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 重置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            if (this.UUTTestData != null)
            {
                Process_LOOP_SignalIsolatorConverters_TestData data = this.UUTTestData as Process_LOOP_SignalIsolatorConverters_TestData;
                if (data != null)
                {
                    // Padding applies only when the test data is of this converter type.
                    data.PaddingTestData();
                }
            }
        }

        /// <summary>
        /// Reverse-mode collection drives the source, opens the input panel and waits for a save
        /// click. It then writes the source's real output value into the current stroke's slot,
        /// overwriting any earlier value.
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            try
            {
                if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo)) return;

                LOOPSignalIsolatorConvertersCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as LOOPSignalIsolatorConvertersCalibrationProfile;
                LOOPSignalIsolatorConverters_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData[this.PointIndex].GetSetPointData(CycleIndex - 1);
                LOOPSignalIsolatorConvertersGaugeInfo uutInfos = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
                // Shows the button that opens the input panel, which AutoCalibration hides at its
                // start.
                this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                double res = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                if (profile.IsConverselyCalibration)
                    this.PROTestProgramViewModel.ManualControlProcessValue = res;
                else
                    this.UUTDisplayValue = res;
                Boolean isAsc = this.CurrentTestStroke == TestStroke.Asc;
                this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                spdata.IsAscCollecting = isAsc;
                spdata.IsDescCollecting = !isAsc;
                // Opens the input panel so that a value can be entered for the current point.
                this.PROTestProgramViewModel.IsOpenDataInputPanel = true;
                // The thread polls until IsClickSaveValueCommand becomes true, and the flag is
                // reset just after so the next point waits again.
                do
                {
                } while (!this.IsClickSaveValueCommand);
                this.IsClickSaveValueCommand = false;
                DispatcherInvoke(() =>
                {
                    // A missing or empty real output source leaves the stroke's value as it was.
                    if (this.PROTestProgramViewModel.RealOutputSource != null && !this.PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (this.CurrentTestStroke == TestStroke.Asc)
                            spdata.AscUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                        else
                            spdata.DescUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                    }
                });

                // The input panel is closed, and the collecting flags are cleared, after the value
                // is stored.
                this.PROTestProgramViewModel.IsOpenDataInputPanel = false;
                this.RaisePropertyChanged("UUTTestData");
                spdata.IsAscCollecting = spdata.IsDescCollecting = false;
                this.IsOnceCollectionFinished = false;
            }
            catch (Exception exc)
            {
                // Any failure is logged, and the calibration loop goes on to the next point.
                Cal2Logger.Instance.Exception(exc);
            }
        }

        /// <summary>
        /// 读取电气实时工程量
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity ReadDutElectricy()
        {
            // The flags bracket the read, so IsCollecting stays true for the whole wait.
            this.IsOnceCollectionFinished = false;
            this.IsCollecting = true;
            LOOPSignalIsolatorConvertersCalibrationProfile profile = base.TestConfiguration.Profile as LOOPSignalIsolatorConvertersCalibrationProfile;
            // The wait is CollectionTimes times 500 ms; for example, a CollectionTimes of 4 waits
            // 2000 ms before reading.
            Thread.Sleep(profile.CollectionTimes * 500);
            ObservableCollection<PhysicalQuantity> CollectValues = this.PROTestProgramViewModel.MultimeterValueCollection;
            // Averages every value collected so far, taking the unit of the first value. With an
            // empty collection, Average throws, and the caller's catch handles it.
            PhysicalQuantity readvalue = PhysicalQuantity.CreateRightInstance(CollectValues.Select<PhysicalQuantity, double>(t => t.Value).Average(), CollectValues.FirstOrDefault<PhysicalQuantity>().Unit);
            this.IsCollecting = false;
            this.IsOnceCollectionFinished = true;
            return readvalue;
        }

        #region 私有方法

        /// <summary>
        /// Worker-thread body started by ManualCollectData.
        /// </summary>
        private void ManualReadDataThreadFunction()
        {
            try
            {
                PhysicalQuantity realInputSource = ReadDutElectricy();

                DispatcherInvoke(() =>
                {
                });
            }
            catch (Exception exc)
            {
                // On failure IsCollecting is cleared so that ManualCollectData can start another
                // read.
                this.IsCollecting = false;
                Cal2Logger.Instance.Exception(exc);
            }
        }

        #endregion 私有方法
    }
}
