/*
 * Backs the editor for an I/P converter calibration profile. The constructor builds an electrical
 * input range from the UUT's input signal and picks a differential UUT configuration, JJG for
 * verification-level tolerance and ISO17025 otherwise. It then creates the profile or clones the
 * given one, sets the set point count from global parameters (at least 2), and divides or rounds
 * the points. A companion point profile view model holds the editable points and the history list.
 * HistoryCalPointProfiles, filled by GetCalibrationPointProfile, is read by InitPointProfileVM, so
 * history appears only if it was fetched first. Save checks that every point parses and lies
 * within the electrical range, then persists the point profile and closes.
 */
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.CalibrationPointProfile.IPConvertsPressureGauge;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    public class IPConvertersCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {                                                                                      
        #region Property

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        /// <summary>
        /// False when the configuration is missing or JJG, which also forces symmetric division.
        /// </summary>
        private bool _IsShowDivisionMethodList;
        /// <summary>
        /// 设定点划分方式列表
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue<bool>(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }

        /// <summary>
        /// 数据配置文件
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Created only by InitPointProfileVM. The saving, deleting, point update and CanSave paths
        /// dereference it.
        /// </summary>
        private IPConvertsPressureCalibrationPointProfileViewModel _IPConvertsPointProfileVM;
        public IPConvertsPressureCalibrationPointProfileViewModel PointProfileVM
        {
            get { return _IPConvertsPointProfileVM; }
            set { SetPropertyValue<IPConvertsPressureCalibrationPointProfileViewModel>(ref _IPConvertsPointProfileVM, value, () => PointProfileVM); }
        }

        /// <summary>
        /// Stays false until the point profile view model exists, then defers to it.
        /// </summary>
        public override bool CanOperateHistory
        {
            get
            {
                if (PointProfileVM != null)
                {
                    return PointProfileVM.CanOperateHistory;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region Method
        public override void GetCalibrationPointProfile()
        {
            var profile = this.Profile as IPConvertersCalibrationProfile;
            if (profile != null && profile.UUTConfiguration != null)
            {
                // History is queried by electric range and UUT type ID, with the other three
                // criteria passed as null. If the profile is another type or has no configuration,
                // HistoryCalPointProfiles is left unchanged.
                HistoryCalPointProfiles = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(profile.ElectricRange, null, null, null, profile.UUTConfiguration.UUTTypeID);
            }
        }

        public override void SavePointProfile()
        {
            // The bound text values are pushed into the profile's points first. The point profile
            // then shares that same list before NewSave stores it with the electric range and the
            // point profile's pressure range.
            PointProfileVM.UpdateBindingSetPoint(this.Profile.Points);


            PointProfileVM.PointProfile.Points = this.Profile.Points;

            CalibrationPointProfileDAO.NewSave(this.Profile, PointProfileVM.IPConvertsPointProfile.ElectricRange, PointProfileVM.IPConvertsPointProfile.Range
               , PointProfileVM.PointProfile, (this.Profile as IPConvertersCalibrationProfile).UUTConfiguration);
        }

        public override void InitPointProfileVM()
        {
            // A new instance replaces any earlier one, so its list starts without the history
            // entries added below.
            PointProfileVM = new IPConvertsPressureCalibrationPointProfileViewModel(this.Profile);

            //添加历史设定点列表                                                                                                                          
            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (CalibrationPointProfiles s in HistoryCalPointProfiles)
                {
                    try
                    {
                        // Each stored record's PointData is binary-deserialized. Records that fail
                        // to deserialize, or that are not CalibrationPointProfileBase, are
                        // silently skipped.
                        CalibrationPointProfileBase p = SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), s.PointData) as CalibrationPointProfileBase;
                        if (p != null)
                        {
                            // The record ID is copied so that DelHistoryPointProfile can delete
                            // the matching database row.
                            p.ID = s.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(p);
                        }
                    }
                    catch
                    { }
                }
            }
            // The first loaded entry becomes both the selected and the current point profile. With
            // no history entries, the point profile built from the profile stays current.
            if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles.FirstOrDefault();
        }


        public override void DelHistoryPointProfile()
        {
            // The confirmation lists the selected entry's points after ">>>", each followed by a
            // space. For example, points "4", "12" and "20" give ">>>4 12 20 ".
            string text = ">>>";
            foreach (var item in PointProfileVM.SelectedPointProfile.Points)
            {
                text += item.BindingSetPoint + " ";
            }

            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), string.Format("{0}{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA"), Environment.NewLine, text), MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // This runs only when the user answers Yes, and No is the default. The row is
                // deleted by its ID before the entry is removed from the list.
                CalibrationPointProfileDAO.Delete(PointProfileVM.SelectedPointProfile.ID);
                PointProfileVM.CalibrationPointProfiles.Remove(PointProfileVM.SelectedPointProfile);
            }
        }

        public override void UpdateProfilePoints()
        {
            // The point profile view model refreshes its points first, and the profile then adopts
            // the same list.
            PointProfileVM.UpdatePoints();
            this.Profile.Points = PointProfileVM.PointProfile.Points;
        }
        #endregion

        #region Public Method

        public IPConvertersCalibrationProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewIPConvertersCalibrationProfileView";
            IsEnableSave = isCanSave;


            // The UUT's nullable input signal bounds are read through Value and cast to double.
            Signal electricRange = new Signal
            {
                LRV = (double)UUT.InputSignalLRV.Value,
                URV = (double)UUT.InputSignalURV.Value,
                Unit = UUT.InputSignalUnit,
                Type = SignalType.ElectricSignal
            };

            // This placeholder is always replaced. FirstOrDefault yields null when no
            // configuration matches, and InitNewCalibrationProfileViewModel treats null the same
            // as JJG.
            UUTConfiguration UUTConfiguration = new UUTConfiguration();

            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }
            
            // After this cast the profile is null unless it is an IPConvertersCalibrationProfile,
            // so any other type also gets a new profile.
            profile = profile as IPConvertersCalibrationProfile;
            if (profile == null)
            {
                profile = new IPConvertersCalibrationProfile();
                (profile as IPConvertersCalibrationProfile).ElectricRange = electricRange;
                profile.UUTConfiguration = UUTConfiguration;
                // A division method with ID 0 counts as unset and defaults to symmetric.
                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // An existing profile is edited as a clone. Its electric range and configuration
                // are overwritten from the current UUT, just as in the new-profile branch.
                profile = profile.Clone() as CalibrationProfileBase;
                (profile as IPConvertersCalibrationProfile).ElectricRange = electricRange;
                profile.UUTConfiguration =UUTConfiguration;
                
            }
            // The count always comes from global parameters, whatever the profile held. Values
            // below 2 are raised to 2, so 0 or 1 become 2 and 5 stays 5.
            profile.SetPointNumber = GlobalParam.Instance.IPConverters.SetPointNumber;
            if (profile.SetPointNumber < 2) profile.SetPointNumber = 2;

            InitNewCalibrationProfileViewModel(profile as IPConvertersCalibrationProfile, UUT);
        }

        /// <summary>
        /// Only assigns the profile. No configuration, division list or ViewKey is set here.
        /// </summary>
        public IPConvertersCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            Profile = profile;
        }

        public void InitNewCalibrationProfileViewModel(IPConvertersCalibrationProfile profile, Cal2.DomainModel.UUT uut)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = profile.UUTConfiguration;
            
           
            // A missing configuration or JJG forces symmetric division and hides the method
            // chooser.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
            }
            else
                IsShowDivisionMethodList = true;
            Profile = profile;

            // Points are divided only when the profile has none. Existing points are kept and only
            // rounded.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
                OnSetPointModeChanged();
            
            Profile.RoundSetPoint(Profile.Points);

        }

        /// <summary>
        /// 当设定点数发生改变后执行
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Re-divides the points from the stored configuration, replacing the current ones.
                // The base handling is not called.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        /// <summary>
        /// 点表选中值改变项后执行
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// 设定点划分方式改变后执行
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            // Re-divides the points from the stored configuration and discards the current list.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            // CanSave returns false while a panel is open, and in that case this click applies the
            // panel's work instead of saving.
            if (!CanSave())return ;
            UpdateProfilePoints();

            // Each BindingSetPoint must parse to a number, and the first one that does not aborts
            // with an error naming it. Parsed values are written to SetPoint as the loop goes.
            // Points outside the electrical LRV to URV range are collected. For example, with
            // range 4 to 20, the points "4", "12" and "21" report "21" and abort the save.
            List<string> setPoints = new List<string>();
            foreach (var item in Profile.Points)
            {
                double d = double.NaN;
                if (!double.TryParse(item.BindingSetPoint, out d)||double.IsNaN(d))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                item.SetPoint = d;
                if ((Profile as IPConvertersCalibrationProfile).ElectricRange != null)
                {
                    double LRV = (Profile as IPConvertersCalibrationProfile).ElectricRange.LRV;
                    double URV = (Profile as IPConvertersCalibrationProfile).ElectricRange.URV;
                    if (item.SetPoint < LRV || item.SetPoint > URV)
                        setPoints.Add(item.BindingSetPoint);
                }
            }

            if (setPoints.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + Environment.NewLine + string.Join(",", setPoints));
                return;
            }
            
            // Persists only after every point passes, then closes with a true result.
            SavePointProfile();

            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Closes with a false result without saving.
            this.RaiseCloseRequest(false);
        }


        public override bool CanSave()
        {
            // The divide-range panel is checked before the history panel. An open divide-range
            // panel has its range tools saved, and an open history panel has its selection
            // applied. Either case blocks the save.
            if (PointProfileVM.OpenDividRangePanel)
            {
                PointProfileVM.SaveAutoDividRangeTools();
                return false;
            }
            else if (PointProfileVM.OpenHistoryPanel)
            {
                PointProfileVM.SelectHistoryPointProfile();
                return false;
            }
            return true;
        }
        #endregion

    }
}
