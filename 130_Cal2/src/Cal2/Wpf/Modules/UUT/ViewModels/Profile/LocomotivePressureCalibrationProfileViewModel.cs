/*
 * Edits the calibration profile for a locomotive pressure gauge. The constructor builds a new
 * profile or clones the given one, sets its range from the UUT's input signal, and sets its point
 * counts. It then picks a JJG or ISO17025 configuration, and InitNewCalibrationProfileViewModel
 * auto-divides the set points. InitPointProfileVM creates the child PointProfileVM and loads
 * stored history point tables into it. Save, SavePointProfile, UpdateProfilePoints, CanSave and
 * DelHistoryPointProfile all use PointProfileVM without a null check, so it must exist first. Save
 * commits any open panel, validates each set point, saves the point table and then closes the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.CalibrationPointProfile.LocomotivePressureGauge;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    public class LocomotivePressureCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// Child view model that holds the history point tables and the current point table. It
        /// stays null until InitPointProfileVM assigns it.
        /// </summary>
        private LocomotivePressureCalibrationPointProfileViewModel _LocomotivePointProfileVM;
        public LocomotivePressureCalibrationPointProfileViewModel PointProfileVM
        {
            get { return _LocomotivePointProfileVM; }
            set { SetPropertyValue(ref _LocomotivePointProfileVM, value, () => PointProfileVM); }
        }

        /// <summary>
        /// Set in InitNewCalibrationProfileViewModel from the profile range, and true only for a
        /// compound range.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        #region IsShowPointsDivisionMethodList

        /// <summary>
        /// Rebuilt from CalibrationPointDivisionMethod.GetDataNew each time
        /// InitNewCalibrationProfileViewModel runs.
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        /// <summary>
        /// False when the configuration is missing or JJG, because division is then forced to
        /// symmetric.
        /// </summary>
        private bool _IsShowDivisionMethodList;
        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }

        /// <summary>
        /// The configuration chosen by the constructor; FirstOrDefault leaves it null when no
        /// profile matches. It is passed to every AutoDivideSetPoints call.
        /// </summary>
        public UUTConfiguration Configuration { get; set; } 
        #endregion 

        private bool _IsTapping;
        public bool IsTapping
        {
            get { return _IsTapping; }
            set { SetPropertyValue(ref _IsTapping, value, "IsTapping"); }
        }

        /// <summary>
        /// Set only when Configuration is not null, so it otherwise keeps its previous value, false
        /// by default.
        /// </summary>
        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref _IsShowTapped, value, "IsShowTapped"); }
        }

        #region 判断历史点表的新建，编辑和删除功能是否可以操作
        /// <summary>
        /// 判断历史点表的新建，编辑和删除功能是否可以操作
        /// </summary>
        public override bool CanOperateHistory
        {
            get
            {
                // False until InitPointProfileVM has created the child view model.
                return (PointProfileVM != null && PointProfileVM.CanOperateHistory);
            }
        }
        #endregion

        /// <summary>
        /// Prepares a profile for the UUT and hands it to InitNewCalibrationProfileViewModel;
        /// isCanSave only sets IsEnableSave.
        /// </summary>
        public LocomotivePressureCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureCalibrationProfileView";
            IsEnableSave = isCanSave;
            // The range runs from the UUT's lower to upper input value, both in the UUT's input
            // unit.
            PressureRange range = new PressureRange(new Pressure((double)UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()), new Pressure((double)UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));

            if (profile == null)
            {
                profile = new LocomotivePressureGaugeCalibrationProfile();
                // A fresh profile whose division method has ID 0 is switched to Symmetric before
                // any points are generated.
                if (profile.DivisionMethod.ID == 0) //不等分时需要重新设置profile的DivisionMethod
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Works on a clone, so the instance passed in is not the object this view edits.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            (profile as PressureCalibrationProfile).NegativeSetPointNumber = 3;
            // For the locomotive gauge type, the point count comes from global parameters and
            // replaces the profile's own. NegativeSetPointNumber has just been fixed at 3 for
            // every profile.
            if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                profile.SetPointNumber = GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber;
            }
            // For a compound range, the negative point count is taken out and one is added back.
            // For example, 11 points with 3 negative give 11 - 3 + 1 = 9. This also runs for
            // cloned profiles.
            if (range.RangeType == PressureRangeType.Compound)//全量程，需要去掉负量程部分点数，默认为3
                profile.SetPointNumber = profile.SetPointNumber - (profile as PressureCalibrationProfile).NegativeSetPointNumber + 1;
            // Verification-level tolerance uses the JJG configuration; every other tolerance type
            // uses ISO17025.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true)
                    .Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true)
                    .Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }
            (profile as PressureCalibrationProfile).Range = range;
            // Range is assigned first because initialisation reads profile.Range.RangeType.
            InitNewCalibrationProfileViewModel((profile as PressureCalibrationProfile), profile.UUTConfiguration);
        }

        /// <summary>
        /// Minimal constructor that only stores the profile. It skips all initialisation, and a
        /// null profile leaves Profile unset.
        /// </summary>
        public LocomotivePressureCalibrationProfileViewModel(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
        }

        /// <summary>
        /// Applies the configuration rules, assigns Profile, generates points only when none exist,
        /// and rounds the set points.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile, UUTConfiguration config)
        {
            this.PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            this.Configuration = config;
            // A missing or JJG configuration forces symmetric division, hides the method list and
            // turns tapping on.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
                profile.IsTapping = true;
            }
            else
                IsShowDivisionMethodList = true;
            // Profile must be set before OnSetPointModeChanged, which divides through Profile.
            Profile = profile;
            // A cloned profile that already has points keeps them, and only an empty profile is
            // auto-divided.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                OnSetPointModeChanged();
            IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Compound;
            if (Configuration != null)
            {
                // Tapping is shown only for the dial, electric contact dial, precise dial and
                // locomotive gauge types and for pressure regulators.
                IsShowTapped = (config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR;
            }

            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// Regenerates every point from the current settings and drops manual edits. Unlike
        /// OnSetPointModeChanged, it checks for a null Profile.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (this.Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }
        /// <summary>
        /// Selection changes have no effect in this view model.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        { }
        public override void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// The view stays open unless every set point parses and lies inside the range.
        /// </summary>
        public override void Save()
        {
            // When a panel is open, CanSave commits it and returns false, so the first click only
            // closes that panel.
            if (!CanSave())
                return;
            // Takes the points from PointProfileVM before they are validated.
            UpdateProfilePoints();
            List<string> err = new List<string>();
            foreach (var pBase in Profile.Points)
            {
                double setPoint = double.NaN;
                // The first text that fails to parse aborts the save with an error. Points checked
                // before it keep their updated SetPoint.
                if (!double.TryParse(pBase.BindingSetPoint, out setPoint) || double.IsNaN(setPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), pBase.BindingSetPoint));
                    return;
                }
                pBase.SetPoint = setPoint;
                // Range checking happens only when the range exists and is not empty. Text is read
                // in the range's unit, and out-of-range points are collected rather than stopping
                // the loop. For example, a 0–1.6 range with points "0.8" and "2.0" collects "2.0".
                if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                {
                    string unit = ((Profile as PressureCalibrationProfile).Range.Unit).ToString();
                    if (!(Profile as PressureCalibrationProfile).Range.Contains(new Pressure(pBase.SetPoint, unit)))
                        err.Add(pBase.BindingSetPoint);
                }
            }

            // All out-of-range points are listed, joined by commas, and the dialog stays open.
            if (err.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + Environment.NewLine + string.Join(",", err));
            }
            else
            {
                // The point table is persisted before the view closes with a true result.
                SavePointProfile();
                this.RaiseCloseRequest(true);
            }
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Asks for confirmation and then removes the selected history table from storage and from
        /// the list.
        /// </summary>
        public override void DelHistoryPointProfile()
        {
            // Builds a preview such as ">>>0 0.5 1 " from the selected table's point texts.
            string strPoints = ">>>";
            foreach (var item in PointProfileVM.SelectedPointProfile.Points)
            {
                strPoints += item.BindingSetPoint + " ";
            }
            // No is the default answer, so pressing Enter does not delete.
            var ans = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA") + System.Environment.NewLine + strPoints, System.Windows.MessageBoxResult.No);//确定删除点表吗
            if (ans == System.Windows.MessageBoxResult.Yes)
            {
                // The storage ID is the one copied from the history record in InitPointProfileVM.
                CalibrationPointProfileDAO.Delete(PointProfileVM.SelectedPointProfile.ID);
                PointProfileVM.CalibrationPointProfiles.Remove(PointProfileVM.SelectedPointProfile);
            }
        }

        /// <summary>
        /// 初始化该校准项的历史点表和程控点表
        /// </summary>
        public override void InitPointProfileVM()
        {
            // Creates a new child from the current Profile on every call, replacing any earlier
            // list.
            this.PointProfileVM = new LocomotivePressureCalibrationPointProfileViewModel(Profile);
            if (this.HistoryCalPointProfiles != null && this.HistoryCalPointProfiles.Count > 0)
            {
                foreach (var historyPointProfile in HistoryCalPointProfiles)
                {
                    try
                    {
                        // A record that fails to deserialize, or that yields another type, is
                        // skipped without notice.
                        LocomotivePressureCalibrationPointProfile pointProfile = Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(LocomotivePressureCalibrationPointProfile), historyPointProfile.PointData) as LocomotivePressureCalibrationPointProfile;
                        if (pointProfile != null)
                        {
                            pointProfile.ID = historyPointProfile.ID;
                            this.PointProfileVM.CalibrationPointProfiles.Add(pointProfile);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // With no history, the method returns here, so the current table is not added to
                // the list and no common interval points are copied.
                return;
            }

            // In auto-divide mode the first loaded history table is selected. If none loaded, the
            // current table is added and selected instead.
            if (this.PointProfileVM.IsSetAutoDividPoints)
            {
                if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    CalibrationPointProfileBase result = this.PointProfileVM.CalibrationPointProfiles.FirstOrDefault();
                    this.PointProfileVM.PointProfile = result;
                    this.PointProfileVM.SelectedPointProfile = result;
                }
                else
                {
                    this.PointProfileVM.CalibrationPointProfiles.Add(this.PointProfileVM.PointProfile);
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile;
                }
            }
            else
            {
                // Otherwise the code looks for a history table whose set points equal the
                // generated ones, in the same order.
                bool fInHistoryPointProfiles = false;
                int i = 0;
                //判断当前自动生成的程控点表是否在历史点表数据中
                if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (var item in this.PointProfileVM.CalibrationPointProfiles)
                    {
                        i = 0;
                        // If the counts differ, i stays 0, which equals the item count only when
                        // the item has no points.
                        if (item.Points.Count == this.PointProfileVM.PointProfile.Points.Count)
                        {
                            for (; i < item.Points.Count; i++)
                            {
                                if (item.Points[i].SetPoint != this.PointProfileVM.PointProfile.Points[i].SetPoint)
                                    break;
                            }
                        }
                        // With 3 points whose set points all match, i reaches 3 and the table
                        // counts as found.
                        if (i == item.Points.Count)
                        {
                            fInHistoryPointProfiles = true;
                            // i is reused to hold the index of the matching table for the
                            // selection below.
                            i = this.PointProfileVM.CalibrationPointProfiles.IndexOf(item);
                        }

                        if (fInHistoryPointProfiles)
                            break;
                    }
                }
                // When nothing matches, the generated table is added and selected, and its common
                // reference points are refreshed.
                if (!fInHistoryPointProfiles)
                {
                    this.PointProfileVM.CalibrationPointProfiles.Add(this.PointProfileVM.PointProfile);
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile;
                    //更新固定参考点
                    PointProfileVM.InitCommonPoint();
                }
                else
                {
                    // A matching history table is used in place of the generated one.
                    var result = this.PointProfileVM.CalibrationPointProfiles[i];
                    this.PointProfileVM.SelectedPointProfile = result;
                    this.PointProfileVM.PointProfile = result;
                }
            }
            // Each common interval point of the chosen table is cloned into the profile's new
            // collection.
            LocomotivePressureCalibrationPointProfile pressureProfile = this.PointProfileVM.PointProfile as LocomotivePressureCalibrationPointProfile;
            if (pressureProfile != null)
            {
                (Profile as LocomotivePressureGaugeCalibrationProfile).CommonIntervalPoints = new ObservableCollection<CalibrationPointInfo>();
                foreach (var item in pressureProfile.CommonIntervalPoints)
                {
                    (Profile as LocomotivePressureGaugeCalibrationProfile).CommonIntervalPoints.Add(item.Clone() as CalibrationPointInfo);
                }
            }
        }

        /// <summary>
        /// 保存点表
        /// </summary>
        public override void SavePointProfile()
        {
            // Refreshes the binding text, gives the point table the profile's point list, and
            // saves it with the range and configuration.
            PointProfileVM.UpdateBindingSetPoint(Profile.Points);
            PointProfileVM.PointProfile.Points = Profile.Points;
            CalibrationPointProfileDAO.NewSave(Profile, (Profile as PressureCalibrationProfile).Range, PointProfileVM.PointProfile, (Profile as PressureCalibrationProfile).UUTConfiguration);
        }

        /// <summary>
        /// 更新程控点
        /// </summary>
        public override void UpdateProfilePoints()
        {
            // Commits the child's point and common point edits, then takes its point list as the
            // profile's points.
            PointProfileVM.UpdatePoints();
            PointProfileVM.CommonPointsChanged();
            Profile.Points = PointProfileVM.PointProfile.Points;
        }

        /// <summary>
        /// 是否可以保存
        /// </summary>
        /// <returns></returns>
        public override bool CanSave()
        {
            // Panels are checked in this order: common points, range division, then history. Only
            // one is committed per call, and saving proceeds only when none is open.
            if (PointProfileVM.OpenCommonPointPanel == true)
            {
                PointProfileVM.SaveCommonPoints();
                return false;
            }
            else if (PointProfileVM.OpenDividRangePanel == true)
            {
                PointProfileVM.SaveAutoDividRangeTools();
                return false;
            }
            else if (PointProfileVM.OpenHistoryPanel == true)
            {
                PointProfileVM.SelectHistoryPointProfile();
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
