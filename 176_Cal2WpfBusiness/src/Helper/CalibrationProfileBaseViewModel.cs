/*
 * Holds the state and commands behind a calibration profile dialog: the edited Profile, the stored
 * history of set-point profiles, and a child CalibrationPointProfileBaseViewModel that edits the
 * points. Loading runs in a fixed order. InitPointProfile first queries stored history for the
 * profile's range and UUT type. It then deserializes that history into a new child view model and
 * picks the selected entry. UpdateProfilePoints copies the child's points back into Profile, while
 * deleting and saving history go through CalibrationPointProfileDAO. Save, Cancel and the
 * set-point change handlers are empty virtual hooks here, left for a subclass to override.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Helper
{
    public class CalibrationProfileBaseViewModel : ViewModel
    {
        #region Commands

        /// <summary>
        /// Invokes OnSetPointNumberChanged, which does nothing in this class.
        /// </summary>
        public IDelegateCommand SetPointNumberChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand SelectionChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand SetPointModeSelectionChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }
        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }
        public IDelegateCommand DelHistoryPointProfileCommand
        {
            get;
            private set;
        }


        #endregion

        #region Properties

        string _ViewKey;
        /// <summary>
        /// Starts as the localized default title; UUTCalProfileHelper replaces it when it is given
        /// a non-empty title.
        /// </summary>
        string _Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILE");


        /// <summary>
        /// ViewKey
        /// </summary>
        public string ViewKey
        {
            get { return _ViewKey; }
            set
            {
                SetPropertyValue(ref _ViewKey, value, () => ViewKey);
            }
        }
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }
        /// <summary>
        /// Gates OKCommand; it starts false and nothing in this class sets it.
        /// </summary>
        bool _IsEnableSave = false;
        public bool IsEnableSave
        {
            get { return _IsEnableSave; }
            set
            {
                SetPropertyValue(ref _IsEnableSave, value, () => IsEnableSave);
            }
        }
        CalibrationProfileBase _Profile;
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set
            {
                SetPropertyValue(ref _Profile, value, () => Profile);
            }
        }
        /// <summary>
        /// Default cycle bounds of 1 and 30; nothing in this class checks Cycles against them.
        /// </summary>
        int _CycleMinimum = 1;
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set
            {
                SetPropertyValue(ref _CycleMinimum, value, () => CycleMinimum);
            }
        }
        int _CycleMaximum = 30;
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set
            {
                SetPropertyValue(ref _CycleMaximum, value, () => CycleMaximum);
            }
        }

        /// <summary>
        /// Raw stored rows from the DAO; InitPointProfileVM deserializes each row's PointData into
        /// a point profile.
        /// </summary>
        ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfiles;

        public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfiles
        {
            get { return _HistoryCalPointProfiles; }
            set { SetPropertyValue(ref _HistoryCalPointProfiles, value, () => HistoryCalPointProfiles); }
        }

        /// <summary>
        /// Child view model that owns the editable PointProfile, the list of history point profiles
        /// and the selected entry; InitPointProfileVM recreates it on every call.
        /// </summary>
        CalibrationPointProfileBaseViewModel _PointProfileVM;

        public CalibrationPointProfileBaseViewModel PointProfileVM
        {
            get { return _PointProfileVM; }
            set { SetPropertyValue(ref _PointProfileVM, value, () => PointProfileVM); }
        }

        /// <summary>
        /// False whenever no child view model exists yet, so the delete command is not executable
        /// before InitPointProfile runs.
        /// </summary>
        public virtual bool CanOperateHistory
        {
            get
            {                
                return PointProfileVM != null && PointProfileVM.CanOperateHistory;
            }
        }
        #endregion

        #region ctor

        public CalibrationProfileBaseViewModel()
        {
            SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            // Passes the WPF SelectionChangedEventArgs straight through to OnSetPointChanged.
            SelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnSetPointChanged);
            SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);
            // OK can only execute while IsEnableSave is true.
            OKCommand = new DelegateCommand(Save, () => IsEnableSave);
            CancelCommand = new DelegateCommand(Cancel);
            // Deleting a history entry can only execute while CanOperateHistory holds, which
            // requires a child view model.
            DelHistoryPointProfileCommand = new DelegateCommand(DelHistoryPointProfile, () => CanOperateHistory);
        }


        #endregion

        #region 方法

        /// <summary>
        /// 删除历史检定方案
        /// </summary>
        public virtual void DelHistoryPointProfile()
        {

            // Builds the confirmation text from the selected profile's points; for example,
            // binding set points 0, 5 and 10 give ">>>0 5 10 ".
            string tempText = ">>>";
            foreach (var item in PointProfileVM.SelectedPointProfile.Points)
            {
                tempText += item.BindingSetPoint + " ";
            }
            // The question box defaults to No, so only an explicit Yes deletes.
            if (System.Windows.MessageBoxResult.Yes == ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
              string.Format("{0}{1}{2}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA"),
                    System.Environment.NewLine,
              tempText), System.Windows.MessageBoxResult.No))
            {
                // The database row is deleted first, by the ID that InitPointProfileVM copied from
                // the stored record; the same object is then removed from the list so the view
                // matches the store.
                CalibrationPointProfileDAO.Delete(PointProfileVM.SelectedPointProfile.ID);
                PointProfileVM.CalibrationPointProfiles.Remove(PointProfileVM.SelectedPointProfile);
            }
        }

        /// <summary>
        /// 获取检定点配置
        /// </summary>
        public virtual void GetCalibrationPointProfile()
        {
            // Only pressure profiles that have a UUT configuration are looked up; for any other
            // profile, HistoryCalPointProfiles keeps whatever value it had, possibly null.
            if (Profile is PressureCalibrationProfile)
            {
                PressureCalibrationProfile pProfile = Profile as PressureCalibrationProfile;
                if (pProfile.UUTConfiguration != null)
                {
                    //获取当前量程的检定方案
                    HistoryCalPointProfiles = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(pProfile.Range, null, null, null, pProfile.UUTConfiguration.UUTTypeID);
                }
            }
        }

        #region 初始化历史检定方案

        /// <summary>
        /// 解析历史检定方案
        /// </summary>
        public virtual void InitPointProfileVM()
        {
            // A fresh child is built from Profile each time, discarding any earlier list and
            // selection.
            PointProfileVM = new CalibrationPointProfileBaseViewModel(Profile);
            // With no stored history the method returns right after creating the child, leaving
            // its list empty and nothing selected.
            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (CalibrationPointProfiles item in HistoryCalPointProfiles)
                {
                    try
                    {
                        // Each record's binary PointData becomes a CalibrationPointProfileBase,
                        // and the record ID is copied onto it so a later deletion can find the
                        // row. A record that throws while deserializing is skipped by the empty
                        // catch.
                        CalibrationPointProfileBase calPoints = (CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), item.PointData);
                        if (calPoints != null)
                        {
                            calPoints.ID = item.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(calPoints);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                return;
            }
            // In auto-divide mode the first history entry wins. A clone of it becomes the editable
            // PointProfile, so edits do not alter the stored entry, and the original entry is
            // selected.
            if (PointProfileVM.IsSetAutoDividPoints)
            {
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
                }
                else
                {
                    // Reached when every history record threw or came back null; the child's own
                    // PointProfile is then added and selected instead.
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
            }
            else
            {
                // Otherwise the code looks for a history entry whose set points equal the current
                // PointProfile position by position. IsSameIndex first counts the matching
                // positions, then is reused to hold the matched entry's index in the list.
                bool IsSameCalibrationPointProfiles = false;
                int IsSameIndex = 0;
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (var item in PointProfileVM.CalibrationPointProfiles)
                    {
                        IsSameIndex = 0;
                        // Trace: a stored 0,5,10 against a current 0,5,10 runs the loop to 3,
                        // which equals the count, so it matches; against 0,5,12 the loop breaks at
                        // 2 and the next entry is tried.
                        if (item.Points.Count == PointProfileVM.PointProfile.Points.Count)
                        {
                            for (; IsSameIndex < item.Points.Count; IsSameIndex++)
                            {
                                if (item.Points[IsSameIndex].SetPoint != PointProfileVM.PointProfile.Points[IsSameIndex].SetPoint)
                                {
                                    break;
                                }
                            }
                        }
                        if (IsSameIndex == item.Points.Count)
                        {
                            IsSameCalibrationPointProfiles = true;
                            IsSameIndex = PointProfileVM.CalibrationPointProfiles.IndexOf(item);
                        }
                        if (IsSameCalibrationPointProfiles)
                        {
                            break;
                        }
                    }
                }
                // With no match, the current PointProfile is appended as a new entry and selected;
                // a match selects the existing entry rather than adding a duplicate.
                if (!IsSameCalibrationPointProfiles)
                {
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
                else
                {
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[IsSameIndex];
                }
            }
        }

        #endregion

        #region 更改检定点配置信息
        /// <summary>
        /// 设置检定点配置信息
        /// </summary>
        public virtual void UpdateProfilePoints()
        {
            // The child refreshes its points before anything is copied. Profile then takes the
            // points and the set-point count from the child's PointProfile; the negative count is
            // copied only for pressure profiles.
            PointProfileVM.UpdatePoints();
            Profile.Points = PointProfileVM.PointProfile.Points;
            Profile.SetPointNumber = PointProfileVM.PointProfile.SetPointNumber;
            if (Profile is Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile)
            {
                (Profile as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile).NegativeSetPointNumber = PointProfileVM.PointProfile.NegativeSetPointNumber;
            }
        }

        /// <summary>
        /// 保存检定点配置
        /// </summary>
        public virtual void SavePointProfile()
        {
            // Binding set points are refreshed on Profile.Points, and those points are written
            // back into the child's PointProfile. The DAO then saves it with the profile's range
            // and UUT configuration, both read through a PressureCalibrationProfile cast.
            PointProfileVM.UpdateBindingSetPoint(Profile.Points);
            PointProfileVM.PointProfile.Points = Profile.Points;
            CalibrationPointProfileDAO.NewSave(Profile, (Profile as PressureCalibrationProfile).Range, PointProfileVM.PointProfile, (Profile as PressureCalibrationProfile).UUTConfiguration);
        }



        #endregion

        #region 惰性方法
        /// <summary>
        /// 加载检定配置
        /// </summary>
        public void InitPointProfile()
        {
            // Order matters: the history query must fill HistoryCalPointProfiles before
            // InitPointProfileVM parses it.
            GetCalibrationPointProfile();
            InitPointProfileVM();
        }

        /// <summary>
        /// 是否可以保存检定点配置
        /// </summary>
        /// <returns>true 可以保存，false，不可保存</returns>
        public virtual bool CanSave()
        {
            // An open auto-divide or history panel absorbs this call. The panel's pending result
            // is applied and false is returned, telling the caller not to save yet.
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

        /// <summary>
        /// 获取检定点配置
        /// </summary>
        /// <returns>返回配置</returns>
        public CalibrationProfileBase GetCalibrationProfile()
        {
            // Rebuilds the history and the child view model before copying points, so the returned
            // Profile carries the matched or newly added point set.
            InitPointProfile();
            UpdateProfilePoints();
            return Profile;
        }

        /// <summary>
        /// 获取最近的检定点
        /// </summary>
        public virtual CalibrationProfileBase GetRecentHistoryCalPointProfile()
        {
            // Takes the first history entry as both the editable and the selected point profile
            // (the same instance, not a clone) and copies its points into Profile; with no
            // history, Profile is returned unchanged.
            if (PointProfileVM != null &&
                PointProfileVM.CalibrationPointProfiles != null &&
                PointProfileVM.CalibrationPointProfiles.Count > 0
                )
            {
                PointProfileVM.PointProfile = PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
                UpdateProfilePoints();
            }
            return Profile;
        }
        #endregion

        #endregion

        #region 重载

        /// <summary>
        /// 当设置点选择变化时触发
        /// </summary>
        public virtual void OnSetPointNumberChanged()
        {

        }

        /// <summary>
        /// 当设置选点变化时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 选点方式
        /// </summary>
        public virtual void OnSetPointModeChanged()
        {

        }

        /// <summary>
        /// 保存
        /// </summary>
        public virtual void Save()
        { }

        /// <summary>
        /// 取消
        /// </summary>
        public virtual void Cancel()
        {
        }

        /// <summary>
        /// 恢复循环次数
        /// </summary>
        /// <param name="profile"></param>
        public virtual void UpdateCycle(CalibrationProfileBase profile)
        {
            // Copies only the cycle count, and only when a Profile exists.
            if (Profile != null) Profile.Cycles = profile.Cycles;
        }

        /// <summary>
        /// 重算负压检定点个数
        /// </summary>
        public virtual void OnSetPointNumberChangedLow()
        {
        }

        /// <summary>
        /// 重置检定点用于显示单位变化
        /// </summary>
        public virtual void OnSetPointNumberChangedResetAllItemsSetPoints()
        {

        }
        #endregion



    }
}
