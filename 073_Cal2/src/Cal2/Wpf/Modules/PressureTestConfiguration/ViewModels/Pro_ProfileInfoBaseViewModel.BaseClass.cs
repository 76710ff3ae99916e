/*
 * Builds the editing state for one calibration profile inside a test program configuration, for
 * derived view models to extend. The constructor takes the profile object held by the
 * configuration, so edits through Profile change that configuration's profile. It also loads the
 * lookup lists, picks a business type and converts the ambient temperatures to the global unit.
 * The point-profile flow runs from InitPointProfile to the history query, then into
 * PointProfileVM, then back to Profile through UpdateProfilePoints and to the database through
 * SavePointProfile. CanSave, CheckPointValue, OnSaving, OnSaved and WriteIntoIniFile are
 * overridable hooks around saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Abstract, so it is only created through a derived view model, which can override the virtual
    /// hooks and the UUT-type switches.
    /// </summary>
    public abstract class Pro_ProfileInfoBaseViewModel : ViewModel
    {
        /// <summary>
        /// Filled in by composition after construction, so it is still null inside the constructor;
        /// ManageDictionary needs it to open its dialog.
        /// </summary>
        [Import]
        internal IUIVisualizer _uiVisualizer = null;


        private TestProgramConfiguration _TestConfiguration;
        private CalibrationProfileBase _Profile;
        private ObservableCollection<string> _CalPlaceList;
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        private string _CalibrationNormName;
        private bool _IsNegRangeAndPosRangeExist;
        /// <summary>
        /// Starts true and is never changed here, so the set-point mode selector shows unless a
        /// derived class or a binding hides it.
        /// </summary>
        private bool _IsSetPointModeVisible = true;
        private bool _IsCalibrationMode;
        /// <summary>
        /// CycleMinimum and CycleMaximum default to 1 and 3 and bound the allowed number of
        /// measurement cycles per calibration point.
        /// </summary>
        private int _CycleMinimum = 1;
        private int _CycleMaximum = 3;
        /// <summary>
        /// Starts Hidden; the constructor always replaces it with Visible or Collapsed, depending
        /// on the industry standard.
        /// </summary>
        private Visibility _BizTypeVisibility = Visibility.Hidden;
        private BusinessType _BusinessType;
        private ObservableCollection<BusinessType> _BusinessTypeList;
        private DateTime? _CalDateStartSelect;
        private ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfiles;
        private Pro_CalibrationPointProfileViewModel _PointProfileVM;
        private bool _IsShowCalPlace = true;
        private bool _IsShowAtmosphere = true;
        /// <summary>
        /// Runs as a field initializer, so the categories exist before the constructor body and
        /// before ManageDictionaryCommand can be used.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

        #region Commands

        public IDelegateCommand SetPointNumberChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand SetPointModeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ReferenceStableConfigCommand { get; private set; }
        public IDelegateCommand DelHistoryPointProfileCommand { get; private set; }
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        public IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }
        public IDelegateCommand ManageDictionaryCommand { get; private set; }
        #endregion

        #region Property

        /// <summary>
        /// TestConfiguration
        /// </summary>
        public TestProgramConfiguration TestConfiguration
        {
            // This setter and the Profile setter raise no change notification, unlike the other
            // properties, so a binding will not refresh if these are reassigned after load.
            get { return _TestConfiguration; }
            set { _TestConfiguration = value; }
        }

        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { _Profile = value; }
        }

        /// <summary>
        /// 检定地点
        /// </summary>
        public ObservableCollection<string> CalPlaceList
        {
            get { return _CalPlaceList; }
            set { SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList); }
        }

        /// <summary>
        /// 校准点分布方式列表
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        /// <summary>
        /// 标准器探头名
        /// </summary>
        public string CalibrationNormName
        {
            get { return _CalibrationNormName; }
            set { SetPropertyValue(ref _CalibrationNormName, value, "CalibrationNormName"); }
        }

        /// <summary>
        /// 是否存在负量程和正量程
        /// </summary>
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        public bool IsSetPointModeVisible
        {
            get { return _IsSetPointModeVisible; }
            set { SetPropertyValue(ref _IsSetPointModeVisible, value, "IsSetPointModeVisible"); }
        }

        /// <summary>
        /// 是否校准模式
        /// 校准坐标需要测量的循环次数界面只读
        /// </summary>
        public bool IsCalibrationMode
        {
            get { return _IsCalibrationMode; }
            set { SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode"); }
        }

        /// <summary>
        /// 校准点测量次数开关量最小值
        /// </summary>
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value, () => CycleMinimum); }
        }

        /// <summary>
        /// 校准点测量次数开关量最大值
        /// </summary>
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value, () => CycleMaximum); }
        }

        /// <summary>
        /// 工作类型是否可见
        /// </summary>
        public Visibility BizTypeVisibility
        {
            get { return _BizTypeVisibility; }
            set { SetPropertyValue(ref _BizTypeVisibility, value, "BizTypeVisibility"); }
        }

        /// <summary>
        /// 工作类型
        /// </summary>
        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value, "BusinessType"); }
        }

        /// <summary>
        /// 工作类型集合
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList"); }
        }

        /// <summary>
        /// 检定开始时间
        /// </summary>
        public DateTime? CalDateStartSelect
        {
            get { return _CalDateStartSelect; }
            set { SetPropertyValue(ref _CalDateStartSelect, value, () => CalDateStartSelect); }
        }

        public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfiles
        {
            get { return _HistoryCalPointProfiles; }
            set { SetPropertyValue(ref _HistoryCalPointProfiles, value, () => HistoryCalPointProfiles); }
        }

        public Pro_CalibrationPointProfileViewModel PointProfileVM
        {
            get { return _PointProfileVM; }
            set { SetPropertyValue(ref _PointProfileVM, value, () => PointProfileVM); }
        }

        public virtual bool CanOperateHistory
        {
            // False until PointProfileVM has been built, so the can-execute of
            // DelHistoryPointProfileCommand keeps delete disabled before InitPointProfile runs.
            get { return PointProfileVM != null && PointProfileVM.CanOperateHistory; }
        }

        /// <summary>
        /// 控制检定地点是否显示
        /// </summary>
        public bool IsShowCalPlace
        {
            get { return _IsShowCalPlace; }
            set { SetPropertyValue(ref _IsShowCalPlace, value, () => IsShowCalPlace); }
        }

        /// <summary>
        /// 控制大气压和环境温度是否显示
        /// </summary>
        public bool IsShowAtmosphere
        {
            get { return _IsShowAtmosphere; }
            set { SetPropertyValue(ref _IsShowAtmosphere, value, () => IsShowAtmosphere); }
        }

        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set { SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories"); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructors
        /// </summary>
        public Pro_ProfileInfoBaseViewModel(TestProgramConfiguration testConfiguration)
        {
            // TestConfiguration.Configuration must be non-null because its Name is read at once;
            // Profile may be null, and the profile-dependent steps below are skipped in that case.
            TestConfiguration = testConfiguration;
            CalibrationNormName = TestConfiguration.Configuration.Name;

            Profile = TestConfiguration.Profile;

            SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSetPointChanged);
            SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);
            ReferenceStableConfigCommand = new DelegateCommand(ReferenceStableConfig);
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            // Unlike the other commands, this one has a can-execute predicate, so deleting history
            // depends on CanOperateHistory.
            DelHistoryPointProfileCommand = new DelegateCommand(DelHistoryPointProfile, () => CanOperateHistory);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            OnBusinessTypeCheckedCommand = new DelegateCommand(OnBusinessTypeChecked);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);

            // Calibration places come from the system dictionary first; the global text setting is
            // used only when the dictionary returns null or nothing.
            CalPlaceList = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.CalPlace.TypeName);
            if (CalPlaceList == null || CalPlaceList.Count <= 0)
            {
                // Carriage returns are stripped before splitting on newline, so both "\r\n" and
                // "\n" line endings give the same entries.
                ObservableCollection<string> defaultCalPlaceList = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
                if (defaultCalPlaceList != null && defaultCalPlaceList.Count > 0)
                {
                    // Each entry is trimmed and then de-duplicated; for example "Lab A\nLab A \n"
                    // becomes "Lab A" plus one empty string left by the trailing newline.
                    CalPlaceList = new ObservableCollection<string>(defaultCalPlaceList.Select(t => t.Trim()).Distinct().ToList());
                    // Writing the fallback list into the dictionary means later loads take the
                    // dictionary branch instead of reparsing the global text.
                    SystemDictionaryDAO.BatchAdd(CalPlaceList.ToList(), DictionaryCategory.CalPlace.TypeName);
                }
            }

            BusinessTypeList = BusinessType.GetAllTypes();

            // JJG configurations default to Verification and show the picker only when more than
            // one business type exists; all other standards default to Calibration with the picker
            // collapsed.
            if (testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                BizTypeVisibility = BusinessTypeList?.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
                BusinessType = BusinessType.Verification;
            }
            else
            {
                BizTypeVisibility = Visibility.Collapsed;
                BusinessType = BusinessType.Calibration;
            }

            // A stored BusinessTypeID replaces either default, but the visibility chosen above
            // stays as it is.
            if (testConfiguration.Configuration.BusinessTypeID != null)
            {
                BusinessType = BusinessType.Parse(testConfiguration.Configuration.BusinessTypeID.Value);
            }

            if (Profile != null)
            {
                if (Profile.CalPlace == null)
                {
                    // With no place on the profile, the logged-in user's default laboratory
                    // supplies one; if there is no such laboratory, CalPlace stays null.
                    var calLabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                    if (calLabInfo != null) Profile.CalPlace = calLabInfo.CalPlace;
                }
                // Conversion runs only when the profile's stored unit differs from the global
                // ambient temperature unit; matching units leave the values untouched.
                string valueString = GlobalParam.Instance.AmbientTemperatureUnit.Name;
                if (Profile.TemperatureUnit != valueString)
                {
                    // Down and up are null strings when the range is null, and they go through the
                    // same conversion call as the main temperature.
                    string value = Profile.Temperature,
                           downvalue = Profile.EnvitonmentTemperatureRange?.Down.ToString(),
                           upvalue = Profile.EnvitonmentTemperatureRange?.Up.ToString();
                    string unit = Profile.TemperatureUnit;
                    // value and unit are passed by ref, so a successful call leaves the converted
                    // number and the target unit in them; on failure the whole block is skipped
                    // and the profile keeps its original values and unit.
                    if (CalibrationInfo.TryParseAmbientTemperatureToUnit(valueString, ref value, ref unit))
                    {
                        // Reformatted to two decimals, so a converted 23.456 is stored as "23.46".
                        Profile.Temperature = double.Parse(value).ToString("#0.00");
                        // unit was rewritten by the previous call, so it is reset to the profile's
                        // stored source unit before each bound is converted.
                        unit = Profile.TemperatureUnit;
                        if (CalibrationInfo.TryParseAmbientTemperatureToUnit(valueString, ref downvalue, ref unit))
                        {
                            Profile.EnvitonmentTemperatureRange.Down = Math.Round(double.Parse(downvalue), 2);
                        }
                        unit = Profile.TemperatureUnit;
                        if (CalibrationInfo.TryParseAmbientTemperatureToUnit(valueString, ref upvalue, ref unit))
                        {
                            Profile.EnvitonmentTemperatureRange.Up = Math.Round(double.Parse(upvalue), 2);
                            Profile.TemperatureUnit = unit;
                        }
                        // The unit is switched only after the main temperature converted, so the
                        // profile never gets a new unit with an unconverted value.
                        Profile.TemperatureUnit = unit;
                    }
                }
            }
            // Both display switches come from the global profile-parameter settings every time the
            // view model is created.
            IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
            IsShowAtmosphere = GlobalParam.Instance.ProfileParameterDisplay.IsShowAtmosphere;
        }
        #endregion

        #region Method

        /// <summary>
        /// 新建高度差修正
        /// </summary>
        public virtual void NewAltitudeDifferenceCorrection()
        {
        }

        /// <summary>
        /// 删除历史校准坐标
        /// </summary>
        public virtual void DelHistoryPointProfile()
        {
            // Builds a preview of the points that will be deleted; set points 0, 50 and 100 give
            // ">>>0 50 100 " under the confirmation text.
            string pointvalue = ">>>";
            foreach (var item in PointProfileVM.SelectedPointProfile.Points)
            {
                pointvalue += item.BindingSetPoint + " ";
            }
            // The dialog defaults to No, and only Yes deletes; PointProfileVM and its
            // SelectedPointProfile must be non-null here.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                            string.Format("{0}{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA"), System.Environment.NewLine, pointvalue),
                                            MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The database row goes first, then the in-memory entry, by the ID that
                // InitPointProfileVM copied from the history row.
                CalibrationPointProfileDAO.Delete(PointProfileVM.SelectedPointProfile.ID);
                PointProfileVM.CalibrationPointProfiles.Remove(PointProfileVM.SelectedPointProfile);
            }
        }

        /// <summary>
        /// 获取显示的校准坐标方案
        /// </summary>
        public void GetCalibrationPointProfile()
        {
            // Only process profiles are queried; otherwise, or without a configuration,
            // HistoryCalPointProfiles keeps whatever value it had before.
            var profile = Profile as ProcessCalibrationProfile;
            if (profile != null && TestConfiguration != null && TestConfiguration.Configuration != null)
            {
                // Matches stored point profiles on input signal LRV, URV and unit plus the UUT
                // type, with the three middle criteria passed as null.
                HistoryCalPointProfiles = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(profile.InputSignalLRV,
                                                                                                               profile.InputSignalURV,
                                                                                                               profile.InputSignalUnit,
                                                                                                               null,
                                                                                                               null,
                                                                                                               null,
                                                                                                               TestConfiguration.Configuration.UUTTypeID);
            }
        }

        /// <summary>
        /// 构造校准坐标Vm
        /// </summary>
        public virtual void InitPointProfileVM()
        {
            // Each call builds a fresh point-profile view model and replaces the previous one,
            // along with its list and selection.
            PointProfileVM = new Pro_CalibrationPointProfileViewModel(Profile);

            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (CalibrationPointProfiles item in HistoryCalPointProfiles)
                {
                    try
                    {
                        // Each history row holds a binary-serialized point profile; a row that
                        // fails to deserialize is skipped silently, so one bad row does not stop
                        // the others.
                        var pointProfile = (CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), item.PointData);
                        if (pointProfile != null)
                        {
                            // The ID is copied from the database row onto the deserialized object
                            // because DelHistoryPointProfile deletes by that ID.
                            pointProfile.ID = item.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(pointProfile);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (PointProfileVM.CalibrationPointProfiles != null && PointProfileVM.CalibrationPointProfiles.Count > 0)
            {
                // When any history was loaded, the first entry becomes the current point profile;
                // with none, the view model's own default stays.
                PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles.FirstOrDefault();
            }
        }

        /// <summary>
        /// 保存新建的校准坐标方案前，把校准点位赋给_Profile
        /// </summary>
        public virtual void UpdateProfilePoints()
        {
            // UpdatePoints runs first so the view model's pending edits reach PointProfile before
            // its points and counts are copied onto Profile.
            PointProfileVM.UpdatePoints();
            Profile.Points = PointProfileVM.PointProfile.Points;
            Profile.SetPointNumber = PointProfileVM.PointProfile.SetPointNumber;
            // Only process profiles carry a separate negative set-point count, so other profile
            // types copy just the points and the positive count.
            if (Profile is ProcessCalibrationProfile)
            {
                ((ProcessCalibrationProfile)Profile).NegativeSetPointNumber = PointProfileVM.PointProfile.NegativeSetPointNumber;
            }
        }

        /// <summary>
        /// 保存检定坐标方案
        /// </summary>
        public virtual void SavePointProfile()
        {
            // Copies in the direction opposite to UpdateProfilePoints; for non-process profiles
            // the method stops after this copy and saves nothing to the database.
            PointProfileVM.PointProfile.Points = Profile.Points;
            var profile = Profile as ProcessCalibrationProfile;
            if (profile == null)
            { 
                return; 
            }          
            // Persisted together with the input signal range and unit, the same keys
            // GetCalibrationPointProfile searches on.
            CalibrationPointProfileDAO.NewSaveForProcess(Profile, profile.InputSignalLRV, profile.InputSignalURV, profile.InputSignalUnit, PointProfileVM.PointProfile, TestConfiguration.Configuration);
        }

        public void InitPointProfile()
        {
            // GetCalibrationPointProfile has to run before InitPointProfileVM, because the latter
            // builds its list from HistoryCalPointProfiles.
            if (Profile is ProcessCalibrationProfile || Profile is LOOPLimitSwitchesAlarmsCalibrationProfile)
            {
                GetCalibrationPointProfile();
                InitPointProfileVM();
            }
        }

        /// <summary>
        /// 创建校准坐标
        /// </summary>
        public virtual bool CanSave()
        {
            // While the auto-divide or history panel is open, the panel's choice is applied and
            // false is returned, so the save does not go ahead on that call.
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

        internal virtual void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                if (Profile is ProcessCalibrationProfile)
                {
                    var profile = Profile as ProcessCalibrationProfile;
                    int setPointNumber = 0;
                    int negativeSetPointNumber = 0;
                    // Compound ranges set IsNegRangeAndPosRangeExist to true; positive-only and
                    // every other range type set it to false.
                    if (profile.RangeType == Pro_RangeType.Compound)
                    {
                        IsNegRangeAndPosRangeExist = true;
                        setPointNumber = profile.SetPointNumber;
                        negativeSetPointNumber = profile.NegativeSetPointNumber;
                    }
                    else if (profile.RangeType == Pro_RangeType.Positive)
                    {
                        IsNegRangeAndPosRangeExist = false;
                        setPointNumber = profile.SetPointNumber;
                        negativeSetPointNumber = 0;
                    }
                    else
                    {
                        IsNegRangeAndPosRangeExist = false;
                        setPointNumber = 0;
                        negativeSetPointNumber = profile.SetPointNumber;
                    }
                    // Points are fully regenerated from the configuration, so any set point typed
                    // in by hand is replaced.
                    profile.Points = profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
                else
                {
                    Profile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
            }
        }

        internal virtual void InitializeCurrentViewModelData()
        {
        }

        internal virtual void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            // Only the symmetric division method mirrors values; other methods ignore the
            // selection change.
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                try
                {
                    // The point that lost the selection is the one just edited; with nothing
                    // removed there is nothing to mirror.
                    if (e.RemovedItems.Count < 1)
                        return;
                    var selectedPoint = (CalibrationPointInfo)e.RemovedItems[0];

                    //根据当前点的被顺序值（测量顺序）取对称值对应的点位的序数值(校准点位顺序)
                    int PointIndex = 2 * Profile.SetPointNumber - selectedPoint.SequenceNumber;

                    Profile.TestProgramPoints[PointIndex].SetPoint = selectedPoint.SetPoint;
                }
                catch { }
            }
        }

        private void OnSetPointModeChanged()
        {
            // Changing the set-point mode regenerates every point from the configuration and
            // discards the current ones.
            Profile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
        }

        private void ReferenceStableConfig()
        {
        }

        internal ObservableCollection<CalibrationPointInfo> ParsePoints(CalibrationPointProfiles profile, IndustryStandardType type)
        {
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            // The as cast gives null when the stored payload is not a collection of
            // CalibrationPointInfo.
            points = SerializerFactory.BinaryDeserialize(null, profile.PointData) as ObservableCollection<CalibrationPointInfo>;
            // Points are put into sequence before the profile rounds their set points, and the
            // rounded collection is returned.
            points = SequencingService.SetCollectionSequence(points);

            Profile.RoundSetPoint(points);
            return points;
        }

        public virtual Pro_RangeType GetRangeType()
        {
            // Only transmitters read the range type from their profile; every other UUT type is
            // treated as Compound.
            switch (TestConfiguration.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.PRO_TRANSMITTER:
                    return (Profile as Pro_TransmittersCalibrationProfile).RangeType;
            }
            return Pro_RangeType.Compound;
        }

        #endregion

        #region 需要重写的方法

        protected virtual void GetNegativePointCount()
        {
            switch (TestConfiguration.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.PRO_TRANSMITTER:
                    (Profile as Pro_TransmittersCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Same range-type handling as the process branch of OnSetPointNumberChanged, but for a
        /// profile passed in, and again regenerates all of its points.
        /// </summary>
        internal void GetProfilePoints(ProcessCalibrationProfile profile)
        {
            int setPointNumber = 0;
            int negativeSetPointNumber = 0;
            if (profile.RangeType == Pro_RangeType.Compound)
            {
                IsNegRangeAndPosRangeExist = true;
                setPointNumber = profile.SetPointNumber;
                negativeSetPointNumber = profile.NegativeSetPointNumber;
            }
            else if (profile.RangeType == Pro_RangeType.Positive)
            {
                IsNegRangeAndPosRangeExist = false;
                setPointNumber = profile.SetPointNumber;
                negativeSetPointNumber = 0;
            }
            else
            {
                IsNegRangeAndPosRangeExist = false;
                setPointNumber = 0;
                negativeSetPointNumber = profile.SetPointNumber;
            }
            profile.Points = profile.AutoDivideSetPoints(TestConfiguration.Configuration);
        }

        private void OnBusinessTypeChecked(object param)
        {
            // Anything other than a BusinessType argument is ignored, so the current type stays.
            if (param is BusinessType)
            {
                var type = (BusinessType)param;
                BusinessType = type;
            }
        }

        /// <summary>
        /// 打开编辑系统字典枚举界面
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            var vm = new SystemDictionaryManagementViewModel(category, null);
            // Modal dialog; the result is not checked, so the list below is rebuilt from the
            // dialog's entries however the dialog was closed.
            var result = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);
            var dics = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());
            //当编辑窗口关闭后更新下拉列表值
            if (category == DictionaryCategory.CalPlace)
            {
                CalPlaceList = dics;
            }
        }

        internal virtual bool CheckPointValue()
        {
            // Each text value is parsed with the current culture and written back to SetPoint;
            // "12.5" becomes 12.5.
            foreach (var item in Profile.Points)
            {
                double test = double.NaN;
                if (!double.TryParse(item.BindingSetPoint, out test))
                {
                    // The first unparsable value stops the check with an error, and points before
                    // it keep their newly parsed SetPoint.
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return false;
                }
                item.SetPoint = test;
            }
            return true;
        }

        /// <summary>
        /// 保存前关联操作
        /// </summary>
        internal virtual void OnSaving()
        {
            //保存检定地点到数据库
            if (!string.IsNullOrEmpty(Profile.CalPlace?.Trim()))
            {
                // A trimmed place not already in CalPlaceList is stored in the dictionary; the
                // match is case-sensitive, and CalPlaceList itself is not updated.
                if (!CalPlaceList.Contains(Profile.CalPlace?.Trim()))
                {
                    SystemDictionaryDAO.BatchAdd(new List<string>() { Profile.CalPlace?.Trim() }, DictionaryCategory.CalPlace.TypeName);
                }
            }
        }

        internal virtual void OnSaved()
        {
        }

        internal virtual void WriteIntoIniFile(string iniFilePath)
        {
            string filename = string.Empty;
            string strFile = string.Empty;
            filename = "CalibrationConfig.ini";
            strFile = Path.Combine(iniFilePath, filename);

            // Environment info is written first, for every UUT type, before the type-specific
            // file.
            GlobalDAO.SaveEnvironmentInfoToIniFile(Profile);

            // Each listed UUT type gets its own file under iniFilePath with the BusinessType
            // section's Type key set to the business type ID; an unlisted type gets only the
            // environment info.
            switch (TestConfiguration.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.PRO_TRANSMITTER:
                    filename = "Pro_TemperatureTransmitterCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_DIGITAL_INDICATOR:
                    filename = "Pro_DigitalIndicatorCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_TEMPERATURE_SWITCH:
                    filename = "Pro_TemperatureSwitchCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR:
                    filename = "Pro_TemperatureCircuitdetectorCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_MEASUREMENTRECORDER:
                    filename = "Pro_MeasurementRecorderCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_TEMPERATURE_DISPLAY:
                    filename = "Pro_TemperatureDisplayCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR:
                    filename = "Pro_MovingCoilIndiatorCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;

                case UUTTypeConstant.PRO_ANALOGUE_INDICATOR:
                    filename = "Pro_AnalogueIndicatorCalibrationConfig.ini";
                    strFile = Path.Combine(iniFilePath, filename);
                    INIFile.WriteINIValue(strFile, "BusinessType", "Type", BusinessType.TypeID.ToString());
                    break;
            }
        }
    }
}
