/*
 * Drives calibration of one temperature-controller UUT in the process test program. It seeds
 * tolerance defaults and builds test data from the UUT's profile, building a profile through
 * ProcessProfileWindowViewModel when cloning yields none. AutoCollectData either waits for manual
 * entry or sets the source and polls an instrument recognizer, then stores the reading in the
 * ascending or descending slot of the current point and cycle; NextCalPoint instead stores a typed
 * value. Stopping aborts the collection thread and clears every collecting flag. Recognizer
 * readings are checked against a tolerance derived from the UUT's accuracy type.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Device.Interfaces.Pressure;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    public class TemperatureControllerTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Runs the three-argument constructor first, then sets MultifunctionSource.
        /// </summary>
        public TemperatureControllerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel,
            ConfigurableDevice multSource, ConfigurableDevice autoReader)
            : this(uutInfo, testConfig, ptpViewModel)
        {
            this.MultifunctionSource = multSource; 
           
        }

        public TemperatureControllerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {

        }
        #endregion

        #region Methods

        protected override void InitStationUUTInfo()
        {
            base.InitStationUUTInfo();
            // Defaults the tolerance type and accuracy to the first entry of each list, but only
            // when that list exists and is non-empty. UUTInfo must be a
            // Pro_TemperatureControllerInfo here, since otherwise the as-cast gives null.
            if (PROTestProgramViewModel.AccuracyTypeList != null && PROTestProgramViewModel.AccuracyTypeList.Count > 0)
                (UUTInfo as Pro_TemperatureControllerInfo).ToleranceType = PROTestProgramViewModel.AccuracyTypeList.FirstOrDefault();
            if (PROTestProgramViewModel.AccuracyList != null && PROTestProgramViewModel.AccuracyList.Count > 0)
                (UUTInfo as Pro_TemperatureControllerInfo).FullScaleAccuracy = PROTestProgramViewModel.AccuracyList.FirstOrDefault();
        }

        public override void OnStoppingCalibration()
        {
            try
            {
                // Aborts the collection thread only if it exists and has not already stopped. The
                // empty catch swallows any exception in this method, so stopping never throws.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                    autoCalibrationThread.Abort();
                CanStartAutoCalibration = false;
                IsCalibrating = IsShowDisplayValueCollentionPanel = IsCollecting = IsOnceCollectionFinished = false;
                if (this.UUTTestData != null)
                {
                    var td = this.UUTTestData as Pro_TemperatureController_TestData;
                    if (td != null)
                    {
                        if (td.SourceProcessData != null)
                        {
                            // Clears both collecting flags on every set point of every source
                            // point, skipping points without a list, so no point is left marked as
                            // collecting.
                            foreach (Pro_SetPointData_Base sp in td.SourceProcessData)
                            {
                                if (sp.SetPointDataList == null)
                                    continue;
                                sp.SetPointDataList.ToList().ForEach(t =>
                                {
                                    t.IsAscCollecting = t.IsDescCollecting = false;
                                });
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public override void AutoCollectData()
        {
            // CycleIndex is 1-based while GetSetPointData takes a 0-based index, so cycle 1 reads
            // entry 0.
            var setPointData = ((Pro_TemperatureController_TestData)UUTTestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_TemperatureController_SingleCyclePointData;
            var pGaugeInfo = this.UUTInfo as Pro_TemperatureControllerInfo;

            bool isMultiCycle = UUTInfo.DUTProfile.Cycles > 1;
            string cycleTitle = "";
            if (isMultiCycle)
            {
                cycleTitle = string.Format("cyc{0}_", CycleIndex);
            }
            bool isAscCollecting = CurrentTestStroke == TestStroke.Asc;
            double setPoint = CurrentSetPoint.SetPoint;
            this.UUTDisplayUnit = pGaugeInfo.InputSignalUnit.ToString();
            // NaN means no reading yet. When the automatic path gets no value, NaN is what gets
            // stored below.
            this.UUTDisplayValue = double.NaN;
            // Only the collecting flag for the current stroke is set, and both flags are cleared
            // again once the value is stored.
            setPointData.IsAscCollecting = isAscCollecting;
            setPointData.IsDescCollecting = !isAscCollecting;
            #region device reading
            // With no auto reader, the display starts at the set point and the source is driven
            // through the program view model. WaitForManualDataCollection then runs before the
            // value is stored.
            if (this.AutoReader == null)//手动采集
            {
                UUTDisplayValue = setPoint;
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, CurrentSetPoint);
                WaitForManualDataCollection();
            }
            else
            {
                // With an auto reader, the source is set and a fixed 5 s pause passes before
                // ButtonEvent and the first reading.
                ProgramStatus = TestProgramStatus.SettingSource;
                this.AutoControlSourceOutput(this.UUTInfo, this.CurrentSetPoint, true);
                Thread.Sleep(5000);
                this.ButtonEvent();

                IInstrumentRecognizer recognizer = null;
                if (this.AutoReader != null && AutoReader.Reader != null)
                {
                    recognizer = this.AutoReader.Reader;
                }
                // Reading happens only when a recognizer exists and reports IsStartReading.
                // Otherwise neither the value nor NotTappedUUTValueImageFileID is updated, so the
                // previous image ID is stored.
                if (recognizer != null && recognizer.IsStartReading)
                {
                    var start = DateTime.Now;
                    // Polls until a non-NaN value arrives or more than 20 s have passed since
                    // start, sleeping 500 ms between tries. Elapsed time includes each ReadValue
                    // call, so slow reads leave fewer than the roughly 40 tries.
                    while (true)
                    {
                        double value = recognizer.ReadValue(Cal2.Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer.Analysis, TestConfiguration.IntegratedTapperProfile.CollectCount);
                        if (!double.IsNaN(value))
                        {
                            UUTDisplayValue = value;
                            break;
                        }
                        if ((DateTime.Now - start).TotalSeconds > 20)
                        {
                            break;
                        }
                        Thread.Sleep(500);
                    }
                    // The camera image is saved after the loop whether or not a value was found.
                    NotTappedUUTValueImageFileID = SaveCameraImage(recognizer);
                }
            }
            #endregion

            if (CurrentTestStroke == TestStroke.Asc)
            {
                setPointData.AscUUTValue = UUTDisplayValue;
                setPointData.AscImageFileID = NotTappedUUTValueImageFileID;
            }
            else
            {
                setPointData.DescUUTValue = UUTDisplayValue;
                setPointData.DescImageFileID = NotTappedUUTValueImageFileID;
            }
            RaisePropertyChanged(() => this.UUTTestData);
            setPointData.IsAscCollecting = setPointData.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        public override void InitializeTestData()
        {
            // Returns without touching UUTTestData when the UUT range is not valid.
            var pGaugeInfo = this.UUTInfo as Pro_TemperatureControllerInfo;
            if (!pGaugeInfo.IsValialRange())
                return;
            // The clone decides whether a profile must be built. If it is null or not a
            // temperature-controller profile, a profile is built through
            // ProcessProfileWindowViewModel from a configuration holding just this UUT, and the
            // point list is copied onto it before it becomes DUTProfile.
            var profile = ObjectCloner.Clone(pGaugeInfo.DUTProfile) as Pro_TemperatureControllerCalibrationProfile;
            if (profile == null)
            {
                profile = new Pro_TemperatureControllerCalibrationProfile();
                TestConfiguration.UUTObjects.Clear();
                TestConfiguration.UUTObjects.Add(pGaugeInfo);
                ProcessProfileWindowViewModel profileVm = new ProcessProfileWindowViewModel(this.TestConfiguration);
                if (profileVm.ProfileData != null)
                {
                    profileVm.ProfileData.IsCalibrationMode = IsCalibrationMode;
                    if (profileVm.ProfileData.Profile != null)
                    {
                        profileVm.ProfileData.Profile.Points = profileVm.ProfileData.PointProfileVM.PointProfile.Points;
                        pGaugeInfo.DUTProfile = profileVm.ProfileData.Profile;
                    }
                }
            }
            // Test data comes from pGaugeInfo.DUTProfile, which is the new profile when one was
            // just built.
            this.UUTTestData = new Pro_TemperatureController_TestData(pGaugeInfo,
                                                           pGaugeInfo.DUTProfile,
                                                               null);
            if (TestConfiguration.Configuration.CalibrationItemList != null)
            {
                // Only calibration items whose ServiceCondition equals the UUT's are passed in. A
                // null list leaves the items as the constructor set them.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        /// <summary>
        /// Rebuilds the profile through ProcessProfileWindowViewModel and stores it on both the UUT
        /// and TestConfiguration. If ProfileData or its Profile is null, the existing
        /// TestConfiguration.Profile is returned unchanged.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            var pGaugeInfo = this.UUTInfo as Pro_TemperatureControllerInfo;
            // Replaces the shared configuration's UUT list with just this UUT before the profile
            // view model is built from that configuration.
            TestConfiguration.UUTObjects.Clear();
            TestConfiguration.UUTObjects.Add(pGaugeInfo);
            ProcessProfileWindowViewModel profileVm = new ProcessProfileWindowViewModel(this.TestConfiguration);
            if (profileVm.ProfileData != null)
            {
                if (profileVm.ProfileData.Profile != null)
                {
                    profileVm.ProfileData.Profile.Points = profileVm.ProfileData.PointProfileVM.PointProfile.Points;
                    pGaugeInfo.DUTProfile = profileVm.ProfileData.Profile;
                    this.TestConfiguration.Profile = profileVm.ProfileData.Profile;
                }
            }
            return TestConfiguration.Profile;
        }

        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = this.UUTInfo as Pro_TemperatureControllerInfo;
            // With no record, or a record holding neither data set, fresh test data is built from
            // the program's calibration profile. Otherwise as-left data is used in preference to
            // as-found data.
            if (this.CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Pro_TemperatureController_TestData(pGaugeInfo, this.PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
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
            // Whichever source was chosen, its UUTInfo is overwritten with the current UUT.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            if (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList != null)
                OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
      
        }

        public override void NextCalPoint()
        {
            // Nothing is stored here in conversely calibration mode.
            if (PROTestProgramViewModel.IsConverselyCalibration)
                return;
            var spData = ((Pro_TemperatureController_TestData)UUTTestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
            double uutValue;
            // Parses the text typed for the current stroke. Text that does not parse, such as
            // "abc", leaves the value, the display and the save flag untouched; parsable text is
            // stored in that stroke's value and shown.
            if (CurrentTestStroke == TestStroke.Asc)
            {
                if (!double.TryParse(spData.AscUUTValueStr, out uutValue))
                    return;
                spData.AscUUTValue = uutValue;
            }
            else
            {
                if (!double.TryParse(spData.DescUUTValueStr, out uutValue))
                    return;
                spData.DescUUTValue = uutValue;
            }
            UUTDisplayValue = uutValue;
            IsClickSaveValueCommand = true;
        }

        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {

            // Starts as passed, so a NaN value or NaN set point counts as within tolerance without
            // any check.
            var isPassed = true;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                var pGaugeInfo = this.UUTInfo as Pro_TemperatureControllerInfo;
                if (pGaugeInfo != null)
                {
                    double tolerance = 0;
                    // FullSpan treats the accuracy as a percent of the input span: 0.5 with LRV 0
                    // and URV 200 gives |0.5 × 200 / 100| = 1. FixedValue uses the accuracy's
                    // absolute value, and any other type uses it as is, sign included.
                    if (pGaugeInfo.ToleranceType == AccuracyType.FullSpan)
                        tolerance = Math.Abs(pGaugeInfo.FullScaleAccuracy * (pGaugeInfo.InputSignalURV - pGaugeInfo.InputSignalLRV) / 100);
                    else if (pGaugeInfo.ToleranceType == AccuracyType.FixedValue)
                        tolerance = Math.Abs(pGaugeInfo.FullScaleAccuracy);
                    else
                        tolerance = pGaugeInfo.FullScaleAccuracy;
                    isPassed = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                }
                else
                {
                    isPassed = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return isPassed;
        }
        #endregion
    }
}
