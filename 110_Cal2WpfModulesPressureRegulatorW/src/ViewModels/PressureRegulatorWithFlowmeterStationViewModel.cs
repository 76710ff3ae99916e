/*
 * Prepares, checks and turns into a calibration profile the device data for one station whose
 * device carries a high gauge, a low gauge and two flowmeters. At construction it loads accuracy
 * grades, flow units and medium densities from GlobalParam, and InitializeUUTDefaultValue then
 * uses those lists to fill only the UUT values that are still missing. CreateCalibrationProfile
 * copies the station mode settings into the profile, divides the flow set points and trims each
 * gauge's pressure set points to its rated pressure. Range edits reach OnRangeTextChanged, which
 * recomputes both gauge resolutions and rebuilds the profile only when
 * IsNeedUpdateCalibrationProfileCus reports a difference. The IsValial methods are the validity
 * checks that these steps and callers depend on.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow.Flowmeter;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// Extends the pressure station view model with a second pressure gauge, two flowmeter info
    /// blocks and rated-pressure limits, overriding the default-value, profile-building and
    /// UUT-update hooks of the base class.
    /// </summary>
    public class PressureRegulatorWithFlowmeterStationViewModel : PressureTestProgramStationViewModel
    {
        /// <summary>
        /// Accuracy grades offered for the flowmeters, loaded in Initilize; InitializeFlowmeterInfo
        /// uses it as the allowed set for each flowmeter's ToleranceLevelSelectedItem.
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCNFlowmeter;

        /// <summary>
        /// Medium densities loaded in Initilize; the first entry is the default density for a
        /// flowmeter without one and for a profile without SMDensity.
        /// </summary>
        private ObservableCollection<FlowTransferMediumDensity> _MediumDensityListList;

        private int _CurrentDeviceTabIndex;

        /// <summary>
        /// Bound to LowOrFlowmeter2Check, so toggling the low gauge or second flowmeter option
        /// rebuilds the profile; created in Initilize.
        /// </summary>
        public IDelegateCommand LowOrFlowmeter2CheckCommand { get; private set; }

        public List<AccuracyType> AccuracyTypeList { get; set; }

        /// <summary>
        /// Flow units for the flowmeter signals; its first entry is the default unit that
        /// InitializeFlowUnits gives to a flowmeter with no unit.
        /// </summary>
        public List<Selbera.Domain.Unit> FlowUnitList { get; set; }

        public ObservableCollection<double> AccuracyGradeCNFlowmeter
        {
            get
            {
                return _AccuracyGradeCNFlowmeter;
            }
            set
            {
                // The string passed to SetPropertyValue is the name raised in the change
                // notification, so it must match the property name for bindings to refresh.
                SetPropertyValue(ref _AccuracyGradeCNFlowmeter, value, "AccuracyGradeCNFlowmeter");
            }
        }

        public ObservableCollection<FlowTransferMediumDensity> MediumDensityListList
        {
            get
            {
                return _MediumDensityListList;
            }
            set
            {
                SetPropertyValue(ref _MediumDensityListList, value, "MediumDensityListList");
            }
        }

        public int CurrentDeviceTabIndex
        {
            get
            {
                return _CurrentDeviceTabIndex;
            }
            set
            {
                SetPropertyValue(ref _CurrentDeviceTabIndex, value, "CurrentDeviceTabIndex");
            }
        }

        /// <summary>
        /// Chains to the two-argument constructor with a null auto reader.
        /// </summary>
        public PressureRegulatorWithFlowmeterStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {
            Initilize();
        }

        public PressureRegulatorWithFlowmeterStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            Initilize();
        }

        /// <summary>
        /// Fills the lists that the default-value and profile methods read; where one of them is
        /// still null or empty, the matching default step returns without changing the UUT.
        /// </summary>
        private void Initilize()
        {
            // Replaces the base class grade list with this device's list; InitializeMainTolerance
            // and IsValialAccuracy2 then validate the second gauge's grade against it.
            base.AccuracyGradeCN = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList;
            AccuracyTypeList = AccuracyType.GetJJGAccuracyType();
            FlowUnitList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            AccuracyGradeCNFlowmeter = GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.AccuracyList;
            LowOrFlowmeter2CheckCommand = new DelegateCommand(LowOrFlowmeter2Check);
            MediumDensityListList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList;
        }

        /// <summary>
        /// Runs the base defaults first and then fills only what is still unset, so values the user
        /// already entered survive. SafeValve and IsIgnoreLowPressureGauge become true only when
        /// they have no value. When the extend info is null, both flowmeter calls receive null and
        /// return at once.
        /// </summary>
        protected override void InitializeUUTDefaultValue(Cal2.DomainModel.UUT uut)
        {
            base.InitializeUUTDefaultValue(uut);
            if (!uut.SafeValve.HasValue)
                uut.SafeValve = true;
            if (!uut.IsIgnoreLowPressureGauge.HasValue)
                uut.IsIgnoreLowPressureGauge = true;
            InitializeMainTolerance(uut);
            InitializeFlowUnits(uut);
            InitializePressureUnit(uut);
            InitializeToleranceType(uut);
            InitializeFlowmeterInfo(uut.PressureRegulatorWithFlowmeterExtendInfo?.Flowmeter1Info);
            InitializeFlowmeterInfo(uut.PressureRegulatorWithFlowmeterExtendInfo?.Flowmeter2Info);
        }

        /// <summary>
        /// 将默认准确度等级赋给被校设备项
        /// </summary>
        private void InitializeMainTolerance(Cal2.DomainModel.UUT uut)
        {
            // With no grades loaded, the current grade stays as it is.
            if (AccuracyGradeCN == null || AccuracyGradeCN.Count == 0)
                return;
            // A grade outside the list is replaced by the first grade; for example, with grades
            // 1.0, 1.6 and 2.5 a stored 4.0 becomes 1.0.
            if (!AccuracyGradeCN.Contains(uut.ToleranceLevelSelectedItem2))
            {
                uut.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault();
            }
            else
            {
                // A grade already in the list is reassigned to the equal list entry, which leaves
                // the number unchanged.
                uut.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault(x => Equals(x, uut.ToleranceLevelSelectedItem2));
            }
        }

        private void InitializeFlowUnits(Cal2.DomainModel.UUT uut)
        {
            if (FlowUnitList == null || FlowUnitList.Count == 0)
                return;
            // Each flowmeter gets the first flow unit only when it has no unit set, like the
            // other defaults here, which fill only empty values.
            Selbera.Domain.Unit defaultUnit = FlowUnitList[0];
            // Each flowmeter is handled separately, so a missing extend info or a missing
            // Flowmeter2Info skips only that flowmeter.
            var extendInfo = uut.PressureRegulatorWithFlowmeterExtendInfo;
            if (extendInfo?.Flowmeter1Info != null && (extendInfo.Flowmeter1Info.InputSignalUnitObject == null || extendInfo.Flowmeter1Info.InputSignalUnitObject.IsEmpty()))
                extendInfo.Flowmeter1Info.InputSignalUnitObject = defaultUnit;
            if (extendInfo?.Flowmeter2Info != null && (extendInfo.Flowmeter2Info.InputSignalUnitObject == null || extendInfo.Flowmeter2Info.InputSignalUnitObject.IsEmpty()))
                extendInfo.Flowmeter2Info.InputSignalUnitObject = defaultUnit;
        }

        /// <summary>
        /// Only a null unit is replaced by the global default pressure unit; any unit already set
        /// is kept.
        /// </summary>
        private void InitializePressureUnit(Cal2.DomainModel.UUT uut)
        {
            if (uut.InputSignalUnitObject2 == null)
            {
                uut.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;
            }
        }

        /// <summary>
        /// An Unknow tolerance type on the second gauge becomes VerificationLevel, which is the
        /// type whose grade InitializeMainTolerance has just set.
        /// </summary>
        private void InitializeToleranceType(Cal2.DomainModel.UUT uut)
        {
            if (uut.SelectedToleranceType2 == AccuracyType.Unknow)
            {
                uut.SelectedToleranceType2 = AccuracyType.VerificationLevel;
            }
        }

        /// <summary>
        /// Fills one flowmeter's tolerance type, grade, resolution and density. Each field is
        /// changed only when it is unset or not found in its list.
        /// </summary>
        private void InitializeFlowmeterInfo(FlowmeterGaugeExtendInfo flowmeterInfo)
        {
            if (flowmeterInfo == null)
                return;
            if (flowmeterInfo.SelectedToleranceType == AccuracyType.Unknow)
            {
                flowmeterInfo.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            // The grade is reset to the first flowmeter grade only when a non-empty list lacks it;
            // a grade in the list is left as is.
            if (AccuracyGradeCNFlowmeter != null && AccuracyGradeCNFlowmeter.Count > 0 && !AccuracyGradeCNFlowmeter.Contains(flowmeterInfo.ToleranceLevelSelectedItem))
            {
                flowmeterInfo.ToleranceLevelSelectedItem = AccuracyGradeCNFlowmeter.FirstOrDefault();
            }
            // A resolution of 0 becomes 1; any other value, including a negative one, is kept.
            if (flowmeterInfo.Resolution == 0)
            {
                flowmeterInfo.Resolution = 1;
            }
            // An existing density is swapped for the list entry with the same Medium, so the
            // flowmeter refers to the loaded object; if no entry has that medium, FirstOrDefault
            // sets Density to null.
            if (MediumDensityListList != null && MediumDensityListList.Count > 0)
            {
                if (flowmeterInfo.Density == null)
                    flowmeterInfo.Density = MediumDensityListList.FirstOrDefault();
                else
                    flowmeterInfo.Density = MediumDensityListList.FirstOrDefault(e => e.Medium.Equals(flowmeterInfo.Density.Medium));
            }
        }


        /// <summary>
        /// Lets the base build the profile and then adds the station's own settings. This happens
        /// only when both the profile and the station setting are of the flowmeter types; otherwise
        /// the profile is returned as the base built it. The rated pressures must be stored before
        /// ApplyRatedPressureConstraint, which reads them back from the profile.
        /// </summary>
        protected override CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            CalibrationProfileBase calibrationProfile = base.CreateCalibrationProfile(uut, profile);

            if (calibrationProfile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulatorWithFlowmeterCalibrationProfile && base.TestProgramViewModel.StationSetting is PressureRegulatorWithFlowmeterStationModeConfigViewModel stationModeConfigViewModel)
            {
                // A missing gauge or rated pressure becomes NaN, and the later trim then leaves
                // the set points of that gauge untouched.
                pressureRegulatorWithFlowmeterCalibrationProfile.RatedInletPressure = uut?.PressureRegulatorWithFlowmeterExtendInfo?.HighGaugeInfo?.RatedPressure ?? double.NaN;
                pressureRegulatorWithFlowmeterCalibrationProfile.RatedOutletPressure = uut?.PressureRegulatorWithFlowmeterExtendInfo?.LowGaugeInfo?.RatedPressure ?? double.NaN;
                // Station mode flags, over-pressure percentages and durations, and the exercise
                // count are copied one for one from the station setting at the time the profile is
                // built; later changes to the setting do not reach this profile.
                pressureRegulatorWithFlowmeterCalibrationProfile.IsTapping = stationModeConfigViewModel.IsTapping;
                pressureRegulatorWithFlowmeterCalibrationProfile.IsAutoSwitchPressureModule = stationModeConfigViewModel.IsAutoSwitchPressureModule;
                pressureRegulatorWithFlowmeterCalibrationProfile.IsDefaultDescEqualAsc = stationModeConfigViewModel.IsDefaultDescEqualAsc;
                pressureRegulatorWithFlowmeterCalibrationProfile.IsConverselyCalibration = stationModeConfigViewModel.IsConverselyCalibration;
                pressureRegulatorWithFlowmeterCalibrationProfile.EnableExercise = stationModeConfigViewModel.EnableExercise;
                pressureRegulatorWithFlowmeterCalibrationProfile.IsOverPressure = stationModeConfigViewModel.IsOverPressure;
                pressureRegulatorWithFlowmeterCalibrationProfile.IsOverPressure2 = stationModeConfigViewModel.IsOverPressure2;
                pressureRegulatorWithFlowmeterCalibrationProfile.OverPercent = stationModeConfigViewModel.OverPercent;
                pressureRegulatorWithFlowmeterCalibrationProfile.OverDuration = stationModeConfigViewModel.OverDuration;
                pressureRegulatorWithFlowmeterCalibrationProfile.OverPercent2 = stationModeConfigViewModel.OverPercent2;
                pressureRegulatorWithFlowmeterCalibrationProfile.OverDuration2 = stationModeConfigViewModel.OverDuration2;
                pressureRegulatorWithFlowmeterCalibrationProfile.ExerciseCount = stationModeConfigViewModel.ExerciseCount;
                pressureRegulatorWithFlowmeterCalibrationProfile.IsSwitchMeasureMode = stationModeConfigViewModel.IsSwitchMeasureMode;
                // Both flowmeter point lists are derived from the UUTConfiguration that the base
                // profile already holds.
                pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints1 = pressureRegulatorWithFlowmeterCalibrationProfile.AutoDivideFlowmeter1SetPoints(calibrationProfile.UUTConfiguration);
                pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints2 = pressureRegulatorWithFlowmeterCalibrationProfile.AutoDivideFlowmeter2SetPoints(calibrationProfile.UUTConfiguration);
                // A density already stored on the profile is kept; only a null one falls back to
                // the first loaded density.
                if (pressureRegulatorWithFlowmeterCalibrationProfile.SMDensity == null)
                    pressureRegulatorWithFlowmeterCalibrationProfile.SMDensity = MediumDensityListList.FirstOrDefault();
                // Runs last, after the rated pressures are set and the base has created the
                // pressure point lists.
                ApplyRatedPressureConstraint(pressureRegulatorWithFlowmeterCalibrationProfile);
            }

            return calibrationProfile;
        }

        /// <summary>
        /// Trims the inlet points against RatedInletPressure in the unit of Range. The outlet
        /// points are trimmed against RatedOutletPressure in the unit of Range2 only when the low
        /// gauge is not ignored, so an ignored low gauge keeps all its points.
        /// </summary>
        private void ApplyRatedPressureConstraint(PressureRegulatorWithFlowmeterCalibrationProfile profile)
        {
            if (profile == null)
                return;
            ApplyRatedPressureConstraintToPoints(profile.Points, profile.RatedInletPressure, profile.Range?.Unit?.Name);
            if (!profile.IsIgnoreLowPressureGauge)
            {
                ApplyRatedPressureConstraintToPoints(profile.Points2, profile.RatedOutletPressure, profile.Range2?.Unit?.Name);
            }
        }

        private void ApplyRatedPressureConstraintToPoints(ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> points, double ratedPressure, string pointUnit)
        {
            // A NaN rated pressure (the fallback when the gauge has none) leaves the points
            // untouched. A rated pressure of 0 removes every positive set point and adds a point
            // at 0.
            if (points == null || points.Count == 0 || double.IsNaN(ratedPressure))
                return;
            // The points to remove are collected into a separate list first, because removing
            // items from the collection while enumerating it would break the enumeration. Example:
            // set points 0, 2, 4 and 6 with rated pressure 5 lose the 6.
            var outOfRangePoints = points.Where(p => p != null && p.SetPoint > ratedPressure).ToList();
            foreach (var point in outOfRangePoints)
            {
                points.Remove(point);
            }
            // The exact match uses == on doubles; in the example above no point equals 5, so a
            // rated point of 5 is appended and the list becomes 0, 2, 4, 5. Because every
            // remaining point is at or below the rated value, appending keeps an ascending list
            // ascending.
            if (!points.Any(p => p != null && p.SetPoint == ratedPressure))
            {
                string unit = pointUnit;
                // When the range has no unit name, the unit of the first point that has one is
                // used; if no point has a unit, no rated point is added.
                if (string.IsNullOrWhiteSpace(unit))
                {
                    unit = points.FirstOrDefault(p => p != null && !string.IsNullOrWhiteSpace(p.Unit))?.Unit;
                }
                if (!string.IsNullOrWhiteSpace(unit))
                {
                    var ratedPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(ratedPressure, unit);
                    // The new point gets the next number after the highest existing one, although
                    // the loop below renumbers every point anyway.
                    int maxSequenceNumber = points.OrderBy(p => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0;
                    ratedPoint.SequenceNumber = maxSequenceNumber + 1;
                    points.Add(ratedPoint);
                }
            }
            // Renumbers the points 1, 2, 3 and so on in collection order, skipping null entries,
            // and raises a change notification on each point so views show the new numbers.
            int seq = 1;
            foreach (var point in points)
            {
                if (point == null)
                    continue;
                point.SequenceNumber = seq++;
                point.RaiseSequenceNumberPropertyChanged();
            }
        }

        /// <summary>
        /// Copies the scale multiplier and the no-multiplier range and resolution values onto the
        /// current UUT before the base copies the rest. With checkDutInfo the source's values are
        /// applied only when present, so gaps in it keep current data; without it they are copied
        /// as they are, nulls and NaN included.
        /// </summary>
        public override void UpdateUUTInfo(Cal2.DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if (uut != null)
            {
                if (checkDutInfo)
                {
                    // EnableScaleMultiplier comes from the global dial pressure gauge setting, not
                    // from the source UUT, and is written to both objects.
                    uut.EnableScaleMultiplier = base.UUT.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
                    // The multiplier is copied only when it is a usable value, so a blank one
                    // does not erase the current multiplier.
                    if (!double.IsNaN(uut.ScaleMultiplier) && uut.ScaleMultiplier != 0)
                    {
                        base.UUT.ScaleMultiplier = uut.ScaleMultiplier;
                    }
                    // A null value in the source keeps the current value; the same rule holds for
                    // the URV and resolution below.
                    if (uut.InputSignalLRVNoMultiplier.HasValue)
                    {
                        base.UUT.InputSignalLRVNoMultiplier = uut.InputSignalLRVNoMultiplier;
                    }
                    if (uut.InputSignalURVNoMultiplier.HasValue)
                    {
                        base.UUT.InputSignalURVNoMultiplier = uut.InputSignalURVNoMultiplier;
                    }
                    if (uut.UUTResolutionNoMultiplier.HasValue)
                    {
                        base.UUT.UUTResolutionNoMultiplier = uut.UUTResolutionNoMultiplier;
                    }
                }
                else
                {
                    base.UUT.ScaleMultiplier = uut.ScaleMultiplier;
                    base.UUT.InputSignalLRVNoMultiplier = uut.InputSignalLRVNoMultiplier;
                    base.UUT.InputSignalURVNoMultiplier = uut.InputSignalURVNoMultiplier;
                    base.UUT.UUTResolutionNoMultiplier = uut.UUTResolutionNoMultiplier;
                }
            }
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        /// <summary>
        /// A null TestProgramViewModel makes the test null != false, which is true, so the method
        /// returns both when the program view model is missing and while the window is closing.
        /// </summary>
        protected override void OnRangeTextChanged()
        {
            if (TestProgramViewModel?.IsClosingWindow != false)
                return;
            // Both resolutions are recomputed on every valid range edit, while the profile is
            // rebuilt only when the stored profile no longer matches the UUT.
            if (base.UUT.IsValialRange())
            {
                GetUUTResulation();
                GetUUTResulation2();
                if (IsNeedUpdateCalibrationProfileCus())
                {
                    UUTFeatureInfoChanged(true);
                }
            }
        }

        /// <summary>
        /// Uses the same closing guard as OnRangeTextChanged, then rebuilds the profile and
        /// refreshes CanStartCalibration, because the low gauge and second flowmeter options change
        /// what the profile must contain.
        /// </summary>
        private void LowOrFlowmeter2Check()
        {
            if (TestProgramViewModel?.IsClosingWindow != false)
                return;
            UUTFeatureInfoChanged(true);
            RaisePropertyChanged(() => TestProgramViewModel.CanStartCalibration);
        }

        /// <summary>
        /// Returns true when no profile exists yet. Otherwise it reports a change when the first
        /// gauge's range or rated inlet pressure, the second gauge's range or rated outlet
        /// pressure, or either flowmeter's range differs from the UUT. Each comparison is skipped
        /// when the profile's matching range is null.
        /// </summary>
        protected bool IsNeedUpdateCalibrationProfileCus()
        {
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulatorWithFlowmeterCalibrationProfile = base.UUTPanel.UUTInfo?.DUTProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pressureRegulatorWithFlowmeterCalibrationProfile == null)
                return true;
            if (pressureRegulatorWithFlowmeterCalibrationProfile.Range != null && (pressureRegulatorWithFlowmeterCalibrationProfile.Range != base.UUT.PressureRange || pressureRegulatorWithFlowmeterCalibrationProfile.RatedInletPressure != base.UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure))
            {
                flag = true;
            }
            if (pressureRegulatorWithFlowmeterCalibrationProfile.Range2 != null && (pressureRegulatorWithFlowmeterCalibrationProfile.Range2 != base.UUT.PressureRange2 || pressureRegulatorWithFlowmeterCalibrationProfile.RatedOutletPressure != base.UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure))
            {
                flag2 = true;
            }
            if (pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange1 != null && !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.IsEqualRange(pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange1))
            {
                flag3 = true;
            }
            if (pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange2 != null && !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.IsEqualRange(pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange2))
            {
                flag4 = true;
            }
            return flag || flag2 || flag3 || flag4;
        }

        /// <summary>
        /// Sets the first gauge's resolution from its span and accuracy, and only when both pass
        /// validation. Example: LRV 0 and URV 1.6 give a span of 1.6, passed with the full-span
        /// value or the selected grade. For any tolerance type other than FullSpan and
        /// VerificationLevel, the resolution is left unchanged.
        /// </summary>
        public void GetUUTResulation()
        {
            if (IsValialAccuracy() && IsValialRange())
            {
                if (base.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    base.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(base.UUT.InputSignalURV.Value - base.UUT.InputSignalLRV.Value), base.UUT.ToleranceFullSpan.Value);
                if (base.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    base.UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(base.UUT.InputSignalURV.Value - base.UUT.InputSignalLRV.Value), base.UUT.ToleranceLevelSelectedItem);
            }
        }

        /// <summary>
        /// Same calculation for the second gauge, using the second set of range, tolerance type and
        /// tolerance values.
        /// </summary>
        public void GetUUTResulation2()
        {
            if (IsValialAccuracy2() && IsValialRange2())
            {
                if (base.UUT.SelectedToleranceType2 == AccuracyType.FullSpan)
                    base.UUT.UUTResolution2 = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(base.UUT.InputSignalURV2.Value - base.UUT.InputSignalLRV2.Value), base.UUT.ToleranceFullSpan2.Value);
                if (base.UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel)
                    base.UUT.UUTResolution2 = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(base.UUT.InputSignalURV2.Value - base.UUT.InputSignalLRV2.Value), base.UUT.ToleranceLevelSelectedItem2);
            }
        }

        /// <summary>
        /// In DUTAssociationMode nothing is cleared. Otherwise each hidden field is blanked so
        /// hidden data is not kept. The consignation, sample and two reserve numbers are also
        /// cleared when their global setting is not in use.
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            if (base.DUTAssociationMode)
                return;
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                base.UUT.ConsignationNo = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                base.UUT.SampleNo = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                base.UUT.ReserveNoOne = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                base.UUT.ReserveNoTwo = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility)
            {
                // The customer is cleared both as text and as the selected object, so neither one
                // survives on its own.
                base.UUT.CustomerText = string.Empty;
                base.UUT.Customer = null;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility)
            {
                base.UUT.Name = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                base.UUT.ManufacturerName = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility)
            {
                base.UUT.Model = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CalFeeVisibility)
            {
                base.UUT.CalFee = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                base.UUT.InstallLocation = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                base.UUT.InstallMode = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                base.UUT.ConnectionType = string.Empty;
            }
            if (!Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                base.UUT.OtherInformation = string.Empty;
            }
        }

        /// <summary>
        /// The first gauge's range is valid only when both ends are present and not NaN and a unit
        /// text is set. The high gauge's rated pressure must be present and not above URV, and the
        /// two ends must differ. Example: LRV 0, URV 1.6 and rated 1.0 pass, while a rated pressure
        /// of 2.0 fails.
        /// </summary>
        public bool IsValialRange()
        {
            double num;
            if (!base.UUT.InputSignalLRV.HasValue || double.IsNaN(base.UUT.InputSignalLRV.Value) || !base.UUT.InputSignalURV.HasValue || double.IsNaN(base.UUT.InputSignalURV.Value) || string.IsNullOrEmpty(base.UUT.InputSignalUnit))
            {
                return false;
            }
            if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo == null || base.UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo == null || !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure.HasValue || double.IsNaN(base.UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure.Value))
            {
                return false;
            }
            if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure.Value > base.UUT.InputSignalURV.Value)
            {
                return false;
            }
            // Takes the lower of the two ends, so a reversed range is still checked at its bottom.
            num = ((base.UUT.InputSignalLRV.Value < base.UUT.InputSignalURV.Value) ? base.UUT.InputSignalLRV.Value : base.UUT.InputSignalURV.Value);
            // The -105 kPa floor applies only to the PRESSURE_INSTRUMENTS class and to sensor
            // types other than D; other UUTs skip this step.
            if (base.UUT.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS && base.UUT.PressureSensorType != PressureSensorType.D)
            {
                // A unit text that Pressure cannot handle throws, and that exception is caught and
                // treated as an invalid range.
                try
                {
                    if (new Pressure(num, base.UUT.InputSignalUnit) < new Pressure(-105.0, "kPa"))
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            if (base.UUT.InputSignalLRV != base.UUT.InputSignalURV)
                return true;
            return false;
        }

        /// <summary>
        /// Checks the second gauge's range. It requires a unit object that is neither null nor
        /// Empty and a low gauge rated pressure not above URV2, and it applies the -105 kPa floor
        /// to every class.
        /// </summary>
        public bool IsValialRange2()
        {
            if (!base.UUT.InputSignalLRV2.HasValue || !base.UUT.InputSignalURV2.HasValue)
                return false;
            if (!double.IsNaN(base.UUT.InputSignalLRV2.Value) && !double.IsNaN(base.UUT.InputSignalURV2.Value) && base.UUT.InputSignalUnitObject2 != null && base.UUT.InputSignalUnitObject2 != Cal2.MetrologyBase.Unit.Empty)
            {
                if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo == null || base.UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo == null || !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure.HasValue || double.IsNaN(base.UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure.Value))
                {
                    return false;
                }
                if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure.Value > base.UUT.InputSignalURV2.Value)
                {
                    return false;
                }
                double num = ((base.UUT.InputSignalLRV2.Value < base.UUT.InputSignalURV2.Value) ? base.UUT.InputSignalLRV2.Value : base.UUT.InputSignalURV2.Value);
                if (new Pressure(num, base.UUT.InputSignalUnit2) < new Pressure(-105.0, "kPa"))
                {
                    return false;
                }
                // Accepts two shapes: both ends at or below zero and different, such as -0.1 to 0,
                // or URV2 above LRV2, such as 0 to 1; a range from 1 down to 0 is rejected.
                return (base.UUT.InputSignalLRV2.Value <= 0.0 && base.UUT.InputSignalURV2.Value <= 0.0 && base.UUT.InputSignalLRV2 != base.UUT.InputSignalURV2) || (base.UUT.InputSignalURV2 > base.UUT.InputSignalLRV2 && base.UUT.InputSignalURV2.HasValue && base.UUT.InputSignalLRV2.HasValue);
            }
            return false;
        }

        /// <summary>
        /// A flowmeter range is valid only when both ends are present, a unit is set, both ends are
        /// above zero and U exceeds L. Example: L 0.5 and U 10 pass, while L 0 or L 10 with U 5
        /// fail.
        /// </summary>
        public bool IsValialRangeFlowmeter1()
        {
            if (!base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL.HasValue || !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU.HasValue)
                return false;
            if (!double.IsNaN(base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL.Value) && !double.IsNaN(base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL.Value) && !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalUnitObject.IsEmpty())
            {
                if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL.Value <= 0.0 || base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU.Value <= 0.0)
                {
                    return false;
                }
                if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU.Value > base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL.Value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same check applied to the second flowmeter's range.
        /// </summary>
        public bool IsValialRangeFlowmeter2()
        {
            if (!base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL.HasValue || !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU.HasValue)
                return false;
            if (!double.IsNaN(base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL.Value) && !double.IsNaN(base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL.Value) && !base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalUnitObject.IsEmpty())
            {
                if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL.Value <= 0.0 || base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU.Value <= 0.0)
                {
                    return false;
                }
                if (base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU.Value > base.UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL.Value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each tolerance type needs its own value. VerificationLevel needs a grade above 0, and
        /// FullSpan a value strictly between 0 and 100. FixedValue needs a value above 0, Grade a
        /// known ASME grade, and Custom at least one segment item. Unknow and any other type are
        /// invalid.
        /// </summary>
        public bool IsValialAccuracy()
        {
            if (base.UUT.SelectedToleranceType == AccuracyType.Unknow)
                return false;
            if (base.UUT.SelectedToleranceType == AccuracyType.VerificationLevel && base.UUT.ToleranceLevelSelectedItem > 0.0)
                return true;
            if (base.UUT.SelectedToleranceType == AccuracyType.FullSpan && base.UUT.ToleranceFullSpan.HasValue && !double.IsNaN(base.UUT.ToleranceFullSpan.Value) && base.UUT.ToleranceFullSpan.Value < 100.0 && base.UUT.ToleranceFullSpan.Value > 0.0)
                return true;
            if (base.UUT.SelectedToleranceType == AccuracyType.FixedValue && base.UUT.ToleranceFixedValue.HasValue && !double.IsNaN(base.UUT.ToleranceFixedValue.Value) && base.UUT.ToleranceFixedValue.Value > 0.0)
                return true;
            if (base.UUT.SelectedToleranceType == AccuracyType.Grade && base.UUT.ASMEGrade != ASMEGradeType.Unknow)
                return true;
            if (base.UUT.SelectedToleranceType == AccuracyType.Custom && base.UUT.SegmentAccuracy != null && base.UUT.SegmentAccuracy.AccuracyItems != null && base.UUT.SegmentAccuracy.AccuracyItems.Count != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Same rules as IsValialAccuracy, applied to the second gauge's tolerance fields.
        /// </summary>
        public bool IsValialAccuracy2()
        {
            if (base.UUT.SelectedToleranceType2 == AccuracyType.Unknow)
                return false;
            if (base.UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel && base.UUT.ToleranceLevelSelectedItem2 > 0.0)
                return true;
            if (base.UUT.SelectedToleranceType2 == AccuracyType.FullSpan && base.UUT.ToleranceFullSpan2.HasValue && !double.IsNaN(base.UUT.ToleranceFullSpan2.Value) && base.UUT.ToleranceFullSpan2.Value < 100.0 && base.UUT.ToleranceFullSpan2.Value > 0.0)
                return true;
            if (base.UUT.SelectedToleranceType2 == AccuracyType.FixedValue && base.UUT.ToleranceFixedValue2.HasValue && !double.IsNaN(base.UUT.ToleranceFixedValue2.Value) && base.UUT.ToleranceFixedValue2.Value > 0.0)
                return true;
            if (base.UUT.SelectedToleranceType2 == AccuracyType.Grade && base.UUT.ASMEGrade2 != ASMEGradeType.Unknow)
                return true;
            if (base.UUT.SelectedToleranceType2 == AccuracyType.Custom && base.UUT.SegmentAccuracy2 != null && base.UUT.SegmentAccuracy2.AccuracyItems != null && base.UUT.SegmentAccuracy2.AccuracyItems.Count != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Accuracy and range are never marked as differing here, while every other field goes to
        /// the base handling.
        /// </summary>
        protected override void MarkDutInfoFieldDifferent(DutInfoReplaceField field, bool value)
        {
            if (field == DutInfoReplaceField.Accuracy || field == DutInfoReplaceField.Range || field == DutInfoReplaceField.Range || field == DutInfoReplaceField.Range)
                return;
            base.MarkDutInfoFieldDifferent(field, value);
        }

        /// <summary>
        /// Accuracy and range are not copied from the source UUT, so this station keeps its own
        /// values for them; all other fields are replaced by the base.
        /// </summary>
        protected override void ReplaceDutInfoField(Cal2.DomainModel.UUT sourceUUT, DutInfoReplaceField field)
        {
            if (field == DutInfoReplaceField.Accuracy || field == DutInfoReplaceField.Range || field == DutInfoReplaceField.Range || field == DutInfoReplaceField.Range)
                return;
            base.ReplaceDutInfoField(sourceUUT, field);
        }
    }
}
