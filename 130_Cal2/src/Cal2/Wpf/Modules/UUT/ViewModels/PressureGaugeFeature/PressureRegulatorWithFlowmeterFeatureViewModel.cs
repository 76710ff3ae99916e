/*
 * Backs the editor for a device that pairs a pressure regulator (a high and a low pressure gauge)
 * with one or two flowmeters. The constructor fills the option lists, and Initialize relies on
 * them: for a new, non-plugin device it fills missing defaults, and for an existing one it only
 * re-binds each flowmeter's medium density. Range edits recompute the default gauge resolution.
 * When IsNeedUpdateCalibrationProfile finds that the current profile no longer matches the device,
 * the profile is cleared on both DUTWindowVM and UUT and rebuilt through UUTCalProfileHelper.
 * IsValidData joins the base checks with the low-gauge and flowmeter checks, and it also writes
 * UUT.InputSignalString2.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.MetrologyBase.VolFlow.Flowmeter;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

#endregion

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 压力调轮器+流量计
    /// </summary>
    [DUTFeatureViewModelAttribute("100910")]
    public class PressureRegulatorWithFlowmeterFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        #region 字段 & 属性

        /// <summary>
        /// A null value here means the dictionary lists have not been loaded yet.
        /// InitDictionaryData uses that to decide whether to also load the install mode, install
        /// location and manufacturer lists.
        /// </summary>
        private ObservableCollection<string> _UUTNameList;
        /// <summary>
        /// 样品名称列表
        /// </summary>
        public ObservableCollection<string> UUTNameList
        {
            get { return _UUTNameList; }
            set { SetPropertyValue(ref _UUTNameList, value, "UUTNameList"); }
        }

        private ObservableCollection<string> _UUTInstallModeList;
        /// <summary>
        /// 样品安装方式列表
        /// </summary>
        public ObservableCollection<string> UUTInstallModeList
        {
            get { return _UUTInstallModeList; }
            set { SetPropertyValue(ref _UUTInstallModeList, value, "UUTInstallModeList"); }
        }

        private ObservableCollection<string> _UUTInstallLocationList;
        /// <summary>
        /// 样品安装位置列表
        /// </summary>
        public ObservableCollection<string> UUTInstallLocationList
        {
            get { return _UUTInstallLocationList; }
            set { SetPropertyValue(ref _UUTInstallLocationList, value, "UUTInstallLocationList"); }
        }

        private ObservableCollection<string> _UUTManufacturerNameList;
        /// <summary>
        /// 样品制造商列表
        /// </summary>
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get { return _UUTManufacturerNameList; }
            set { SetPropertyValue(ref _UUTManufacturerNameList, value, "UUTManufacturerNameList"); }
        }

        private ObservableCollection<string> _UUTModelList;
        /// <summary>
        /// 样品型号列表
        /// </summary>
        public ObservableCollection<string> UUTModelList
        {
            get { return _UUTModelList; }
            set { SetPropertyValue(ref _UUTModelList, value, () => UUTModelList); }
        }

        private ObservableCollection<string> _UUTConnectionTypeList;
        /// <summary>
        /// 样品连接方式列表
        /// </summary>
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get { return _UUTConnectionTypeList; }
            set { SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList); }
        }

        private ObservableCollection<string> _UUTOtherInformationList;
        /// <summary>
        /// 样品其他信息列表
        /// </summary>
        public ObservableCollection<string> UUTOtherInformationList
        {
            get { return _UUTOtherInformationList; }
            set { SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList); }
        }

        /// <summary>
        /// Filled once when the object is created, from
        /// DictionaryCategory.GetDictionaryCategories(), and independent of the device type.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();
        /// <summary>
        /// 附加的数据类型(例如制造商，安装方式，安装位置等)
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set { SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories"); }
        }

        /// <summary>
        /// Set by the constructor. Its first entry becomes the unit of any flowmeter whose unit is
        /// empty. Changes to this plain property raise no change notification.
        /// </summary>
        public List<Selbera.Domain.Unit> FlowUnitList { get; set; }

        /// <summary>
        /// Set only at the end of Initialize, from whether UUT.SafeValve has a value.
        /// </summary>
        private bool _IsShowSafeValve;
        /// <summary>
        /// 是否显示安全阀
        /// </summary>
        public bool IsShowSafeValve
        {
            get { return _IsShowSafeValve; }
            set { SetPropertyValue(ref _IsShowSafeValve, value, () => IsShowSafeValve); }
        }

        /// <summary>
        /// Grade options for the flowmeters, kept apart from AccuracyGradeCN, which serves the
        /// pressure gauges. InitializeFlowmeterInfo replaces any flowmeter grade that is not in
        /// this list.
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCNFlowmeter;
        /// <summary>
        /// 流量计精度等级
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCNFlowmeter
        {
            get { return _AccuracyGradeCNFlowmeter; }
            set { SetPropertyValue(ref _AccuracyGradeCNFlowmeter, value, "AccuracyGradeCNFlowmeter"); }
        }

        /// <summary>
        /// InitializeDensityInfo matches each flowmeter's Density to an entry here by Medium, so
        /// the flowmeters end up holding instances taken from this collection.
        /// </summary>
        private ObservableCollection<FlowTransferMediumDensity> _MediumDensityListList;
        /// <summary>
        /// 被测气体介质密度比
        /// </summary>
        public ObservableCollection<FlowTransferMediumDensity> MediumDensityListList
        {
            get { return _MediumDensityListList; }
            set { SetPropertyValue(ref _MediumDensityListList, value, "MediumDensityListList"); }
        }

        #endregion

        /// <summary>
        /// Handler for range edits on the low pressure gauge. F1 and F2 handle the two flowmeter
        /// ranges, and LowOrFlowmeter2Check rebuilds the profile without any comparison.
        /// </summary>
        public IDelegateCommand RangeTextChanged2Command { get; private set; }
        public IDelegateCommand RangeTextChangedF1Command { get; private set; }
        public IDelegateCommand RangeTextChangedF2Command { get; private set; }
        public IDelegateCommand ManageDictionaryCommand { get; private set; }
        public IDelegateCommand LowOrFlowmeter2CheckCommand { get; private set; }

        /// <summary>
        /// All option lists are assigned here, before Initialize runs, because its defaulting steps
        /// read them and skip their work when a list is null or empty.
        /// </summary>
        public PressureRegulatorWithFlowmeterFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            RangeTextChanged2Command = new DelegateCommand<RoutedEventArgs>(OnRangeTextChanged2);
            RangeTextChangedF1Command = new DelegateCommand(OnRangeTextChangedF1);
            RangeTextChangedF2Command = new DelegateCommand(OnRangeTextChangedF2);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            LowOrFlowmeter2CheckCommand = new DelegateCommand(LowOrFlowmeter2Check);

            // Gauge and flowmeter grade lists, along with the medium densities, come from the
            // shared GlobalParam.Instance.PressureRegulatorWithFlowmeter settings rather than from
            // the device.
            AccuracyTypeList = AccuracyType.GetJJGAccuracyType();
            AccuracyGradeCN = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList;
            AccuracyGradeCNFlowmeter = GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.AccuracyList;
            FlowUnitList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();

            var pressureRegulatorWithFlowmeterExtendInfo = uut.PressureRegulatorWithFlowmeterExtendInfo;
            MediumDensityListList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList;
        }

        /// <summary>
        /// 初始化属性数据
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, and then the name, model, manufacturer and other
            // dictionary lists are loaded for UUT.UUTTypeID.
            base.Initialize();

            InitDictionaryData();
            // Only a new device that is not a user plugin gets defaults. Existing devices keep
            // their stored values, except that each flowmeter's Density is swapped for the
            // MediumDensityListList entry with the same Medium, or set to null if there is none.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
            {
                InitializeAccuracyGrade();
                InitializeResolution();
                InitializePressureUnit();
                InitializeToleranceType();
                InitializeSafeValve();
                InitializeFlowmeter();
            }
            else
            {
                InitializeDensityInfo(UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info);
                InitializeDensityInfo(UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info);
            }
            // Evaluated after the defaults, so a new device whose SafeValve was null has it set to
            // true by InitializeSafeValve and shows the safe valve.
            IsShowSafeValve = UUT.SafeValve != null;
        }

        /// <summary>
        /// Does nothing when there are no grades. Otherwise any selected grade that is not in the
        /// list is replaced by the first grade: with grades [1.0, 1.6, 2.5], a stored 4.0 becomes
        /// 1.0. A matching second grade is reassigned to the equal list element.
        /// </summary>
        private void InitializeAccuracyGrade()
        {
            if (AccuracyGradeCN == null || AccuracyGradeCN.Count == 0) return;
            if (!AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem))
                UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
            if (!AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem2))
                UUT.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault();
            else
                UUT.ToleranceLevelSelectedItem2 = AccuracyGradeCN.FirstOrDefault(t => t == UUT.ToleranceLevelSelectedItem2);
        }

        /// <summary>
        /// Computes a default only when Resolution2 is null. GetUUTResulation2 itself writes
        /// nothing unless the second accuracy and range are already valid.
        /// </summary>
        private void InitializeResolution()
        {
            if (UUT.Resolution2 == null) GetUUTResulation2();
        }

        /// <summary>
        /// A missing unit for the low gauge falls back to GlobalParam.Instance.DefaultPressureUnit.
        /// </summary>
        private void InitializePressureUnit()
        {
            if (UUT.InputSignalUnitObject2 == null) UUT.InputSignalUnitObject2 = GlobalParam.Instance.DefaultPressureUnit;
        }

        /// <summary>
        /// An unknown tolerance type on the low gauge becomes VerificationLevel, the type for which
        /// InitializeAccuracyGrade has just picked a grade.
        /// </summary>
        private void InitializeToleranceType()
        {
            AccuracyType accuracyType = UUT.SelectedToleranceType2;
            if (UUT.SelectedToleranceType2 == AccuracyType.Unknow)
            {
                UUT.SelectedToleranceType2 = AccuracyType.VerificationLevel;
            }
        }

        /// <summary>
        /// SafeValve is tri-state. Only null is changed, to true, so an explicit false is kept.
        /// </summary>
        private void InitializeSafeValve()
        {
            if (UUT.SafeValve == null) UUT.SafeValve = true;
        }

        /// <summary>
        /// Both flowmeters receive defaults, whether or not the second one is included. A missing
        /// extend-info object skips everything.
        /// </summary>
        private void InitializeFlowmeter()
        {
            var pressureRegulatorWithFlowmeterExtendInfo = UUT.PressureRegulatorWithFlowmeterExtendInfo;
            if (pressureRegulatorWithFlowmeterExtendInfo == null) return;

            InitializeFlowmeterInfo(pressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info);
            InitializeFlowmeterInfo(pressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info);
        }
        /// <summary>
        /// Each default replaces only an empty or invalid value: an empty unit takes
        /// FlowUnitList[0], an unknown tolerance type becomes VerificationLevel, a grade not in
        /// AccuracyGradeCNFlowmeter becomes its first entry, and a resolution of 0 becomes 1.
        /// </summary>
        private void InitializeFlowmeterInfo(FlowmeterGaugeExtendInfo flowmeterInfo)
        {
            if (flowmeterInfo == null) return;

            if (FlowUnitList != null && FlowUnitList.Count > 0 && flowmeterInfo.InputSignalUnitObject.IsEmpty())
            {
                flowmeterInfo.InputSignalUnitObject = FlowUnitList[0];
            }
            //量程类型
            if (flowmeterInfo.SelectedToleranceType == AccuracyType.Unknow)
            {
                flowmeterInfo.SelectedToleranceType = AccuracyType.VerificationLevel;
            }
            //精度等级
            if (AccuracyGradeCNFlowmeter != null && AccuracyGradeCNFlowmeter.Count > 0 && !AccuracyGradeCNFlowmeter.Contains(flowmeterInfo.ToleranceLevelSelectedItem))
            {
                flowmeterInfo.ToleranceLevelSelectedItem = AccuracyGradeCNFlowmeter.FirstOrDefault();
            }
            //分辨力
            if (flowmeterInfo.Resolution == 0) flowmeterInfo.Resolution = 1;

            InitializeDensityInfo(flowmeterInfo);
        }

        /// <summary>
        /// With an empty or null density list, Density is left unchanged. Otherwise a null Density
        /// takes the first entry, and any other Density is replaced by the entry with an equal
        /// Medium. If no entry matches, Density becomes null.
        /// </summary>
        private void InitializeDensityInfo(FlowmeterGaugeExtendInfo flowmeterInfo)
        {
            if (flowmeterInfo == null) return;

            if (MediumDensityListList != null && MediumDensityListList.Count > 0)
            {
                if (flowmeterInfo.Density == null) flowmeterInfo.Density = MediumDensityListList.FirstOrDefault();
                else flowmeterInfo.Density = MediumDensityListList.FirstOrDefault(e => e.Medium.Equals(flowmeterInfo.Density.Medium));
            }
        }

        /// <summary>
        /// Recomputes the default resolution of the high gauge from the edited range before passing
        /// the event to the base handler.
        /// </summary>
        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            GetUUTResulation();

            base.OnRangeTextChanged(e);
        }

        /// <summary>
        /// The resolution is recomputed even when the range is invalid; GetUUTResulation2 then
        /// simply writes nothing. The profile is rebuilt only for a valid low-gauge range that the
        /// current profile no longer matches.
        /// </summary>
        public void OnRangeTextChanged2(RoutedEventArgs e)
        {
            GetUUTResulation2();

            if (IsValialRange2() && IsNeedUpdateCalibrationProfile())
            {
                IndustryStandardType industrayStandardType = IndustryStandardType.JJG;
                AccuracyType accuracyType = UUT.SelectedToleranceType2;
                if (UUT.SelectedToleranceType2.TypeID != AccuracyType.VerificationLevel.TypeID)
                {
                    industrayStandardType = IndustryStandardType.ISO17025;
                }
                // Both the view model's profile and UUT.CalProfileData are cleared before the
                // helper is built, and UUTProfile then takes whatever helper.Profile holds. This
                // clear-and-rebuild sequence is repeated by every handler below.
                DUTWindowVM.UUTProfile = null;
                UUT.CalProfileData = null;
                var helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(UUT, null, false, true);
                DUTWindowVM.UUTProfile = helper.Profile;
            }
        }

        /// <summary>
        /// Bound to edits of the first flowmeter's range. It rebuilds only when that range is valid
        /// and the profile's flow range differs.
        /// </summary>
        public void OnRangeTextChangedF1()
        {
            if (IsValialRangeFlowmeter1() && IsNeedUpdateCalibrationProfile())
            {
                DUTWindowVM.UUTProfile = null;
                UUT.CalProfileData = null;
                var helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(UUT, null, false, true);
                DUTWindowVM.UUTProfile = helper.Profile;
            }
        }
        /// <summary>
        /// The same as OnRangeTextChangedF1, but gated on the second flowmeter's range.
        /// </summary>
        public void OnRangeTextChangedF2()
        {
            if (IsValialRangeFlowmeter2() && IsNeedUpdateCalibrationProfile())
            {
                DUTWindowVM.UUTProfile = null;
                UUT.CalProfileData = null;
                var helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(UUT, null, false, true);
                DUTWindowVM.UUTProfile = helper.Profile;
            }
        }

        /// <summary>
        /// Rebuilds without calling IsNeedUpdateCalibrationProfile. That method compares only
        /// ranges and rated pressures, so toggling IsIgnoreLowPressureGauge or IsIncludeFlowmeter2
        /// alone would not be detected by it.
        /// </summary>
        private void LowOrFlowmeter2Check()
        {
            DUTWindowVM.UUTProfile = null;
            UUT.CalProfileData = null;
            var helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(UUT, null, false, true);
            DUTWindowVM.UUTProfile = helper.Profile;
        }

        /// <summary>
        /// The span is |URV − LRV|, and the accuracy is either the full-span percentage or the
        /// selected grade. For 0 to 1.6 with grade 1.6, the helper receives (1.6, 1.6). Any other
        /// tolerance type leaves UUTResolution untouched.
        /// </summary>
        public override void GetUUTResulation()
        {
            if (IsValialAccuracy() && IsValialRange())
            {
                if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                            Math.Abs((double)(UUT.InputSignalURV - UUT.InputSignalLRV)),
                            (double)UUT.ToleranceFullSpan);
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                            Math.Abs((double)(UUT.InputSignalURV - UUT.InputSignalLRV)),
                            (double)UUT.ToleranceLevelSelectedItem);
            }
        }
        /// <summary>
        /// The same derivation for the low gauge, using the second range, ToleranceFullSpan2 or
        /// ToleranceLevelSelectedItem2, and writing UUTResolution2.
        /// </summary>
        public void GetUUTResulation2()
        {
            if (IsValialAccuracy2() && IsValialRange2())
            {
                if (UUT.SelectedToleranceType2 == AccuracyType.FullSpan)
                    UUT.UUTResolution2 = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                            Math.Abs((double)(UUT.InputSignalURV2 - UUT.InputSignalLRV2)),
                            (double)UUT.ToleranceFullSpan2);
                if (UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel)
                    UUT.UUTResolution2 = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                       Math.Abs((double)(UUT.InputSignalURV2 - UUT.InputSignalLRV2)), (double)UUT.ToleranceLevelSelectedItem2);
            }
        }

        /// <summary>
        /// Returns true when the profile's ranges or rated pressures differ from the device. When
        /// there is no profile and the first range is incomplete, it returns false without building
        /// one. Once a difference is found, the later checks are skipped.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool isNeedUpdate = false;
            //检查当前的校准项是否与之前的校准项一致, 修改范围参数之后, 校准项会发生改变
            var profile = DUTWindowVM.UUTProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            // Without a profile, one is built from the current device and stored on DUTWindowVM
            // before the comparisons run, so a profile of another type is also replaced here.
            if (profile == null)
            {
                if (UUT.InputSignalLRV == null || UUT.InputSignalURV == null)
                {
                    return false;
                }
                var helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(UUT, null, false, true);
                DUTWindowVM.UUTProfile = helper.Profile;
                profile = DUTWindowVM.UUTProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            }
            // The high gauge differs when the profile has a range that is not equal to
            // UUT.PressureRange, or when RatedInletPressure differs from the high gauge's rated
            // pressure. A missing extend info yields null, which counts as different from a value.
            if (profile != null && ((profile.Range != null &&
                profile.Range != UUT.PressureRange) ||
                profile.RatedInletPressure !=
                UUT.PressureRegulatorWithFlowmeterExtendInfo?.HighGaugeInfo?.RatedPressure))
            {
                isNeedUpdate = true;
            }
            //修改低压表
            if (!isNeedUpdate && (UUT.IsIgnoreLowPressureGauge == null || UUT.IsIgnoreLowPressureGauge == false) && profile != null && ((profile.Range2 != null &&
                  profile.Range2 != UUT.PressureRange2) ||
                  profile.RatedOutletPressure !=
                  UUT.PressureRegulatorWithFlowmeterExtendInfo?.LowGaugeInfo?.RatedPressure))
            {
                isNeedUpdate = true;
            }
            

            // Missing flowmeter limits count as 0. With L null and U 10, the comparison range is
            // (0, 10) in the flowmeter's unit. A profile without FlowRange1 never triggers an
            // update here.
            if (!isNeedUpdate && profile != null)
            {
                var fmf = UUT.PressureRegulatorWithFlowmeterExtendInfo?.Flowmeter1Info;
                double lowerLimit = (fmf?.InputSignalL != null) ? (double)fmf.InputSignalL : 0;
                double upperLimit = (fmf?.InputSignalU != null) ? (double)fmf.InputSignalU : 0;
                VolFlowRange fmfFlowRange = new VolFlowRange(lowerLimit, upperLimit, fmf.InputSignalUnitObject);
                if (profile.FlowRange1 != null && profile.FlowRange1 != fmfFlowRange)
                {
                    isNeedUpdate = true;
                }
            }

            // The second flowmeter takes part only when IsIncludeFlowmeter2 is true, and it is
            // compared against FlowRange2.
            if (!isNeedUpdate && profile != null && UUT.PressureRegulatorWithFlowmeterExtendInfo?.IsIncludeFlowmeter2 == true)
            {
                var fmf = UUT.PressureRegulatorWithFlowmeterExtendInfo?.Flowmeter2Info;
                double lowerLimit = (fmf?.InputSignalL != null) ? (double)fmf.InputSignalL : 0;
                double upperLimit = (fmf?.InputSignalU != null) ? (double)fmf.InputSignalU : 0;
                VolFlowRange fmfFlowRange = new VolFlowRange(lowerLimit, upperLimit, fmf.InputSignalUnitObject);
                if (profile.FlowRange2 != null && profile.FlowRange2 != fmfFlowRange)
                {
                    isNeedUpdate = true;
                }
            }
            return isNeedUpdate;
        }

        /// <summary>
        /// 设置数据到UUT之前的设置
        /// </summary>
        public override void SetDataToUUT()
        {
            // All preparation is delegated to UUT.SetPressureRegulatorWithFlowmeterExtendInfo.
            UUT.SetPressureRegulatorWithFlowmeterExtendInfo();
        }

        /// <summary>
        /// 初始化UUT字典数据
        /// </summary>
        private void InitDictionaryData()
        {
            // These locals only receive the out values of the DAO call, which are then copied to
            // the properties of the same names.
            ObservableCollection<string> UUTInstallModeList = new ObservableCollection<string>();
            ObservableCollection<string> UUTInstallLocationList = new ObservableCollection<string>();
            ObservableCollection<string> UUTManufacturerNameList = new ObservableCollection<string>();
            // On the first call, names are loaded together with install mode, install location and
            // manufacturer. Later calls refresh only the names. Every query uses
            // UUT.UUTTypeID.Value, which throws when the type ID is null.
            if (UUTNameList == null)
            {
                UUTNameList = UUTDAO.GetUUTNameList(UUT.UUTTypeID.Value);
                UUTDAO.GetUUTInstallModeAndManufacturerNameList(out UUTInstallModeList, out UUTInstallLocationList,
                                                               out UUTManufacturerNameList);
                this.UUTInstallModeList = UUTInstallModeList;
                this.UUTManufacturerNameList = UUTManufacturerNameList;
                this.UUTInstallLocationList = UUTInstallLocationList;
            }
            else
            {
                UUTNameList = UUTDAO.GetUUTNameList(UUT.UUTTypeID.Value);
            }
            // Models are reloaded on every call, while connection types and other information are
            // loaded only when still null.
            UUTModelList = UUTDAO.GetUUTModelList(UUT.UUTTypeID.Value);
            if (UUTConnectionTypeList == null)
            {
                UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(UUT.UUTTypeID.Value);
            }
            if (UUTOtherInformationList == null)
            {
                UUTOtherInformationList = UUTDAO.GetOtherInformationList(UUT.UUTTypeID.Value);
            }
        }
        /// <summary>
        /// 管理字典
        /// </summary>
        /// <param name="category">字典类别, 必须是被属性标识的类型</param>
        private void ManageDictionary(DictionaryCategory category)
        {
            // Manufacturer, install mode and install location are opened with a null type ID,
            // matching the load in InitDictionaryData, which takes no type ID for them. The other
            // categories are scoped to the device type.
            int? typeID = UUT.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer
                || category == DictionaryCategory.InstallMode
                || category == DictionaryCategory.InstallLocation)
            {
                typeID = null;
            }
            var vm = new SystemDictionaryManagementViewModel(category, typeID);
            // The list is rebuilt from vm.SystemDics whatever the dialog returns, so it reflects
            // the dictionary as the dialog left it.
            var result = this._uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);
            ObservableCollection<string> newDictionaryList = new ObservableCollection<string>((vm.SystemDics.Select(t => t.Value).ToList()));
            // Categories not listed below leave every list unchanged.
            if (category == DictionaryCategory.UUTName)
            {
                UUTNameList = newDictionaryList;
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelList = newDictionaryList;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameList = newDictionaryList;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationList = newDictionaryList;
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeList = newDictionaryList;
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeList = newDictionaryList;
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationList = newDictionaryList;
            }
        }

        /// <summary>
        /// 检查设置的数据是否有效
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Starts from the base result. The low-gauge checks run only when that gauge is not
            // ignored, and each && skips a check once a previous one has failed.
            bool result = base.IsValidData();

            if (UUT.IsIgnoreLowPressureGauge == null || UUT.IsIgnoreLowPressureGauge == false)
            {
                result = result && IsValialRange2();
                result = result && IsValialAccuracy2();

                // As a side effect, a valid low range is written out as text. For example, 0 to
                // 1.6 with unit MPa gives "(0~1.6)MPa".
                if (result)
                {
                    UUT.InputSignalString2 = string.Format("({0}~{1}){2}", UUT.InputSignalLRV2.Value,
                                                            UUT.InputSignalURV2.Value, UUT.InputSignalUnit2);
                }
                // The low gauge also needs a positive Resolution2, or the whole result is false.
                result = result && UUT.Resolution2 != null && UUT.Resolution2.Value > 0;
            }
            // The first flowmeter is always checked. The second is checked only when
            // IsIncludeFlowmeter2 is true.
            result = result && UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.IsValialData() && IsValialRangeFlowmeter1();
            if (UUT.PressureRegulatorWithFlowmeterExtendInfo.IsIncludeFlowmeter2)
            {
                result = result && UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.IsValialData() && IsValialRangeFlowmeter2();
            }
            return result;
        }

        /// <summary>
        /// Valid when both ends are present and not NaN, the unit is set, the high gauge's rated
        /// pressure is known and not above URV, and the ends differ. With 0 to 1.6, a rated
        /// pressure of 1.0 passes, but 2.0 fails.
        /// </summary>
        public bool IsValialRange()
        {
            double min;
            if (UUT.InputSignalLRV == null || UUT.InputSignalURV == null || double.IsNaN((double)UUT.InputSignalLRV) || double.IsNaN((double)UUT.InputSignalURV) || string.IsNullOrEmpty(UUT.InputSignalUnit))
                return false;

            if (UUT.PressureRegulatorWithFlowmeterExtendInfo == null || UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo == null || UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure == null || double.IsNaN((double)UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure))
            {
                return false;
            }
            if (UUT.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure > UUT.InputSignalURV)
            {
                return false;
            }
            // The lower end is found regardless of order. For pressure instruments other than
            // sensor type D, it must not be below −105 kPa after unit conversion, and any
            // exception raised while building or comparing the pressures yields false.
            min = UUT.InputSignalLRV < UUT.InputSignalURV ? (double)UUT.InputSignalLRV : (double)UUT.InputSignalURV;
            if (UUT.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS && UUT.PressureSensorType != PressureSensorType.D)
            {
                try
                {
                    if (new Pressure(min, UUT.InputSignalUnit) < new Pressure(-105, "kPa"))
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return UUT.InputSignalLRV != UUT.InputSignalURV;
        }

        /// <summary>
        /// Requires a unit object that is neither null nor Unit.Empty, and a low-gauge rated
        /// pressure no greater than URV2. Unlike IsValialRange, the −105 kPa limit applies to every
        /// device and is not wrapped in a try block.
        /// </summary>
        public bool IsValialRange2()
        {
            if (UUT.InputSignalLRV2 == null || UUT.InputSignalURV2 == null)
                return false;
            if (!double.IsNaN((double)UUT.InputSignalLRV2) && !double.IsNaN((double)UUT.InputSignalURV2) && UUT.InputSignalUnitObject2 != null && UUT.InputSignalUnitObject2 != Cal2.MetrologyBase.Unit.Empty)
            {
                if (UUT.PressureRegulatorWithFlowmeterExtendInfo == null || UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo == null || UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure == null || double.IsNaN((double)UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure))
                {
                    return false;
                }
                if (UUT.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure > UUT.InputSignalURV2)
                {
                    return false;
                }

                var min = UUT.InputSignalLRV2 < UUT.InputSignalURV2 ? (double)UUT.InputSignalLRV2 : (double)UUT.InputSignalURV2;
                
                if (new Pressure(min, UUT.InputSignalUnit2) < new Pressure(-105, "kPa"))
                {
                    return false;
                }

                // When both ends are at or below zero, their order does not matter and they only
                // have to differ, so −50 to −100 is accepted. Otherwise URV2 must exceed LRV2, so
                // 0.6 to 0.2 fails.
                if (UUT.InputSignalLRV2 <= 0.0 && UUT.InputSignalURV2 <= 0.0)
                {
                    if (UUT.InputSignalLRV2 != UUT.InputSignalURV2) return true;
                }
                else
                {
                    if (UUT.InputSignalURV2 > UUT.InputSignalLRV2) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Requires both limits, a non-empty unit, no negative limit, and an upper limit strictly
        /// above the lower. For example, 0 to 10 passes, 10 to 10 fails, and −1 to 10 fails.
        /// </summary>
        public bool IsValialRangeFlowmeter1()
        {
            if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL == null ||
                UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU == null) return false;
            if (!double.IsNaN((double) UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL) &&
                !double.IsNaN((double) UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL)  &&
                !UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalUnitObject.IsEmpty())
            {
                if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL < 0 ||
                    UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU < 0)
                {
                    return false;
                }
                if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalU >
                    UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter1Info.InputSignalL)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// The same rules applied to the second flowmeter's limits and unit.
        /// </summary>
        public bool IsValialRangeFlowmeter2()
        {
            if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL == null ||
                UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU == null) return false;
            if (!double.IsNaN((double)UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL) &&
                !double.IsNaN((double)UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL) &&
                !UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalUnitObject.IsEmpty())
            {
                if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL < 0 ||
                    UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU < 0)
                {
                    return false;
                }
                if (UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalU >
                    UUT.PressureRegulatorWithFlowmeterExtendInfo.Flowmeter2Info.InputSignalL)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each tolerance type has its own test. VerificationLevel needs a grade above 0, FullSpan
        /// needs a value strictly between 0 and 100 (so 100 fails), FixedValue needs a value above
        /// 0, Grade needs a known ASME grade, and Custom needs at least one segment item. Unknow is
        /// always invalid.
        /// </summary>
        public bool IsValialAccuracy()
        {
            AccuracyType accuracyType = UUT.SelectedToleranceType;

            if (UUT.SelectedToleranceType == AccuracyType.Unknow)
                return false;
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel && UUT.ToleranceLevelSelectedItem > 0) return true;
            if (UUT.SelectedToleranceType == AccuracyType.FullSpan && UUT.ToleranceFullSpan != null &&
                !double.IsNaN((double)UUT.ToleranceFullSpan) && UUT.ToleranceFullSpan < 100 &&
                UUT.ToleranceFullSpan > 0) return true;
            if (UUT.SelectedToleranceType == AccuracyType.FixedValue && UUT.ToleranceFixedValue != null &&
                !double.IsNaN((double)UUT.ToleranceFixedValue) && UUT.ToleranceFixedValue > 0) return true;

            if (UUT.SelectedToleranceType == AccuracyType.Grade)
            {
                ASMEGradeType selectedToleranceLevel = UUT.ASMEGrade;
                if (UUT.ASMEGrade != ASMEGradeType.Unknow) return true;
            }

            if (UUT.SelectedToleranceType == AccuracyType.Custom && UUT.SegmentAccuracy != null && UUT.SegmentAccuracy.AccuracyItems != null && UUT.SegmentAccuracy.AccuracyItems.Count != 0) return true;
            return false;
        }

        /// <summary>
        /// The same per-type rules as IsValialAccuracy, read from the low gauge's second set of
        /// tolerance fields.
        /// </summary>
        public bool IsValialAccuracy2()
        {
            AccuracyType accuracyType = UUT.SelectedToleranceType2;

            if (UUT.SelectedToleranceType2 == AccuracyType.Unknow)
                return false;
            if (UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel && UUT.ToleranceLevelSelectedItem2 > 0) return true;
            if (UUT.SelectedToleranceType2 == AccuracyType.FullSpan && UUT.ToleranceFullSpan2 != null &&
                !double.IsNaN((double)UUT.ToleranceFullSpan2) && UUT.ToleranceFullSpan2 < 100 &&
                UUT.ToleranceFullSpan2 > 0) return true;
            if (UUT.SelectedToleranceType2 == AccuracyType.FixedValue && UUT.ToleranceFixedValue2 != null &&
                !double.IsNaN((double)UUT.ToleranceFixedValue2) && UUT.ToleranceFixedValue2 > 0) return true;

            if (UUT.SelectedToleranceType2 == AccuracyType.Grade)
            {
                ASMEGradeType selectedToleranceLevel = UUT.ASMEGrade2;
                if (UUT.ASMEGrade2 != ASMEGradeType.Unknow) return true;
            }

            if (UUT.SelectedToleranceType2 == AccuracyType.Custom && UUT.SegmentAccuracy2 != null && UUT.SegmentAccuracy2.AccuracyItems != null && UUT.SegmentAccuracy2.AccuracyItems.Count != 0) return true;
            return false;
        }
    }
}
