/*
 * Provides the shared base for process calibration profile editors. It holds the UUT
 * configuration, range and mode flags, spinner bounds, and the point-profile view model that edits
 * the profile's calibration points. History point profiles are loaded by range, unit and UUT type,
 * deserialized into PointProfileVM, and can be deleted after the user confirms. Saving runs in a
 * fixed order: CanSave may use the click to finish an open panel, then UpdateProfilePoints copies
 * the edited points into Profile, each set point is parsed to a number, SavePointProfile writes to
 * the database, and finally a close request is raised. Derived editors set Profile and
 * Configuration and may add extra point handling.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.Metro;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.Wpf.ModuleBase;
using Cal2.UserPlugin;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    /// <summary>
    /// Most members assume Profile and PointProfileVM are already set; several overrides use
    /// PointProfileVM without a null check.
    /// </summary>
    public class Pro_ProfileViewModeBasel : CalibrationProfileBaseViewModel
    {
        #region filed/property

        /// <summary>
        /// Derived editors set this from the profile's range type; only Pro_RangeType.Compound
        /// makes it true.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;
        /// <summary>
        /// 表示负量程信号存在于它配置的正量程信号内 (-0.25 ~ +0.25)  <普通的(Standard)仪表的量程都是 负量程+正量程>
        /// </summary>
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set
            {
                SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, () => IsNegRangeAndPosRangeExist);
            }
        }

        /// <summary>
        /// Derived editors set this to the default UUT configuration for the UUT's type.
        /// </summary>
        public UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Minimum, CycleMinimum and CycleMaximum are exposed as bounds for the view; this class
        /// does not check values against them.
        /// </summary>
        private int _Minimum = 2;

        public int Minimum
        {
            get { return _Minimum; }
            set
            {
                SetPropertyValue(ref _Minimum, value, () => Minimum);
            }
        }
        private int _CycleMinimum = 1;

        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value, () => CycleMinimum); }
        }

        private int _CycleMaximum = 3;

        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value, () => CycleMaximum); }
        }

        private bool _IsBRARANIXMode;
        /// <summary>
        /// 是否属于ADT模式 
        /// </summary>
        public bool IsBRARANIXMode
        {
            get { return _IsBRARANIXMode; }
            set { SetPropertyValue(ref _IsBRARANIXMode, value, () => IsBRARANIXMode); }
        }

        #region Pro_CalibrationPointProfile

        //新增校准点模型
        private Pro_CalibrationPointProfileViewModel _Pro_CalibrationPointProfileVM;
        /// <summary>
        /// 校准点VM模型
        /// </summary>
        public Pro_CalibrationPointProfileViewModel PointProfileVM
        {
            get
            {
                return _Pro_CalibrationPointProfileVM;
            }
            set
            {
                SetPropertyValue(ref _Pro_CalibrationPointProfileVM, value, () => PointProfileVM);
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// 暴露方法给界面显示
        /// </summary>
        public override bool CanOperateHistory
        {
            get
            {
                // Returns false until InitPointProfileVM has created a point-profile view model.
                return PointProfileVM != null && PointProfileVM.CanOperateHistory;
            }
        }

        private int _TabItemHeight = 0;

        /// <summary>
        /// 校准点及创新曲线切换按钮高度
        /// </summary>
        public int TabItemHeight
        {
            get { return _TabItemHeight; }
            set { SetPropertyValue(ref _TabItemHeight, value, () => TabItemHeight); }
        }


        #region Ctor
        public Pro_ProfileViewModeBasel()
        {

        }
        /// <summary>
        /// A null profile leaves Profile unset and skips the assignment.
        /// </summary>
        public Pro_ProfileViewModeBasel(CalibrationProfileBase profile)
        {
            if (null == profile)
                return;
            Profile = profile;
        }
        #endregion

        #region 重写
        public override void GetCalibrationPointProfile()
        {
            // Non-process profiles, or profiles with no UUT configuration, skip the query and keep
            // the current HistoryCalPointProfiles.
            var profile = Profile as ProcessCalibrationProfile;
            if (profile == null
                || profile.UUTConfiguration == null)
                return;
            // History is matched on input LRV, URV, unit and UUT type ID; the three null arguments
            // leave the other criteria open.
            HistoryCalPointProfiles = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(profile.InputSignalLRV, profile.InputSignalURV,
                                                                                                                profile.InputSignalUnit, null, null, null, profile.UUTConfiguration.UUTTypeID);
        }

        public override void DelHistoryPointProfile()
        {
            // Builds a preview of the selected profile's set points; for example, points 0, 50 and
            // 100 give ">>>0 50 100 ".
            string message = ">>>";

            foreach (CalibrationPointInfo point in PointProfileVM.SelectedPointProfile.Points)
            {
                message += point.BindingSetPoint + " ";
            }
            // The default answer is No. Only Yes deletes the stored row and then removes the entry
            // from the list; the removal uses SelectedPointProfile, so the order matters.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), string.Format("{0}{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA"), Environment.NewLine, message),
                                                     MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                //删除表格记录信息
                CalibrationPointProfileDAO.Delete(PointProfileVM.SelectedPointProfile.ID);
                PointProfileVM.CalibrationPointProfiles.Remove(PointProfileVM.SelectedPointProfile);
            }
        }

        public override void InitPointProfileVM()
        {
            // Each call creates a new view model, so earlier history entries and selections are
            // discarded.
            PointProfileVM = new Pro_CalibrationPointProfileViewModel(Profile);
            //初始化自定义校准点数集合
            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (CalibrationPointProfiles profile in HistoryCalPointProfiles)
                {
                    try
                    {
                        // A record that fails to deserialize is swallowed by the empty catch, so
                        // only that entry is skipped.
                        Pro_CalibrationPointProfileBase pointProfile = (Pro_CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(typeof(Pro_CalibrationPointProfileBase), profile.PointData);

                        if (pointProfile != null)
                        {
                            // The database ID is carried over so that a later delete targets the
                            // right row.
                            pointProfile.ID = profile.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(pointProfile);
                        }
                    }
                    catch { }
                }
            }
            if (PointProfileVM.CalibrationPointProfiles.Count > 0)
            {
                // The first history entry becomes both the selected and the active point profile;
                // with no history, the view model's own defaults remain.
                PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles.FirstOrDefault();
            }
        }

        public override void SavePointProfile()
        {
            // The active point profile is updated even for non-process profiles, which return
            // before the database save.
            PointProfileVM.UpdateBindingSetPoint(Profile.Points);
            PointProfileVM.PointProfile.Points = Profile.Points;
            var profile = Profile as ProcessCalibrationProfile;
            if (profile == null)
            {
                return;
            }
            CalibrationPointProfileDAO.NewSaveForProcess(Profile, profile.InputSignalLRV, profile.InputSignalURV, profile.InputSignalUnit, PointProfileVM.PointProfile, profile.UUTConfiguration);
        }

        public override void UpdateProfilePoints()
        {
            PointProfileVM.UpdatePoints();
            Profile.Points = PointProfileVM.PointProfile.Points;
            Profile.SetPointNumber = PointProfileVM.PointProfile.SetPointNumber;
        }

        public override bool CanSave()
        {

            // While a panel is open, Save applies that panel's action and returns false, so that
            // click does not save or close.
            if (PointProfileVM.OpenDividRangePanel)
            {
                PointProfileVM.SaveAutoDividRangeTools();
                return false;
            }
            if (PointProfileVM.OpenHistoryPanel)
            {
                PointProfileVM.SelectHistoryPointProfile();
                return false;
            }
            else
            {
                return true;
            }
        }

        public override void Save()
        {
            if (!CanSave()) return;
            // This is a virtual call; derived editors also refresh extra points here, such as
            // switch points.
            UpdateProfilePoints();

            //设定点转换为数字
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                // Each BindingSetPoint must parse as a double in the current culture; for example,
                // "12.5" becomes 12.5. Text such as "abc" shows an error and stops the save, while
                // points already converted keep their new SetPoint.
                double bindSetPointToDouble = Double.NaN;
                if (!Double.TryParse(point.BindingSetPoint, out bindSetPointToDouble))
                {
                    ACalMessageBox.ShowError(String.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    return;
                }
                point.SetPoint = bindSetPointToDouble;
            }
            // Persisting happens only after every set point has parsed, and the close request with
            // true follows the save.
            this.SavePointProfile();
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Closes with false without copying edited points into Profile or writing to the
            // database.
            this.RaiseCloseRequest(false);
        }
        #endregion
    }
}
