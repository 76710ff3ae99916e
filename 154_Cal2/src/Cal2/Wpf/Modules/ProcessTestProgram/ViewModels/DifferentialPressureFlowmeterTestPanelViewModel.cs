/*
 * Runs the calibration of a differential pressure flowmeter under test for one panel and fills its
 * per-cycle, per-set-point readings. AutoCalibration walks the profile's cycles, first ascending
 * and then descending through the set points. For each point it sets CycleIndex, PointIndex and
 * CurrentTestStroke, then calls AutoCollectData or ConverselyCalibrationAutoCollectData, and both
 * index the test data with that state. AutoCollectData takes its reading from ReadDutElectricy,
 * which averages the multimeter value collection. The conversely path instead waits until
 * IsClickSaveValueCommand is set, which NextCalPoint does after it parses a typed value.
 * InitializeTestData must have created UUTTestData before a run, because collection casts and
 * indexes it directly.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;


#endregion

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class DifferentialPressureFlowmeterTestPanelViewModel :
        ProcessUUTTestPanelViewModelBase
    {
        /// <summary>
        /// All state setup is left to the base class; this type only overrides the calibration and
        /// collection steps.
        /// </summary>
        public DifferentialPressureFlowmeterTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig,
            ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
           
        }

        /// <summary>
        /// Stops a running automatic calibration and clears every collecting and calibrating flag,
        /// so the panel can be started again.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                // A thread that has already stopped is not aborted again; a null thread means no
                // automatic run was started.
                if (autoCalibrationThread != null &&
                    autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                this.CanStartAutoCalibration = false;
                // A chained assignment clears all three flags to false in one statement.
                IsCollecting = this.IsShowDisplayValueCollentionPanel = IsCalibrating = false;
                this.IsOnceCollectionFinished = false;
                if (this.UUTTestData != null)
                {
                    Process_FLOW_DeltaPressureFlowmeters_TestData testData = 
                        this.UUTTestData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                    // The as-cast gives null for any other test data type, so the per-point flags
                    // are only reset for flowmeter data.
                    if (testData != null && testData.SourceProcessData != null)
                        foreach (var point in testData.SourceProcessData)
                        {
                            if (point.SetPointDataList == null) continue;
                            // ToList takes a copy so that ForEach can be used; it clears both
                            // stroke flags on every set-point entry of every point.
                            point.SetPointDataList.ToList().ForEach(t => t.IsAscCollecting = t.IsDescCollecting = false);
                        }
                } ;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 手动采集
        /// </summary>
        public override void ManualCollectData()
        {
            // A manual read is ignored while a collection is running, because ReadDutElectricy
            // sets IsCollecting for the length of its delay.
            if (IsCollecting) return;
            // The read sleeps for the collection delay, so it runs on its own thread to keep the
            // UI responsive; IsBackground lets the application exit without waiting for it.
            Thread temp = new Thread(() =>
            {
                PhysicalQuantity q = ReadDutElectricy();
                DispatcherInvoke(() =>
                {
                    // When the multimeter has no samples, ReadDutElectricy returns null and the
                    // display shows NaN instead of keeping a stale number.
                    UUTDisplayValue = q != null ? q.Value : double.NaN;
                }
                );
            }
);
            temp.IsBackground = true;
            temp.Start();
        }

        #region 自动校准

        /// <summary>
        /// 自动校准需要跳到下一检定点的时候用
        /// </summary>
        public override void AutoCalibration()
        {
            // AutoCalibration blocks until every cycle is done, so callers are expected to run it
            // off the UI thread.
            IsCalibrating = true;
            
            IsCalibrationFinished = false;
            // All is used only to visit every panel; the lambda always returns true, so no panel
            // is skipped. While one panel calibrates, none of them can start.
            this.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ((ProcessUUTTestPanelViewModelBase) t).CanStartAutoCalibration = false;
                return true;
            });
            FLOWDeltaPressureFlowmetersCalibrationProfile profile =
                this.PROTestProgramViewModel.CalibrationProfile as
                    FLOWDeltaPressureFlowmetersCalibrationProfile;
            this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;
            // If the multimeter range cannot be set, the start buttons are enabled again and the
            // run ends before any point is output.
            if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo)) {
                IsCalibrating = false;
                this.PROTestProgramViewModel.UUTTestPanels.All(t =>
                {
                    ((ProcessUUTTestPanelViewModelBase) t).CanStartAutoCalibration = true;
                    return true;
                });
                return;
            }
                
            // Each cycle makes one full ascending pass and one full descending pass over the
            // profile's points.
            for (int i = 0; i < profile.Cycles; i++)
            {
                //手动输出前，按开始准备监视按钮
                this.PROTestProgramViewModel.ButtonEvent();

                // CycleIndex is 1-based, so the collection methods subtract 1 to pick the cycle's
                // set-point entry.
                this.PROTestProgramViewModel.CycleIndex = this.CycleIndex = i + 1;
                PointIndex = -1;
                //先加压，后泄压
                TestStroke[] strokes = new TestStroke[]
                                           {
                                               TestStroke.Asc, TestStroke.Desc
                                           };
                //遍历每个校准循环
                foreach (var stroke in strokes)
                {
                    CurrentTestStroke = stroke;
                    int j = 0;
                    int indexValue = -1;
                    //反过来遍历，处理降压校准点
                    if (stroke == TestStroke.Desc)
                    {
                        // Starting one past the last index lets the pre-decrement reach the last
                        // point first. With 3 points, Asc visits 0,1,2 (starting from -1) and Desc
                        // visits 2,1,0 (starting from 3).
                        indexValue = profile.Points.Count;
                    }
                    // j is incremented before the comparison, so the body runs exactly
                    // Points.Count times for each stroke.
                    while ((j = j + 1) <= profile.Points.Count)
                    {
                        //升压校准点
                        if (stroke == TestStroke.Asc)
                        {
                            indexValue++;
                        }
                        else
                        {
                            indexValue--;
                        }

                        // The set point, the selected source data and PointIndex must all agree,
                        // because the collection methods read PointIndex to find where to store
                        // the value.
                        this.PROTestProgramViewModel.CurrentSetPoint = profile.Points[indexValue];
                        this.SelectedSourceProcessData =
                            (UUTTestData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData[indexValue];
                        this.PointIndex = indexValue;
                        //每次数据采集之前都需要输出
                        this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo,
                            this.PROTestProgramViewModel.CurrentSetPoint);
                        this.PROTestProgramViewModel.ProgramStatus =
                            TestProgramStatus.CollectingData;
                        // Conversely calibration takes its value from operator input instead of
                        // from the multimeter.
                        if (profile.IsConverselyCalibration)
                            ConverselyCalibrationAutoCollectData();
                        else
                            AutoCollectData();
                        // Environment data is fetched into the profile after every point, so the
                        // most recent conditions are recorded.
                        GlobalDAO.GetEnvironmentRealInfo(profile);
                        //数据采集之后、对比点输出之前也需要停一下
                        this.PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }
            // Results are assigned and calculated only after every cycle and stroke has been
            // collected.
            this.UUTTestData.AssignmentData();
            this.UUTTestData.Calculate();
            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsShowDisplayValueCollentionPanel = false;
            IsCalibrating = false;
            IsCalibrationFinished = true;
            // Start is enabled again on every panel, mirroring the disable done at the start of
            // the run.
            this.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ProcessUUTTestPanelViewModelBase item =
                    t as ProcessUUTTestPanelViewModelBase;
                item.CanStartAutoCalibration = true;
                return true;
            });
        }



        #endregion

        #region 采集数据

        /// <summary>
        /// 自动校准时的采集数据
        /// </summary>
        public override void AutoCollectData()
        {
            FLOWDeltaPressureFlowmetersCalibrationProfile profile =
                this.PROTestProgramViewModel.CalibrationProfile as
                    FLOWDeltaPressureFlowmetersCalibrationProfile;
            // The entry is chosen by PointIndex and by CycleIndex - 1. For example, the third
            // point in cycle 2 uses SourceProcessData[2].GetSetPointData(1).
            FLOWDeltaPressureFlowmeters_SingleCyclePointData spdata =
                (UUTTestData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData[PointIndex].GetSetPointData
                (CycleIndex - 1);
            FLOWDeltaPressureFlowmetersGaugeInfo gaugeInfo =
                UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            bool isAsc = CurrentTestStroke == TestStroke.Asc;
            this.PROTestProgramViewModel.ProgramStatus =
                TestProgramStatus.CollectingData;
            UUTDisplayUnit = gaugeInfo.OutputUnitStr;
            // Exactly one of the two stroke flags is true while the reading is taken, marking
            // which column is being collected.
            spdata.IsAscCollecting = isAsc;
            spdata.IsDescCollecting = !isAsc;

            // The read runs on the calling thread and sleeps for the collection delay; only the
            // stored values are written through the dispatcher.
            PhysicalQuantity reading = ReadDutElectricy();
            UUTDisplayValue = reading != null ? reading.Value : double.NaN;
            DispatcherInvoke(() =>
            {
                if (CurrentTestStroke == TestStroke.Asc)

                {
                    // A value is stored only when the entry is still NaN, so a value that already
                    // exists for this cycle and stroke is kept.
                    if (Double.IsNaN(spdata.AscUUTValue))
                    {
                        // In conversely mode the stored value is the set-point value written to
                        // ManualControlProcessValue; otherwise it is the averaged multimeter
                        // reading.
                        spdata.AscUUTValue =
                            (profile.IsConverselyCalibration
                                 ? this.PROTestProgramViewModel.
                                       ManualControlProcessValue
                                 : UUTDisplayValue);
                        // The display string is rounded to the test data's UUT decimal digits.
                        spdata.AscUUTValueStr =
                            DecimalDigitsRound.Round(
                                spdata.AscUUTValue,
                               UUTTestData.UUTDecimalDigits);
                    }
                }
                else
                {
                    if (Double.IsNaN(spdata.DescUUTValue))
                    {
                        spdata.DescUUTValue =
                                 (profile.IsConverselyCalibration
                                     ? this.PROTestProgramViewModel.
                                           ManualControlProcessValue
                                     : UUTDisplayValue);
                        spdata.DescUUTValueStr =
                            DecimalDigitsRound.Round(
                                spdata.DescUUTValue,
                                UUTTestData.UUTDecimalDigits);
                    }
                }
            }
            );
            // Changes made to nested set-point data do not refresh the view by themselves, so a
            // change for the whole test data is raised.
            RaisePropertyChanged("UUTTestData");
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// Collects one point in conversely mode, where the operator enters the value through the
        /// data input panel instead of it being read from the multimeter.
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            try
            {
                // If the multimeter range cannot be set, the method returns, no value is stored,
                // and AutoCalibration moves on to the next point.
                if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo)) {
                    return;
                }
                FLOWDeltaPressureFlowmetersCalibrationProfile profile =
                    this.PROTestProgramViewModel.CalibrationProfile as
                        FLOWDeltaPressureFlowmetersCalibrationProfile;
                FLOWDeltaPressureFlowmeters_SingleCyclePointData spdata =
                    (UUTTestData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData[PointIndex].GetSetPointData
                    (CycleIndex - 1);
                FLOWDeltaPressureFlowmetersGaugeInfo gaugeInfo =
                    UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
                this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                double cpointValue = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo,
                    this.PROTestProgramViewModel.CurrentSetPoint);
                // ManualControlProcessValue receives the set point, which AutoCollectData stores
                // in conversely mode; otherwise the set point is only shown in the display.
                if (profile.IsConverselyCalibration)
                    //设定值
                    this.PROTestProgramViewModel.ManualControlProcessValue = cpointValue;
                else
                    UUTDisplayValue = cpointValue;
                bool isAsc = CurrentTestStroke == TestStroke.Asc;
                this.PROTestProgramViewModel.ProgramStatus =
                    TestProgramStatus.CollectingData;
                
                spdata.IsAscCollecting = isAsc;
                spdata.IsDescCollecting = !isAsc;
                // Opening the input panel is what invites the operator to enter a value; the
                // thread then waits for a save.
                this.PROTestProgramViewModel.IsOpenDataInputPanel = true;

                // Blocks the calibration thread until IsClickSaveValueCommand becomes true.
                // NextCalPoint in this class sets it after a value parses.
                while (!IsClickSaveValueCommand)
                {
                }
                // The flag is reset so that the next point waits for its own save.
                IsClickSaveValueCommand = false;

                DispatcherInvoke(() =>
                {
                    // The stored value is taken from the real output source when one exists and is
                    // not empty; otherwise the entry keeps its earlier value.
                    if (this.PROTestProgramViewModel.RealOutputSource != null &&
                        !this.PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (CurrentTestStroke == TestStroke.Asc)
                            spdata.AscUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                        else
                            spdata.DescUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                    }
                }
                );
                this.PROTestProgramViewModel.IsOpenDataInputPanel = false;
              
                //方法里更改保存的采集数据时系统不会自动刷新view，
                //需要额外调用此方法
                RaisePropertyChanged("UUTTestData");
                spdata.IsAscCollecting = spdata.IsDescCollecting = false;
                IsOnceCollectionFinished = false;
            }
            catch (Exception ex)
            {
                // Any failure is logged and the point is left as it is, so AutoCalibration
                // continues with the next point.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        #endregion

        #region 采集Dut数据

        /// <summary>
        /// Waits for the collection delay, then averages every value currently in the multimeter
        /// collection, using the unit of its first item.
        /// </summary>
        public PhysicalQuantity ReadDutElectricy()
        {
            IsOnceCollectionFinished = false;
            IsCollecting = true;
            FLOWDeltaPressureFlowmetersCalibrationProfile profile =
                TestConfiguration.Profile as FLOWDeltaPressureFlowmetersCalibrationProfile;
            //采集延迟
            Thread.Sleep(profile.CollectionTimes*500);
            ObservableCollection<PhysicalQuantity> temp =
                this.PROTestProgramViewModel.MultimeterValueCollection;
            // An empty collection returns null and leaves IsOnceCollectionFinished false, so
            // callers treat it as no reading.
            if (temp.Count == 0)
            {
                IsCollecting = false;
                return null;
            }
            // Samples 4.0 and 4.2 give an average of 4.1; the unit is assumed to be the same for
            // all samples.
            PhysicalQuantity value =
                PhysicalQuantity.CreateRightInstance(temp.Select(t => t.Value).Average(),
                                                     temp.FirstOrDefault().Unit);
            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return value;
        }

        #endregion

        #region 其他

        #region InitializeTestData

        /// <summary>
        /// The test data is built only when a calibration profile exists; otherwise UUTTestData
        /// keeps its previous value.
        /// </summary>
        public override void InitializeTestData()
        {
            FLOWDeltaPressureFlowmetersGaugeInfo gaugeInfo =
                UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            if (this.PROTestProgramViewModel.CalibrationProfile != null)
                UUTTestData =
                    new Process_FLOW_DeltaPressureFlowmeters_TestData(
                        gaugeInfo,
                   this.PROTestProgramViewModel.CalibrationProfile as
                        FLOWDeltaPressureFlowmetersCalibrationProfile,
                        GlobalParam.Instance.PressureTransmitter.Accuracy);
        }

        #endregion

        #region InitializeOtherItemTestData


        /// <summary>
        /// Chooses the data for the other item: As-Left data first, then As-Found data, and new
        /// empty flowmeter data when the record holds neither.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            FLOWDeltaPressureFlowmetersGaugeInfo gaugeInfo =
                UUTInfo as
                    FLOWDeltaPressureFlowmetersGaugeInfo;
            if (CalRecord == null ||
                (CalRecord.AsLeftData == null &&
                 CalRecord.AsFoundData == null))
                OtherItemTestData =
                    new Process_FLOW_DeltaPressureFlowmeters_TestData(
                        gaugeInfo,
                        this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);
            else
                 if (CalRecord.AsLeftData != null)
                OtherItemTestData = CalRecord.AsLeftData;
            else
                 OtherItemTestData = CalRecord.AsFoundData;
            // The current gauge info is attached in every branch, so data loaded from the record
            // refers to this panel's UUT.
            OtherItemTestData.UUTInfo = gaugeInfo;
        }

        #endregion




        #region 编辑表单

        /// <summary>
        /// Opens the UUT edit dialog on a copy and replaces UUTInfo only when the user confirms and
        /// the edited UUT converts back to flowmeter gauge info.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Rebuilding from BuildInfo creates separate instances, so edits in the dialog do not
            // reach the live UUTInfo before confirmation.
            FLOWDeltaPressureFlowmetersGaugeInfo currentUUTBaseInfo =
                UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as
                    FLOWDeltaPressureFlowmetersGaugeInfo;
            this._tempUUTBaseInfo =
                UUTBaseInfo.LoadUUTInfo(currentUUTBaseInfo.BuildInfo());
            Cal2.DomainModel.UUT tempUut =
                (this._tempUUTBaseInfo as FLOWDeltaPressureFlowmetersGaugeInfo)
                    .ConvertToUUT();
            // The existing calibration profile data is carried over so that the dialog shows it
            // for the copied UUT.
            if (UUTInfo.UUT != null)
                tempUut.CalProfileData = UUTInfo.UUT.CalProfileData;
            EditUUTViewModel editUUTViewModel =
                new EditUUTViewModel(tempUut, null, TestConfiguration.Configuration,
                                     false)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                    IsShowOKBtn = true,
                    IsEnableEditUUTType = false,
                    IsTestProgramEntry = true,
                    IsShowEditBatchButton = false
                };
            // A null or false result leaves dialogResult and UUTInfo unchanged.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, this.PROTestProgramViewModel.View, this.PROTestProgramViewModel.MyWindow);
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                currentUUTBaseInfo =
                    UUTBaseInfo.CreateInstance(tempUut) as FLOWDeltaPressureFlowmetersGaugeInfo;
                if (currentUUTBaseInfo != null)
                    UUTInfo = currentUUTBaseInfo;
            }
        }

        #endregion

        #region 下一校准点

        /// <summary>
        /// Commits the value typed for the current point and stroke, then sets
        /// IsClickSaveValueCommand to release a waiting conversely collection.
        /// </summary>
        public override void NextCalPoint()
        {
            // When the program view model is in conversely calibration mode, nothing is parsed or
            // committed here.
            if (this.PROTestProgramViewModel.IsConverselyCalibration) return;
            double tempValue = 0;
            FLOWDeltaPressureFlowmeters_SingleCyclePointData spdata =
                (UUTTestData as Process_FLOW_DeltaPressureFlowmeters_TestData).SourceProcessData[PointIndex].GetSetPointData
                (CycleIndex - 1);
            if (CurrentTestStroke == TestStroke.Asc)
            {
                // Text that does not parse returns before the flag is set, so the stored number
                // and the waiting collection stay unchanged.
                if (!double.TryParse(spdata.AscUUTValueStr, out tempValue))
                {
                    return;
                }
                spdata.AscUUTValue = tempValue;
                // The string is rewritten in its rounded form, so the text matches the decimal
                // digits of the test data.
                spdata.AscUUTValueStr =
                    DecimalDigitsRound.Round(spdata.AscUUTValue,
                                             UUTTestData.UUTDecimalDigits);
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTValueStr, out tempValue))
                {
                    return;
                }
                spdata.DescUUTValue = tempValue;
                spdata.DescUUTValueStr =
                    DecimalDigitsRound.Round(spdata.DescUUTValue,
                                             UUTTestData.UUTDecimalDigits);
            }
            // The display shows the parsed value for whichever stroke was committed.
            UUTDisplayValue = tempValue;
            IsClickSaveValueCommand = true;
        }

        #endregion

        #region 设置默认值

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            if (UUTTestData != null)
            {
                Process_FLOW_DeltaPressureFlowmeters_TestData temp = UUTTestData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                if (temp != null)
                {
                }
            }
        }

        #endregion

        #endregion
    }
}
