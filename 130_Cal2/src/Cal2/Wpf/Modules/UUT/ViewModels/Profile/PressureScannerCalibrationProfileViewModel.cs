/*
 * Edits the calibration profile of a pressure scanner UUT, either as one pressure range or as one
 * sub-profile per channel group. The constructor copies or creates the profile, sets the set point
 * count and cycles from the tolerance, attaches the default configuration, and then either builds
 * one sub-range view model per channel group or sets a single range, before
 * InitNewCalibrationProfileViewModel stores it. IsMultiRange, set during construction, picks the
 * branch in every override. The single-range branch empties SubRangeProfiles and calls the base
 * class. The multi-range branch forwards the call to each sub-range view model and then rebuilds
 * SubRangeProfiles from their profiles, so after each call the parent profile matches the sub view
 * models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    ///     压力扫描阀
    /// </summary>
    public class PressureScannerCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        #region 字段

        /// <summary>
        /// Chooses the branch that every override below takes; it is set once in the constructor,
        /// from the UUT's IsMultiGroup flag.
        /// </summary>
        private bool _IsMultiRange;
        /// <summary>
        /// Holds one view model per channel group, filled only by InitMultiGroup; it stays null for
        /// a single-range scanner, which the multi-range branches check before use.
        /// </summary>
        private ObservableCollection<PressureScannerSubRangeCalibrationProfileViewModel> _SubRangeCalibrationProfileViewModels;
        /// <summary>
        /// After InitMultiGroup this is the first sub-range view model, or null when there are no
        /// channel groups.
        /// </summary>
        private PressureScannerSubRangeCalibrationProfileViewModel _SelectedSubRangeCalibrationProfileViewModel;

        #endregion

        #region 属性

        /// <summary> 测试配置 </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Changing this after construction only flips the branch the overrides take; it does not
        /// build or clear the sub-range view models.
        /// </summary>
        public bool IsMultiRange
        {
            get { return _IsMultiRange; }
            set { SetPropertyValue(ref _IsMultiRange, value, () => IsMultiRange); }
        }

        public ObservableCollection<PressureScannerSubRangeCalibrationProfileViewModel> SubRangeCalibrationProfileViewModels
        {
            get { return _SubRangeCalibrationProfileViewModels; }
            set { SetPropertyValue(ref _SubRangeCalibrationProfileViewModels, value, () => SubRangeCalibrationProfileViewModels); }
        }

        public PressureScannerSubRangeCalibrationProfileViewModel SelectedSubRangeCalibrationProfileViewModel
        {
            get { return _SelectedSubRangeCalibrationProfileViewModel; }
            set { SetPropertyValue(ref _SelectedSubRangeCalibrationProfileViewModel, value, () => SelectedSubRangeCalibrationProfileViewModel); }
        }

        #endregion

        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="UUT"></param>
        /// <param name="profile"></param>
        /// <param name="isCanSave"></param>
        public PressureScannerCalibrationProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.PressureScannerCalibrationProfileView";
            // This must come before InitMultiGroup, which passes IsEnableSave on to every
            // sub-range view model it creates.
            IsEnableSave = isCanSave;

            var uutInfo = UUTBaseInfo.CreateInstance(UUT) as PressureScannerInfo;

            // A profile of any other type becomes null here, so a new pressure scanner profile
            // replaces it instead of being reused.
            profile = profile as PressureScannerCalibrationProfile;

            if (profile == null)
            {
                profile = new PressureScannerCalibrationProfile();
                // A new profile whose division method has no ID (ID 0) is given symmetric division
                // as its starting mode.
                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            }
            else
            {
                // Edits go to this clone rather than to the profile the caller passed in.
                profile = profile.Clone() as PressureScannerCalibrationProfile;
            }

            //设置打点的输入信号、校准的数据点跟随不确定度等级的设定
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // The threshold is 0.1. A level of 0.1 or coarser takes the 0.1 set point count,
                // while 0.05 falls below it and takes the 0.05 count. Cycles are overwritten only
                // for the BEIJING company; otherwise they keep the value from the cloned or new
                // profile.
                if (UUT.ToleranceLevelSelectedItem >= 0.1)
                {
                    profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                    if (ACalProductInfo.Company == CompanyName.BEIJING)
                    {
                        profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles;
                    }
                }
                else
                {
                    profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber;
                    if (ACalProductInfo.Company == CompanyName.BEIJING)
                    {
                        profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles;
                    }
                }
            }
            else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                // This is the same 0.1 split as the verification-level branch, applied to the
                // full-span tolerance. For any other tolerance type, neither the set point count
                // nor the cycles are changed.
                if (UUT.ToleranceFullSpan >= 0.1)
                {
                    profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                    if (ACalProductInfo.Company == CompanyName.BEIJING)
                    {
                        profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles;
                    }
                }
                else
                {
                    profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber;
                    if (ACalProductInfo.Company == CompanyName.BEIJING)
                    {
                        profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles;
                    }
                }
            }

            // 默认配置信息
            var defaultUUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            // This replaces any configuration stored in the cloned profile with the default
            // configuration for the current UUT type.
            profile.UUTConfiguration = defaultUUTConfiguration;

            if (uutInfo.PressureScannerExtendInfo.IsMultiGroup)
            {
                //分段处理
                InitMultiGroup(profile, uutInfo, defaultUUTConfiguration);
                // IsMultiRange has to be set before InitNewCalibrationProfileViewModel runs,
                // because that method reads it to decide whether to generate points.
                IsMultiRange = true;
            }
            else
            {
                // The single range runs from the UUT's input-signal lower value to its upper
                // value, with both ends in the UUT's input-signal unit.
                var LRV = new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString());
                var URV = new Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString());
                (profile as PressureCalibrationProfile).Range = new PressureRange(LRV, URV);
                IsMultiRange = false;
            }

            // This call runs for both branches, so configuration and division-method defaults are
            // applied to the parent profile in either case.
            InitNewCalibrationProfileViewModel(profile as PressureCalibrationProfile);
        }

        /// <summary>
        /// Merges the UUT's channel groups into the profile's sub-range profiles by GroupID and
        /// then builds one sub-range view model per remaining sub-profile. A stored sub-profile
        /// with a matching group keeps its points, but its range and tolerance level are refreshed
        /// from the group. A group with no stored sub-profile gets a new one appended.
        /// </summary>
        public void InitMultiGroup(CalibrationProfileBase profile, PressureScannerInfo uutInfo, UUTConfiguration uutConfiguation)
        {
            var pressureScannerProfile = profile as PressureScannerCalibrationProfile;
            if (pressureScannerProfile != null)
            {
                if (pressureScannerProfile.SubRangeProfiles == null)
                {
                    pressureScannerProfile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                }
                foreach (var channelGroup in uutInfo.PressureScannerExtendInfo.ChannelGroups)
                {
                    // The range for each group is built from that group's own lower value, upper
                    // value and unit, not from the UUT's.
                    PressureRange range = new PressureRange(new Pressure(channelGroup.InputSignalLRV.Value, channelGroup.InputSignalUnitObject.ToString()), new Pressure(channelGroup.InputSignalURV.Value, channelGroup.InputSignalUnitObject.ToString()));
                    var first = pressureScannerProfile.SubRangeProfiles.FirstOrDefault(m => m.GroupID == channelGroup.GroupID);
                    if (first == null)
                    {
                        pressureScannerProfile.SubRangeProfiles.Add(new PressureScannerSubRangeCalibrationProfile()
                        {
                            GroupID = channelGroup.GroupID,
                            Range = range,
                            ToleranceLevelSelectedItem = channelGroup.ToleranceLevelSelectedItem
                        });
                    }
                    else
                    {
                        // Set points already stored for this group are kept; only the range and
                        // the tolerance level are refreshed.
                        first.Range = range;
                        first.ToleranceLevelSelectedItem = channelGroup.ToleranceLevelSelectedItem;
                    }

 
                }
                //防止GroupProfiles过多
                if (uutInfo.PressureScannerExtendInfo.ChannelGroups.Count != pressureScannerProfile.SubRangeProfiles.Count)
                {
                    // Stale sub-profiles are dropped. For example, with channel groups {1,2} and
                    // stored sub-profiles {1,3}, the loop gives {1,3,2}; the counts 2 and 3
                    // differ, so the filter leaves {1,2}. Stored order is kept and new groups come
                    // last.
                    var channelGroupIds = uutInfo.PressureScannerExtendInfo.ChannelGroups.Select(item => item.GroupID).ToList();
                    pressureScannerProfile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(pressureScannerProfile.SubRangeProfiles.Where(item => channelGroupIds.Contains(item.GroupID)).ToList());
                }

                //多组的情况下创建多个PressureScannerSubRangeCalibrationProfileViewModel
                SubRangeCalibrationProfileViewModels = new ObservableCollection<PressureScannerSubRangeCalibrationProfileViewModel>();

                // The sub view models follow the order of the merged SubRangeProfiles list, which
                // is not necessarily the order of the channel groups.
                foreach (var item in (profile as PressureScannerCalibrationProfile).SubRangeProfiles)
                {
                    // A null entry in the list is replaced with an empty pressure profile, so
                    // every sub view model gets a profile.
                    var subProfile = item ?? new PressureCalibrationProfile();

                    var subRangeProfileVM = new PressureScannerSubRangeCalibrationProfileViewModel(subProfile, IsEnableSave, uutConfiguation);
                    SubRangeCalibrationProfileViewModels.Add(subRangeProfileVM);
                }
                if(SubRangeCalibrationProfileViewModels != null)
                    SelectedSubRangeCalibrationProfileViewModel = SubRangeCalibrationProfileViewModels.FirstOrDefault();
            }
        }

        /// <summary>
        /// Stores the configuration and the profile. When the profile is a single range that is
        /// non-empty and has no points yet, it generates the first set points.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            Configuration = profile.UUTConfiguration;

            // A missing configuration is treated like JJG, and both cases force symmetric
            // division, overriding the mode set earlier.
            if (Configuration==null ||Configuration.StandardType == IndustryStandardType.JJG)
            {
                // 如果配置为JJG，则设置分点模式默认为对称分点
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            Profile = profile;
            // For multi-range, points are not generated here; each sub-range profile holds its own
            // points.
            if (!IsMultiRange)
            {
                //仅单组的时候进行
                if (profile.Range != null && !profile.Range.IsEmpty())
                {
                    // Existing points are kept, so reopening a saved profile does not regenerate
                    // its set points.
                    if (Profile.Points == null || Profile.Points.Count <= 0)
                        OnSetPointModeChanged();
                }
            }
        }

        #endregion

        #region 方法
        /// <summary> 当改变分点模式时处理，虚函数，具体使用类重载 </summary>
        public override void OnSetPointModeChanged()
        {
            //multi-range
            if (Profile != null)
            {
                // For a single range, any sub-range profiles are discarded and the points are
                // divided again over the whole range. For multi-range, each group redivides its
                // own points and the parent list is then rebuilt from the groups.
                if (!IsMultiRange)
                {
                    //清空分组方法
                    var pressureScannerProfile = Profile as PressureScannerCalibrationProfile;
                    if (pressureScannerProfile != null)
                    {
                        pressureScannerProfile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                    }
                    //单组
                    Profile.Points = Profile.AutoDivideSetPoints(Configuration);
                    // Sequencing runs after the new points are assigned, so the regenerated points
                    // carry their sequence values.
                    SequencingService.SetCollectionSequence(Profile.Points);
                }
                else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
                {
                    //按组
                    foreach (var item in SubRangeCalibrationProfileViewModels)
                    {
                        // Each sub view model regenerates points within its own group's range.
                        item.OnSetPointModeChanged();
                    }

                    var pressureScannerProfile = Profile as PressureScannerCalibrationProfile;
                    if (pressureScannerProfile != null)
                    {
                        // The list is rebuilt rather than edited in place, so the parent profile
                        // ends up holding the same sub-profile objects as the sub view models, in
                        // their order.
                        pressureScannerProfile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(SubRangeCalibrationProfileViewModels.Select(p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                    }
                }
            }
        }

        /// <summary> 当改变设定点数时处理，虚函数，具体使用类重载 </summary>
        public override void OnSetPointNumberChanged()
        {
            //multi-range
            if (Profile != null)
            {
                var pressureScannerProfile = Profile as PressureScannerCalibrationProfile;

                // This follows the same flow as OnSetPointModeChanged, but each group handles a
                // change in the number of set points.
                if (!IsMultiRange)
                {
                    //清空分组方法
                    var profile = Profile as PressureScannerCalibrationProfile;
                    if (profile != null)
                    {
                        profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                    }
                    //单组
                    Profile.Points = Profile.AutoDivideSetPoints(Configuration);
                    SequencingService.SetCollectionSequence(Profile.Points);
                }
                else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
                {
                    //按组
                    foreach (var item in SubRangeCalibrationProfileViewModels)
                    {
                        // Each group redivides its points using its own set point count.
                        item.OnSetPointNumberChanged();
                    }
                    if (pressureScannerProfile != null)
                    {
                        pressureScannerProfile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(SubRangeCalibrationProfileViewModels.Select(p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                    }
                }
            }
        }

        /// <summary> 保存 </summary>
        public override void Save()
        {
            // When CanSave fails, nothing is written and the dialog stays open.
            if (CanSave())
            {
                //如果绑定点是 null 转换为 Double.NaN
                UpdateProfilePoints();

                // For a single range, each bound text value is parsed into SetPoint. The first
                // value that cannot be parsed, or that parses to NaN, shows an error and stops the
                // save; points before it have already had their SetPoint written.
                if (!IsMultiRange)
                {
                    //对于简单型的，清空分组方法
                    var profile = Profile as PressureScannerCalibrationProfile;
                    if (profile != null)
                    {
                        profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                    }

                    // All out-of-range values are collected so that one message lists them
                    // together rather than stopping at the first.
                    var outRangeSetpoint =
                        new List<string>();
                    //如果当前量程为 null 或者无效就不对点的设定值校验
                    foreach (var item in Profile.Points)
                    {
                        double value = Double.NaN;
                        if (!double.TryParse(item.BindingSetPoint, out value) || double.IsNaN(value))
                        {
                            ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"),  item.BindingSetPoint));
                            return;
                        }
                        item.SetPoint = value;
                        // The range check is skipped when the range is null or empty. For example,
                        // with a range of 0 to 100 and points "50", "120" and "-5", the message
                        // lists "120,-5".
                        if ((Profile as PressureCalibrationProfile).Range != null &&
                            !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                        {
                            var unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                            if (
                                !(Profile as PressureCalibrationProfile).Range.Contains(
                                    new Pressure(item.SetPoint, unit)))
                                outRangeSetpoint.Add(item.BindingSetPoint);
                        }
                    }
                    if (outRangeSetpoint.Count > 0)
                    {
                        ACalMessageBox.ShowError(
                            LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") +
                            Environment.NewLine + string.Join(",", outRangeSetpoint) );//设定点[{0}]超出量程
                        // Returning here leaves the dialog open, so the user can correct the
                        // points.
                        return;
                    }
                    // This runs only after every point has parsed and passed the range check.
                    PointProfileVM.UpdateBindingSetPoint(Profile.Points);
                }
                else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
                {
                    //对于复合型的，分组进行保存前操作
                    foreach (var item in SubRangeCalibrationProfileViewModels)
                    {
                        // Each group runs its own save steps on its own points; this method does
                        // not check their results before closing.
                        item.Save();
                    }
                }

                // Point profiles are stored before the close request, and the close request passes
                // true to mark the close as a save.
                SavePointProfile();
                RaiseCloseRequest(true);
            }
        }

        /// <summary> 取消 </summary>
        public override void Cancel()
        {
            // The dialog closes with false and nothing is saved.
            RaiseCloseRequest(false);
        }

        /// <summary> 储存点校验曲线 </summary>
        public override void SavePointProfile()
        {
            // For a single range the base class stores the point profile. For multi-range each
            // group stores its own, and the parent list is rebuilt afterwards.
            if (!IsMultiRange)
            {
                //单组情况下清空分组方法
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                }
                //对于简单型的，直接调用基类的方法
                base.SavePointProfile();
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {
                //对于复合型的，分组类保存点校验曲线
                foreach (var item in SubRangeCalibrationProfileViewModels)
                {
                    item.SavePointProfile();
                }
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(SubRangeCalibrationProfileViewModels.Select(p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                }
            }
        }
        /// <summary>
        /// 更新设定点绑定单位
        /// </summary>
        public override void UpdateProfilePoints()
        {
            // Save calls this first, so that the bound set points are brought up to date before
            // they are parsed.
            if (!IsMultiRange)
            {
                //单组情况下清空分组方法
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                }
                //对于简单型的，更新按钮绑定点
                base.UpdateProfilePoints();
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {
                //对于复合型的，更新按钮绑定点
                foreach (var item in SubRangeCalibrationProfileViewModels)
                {
                    item.UpdateProfilePoints();
                }

                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(SubRangeCalibrationProfileViewModels.Select(p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                }
            }
        }

        /// <summary> 能否保存 </summary>
        public override bool CanSave()
        {
            // For multi-range, every group must allow saving. An empty group list allows it, and a
            // missing list returns false.
            if (!IsMultiRange)
            {
                return base.CanSave();
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {
                foreach (var item in SubRangeCalibrationProfileViewModels)
                {
                    if (!(item.CanSave()))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary> 获取分点对照仪器集合 </summary>
        public override void GetCalibrationPointProfile()
        {
            // For a single range the base class fetches the instruments for the points. For
            // multi-range each group fetches its own, and the parent list is rebuilt afterwards.
            if (!IsMultiRange)
            {
                //单组情况下清空分组方法
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                }
                //对于简单型的，直接调用基类的方法
                base.GetCalibrationPointProfile();
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {
                //对于复合型的，分组类获取推荐标准器
                foreach (var item in SubRangeCalibrationProfileViewModels)
                {
                    item.GetCalibrationPointProfile();
                }
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(SubRangeCalibrationProfileViewModels.Select(p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                }
            }
        }

        /// <summary> 初始化点配置视图模型 </summary>
        public override void InitPointProfileVM()
        {
            // For a single range the base class sets up the point view model. For multi-range each
            // group sets up its own, and the parent list is rebuilt afterwards.
            if (!IsMultiRange)
            {
                //单组情况下清空分组方法
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                }
                //对于简单型的，直接调用基类的方法
                base.InitPointProfileVM();
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {
                //对于复合型的，分组类初始化点配置视图模型
                foreach (var item in SubRangeCalibrationProfileViewModels)
                {
                    item.InitPointProfileVM();
                }
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(SubRangeCalibrationProfileViewModels.Select(p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                }
            }
        }

        /// <summary>
        /// 获取推荐标准器
        /// </summary>
        /// <returns></returns>
        public override CalibrationProfileBase GetRecentHistoryCalPointProfile()
        {
            // For a single range, the base class result is returned. For multi-range, each group's
            // result is discarded and the whole parent profile is returned, with its sub-profiles
            // rebuilt.
            if (!IsMultiRange)
            {
                //单组情况下清空分组方法
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles = new ObservableCollection<PressureScannerSubRangeCalibrationProfile>();
                }
                //对于简单型的，直接调用基类的方法
                return base.GetRecentHistoryCalPointProfile();
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {
                //对于复合型的，分组类获取推荐标准器
                foreach (var item in SubRangeCalibrationProfileViewModels)
                {
                    item.GetRecentHistoryCalPointProfile();
                }
                var profile = Profile as PressureScannerCalibrationProfile;
                if (profile != null)
                {
                    profile.SubRangeProfiles =
                        new ObservableCollection<PressureScannerSubRangeCalibrationProfile>(
                            SubRangeCalibrationProfileViewModels.Select(
                                p => p.Profile as PressureScannerSubRangeCalibrationProfile).ToList());
                }
                return Profile;
            }
            return Profile;
        }

        /// <summary>
        /// 更新循环次数
        /// </summary>
        public override void UpdateCycle(CalibrationProfileBase profile)
        {
            // For a single range, the given profile goes to the base class. For multi-range, each
            // group is matched by GroupID against the given profile's sub-profiles.
            if (!IsMultiRange)
            {
                //对于简单型的，直接调用基类的方法
                base.UpdateCycle(profile);
            }
            else if (IsMultiRange && SubRangeCalibrationProfileViewModels != null)
            {

                foreach (var scanner in SubRangeCalibrationProfileViewModels)
                {
                    // Nothing is updated when the given profile is not a pressure scanner profile
                    // or the group's profile is not a sub-range profile.
                    if(profile is PressureScannerCalibrationProfile &&  scanner.Profile is PressureScannerSubRangeCalibrationProfile)
                    {
                        var scannerProfile = profile as PressureScannerCalibrationProfile;
                        var scannerProfileVM = scanner.Profile as PressureScannerSubRangeCalibrationProfile;

                        // A group that has no sub-profile with the same GroupID in the given
                        // profile keeps its current cycles.
                        var item = scannerProfile.SubRangeProfiles.FirstOrDefault(m => m.GroupID == scannerProfileVM.GroupID);
                        if (item != null)
                            scanner.UpdateCycle(item);
                    }

                }
            }
        }
        #endregion
    }
}
