/*
 * Edits the calibration profile of a pressure regulator with flowmeters, which carries four point
 * lists: high-pressure gauge (Points), low-pressure gauge (Points2) and two flowmeters
 * (FlowPoints1, FlowPoints2). The constructor builds a working profile from the UUT's ranges and
 * rated pressures, and InitNewCalibrationProfileViewModel seeds cycles and auto-divided points. A
 * companion point-profile view model holds the lists being edited; UpdateProfilePoints copies them
 * into Profile, and SavePointProfile pushes them back and stores them. Save chains CanSave,
 * UpdateProfilePoints, rated-pressure and range checks, SavePointProfile and a close request.
 * History from GetCalibrationPointProfile is deserialized and matched in InitPointProfileVM.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.CalibrationPointProfile.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    /// <summary>
    /// Profile, PointProfileVM and the high-gauge history are inherited. In UpdateProfilePoints,
    /// SavePointProfile, GetCalibrationPointProfile and CanSave, this class runs the base step
    /// first and then handles the low-gauge and flowmeter lists itself.
    /// </summary>
    public class PressureRegulatorWithFlowmeterCalibrationProfileViewModel :
        CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// True when the high-gauge PressureRange reports PressureRangeType.Compound. It is set
        /// once, near the end of InitNewCalibrationProfileViewModel.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;
        public bool IsNegRangeAndPosRangeExist
        {
            get { return this._IsNegRangeAndPosRangeExist; }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsNegRangeAndPosRangeExist, value,
                    "IsNegRangeAndPosRangeExist");
            }
        }

        /// <summary>
        /// Same flag for the low-gauge range. It stays false when the UUT has no second range,
        /// because the constructor passes false for a null lowGaugeRange.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist2;
        public bool IsNegRangeAndPosRangeExist2
        {
            get { return this._IsNegRangeAndPosRangeExist2; }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsNegRangeAndPosRangeExist2, value,
                    "IsNegRangeAndPosRangeExist2");
            }
        }

        /// <summary>
        /// Division method choices, filled from CalibrationPointDivisionMethod.GetDataNew during
        /// initialisation.
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return this._PointDivisionMethodList; }
            set
            {
                base.SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(
                    ref this._PointDivisionMethodList, value, "PointDivisionMethodList");
            }
        }


        /// <summary>
        /// Set to true only when a UUT configuration exists and its standard is not JJG. Otherwise
        /// the profile is forced to symmetric division and this stays false.
        /// </summary>
        private bool _IsShowDivisionMethodList;
        public bool IsShowDivisionMethodList
        {
            get { return this._IsShowDivisionMethodList; }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsShowDivisionMethodList, value,
                    "IsShowDivisionMethodList");
            }
        }

        /// <summary>
        /// Configuration the profile was matched to in the constructor. It is null when no stored
        /// differential profile has the target standard. Every auto-divide call in this class
        /// passes it on unchanged.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Set to 2 during initialisation.
        /// </summary>
        private int _Minimum;
        public int Minimum
        {
            get { return this._Minimum; }
            set { base.SetPropertyValue<int>(ref this._Minimum, value, "Minimum"); }
        }

        /// <summary>
        /// Set to 2 only when Configuration is not null. Otherwise it keeps its previous value,
        /// which is 0 on a new instance.
        /// </summary>
        private int _NegativeMinimum;
        public int NegativeMinimum
        {
            get { return this._NegativeMinimum; }
            set { base.SetPropertyValue<int>(ref this._NegativeMinimum, value, "NegativeMinimum"); }
        }

        /// <summary>
        /// View-model flag, separate from the profile's IsTapping that initialisation sets to true
        /// under JJG or with no configuration.
        /// </summary>
        private bool _IsTapping;
        public bool IsTapping
        {
            get { return this._IsTapping; }
            set { base.SetPropertyValue<bool>(ref this._IsTapping, value, "IsTapping"); }
        }

        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get { return this._IsShowTapped; }
            set { base.SetPropertyValue<bool>(ref this._IsShowTapped, value, "IsShowTapped"); }
        }

        /// <summary>
        /// Created in InitNewCalibrationProfileViewModel. The point-count, selection and point-mode
        /// commands for the low gauge all regenerate Points2 in the same way and clamp it to the
        /// rated outlet pressure.
        /// </summary>
        public IDelegateCommand SetPointNumberChangedLowCommand { get; private set; }
        public IDelegateCommand SelectionChangedLowCommand { get; private set; }
        public IDelegateCommand SetPointModeSelectionChangedLowCommand { get; private set; }


        /// <summary>
        /// Stored low-gauge history records. GetCalibrationPointProfile queries them by Range2 and
        /// UUT type, and InitPointProfileVM deserializes them. The property is null until that
        /// query runs.
        /// </summary>
        private ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfiles2;

        public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfiles2
        {
            get { return this._HistoryCalPointProfiles2; }
            set
            {
                base.SetPropertyValue<ObservableCollection<CalibrationPointProfiles>>(
                    ref this._HistoryCalPointProfiles2, value,
                    () => this.HistoryCalPointProfiles2);
            }
        }

        /// <summary>
        /// Stored flowmeter 1 history records, queried by FlowRange1. They follow the same
        /// load-then-deserialize path as HistoryCalPointProfiles2.
        /// </summary>
        private ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfilesFlowmeter1;
        public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfilesFlowmeter1
        {
            get { return this._HistoryCalPointProfilesFlowmeter1; }
            set
            {
                base.SetPropertyValue<ObservableCollection<CalibrationPointProfiles>>(
                    ref this._HistoryCalPointProfilesFlowmeter1, value,
                    () => this.HistoryCalPointProfilesFlowmeter1);
            }
        }

        /// <summary>
        /// Stored flowmeter 2 history records, queried by FlowRange2, with the same lifecycle as
        /// the other history lists.
        /// </summary>
        private ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfilesFlowmeter2;
        public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfilesFlowmeter2
        {
            get { return this._HistoryCalPointProfilesFlowmeter2; }
            set
            {
                base.SetPropertyValue<ObservableCollection<CalibrationPointProfiles>>(
                    ref this._HistoryCalPointProfilesFlowmeter2, value,
                    () => this.HistoryCalPointProfilesFlowmeter2);
            }
        }

        /// <summary>
        /// Builds the working profile from the UUT: gauge ranges, rated pressures, flowmeter ranges
        /// and the matching UUT configuration. It then hands the profile to
        /// InitNewCalibrationProfileViewModel together with the two compound-range flags. A
        /// non-null regulator profile is replaced by the result of its Clone. A null or wrong-typed
        /// profile, or a Clone result of another type, yields a new empty profile.
        /// </summary>
        public PressureRegulatorWithFlowmeterCalibrationProfileViewModel(
            DomainModel.UUT UUT,
            CalibrationProfileBase profile, bool isCanSave)
        {
            //View
            ViewKey =
                "Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureRegulatorWithFlowmeterCalibrationProfileView";

            // Passed straight through to the inherited IsEnableSave flag. Save still runs its own
            // checks.
            this.IsEnableSave = isCanSave;

            // High-gauge range built from the UUT's first input signal. LRV and URV are read with
            // .Value, so both must have values here, unlike the second range.
            var highGaugeRange = new PressureRange(
                new Pressure((double)UUT.InputSignalLRV.Value,
                    UUT.InputSignalUnitObject.ToString()),
                new Pressure((double)UUT.InputSignalURV.Value,
                    UUT.InputSignalUnitObject.ToString()));
            // The low-gauge range exists only when both LRV2 and URV2 have values. Otherwise it is
            // null, and that null flows into Range2 and into the null checks in Save and the point
            // handlers.
            PressureRange lowGaugeRange = UUT.InputSignalLRV2.HasValue && UUT.InputSignalURV2.HasValue
                ? new PressureRange(
                    new Pressure((double)UUT.InputSignalLRV2.Value,
                        UUT.InputSignalUnitObject2.ToString()),
                    new Pressure((double)UUT.InputSignalURV2.Value,
                        UUT.InputSignalUnitObject2.ToString()))
                : null;

            PressureRegulatorWithFlowmeterCalibrationProfile PressureRegulatorProfile =
                profile as PressureRegulatorWithFlowmeterCalibrationProfile;
            // A null profile or one of another type starts from an empty regulator profile.
            if (PressureRegulatorProfile == null)
            {
                PressureRegulatorProfile = new PressureRegulatorWithFlowmeterCalibrationProfile();
            }
            else
            {
                PressureRegulatorProfile =
                    PressureRegulatorProfile.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile ??
                    new PressureRegulatorWithFlowmeterCalibrationProfile();
            }
            // Ranges and rated pressures are overwritten from the UUT even for a cloned profile,
            // so the working profile carries the UUT's current values. A missing rated pressure
            // becomes 0.
            PressureRegulatorProfile.Range = highGaugeRange;
            PressureRegulatorProfile.Range2 = lowGaugeRange;
            PressureRegulatorProfile.RatedInletPressure = UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure ?? 0;
            PressureRegulatorProfile.RatedOutletPressure = UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure ?? 0;
            // Verification-level tolerance selects the JJG configuration and any other tolerance
            // type selects ISO17025. FirstOrDefault leaves UUTConfiguration null when no
            // differential profile has that standard.
            var targetStandard = UUT.SelectedToleranceType == AccuracyType.VerificationLevel ? IndustryStandardType.JJG : IndustryStandardType.ISO17025;
            PressureRegulatorProfile.UUTConfiguration =
                UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true)
                    .FirstOrDefault(t => t.StandardType == targetStandard);

            // A null IsIgnoreLowPressureGauge counts as false, so the low gauge is checked and
            // saved.
            PressureRegulatorProfile.IsIgnoreLowPressureGauge = UUT.IsIgnoreLowPressureGauge.HasValue && UUT.IsIgnoreLowPressureGauge.Value;
            // A missing lower or upper flow signal becomes 0. A flowmeter with neither limit
            // therefore gets a 0 to 0 range in its own flow unit.
            PressureRegulatorProfile.FlowRange1 = new VolFlowRange(UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL == null ? 0 : (double)UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL.Value,
                UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU == null ? 0 : (double)UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU.Value,
                UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalUnitObject);
            PressureRegulatorProfile.FlowRange2 = new VolFlowRange(UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL == null ? 0 : (double)UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL.Value,
                UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU == null ? 0 : (double)UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU.Value,
                UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalUnitObject);
            // SavePointProfile stores the flowmeter 2 list only when this flag is true.
            PressureRegulatorProfile.IsIncludeFlowmeter2 = UUT.PressureRegulatorWithFlowmeterExtendInfo.IsIncludeFlowmeter2;
            
            
            // The second compound flag is false when no low-gauge range exists.
            InitNewCalibrationProfileViewModel(PressureRegulatorProfile,
                highGaugeRange.RangeType == PressureRangeType.Compound, lowGaugeRange != null ? lowGaugeRange.RangeType == PressureRangeType.Compound : false, UUT);
        }

        /// <summary>
        /// Wires the low-gauge commands, decides whether the division choice is shown, assigns
        /// Profile, and seeds each list whose tolerance type is verification level. Lists that
        /// already hold points keep them. Configuration must be assigned before any divide handler
        /// runs, because the handlers pass it to the auto-divide methods. The method ends by
        /// rounding the set points in all four lists.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(
            PressureRegulatorWithFlowmeterCalibrationProfile profile, bool isCompoundRange, bool isCompoundRange2, DomainModel.UUT UUT)
        {
            //ICommand
            SetPointNumberChangedLowCommand = new DelegateCommand(OnSetPointNumberChangedLow);
            // The selection argument is not read. The handler regenerates Points2 like the other
            // two low-gauge commands.
            SelectionChangedLowCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnSetPointChangedLow);
            SetPointModeSelectionChangedLowCommand = new DelegateCommand(OnSetPointModeChangedLow);



            PointDivisionMethodList =
                new ObservableCollection<CalibrationPointDivisionMethod>(
                    CalibrationPointDivisionMethod.GetDataNew());
            // JJG, or no configuration at all, forces symmetric division and tapping on the
            // profile and hides the division choice. ISO17025 lets the user pick a method.
            Configuration = profile.UUTConfiguration;
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
                profile.IsTapping = true;
            }
            else
            {
                IsShowDivisionMethodList = true;
            }

            var pressureRegulator = profile;
            
            // From here on Profile and pressureRegulator refer to the same object, so
            // Profile.Cycles and profile.Cycles below read one value.
            Profile = pressureRegulator;
            // The calibration date is reset to now on every initialisation, including for a cloned
            // profile.
            Profile.CalibrationDate = DateTime.Now;
            

            // Init Point
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // High-gauge seeding runs only for verification-level tolerance. A cycle count of
                // 0 becomes 1, and any other count is kept.
                Profile.Cycles = Profile.Cycles == 0 ? 1 : profile.Cycles;

                Profile.SetPointNumber =
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber;
                pressureRegulator.NegativeSetPointNumber = 3;
                // The tolerance is a percentage. A NaN or zero selection falls back to 2.5, which
                // reaches CalScales as 0.025; a selection of 1.6 reaches it as 0.016.
                double ToleranceLevel = UUT.ToleranceLevelSelectedItem;
                if (double.IsNaN(ToleranceLevel) || ToleranceLevel == 0)
                {
                    ToleranceLevel = 2.5;
                }
                profile.AutoGeneratedPoints = UUTPointProfileHelper.Entity.CalScales(
                    (double)UUT.InputSignalLRV.Value, (double)UUT.InputSignalURV.Value, (double)ToleranceLevel * 0.01);

                // With the null-conditional, a null list compares as false, so the global count
                // stays in place.
                if (profile.AutoGeneratedPoints?.Count > 0)
                {
                    profile.SetPointNumber = profile.AutoGeneratedPoints.Count;
                }

                // Points are generated only when the profile has none, so a profile that arrived
                // with points keeps them. OnSetPointModeChanged also clamps them to the rated
                // inlet pressure.
                if ((Profile.Points == null || !(Profile.Points.Count > 0)))
                    OnSetPointModeChanged();
            }

            // Low-gauge seeding mirrors the high gauge but also needs both second-range limits,
            // because CalScales is fed their values.
            if (UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel &&
                UUT.InputSignalLRV2.HasValue &&
                UUT.InputSignalURV2.HasValue)
            {
                pressureRegulator.Cycles2 = pressureRegulator.Cycles2 == 0 ? 1 : profile.Cycles2;
                pressureRegulator.SetPointNumber2 =
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter
                        .SetPointNumber;
                pressureRegulator.NegativeSetPointNumber2 = 3;
                // Same 2.5 percent fallback, applied to the second tolerance selection.
                double ToleranceLevel = UUT.ToleranceLevelSelectedItem2;
                if (double.IsNaN(ToleranceLevel) || ToleranceLevel == 0)
                {
                    ToleranceLevel = 2.5;
                }
                profile.AutoGeneratedPoints2 = UUTPointProfileHelper.Entity.CalScales(
                (double)UUT.InputSignalLRV2.Value, (double)UUT.InputSignalURV2.Value, (double)ToleranceLevel * 0.01);

                if (profile.AutoGeneratedPoints2?.Count > 0)
                {
                    profile.SetPointNumber2 = profile.AutoGeneratedPoints2.Count;
                }

                // OnSetPointModeChangedLow divides Points2 and also clamps it to the rated outlet
                // pressure.
                if ((pressureRegulator.Points2 == null || !(pressureRegulator.Points2.Count > 0)))
                    OnSetPointModeChangedLow();
            }

            // Flowmeters get a cycle count and a point count from the global flowmeter setting.
            // They get no tolerance-based scale points and no rated-pressure clamp.
            if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                pressureRegulator.CyclesFlowmeter1 = pressureRegulator.CyclesFlowmeter1 == 0 ? 1 : profile.CyclesFlowmeter1;
                pressureRegulator.SetPointNumberFlowmeter1 =
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter
                        .SetPointNumberFlowmeter;
                // Flow points are generated only when the list is null or empty.
                if ((pressureRegulator.FlowPoints1 == null || !(pressureRegulator.FlowPoints1.Count > 0)))
                    OnSetPointModeChangedFlowmeter1();
            }
            // Same seeding for flowmeter 2, driven by its own tolerance type.
            if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                pressureRegulator.CyclesFlowmeter2 = pressureRegulator.CyclesFlowmeter2 == 0 ? 1 : profile.CyclesFlowmeter2;
                pressureRegulator.SetPointNumberFlowmeter2 =
                    GlobalParam.Instance.PressureRegulatorWithFlowmeter
                        .SetPointNumberFlowmeter;
                if ((pressureRegulator.FlowPoints2 == null || !(pressureRegulator.FlowPoints2.Count > 0)))
                    OnSetPointModeChangedFlowmeter2();
            }

            // The compound flags are set after seeding, and the minimum counts are fixed at 2.
            IsNegRangeAndPosRangeExist = isCompoundRange;
            IsNegRangeAndPosRangeExist2 = isCompoundRange2;
            Minimum = 2;
            if (Configuration != null)
            {
                NegativeMinimum = 2;
            }

            // Rounding runs on every list, including lists that the seeding above skipped.
            Profile.RoundSetPoint(Profile.Points);
            Profile.RoundSetPoint(pressureRegulator.Points2);
            Profile.RoundSetPoint(pressureRegulator.FlowPoints1);
            Profile.RoundSetPoint(pressureRegulator.FlowPoints2);
        }

        /// <summary>
        /// Regenerates the high-gauge points from the current count and mode. It then removes
        /// points above the rated inlet pressure and adds the rated point if it is absent. The unit
        /// passed is the high range's unit name, or null when Range or its Unit is null.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
                ApplyRatedPressureConstraintToPoints(Profile.Points, pressureRegulator.RatedInletPressure, pressureRegulator.Range?.Unit?.Name);
            }
        }

        /// <summary>
        /// Identical to OnSetPointNumberChanged. Initialisation also calls it when the profile has
        /// no high-gauge points.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
                ApplyRatedPressureConstraintToPoints(Profile.Points, pressureRegulator.RatedInletPressure, pressureRegulator.Range?.Unit?.Name);
            }
        }


        /// <summary>
        /// Low-gauge counterpart, clamped to the rated outlet pressure in Range2's unit. With no
        /// Range2, the clamp takes its unit from the first point that has one.
        /// </summary>
        public override void OnSetPointNumberChangedLow()
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                pressureRegulator.Points2 = pressureRegulator.AutoDivideLowPressureGaugeSetPoints(Configuration);
                ApplyRatedPressureConstraintToPoints(pressureRegulator.Points2, pressureRegulator.RatedOutletPressure, pressureRegulator.Range2?.Unit?.Name);
            }
        }
        /// <summary>
        /// Same regeneration and clamp as OnSetPointNumberChangedLow, bound to the
        /// selection-changed command.
        /// </summary>
        private void OnSetPointChangedLow(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                pressureRegulator.Points2 = pressureRegulator.AutoDivideLowPressureGaugeSetPoints(Configuration);
                ApplyRatedPressureConstraintToPoints(pressureRegulator.Points2, pressureRegulator.RatedOutletPressure, pressureRegulator.Range2?.Unit?.Name);
            }
        }

        /// <summary>
        /// Same regeneration and clamp, used by the point-mode command and by initialisation when
        /// Points2 is empty.
        /// </summary>
        private void OnSetPointModeChangedLow()
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                pressureRegulator.Points2 = pressureRegulator.AutoDivideLowPressureGaugeSetPoints(Configuration);
                ApplyRatedPressureConstraintToPoints(pressureRegulator.Points2, pressureRegulator.RatedOutletPressure, pressureRegulator.Range2?.Unit?.Name);
            }
        }

        /// <summary>
        /// Regenerates the flowmeter 1 list with no rated-value constraint.
        /// </summary>
        public void OnSetPointModeChangedFlowmeter1()
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                pressureRegulator.FlowPoints1 = pressureRegulator.AutoDivideFlowmeter1SetPoints(Configuration);
            }
        }
        /// <summary>
        /// Regenerates the flowmeter 2 list with no rated-value constraint.
        /// </summary>
        public void OnSetPointModeChangedFlowmeter2()
        {
            if (Profile != null && Profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                pressureRegulator.FlowPoints2 = pressureRegulator.AutoDivideFlowmeter2SetPoints(Configuration);
            }
        }

        /// <summary>
        /// The order of steps matters. CanSave may act on an open panel and refuse.
        /// UpdateProfilePoints then pulls the edited lists into Profile. Each check below may stop
        /// with a message and leave the dialog open. Only after every check passes are the binding
        /// texts updated, the lists stored and the dialog closed with true.
        /// </summary>
        public override void Save()
        {
            if(!CanSave())
                return;

            UpdateProfilePoints();

            CalibrationProfileBase profile = Profile;
            // When Profile is not a regulator profile, every check is skipped and the save goes
            // straight to SavePointProfile.
            if (profile is PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulator)
            {
                // 定点不能超过额定进气/出气压力
                if (pressureRegulator.Points.Any(p => p.SetPoint > pressureRegulator.RatedInletPressure) ||
                    ((!pressureRegulator.IsIgnoreLowPressureGauge)&&pressureRegulator.Points2.Any(p => p.SetPoint > pressureRegulator.RatedOutletPressure)))
                {
                    // Any high point above RatedInletPressure stops the save, and so does any low
                    // point above RatedOutletPressure unless the low gauge is ignored. These
                    // checks read SetPoint as UpdateProfilePoints left it; the loops below later
                    // overwrite SetPoint from the BindingSetPoint text.
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_RATEDPRESSUREOVERRANGE"));
                    return;
                }

                // 检查定点是否存在额定输出压力
                var containsHighRatedPressure = pressureRegulator.Points.Any(p => p.SetPoint == pressureRegulator.RatedInletPressure);
                // An ignored low gauge counts as already containing its rated point. Matching uses
                // exact equality, so with a rated inlet of 1.6 a point of 1.6000001 does not
                // count.
                var containsLowRatedPressure = (pressureRegulator.IsIgnoreLowPressureGauge) || pressureRegulator.Points2.Any(p => p.SetPoint == pressureRegulator.RatedOutletPressure);
                if (!containsHighRatedPressure || !containsLowRatedPressure)
                {
                    // The default answer is No, and answering No returns without saving.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                            LanguageHelper.Instance.GetString("LANG_PROFILE_RATEDPRESSUREADDPOINT"), MessageBoxResult.No) == MessageBoxResult.Yes)
                    {

                        // 定点列表中增加额定压力点
                        if (!containsHighRatedPressure)
                        {
                            // The rated point gets the next sequence number after the highest one.
                            // With points numbered 1 to 5 it becomes 6, and with an empty list it
                            // becomes 1.
                            CalibrationPointInfo rangeCheckRatedPointInfo = new CalibrationPointInfo(pressureRegulator.RatedInletPressure,
                                pressureRegulator.Range.Unit.Name);
                            rangeCheckRatedPointInfo.SequenceNumber = (pressureRegulator.Points.OrderBy(p => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0) + 1;
                            pressureRegulator.Points.Add(rangeCheckRatedPointInfo);
                        }
                        if (!containsLowRatedPressure && pressureRegulator.Range2 != null)
                        {
                            // Range2 is null when the UUT has no second input range. No rated
                            // point is added then, since there is no unit to give it.
                            CalibrationPointInfo rangeCheckRatedPointInfo = new CalibrationPointInfo(pressureRegulator.RatedOutletPressure,
                                pressureRegulator.Range2.Unit.Name);
                            rangeCheckRatedPointInfo.SequenceNumber = (pressureRegulator.Points2.OrderBy(p => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0) + 1;
                            pressureRegulator.Points2.Add(rangeCheckRatedPointInfo);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                //主表高量程    定点 检查
                List<string> outRangeSetPoints = new List<string>();
                // Each high-gauge text is parsed. The first unparseable text stops the save and is
                // shown in the message. Out-of-range values are collected instead, so one message
                // lists all of them joined by commas.
                foreach (CalibrationPointInfo p in base.Profile.Points)
                {
                    double pointValue = double.NaN;
                    // A string that parses to NaN is rejected here as well.
                    if (!double.TryParse(p.BindingSetPoint, out pointValue) ||
                        double.IsNaN(pointValue))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + string.Format(
                                LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
                        return;
                    }

                    p.SetPoint = pointValue;
                    // When Range is null or empty there is no range check, and the parsed value is
                    // still stored.
                    if (pressureRegulator.Range != null &&
                        !pressureRegulator.Range
                            .IsEmpty())
                    {
                        var unit = pressureRegulator.Range.Unit.ToString();
                        if (!pressureRegulator.Range.Contains(new Pressure(p.SetPoint, unit)))
                            outRangeSetPoints.Add(p.BindingSetPoint);
                    }
                }
                if (outRangeSetPoints.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_HIGHGAUGESETPOINTLISTOUTRANGE") + Environment.NewLine +
                                             string.Join(",", outRangeSetPoints));
                    return;
                }

                //待测表低量程    定点 检查
                List<string> outRangeSetPoints2 = new List<string>();
                // Low-gauge loop with the same parse-then-collect rule, checked against Range2 in
                // its unit.
                foreach (CalibrationPointInfo p in pressureRegulator.Points2)
                {
                    double pointValue = double.NaN;
                    if (!double.TryParse(p.BindingSetPoint, out pointValue))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + string.Format(
                                LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
                        return;
                    }

                    p.SetPoint = pointValue;
                    if (pressureRegulator.Range2 != null &&
                        !pressureRegulator.Range2
                            .IsEmpty())
                    {
                        var unit = pressureRegulator.Range2.Unit.ToString();
                        if (!pressureRegulator.Range2.Contains(new Pressure(p.SetPoint, unit)))
                            outRangeSetPoints2.Add(p.BindingSetPoint);
                    }
                }
                if (outRangeSetPoints2.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_LOWGAUGESETPOINTLISTOUTRANGE") + Environment.NewLine +
                                             string.Join(",", outRangeSetPoints2));
                    return;
                }

                //待测表1 流量    定点 检查
                List<string> outRangeFlowPoints1 = new List<string>();
                // Flow values are compared as VolFlow in FlowRange1's own unit, so the entered
                // number is taken to be in that unit.
                foreach (CalibrationPointInfo p in pressureRegulator.FlowPoints1)
                {
                    double pointValue = double.NaN;
                    if (!double.TryParse(p.BindingSetPoint, out pointValue))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_FLOWMETER1") + string.Format(
                                LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
                        return;
                    }

                    p.SetPoint = pointValue;
                    if (pressureRegulator.FlowRange1 != null &&
                        !pressureRegulator.FlowRange1
                            .IsEmpty())
                    {
                        if (!pressureRegulator.FlowRange1.Contains(new VolFlow(p.SetPoint, pressureRegulator.FlowRange1.Unit)))
                            outRangeFlowPoints1.Add(p.BindingSetPoint);
                    }
                }
                if (outRangeFlowPoints1.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_FLOWMETER1SETPOINTLISTOUTRANGE") + Environment.NewLine +
                                             string.Join(",", outRangeFlowPoints1));
                    return;
                }

                //待测表2 流量    定点 检查
                List<string> outRangeFlowPoints2 = new List<string>();
                // Flowmeter 2 loop, checked against FlowRange2 in its own unit.
                foreach (CalibrationPointInfo p in pressureRegulator.FlowPoints2)
                {
                    double pointValue = double.NaN;
                    if (!double.TryParse(p.BindingSetPoint, out pointValue))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_FLOWMETER2") + string.Format(
                                LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
                        return;
                    }

                    p.SetPoint = pointValue;
                    if (pressureRegulator.FlowRange2 != null &&
                        !pressureRegulator.FlowRange2
                            .IsEmpty())
                    {
                        if (!pressureRegulator.FlowRange2.Contains(new VolFlow(p.SetPoint, pressureRegulator.FlowRange2.Unit)))
                            outRangeFlowPoints2.Add(p.BindingSetPoint);
                    }
                }
                if (outRangeFlowPoints2.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_FLOWMETER2SETPOINTLISTOUTRANGE") + Environment.NewLine +
                                             string.Join(",", outRangeFlowPoints2));
                    return;
                }

                // All four lists go through UpdateBindingSetPoint only after every check has
                // passed.
                base.PointProfileVM.UpdateBindingSetPoint(base.Profile.Points);
                base.PointProfileVM.UpdateBindingSetPoint(pressureRegulator.Points2);
                base.PointProfileVM.UpdateBindingSetPoint(pressureRegulator.FlowPoints1);
                base.PointProfileVM.UpdateBindingSetPoint(pressureRegulator.FlowPoints2);
            }

            // Runs for any profile type, and is followed by a close request with a positive
            // result.
            SavePointProfile();

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with a negative result. Nothing is copied into Profile or stored.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Returns true only when the base allows saving, the point view model is the regulator
        /// type and none of its six side panels is open. When a panel is open, the first open one
        /// in this order gets its save-tool or history-select action instead and the call returns
        /// false. A later call is then needed to save, and calling CanSave can change panel state.
        /// </summary>
        public override bool CanSave()
        {
            if (base.CanSave())
            {
                var PRwithFBase = PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel;
                if (PRwithFBase != null)
                {
                    if (PRwithFBase.OpenDividRangePanel2)
                    {
                        PRwithFBase.SaveAutoDividRangeTools2();
                        return false;
                    }
                    else if (PRwithFBase.OpenHistoryPanel2)
                    {
                        PRwithFBase.SelectHistoryPointProfile2();
                        return false;
                    }
                    else if (PRwithFBase.OpenDividRangePanelFlowmeter1)
                    {
                        PRwithFBase.SaveAutoDividRangeToolsFlowmeter1();
                        return false;
                    }
                    else if (PRwithFBase.OpenHistoryPanelFlowmeter1)
                    {
                        PRwithFBase.SelectHistoryPointProfileFlowmeter1();
                        return false;
                    }
                    else if (PRwithFBase.OpenDividRangePanelFlowmeter2)
                    {
                        PRwithFBase.SaveAutoDividRangeToolsFlowmeter2();
                        return false;
                    }
                    else if (PRwithFBase.OpenHistoryPanelFlowmeter2)
                    {
                        PRwithFBase.SelectHistoryPointProfileFlowmeter2();
                        return false;
                    }
                    else
                        return true;
                }
                // A point view model of any other type blocks saving.
                return false;
            }
            return false;

        }

        /// <summary>
        /// The base step copies the high-gauge list. Each of the other three lists is then
        /// refreshed in the point view model, and its points and point count are copied into the
        /// profile.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel pointProfileVM = PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel;

            if (pointProfileVM != null &&
                Profile is PressureRegulatorWithFlowmeterCalibrationProfile profile)
            {
                // Only the low gauge also carries a negative point count.
                pointProfileVM.UpdatePoints2();
                profile.Points2 = pointProfileVM.PointProfile2.Points;
                profile.SetPointNumber2 = pointProfileVM.PointProfile2.SetPointNumber;
                profile.NegativeSetPointNumber2 = pointProfileVM.PointProfile2.NegativeSetPointNumber;


                pointProfileVM.UpdatePointsFlowmeter1();
                profile.FlowPoints1 = pointProfileVM.PointProfileFlowmeter1.Points;
                profile.SetPointNumberFlowmeter1 = pointProfileVM.PointProfileFlowmeter1.SetPointNumber;

                pointProfileVM.UpdatePointsFlowmeter2();
                profile.FlowPoints2 = pointProfileVM.PointProfileFlowmeter2.Points;
                profile.SetPointNumberFlowmeter2 = pointProfileVM.PointProfileFlowmeter2.SetPointNumber;
            }
        }

        /// <summary>
        /// Reverse of UpdateProfilePoints. After the base step, each other list is pushed back into
        /// the point view model and then stored through the DAO. The low-gauge list is stored only
        /// when the gauge is not ignored, and flowmeter 2 only when it is included. Flowmeter 1 is
        /// stored whenever both casts succeed.
        /// </summary>
        public override void SavePointProfile()
        {
            base.SavePointProfile();
            PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel pointProfileVM = PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel;
            PressureRegulatorWithFlowmeterCalibrationProfile profile = Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pointProfileVM != null && profile != null)
            {
                pointProfileVM.UpdateBindingSetPoint(profile.Points2);
                pointProfileVM.PointProfile2.Points = profile.Points2;

                pointProfileVM.UpdateBindingSetPoint(profile.FlowPoints1);
                pointProfileVM.PointProfileFlowmeter1.Points = profile.FlowPoints1;

                pointProfileVM.UpdateBindingSetPoint(profile.FlowPoints2);
                pointProfileVM.PointProfileFlowmeter2.Points = profile.FlowPoints2;

                if (!profile.IsIgnoreLowPressureGauge)
                    CalibrationPointProfileDAO.SaveLowPressureGaugeProfile(profile,
                        profile.UUTConfiguration);
                CalibrationPointProfileDAO.SaveFlowmeter1Profile(profile,
                    profile.UUTConfiguration);
                if (profile.IsIncludeFlowmeter2)
                    CalibrationPointProfileDAO.SaveFlowmeter2Profile(profile,
                        profile.UUTConfiguration);
            }
        }
        
        
        

        
        /// <summary>
        /// Loads history for the other three lists after the base step, each filtered only by its
        /// range and the configuration's UUT type. With no configuration the three lists keep their
        /// previous values. InitPointProfileVM treats a null list as no history.
        /// </summary>
        public override void GetCalibrationPointProfile()
        {
            base.GetCalibrationPointProfile();
            var pressureRegulator = Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pressureRegulator != null &&
                pressureRegulator.UUTConfiguration != null)
            {
                HistoryCalPointProfiles2 = CalibrationPointProfileDAO
                    .GetCalibrationPointProfileListByCondition(pressureRegulator.Range2,
                        null, null, null, pressureRegulator.UUTConfiguration.UUTTypeID);
                HistoryCalPointProfilesFlowmeter1 = CalibrationPointProfileDAO
                    .GetCalibrationPointProfileListByCondition(pressureRegulator.FlowRange1,
                        null, null, null, pressureRegulator.UUTConfiguration.UUTTypeID);
                HistoryCalPointProfilesFlowmeter2 = CalibrationPointProfileDAO
                    .GetCalibrationPointProfileListByCondition(pressureRegulator.FlowRange2,
                        null, null, null, pressureRegulator.UUTConfiguration.UUTTypeID);
            }
        }

        /// <summary>
        /// Acts only when the high-gauge history has entries. It makes the first entry of each
        /// history list both the working and the selected profile, skipping any list that is empty.
        /// It then copies the result into Profile through UpdateProfilePoints and returns Profile,
        /// changed or not.
        /// </summary>
        public override CalibrationProfileBase GetRecentHistoryCalPointProfile()
        {
            if (this.PointProfileVM != null
                && PointProfileVM.CalibrationPointProfiles != null
                && PointProfileVM.CalibrationPointProfiles.Count > 0)
            {
                if (PointProfileVM is
                        PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel PRwithF
                    )
                {
                    // Working and selected profile share the same first entry here, unlike the
                    // matching helpers, which may clone it.
                    PointProfileVM.PointProfile =
                        PointProfileVM.SelectedPointProfile =
                            PointProfileVM.CalibrationPointProfiles.First();

                    // CalibrationPointProfiles2 may be empty even when the high gauge history is
                    // not, so it is guarded like the flowmeter lists.
                    if (PRwithF.CalibrationPointProfiles2.Count > 0)
                        PRwithF.PointProfile2 = PRwithF.SelectedPointProfile2 =
                            PRwithF.CalibrationPointProfiles2.First();
                    // Entries added by InitPointProfileVM are of the regulator point-profile type,
                    // so this cast succeeds for them.
                    if (PRwithF.CalibrationPointProfilesFlowmeter1.Count > 0)
                        PRwithF.PointProfileFlowmeter1 =
                            PRwithF.SelectedPointProfileFlowmeter1 =
                                PRwithF.CalibrationPointProfilesFlowmeter1.First() as
                                    PressureRegulatorWithFlowmeterCalibrationPointProfile;
                    if (PRwithF.CalibrationPointProfilesFlowmeter2.Count > 0)
                        PRwithF.PointProfileFlowmeter2 =
                            PRwithF.SelectedPointProfileFlowmeter2 =
                                PRwithF.CalibrationPointProfilesFlowmeter2.First() as
                                    PressureRegulatorWithFlowmeterCalibrationPointProfile;
                }
                UpdateProfilePoints();
            }
            return Profile;
        }

        /// <summary>
        /// Creates the point view model over Profile and fills its four history lists. Each
        /// record's PointData is binary-deserialized. A record that throws, yields null or has the
        /// wrong shape is skipped without a message. Each matching helper runs whenever its record
        /// list is non-empty, even if every record was skipped.
        /// </summary>
        public override void InitPointProfileVM()
        {
            PointProfileVM = new PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel(Profile);
            if (HistoryCalPointProfiles != null &&
                HistoryCalPointProfiles.Count > 0)
            {
                foreach (CalibrationPointProfiles pointProfiles in HistoryCalPointProfiles)
                {
                    try
                    {
                        // High-gauge records hold a whole point profile, and the record's ID is
                        // copied onto it.
                        var obj =
                            (CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(
                                typeof(CalibrationPointProfileBase),
                                pointProfiles.PointData);
                        if (obj != null)
                        {
                            obj.ID = pointProfiles.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(obj);
                        }
                    }
                    catch
                    {
                    }
                }

                HighPointsAutoDividPoints();
            }

            if (HistoryCalPointProfiles2 != null &&
                HistoryCalPointProfiles2.Count > 0)
            {
                foreach (CalibrationPointProfiles pointProfiles in HistoryCalPointProfiles2)
                {
                    try
                    {
                        // Low-gauge records hold only a point collection. The result is used only
                        // if it is an ObservableCollection<CalibrationPointInfo>, which is then
                        // wrapped in a new profile carrying the record ID.
                        var obj =
                            SerializerFactory.BinaryDeserialize(
                                typeof(CalibrationPointInfo),
                                pointProfiles.PointData);

                        ObservableCollection<CalibrationPointInfo> collection =
                               obj as ObservableCollection<CalibrationPointInfo>;

                        if (collection != null)
                        {
                            (PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel).CalibrationPointProfiles2.Add(
                                new CalibrationPointProfileBase() { ID = pointProfiles.ID, Points = collection });
                        }
                    }
                    catch
                    {
                    }
                }

                LowPointsAutoDividPoints();
            }

            if (HistoryCalPointProfilesFlowmeter1 != null &&
               HistoryCalPointProfilesFlowmeter1.Count > 0)
            {
                foreach (CalibrationPointProfiles pointProfiles in HistoryCalPointProfilesFlowmeter1)
                {
                    try
                    {
                        var obj =
                           SerializerFactory.BinaryDeserialize(
                               typeof(CalibrationPointInfo),
                               pointProfiles.PointData);

                        ObservableCollection<CalibrationPointInfo> collection =
                               obj as ObservableCollection<CalibrationPointInfo>;

                        // Flowmeter entries are wrapped in the regulator point-profile type, which
                        // the flowmeter helpers cast back to.
                        if (collection != null)
                        {
                            (PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel).CalibrationPointProfilesFlowmeter1.Add(
                                new PressureRegulatorWithFlowmeterCalibrationPointProfile() { ID = pointProfiles.ID, Points = collection });
                        }
                    }
                    catch
                    {
                    }
                }

                Flowmeter1PointsAutoDividPoints();
            }
            if (HistoryCalPointProfilesFlowmeter2 != null &&
              HistoryCalPointProfilesFlowmeter2.Count > 0)
            {
                foreach (CalibrationPointProfiles pointProfiles in HistoryCalPointProfilesFlowmeter2)
                {
                    try
                    {
                        var obj =
                           SerializerFactory.BinaryDeserialize(
                               typeof(CalibrationPointInfo),
                               pointProfiles.PointData);

                        ObservableCollection<CalibrationPointInfo> collection =
                               obj as ObservableCollection<CalibrationPointInfo>;

                        if (collection != null)
                        {
                            (PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel).CalibrationPointProfilesFlowmeter2.Add(
                                new PressureRegulatorWithFlowmeterCalibrationPointProfile() { ID = pointProfiles.ID, Points = collection });
                        }
                    }
                    catch
                    {
                    }
                }

                Flowmeter2PointsAutoDividPoints();
            }
        }

        /// <summary>
        /// Adds the current high-gauge point profile to the history list and selects it. In
        /// auto-divide mode the first history entry wins: a clone becomes the working profile and
        /// the original is selected, and with no history the current profile is added. Otherwise
        /// the history is searched for an entry with the same set points. A match is selected and
        /// the working profile is kept; without a match the current profile is appended and
        /// selected.
        /// </summary>
        private void HighPointsAutoDividPoints()
        {

            //自动等分
            if (PointProfileVM.IsSetAutoDividPoints)
            {
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    PointProfileVM.PointProfile =
                        PointProfileVM.CalibrationPointProfiles[0].Clone() as
                            CalibrationPointProfileBase;

                    PointProfileVM.SelectedPointProfile =
                        PointProfileVM.CalibrationPointProfiles[0];
                }
                else
                {
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
            }
            else
            {
                // index is used twice. During the scan it counts matching points, and once a match
                // is found it is replaced by that entry's position.
                bool isFind = false;
                int index = 0;
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (CalibrationPointProfileBase temPointProfile in PointProfileVM.CalibrationPointProfiles)
                    {
                        index = 0;
                        // When the counts are equal, index reaches the count only if every
                        // SetPoint matches at the same position. Stored 0, 5, 10 against current
                        // 0, 5, 10 ends at index 3, a match; stored 0, 5, 12 stops at index 2.
                        if (temPointProfile.Points.Count == PointProfileVM.PointProfile.Points.Count)
                        {
                            while (index < temPointProfile.Points.Count)
                            {

                                if (temPointProfile.Points[index].SetPoint != PointProfileVM.PointProfile.Points[index].SetPoint)
                                {
                                    break;
                                }
                                index++;
                            }
                        }

                        if (index == temPointProfile.Points.Count)
                        {
                            isFind = true;
                            index = PointProfileVM.CalibrationPointProfiles.IndexOf(temPointProfile);
                        }
                        if (isFind)
                        {
                            //一直循环到上一个点相同的点为止
                            break;
                        }
                    }
                }

                if (!isFind)
                {
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
                else
                {
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[index];
                }
            }
        }

        /// <summary>
        /// Same matching for the low-gauge list, using the members ending in 2. Nothing happens
        /// when the point view model is not the regulator type.
        /// </summary>
        private void LowPointsAutoDividPoints()
        {
            var pointProfileVM = PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel;
            if (pointProfileVM != null)
            {
                //自动等分
                if (pointProfileVM.IsSetAutoDividPoints2)
                {
                    if (pointProfileVM.CalibrationPointProfiles2.Count > 0)
                    {
                        pointProfileVM.PointProfile2 =
                            pointProfileVM.CalibrationPointProfiles2[0].Clone() as
                                CalibrationPointProfileBase;

                        pointProfileVM.SelectedPointProfile2 =
                            pointProfileVM.CalibrationPointProfiles2[0];
                    }
                    else
                    {
                        pointProfileVM.CalibrationPointProfiles2.Add(pointProfileVM.PointProfile2);
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.PointProfile2;
                    }
                }
                else
                {
                    bool isFind = false;
                    int index = 0;
                    if (pointProfileVM.CalibrationPointProfiles2.Count > 0)
                    {
                        foreach (CalibrationPointProfileBase temPointProfile in pointProfileVM.CalibrationPointProfiles2)
                        {
                            index = 0;
                            if (temPointProfile.Points.Count == pointProfileVM.PointProfile2.Points.Count)
                            {
                                while (index < temPointProfile.Points.Count)
                                {

                                    if (temPointProfile.Points[index].SetPoint != pointProfileVM.PointProfile2.Points[index].SetPoint)
                                    {
                                        break;
                                    }
                                    index++;
                                }
                            }

                            if (index == temPointProfile.Points.Count)
                            {
                                isFind = true;
                                index = pointProfileVM.CalibrationPointProfiles2.IndexOf(temPointProfile);
                            }
                            if (isFind)
                            {
                                //一直循环到上一个点相同的点为止
                                break;
                            }
                        }
                    }

                    if (!isFind)
                    {
                        pointProfileVM.CalibrationPointProfiles2.Add(pointProfileVM.PointProfile2);
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.PointProfile2;
                    }
                    else
                    {
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.CalibrationPointProfiles2[index];
                    }
                }
            }
        }

        /// <summary>
        /// Clamps a generated list to a rated pressure. It removes every point above the rating,
        /// adds a point exactly at the rating when none exists, then renumbers sequences 1, 2, 3 in
        /// list order. For example, points 0, 2, 4, 6, 8 with a rating of 5 lose 6 and 8, gain 5,
        /// and end numbered 1 to 4. A null or empty list, or a NaN rating, leaves the list
        /// untouched.
        /// </summary>
        private void ApplyRatedPressureConstraintToPoints(ObservableCollection<CalibrationPointInfo> points, double ratedPressure, string pointUnit)
        {
            if (points == null || points.Count == 0 || double.IsNaN(ratedPressure))
                return;

            var itemsToRemove = points.Where(p => p != null && p.SetPoint > ratedPressure).ToList();
            foreach (var item in itemsToRemove)
            {
                points.Remove(item);
            }

            var hasRatedPoint = points.Any(p => p != null && p.SetPoint == ratedPressure);
            if (!hasRatedPoint)
            {
                // The rated point takes the range unit, or else the first non-blank point unit.
                // When neither exists, no point is added.
                string unit = pointUnit;
                if (string.IsNullOrWhiteSpace(unit))
                {
                    unit = points.FirstOrDefault(p => p != null && !string.IsNullOrWhiteSpace(p.Unit))?.Unit;
                }

                if (!string.IsNullOrWhiteSpace(unit))
                {
                    var ratedPoint = new CalibrationPointInfo(ratedPressure, unit);
                    // This sequence number is provisional, because the loop below renumbers every
                    // point.
                    ratedPoint.SequenceNumber = points.OrderBy(p => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0;
                    ratedPoint.SequenceNumber += 1;
                    points.Add(ratedPoint);
                }
            }

            // Renumbering runs even when nothing was removed or added, and each point is notified
            // explicitly.
            int seq = 1;
            foreach (var p in points)
            {
                // Null entries are skipped without using up a number.
                if (p == null)
                    continue;

                p.SequenceNumber = seq++;
                p.RaiseSequenceNumberPropertyChanged();
            }
        }

        /// <summary>
        /// Flowmeter 1 variant of the matching. In auto-divide mode the working profile and the
        /// selected profile are each set to a CloneObject copy of the first entry. Otherwise the
        /// chosen profile is moved to the front of the list.
        /// </summary>
        private void Flowmeter1PointsAutoDividPoints()
        {
            var pointProfileVM = PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel;
            if (pointProfileVM != null)
            {
                //自动等分
                if (pointProfileVM.IsSetAutoDividFlowmeter1Points)
                {
                    if (pointProfileVM.CalibrationPointProfilesFlowmeter1.Count > 0)
                    {
                        pointProfileVM.PointProfileFlowmeter1 =
                            (pointProfileVM.CalibrationPointProfilesFlowmeter1[0] as PressureRegulatorWithFlowmeterCalibrationPointProfile).CloneObject();

                        pointProfileVM.SelectedPointProfileFlowmeter1 =
                            (pointProfileVM.CalibrationPointProfilesFlowmeter1[0] as PressureRegulatorWithFlowmeterCalibrationPointProfile).CloneObject();
                    }
                    else
                    {
                        pointProfileVM.CalibrationPointProfilesFlowmeter1.Add(pointProfileVM.PointProfileFlowmeter1);
                        pointProfileVM.SelectedPointProfileFlowmeter1 = pointProfileVM.PointProfileFlowmeter1;
                    }
                }
                else
                {
                    bool isFind = false;
                    int index = 0;
                    if (pointProfileVM.CalibrationPointProfilesFlowmeter1.Count > 0)
                    {
                        foreach (CalibrationPointProfileBase temPointProfile in pointProfileVM.CalibrationPointProfilesFlowmeter1)
                        {
                            index = 0;
                            if (temPointProfile.Points.Count == pointProfileVM.PointProfileFlowmeter1.Points.Count)
                            {
                                while (index < temPointProfile.Points.Count)
                                {

                                    if (temPointProfile.Points[index].SetPoint != pointProfileVM.PointProfileFlowmeter1.Points[index].SetPoint)
                                    {
                                        break;
                                    }
                                    index++;
                                }
                            }

                            if (index == temPointProfile.Points.Count)
                            {
                                isFind = true;
                                index = pointProfileVM.CalibrationPointProfilesFlowmeter1.IndexOf(temPointProfile);
                            }
                            if (isFind)
                            {
                                //一直循环到上一个点相同的点为止
                                break;
                            }
                        }
                    }

                    // Unlike the pressure lists, which append, this list keeps the chosen profile
                    // first. An unmatched current profile is inserted at index 0.
                    if (!isFind)
                    {
                        pointProfileVM.CalibrationPointProfilesFlowmeter1.Insert(0,pointProfileVM.PointProfileFlowmeter1);
                        pointProfileVM.SelectedPointProfileFlowmeter1 = pointProfileVM.PointProfileFlowmeter1;
                    }
                    else
                    {
                        pointProfileVM.SelectedPointProfileFlowmeter1 =
                            pointProfileVM.CalibrationPointProfilesFlowmeter1[index] as PressureRegulatorWithFlowmeterCalibrationPointProfile;
                        // The selection is set before the move. Move keeps the same object, so the
                        // selected reference stays valid.
                        pointProfileVM.CalibrationPointProfilesFlowmeter1.Move(index, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Flowmeter 2 variant, with the same logic as flowmeter 1 over the Flowmeter2 members.
        /// </summary>
        private void Flowmeter2PointsAutoDividPoints()
        {
            var pointProfileVM = PointProfileVM as PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel;
            if (pointProfileVM != null)
            {
                //自动等分
                if (pointProfileVM.IsSetAutoDividFlowmeter2Points)
                {
                    if (pointProfileVM.CalibrationPointProfilesFlowmeter2.Count > 0)
                    {
                        pointProfileVM.PointProfileFlowmeter2 =
                            (pointProfileVM.CalibrationPointProfilesFlowmeter2[0] as PressureRegulatorWithFlowmeterCalibrationPointProfile).CloneObject();

                        pointProfileVM.SelectedPointProfileFlowmeter2 =
                            (pointProfileVM.CalibrationPointProfilesFlowmeter2[0] as PressureRegulatorWithFlowmeterCalibrationPointProfile).CloneObject();
                    }
                    else
                    {
                        pointProfileVM.CalibrationPointProfilesFlowmeter2.Add(pointProfileVM.PointProfileFlowmeter2);
                        pointProfileVM.SelectedPointProfileFlowmeter2 = pointProfileVM.PointProfileFlowmeter2;
                    }
                }
                else
                {
                    bool isFind = false;
                    int index = 0;
                    if (pointProfileVM.CalibrationPointProfilesFlowmeter2.Count > 0)
                    {
                        foreach (CalibrationPointProfileBase temPointProfile in pointProfileVM.CalibrationPointProfilesFlowmeter2)
                        {
                            index = 0;
                            if (temPointProfile.Points.Count == pointProfileVM.PointProfileFlowmeter2.Points.Count)
                            {
                                while (index < temPointProfile.Points.Count)
                                {

                                    if (temPointProfile.Points[index].SetPoint != pointProfileVM.PointProfileFlowmeter2.Points[index].SetPoint)
                                    {
                                        break;
                                    }
                                    index++;
                                }
                            }

                            if (index == temPointProfile.Points.Count)
                            {
                                isFind = true;
                                index = pointProfileVM.CalibrationPointProfilesFlowmeter2.IndexOf(temPointProfile);
                            }
                            if (isFind)
                            {
                                //一直循环到上一个点相同的点为止
                                break;
                            }
                        }
                    }

                    if (!isFind)
                    {
                        pointProfileVM.CalibrationPointProfilesFlowmeter2.Insert(0, pointProfileVM.PointProfileFlowmeter2);
                        pointProfileVM.SelectedPointProfileFlowmeter2 = pointProfileVM.PointProfileFlowmeter2;
                    }
                    else
                    {
                        pointProfileVM.SelectedPointProfileFlowmeter2 =
                            pointProfileVM.CalibrationPointProfilesFlowmeter2[index] as PressureRegulatorWithFlowmeterCalibrationPointProfile;
                        pointProfileVM.CalibrationPointProfilesFlowmeter2.Move(index, 0);
                    }
                }
            }
        }
    }
}
