/*
 * Runs the calibration of one loop indicator unit on its test panel. AutoCalibration walks every
 * cycle of the profile, doing an ascending pass and then a descending pass over its points. For
 * each point it sets CurrentSetPoint, PointIndex and SelectedSourceProcessData, then hands off to
 * AutoCollectData or ConverselyCalibrationAutoCollectData. Those methods drive the source and
 * block in WaitForManualDataCollection until IsClickSaveValueCommand becomes true, which
 * NextCalPoint can set. CycleIndex, PointIndex and CurrentTestStroke are shared state that must be
 * set before either collect method or NextCalPoint runs, because all three use them to find the
 * per-cycle point entry. OnStoppingCalibration aborts the calibration thread and clears the
 * collecting flags, and other members build test data and edit the unit's info.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using System.Windows.Threading;
using Cal2.Util;
using System.Threading;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DataAccess;



namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 回路指示表ViewModel。
    /// </summary>
    public class LoopIndicatorsTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        /// <summary>
        /// 构造方法。
        /// </summary>
        /// <param name="uutInfo">UUTInfo类。</param>
        /// <param name="testConfig">测试配置。</param>
        /// <param name="ptpViewModel">回路指示表测试程序界面。</param>
        public LoopIndicatorsTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        { }

        /// <summary>
        /// 停止校准方法。
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                #region zzz 停止当前操作 --------------------
                // The thread is aborted only if it exists and is not already stopped; the empty
                // catch below swallows any exception raised anywhere in the stop sequence.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != System.Threading.ThreadState.Stopped)
                { autoCalibrationThread.Abort(); }
                #endregion zzz 停止当前操作 --------------------

                base.CanStartAutoCalibration = false;
                // A single chained assignment sets all four flags to false.
                base.IsCalibrating = base.IsShowDisplayValueCollentionPanel = base.IsCollecting = base.IsOnceCollectionFinished = false;
                if (base.UUTTestData != null)
                {
                    // If the test data is not of the loop indicator type, the cast yields null and
                    // the per-point flags are left as they are.
                    Process_LOOP_Indicators_TestData uutTestData = base.UUTTestData as Process_LOOP_Indicators_TestData;
                    if (uutTestData != null && uutTestData.SourceProcessData != null)
                    {
                        foreach (LOOPIndicators_SetPointData setPointData in uutTestData.SourceProcessData)
                        {
                            if (setPointData.SetPointDataList == null)
                            {
                                continue;
                            }
                            // Clears both stroke flags on every cycle entry of this point, so no
                            // row stays marked as being collected after a stop.
                            setPointData.SetPointDataList.ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 手动采集数据。
        /// </summary>
        public override void ManualCollectData()
        {
            // No second read is started while one is still running.
            if (base.IsCollecting == true) return;
            // The averaging read sleeps, so it runs on its own background thread rather than the
            // caller's; as a background thread it does not keep the process alive.
            Thread collectAsActuallyMeasuringPressureElectricityThread = new Thread(CollectAsActuallyMeasuringPressureElectricity);
            collectAsActuallyMeasuringPressureElectricityThread.IsBackground = true;
            collectAsActuallyMeasuringPressureElectricityThread.Start();
        }

        /// <summary>
        /// 读取被测对象的电学数据。
        /// </summary>
        private void CollectAsActuallyMeasuringPressureElectricity()
        {
            try
            {
                // The returned average is not used here; the call matters for the IsCollecting and
                // IsOnceCollectionFinished flags it sets.
                ReadDutElectricy();
            }
            catch (Exception er)
            {
                Cal2Logger.Instance.Exception(er);
                // ReadDutElectricy resets IsCollecting only after its sleep and average succeed,
                // so it is reset here on failure to let ManualCollectData start again.
                this.IsCollecting = false;
            }
            // Posts an empty action to the UI dispatcher after the read, whether it succeeded or
            // failed.
            base.DispatcherInvoke(() => { });
        }

        /// <summary>
        /// 自动校准执行方法。
        /// </summary>
        public override void AutoCalibration()
        {
            base.IsCalibrating = true;
            base.IsCalibrationFinished = false;
            // All with a predicate that always returns true visits every panel, including this
            // one; each panel must be a ProcessUUTTestPanelViewModelBase, because the cast result
            // is used without a null check.
            base.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var processUUTTestPanelViewModelBase = t as ProcessUUTTestPanelViewModelBase;
                processUUTTestPanelViewModelBase.CanStartAutoCalibration = false;
                return true;
            });

            // The profile supplies the cycle count, the point list and the conversely flag used in
            // the loops below.
            LOOPIndicatorsCalibrationProfile lOOPIndicatorsCalibrationProfile = PROTestProgramViewModel.CalibrationProfile as LOOPIndicatorsCalibrationProfile;
            base.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;
            // If the multimeter range cannot be set, the run ends here, and IsCalibrating and the
            // panels' CanStartAutoCalibration are restored.
            if (!this.PROTestProgramViewModel.SetMultimeterGear(UUTInfo))
            {
                base.IsCalibrating = false;
                base.PROTestProgramViewModel.UUTTestPanels.All(t =>
                {
                    var processUUTTestPanelViewModelBase = t as ProcessUUTTestPanelViewModelBase;
                    processUUTTestPanelViewModelBase.CanStartAutoCalibration = true;
                    return true;
                });
                return;
            }

            for (int cyIndex = 0; cyIndex < lOOPIndicatorsCalibrationProfile.Cycles; cyIndex++)
            {
                // ButtonEvent is called once at the start of each cycle and again after each
                // point.
                base.PROTestProgramViewModel.ButtonEvent();

                // CycleIndex is 1-based; the collect methods and NextCalPoint subtract 1 to pick
                // the cycle entry.
                base.PROTestProgramViewModel.CycleIndex = base.CycleIndex = cyIndex + 1;
                base.PointIndex = -1;
                // Each cycle runs the ascending stroke first and then the descending one.
                Cal2.MetrologyBase.TestStroke[] testStrokes = new Cal2.MetrologyBase.TestStroke[2] { Cal2.MetrologyBase.TestStroke.Asc, Cal2.MetrologyBase.TestStroke.Desc };
                foreach (Cal2.MetrologyBase.TestStroke ts in testStrokes)
                {
                    base.CurrentTestStroke = ts;
                    int pIndex = 0;
                    // The starting index sits one step outside the list: -1 for Asc, so the first
                    // increment gives 0, and Count for Desc, so the first decrement gives Count-1.
                    // With 3 points, Asc visits 0,1,2 and Desc visits 2,1,0.
                    int index = -1;
                    if (ts == Cal2.MetrologyBase.TestStroke.Desc)
                    {
                        index = lOOPIndicatorsCalibrationProfile.Points.Count;
                    }
                    // pIndex is incremented inside the condition, so the body runs exactly
                    // Points.Count times; for 3 points pIndex becomes 1, 2, 3, and then 4 ends the
                    // loop.
                    while (!((pIndex = pIndex + 1) > lOOPIndicatorsCalibrationProfile.Points.Count))
                    {
                        if (ts == Cal2.MetrologyBase.TestStroke.Asc)
                        {
                            index++;
                        }
                        else
                        {
                            index--;
                        }

                        base.PROTestProgramViewModel.CurrentSetPoint = lOOPIndicatorsCalibrationProfile.Points[index];
                        // The same index selects both the profile point and its source data, so
                        // SourceProcessData must match Points in order and count.
                        base.SelectedSourceProcessData = (base.UUTTestData as Process_LOOP_Indicators_TestData).SourceProcessData[index];


                        base.PointIndex = index;
                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                        // The conversely mode reads the value from the source's real output;
                        // otherwise the meter reading is collected through AutoCollectData.
                        if (lOOPIndicatorsCalibrationProfile.IsConverselyCalibration)
                        {
                            ConverselyCalibrationAutoCollectData();
                        }
                        else
                        {
                            AutoCollectData();
                        }
                        // Environment data is read after every point, not once per run.
                        GlobalDAO.GetEnvironmentRealInfo(lOOPIndicatorsCalibrationProfile);
                        base.PROTestProgramViewModel.ButtonEvent();
                    }
                }
            }
            // Runs once, after every cycle and stroke; AssignmentData is called before Calculate.
            base.UUTTestData.AssignmentData();
            base.UUTTestData.Calculate();

            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            base.IsShowDisplayValueCollentionPanel = false;
            base.IsCalibrating = false;
            base.IsCalibrationFinished = true;
            // Re-enables start on every panel; a failed range setting at the top takes the early
            // return instead.
            base.PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                var processUUTTestPanelViewModelBase = t as ProcessUUTTestPanelViewModelBase;
                processUUTTestPanelViewModelBase.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// 自动采集数据方法。
        /// </summary>
        public override void AutoCollectData()
        {
            LOOPIndicatorsGaugeInfo LOOPIndicatorsGaugeInfo = this.UUTInfo as LOOPIndicatorsGaugeInfo;
            LOOPIndicatorsCalibrationProfile LOOPIndicatorsCalibrationProfile = this.PROTestProgramViewModel.CalibrationProfile as LOOPIndicatorsCalibrationProfile;

            // Selects the entry for the current point and cycle; CycleIndex - 1 turns the 1-based
            // cycle into a list position.
            LOOPIndicators_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_Indicators_TestData).SourceProcessData[base.PointIndex].GetSetPointData(base.CycleIndex - 1);

            bool isAscStroke = this.CurrentTestStroke == Cal2.MetrologyBase.TestStroke.Asc;

            this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

            // The source is driven with the set point passed through OutputToInput and tagged with
            // the input unit, not with the raw set point.
            CalibrationPointInfo inCalPoint = new CalibrationPointInfo(LOOPIndicatorsGaugeInfo.OutputToInput(this.PROTestProgramViewModel.CurrentSetPoint.SetPoint), LOOPIndicatorsGaugeInfo.InputUnitStr);

            this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, inCalPoint);
            // The shown value starts at the set point on the ascending stroke. On the descending
            // stroke it starts at the ascending reading for the same point, unless that reading is
            // still NaN.
            if (isAscStroke)
            {
                this.UUTDisplayValue = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
            }
            else
            {
                if (!double.IsNaN(spdata.AscUUTValue))
                    this.UUTDisplayValue = spdata.AscUUTValue;
                else
                    this.UUTDisplayValue = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
            }
            this.UUTDisplayUnit = LOOPIndicatorsGaugeInfo.InputUnitStr;

            // Marks which stroke row of this entry is being collected while the wait below runs.
            spdata.IsAscCollecting = isAscStroke;
            spdata.IsDescCollecting = !isAscStroke;
            // Blocks this worker thread until save is clicked; meanwhile UUTDisplayValue may be
            // overwritten with live multimeter readings.
            this.WaitForManualDataCollection();

            // A value is written only while the stroke's field is still NaN, so a value already
            // stored, such as one parsed by NextCalPoint, is kept. The text form is rounded to
            // UUTDecimalDigits.
            this.DispatcherInvoke(() =>
            {
                if (this.CurrentTestStroke == Cal2.MetrologyBase.TestStroke.Asc)
                {
                    if (double.IsNaN(spdata.AscUUTValue))
                    {
                        spdata.AscUUTValue = this.UUTDisplayValue;
                        spdata.AscUUTValueStr = DecimalDigitsRound.Round(spdata.AscUUTValue, this.UUTTestData.UUTDecimalDigits);
                    }
                }
                else
                {
                    if (double.IsNaN(spdata.DescUUTValue))
                    {
                        spdata.DescUUTValue = this.UUTDisplayValue;
                        spdata.DescUUTValueStr = DecimalDigitsRound.Round(spdata.DescUUTValue, this.UUTTestData.UUTDecimalDigits);
                    }
                }
            });

            RaisePropertyChanged("UUTTestData");
            // The collecting marks are cleared once the value is stored, ready for the next point.
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            this.IsOnceCollectionFinished = false;

        }

        /// <summary>
        /// Loops, calling ButtonEvent and copying any non-empty multimeter value into
        /// UUTDisplayValue, until IsClickSaveValueCommand turns true. The flag is then reset so the
        /// next wait blocks again.
        /// </summary>
        public override void WaitForManualDataCollection()
        {   
            base.PROTestProgramViewModel.IsOpenDataInputPanel = true;
            do
            {
                base.PROTestProgramViewModel.ButtonEvent();

                if (base.PROTestProgramViewModel.CurrentMultimeterValue != null && !base.PROTestProgramViewModel.CurrentMultimeterValue.IsEmpty())
                    base.UUTDisplayValue = base.PROTestProgramViewModel.CurrentMultimeterValue.Value;
            } while (!base.IsClickSaveValueCommand);
            base.IsClickSaveValueCommand = false;
        }

        /// <summary>
        /// 反向校准状态下的自动采集数据，采集仪表显示值。
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            try
            {
                // If the meter range cannot be set, the point is skipped with nothing stored, and
                // AutoCalibration carries on with the next point.
                if (!this.PROTestProgramViewModel.SetMultimeterGear(this.UUTInfo))
                {
                    return;
                }

                LOOPIndicatorsCalibrationProfile LOOPIndicatorsCalibrationProfile = this.PROTestProgramViewModel.CalibrationProfile as LOOPIndicatorsCalibrationProfile;
                LOOPIndicators_SingleCyclePointData spdata = (this.UUTTestData as Process_LOOP_Indicators_TestData).SourceProcessData[base.PointIndex].GetSetPointData(base.CycleIndex - 1);
                LOOPIndicatorsGaugeInfo LOOPIndicatorsGaugeInfo = this.UUTInfo as LOOPIndicatorsGaugeInfo;

                this.PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                var value = this.PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                // Unlike AutoCollectData, the set point is passed to the source as is, without
                // OutputToInput.
                this.PROTestProgramViewModel.AutoControlSourceOutput(this.UUTInfo, this.PROTestProgramViewModel.CurrentSetPoint);
                // When called from AutoCalibration, the same profile flag is already true, so the
                // set point goes to ManualControlProcessValue.
                if (LOOPIndicatorsCalibrationProfile.IsConverselyCalibration)
                    this.PROTestProgramViewModel.ManualControlProcessValue = value;
                else
                    this.UUTDisplayValue = value;
                bool isAscStroke = this.CurrentTestStroke == Cal2.MetrologyBase.TestStroke.Asc;



                this.PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                #region 被测对象显示值获得成功时执行赋值


                spdata.IsAscCollecting = isAscStroke;
                spdata.IsDescCollecting = !isAscStroke;

                this.PROTestProgramViewModel.IsOpenDataInputPanel = true;
               
                this.WaitForManualDataCollection();
                // The stored value comes from RealOutputSource, not from UUTDisplayValue, and it
                // overwrites any earlier reading; if the source value is null or empty, nothing is
                // stored.
                this.DispatcherInvoke(() =>
                {
                    if (this.PROTestProgramViewModel.RealOutputSource != null && !this.PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (this.CurrentTestStroke == Cal2.MetrologyBase.TestStroke.Asc)
                            spdata.AscUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                        else
                            spdata.DescUUTValue = this.PROTestProgramViewModel.RealOutputSource.Value;
                    }
                });
                this.PROTestProgramViewModel.IsOpenDataInputPanel = false;

                #endregion 被测对象显示值获得成功时执行赋值

                RaisePropertyChanged("UUTTestData");
                spdata.IsAscCollecting = spdata.IsDescCollecting = false;

                this.IsOnceCollectionFinished = false;
            }
            catch (Exception er)
            {
                Cal2Logger.Instance.Exception(er);
            }
        }

        /// <summary>
        /// 读取被测对象显示的电学数据方法。
        /// </summary>
        public PhysicalQuantity ReadDutElectricy()
        {
            // Both flags are set before the wait, so ManualCollectData refuses a second read
            // during it.
            this.IsOnceCollectionFinished = false;
            this.IsCollecting = true;
            LOOPIndicatorsCalibrationProfile calPro = this.TestConfiguration.Profile as LOOPIndicatorsCalibrationProfile;
            // The wait grows with CollectionTimes: a value of 4 sleeps 2000 ms. This profile comes
            // from TestConfiguration, not from the program view model.
            Thread.Sleep(calPro.CollectionTimes * 500);
            ObservableCollection<PhysicalQuantity> values = PROTestProgramViewModel.MultimeterValueCollection;
            // Averages every reading in the collection and takes the unit from the first one; if
            // the collection is empty, Average throws, and the caller's catch resets IsCollecting.
            PhysicalQuantity rtv = PhysicalQuantity.CreateRightInstance(values.Select(t => t.Value).Average(), values.FirstOrDefault().Unit);
            this.IsCollecting = false;
            this.IsOnceCollectionFinished = true;
            return rtv;
        }

        public override void InitializeTestData()
        {
            var uutInfo = UUTInfo as LOOPIndicatorsGaugeInfo;
            // Without a profile, UUTTestData is left unchanged.
            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                UUTTestData = new Process_LOOP_Indicators_TestData(uutInfo, (PROTestProgramViewModel.CalibrationProfile), GlobalParam.Instance.PressureTransmitter.Accuracy);
            }
        }


        /// <summary>
        /// 初始化其他项目的数据方法。
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var uutInfo = UUTInfo as LOOPIndicatorsGaugeInfo;
            // && binds tighter than ||, so new data is built when there is no record or when the
            // record has neither As Left nor As Found data; otherwise As Left is preferred over As
            // Found.
            if (CalRecord == null || CalRecord.AsLeftData == null && CalRecord.AsFoundData == null)
            {
                OtherItemTestData = new Process_LOOP_Indicators_TestData(uutInfo, this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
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
            // Whichever source was chosen, it is tied to the current unit info.
            OtherItemTestData.UUTInfo = uutInfo;


        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // _tempUUTBaseInfo is loaded from the built info of UUTInfo, and UUTInfo itself is
            // replaced only after the dialog returns true.
            LOOPIndicatorsGaugeInfo uutInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as LOOPIndicatorsGaugeInfo;
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutInfo.BuildInfo());

            Cal2.DomainModel.UUT uut = (this._tempUUTBaseInfo as LOOPIndicatorsGaugeInfo).ConvertToUUT();
            // The calibration profile data of the current unit is carried onto the unit being
            // edited.
            if(UUTInfo.UUT!=null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            EditUUTViewModel viewModel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            bool? outDialogResult = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", viewModel, this.PROTestProgramViewModel.View, this.PROTestProgramViewModel.MyWindow);

            // dialogResult is changed only on a true result; cancel leaves it as the caller passed
            // it.
            if (outDialogResult.HasValue && outDialogResult.Value)
            {
                dialogResult = true;
                // If the edited unit does not convert to a loop indicator info, UUTInfo stays as
                // it was, although dialogResult is already true.
                uutInfo = UUTBaseInfo.CreateInstance(uut) as LOOPIndicatorsGaugeInfo;
                if (uutInfo != null)
                    UUTInfo = uutInfo;
             }
        } 
        /// <summary>
        /// 当表数据全采集完毕后切换到下一个采集点。
        /// </summary>
        public override void NextCalPoint()
        {
            // In conversely mode this returns without action; values there come from the source
            // output.
            if (this.PROTestProgramViewModel.IsConverselyCalibration)
                return;
            double dectValue = 0;
            // Uses the same point and cycle entry as the collect method that is waiting.
            var spdata = (this.UUTTestData as Process_LOOP_Indicators_TestData).SourceProcessData[base.PointIndex].GetSetPointData(base.CycleIndex - 1);
            if (this.CurrentTestStroke == Cal2.MetrologyBase.TestStroke.Asc)
            {
                // Text that does not parse returns without releasing the wait, so the operator
                // must correct it first.
                if (!double.TryParse(spdata.AscUUTValueStr, out dectValue))
                {
                    return;
                }
                // The parsed number goes into the numeric field, so the dispatcher step in
                // AutoCollectData sees it as set and keeps it.
                spdata.AscUUTValue = dectValue;
            }
            else
            {
                if (!double.TryParse(spdata.DescUUTValueStr, out dectValue))
                {
                    return;
                }
                spdata.DescUUTValue = dectValue;
            }

            this.UUTDisplayValue = dectValue;
            // Setting this flag ends the loop in WaitForManualDataCollection, and the collect
            // method then goes on.
            this.IsClickSaveValueCommand = true;
        }
        /// <summary>
        /// Performs only the null and type checks; no default values are set.
        /// </summary>
        public override void SetDefaultValue()
        {
            if (this.UUTTestData != null)
            {
                Process_LOOP_Indicators_TestData pressureTestData = this.UUTTestData as Process_LOOP_Indicators_TestData;
                if (pressureTestData != null)
                {


                }
            }
        }

    }

}
