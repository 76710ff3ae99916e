/*
 * Drives the editing of a calibration profile's set points through a point-profile view model
 * built from the profile and a list of earlier point profiles stored as serialized records.
 * GetCalibrationProfile runs the whole flow in order. First InitPointProfile builds PointProfileVM
 * and loads the history, then UpdateProfilePoints writes the chosen points and set-point counts
 * back into Profile. Profile must be assigned before that flow, because InitPointProfileVM builds
 * the view model from it and reads HistoryCalPointProfiles. The command handlers are virtual and
 * do nothing in this class.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using System.Linq;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.Profiles
{
    public class UUTCalibrationProfileBaseViewModel : ViewModel
    {
        /// <summary>
        /// The default title is a language resource key of the same form the profiles pass to
        /// LanguageHelper.
        /// </summary>
        private string _Title = "LANG_MODULE_TESTCONFIGURATION_PROFILE";
        private string _ViewKey;
        private bool _IsEnableSave = false;
        private CalibrationProfileBase _Profile;
        private ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfiles;
        /// <summary>
        /// Cycle bounds default to 1 and 30, and nothing in this class applies them to
        /// Profile.Cycles.
        /// </summary>
        private int _CycleMinimum = 1;
        private int _CycleMaximum = 30;
        private CalibrationPointProfileBaseViewModel _PointProfileVM;

        public IDelegateCommand SetPointNumberChangedCommand { get; private set; }

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand SetPointModeSelectionChangedCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand DelHistoryPointProfileCommand { get; private set; }



        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        public string ViewKey
        {
            get { return _ViewKey; }
            set
            {
                SetPropertyValue(ref _ViewKey, value, "ViewKey");
            }
        }

        public bool IsEnableSave
        {
            get { return _IsEnableSave; }
            set
            {
                SetPropertyValue(ref _IsEnableSave, value, "IsEnableSave");
            }
        }

        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set
            {
                SetPropertyValue(ref _Profile, value, "Profile");
            }
        }


        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set
            {
                SetPropertyValue(ref _CycleMinimum, value, () => CycleMinimum);
            }
        }

        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set
            {
                SetPropertyValue(ref _CycleMaximum, value, () => CycleMaximum);
            }
        }

        public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfiles
        {
            get { return _HistoryCalPointProfiles; }
            set
            {
                SetPropertyValue(ref _HistoryCalPointProfiles, value, () => HistoryCalPointProfiles);
            }
        }

        public CalibrationPointProfileBaseViewModel PointProfileVM
        {
            get { return _PointProfileVM; }
            set
            {
                SetPropertyValue(ref _PointProfileVM, value, () => PointProfileVM);
            }
        }

        /// <summary>
        /// False while no point-profile view model exists, so the delete-history command stays
        /// disabled until InitPointProfileVM has run.
        /// </summary>
        public virtual bool CanOperateHistory
        {
            get
            {
                return PointProfileVM != null && PointProfileVM.CanOperateHistory;
            }
        }

        public UUTCalibrationProfileBaseViewModel()
        {
            // Commands are bound once here. OK is enabled only while IsEnableSave is true, and
            // history deletion only while CanOperateHistory is true; both conditions are evaluated
            // when the command is queried.
            this.SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            this.SelectionChangedCommand = new DelegateCommand<object>(OnSetPointChanged);
            this.SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);
            this.OKCommand = new DelegateCommand(Save, () => IsEnableSave);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.DelHistoryPointProfileCommand = new DelegateCommand(DelHistoryPointProfile, () => CanOperateHistory);
        }

        public virtual void DelHistoryPointProfile()
        {
            #region Test
            string sets = ">>>";
            foreach (var p in PointProfileVM.SelectedPointProfile.Points)
            {
                sets += p.BindingSetPoint + " ";
            }
            #endregion
        }

        /// <summary>
        /// 获取压力校准点配置，SetPointNumber、DivisionMethod、Cycles、Points
        /// </summary>
        public virtual void GetCalibrationPointProfile()
        {
            PressureCalibrationProfile pressProfile = Profile as PressureCalibrationProfile;
            if (pressProfile != null && pressProfile.UUTConfiguration != null)
            {
            }
        }

        /// <summary>
        /// 满足历史点校准点配置加载条件时，则加载历史点校准点配置数据，否则添加当前校准点配置数据
        /// 另外业务逻辑按照forThVal的数据模型进行，Pressure仍按旧方式运行；
        /// </summary>
        public virtual void InitPointProfileVM()
        {
            /// 初始化，校准点配置的校准集合为当前数据提取得到的校准点配置数据
            this.PointProfileVM = new CalibrationPointProfileBaseViewModel(this.Profile);
            #region 历史记录加载
            // Each call replaces any earlier view model with a fresh one. With no history records
            // the method returns right after creating it, so no point profile is added to the
            // candidate list or selected.
            if (this.HistoryCalPointProfiles != null && this.HistoryCalPointProfiles.Count > 0)
            {
                ///加载历史记录数据，并初始化设定点集合；
                foreach (CalibrationPointProfiles item in this.HistoryCalPointProfiles)
                {
                    try
                    {
                        // Each record's PointData is binary-deserialized and given the record's
                        // ID. A record that fails to deserialize is skipped, so one bad entry does
                        // not stop the others from loading.
                        CalibrationPointProfileBase pointProfile = (CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase),item.PointData);
                        if (pointProfile != null)
                        {
                            pointProfile.ID = item.ID;
                            this.PointProfileVM.CalibrationPointProfiles.Add(pointProfile);
                        }
                    }
                    catch
                    { }
                }
            }
            else
            { return; }
            /// 初始化时，操作的校准点集合第一项选中，但不修改Points集合；
            if (this.PointProfileVM.IsSetAutoDividPoints)
            {
                // In auto-division mode the first history entry is selected, and PointProfile
                // receives its Clone() result rather than the entry itself. With no entries, the
                // current point profile is added and selected instead.
                if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    this.PointProfileVM.PointProfile = this.PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.CalibrationPointProfiles[0];
                }
                else
                {
                    this.PointProfileVM.CalibrationPointProfiles.Add(this.PointProfileVM.PointProfile);
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile;
                }
            }
            /// 业务逻辑：判断当前点配置及点配置所转换的设定点（SetPointNumber、NegativeSetPointNumber）
            /// 是否存在于历史记录集合中的某一项，如存在初始化候选集合时，选择该项，否则新增该项目；
            else
            {
                // Otherwise, look for a history entry whose set points equal the current ones
                // position by position. The variable i is reused afterwards to hold the index of
                // the matching entry.
                bool isPointsExists = false;
                int i = 0;
                if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (CalibrationPointProfileBase item in this.PointProfileVM.CalibrationPointProfiles)
                    {
                        i = 0;
                        if (item.Points.Count == this.PointProfileVM.PointProfile.Points.Count)
                        {
                            for (; i < item.Points.Count; i++)
                            {
                                if (item.Points[i].SetPoint != this.PointProfileVM.PointProfile.Points[i].SetPoint)
                                { break; }
                            }
                        }
                        // A full match leaves i equal to the entry's point count. E.g. current set
                        // points 0, 50, 100 against an entry with 0, 50, 100 run i to 3 and match.
                        // An entry with 0, 60, 100 breaks at i = 1 and is passed over.
                        if (i == item.Points.Count)
                        {
                            isPointsExists = true;
                            i = this.PointProfileVM.CalibrationPointProfiles.IndexOf(item);
                        }
                        if (isPointsExists)
                        { break; }
                    }
                }
                // Without a match, the current point profile becomes a new candidate and is
                // selected, so it appears in the list alongside the history entries.
                if (!isPointsExists)
                {
                    this.PointProfileVM.CalibrationPointProfiles.Add(this.PointProfileVM.PointProfile);
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile;
                }
                else
                {
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.CalibrationPointProfiles[i];
                }
            }
            #endregion
        }

        /// <summary>
        /// 更新校准点配置信息，将点校准配置同步到机柜任务实体
        /// </summary>
        public virtual void UpdateProfilePoints()
        {
            // The view model recomputes its points first, and only then does Profile take that
            // Points collection and SetPointNumber. NegativeSetPointNumber is copied only for
            // pressure profiles, the only type here that has it.
            PointProfileVM.UpdatePoints();
            this.Profile.Points = PointProfileVM.PointProfile.Points;
            //更新，校准点配置的SetPointNumber至校准任务实体，上下限分别设置
            this.Profile.SetPointNumber = PointProfileVM.PointProfile.SetPointNumber;
            if (this.Profile is PressureCalibrationProfile)
                (this.Profile as PressureCalibrationProfile).NegativeSetPointNumber = PointProfileVM.PointProfile.NegativeSetPointNumber;
        }

        /// <summary>
        /// 压力：Save项时，将存在变动的校准点配置保持至，机柜任务实体
        /// 温湿度：Save项不变化
        /// </summary>
        public virtual void SavePointProfile()
        {
            // Works in the reverse direction of UpdateProfilePoints. The view model updates its
            // binding set points from Profile.Points, and its point profile then takes that same
            // collection.
            PointProfileVM.UpdateBindingSetPoint(this.Profile.Points);
            PointProfileVM.PointProfile.Points = this.Profile.Points;
        }


        /// <summary>
        /// 校准点配置之前的基础初始化
        /// </summary>
        public void InitPointProfile()
        {
            //根据范围自动计算相应的校准点数
            GetCalibrationPointProfile();
            InitPointProfileVM();
        }

        public virtual bool CanSave()
        {
            #region 2013-8-7确认Save项进行检查校准
            // An open panel blocks saving. With the division-range panel open its tools are saved;
            // otherwise, with the history panel open, SelectHistoryPointProfile is applied. In
            // both cases false is returned, so the caller does not save on this pass.
            if (PointProfileVM.OpenDividRangePanel)
            {
                PointProfileVM.SaveAutoDividRangeTools();
                return false;
            }
            #endregion
            #region 2013-8-7注掉Cancel项进行检查校准
            else if (PointProfileVM.OpenHistoryPanel)
            {
                PointProfileVM.SelectHistoryPointProfile();
                return false;
            }
            #endregion
            return true;
        }

        public CalibrationProfileBase GetCalibrationProfile()
        {
            // Both steps run on every call, so each call rebuilds PointProfileVM and reloads the
            // history before writing points into Profile.
            InitPointProfile();
            UpdateProfilePoints();
            return Profile;
        }

        /// <summary>
        /// 使用第一条历史校准点配置更新校准配置
        /// </summary>
        public virtual CalibrationProfileBase GetRecentHistoryCalPointProfile()
        {
            // Unlike InitPointProfileVM, this puts the first history entry itself, not a clone,
            // into both PointProfile and SelectedPointProfile before pushing it into Profile. With
            // no view model or no entries, Profile is returned unchanged.
            if (this.PointProfileVM != null && this.PointProfileVM.CalibrationPointProfiles != null && this.PointProfileVM.CalibrationPointProfiles.Count > 0)
            {
                this.PointProfileVM.PointProfile = this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.CalibrationPointProfiles[0];
                UpdateProfilePoints();
            }
            return Profile;
        }

        #region 以下为virtual void
        /// <summary>
        /// These handlers are wired to the commands in the constructor and are empty here, so those
        /// commands have no effect until a subclass overrides them.
        /// </summary>
        public virtual void OnSetPointNumberChanged()
        {
        }

        public virtual void OnSetPointChanged(object e)
        {
        }

        public virtual void OnSetPointModeChanged()
        {
        }

        public virtual void Save()
        {
        }

        public virtual void Cancel()
        {
        }

        public virtual void UpdateCycle(CalibrationProfileBase profile)
        {
            // Copies only Cycles, and only when a profile is already set; in that case the
            // argument must be non-null.
            if (this.Profile != null)
                this.Profile.Cycles = profile.Cycles;
        }

        public virtual void OnSetPointNumberChangedLow()
        {
        }

        public virtual void OnSetPointNumberChangedResetAllItemsSetPoints()
        {
        }
        #endregion
    }
}
