/*
 * Runs the calibration of a temperature display unit for one panel of a process test program, in
 * two modes. AutoCalibration walks channels, then cycles, then an ascending and a descending pass
 * over the profile points, and calls AutoCollectData for each point; that method picks
 * digital-gauge, full-range simulation or deviation-point collection. Calibrate is the station
 * mode: it runs the same loops but calls AutoStationCalibration, which sets the source and then
 * waits for a manual save or reads a recognizer until the readings are stable or time runs out.
 * Both modes first set ChannelIndex, CycleIndex, PointIndex and CurrentTestStroke, which the
 * collection methods then read. Both find the point record at ChannelIndex * PointsCount +
 * PointIndex in SetPointDatasToCal, so InitializeTestData must already have built UUTTestData as
 * Pro_JJF1664_2017_TestData.
 */
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class TemperatureDisplayTestPanelViewModel:ProcessUUTTestPanelViewModelBase
    {
        #region 属性

        /// <summary>
        /// Set from the profile's point count at the start of each run, and used as the per-channel
        /// stride into the flattened SetPointDatasToCal list.
        /// </summary>
        private int _PointsCount;
        private bool _IsShowAverageColumn;
        /// <summary>
        /// When the gauge info is cleared to null, the panel falls back to electric-signal data and
        /// drops the unit string, so no unit from the previous gauge stays on screen.
        /// </summary>
        public override UUTBaseInfo UUTInfo
        {
            get { return base.UUTInfo; }
            set
            {
                base.UUTInfo = value;
                if (value == null)
                {
                    IsElectricSignalData = true;
                    UUTUnitString = "";
                }
            }
        }
        /// <summary>
        /// Raises its change notification by property-name string, so the string must match the
        /// property name.
        /// </summary>
        public int PointsCount
        {
            get { return _PointsCount; }
            set { SetPropertyValue(ref _PointsCount, value, "PointsCount"); }
        }

        /// <summary>
        /// Set only in InitialGraph, where it becomes true just when the configured standard type
        /// is JJG.
        /// </summary>
        public bool IsShowAverageColumn
        {
            get { return _IsShowAverageColumn; }
            set
            {
                SetPropertyValue(ref _IsShowAverageColumn, value, () => IsShowAverageColumn);
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Passes everything to the base class and only turns on the channel configuration display.
        /// </summary>
        public TemperatureDisplayTestPanelViewModel(UUTBaseInfo uutInfo,Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            IsShowChannelConfig = true;
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// Aborts the auto-calibration thread if it is still running and resets the panel flags. It
        /// then walks every set point, channel and cycle point and clears all four collecting
        /// flags, so no cell stays marked as being collected. Any exception raised during the reset
        /// is caught and discarded, so a stop request does not throw from here.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                // Abort is called only when a thread exists and its state is not already Stopped.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                {
                    autoCalibrationThread.Abort();
                }
                CanStartAutoCalibration = false;
                IsCollecting = IsCalibrating = false;
                IsOnceCollectionFinished = false;
                // 终止采集重置采集状态
                var proc = UUTTestData as Pro_JJF1664_2017_TestData;
                // When the test data is some other type or has no set points, the flag reset is
                // skipped entirely.
                if (proc != null&&proc.SetPointDatas!=null)
                {
                    foreach (var item in proc.SetPointDatas)
                    {
                        if (item.ChannelDataList==null)
                        {
                            // Set points without channel data have no flags to clear.
                            continue;
                        }
                        (item.ChannelDataList).ToList().ForEach(t =>
                        {
                            t.SetPointDataList.ToList().ForEach(s =>
                            {
                                // The two deviation flags exist only on the display-specific cycle
                                // point type, which is why the cast is made before setting them.
                                s.IsAscCollecting = s.IsDescCollecting = false;
                                (s as Pro_Display_SingleCyclePointData).IsAscPositiveDeviationCollecting = false;
                                (s as Pro_Display_SingleCyclePointData).IsDescNegativeDeviationCollecting = false;
                            });
                        });
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 全自动采集
        /// </summary>
        public override void AutoCalibration()
        {
            // Marks this panel as calibrating, then blocks starting on every panel. All with a
            // lambda that always returns true visits each panel; it is used as a ForEach.
            IsCalibrating = true;
            IsCalibrationFinished = false;
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false;
                return true;
            });

            // Unlike Calibrate, this mode takes the profile from the program view model rather
            // than from UUTInfo.DUTProfile.
            Pro_Display_CalibrationProfile profile = (PROTestProgramViewModel.CalibrationProfile as Pro_Display_CalibrationProfile);

            PointsCount = profile.Points.Count;
            PROTestProgramViewModel.ChannelCount = profile.ChannelsCount;
            // For TDAP devices a 100 ms timer is created once and then reused.
            // CollectDigitalGaugeValue starts it while waiting for valid live data and stops it
            // afterwards.
            if (IsTDAPDevice)
            {
                if (updateUUTLiveDataValidityTimerThread == null)
                {
                    updateUUTLiveDataValidityTimerThread = new System.Timers.Timer(100);
                    updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread_Elapsed;
                }
            }
            // The nesting is channel, then cycle, then the Asc stroke followed by the Desc stroke,
            // then each point in the order of that stroke.
            for (int i = 0; i < profile.ChannelsCount; i++)
            {
                PROTestProgramViewModel.ButtonEvent();
                // The program view model keeps a 1-based channel number for display and switching.
                // The panel's ChannelIndex stays 0-based because it multiplies PointsCount in the
                // flattened index.
                PROTestProgramViewModel.ChannelIndex = i + 1;//新需求，从1开始
                ChannelIndex = i;
                // Hardware channel switching happens only when the profile has more than one
                // channel.
                if (profile.ChannelsCount > 1)
                    PROTestProgramViewModel.SwitchChannel(PROTestProgramViewModel.ChannelIndex);
                for (int j = 0; j < profile.Cycles; j++)
                {
                    PROTestProgramViewModel.ButtonEvent();
                    // CycleIndex is 1-based; the collection code reads cycle data at CycleIndex -
                    // 1.
                    PROTestProgramViewModel.CycleIndex = (CycleIndex = j + 1);
                    PointIndex = -1;

                    var steps = new[] { TestStroke.Asc, TestStroke.Desc };
                    foreach (var st in steps)
                    {
                        CurrentTestStroke = st;

                        // index only counts PointsCount iterations. pointIndex starts at -1 for
                        // Asc so the first point is 0, and at PointsCount for Desc so the first
                        // point is PointsCount - 1. With 3 points, Asc visits 0, 1, 2 and Desc
                        // visits 2, 1, 0.
                        int index = 0;
                        int pointIndex = -1;
                        if (st == TestStroke.Desc)
                        {
                            pointIndex = PointsCount;
                        }
                        while ((index = index + 1) <= PointsCount)
                        {
                            if (st == TestStroke.Asc)
                            {
                                pointIndex++;
                            }
                            else
                            {
                                pointIndex--;
                            }

                            PROTestProgramViewModel.CurrentSetPoint = profile.Points[pointIndex];
                            // Flattened lookup: with 5 points per channel, the second channel
                            // (ChannelIndex 1) at point 2 reads element 1 * 5 + 2 = 7.
                            SelectedSourceProcessData = (UUTTestData as Pro_JJF1664_2017_TestData).SetPointDatasToCal[ChannelIndex * PointsCount + pointIndex];
                            PointIndex = pointIndex;
                            // AutoCollectData reads ChannelIndex, PointIndex, CycleIndex and
                            // CurrentTestStroke, so these must be set before this call.
                            AutoCollectData();
                            GlobalDAO.GetEnvironmentRealInfo(profile);
                            // A point's channel data is calculated only after its descending
                            // reading, when both strokes of the current cycle have been collected.
                            // SetPointDatas is indexed by point and then by channel, unlike the
                            // flattened SetPointDatasToCal.
                            if (st == TestStroke.Desc)
                            {
                                Pro_Display_ChannelData cd = ((UUTTestData as Pro_JJF1664_2017_TestData).SetPointDatas[pointIndex].GetChannelData(i) as Pro_Display_ChannelData);
                                cd.Calculate();
                            }
                            PROTestProgramViewModel.ButtonEvent();
                        }
                    }
                }
            }
            // Once every channel and cycle has been collected, the data is assigned and then
            // calculated over the whole test record.
            UUTTestData.AssignmentData();
            UUTTestData.Calculate();
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;
            IsCalibrating = false;
            IsCalibrationFinished = true;
            // Re-enables auto calibration on every panel, matching the block placed at the start.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ProcessUUTTestPanelViewModelBase proc = t as ProcessUUTTestPanelViewModelBase;
                proc.CanStartAutoCalibration = true;
                return true;
            });
        }

        /// <summary>
        /// Description:采集数据
        /// </summary>
        public override void AutoCollectData()
        {
            // If the multimeter gear cannot be set, the method returns before touching the source
            // or any collecting flag.
            if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo))
            {
                return;
            }
            (PROTestProgramViewModel as TemperatureDisplayTestProgramViewModel).IsShowDeviationValue = false;
            var uutInfo = UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            // Picks the single-cycle record of the current cycle from the point found by the
            // flattened channel and point index.
            var spdata = ((UUTTestData as Pro_JJF1664_2017_TestData).SetPointDatasToCal[ChannelIndex * PointsCount + PointIndex] as Pro_SetPointData_Base).GetSetPointData(CycleIndex - 1);//自动控制源
            bool isAscending = CurrentTestStroke == TestStroke.Asc;
            // Digital gauges take the source output as the standard. Full-range simulation gauges
            // take a single Zero reading. Other analog gauges take deviation readings around the
            // set point.
            if (uutInfo.IsDigitalGauge == true)//数字温度计以采集源输出值为标准
            {
                //未在源控制界面选择发生器时，PROTestProgramViewModel.IsConverselyCalibration的值为空导致流程出错，现屏蔽该控制操作弹框
                PROTestProgramViewModel.IsConverselyCalibration = false;
                CollectDigitalGaugeValue(spdata);
            }
            else if (uutInfo.IsFullRangeSimulationGauge == true)//满度无偏差温度显示仪以指针显示值为源
            {
                CollectSimulationGaugeValue(spdata, "Zero", 0, uutInfo);
            }
            else
            {
                //模拟温度显示仪
                (PROTestProgramViewModel as TemperatureDisplayTestProgramViewModel).IsShowDeviationValue = true;
                // Desc collects Negative then Zero, and Asc collects Zero then Positive. Each
                // point in a cycle therefore gets four readings: Asc zero, Asc positive, Desc
                // negative and Desc zero.
                if (!isAscending)//顺序，槽在采集完顺向的偏差点以后清空计算
                    CollectSimulationGaugeValue(spdata, "Negative", uutInfo.NegativeDeviationValue, uutInfo);
                CollectSimulationGaugeValue(spdata, "Zero", 0, uutInfo);
                if (isAscending)
                    CollectSimulationGaugeValue(spdata, "Positive", uutInfo.PositiveDeviationValue, uutInfo);
            }
            // After the readings, the view is notified, the stroke collecting flags are cleared
            // and the cycle point is recalculated.
            RaisePropertyChanged("UUTTestData");
            spdata.IsAscCollecting = (spdata.IsDescCollecting = false);
            IsOnceCollectionFinished = false;
            (spdata as Pro_Display_SingleCyclePointData).Calculate();
        }
        /// <summary>
        /// 采集模拟温度显示仪
        /// </summary>
        /// <param name="spdata"></param>
        /// <param name="deviationType"></param>
        /// <param name="value">偏差值</param>
        /// <param name="uutInfo"></param>
        private void CollectSimulationGaugeValue(Pro_SingleCyclePointData_Base spdata, string deviationType, double value, Pro_TemperatureDisplayGaugeInfo uutInfo)
        {
            PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;//关闭数字对应偏差值的显示
            (PROTestProgramViewModel as TemperatureDisplayTestProgramViewModel).DeviationValue = value;
            var cycPointData = spdata as Pro_Display_SingleCyclePointData;
            Pro_Display_CalibrationProfile profile = (PROTestProgramViewModel.CalibrationProfile as Pro_Display_CalibrationProfile);
            // Source target equals set point plus deviation. For example, set point 100 with
            // positive deviation 2 sends 102, and the Zero case passes 0 and sends 100.
            double real = PROTestProgramViewModel.CurrentSetPoint.SetPoint + value;
            string unit = PROTestProgramViewModel.CurrentSetPoint.Unit;
            CalibrationPointInfo pointInfo = new CalibrationPointInfo(real, unit);
            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, pointInfo);
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            // For Negative and Positive exactly one deviation flag is set and the stroke flags are
            // cleared. Zero sets only the flag of the current stroke and leaves the deviation
            // flags untouched.
            switch (deviationType)
            {
                case "Negative":
                    cycPointData.IsDescNegativeDeviationCollecting = true; spdata.IsAscCollecting = false; spdata.IsDescCollecting = false; cycPointData.IsAscPositiveDeviationCollecting = false;
                    break;
                case "Zero":
                    spdata.IsAscCollecting = (CurrentTestStroke == TestStroke.Asc); spdata.IsDescCollecting = (CurrentTestStroke == TestStroke.Desc);
                    break;
                case "Positive":
                    cycPointData.IsDescNegativeDeviationCollecting = false; spdata.IsAscCollecting = false; spdata.IsDescCollecting = false; cycPointData.IsAscPositiveDeviationCollecting = true;
                    break;
            }
            // The values below are written only after this wait returns.
            WaitForManualDataCollection();
            // The Asc branch handles Zero and Positive and the Desc branch handles Zero and
            // Negative, matching the order in which AutoCollectData requests them. Outside test
            // mode nothing is written here.
            DispatcherInvoke(new Action(() =>
            {
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    if(SystemTestDevice.IsTestMode)
                    {
                        switch (deviationType)
                        {
                            case "Zero":
                                cycPointData.AscRefEMFZeroDeviationValue = uutInfo.TemperatureToEMF(pointInfo.SetPoint);
                                break;
                            case "Positive":
                                cycPointData.AscRefEMFPositiveDeviationValue = uutInfo.TemperatureToEMF(pointInfo.SetPoint);
                                break;
                        }
                    }
                }
                else
                {
                    if (SystemTestDevice.IsTestMode)
                    {
                        switch (deviationType)
                        {
                            case "Zero":
                                cycPointData.DescRefEMFZeroDeviationValue = uutInfo.TemperatureToEMF(PROTestProgramViewModel.CurrentSetPoint.SetPoint);
                                break;
                            case "Negative":
                                cycPointData.DescRefEMFNegativeDeviationValue = uutInfo.TemperatureToEMF(PROTestProgramViewModel.CurrentSetPoint.SetPoint);
                                break;
                        }
                    }
                }
            }));
            // Only the deviation flags are cleared here; the Zero case keeps the stroke flag set
            // until AutoCollectData resets both.
            switch (deviationType)
            {
                case "Negative":
                    cycPointData.IsDescNegativeDeviationCollecting = false;
                    break;
                case "Zero":
                    break;
                case "Positive":
                    cycPointData.IsAscPositiveDeviationCollecting = false;
                    break;
            }
        }

        /// <summary>
        /// 数字温度计自动化采集
        /// </summary>
        /// <param name="spdata"></param>
        private void CollectDigitalGaugeValue(Pro_SingleCyclePointData_Base spdata)
        {
            var uutInfo = UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            var setPoint = PROTestProgramViewModel.CurrentSetPoint.SetPoint;
            var isAscending = CurrentTestStroke == TestStroke.Asc;
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, PROTestProgramViewModel.CurrentSetPoint);
            spdata.IsAscCollecting = isAscending;
            spdata.IsDescCollecting = !isAscending;
            if (IsTDAPDevice)
            {
                // The limit time is recorded just before the validity timer starts, once for each
                // point.
                liveDataLimitTime = DateTime.Now;
                updateUUTLiveDataValidityTimerThread.Start();
                while (true)
                {
                    if (IsLiveDataValid)
                    {
                        break;
                    }
                    WaitForManualDataCollection();
                    Thread.Sleep(100);
                }
            }
            else
            {
                WaitForManualDataCollection();
            }
            DispatcherInvoke(new Action(() =>
                {
                    // Non-TDAP devices skip the write, so their value has to come from the manual
                    // collection.
                    if (!IsTDAPDevice)
                    {
                        return;
                    }
                    if (CurrentTestStroke == TestStroke.Asc)
                    {
                        spdata.AscUUTValue = UUTLiveData;
                    }
                    else
                    {
                        spdata.DescUUTValue = UUTLiveData;
                    }
                }));
            // Stopping the timer and resetting validity means the next point's loop cannot exit on
            // the previous point's valid flag.
            if (updateUUTLiveDataValidityTimerThread != null)
            {
                updateUUTLiveDataValidityTimerThread.Stop();
                IsLiveDataValid = false;
            }
        }

        /// <summary>
        /// If TestConfiguration is null, the ?. comparison gives false, so the traditional branch
        /// runs. The non-traditional branch needs a DUTProfile and builds test data from it with no
        /// accuracy value. The traditional branch needs the program's calibration profile and uses
        /// the pressure transmitter accuracy. In JJG mode both branches set IsJJF1664 and load the
        /// calibration items whose service condition matches the gauge; otherwise they pass null.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestConfiguration?.UsingTraditionalModel == false)
            {
                // Without a DUT profile the method returns and the existing UUTTestData is kept.
                if (UUTInfo.DUTProfile == null) { return; }
                if ((UUTInfo as Pro_TemperatureDisplayGaugeInfo).IsDigitalGauge == false)
                {
                    // Non-digital gauges get the sub type with this ID; FirstOrDefault leaves
                    // SubUUTType null if no such entry exists.
                    UUTInfo.SubUUTType = UUTInfo.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40006010);
                }
                UUTTestData = new Pro_JJF1664_2017_TestData((UUTInfo as Pro_TemperatureDisplayGaugeInfo), UUTInfo.DUTProfile, null);

                if (UUTTestData is Pro_JJF1664_2017_TestData)
                {
                    if ((UUTTestData as Pro_JJF1664_2017_TestData).IsJJGMode)
                    {
                        (UUTTestData as Pro_JJF1664_2017_TestData).IsJJF1664 = true;
                        UUTTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == UUTInfo.ServiceCondition)));
                    }
                    else
                    {
                        UUTTestData.InitialCalibrationItems(null);
                    }
                }
            }
            else
            {
                // With no calibration profile, UUTTestData is left as it was.
                if (PROTestProgramViewModel.CalibrationProfile != null)
                {
                    UUTTestData = new Pro_JJF1664_2017_TestData((UUTInfo as Pro_TemperatureDisplayGaugeInfo), PROTestProgramViewModel.CalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);

                    if (UUTTestData is Pro_JJF1664_2017_TestData)
                    {
                        if ((UUTTestData as Pro_JJF1664_2017_TestData).IsJJGMode)
                        {
                            (UUTTestData as Pro_JJF1664_2017_TestData).IsJJF1664 = true;
                            UUTTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == UUTInfo.ServiceCondition)));
                        }
                        else
                        {
                            UUTTestData.InitialCalibrationItems(null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 实操流程初始化其他条目的数据
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            //初始化其他条目检定  不存在历史数据时 历史记录实体为null
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Pro_JJF1664_2017_TestData(pGaugeInfo, PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                var temp = OtherItemTestData as Pro_JJF1664_2017_TestData;
                if (temp != null)
                {
                    if (temp.IsJJGMode)
                    {
                        temp.IsJJF1664 = true;
                    }
                }
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }

            // The current gauge info is attached even when the data comes from the stored record.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            var proc = OtherItemTestData as Pro_JJF1664_2017_TestData;
            if (proc != null && proc.IsJJGMode)
                OtherItemTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 重写编辑表计信息
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            var cloneUUT = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_TemperatureDisplayGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(cloneUUT.BuildInfo());
            var uut = (_tempUUTBaseInfo as Pro_TemperatureDisplayGaugeInfo).ConvertToUUT();
            // The edited UUT keeps the existing profile data, so editing the gauge does not drop
            // its calibration profile.
            if (UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            var vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title=LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };
            bool? b = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            if (b.HasValue && b.Value)
            {
                dialogResult = true;
                // When CreateInstance does not yield a temperature display gauge info,
                // dialogResult is still true but UUTInfo is not replaced.
                var tempUUT = UUTBaseInfo.CreateInstance(uut) as Pro_TemperatureDisplayGaugeInfo;
                if (tempUUT != null)
                {
                    UUTInfo = tempUUT;
                    // Re-derives the input electric unit from the new gauge info after the
                    // replacement.
                    SetUUTInputElectricUnit(UUTInfo);

                }
            }
        }
        /// <summary>
        /// Ends the manual wait loop in AutoStationCalibration, which polls this flag.
        /// </summary>
        public override void NextCalPoint()
        {
            IsClickSaveValueCommand = true;
        }
        /// <summary>
        /// Padding is applied only when the test data is the Pro_JJF1664_2017_TestData type.
        /// </summary>
        public override void SetDefaultValue()
        {
            if (UUTTestData != null)
            {
                var uuttestData = UUTTestData as Pro_JJF1664_2017_TestData;
                if (uuttestData != null)
                {
                    uuttestData.PaddingTestData();
                }
            }
        }
        /// <summary>
        /// Input step equals one tenth of the resolution, rounded to 7 decimals, and the decimal
        /// count chosen from it indexes the format table, which covers 0 to 7 digits. For example,
        /// with resolution 0.1 the step is 0.01; if GetDataDigits gives 2, the format is "0.00" and
        /// the interval string becomes ".01".
        /// </summary>
        public override void SetUUTDataFormat()
        {
            var uutInfo = UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            double interval = Math.Round(uutInfo.Resolution / 10, 7);
            int decimalDigits = DecimalDigitsRound.GetDataDigits(interval);
            string[] uutFormat = new string[]{
               "0","0.0","0.00","0.000","0.0000","0.00000","0.000000","0.0000000"
            };
            UUTDataInputInterval = DecimalDigitsRound.Round(interval, decimalDigits).Replace("0.", ".");
            UUTDataInputFormat = uutFormat[decimalDigits];
        }

        /// <summary>
        /// Works on a cloned configuration that holds only this gauge. The existing DUT profile is
        /// reused unless the gauge reports that it needs updating; otherwise a profile view model
        /// is built and its profile is stored on the gauge. The result is always the gauge's
        /// DUTProfile after that step.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            var tc = TestConfiguration.Clone();
            tc.UUTObjects.Clear();
            tc.UUTObjects.Add(UUTInfo);
            if (UUTInfo.DUTProfile != null && !(UUTInfo as Pro_TemperatureDisplayGaugeInfo).IsNeedUpdateProfile())
            {
                tc.Profile = UUTInfo.DUTProfile;
            }
            else
            {
                var vm = new ProcessProfileWindowViewModel(tc);
                // If the view model yields no profile, DUTProfile keeps its previous value, which
                // may be null.
                if (vm.ProfileData != null)
                {
                    if (vm.ProfileData.Profile != null)
                    {
                        // An empty point list is replaced by the point profile's points. A null
                        // list is not, because ?. makes the comparison false.
                        if (vm.ProfileData.Profile.Points?.Count == 0)
                            vm.ProfileData.Profile.Points = vm.ProfileData.PointProfileVM.PointProfile.Points;
                        UUTInfo.DUTProfile = vm.ProfileData.Profile;
                    }
                }
            }
            return this.UUTInfo.DUTProfile;
        }

        /// <summary>
        /// Station mode: it checks that the devices are online, initializes on the dispatcher and
        /// sets the multiplex channel. It then runs the channel, cycle, stroke and point loops,
        /// calling AutoStationCalibration for each point. IsContinueRunning is checked at every
        /// loop level so a stop unwinds all loops. Only a full run assigns, calculates and calls
        /// StopCalibration(true). A MachineException stops without logging, and any other exception
        /// is logged before stopping with false.
        /// </summary>
        public override void Calibrate()
        {
            try
            {
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                if (!ValidTestSolutionDeviceOnlineStatus())
                {
                    StopStationCalibration();
                    return;
                }
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                // InitializeCalibration and the 1 s pause both run inside the dispatcher call,
                // before any status or loop variable is set.
                DispatcherInvoke(new Action(() =>
                    {
                        InitializeCalibration();
                        Thread.Sleep(1000);
                    }));
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                ProgramStatus = TestProgramStatus.Calibrating;
                // Station mode reads the profile from the gauge's DUTProfile, which
                // CreateCalibrationProfile fills.
                Pro_Display_CalibrationProfile profile = (UUTInfo.DUTProfile as Pro_Display_CalibrationProfile);
                PointsCount = profile.Points.Count;
                //初始化检定相关变量
                IsCalibrating = true;
                IsCalibrationFinished = false;
                ChannelCount = profile.ChannelsCount;
                CycleCount = profile.Cycles;
                PROTestProgramViewModel.ChannelCount = ChannelCount;

                // 台体的多路开关处于隔离模式才产生通道切换界面,过程标准器隔离模式不支持
                if (MultiplexChannelDevice != null && MultiplexChannelDevice.CommInstance != null)
                {
                    if (!MultiplexChannelDevice.CommInstance.IsVirtualed)
                    {
                        (MultiplexChannelDevice.CommInstance as Cal2.Device.Interfaces.Electrics.IMultiplexChannelSwitch).SwitchChannel(ChannelInfo);
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALWIRECHANGETIP"), this.PanelName));
                    }
                }
                //遍历每个通道
                for (int i = 0; i < profile.ChannelsCount; i++)
                {
                    ButtonEvent();
                    PROTestProgramViewModel.ChannelIndex = i + 1;
                    ChannelIndex = i;
                    if (!IsContinueRunning())
                    {
                        break;
                    }
                    // With several channels, a modal message naming the 1-based channel is shown
                    // before each channel starts.
                    if (ChannelCount > 1)
                    {
                        ShowModalInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCHANNELMESSAGE"), (ChannelIndex + 1)));
                    }
                    ProgramStatus = TestProgramStatus.Calibrating;
                    
                    //遍历每个循环
                    for (int j = 0; j < profile.Cycles; j++)
                    {
                        CycleIndex = j + 1;
                        PointIndex = 0;
                        var steps = new[] { TestStroke.Asc, TestStroke.Desc };
                        foreach (var st in steps)
                        {
                            CurrentTestStroke = st;
                            int index = 0;
                            int pointIndex = -1;
                            if (st == TestStroke.Desc)
                            {
                                pointIndex = PointsCount;
                            }
                            while ((index = index + 1) <= PointsCount)
                            {
                                if (st == TestStroke.Asc)
                                    pointIndex++;
                                else
                                    pointIndex--;
                                CurrentSetPoint = profile.Points[pointIndex];
                                PointIndex = pointIndex;
                                // The stop check comes before the point is collected. The break
                                // leaves only the point loop; the Desc stroke then breaks at its
                                // first check, and the cycle and channel checks below finish
                                // unwinding.
                                if (!IsContinueRunning())
                                {
                                    break;
                                }
                                //服务器进行自动数采
                                AutoStationCalibration();

                                GlobalDAO.GetEnvironmentRealInfo(profile);
                                if (st == TestStroke.Desc)
                                {
                                    Pro_Display_ChannelData cd = ((UUTTestData as Pro_JJF1664_2017_TestData).SetPointDatas[pointIndex].GetChannelData(i) as Pro_Display_ChannelData);
                                    cd.Calculate();
                                }
                                ButtonEvent();
                            }
                        }
                        if (!IsContinueRunning())
                        {
                            break;
                        }
                    }

                    if (!IsContinueRunning())
                    {
                        break;
                    }
                }//遍历每个通道结束
                // A stopped run returns here without assigning or calculating the test data and
                // without calling StopCalibration.
                if (!IsContinueRunning())
                {
                    return;
                }
                UUTTestData.AssignmentData();
                UUTTestData.Calculate();
                StopCalibration(true);
            }
            catch (Cal2.Exceptions.MachineException)
            {
                //此类异常，实验设备未初始化，不需要显示实验设备初始化状态。
                StopCalibration(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopCalibration(false);
            }
        }
        /// <summary>
        /// 自动化采集客户服务器模式
        /// </summary>
        public void AutoStationCalibration()
        {
            ProgramStatus = TestProgramStatus.SettingSource;
            if (!AutoControlSourceOutput(UUTInfo, CurrentSetPoint, true))
            {
                string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR_MESSAGE");
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), message) == MessageBoxResult.Yes)
                {
                    StopCalibration(false);
                    return;
                }
            }
            Thread.Sleep(100);

            // NaN marks the value as not yet read; if the recognizer never reads, NaN is what gets
            // stored.
            UUTDisplayValue = double.NaN;
            SelectedSourceProcessData = (UUTTestData as Pro_JJF1664_2017_TestData).SetPointDatasToCal[ChannelIndex * PointsCount + PointIndex];
            var uutInfo = UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            var spdata = (SelectedSourceProcessData as Pro_Display_ChannelData).GetSetPointData(CycleIndex - 1);//自动控制源
            var setPoint = CurrentSetPoint.SetPoint;

            #region 计算允许偏差值和稳定性值

            var allowDeviation = PROTestProgramViewModel.StationSetting.AllowDeviationParameter;
            // Allowed deviation is a percentage of the input span. A parameter of 5 with input 0
            // to 200 gives 10, so only readings within 10 of the set point are fed to the
            // collector.
            allowDeviation = allowDeviation * Math.Abs(uutInfo.InputSignalURV - uutInfo.InputSignalLRV) / 100;
            // Using 1 in place of a zero set point keeps the stability band from being zero. A
            // parameter of 0.5 at set point 0 gives 0.005, which is then raised to the resolution,
            // for example 0.1. A negative set point yields a negative band, which the same floor
            // also raises to the resolution.
            var center = setPoint == 0 ? 1 : setPoint;
            var stability = (PROTestProgramViewModel.StationSetting.StabilityParameter / 100 * center);//考虑范围小的值的稳定性判断
            if (stability < uutInfo.Resolution)
            {
                stability = uutInfo.Resolution;
            }
            #endregion

            // A new collector is made for each point, so readings from earlier points cannot count
            // towards stability here.
            dataCollector = new Cal2.MetrologyBase.DataCollector(stability, PROTestProgramViewModel.StationSetting.LimitDataSize, new TimeSpan(0, 0, 1));
            var maxDelayTime = PROTestProgramViewModel.StationSetting.LimitCollectionTime;
            //非传输设备检测点的采集时限由客户端手动控制源操作时间控制
            if (!IsMultifunctionSourceValid)
                maxDelayTime = PROTestProgramViewModel.StationSetting.MaxDelayTimeOfManualControl;
            //自动采集查找是否超时限使用的时间变量
            CountdownTSpan = new TimeSpan(0, 0, maxDelayTime);
            maxDelayTimeSpan = new TimeSpan(0, 0, maxDelayTime);
            if (AutoReader == null)
            {
                // Manual mode: the stroke flag shows which column is being collected. The loop
                // polls every 10 ms and pumps UI events until the save command is clicked or the
                // run stops; no value is written by this method.
                spdata.IsAscCollecting = CurrentTestStroke == TestStroke.Asc;
                spdata.IsDescCollecting = CurrentTestStroke == TestStroke.Desc;
                ProgramStatus = TestProgramStatus.WaitForManualCollectingData;
                IsClickSaveValueCommand = false;
                do
                {
                    ButtonEvent();
                    Thread.Sleep(10);
                    DispatcherHelper.DoEvents();
                    if (!IsContinueRunning())
                    {
                        break;
                    }
                } while (!IsClickSaveValueCommand);
            }
            else
            {
                // An offline reader pauses the station before any reading is attempted.
                if (!IsAutoReaderOnLine())
                {
                    PauseStationCalibration();
                }
                ButtonEvent();

                IInstrumentRecognizer recognizer = null;
                if (AutoReader != null && AutoReader.Reader != null)
                {
                    recognizer = AutoReader.Reader;
                }
                if (recognizer != null)
                {
                    // Reading happens only if the recognizer has been started; otherwise no value
                    // or image is taken and UUTDisplayValue stays NaN.
                    if (recognizer.IsStartReading)
                    {
                        StartCountdown = DateTime.Now;
                        while (true)
                        {
                            ButtonEvent();
                            if (!IsContinueRunning())
                            {
                                break;
                            }
                            ProgramStatus = TestProgramStatus.WaitForStable;
                            double v = recognizer.ReadValue(Cal2.Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer.Analysis,
                                TestConfiguration.IntegratedTapperProfile.CollectCount);
                            System.Diagnostics.Debug.WriteLine(string.Format("{0}:{1}", System.DateTime.Now.ToString(), v));
                            if (!double.IsNaN(v))
                            {
                                // Readings outside the allowed deviation are not added, but
                                // stability is still checked on what was collected before.
                                if (Math.Abs(v - setPoint) <= allowDeviation)
                                {
                                    dataCollector.Add(v);
                                }
                                if (dataCollector.IsStable)
                                {
                                    UUTDisplayValue = v;
                                    break;
                                }
                            }

                            #region 自动采集时限控制逻辑

                            // When the limit is reached and the reader is online, the last reading
                            // is accepted even if it is NaN or not stable. An offline reader
                            // pauses the station instead, in both branches.
                            if (CountdownTSpan.TotalSeconds <= 0)//到达时限
                            {
                                if (!IsAutoReaderOnLine())//非客户自动模式，强制停机计算当前值
                                {
                                    PauseStationCalibration();
                                }
                                else//真实客户自动模式退出
                                {
                                    UUTDisplayValue = v;
                                    break;
                                }
                            }
                            else//未到达时限
                            {
                                if (!IsAutoReaderOnLine())//未到达时限，未达到客户自动模式强制暂停采集
                                {
                                    PauseStationCalibration();
                                }
                            }

                            #endregion
                        }
                        ButtonEvent();
                        // The camera image is saved after the loop ends, whether it ended by
                        // stability, time limit or stop.
                        NotTappedUUTValueImageFileID = SaveCameraImage(recognizer);

                    }
                }
                if (!IsContinueRunning())
                {
                    return;
                }
                ProgramStatus = TestProgramStatus.CollectingData;
                Thread.Sleep(200);
                // Value and image ID go to the Asc or Desc column according to the current stroke.
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    spdata.AscUUTValue = UUTDisplayValue;
                    spdata.AscImageFileID = NotTappedUUTValueImageFileID;
                }
                else
                {
                    spdata.DescUUTValue = UUTDisplayValue;
                    spdata.DescImageFileID = NotTappedUUTValueImageFileID;
                }
            }
            spdata.IsAscCollecting = spdata.IsDescCollecting = false;
            RaisePropertyChanged("UUTTestData");
        }
        /// <summary>
        /// 重写，校验容差范围
        /// </summary>
        /// <param name="value"></param>
        /// <param name="setPoint"></param>
        /// <param name="toleranceMultiple"></param>
        /// <returns></returns>
        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            var b = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                var uut = UUTInfo as Pro_TemperatureDisplayGaugeInfo;
                if (uut != null)
                {
                    double fullScaleAccuracy = 0;
                    if (uut.Accuracy.Type == Cal2.MetrologyBase.AccuracyType.FullSpan)
                        fullScaleAccuracy = Math.Abs(uut.FullScaleAccuracy * (uut.InputSignalURV - uut.InputSignalLRV) / 100.0);
                    else if (uut.Accuracy.Type == Cal2.MetrologyBase.AccuracyType.FixedValue)
                        fullScaleAccuracy = Math.Abs(uut.FullScaleAccuracy);
                    else
                        fullScaleAccuracy = uut.FullScaleAccuracy;
                    b = IsWithinTolerance(value, setPoint, fullScaleAccuracy, toleranceMultiple);
                }
                else
                {
                    b = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return b;
        }
        /// <summary>
        /// 当字段隐藏时，清空字段数据
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                Station.UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                Station.UUT.SampleNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                Station.UUT.DUTNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                Station.UUT.ReserveNoOne = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                Station.UUT.ReserveNoTwo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                Station.UUT.CustomerText = string.Empty; Station.UUT.Customer = null;
            }
            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                Station.UUT.Name = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                Station.UUT.ManufacturerName = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                Station.UUT.Model = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                Station.UUT.CalFee = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                Station.UUT.InstallLocation = string.Empty;
            }

            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                Station.UUT.InstallMode = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                Station.UUT.ConnectionType = string.Empty;
            }
            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                Station.UUT.OtherInformation = string.Empty;
            }
        }
        /// <summary>
        /// 初始化过程温度显示仪曲线图
        /// </summary>
        public override void InitialGraph()
        {
            base.InitialGraph();
            IsShowAverageColumn = PROTestProgramViewModel.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG;
        }
        #endregion
    }
}
