/*
 * Builds and edits the calibration profile for a dial pressure gauge unit under test before it is
 * saved. The main constructor creates or clones a dial gauge profile and sets its set-point
 * counts, from global parameters or from scales computed from the tolerance level. It then
 * attaches the default configuration for the unit type and the pressure range, and hands off to
 * InitNewCalibrationProfileViewModel, which fills the option lists and generates points when none
 * exist. Changing the point count or mode regenerates points through AutoDivideSetPoints with the
 * stored Configuration. Save checks every bound set point against the range, writes the chosen
 * calibration method to an INI file and saves the point profile.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Cal2.DataAccess.Config;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.CalibrationPointProfile;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Util;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Controls;
    using Cal2.Core.Services;
    using MetrologyBase;

    public class DialPressureGaugeCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// 用于计算负量程时是否含有正量程部分
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist = false;

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        private bool _IsShowDivisionMethodList;

        private ObservableCollection<PressureCalibrationMethod> _CalibrationMethodList = null;

        /// <summary>
        /// 用于计算负量程时是否含有正量程部分
        /// </summary>
        public bool IsNegRangeAndPosRangeExist
        {
            get { return this._IsNegRangeAndPosRangeExist; }
            set
            {
                this.SetPropertyValue<bool>(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist");
            }
        }

        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get
            {
                return _PointDivisionMethodList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
            }
        }

        /// <summary>
        /// 是否显示正负量程分配方式选项
        /// </summary>
        public bool IsShowDivisionMethodList
        {
            get
            {
                return _IsShowDivisionMethodList;
            }
            set
            {
                this.SetPropertyValue<bool>(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList");
            }
        }

        public ObservableCollection<PressureCalibrationMethod> CalibrationMethodList
        {
            get
            {
                return _CalibrationMethodList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<PressureCalibrationMethod>>(ref _CalibrationMethodList, value, "CalibrationMethodList");
            }
        }

        /// <summary>
        /// Set by InitNewCalibrationProfileViewModel and read whenever points are regenerated; it
        /// stays null after the single-argument constructor, so regeneration then runs with a null
        /// configuration.
        /// </summary>
        private UUTConfiguration Configuration
        {
            get;
            set;
        }

        private bool _IsTapping;
        public bool IsTapping
        {
            get
            {
                return this._IsTapping;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._IsTapping, value, "IsTapping");
            }
        }

        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get
            {
                return _IsShowTapped;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsShowTapped, value, "IsShowTapped");
            }
        }

        /// <summary>
        /// 准备在UUT分配表格之后转换为压力表，暂时请勿使用
        /// </summary>
        /// <param name="UUT"></param>
        /// <param name="profile"></param>
        /// <param name="isCanSave"></param>
        public DialPressureGaugeCalibrationProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewDialPressureGaugeCalibrationProfileView";
            IsEnableSave = isCanSave;
            // Built from the unit's lower and upper input values in its input unit; it is attached
            // to the profile only near the end of the constructor, after its RangeType has been
            // used to adjust the point count.
            PressureRange range = new PressureRange(new Pressure((double)UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
                new Pressure((double)UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));

            if (profile == null)
            {
                // 此处应先生成DialPressureGaugeCalibrationProfile类型profile对象，然后再转赋予给CalibrationProfileBase profile对象并setpointnumber等属性
                // 原因：在后续设置正负量程方向时需要用到此Profile里的DivisionMethod信息
                profile = new DialPressureGaugeCalibrationProfile();
                if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Work proceeds on the object returned by Clone rather than on the passed profile;
                // a clone that is not a dial gauge profile is converted by the
                // DialPressureGaugeCalibrationProfile constructor.
                profile = profile.Clone() as CalibrationProfileBase;
                if ((profile as DialPressureGaugeCalibrationProfile) == null)
                {
                    profile = new DialPressureGaugeCalibrationProfile(profile);
                }
            }
            (profile as PressureCalibrationProfile).NegativeSetPointNumber = 3;
            profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
            // For verification-level tolerance the level is passed to CalScales as a fraction: a
            // level of 1.6, or the 1.6 fallback used for NaN or zero, becomes 0.016, and a
            // non-empty result replaces the global set-point count with the number of generated
            // scales.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                var precision = UUT.ToleranceLevelSelectedItem;
                if (double.IsNaN(precision) || precision == 0)
                {
                    #region 划分点添加示值允差选项
                    precision = 1.6;
                    #endregion
                }
                profile.AutoGeneratedPoints = UUTPointProfileHelper.Entity.CalScales((double)UUT.InputSignalLRV.Value, (double)UUT.InputSignalURV.Value, precision * 0.01);
                if (profile.AutoGeneratedPoints?.Count > 0)
                {
                    profile.SetPointNumber = profile.AutoGeneratedPoints.Count;
                }
            }
            // For a compound range the negative points are taken out of the total and one is added
            // back, so a count of 6 becomes 6 - 3 + 1 = 4.
            if (range.RangeType == PressureRangeType.Compound) profile.SetPointNumber = profile.SetPointNumber - (profile as PressureCalibrationProfile).NegativeSetPointNumber + 1;
            
            #region 标准器配置
            // The default configuration is looked up by the unit's current type; if it is null,
            // InitNewCalibrationProfileViewModel treats it the same as a JJG configuration.
            var config = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            profile.UUTConfiguration = config;
            #endregion
            (profile as PressureCalibrationProfile).Range = range;
            InitNewCalibrationProfileViewModel(profile as PressureCalibrationProfile, profile.UUTConfiguration);
        }

        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            // When the product's company setting matches this one value, only standard targeting
            // and DUT targeting are offered; otherwise every method from GetAll is listed.
            if (ACalProductInfo.Company == CompanyName.DALVEVIK)
            {
                CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>() { PressureCalibrationMethod.StandardTargeting, PressureCalibrationMethod.DUTTargeting };
            }
            else
            {
                CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>(PressureCalibrationMethod.GetAll());
            }
            Configuration = config;
            // A missing configuration or a JJG standard forces Symmetric division, hides the
            // division choice and turns tapping on; any other standard keeps the profile's
            // division, with an ID of 0 treated as unset and replaced by Symmetric.
            if (Configuration == null || (Configuration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG))
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
                profile.IsTapping = true;
            }
            else
            {
                if (profile.DivisionMethod.ID == 0)
                {
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }
                IsShowDivisionMethodList = true;
            }
            // Profile must be assigned before OnSetPointModeChanged runs, because that method
            // reads it to generate the points.
            Profile = profile;
            if (Profile.Points == null || !(Profile.Points.Count > 0)) OnSetPointModeChanged(); //此分支用于解决：当校准点数为1时，点确定按钮无效的bug
            IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Compound;
            // IsShowTapped is only ever raised here, never cleared.
            if (Configuration != null) IsShowTapped = true;
            // Rounding runs after any regeneration above, so freshly generated points are rounded
            // as well.
            Profile.RoundSetPoint(Profile.Points);
        }

        public DialPressureGaugeCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            if (profile == null) return;
            Profile = profile;
        }

        /// <summary>
        /// Replaces all points with a fresh division for the current count and renumbers them, so
        /// manually edited points are discarded.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                var result = Profile.AutoDivideSetPoints(Configuration);
                Profile.Points = result;
                SequencingService.SetCollectionSequence(Profile.Points);
            }
        }
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            base.OnSetPointChanged(e);
        }

        public override void OnSetPointModeChanged()
        {
            // Unlike OnSetPointNumberChanged there is no null check on Profile, so this must only
            // run once a profile is assigned.
            var points = Profile.AutoDivideSetPoints(Configuration);
            Profile.Points = points;
            SequencingService.SetCollectionSequence(Profile.Points);
        }

        public override void Save()
        {
            if (!CanSave()) return;
            UpdateProfilePoints();

            // Parsing stops the save at the first point whose bound text is unparsable or NaN, and
            // points after it are left unassigned; points outside the range are instead collected,
            // so they are all reported together in one message, for example "12,15".
            List<string> wrongSetPoint = new List<string>();
            foreach (var item in Profile.Points)
            {
                double setPoint = double.NaN;
                if (!double.TryParse(item.BindingSetPoint, out setPoint) || double.IsNaN(setPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                item.SetPoint = setPoint;
                // 设置值超出量程
                if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                {
                    string unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    if (!(Profile as PressureCalibrationProfile).Range.Contains(new Pressure(item.SetPoint, unit)))

                        wrongSetPoint.Add(item.BindingSetPoint);
                }
            }

            if (wrongSetPoint.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + Environment.NewLine + String.Join(",", wrongSetPoint));
                return;
            }
            // Only a pressure profile with a chosen method writes that method's ID to the
            // CalibrationMethod key of section CalibritionProcessParam; the binding set points are
            // then pushed to the point-profile view model, the point profile is saved, and the
            // dialog closes with true.
            if ((Profile as PressureCalibrationProfile) != null && (Profile as PressureCalibrationProfile).CalibrationMethod != null)
                INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DialPressureGaugeCalibrationConfig.ini"), "CalibritionProcessParam", "CalibrationMethod", (Profile as PressureCalibrationProfile).CalibrationMethod.ID.ToString());
            PointProfileVM.UpdateBindingSetPoint(Profile.Points);
            SavePointProfile();
            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        public override void InitPointProfileVM()
        {
            // PointProfileVM is rebuilt from the current Profile, and the history list below is
            // added to it in a fixed order.
            PointProfileVM = new DialPressureGaugeCalibrationPointProfileViewModel(Profile);

            #region 初始化离散点配置文件列表
            // With no history entries the whole block is skipped, so no point profile is added or
            // selected.
            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (var item in HistoryCalPointProfiles)
                {
                    try
                    {
                        // Each history entry is deserialized from binary and keeps its stored ID;
                        // entries that throw or do not yield a point profile are skipped silently.
                        var calPointProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), item.PointData) as CalibrationPointProfileBase;
                        if (calPointProfile != null)
                        {
                            calPointProfile.ID = item.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(calPointProfile);
                        }
                    }
                    catch { }
                }

                // 还没有设置过离散点的时候，应该显示自动理论点
                if (PointProfileVM.IsSetAutoDividPoints)
                {
                    // When auto points are set, the first history entry is cloned into the working
                    // profile and selected; if no entry could be loaded, the working profile
                    // itself is added and selected instead.
                    if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                    {
                        PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
                        PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
                    }
                    else
                    {
                        PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                        PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                    }
                }
                else
                {
                    // The history is searched for a profile whose set points equal the working
                    // profile's point for point, in order and by exact double equality; a
                    // difference in point count leaves index at 0.
                    bool isSameCount = false;
                    int index = 0;

                    if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                    {
                        foreach (CalibrationPointProfileBase item in PointProfileVM.CalibrationPointProfiles)
                        {
                            index = 0;
                            if (item.Points.Count == PointProfileVM.PointProfile.Points.Count)
                            {
                                for (; index < item.Points.Count; index++)
                                {
                                    if (item.Points[index].SetPoint != PointProfileVM.PointProfile.Points[index].SetPoint)
                                        break;
                                }
                            }

                            if (index == item.Points.Count)
                            {
                                isSameCount = true;
                                // On a match, index is reused to hold the matching profile's
                                // position in the list, and the selection below reads it from
                                // there.
                                index = PointProfileVM.CalibrationPointProfiles.IndexOf(item);
                            }

                            if (isSameCount)
                                break;
                        }
                    }
                    // 现有离散点配置文件列表没有匹配到与自动理论点一致的离散点文件配置，则添加自动理论点并设置为选中
                    if (!isSameCount)
                    {
                        PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                        PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                    }
                    // 否则选中列表中对应的配置文件
                    else
                    {
                        PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[index];
                    }
                }
            }
            #endregion
        }
    }
}
