/*
 * Builds the editing view model for an electric-contact pressure gauge calibration profile and
 * validates it before the dialog closes. The first constructor creates or clones a profile and
 * derives its set point counts from a global dial-gauge setting and the UUT's range type. It then
 * picks a JJG or ISO17025 configuration from the tolerance type and hands off to
 * InitNewCalibrationProfileViewModel, which fills lists, forces JJG rules and auto-divides any
 * empty point lists. OnSetPointNumberChanged always refreshes the electric contact set points
 * after redividing the ordinary points. Save parses and range-checks both point lists before
 * closing, and InitPointProfileVM matches history point profiles against the current points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Core.Services;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class ElectricContactPressureGaugeCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {

        /// <summary>
        /// Set in InitNewCalibrationProfileViewModel to true only when the profile range type is
        /// Compound.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;
        /// <summary>
        ///  量程是否包括正向压力和负向压力
        /// </summary>
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue<bool>(ref _IsNegRangeAndPosRangeExist, value, ()=>IsNegRangeAndPosRangeExist); }
        }
        /// <summary>
        /// 点划分方法
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        /// <summary>
        /// Rebuilt from CalibrationPointDivisionMethod.GetDataNew on each
        /// InitNewCalibrationProfileViewModel call; the database constructor leaves it null.
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set
            {
                SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(ref _PointDivisionMethodList, value,()=>PointDivisionMethodList);
            }
        }
        /// <summary>
        /// 是否显示点划分方法列表（非JJG规程时显示）
        /// </summary>
        private bool _IsShowDivisionMethodList;

        /// <summary>
        /// Also false when no configuration was found, because a null configuration takes the same
        /// branch as JJG.
        /// </summary>
        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue<bool>(ref _IsShowDivisionMethodList, value, ()=>IsShowDivisionMethodList); }
        }


        /// <summary>
        /// !用来判断是否启动轻敲试验
        /// </summary>
        private bool _IsTapping;

        public bool IsTapping
        {
            get { return _IsTapping; }
            set { SetPropertyValue<bool>(ref _IsTapping, value, ()=>IsTapping); }
        }

        /// <summary>
        /// 测试配置
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Supplied through MEF composition via the Import attribute; neither constructor assigns
        /// it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private bool _IsOptimizedMagnetism = false;
        /// <summary>
        /// True when the UUT's electric contact type is OptimizedMagnetism; assigned during
        /// InitNewCalibrationProfileViewModel.
        /// </summary>
        public bool IsOptimizedMagnetism
        {
            get { return _IsOptimizedMagnetism; }
            set
            {
                SetPropertyValue<bool>(ref _IsOptimizedMagnetism, value, ()=>IsOptimizedMagnetism);
            }
        }

        DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile pProfile;

        /// <summary>
        /// Created only in the first constructor, so view models built from a database profile have
        /// this command null.
        /// </summary>
        public IDelegateCommand ElectricContactSetPointNumberChangedCommand { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="UUT"></param>
        /// <param name="profile"></param>
        /// <param name="isCanSave">是否能够保存此Profile</param>
        public ElectricContactPressureGaugeCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            // The view key names the view that renders this view model; saving is allowed only
            // when the caller passes isCanSave.
            ElectricContactSetPointNumberChangedCommand = new DelegateCommand(OnElectricContactSetPointNumberChanged);
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewElectricContactPressureGaugeCalibrationProfileView";
            IsEnableSave = isCanSave;
            // The range runs from the UUT input signal LRV to URV, both in the input signal unit,
            // and drives the compound check and all later range checks.
            var range =
               new PressureRange(new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
                                 new Pressure(UUT.InputSignalURV.Value,UUT.InputSignalUnitObject.ToString()));
            // An incoming profile of another type casts to null and is replaced by a new Symmetric
            // profile; a matching profile is edited through the copy returned by Clone.
            profile = profile as ElectricContactPressureGaugeCalibrationProfile;
            if (null == profile)
            {
                profile = new ElectricContactPressureGaugeCalibrationProfile();            
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                profile = profile.Clone() as CalibrationProfileBase;              
            }
            (profile as DomainModel.Calibration.Profiles.PressureCalibrationProfile).NegativeSetPointNumber = 3;
            // The point count comes from the global dial-gauge setting on every construction,
            // overriding any count stored in the profile.
            profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
            // For a compound range the three negative points are subtracted with one shared point
            // added back, e.g. a global count of 6 gives 6 − 3 + 1 = 4.
            if (range.RangeType == PressureRangeType.Compound)
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber - (profile as DomainModel.Calibration.Profiles.PressureCalibrationProfile).NegativeSetPointNumber + 1;
            // FirstOrDefault can leave UUTConfiguration null when no profile of the chosen
            // standard exists, and InitNewCalibrationProfileViewModel then applies JJG rules.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();

            }
            (profile as DomainModel.Calibration.Profiles.PressureCalibrationProfile).Range = range;
            // Must be computed before the next line overwrites the adjust type, otherwise the
            // comparison would always be equal and no redivision would happen.
            bool IsResetSetPointNumber=((profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType != UUT.ElectricContactAdjustType ? true : false);
            (profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType = UUT.ElectricContactAdjustType;
            var setPoints = (profile as DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints;
            // Defaults apply only when the profile has no contact set points: ThreeAdjustment gets
            // 2 and TwoAdjustment gets 3; other types keep the stored count.
            if (setPoints == null || setPoints.Count== 0) //如果电接点设定点为空
            {
                if (UUT.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    (profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPointNumber = 2;
                }
                else if (UUT.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.TwoAdjustment)
                {
                    (profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPointNumber = 3;
                }
            }
            (profile as ElectricContactPressureGaugeCalibrationProfile).Resolution = UUT.Resolution;
            // The adjust type was already copied from the UUT, so inside this call only an empty
            // contact list can trigger contact set point division.
            InitNewCalibrationProfileViewModel(profile as DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile, profile.UUTConfiguration, UUT);     
            // A changed adjust type forces a fresh contact division after initialisation,
            // replacing any existing contact set points.
            if (IsResetSetPointNumber)
                (profile as ElectricContactPressureGaugeCalibrationProfile).AutoDivideElectricContactSetPoints();
        }

        /// <summary>
        /// 通过数据库中的Profile构造ViewModel
        /// </summary>
        /// <param name="pProfile"></param>
        public ElectricContactPressureGaugeCalibrationProfileViewModel(ElectricContactPressureGaugeCalibrationProfile pProfile)
        {
            // Only Profile is assigned here; Configuration, the division method list and the
            // command keep their defaults.
            Profile = pProfile;
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="config"></param>
        /// <param name="uut"></param>
        public void InitNewCalibrationProfileViewModel(DomainModel.Calibration.Profiles.ElectricContactPressureGaugeCalibrationProfile profile,
            UUTConfiguration config, DomainModel.UUT uut)
        {
            // Runs before Profile is assigned, so the flags and lists are set first and the
            // division calls below see the final Profile and Configuration.
            IsOptimizedMagnetism = uut.ElectricContactType == ElectricContactPressureGaugeType.OptimizedMagnetism;
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // JJG, or a missing configuration, pins division to Symmetric, hides the method list
            // and turns tapping on in the profile.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
                profile.IsTapping = true;
            }
            else
                IsShowDivisionMethodList = true;
            // A default tolerance object guarantees that Save's absolute-value step has something
            // to work on.
            if (profile.ToleranceInfo == null)
            {
                profile.ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();
            }
            Profile = profile;
            // Clamps the contact count to at least 1, so a stored 0 or a negative count becomes 1.
            if ((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPointNumber < 1)
                (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPointNumber = 1;

            // Only empty point lists are divided automatically; existing points are kept as
            // loaded.
            if (Profile.Points == null || !(Profile.Points.Count > 0))  //如果点为空,则自动进行划分
                OnSetPointModeChanged();
            // Redivides contact points when the adjust type differs from the UUT's or the contact
            // list is null or empty.
            if (profile.ElectricContactAdjustType != uut.ElectricContactAdjustType || ((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints == null
              || !((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints.Count > 0)))  //如果电接点为空,则自动进行划分
                OnElectricContactSetPointNumberChanged();
            // Set after the divisions, from the range the caller already assigned to the profile.
            IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Compound;
            
            // Rounding runs last so that freshly divided and loaded points are both rounded.
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// 设置点的个数发声改变时的响应
        /// 
        /// 划分点
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            // Replaces the whole point list with a new automatic division and renumbers it through
            // SequencingService.
            if (Profile != null)
            {
                var points = Profile.AutoDivideSetPoints(Configuration);
                Profile.Points = points;
                SequencingService.SetCollectionSequence(Profile.Points);
            }
            // Runs even when Profile is null; the method below then does nothing because its cast
            // yields null.
            OnElectricContactSetPointNumberChanged();
        }
        /// <summary>
        /// 设置电接点的点个数发生改变时，刷新设置点列表
        /// </summary>
        public void OnElectricContactSetPointNumberChanged()
        {
            // A profile of any other type casts to null and leaves the contact points untouched.
            var t = (Profile as ElectricContactPressureGaugeCalibrationProfile);
            if (t != null)
            {
                // When the count already matches the list, the points are kept and only their
                // units are synced; any mismatch, or a null list, triggers a full redivision.
                if (t.ElectricContactSetPoints != null && t.ElectricContactSetPointNumber == t.ElectricContactSetPoints.Count)//划分点的个数和列表中的点的个数一样
                {
                    string unit = t.Range.Unit.ToString();
                    // Only the first point's unit is checked, so a mixed-unit list whose first
                    // point already matches is left as is.
                    if (t.ElectricContactSetPoints[0].Unit != unit)//量程引起表盘单位的变化
                    {
                        foreach (CalibrationPointInfo itemPoint in t.ElectricContactSetPoints)
                        {
                            itemPoint.Unit = unit;
                        }
                        // Upper-limit points exist only for three-adjustment gauges, so only then
                        // are their units updated as well.
                        if (t.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        {
                            foreach (CalibrationPointInfo itemPoint in  t.ElectricContactUpperLimitSetPoints)
                            {
                                itemPoint.Unit = unit;
                            }
                        }
                    }
                }
                else
                {
                    t.AutoDivideElectricContactSetPoints();
                }
            }
        }
        /// <summary>
        /// Selection changes in the point list need no handling here.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
          
        }
        /// <summary>
        /// Same division and renumbering as OnSetPointNumberChanged, without the contact refresh
        /// and without a null check on Profile.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            var points = Profile.AutoDivideSetPoints(Configuration);
            Profile.Points = points;
            SequencingService.SetCollectionSequence(Profile.Points);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            // Save returns without closing at every failed check, so the dialog stays open for
            // correction.
            if (!CanSave())
                return;
            UpdateProfilePoints();
            List<string> SetPointList = new List<string>();
            foreach (CalibrationPointInfo item in Profile.Points)
            {
                double tempPoint = double.NaN;
                // TryParse accepts the text "NaN", so the explicit NaN test is needed to reject
                // it; the first bad entry aborts the save and is shown in the error.
                if (!double.TryParse(item.BindingSetPoint, out tempPoint) || double.IsNaN(tempPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                item.SetPoint = tempPoint;
                // Range checking applies only when the pressure test item is enabled and the range
                // is present and non-empty; parsed values are still written back otherwise.
                if ((Profile as ElectricContactPressureGaugeCalibrationProfile).EnablePressureTestItem
                    && (Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                {
                    var unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    if (!(Profile as PressureCalibrationProfile).Range.Contains(new Pressure(item.SetPoint, unit)))
                    {
                        SetPointList.Add(item.BindingSetPoint);

                    }
                }
            }
            // Out-of-range entries are gathered and reported together as a comma-joined list
            // rather than one message each.
            if (SetPointList.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", SetPointList));
                return;
            }
        
            #region"电接点设置点超出量程
            // SavePointProfile is called before the contact checks, so it has already run when
            // those checks abort the save.
            SavePointProfile();
            List<string> ElectricContactSetPointList = new List<string>();
            if ((Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem
              && ((Profile as PressureCalibrationProfile).Range != null)
              && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
            {
                // Iterates up to ElectricContactSetPointNumber; an index past the end of either
                // contact list is skipped rather than reported.
                for (int i = 0; i < (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPointNumber; i++)
                {
                    // The test reads "Count − 1 is not less than i", i.e. index i exists; e.g.
                    // with 2 points and a count of 3, i = 2 is skipped.
                    if (!((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints.Count - 1 < i))
                    {
                        double contactPoint;
                        if (!double.TryParse((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints[i].BindingSetPoint.ToString(), out contactPoint))
                        {
                            ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints[i].BindingSetPoint));
                            return;
                        }
                        (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints[i].SetPoint = contactPoint;
                        var pressurUnit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                        if (!(Profile as PressureCalibrationProfile).Range.Contains(new Pressure((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints[i].SetPoint, pressurUnit)))
                            ElectricContactSetPointList.Add((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints[i].BindingSetPoint);
                    }
                    // For three-adjustment gauges the upper-limit point at the same index is
                    // parsed and range-checked the same way and reported in the same list.
                    if ((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        if (!((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints.Count - 1 < i))
                        {
                            double upperPoint;
                            if (!double.TryParse((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints[i].BindingSetPoint.ToString(), out upperPoint))
                            {
                                ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints[i].BindingSetPoint));
                                return;
                            }
                            (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints[i].SetPoint = upperPoint;
                            var pressurUnit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                            if (!(Profile as PressureCalibrationProfile).Range.Contains(new Pressure((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints[i].SetPoint, pressurUnit)))
                                ElectricContactSetPointList.Add((Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints[i].BindingSetPoint);
                        }
                    }
                }
            }
            // Lower and upper contact points that fall outside the range share one error message.
            if (ElectricContactSetPointList.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_ELECSETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", ElectricContactSetPointList));
                return;
            }
            #endregion

            // Tolerances are stored as magnitudes, so an entered −0.5 becomes 0.5 for both the LRV
            // and URV tolerance.
            if ((Profile as ElectricContactPressureGaugeCalibrationProfile).ToleranceInfo != null)
            {
                (Profile as ElectricContactPressureGaugeCalibrationProfile).ToleranceInfo.ToleranceOfSetPointLrv = Math.Abs((Profile as ElectricContactPressureGaugeCalibrationProfile).ToleranceInfo.ToleranceOfSetPointLrv);
                (Profile as ElectricContactPressureGaugeCalibrationProfile).ToleranceInfo.ToleranceOfSetPointUrv = Math.Abs((Profile as ElectricContactPressureGaugeCalibrationProfile).ToleranceInfo.ToleranceOfSetPointUrv);
            }
            // Reached only after every check passes; true marks the dialog result as accepted,
            // while Cancel passes false.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public override void Cancel()
        {
            // No changes are validated or written back before closing.
            RaiseCloseRequest(false);
        }

        public override void InitPointProfileVM()
        {
            // Creates a fresh point profile view model from the current profile before any history
            // is loaded.
            PointProfileVM = new CalibrationPointProfileBaseViewModel(Profile);
            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (var item in HistoryCalPointProfiles)
                {
                    try
                    {
                        // History entries that fail to deserialize, or that are not
                        // CalibrationPointProfileBase, are silently skipped; each loaded entry
                        // keeps its database ID.
                        var p = SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), item.PointData) as CalibrationPointProfileBase;
                        if (p != null)
                        {
                            p.ID = item.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(p);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // With no history records nothing is selected and the current point profile is not
                // added to the list.
                return;
            }

            // With automatic division the first loaded history entry wins: a clone becomes the
            // working profile and the original is selected.
            if (PointProfileVM.IsSetAutoDividPoints)  //如果规程采用自动划分点,那么只能取历史规程中第一条规程
            {
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
                }
                else
                {
                    // If every history entry failed to load, the current point profile is added
                    // and selected instead.
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
            }
            else
            {
                // Otherwise the code searches for a history entry whose points equal the current
                // ones in count and in each SetPoint.
                bool flag = false;
                int TempInt = 0;
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (var item in PointProfileVM.CalibrationPointProfiles)
                    {
                        TempInt = 0;
                        bool sameCount = item.Points.Count == PointProfileVM.PointProfile.Points.Count;
                        if (sameCount)
                        {
                            // SetPoints are compared with exact double equality in order, e.g. [0,
                            // 5, 10] matches [0, 5, 10] but not [0, 5.0001, 10]; TempInt ends
                            // equal to the count only on a full match.
                            for (; TempInt < item.Points.Count; TempInt++)
                            {
                                if (item.Points[TempInt].SetPoint != PointProfileVM.PointProfile.Points[TempInt].SetPoint)
                                {
                                    break;
                                }
                            }
                        }
                        if (sameCount && TempInt == item.Points.Count)
                        {
                            flag = true;
                            // TempInt is reused to hold the matching entry's index, which is then
                            // selected after the loop breaks.
                            TempInt = PointProfileVM.CalibrationPointProfiles.IndexOf(item);
                        }
                        if (flag)
                        {
                            break;
                        }
                    }
                }
                // When no history entry matches, the current point profile is appended and
                // selected so it can be saved as new.
                if (!flag)
                {
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
                else
                {
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[TempInt];
                }
            }
        }
    }
}
