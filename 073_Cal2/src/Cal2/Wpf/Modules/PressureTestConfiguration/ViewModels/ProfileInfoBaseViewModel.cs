using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Wpf.Business.Helper;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.Util;
using System.IO;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Windows.Mvvm;
using Cal2.Device.Interfaces;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
	/// <summary>
	/// 压力点配置公共视图模型基类。
	/// </summary>
	public abstract class ProfileInfoBaseViewModel : ViewModel
	{

		#region [ Constructor ]

		/// <summary>
		/// Profile is taken straight from TestConfiguration.Profile, so both names refer to one
		/// object and every edit made here is visible through the test configuration.
		/// TestConfiguration has to be assigned before the next two lines, because both read
		/// through it, and testConfiguration.Configuration must be non-null or reading its Name
		/// throws.
		/// </summary>
		public ProfileInfoBaseViewModel(TestProgramConfiguration testConfiguration)
		{
			TestConfiguration = testConfiguration;
			CalibrationNormName = TestConfiguration.Configuration.Name;
			Profile = TestConfiguration.Profile;

			// Each command is wired to a handler of this class. Most handlers are virtual, so a
			// subclass can change what a command does without rewiring it. The commands are
			// created before any data is loaded, so the view can bind to them even if a later step
			// in the constructor throws.
			SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
			// The view passes the raw WPF SelectionChangedEventArgs through this command, and
			// OnSetPointChanged reads its RemovedItems to find the point the user has just left.
			SelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnSetPointChanged);
			SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);
			ReferenceStableConfigCommand = new DelegateCommand(ReferenceStableConfig);
			// GetDataNew supplies the division methods. Wrapping them in a new
			// ObservableCollection gives each view model its own list, so adding or removing items
			// here does not change another instance's list.
			PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
			// The can-execute lambda is evaluated each time WPF asks the command, so deletion
			// stays disabled until InitPointProfileVM has created PointProfileVM and that view
			// model reports that history may be changed.
			DelHistoryPointProfileCommand = new DelegateCommand(DelHistoryPointProfile, () => CanOperateHistory);
			AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
			OnBusinessTypeCheckedCommand = new DelegateCommand(OnBusinessTypeChecked);
			ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
			EnvironmentDeviceAlarmSettingCommand = new DelegateCommand(EnvironmentDeviceAlarmSetting);
			// 设置典型校准地点。
			CalPlaceList = DataAccess.DataClass.SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.CalPlace.TypeName);
			// When the system dictionary holds no calibration places (null or zero entries), the
			// list is rebuilt from the global multi-line setting. The result is also stored in the
			// dictionary, so later constructions find the places in the database and skip this
			// fallback.
			if (CalPlaceList == null || CalPlaceList.Count <= 0)
			{
				// Removing every carriage return before splitting on line feeds makes Windows and
				// Unix line endings split the same way. For example, "Lab A\r\nLab B" becomes the
				// two entries "Lab A" and "Lab B", with no stray '\r' left on the first entry.
				var tempPlaceList = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
				if (tempPlaceList != null && tempPlaceList.Count > 0)
				{
					// Trimming comes before Distinct, so entries that differ only by surrounding
					// spaces collapse into one. For example, "Room 1", " Room 1 " and "Room 2"
					// give the two places "Room 1" and "Room 2", which are then written to the
					// dictionary in that order.
					CalPlaceList = new ObservableCollection<string>(tempPlaceList.Select(t => t.Trim()).Distinct().ToList());
					// 添加新值。
					DataAccess.DataClass.SystemDictionaryDAO.BatchAdd(CalPlaceList.ToList(), DictionaryCategory.CalPlace.TypeName);
				}
			}
			// 设置工作介质。
			WorkMediumList = WorkMediumHelper.GetAllGaugeData();
			// The list holds every business type that BusinessType.GetAllTypes returns. Both the
			// default choice below and the visibility of the selector depend on its contents.
			BusinessTypeList = BusinessType.GetAllTypes();
			// Profiles under the JJG standard default to verification, and they show the
			// business-type selector only when there is more than one type to choose from. Every
			// other standard defaults to calibration with the selector hidden, so the user cannot
			// change the business type there.
			if (testConfiguration.Configuration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
			{
				BizTypeVisibility = BusinessTypeList?.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
				BusinessType = BusinessType.Verification;
			}
			else
			{
				BizTypeVisibility = Visibility.Collapsed;
				BusinessType = BusinessType.Calibration;
			}
			// If the default chosen above is not in the list, the first listed type is used
			// instead. When BusinessTypeList is null, the null-conditional call gives null, and
			// null == false is false, so the default is kept. When the list is empty,
			// FirstOrDefault returns the type's default value.
			if (BusinessTypeList?.Contains(BusinessType) == false)
			{//为了规避配置文件中切换流程校准和检定配置项后，总配置项不对的问题，不能设置为Any。
				BusinessType = BusinessTypeList.FirstOrDefault();//直接显示为第一个业务类型可选值。
			}
			// A work medium already stored in the configuration takes priority. Only a null or
			// empty value falls back to the first entry of WorkMediumList, and if that list is
			// empty as well, WorkMedium becomes null.
			if (string.IsNullOrEmpty(testConfiguration.WorkMedium))
				WorkMedium = WorkMediumList.FirstOrDefault();
			else
				WorkMedium = testConfiguration.WorkMedium;
			// With the global date setting switched on, the date picker starts at the current
			// moment. Otherwise CalDateStartSelect stays null and the picker has no starting
			// value.
			if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
			{
				CalDateStartSelect = DateTime.Now;
			}
			// All profile fix-ups below are skipped when the configuration carries no profile.
			// Later members still dereference Profile, so a null profile only gets through
			// construction.
			if (Profile != null)
			{
				// The place is filled in only when CalPlace is null, so an empty string the user
				// saved earlier is kept. The default laboratory of the logged-in user provides the
				// value, and nothing changes when no laboratory is returned.
				if (Profile.CalPlace == null)
				{
					var lab = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
					if (lab != null)
						Profile.CalPlace = lab.CalPlace;
				}
				// This step runs only when a profile exists, and it receives the same Profile
				// instance that the view binds to. It comes after the calibration place has been
				// filled in.
				GlobalDAO.ConvertEnvitonmentTemperatureUnit(Profile);
			}
			// Both display switches are copied from the global settings once, at construction. A
			// global change made later does not reach an instance that already exists, but setting
			// the properties afterwards raises change notification.
			IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
			IsShowAtmosphere = GlobalParam.Instance.ProfileParameterDisplay.IsShowAtmosphere;
		}

		/// <summary>
		/// 特检校准配置，海拔高度对被检表的影响系数。
		/// </summary>
		public virtual void NewAltitudeDifferenceCorrection()
		{
			// The dialog works on copied values, so cancelling leaves Profile untouched. On
			// confirm the values are written into the existing Profile instance, which the view,
			// the point view model and the test configuration share.
			var viewProfile = Profile as PressureCalibrationProfile;
			// The dialog view model is built from the profile's current values, passed by
			// position, so the argument order has to match its constructor. The cast requires
			// Profile to be a PressureCalibrationProfile; for any other type viewProfile is null
			// and reading its members throws.
			var vm = new Business.ViewModels.AltitudeDifferenceCorrectionViewModel(
				viewProfile.IsEnableAltitudeCorrection,
				viewProfile.DeltaH,
				viewProfile.GravityAcceleration,
				viewProfile.MediumDensity,
				viewProfile.RelativeMolecularMass,
				viewProfile.IsGasMediume,
				true);
			// 如果按下“确定”，则保存勾选项到配置文件。
			var r = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
			// ShowDialog returns a nullable bool, and only an explicit true counts as
			// confirmation. Null (no result) and false (cancel) both leave the profile as it was.
			// _uiVisualizer is filled by the [Import] attribute, so this can only work once
			// composition has supplied it.
			if (r.HasValue && r.Value)
			{
				// The six edited values are copied back one by one onto the existing profile
				// object. Any binding to these profile properties sees the new values, because the
				// object itself changes, not a copy.
				viewProfile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
				viewProfile.DeltaH = vm.DeltaH;
				viewProfile.GravityAcceleration = vm.GravityAcceleration;
				viewProfile.RelativeMolecularMass = vm.RelativeMolecularMass;
				viewProfile.IsGasMediume = vm.IsGasMediume;
				viewProfile.MediumDensity = vm.MediumDensity;
				// viewProfile is the same object Profile already holds, so this assignment changes
				// no reference; the values have already been written into the instance itself.
				Profile = viewProfile;
			}
		}

		/// <summary>
		/// 环境设备超限报警设定。
		/// </summary>
		public virtual void EnvironmentDeviceAlarmSetting()
		{
			// Same pattern as the altitude dialog. The alarm limits change only on confirm.
			var viewProfile = Profile as PressureCalibrationProfile;
			// The same copy-then-apply pattern as the altitude dialog: the three lower/upper pairs
			// and the enable flag are handed to the dialog, which edits its own copies. Profile
			// must again be a PressureCalibrationProfile for the casts and reads to work.
			var vm = new Business.ViewModels.EnvironmentDeviceAlarmSettingViewModel(
				viewProfile.IsEnableEnvironmentInfoOverRangeAlarm,
				viewProfile.AtmosphereAlarmLower,
				viewProfile.AtmosphereAlarmUpper,
				viewProfile.HumidityAlarmLower,
				viewProfile.HumidityAlarmUpper,
				viewProfile.TemperatureAlarmLower,
				viewProfile.TemperatureAlarmUpper);
			// Until the user confirms, the edited values live only in vm. Closing the dialog any
			// other way discards them.
			var r = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView", vm);
			if (r.HasValue && r.Value)
			{
				// Each lower and upper bound is copied separately. These seven values are later
				// written by WriteIntoIniFile to the EnvironmentOverRangeAlarm section for most
				// device types.
				viewProfile.IsEnableEnvironmentInfoOverRangeAlarm = vm.IsEnableEnvironmentInfoOverRangeAlarm;
				viewProfile.AtmosphereAlarmLower = vm.AtmosphereAlarmLower;
				viewProfile.AtmosphereAlarmUpper = vm.AtmosphereAlarmUpper;
				viewProfile.HumidityAlarmLower = vm.HumidityAlarmLower;
				viewProfile.HumidityAlarmUpper = vm.HumidityAlarmUpper;
				viewProfile.TemperatureAlarmLower = vm.TemperatureAlarmLower;
				viewProfile.TemperatureAlarmUpper = vm.TemperatureAlarmUpper;
				// The same instance is assigned again; every value was already written into
				// viewProfile.
				Profile = viewProfile;
			}
		}

		#endregion

		#region [ Properties ]

		/// <summary>
		/// 对话框显示服务。
		/// </summary>
		[Import]
		internal IUIVisualizer _uiVisualizer = null;

		/// <summary>
		/// 测试程序配置项。
		/// </summary>
		public TestProgramConfiguration TestConfiguration { get; set; }

		/// <summary>
		/// 校准规程配置项。
		/// </summary>
		public CalibrationProfileBase Profile
		{
			// Profile is the main shared state of this class: the dialogs, the point methods and
			// the INI writer all read or change it through casts to concrete profile types.
			get { return _Profile; }
			// SetPropertyValue stores the new reference and raises change notification. Replacing
			// Profile does not rebuild PointProfileVM, which keeps the profile it was created
			// with.
			set { this.SetPropertyValue(ref _Profile, value); }
		}

		/// <summary>
		/// 典型校准地点列表。
		/// </summary>
		public ObservableCollection<string> CalPlaceList
		{
			// The whole collection is replaced in the constructor and in ManageDictionary, so
			// bindings pick up new calibration places through the property change notification,
			// not through item events on the old collection.
			get { return _CalPlaceList; }
			set { this.SetPropertyValue(ref _CalPlaceList, value, () => this.CalPlaceList); }
		}

		/// <summary>
		/// 点分法列表。
		/// </summary>
		public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
		{
			// The constructor fills this from CalibrationPointDivisionMethod.GetDataNew.
			// OnSetPointChanged compares Profile.DivisionMethod with the Symmetric entry to decide
			// whether to mirror points.
			get { return _PointDivisionMethodList; }
			set { this.SetPropertyValue(ref _PointDivisionMethodList, value); }
		}

		/// <summary>
		/// 校准方式列表。
		/// </summary>
		public ObservableCollection<PressureCalibrationMethod> CalibrationMethodList
		{
			// This collection is not filled in this class. It is a bindable property for the
			// calibration method choices of derived views, and its value stays null until
			// something sets it.
			get { return _CalibrationMethodList; }
			set { this.SetPropertyValue(ref _CalibrationMethodList, value); }
		}

		/// <summary>
		/// 校准规范名称。
		/// </summary>
		public string CalibrationNormName
		{
			// The constructor sets this once from TestConfiguration.Configuration.Name. Changing
			// the configuration later does not update it.
			get { return _CalibrationNormName; }
			set { this.SetPropertyValue(ref _CalibrationNormName, value); }
		}

		/// <summary>
		/// 指示是否同时存在正压和负压。
		/// </summary>
		public bool IsNegRangeAndPosRangeExist
		{
			// Set to true only when the profile's range type is Compound, both in
			// OnSetPointNumberChanged and in GetProfilePoints. Positive and all other range types
			// set it to false.
			get { return _IsNegRangeAndPosRangeExist; }
			set { this.SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value); }
		}

		/// <summary>
		/// 指示点分法是否可见。
		/// </summary>
		public bool IsSetPointModeVisible
		{
			// The backing field starts at true, so the point-division controls are visible unless
			// a subclass or the view sets this to false.
			get { return _IsSetPointModeVisible; }
			set { this.SetPropertyValue(ref _IsSetPointModeVisible, value); }
		}

		/// <summary>
		/// 指示当前操作是校准（true）还是检定（false)。
		/// </summary>
		public bool IsCalibrationMode
		{
			// True means calibration and false means verification. The backing field defaults to
			// false, and nothing in this class writes it.
			get { return _IsCalibrationMode; }
			set { this.SetPropertyValue(ref _IsCalibrationMode, value); }
		}

		/// <summary>
		/// 循环次数最小值。
		/// </summary>
		public int CycleMinimum
		{
			// Lower bound for the cycle count, starting at 1 from its field initializer. This
			// class does not enforce it.
			get { return _CycleMinimum; }
			set { this.SetPropertyValue(ref _CycleMinimum, value); }
		}

		/// <summary>
		/// 循环次数最大值。
		/// </summary>
		public int CycleMaximum
		{
			// Upper bound for the cycle count, starting at 30. Together with CycleMinimum it gives
			// the allowed range for cycle inputs, for example 1 to 30.
			get { return _CycleMaximum; }
			set { this.SetPropertyValue(ref _CycleMaximum, value); }
		}

		/// <summary>
		/// 选中的检定日期。
		/// </summary>
		public DateTime? CalDateStartSelect
		{
			// Stays null unless the global option that allows only today or later dates is on, in
			// which case the constructor sets it to DateTime.Now.
			get { return _CalDateStartSelect; }
			set { this.SetPropertyValue(ref _CalDateStartSelect, value); }
		}

		/// <summary>
		/// 业务类型控件的可见性。
		/// </summary>
		public Visibility BizTypeVisibility
		{
			// Collapsed by default. The constructor makes it Visible only for JJG profiles whose
			// business type list has more than one entry.
			get { return _BizTypeVisibility; }
			set { this.SetPropertyValue(ref _BizTypeVisibility, value); }
		}

		/// <summary>
		/// 选中的业务类型。
		/// </summary>
		public BusinessType BusinessType
		{
			// The current business type. WriteIntoIniFile writes its TypeID under the BusinessType
			// section for every device type, so BusinessType must be non-null before that call.
			get { return _BusinessType; }
			set { this.SetPropertyValue(ref _BusinessType, value); }
		}

		/// <summary>
		/// 根据不同检定项目取到不同BusinessType类型
		/// </summary>
		public ObservableCollection<DomainModel.TestConfiguration.BusinessType> BusinessTypeList
		{
			// Filled in the constructor from BusinessType.GetAllTypes. The default business type
			// is checked against this list and falls back to its first entry.
			get { return _BusinessTypeList; }
			set { this.SetPropertyValue(ref _BusinessTypeList, value); }
		}

		/// <summary>
		/// 工作介质列表。
		/// </summary>
		public ObservableCollection<string> WorkMediumList
		{
			// Built by WorkMediumHelper.GetAllGaugeData in the constructor. Its first entry
			// becomes the default medium when the configuration has none.
			get { return _WorkMediumList; }
			set { this.SetPropertyValue(ref _WorkMediumList, value); }
		}

		/// <summary>
		/// 选中的工作介质。
		/// </summary>
		public string WorkMedium
		{
			// Starts as the configuration's WorkMedium or the first list entry. Nothing in this
			// class writes it back into the configuration.
			get { return _WorkMedium; }
			set { this.SetPropertyValue(ref _WorkMedium, value); }
		}

		/// <summary>
		/// 默认压力点历史配置。
		/// </summary>
		public ObservableCollection<CalibrationPointProfiles> HistoryCalPointProfiles
		{
			// These are raw database rows whose PointData holds a serialized point profile.
			// GetCalibrationPointProfile fills this list, and InitPointProfileVM deserializes each
			// row into PointProfileVM's list.
			get { return _HistoryCalPointProfiles; }
			set { this.SetPropertyValue(ref _HistoryCalPointProfiles, value); }
		}

		/// <summary>
		/// 压力点配置视图模型。
		/// </summary>
		public CalibrationPointProfileBaseViewModel PointProfileVM
		{
			// Created only by InitPointProfileVM. DelHistoryPointProfile, UpdateProfilePoints,
			// SavePointProfile and CanSave all use it without a null check, so InitPointProfile
			// must have run before them.
			get { return _PointProfileVM; }
			set { this.SetPropertyValue(ref _PointProfileVM, value); }
		}

		/// <summary>
		/// 指示是否可以操作历史压力点。
		/// </summary>
		public virtual bool CanOperateHistory
		{
			// False while PointProfileVM is null; after that it forwards the point view model's
			// own flag. Derived classes may override it.
			get { return PointProfileVM != null && PointProfileVM.CanOperateHistory; }
		}

		/// <summary>
		/// 返回是否展示校准地点选择控件
		/// </summary>
		public bool IsShowCalPlace
		{
			// Copied from the global profile display settings in the constructor, with a field
			// default of true.
			get { return _IsShowCalPlace; }
			set { this.SetPropertyValue(ref _IsShowCalPlace, value); }
		}

		/// <summary>
		/// 环境参数显示开关
		/// </summary>
		public bool IsShowAtmosphere
		{
			// Also copied from the global display settings at construction, with a default of
			// true.
			get { return _IsShowAtmosphere; }
			set { this.SetPropertyValue(ref _IsShowAtmosphere, value); }
		}

		/// <summary>
		/// 字典分类集合
		/// </summary>
		public List<DictionaryCategory> DictionaryCategories
		{
			// Filled from DictionaryCategory.GetDictionaryCategories by the field initializer, so
			// the list exists before the constructor body runs.
			get { return _DictionaryCategories; }
			set { this.SetPropertyValue(ref _DictionaryCategories, value); }
		}
		/// <summary>
		/// 是否显示特检校准配置的勾选项
		/// </summary>
		public bool IsShowAltitudeDifferenceCorrection
		{
			// Computed from the product's company setting on every read, and it raises no change
			// notification. Bindings therefore see the value that is current when the view first
			// reads it.
			get => Wpf.ModuleBase.ACalProductInfo.Company == CompanyName.GARRIVEL;
		}
		#endregion

		#region Properties Private

		/// <summary>
		/// 指示点分法是否可见。
		/// </summary>
		private bool _IsSetPointModeVisible = true;
		/// <summary>
		/// 循环次数最小值。
		/// </summary>
		private int _CycleMinimum = 1;

		/// <summary>
		/// 循环次数最大值。
		/// </summary>
		private int _CycleMaximum = 30;

		/// <summary>
		///  业务类型控件的可见性
		/// </summary>
		private Visibility _BizTypeVisibility = Visibility.Collapsed;

		/// <summary>
		/// 返回是否展示校准地点选择控件
		/// </summary>
		private bool _IsShowCalPlace = true;

		/// <summary>
		/// 环境参数显示开关
		/// </summary>
		private bool _IsShowAtmosphere = true;

		/// <summary>
		/// 字典分类集合
		/// </summary>
		private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

		#endregion

		#region [ ICommand ]

		/// <summary>
		/// Runs OnSetPointNumberChanged, which regenerates Profile.Points from the profile's point
		/// counts and range type.
		/// </summary>
		public IDelegateCommand SetPointNumberChangedCommand { get; private set; }

		/// <summary>
		/// Runs OnSetPointChanged with the selection event arguments, so that symmetric division
		/// can mirror the point the user left.
		/// </summary>
		public IDelegateCommand SelectionChangedCommand { get; private set; }

		/// <summary>
		/// Runs OnSetPointModeChanged, which always regenerates the points and drops any manual
		/// edits.
		/// </summary>
		public IDelegateCommand SetPointModeSelectionChangedCommand { get; private set; }

		/// <summary>
		/// 参考表稳定判据设置命令。
		/// </summary>
		public IDelegateCommand ReferenceStableConfigCommand { get; private set; }

		/// <summary>
		/// 删除压力点命令
		/// </summary>
		public IDelegateCommand DelHistoryPointProfileCommand { get; private set; }
		/// <summary>
		/// 海拔高度对被检表的影响系数命令。
		/// </summary>
		public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

		/// <summary>
		/// 切换了业务类型的命令
		/// </summary>
		public IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }
		/// <summary>
		/// 字典管理命令
		/// </summary>
		public IDelegateCommand ManageDictionaryCommand { get; private set; }
		/// <summary>
		/// 获取或设置环境设备超限报警设定命令
		/// </summary>
		public IDelegateCommand EnvironmentDeviceAlarmSettingCommand { get; private set; }

		#endregion

		#region [ Methods ]
		/// <summary>
		/// 删除临时压力点。
		/// </summary>
		public virtual void DelHistoryPointProfile()
		{
			// Builds a preview of the selected point set for the confirmation message. Each value
			// is followed by a space, so set points "0", "5" and "10" give ">>>0 5 10 ".
			// SelectedPointProfile must be non-null, or reading its Points throws.
			string str = ">>>";
			foreach (var p in PointProfileVM.SelectedPointProfile.Points)
			{
				str += p.BindingSetPoint + " ";
			}
			// No is the default button, so pressing Enter or dismissing the box does not delete
			// anything. Any answer other than Yes leaves the database and the list unchanged.
			var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA") + System.Environment.NewLine + str, MessageBoxResult.No);
			if (result == MessageBoxResult.Yes)
			{
				// The row is deleted from the database first, by the ID that InitPointProfileVM
				// copied from the history row. If that call throws, the in-memory list is not
				// changed.
				DataAccess.DataClass.CalibrationPointProfileDAO.Delete(PointProfileVM.SelectedPointProfile.ID);
				// Removing the selected entry from the shared list updates the history view. A
				// PointProfile that was cloned from this entry keeps its own points.
				PointProfileVM.CalibrationPointProfiles.Remove(PointProfileVM.SelectedPointProfile);
			}
		}


		/// <summary>
		/// Loads the history rows that match the profile's pressure range and the configuration's
		/// device type ID; the three other filters are passed as null. Nothing happens for
		/// non-pressure profiles or a missing configuration, and HistoryCalPointProfiles then keeps
		/// its earlier value.
		/// </summary>
		public void GetCalibrationPointProfile()
		{
			var info = Profile as PressureCalibrationProfile;
			if (info != null && TestConfiguration != null && TestConfiguration.Configuration != null)
			{
				HistoryCalPointProfiles = DataAccess.DataClass.CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(
				info.Range, null, null, null, TestConfiguration.Configuration.UUTTypeID);
			}
		}

		/// <summary>
		/// 获取最近的压力点配置，没有返回null
		/// </summary>
		/// <returns></returns>
		public CalibrationProfileBase GetRecentHistoryCalPointProfile()
		{
			// Returns null when there is no point view model or no history entry at all, so
			// callers must handle a null result.
			if (PointProfileVM == null || PointProfileVM.CalibrationPointProfiles == null || PointProfileVM.CalibrationPointProfiles.Count == 0)
				return null;
			// The newest entry, index 0, becomes both the edited PointProfile and the selection,
			// as one shared reference. InitPointProfileVM instead clones the entry in its
			// automatic branch, so here edits to PointProfile also change the history entry.
			PointProfileVM.PointProfile = PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
			// Copies the chosen points and their counts into Profile, so the returned profile
			// already carries the history points.
			UpdateProfilePoints();
			// Returns Profile itself, not a copy; the caller gets the shared object this view
			// model keeps editing.
			return Profile;
		}

		/// <summary>
		/// Builds the point view model from the history rows and picks which entry is shown.
		/// GetCalibrationPointProfile must have filled HistoryCalPointProfiles before this call,
		/// which InitPointProfile ensures.
		/// </summary>
		public virtual void InitPointProfileVM()
		{
			// A new point view model is created on every call, so entries and the selection from
			// an earlier call are lost.
			PointProfileVM = new CalibrationPointProfileBaseViewModel(Profile);
			// With no history rows the method stops here. PointProfileVM then keeps only what its
			// constructor set up: no history entries and no selection change.
			if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
			{
				foreach (var t in HistoryCalPointProfiles)
				{
					try
					{
						// Each row's PointData is deserialized. A row that throws, or that does
						// not produce a CalibrationPointProfileBase, is skipped silently, so one
						// corrupt row does not stop the others from loading.
						var historyPointProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), t.PointData) as CalibrationPointProfileBase;
						if (historyPointProfile != null)
						{
							// The database ID is copied onto the deserialized object, so
							// DelHistoryPointProfile can later delete the matching row.
							historyPointProfile.ID = t.ID;
							PointProfileVM.CalibrationPointProfiles.Add(historyPointProfile);
						}
					}
					catch
					{
					}
				}
			}
			else
			{
				// This early return means the selection logic below runs only when at least one
				// history row existed, even if all of them failed to deserialize.
				return;
			}
			// 默认情况下，设置点自动生产。
			if (PointProfileVM.IsSetAutoDividPoints)
			{
				// In the automatic mode, index 0 is usually the most recent entry. A clone becomes
				// the edited profile, so later edits do not change the stored history entry, while
				// the selection points to the original entry.
				if (PointProfileVM.CalibrationPointProfiles.Count > 0)
				{
					// If the cloned object is not a CalibrationPointProfileBase, the 'as' cast
					// gives null, and PointProfile becomes null.
					PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
					PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
				}
				else
				{
					// This branch is reached when every row failed to deserialize. The view
					// model's own PointProfile is then added as the only entry and selected, so
					// the list is never left empty.
					PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
					PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
				}
			}
			else
			{
				// In manual mode, the code looks for a history entry whose set points equal the
				// current PointProfile's points, position by position. The first match is
				// selected; if there is none, the current profile is added as a new entry.
				var isExistHistoryPoint = false;
				int index = 0;
				if (PointProfileVM.CalibrationPointProfiles.Count > 0)
				{
					foreach (var p in PointProfileVM.CalibrationPointProfiles)
					{
						// index is reset for every candidate, and after the loop it doubles as the
						// matched entry's position.
						index = 0;
						// Points are compared only when both sets have the same count. When the
						// counts differ, index stays 0, so the check below passes only for an
						// entry that has no points.
						if (p.Points.Count == PointProfileVM.PointProfile.Points.Count)
						{
							for (; index < p.Points.Count; index++)
							{
								// SetPoint values are compared with exact double equality, so 10
								// and 10.0000001 count as different and the entry does not match.
								if (p.Points[index].SetPoint != PointProfileVM.PointProfile.Points[index].SetPoint)
									break;
							}
						}
						// The loop reaching the end means every point matched. For example, with
						// current points [0, 5, 10] and history [[0, 5], [0, 5, 10]], the first
						// entry fails on count and the second matches at list position 1.
						if (index == p.Points.Count)
						{
							isExistHistoryPoint = true;
							// index is overwritten with the entry's position in the list, and that
							// position is used for the selection.
							index = PointProfileVM.CalibrationPointProfiles.IndexOf(p);
						}
						if (isExistHistoryPoint)
							break;
					}
				}
				// When nothing matches, the current PointProfile is added to the history list and
				// selected, so the same reference is both the edited profile and the selected
				// entry.
				if (!isExistHistoryPoint)
				{
					PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
					PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
				}
				else
				{
					// The matched history entry is selected, while PointProfile stays the view
					// model's own object with the same set points.
					PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[index];
				}
			}
		}

		public virtual void UpdateProfilePoints()
		{
			// The point view model refreshes its points first, so the values copied into Profile
			// below include the user's latest edits.
			PointProfileVM.UpdatePoints();
			// Profile now takes the points and the positive count from the point view model.
			// PointProfileVM and PointProfile must both be non-null.
			Profile.Points = PointProfileVM.PointProfile.Points;
			Profile.SetPointNumber = PointProfileVM.PointProfile.SetPointNumber;
			// Only pressure profiles have a negative point count, so the negative count is copied
			// only when the type check passes.
			if (Profile is PressureCalibrationProfile)
			{
				(Profile as PressureCalibrationProfile).NegativeSetPointNumber = PointProfileVM.PointProfile.NegativeSetPointNumber;
			}
		}

		/// <summary>
		/// 保存压力点配置。
		/// </summary>
		public virtual void SavePointProfile()
		{
			// This works in the opposite direction to UpdateProfilePoints: Profile's points are
			// pushed into the point view model's profile, so the record that is saved holds what
			// the main profile shows.
			PointProfileVM.PointProfile.Points = Profile.Points;
			// The save needs the profile, its pressure range, the point profile and the
			// configuration. Profile must be a PressureCalibrationProfile, or reading Range from
			// the null cast throws.
			DataAccess.DataClass.CalibrationPointProfileDAO.NewSave(
				Profile,
				(Profile as PressureCalibrationProfile).Range,
				PointProfileVM.PointProfile, TestConfiguration.Configuration);
		}

		public virtual void InitPointProfile()
		{
			// Points are set up only for pressure profiles. For any other profile PointProfileVM
			// stays null, and the point methods that need it must not be called.
			if (Profile is PressureCalibrationProfile)
			{
				// History is loaded first because InitPointProfileVM reads HistoryCalPointProfiles
				// to fill the point view model.
				GetCalibrationPointProfile();
				// 初始化压力配置数据。
				InitPointProfileVM();
			}
		}

		/// <summary>
		/// Returns false while a side panel is open, after applying that panel's pending choice, so
		/// the first save click only commits the panel and a later click can save. The
		/// range-division panel is checked before the history panel.
		/// </summary>
		public virtual bool CanSave()
		{
			// 检查当前模块是否是分割区间。
			if (PointProfileVM.OpenDividRangePanel)
			{
				// The automatically divided ranges from the open panel are stored first, and the
				// save is held back.
				PointProfileVM.SaveAutoDividRangeTools();
				return false;
			}
			// 检查当前模块是否是历史压力点。
			else if (PointProfileVM.OpenHistoryPanel)
			{
				// The highlighted history point set is applied first, and the save is again held
				// back.
				PointProfileVM.SelectHistoryPointProfile();
				return false;
			}
			// True means no panel is open, and the host can go on to validation and saving.
			return true;
		}
		#endregion

		#region [ Controls ]

		/// <summary>
		/// 获取或设置当前校准的规程配置项。
		/// </summary>
		private CalibrationProfileBase _Profile;

		/// <summary>
		/// 校准地点列表。
		/// </summary>
		private ObservableCollection<string> _CalPlaceList;

		/// <summary>
		/// 设置值采集方式。
		/// </summary>
		private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

		/// <summary>
		/// 校准方式集合
		/// </summary>
		private ObservableCollection<PressureCalibrationMethod> _CalibrationMethodList;

		/// <summary>
		/// 校准规范名称。
		/// </summary>
		private string _CalibrationNormName;

		/// <summary>
		/// 指示是否同时存在正压和负压。
		/// </summary>
		private bool _IsNegRangeAndPosRangeExist;

		/// <summary>
		/// 指示当前操作是校准（true）还是检定（false)。
		/// </summary>
		private bool _IsCalibrationMode;

		/// <summary>
		/// 检定日期选择器默认值。
		/// </summary>
		private DateTime? _CalDateStartSelect = null;

		/// <summary>
		/// 切换校准检定后只允许用户选择一种业务类型。
		/// </summary>
		private BusinessType _BusinessType;

		/// <summary>
		///  切换校准检定时选中对应的实验类型来作为检定调用配置项业务类型含义
		/// </summary>
		private ObservableCollection<DomainModel.TestConfiguration.BusinessType> _BusinessTypeList;

		/// <summary>
		/// 工作介质列表。
		/// </summary>
		private ObservableCollection<string> _WorkMediumList;

		/// <summary>
		/// 选中的工作介质。
		/// </summary>
		private string _WorkMedium;

		/// <summary>
		/// 压力点配置历史列表。
		/// </summary>
		private ObservableCollection<CalibrationPointProfiles> _HistoryCalPointProfiles;

		/// <summary>
		/// 压力点配置视图模型。
		/// </summary>
		private CalibrationPointProfileBaseViewModel _PointProfileVM;

		#endregion

		#region [ 执行压力点设置 ]

		/// <summary>
		/// 设置压力点个数改变时触发此方法。
		/// </summary>
		internal virtual void OnSetPointNumberChanged()
		{
			// Regenerates the profile's points after a change in point count. A null Profile is
			// ignored. Pressure profiles must have a non-null Range, because its RangeType decides
			// the compound flag before the points are rebuilt.
			if (Profile != null)
			{
				if (Profile is PressureCalibrationProfile)
				{
					var profile = Profile as PressureCalibrationProfile;
					int positiveOrAbsolutePointCount = 0;
					int negativePointCount = 0;
					// A compound range has both positive and negative points, so SetPointNumber
					// counts the positive points and NegativeSetPointNumber the negative ones.
					if (profile.Range.RangeType == PressureRangeType.Compound)
					{
						// Only this branch sets the compound flag to true; the view uses it to
						// show both point-count inputs.
						IsNegRangeAndPosRangeExist = true;
						positiveOrAbsolutePointCount = profile.SetPointNumber;
						negativePointCount = profile.NegativeSetPointNumber;
					}
					else if (profile.Range.RangeType == PressureRangeType.Positive)
					{
						// A purely positive range has no negative points.
						IsNegRangeAndPosRangeExist = false;
						positiveOrAbsolutePointCount = profile.SetPointNumber;
						negativePointCount = 0;
					}
					else
					{
						// Any range type other than Compound or Positive is handled as one-sided,
						// with SetPointNumber counting the points on the negative side.
						IsNegRangeAndPosRangeExist = false;
						positiveOrAbsolutePointCount = 0;
						negativePointCount = profile.SetPointNumber;
					}
					// 进行压力点的自动分配。
					profile.Points = profile.AutoDivideSetPoints(TestConfiguration.Configuration);
				}
				else
					Profile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
			}
		}

		/// <summary>
		/// 初始化界面数据应该的时候，调用此方法。
		/// 主要用于压力范围变化，重新生成校准点。
		/// </summary>
		internal virtual void InitializeCurrentViewModelData()
		{
			// Delegates to OnSetPointNumberChanged, so the points are rebuilt in the same way as
			// when the count changes, for example after the pressure range has changed.
			OnSetPointNumberChanged();
		}

		/// <summary>
		/// 设置压力点对应关系（对称区分点，当用户改变某个压力点的时候，相应改变其关联压力点。
		/// </summary>
		internal virtual void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// 设置压力点对应关系（对称区分点，当用户改变某个压力点的时候，相应改变其关联压力点。。
			if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
			{
				try
				{
					// An event without removed items, such as the first selection, has no previous
					// point to mirror.
					if (e.RemovedItems.Count < 1)
						return;
					// The item being left still holds the value the user just edited, and that
					// value is copied to its partner point.
					var p = (CalibrationPointInfo)e.RemovedItems[0];
					// Symmetric points are paired around index SetPointNumber. With SetPointNumber
					// 5, point 3 pairs with index 7 and point 0 with index 10. A computed index
					// outside TestProgramPoints throws, and the empty catch swallows it, as it
					// does a failed cast.
					var matchIndex = 2 * Profile.SetPointNumber - p.SequenceNumber;
					// Only the partner's SetPoint is changed; the edited point itself is not
					// touched again.
					Profile.TestProgramPoints[matchIndex].SetPoint = p.SetPoint;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// 修改设置压力点方式，重新生成压力点。
		/// </summary>
		private void OnSetPointModeChanged()
		{
			// Changing the division mode always rebuilds every point, so manual edits to
			// individual points are lost. TestConfiguration.Configuration must be set.
			Profile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
		}

		/// <summary>
		/// 点击切换校准检定
		/// </summary>
		/// <param name="param"></param>
		private void OnBusinessTypeChecked(object param)
		{
			// Only a BusinessType parameter changes the selection; any other parameter, including
			// null, is ignored.
			if (param is BusinessType type)
			{
				//当切换校准检定变更业务类型
				BusinessType = type;
			}
		}

		/// <summary>
		/// 弹出字典管理窗口
		/// </summary>
		/// <param name="category">字典大类</param>
		private void ManageDictionary(DictionaryCategory category)
		{
			// The dialog edits the chosen dictionary category. Its result is not checked, so the
			// list below is reloaded however the dialog was closed.
			var svm = new SystemDictionaryManagementViewModel(category);
			// MyViewWindow is passed as the owner window, so the dialog opens over this view.
			var r = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", svm, MyViewWindow);
			// The values are read back from the dialog's SystemDics, so the screen shows what the
			// dictionary now holds, including additions and deletions.
			ObservableCollection<string> data = new ObservableCollection<string>(svm.SystemDics.Select(t => t.Value).ToList());
			// Only the calibration place category has a list in this class. Other categories are
			// edited in the dialog but do not change anything here.
			if (category == DictionaryCategory.CalPlace)
			{
				CalPlaceList = data;
			}
		}

		public virtual void ReferenceStableConfig()
		{
			// The stability dialog receives the profile cast to PressureCalibrationProfile; for
			// other profile types the cast gives null.
			JudgeStableInforViewModel Model = new JudgeStableInforViewModel(Profile as PressureCalibrationProfile);
			var r = _uiVisualizer.ShowDialog("Cal2UIPressureProfileRefStableView", Model);
			// Only an explicit confirm copies the four values back; cancel or no result keeps the
			// profile unchanged.
			if (r.HasValue && r.Value)
			{
				(Profile as PressureCalibrationProfile).LimitCountCapacity = Model.LimitCountCapacity;
				(Profile as PressureCalibrationProfile).LimitTimeCapacity = Model.LimitTimeCapacity;
				(Profile as PressureCalibrationProfile).Stability = Model.Stability;
				(Profile as PressureCalibrationProfile).PressureControlAccuracy = Model.PressureControlAccuracy;
			}
		}

		protected bool IsIntelligentReaderExist()
		{
			// Finds the first device in the test solution that implements IInstrumentRecognizer.
			// With no such device, the method returns false.
			var cd = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer));
			// The && chain stops early: the communication instance is created only when a device
			// was found, and its type is checked only when creation succeeded. Calling this method
			// therefore creates that instance as a side effect.
			return cd != null && cd.CreateCommInstance() && cd.CommInstance is IIntelligentReader;
		}

		/// <summary>
		/// 将数据库中存储的数据转换为压力点
		/// </summary>
		/// <param name="profile">数据库中存储的对象</param>
		/// <param name="type">标准类型:JJG/JJF</param>
		/// <returns>压力点集合</returns>
		internal ObservableCollection<CalibrationPointInfo> ParsePoints(CalibrationPointProfiles profile, IndustryStandardType type)
		{
			// The empty collection is replaced at once by the deserialized one. If the stored data
			// is not an ObservableCollection<CalibrationPointInfo>, the 'as' cast gives null,
			// which is passed on to the sequencing and rounding calls.
			ObservableCollection<CalibrationPointInfo> pointInfo = new ObservableCollection<CalibrationPointInfo>();
			pointInfo = SerializerFactory.BinaryDeserialize(null, profile.PointData) as ObservableCollection<CalibrationPointInfo>;
			// The sequencing service returns the collection that the rest of the method rounds and
			// returns.
			pointInfo = SequencingService.SetCollectionSequence(pointInfo);

			// 四舍五入压力值，以兼容旧存储有十位以上小数位的校准点（缺陷67057）。
			// 因为之前的对象，保存了多达21位小数。
			// 理论上存储对象的时候，应该按照压力点保存即可。
			Profile.RoundSetPoint(pointInfo);

			// The returned points have been deserialized, sequenced and rounded by the profile's
			// RoundSetPoint, but they are not assigned to Profile.
			return pointInfo;
		}

		/// <summary>
		/// 获取压力校准配置项的量程。
		/// </summary>
		/// <returns></returns>
		public virtual PressureRange GetProfileRange()
		{
			// Each device type maps to the profile subclass that holds its Range. Types not
			// listed, such as the blood pressure simulator, fall through to null. A profile that
			// does not match the expected subclass makes the 'as' cast null and the Range read
			// throw.
			switch (TestConfiguration.UUTType.UUTTypeID)
			{
				// Dial and precise dial gauges share the general pressure profile type.
				case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
				case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
					return (Profile as PressureCalibrationProfile).Range;

				// The electric contact gauge reads Range from its own profile type.
				case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
					return (Profile as ElectricContactPressureGaugeCalibrationProfile).Range;

				case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
					return (Profile as PressureCalibrationProfile).Range;

				case UUTTypeConstant.P_SWITCHES:
					return (Profile as PressureSwitchCalibrationProfile).Range;

				case UUTTypeConstant.P_TRANSMITTER:
					return (Profile as PressureCalibrationProfile).Range;

				case UUTTypeConstant.P_SENSOR:
					return (Profile as PressureCalibrationProfile).Range;

				// The sphygmomanometer, the regulator, the locomotive gauge, the switch and the
				// scanner each read Range through their own profile type.
				case UUTTypeConstant.P_SPHYGMOMANOMETER:
					return (Profile as SphygmomanometerCalibrationProfile).Range;

				case UUTTypeConstant.P_PRESSURE_REGULATOR:
					return (Profile as PressureRegulatorCalibrationProfile).Range;

				case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:
					return (Profile as LocomotivePressureGaugeCalibrationProfile).Range;

				case UUTTypeConstant.P_DIGITAL_BAROMETER:
					return (Profile as PressureCalibrationProfile).Range;

				case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR:
					return (Profile as PressureCalibrationProfile).Range;

				case UUTTypeConstant.P_PRESSURE_SCANNER:
					return (Profile as PressureScannerCalibrationProfile).Range;
			}
			// Callers must handle null, which is returned for every device type not listed above.
			return null;
		}

		/// <summary>
		/// 获取负压压力点个数。
		/// </summary>
		protected virtual void GetNegativePointCount()
		{
			// Derives the negative point count as Points.Count − SetPointNumber + 1. For example,
			// 9 points with 5 positive give 5 negative points. Sphygmomanometers, locomotive
			// gauges and types not listed keep their current value.
			switch (TestConfiguration.UUTType.UUTTypeID)
			{
				case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
				case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					// Each case uses the same formula and differs only in the profile type it
					// casts to; the formula requires Profile.Points to be non-null.
					break;

				case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
					(Profile as ElectricContactPressureGaugeCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				// Switches use their own profile type for the same count.
				case UUTTypeConstant.P_SWITCHES:
					(Profile as PressureSwitchCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				case UUTTypeConstant.P_TRANSMITTER:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				case UUTTypeConstant.P_SENSOR:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				case UUTTypeConstant.P_PRESSURE_REGULATOR:
					(Profile as PressureRegulatorCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				case UUTTypeConstant.P_DIGITAL_BAROMETER:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;

				// The scanner case casts to the general pressure profile type, unlike
				// GetProfileRange, which casts to the scanner profile.
				case UUTTypeConstant.P_PRESSURE_SCANNER:
					(Profile as PressureCalibrationProfile).NegativeSetPointNumber = Profile.Points.Count - Profile.SetPointNumber + 1;
					break;
			}
		}

		/// <summary>
		/// 按照区分量程情况分配压力点。
		/// </summary>
		/// <param name="profile"></param>
		internal void GetProfilePoints(PressureCalibrationProfile profile)
		{
			// Does the same work as the pressure branch of OnSetPointNumberChanged, but for the
			// profile passed in: it sets the shared compound flag on this view model and
			// regenerates that profile's points with the current configuration.
			int positiveOrAbsolutePointCount = 0;
			int negativePointCount = 0;
			// The passed profile's Range must be non-null. Compound ranges set the flag to true;
			// every other range type sets it to false.
			if (profile.Range.RangeType == PressureRangeType.Compound)
			{
				IsNegRangeAndPosRangeExist = true;
				positiveOrAbsolutePointCount = profile.SetPointNumber;
				negativePointCount = profile.NegativeSetPointNumber;
			}
			else if (profile.Range.RangeType == PressureRangeType.Positive)
			{
				IsNegRangeAndPosRangeExist = false;
				positiveOrAbsolutePointCount = profile.SetPointNumber;
				negativePointCount = 0;
			}
			else
			{
				IsNegRangeAndPosRangeExist = false;
				positiveOrAbsolutePointCount = 0;
				negativePointCount = profile.SetPointNumber;
			}
			// 进行压力点的自动分配。
			profile.Points = profile.AutoDivideSetPoints(TestConfiguration.Configuration);
		}

		/// <summary>
		/// 检查设置点值。
		/// </summary>
		internal virtual bool CheckPointValue()
		{
			// Validates every point before saving. The first value that is not a number stops the
			// check with an error. All out-of-range values are collected and reported together,
			// and true is returned only when every value parses and lies within the range.
			var t = new List<string>();
			foreach (var p in Profile.Points)
			{
				// NaN is only the starting value; TryParse overwrites it whenever it is called.
				var setPointValue = double.NaN;
				// double.TryParse without a culture uses the current culture. It also accepts the
				// culture's NaN symbol, so the IsNaN check is what rejects a literal "NaN" entry.
				// An empty or null text fails TryParse and is rejected here as well.
				if (!double.TryParse(p.BindingSetPoint, out setPointValue) || double.IsNaN(setPointValue))
				{
					// 不是数字。
					ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
					return false;
				}
				// SetPoint is overwritten as soon as a value parses, so points before a later
				// invalid entry already carry their new values when the method returns false.
				p.SetPoint = setPointValue;
				// The range check is skipped when there is no range or it is empty. Profile must
				// be a PressureCalibrationProfile, because the cast result is dereferenced
				// directly.
				if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
				{
					// Each value is read in the range's own unit, so "12" in a range measured in
					// MPa is checked as 12 MPa.
					var pressureUnit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
					// Out-of-range values are only collected here, so one message can list all of
					// them. For example, with a 0–10 range and inputs "5", "12" and "-1", the
					// message ends with "12,-1".
					if (!(Profile as PressureCalibrationProfile).Range.Contains(new MetrologyBase.Pressure(p.SetPoint, pressureUnit)))
						t.Add(p.BindingSetPoint);
				}
			}
			// All values parsed; any collected value outside the range now fails the check.
			if (t.Count > 0)
			{
				// 超出量程。
				ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", t));
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// 点击【保存】按钮前执行。
		/// </summary>
		internal virtual void OnSaving()
		{
			// A calibration place made only of spaces counts as empty and is skipped. Otherwise
			// the trimmed text is compared with the known places.
			if (!string.IsNullOrEmpty(Profile.CalPlace?.Trim()))
			{
				// List Contains uses ordinal, case-sensitive string equality, so "Lab" and "lab"
				// count as different places and the new spelling is added.
				if (!CalPlaceList.Contains(Profile.CalPlace?.Trim()))
				{
					//如果字典中还没有这个新增的值，默认添加新增的录入值至数据库(缺陷编号89262)
					DataAccess.DataClass.SystemDictionaryDAO.BatchAdd(new List<string> { Profile.CalPlace?.Trim() }, DictionaryCategory.CalPlace.TypeName);
				}
			}
		}

		/// <summary>
		/// 点击【保存】按钮后执行。
		/// </summary>
		internal virtual void OnSaved()
		{
		}

		/// <summary>
		/// 把Profile写入MetronIniFile文件夹。
		/// </summary>
		/// <param name="iniFilePath"></param>
		internal virtual void WriteIntoIniFile(string iniFilePath)
		{
			// Writes the profile's settings into one INI file whose name depends on the device
			// type. The shared environment information is saved first through GlobalDAO. Each case
			// then builds its own path from iniFilePath and its own file name, so device types not
			// listed get only the environment save.
			string fileName = "CalibrationConfig.ini";
			string filePath = Path.Combine(iniFilePath, fileName);
			// 保存环境参数公用类。
			GlobalDAO.SaveEnvironmentInfoToIniFile(Profile);

			// The switch keys on the device type ID. Each case writes the keys that apply to that
			// kind of device, and TestConfiguration.UUTType must be set.
			switch (TestConfiguration.UUTType.UUTTypeID)
			{
				// The dial gauge has the fullest key set, with the over-pressure stages, tapping,
				// zero-point options, altitude correction and the environment alarm limits.
				case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
					fileName = "DialPressureGaugeCalibrationConfig.ini";
					string iniPath = Path.Combine(iniFilePath, fileName);

					// Point counts, cycles and the division method ID go under the SetPoint
					// section. Profile.DivisionMethod must be non-null, because its ID is read.
					INIFile.WriteINIValue(iniPath, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					// Flags are written as "1" or "0". Numbers go through ToString() without a
					// culture argument, so the output follows the current culture's number format.
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "Tapping", (Profile as PressureCalibrationProfile).IsTapping ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
					// The calibration method is written by its ID, so CalibrationMethod must be
					// set on the profile.
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "CalibrationMethod", (Profile as PressureCalibrationProfile).CalibrationMethod.ID.ToString());
					// The converse-calibration flag is stored under the key name
					// ReverseCalibrationMethod.
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "ReverseCalibrationMethod", (Profile as PressureCalibrationProfile).IsConverselyCalibration ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					// The two zero-point keys are written only here and in the locomotive gauge
					// case.
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "IsZeroPointCalSkipped", (Profile as PressureCalibrationProfile).IsZeroPointCalSkipped ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal", (Profile as PressureCalibrationProfile).IsZeroPointParticipateDESCCal ? "1" : "0");
					INIFile.WriteINIValue(iniPath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness", (Profile as PressureCalibrationProfile).AutoAudgmentIndicatorSmothness ? "1" : "0");

					// Which key name is used depends on whether a recognizer device with an
					// intelligent reader is present; the value is the same IsReferenceJudgeStable
					// flag either way. The check also creates the device's communication instance.
					if (IsIntelligentReaderExist())
					{
						// With an intelligent reader present, the flag is stored as
						// IsRecognizerReferenceJudgeStable.
						INIFile.WriteINIValue(iniPath, "JudgeStable", "IsRecognizerReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					}
					else
					{
						// Without one, it is stored under the usual IsReferenceJudgeStable key.
						INIFile.WriteINIValue(iniPath, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					}

					// The business type is written by its TypeID.
					INIFile.WriteINIValue(iniPath, "BusinessType", "Type", BusinessType.TypeID.ToString()); //业务类型

					// These are the altitude values that NewAltitudeDifferenceCorrection writes
					// back when the user confirms that dialog.
					INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "IsEnableAltitudeCorrection", (Profile as PressureCalibrationProfile).IsEnableAltitudeCorrection ? "1" : "0");//是否启用海拔修正
					INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "IsGasMediume", (Profile as PressureCalibrationProfile).IsGasMediume ? "1" : "0");//是否气介质
					INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "DeltaH", (Profile as PressureCalibrationProfile).DeltaH.ToString());//海拔高度变化量
					INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "GravityAcceleration", (Profile as PressureCalibrationProfile).GravityAcceleration.ToString());//实验室重力加速度
					INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "MediumDensity", (Profile as PressureCalibrationProfile).MediumDensity.ToString());//介质密度
					INIFile.WriteINIValue(iniPath, "AltitudeCorrection", "RelativeMolecularMass", (Profile as PressureCalibrationProfile).RelativeMolecularMass.ToString());//相对分子质量

					// The judgement parameters go to the JudgeStable section, after the business
					// type.
					INIFile.WriteINIValue(iniPath, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					// These limits come from EnvironmentDeviceAlarmSetting and are written as
					// lower/upper pairs for atmosphere, humidity and temperature.
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
				
				// The electric contact gauge has its own file. It adds the
				// ElectricContactSetPointNumber key, the controller auto-calibration keys and the
				// negative allowed-deviation pair, and it writes no tapping-independent zero-point
				// keys.
				case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
					fileName = "ElectricContactPressureGaugeCalibrationConfig.ini";
					var iniPath8 = Path.Combine(iniFilePath, fileName);
					// Point counts are read partly through the base profile and partly through the
					// electric contact profile type.
					INIFile.WriteINIValue(iniPath8, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath8, "SetPoint", "NegativeSetPointNumber", (Profile as ElectricContactPressureGaugeCalibrationProfile).NegativeSetPointNumber.ToString());
					// This contact point count is written only for this device type.
					INIFile.WriteINIValue(iniPath8, "SetPoint", "ElectricContactSetPointNumber", (Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath8, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath8, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "OverPressure", (Profile as ElectricContactPressureGaugeCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "OverPressure2", (Profile as ElectricContactPressureGaugeCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as ElectricContactPressureGaugeCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "OverDuration", (Profile as ElectricContactPressureGaugeCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "OverDuration2", (Profile as ElectricContactPressureGaugeCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "OverPercent", (Profile as ElectricContactPressureGaugeCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "OverPercent2", (Profile as ElectricContactPressureGaugeCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "Tapping", (Profile as ElectricContactPressureGaugeCalibrationProfile).IsTapping ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
					// The shared keys are read through a PressureCalibrationProfile cast, while
					// the type-specific keys above use the electric contact profile cast.
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "CalibrationMethod", (Profile as PressureCalibrationProfile).CalibrationMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "ReverseCalibrationMethod", (Profile as PressureCalibrationProfile).IsConverselyCalibration ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					// There is no intelligent-reader check here; the flag always goes under
					// IsReferenceJudgeStable.
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "BusinessType", "Type", BusinessType.TypeID.ToString());
					// Controller auto-calibration and its switch tolerance divide are written here
					// and in the switch case.
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "IsControllerAutoCalibration", (Profile as ElectricContactPressureGaugeCalibrationProfile).IsControllerAutoCalibration ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "CalibritionProcessParam", "ControllerAutoCalibrationSwitchToleranceDivide", (Profile as ElectricContactPressureGaugeCalibrationProfile).ControllerAutoCalibrationSwitchToleranceDivide.ToString());
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					// The negative allowed-deviation pair is written for this, the precise gauge,
					// the sensor, the sphygmomanometer, the scanner and the blood pressure
					// simulator.
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "IsEnableNegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? "1" : "0");
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "NegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath8, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath8, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
				// The precise gauge file is the only one that receives the four values set by
				// ReferenceStableConfig.
				case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:// 添加精密压力表配置文件。标准器规范的配置略去。
					fileName = "PrecisePressureGaugeCalibrationConfig.ini";
					var iniPath2 = Path.Combine(iniFilePath, fileName);

					// The SetPoint section has the same layout as for the dial gauge.
					INIFile.WriteINIValue(iniPath2, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath2, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath2, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath2, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "Tapping", (Profile as PressureCalibrationProfile).IsTapping ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "CalibrationMethod", (Profile as PressureCalibrationProfile).CalibrationMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "ReverseCalibrationMethod", (Profile as PressureCalibrationProfile).IsConverselyCalibration ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					// LimitCountCapacity, LimitTimeCapacity, Stability and PressureControlAccuracy
					// come from the reference stability dialog.
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "LimitCountCapacity", (Profile as PressureCalibrationProfile).LimitCountCapacity.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "LimitTimeCapacity", (Profile as PressureCalibrationProfile).LimitTimeCapacity.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "Stability", (Profile as PressureCalibrationProfile).Stability.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "PressureControlAccuracy", (Profile as PressureCalibrationProfile).PressureControlAccuracy.ToString());
					// The business type is written in the middle of the key list here; the order
					// of keys does not affect INI lookups.
					INIFile.WriteINIValue(iniPath2, "BusinessType", "Type", BusinessType.TypeID.ToString());

					// The general stability and deviation parameters follow the dialog values,
					// including the negative deviation pair.
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "IsEnableNegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? "1" : "0");
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "NegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath2, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath2, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;

				// The digital gauge writes no tapping, reverse-calibration, zero-point or altitude
				// keys.
				case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
					fileName = "DigitalPressureGaugeCalibrationConfig.ini";
					var iniPath3 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath3, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath3, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath3, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath3, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					// Exercise settings are read through the base profile's EnableExercise and
					// ExerciseCount.
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
					// The calibration method ID is written, so CalibrationMethod must be set for
					// digital gauges as well.
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "CalibrationMethod", (Profile as PressureCalibrationProfile).CalibrationMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath3, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath3, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath3, "BusinessType", "Type", BusinessType.TypeID.ToString());

					INIFile.WriteINIValue(iniPath3, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath3, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath3, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath3, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath3, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;

				// The transmitter writes altitude correction and power-supply keys, but no
				// CalibrationMethod key.
				case UUTTypeConstant.P_TRANSMITTER:
					fileName = "PressureTransmitterCalibrationConfig.ini";
					var iniPath4 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath4, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath4, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath4, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath4, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
					// The direction flag IsDefaultDescEqualAsc is written for every pressure type
					// except the sphygmomanometer and the switch.
					INIFile.WriteINIValue(iniPath4, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath4, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					// The altitude section is written only for the dial gauge and the transmitter.
					INIFile.WriteINIValue(iniPath4, "AltitudeCorrection", "IsEnableAltitudeCorrection", (Profile as PressureCalibrationProfile).IsEnableAltitudeCorrection ? "1" : "0");//是否启用海拔修正
					INIFile.WriteINIValue(iniPath4, "AltitudeCorrection", "IsGasMediume", (Profile as PressureCalibrationProfile).IsGasMediume ? "1" : "0");//是否气介质
					INIFile.WriteINIValue(iniPath4, "AltitudeCorrection", "DeltaH", (Profile as PressureCalibrationProfile).DeltaH.ToString());//海拔高度变化量
					INIFile.WriteINIValue(iniPath4, "AltitudeCorrection", "GravityAcceleration", (Profile as PressureCalibrationProfile).GravityAcceleration.ToString());//实验室重力加速度
					INIFile.WriteINIValue(iniPath4, "AltitudeCorrection", "MediumDensity", (Profile as PressureCalibrationProfile).MediumDensity.ToString());//介质密度
					INIFile.WriteINIValue(iniPath4, "AltitudeCorrection", "RelativeMolecularMass", (Profile as PressureCalibrationProfile).RelativeMolecularMass.ToString());//相对分子质量
					INIFile.WriteINIValue(iniPath4, "BusinessType", "Type", BusinessType.TypeID.ToString());

					INIFile.WriteINIValue(iniPath4, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath4, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath4, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath4, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath4, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					// The power supply keys are written only when the profile really is a
					// transmitter profile; otherwise the section is left out and no error is
					// raised.
					var ptcp = Profile as PressureTransmitterCalibrationProfile;
					if (ptcp != null)
					{
						// The power supply type is written by ID and the value with its
						// ToString().
						INIFile.WriteINIValue(iniPath4, "PowerSupply", "PowerSupplyType", ptcp.PowerSupplyType.ID.ToString());
						INIFile.WriteINIValue(iniPath4, "PowerSupply", "PowerSupplyValue", ptcp.PowerSupplyValue.ToString());
					}
					break;

				// The switch file skips over-pressure, stability and altitude keys. It writes the
				// switch-specific process options and still writes the environment limits, read
				// through a PressureCalibrationProfile cast.
				case UUTTypeConstant.P_SWITCHES:
					fileName = "PressureSwitchCalibrationConfig.ini";
					var iniPath5 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath5, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath5, "SetPoint", "NegativeSetPointNumber", (Profile as PressureSwitchCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath5, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath5, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					// Exercise settings are read through the switch profile type, but they go to
					// the same keys as for the other devices.
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "Exercise", (Profile as PressureSwitchCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureSwitchCalibrationProfile).ExerciseCount.ToString());
					// The one-process, custom change-rate and manual flags exist only in this
					// file.
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "OneProcess", (Profile as PressureSwitchCalibrationProfile).IsOneProcess ? "1" : "0");
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "CustomChangeRateRange", (Profile as PressureSwitchCalibrationProfile).IsCustomChangeRateRange ? "1" : "0");
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "IsManual", (Profile as PressureSwitchCalibrationProfile).IsManual ? "1" : "0");
					// Controller auto-calibration keys, with the same names used in the electric
					// contact file.
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "IsControllerAutoCalibration", (Profile as PressureSwitchCalibrationProfile).IsControllerAutoCalibration ? "1" : "0");
					INIFile.WriteINIValue(iniPath5, "CalibritionProcessParam", "ControllerAutoCalibrationSwitchToleranceDivide", (Profile as PressureSwitchCalibrationProfile).ControllerAutoCalibrationSwitchToleranceDivide.ToString());
					// The business type is written last before the alarm section.
					INIFile.WriteINIValue(iniPath5, "BusinessType", "Type", BusinessType.TypeID.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath5, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;

				// The sensor writes the same over-pressure set as the dial gauge, without tapping,
				// plus the negative deviation pair.
				case UUTTypeConstant.P_SENSOR:
					fileName = "PressureSensorCalibrationConfig.ini";
					var iniPath6 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath6, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath6, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath6, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath6, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath6, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "BusinessType", "Type", BusinessType.TypeID.ToString());

					INIFile.WriteINIValue(iniPath6, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath6, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					// The negative deviation switch is written as "1"/"0", and its value follows
					// on the next key.
					INIFile.WriteINIValue(iniPath6, "JudgeStable", "IsEnableNegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? "1" : "0");
					INIFile.WriteINIValue(iniPath6, "JudgeStable", "NegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath6, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath6, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath6, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;

				// The sphygmomanometer writes no NegativeSetPointNumber key. It adds the
				// keep-pressure flag and duration, and reads the stability keys through a
				// PressureCalibrationProfile cast.
				case UUTTypeConstant.P_SPHYGMOMANOMETER:
					fileName = "SphygmomanometerCalibrationConfig.ini";
					var iniPath7 = Path.Combine(iniFilePath, fileName);
					// Only the positive count, cycles and division method go to the SetPoint
					// section.
					INIFile.WriteINIValue(iniPath7, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath7, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath7, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					// KeepPressure and KeepDuration come from the sphygmomanometer profile type.
					INIFile.WriteINIValue(iniPath7, "CalibritionProcessParam", "KeepPressure", (Profile as SphygmomanometerCalibrationProfile).IsKeepPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath7, "CalibritionProcessParam", "KeepDuration", (Profile as SphygmomanometerCalibrationProfile).KeepDuration.ToString());
					INIFile.WriteINIValue(iniPath7, "CalibritionProcessParam", "Exercise", Profile.EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath7, "CalibritionProcessParam", "ExerciseCount", Profile.ExerciseCount.ToString());
					// Stability and alarm values are read through the general pressure profile, so
					// that cast must succeed for sphygmomanometer profiles.
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath7, "BusinessType", "Type", BusinessType.TypeID.ToString());
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "IsEnableNegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? "1" : "0");
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "NegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath7, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath7, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;

				// The regulator writes a second set of point counts and cycles, plus the
				// special-calibrator and module-switching flags.
				case UUTTypeConstant.P_PRESSURE_REGULATOR:
					fileName = "PressureRegulatorCalibrationConfig.ini";
					var iniPath9 = Path.Combine(iniFilePath, fileName);

					// proFile holds the regulator cast once; some keys below use it and others
					// cast again.
					var proFile = Profile as PressureRegulatorCalibrationProfile;
					INIFile.WriteINIValue(iniPath9, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath9, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath9, "SetPoint", "Cycle", Profile.Cycles.ToString());
					// The second positive and negative point counts and Cycles2 are written only
					// for regulators.
					INIFile.WriteINIValue(iniPath9, "SetPoint", "PositiveSetPointNumber2", (Profile as PressureRegulatorCalibrationProfile).SetPointNumber2.ToString());
					INIFile.WriteINIValue(iniPath9, "SetPoint", "NegativeSetPointNumber2", (Profile as PressureRegulatorCalibrationProfile).NegativeSetPointNumber2.ToString());
					INIFile.WriteINIValue(iniPath9, "SetPoint", "Cycle2", (Profile as PressureRegulatorCalibrationProfile).Cycles2.ToString());
					// The division method ID is read through the regulator cast, which gives the
					// same object as Profile.
					INIFile.WriteINIValue(iniPath9, "SetPoint", "DivisionMethodID", proFile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "Tapping", (Profile as PressureCalibrationProfile).IsTapping ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "ReverseCalibrationMethod", (Profile as PressureCalibrationProfile).IsConverselyCalibration ? "1" : "0");
					// Flag for using the special calibrator, written as "1"/"0".
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "IsUseConstSpecialCalibrator", proFile.IsUseConstSpecialCalibrator ? "1" : "0");  //切换检定校准类型
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "IsAutoSwitchPressureModule", proFile.IsAutoSwitchPressureModule ? "1" : "0"); //自动切换压力模块
					INIFile.WriteINIValue(iniPath9, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath9, "BusinessType", "Type", BusinessType.TypeID.ToString());

					INIFile.WriteINIValue(iniPath9, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath9, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath9, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath9, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath9, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
				// The locomotive gauge mirrors the dial gauge keys without the altitude section,
				// and keeps both zero-point keys.
				case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:
					fileName = "LocomotivePressureGaugeCalibrationConfig.ini";
					var iniPath10 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath10, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath10, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath10, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath10, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "Tapping", (Profile as PressureCalibrationProfile).IsTapping ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "ReverseCalibrationMethod", (Profile as PressureCalibrationProfile).IsConverselyCalibration ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					// The zero-point options, shared only with the dial gauge file.
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "IsZeroPointCalSkipped", (Profile as PressureCalibrationProfile).IsZeroPointCalSkipped ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal", (Profile as PressureCalibrationProfile).IsZeroPointParticipateDESCCal ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath10, "BusinessType", "Type", BusinessType.TypeID.ToString());
					INIFile.WriteINIValue(iniPath10, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath10, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath10, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath10, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath10, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
				// The digital barometer writes the common over-pressure, exercise, direction and
				// stability keys, with no tapping or calibration method.
				case UUTTypeConstant.P_DIGITAL_BAROMETER:
					fileName = "DigitalBarometerCalibrationConfig.ini";
					var iniPath11 = Path.Combine(iniFilePath, fileName);

					// The SetPoint section has the same four keys as most other devices.
					INIFile.WriteINIValue(iniPath11, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath11, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath11, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath11, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath11, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath11, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath11, "BusinessType", "Type", BusinessType.TypeID.ToString());
					INIFile.WriteINIValue(iniPath11, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath11, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath11, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath11, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath11, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
				// The atmospheric pressure sensor uses the same key set as the digital barometer
				// but writes to its own file.
				case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR:
					fileName = "AtmosphericPressureSensorCalibrationConfig.ini";
					var iniPath12 = Path.Combine(iniFilePath, fileName);

					// Point counts, cycles and division method, as in the barometer case.
					INIFile.WriteINIValue(iniPath12, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath12, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath12, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath12, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath12, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0");
					INIFile.WriteINIValue(iniPath12, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath12, "BusinessType", "Type", BusinessType.TypeID.ToString());
					INIFile.WriteINIValue(iniPath12, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath12, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath12, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath12, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath12, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
				case UUTTypeConstant.P_PRESSURE_SCANNER:
					fileName = "PressureScannerCalibrationConfig.ini";
					var iniPath13 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath13, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath13, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath13, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath13, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					// The scanner writes only the first over-pressure stage (OverPressure,
					// OverDuration, OverPercent) and no switch-measure key.
					INIFile.WriteINIValue(iniPath13, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath13, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath13, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath13, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath13, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					// The direction flag uses the same key as the other devices.
					INIFile.WriteINIValue(iniPath13, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0"); //是否升降） 是降 （升
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath13, "BusinessType", "Type", BusinessType.TypeID.ToString());
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "IsEnableNegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? "1" : "0");
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "NegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath13, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());

					// The scanner case ends after the stability keys and writes no
					// EnvironmentOverRangeAlarm section.
					break;
				// The blood pressure simulator is handled only here, not in GetProfileRange or
				// GetNegativePointCount. Its file adds simulator process keys read through a
				// BloodPressureSimulatorCalibrationProfile cast.
				case UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR:
					fileName = "BloodPressureSimulatorCalibrationConfig.ini";
					var iniPath14 = Path.Combine(iniFilePath, fileName);

					INIFile.WriteINIValue(iniPath14, "SetPoint", "PositiveSetPointNumber", Profile.SetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath14, "SetPoint", "NegativeSetPointNumber", (Profile as PressureCalibrationProfile).NegativeSetPointNumber.ToString());
					INIFile.WriteINIValue(iniPath14, "SetPoint", "Cycle", Profile.Cycles.ToString());
					INIFile.WriteINIValue(iniPath14, "SetPoint", "DivisionMethodID", Profile.DivisionMethod.ID.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "OverPressure", (Profile as PressureCalibrationProfile).IsOverPressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "OverPressure2", (Profile as PressureCalibrationProfile).IsOverPressure2 ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "IsSwitchMeasureMode", (Profile as PressureCalibrationProfile).IsSwitchMeasureMode ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "OverDuration", (Profile as PressureCalibrationProfile).OverDuration.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "OverDuration2", (Profile as PressureCalibrationProfile).OverDuration2.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "OverPercent", (Profile as PressureCalibrationProfile).OverPercent.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "OverPercent2", (Profile as PressureCalibrationProfile).OverPercent2.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "Exercise", (Profile as PressureCalibrationProfile).EnableExercise ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "ExerciseCount", (Profile as PressureCalibrationProfile).ExerciseCount.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "IsDefaultDescEqualAsc", (Profile as PressureCalibrationProfile).IsDefaultDescEqualAsc ? "1" : "0"); //是否升降） 是降 （升
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "IsReferenceJudgeStable", (Profile as PressureCalibrationProfile).IsReferenceJudgeStable ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "BusinessType", "Type", BusinessType.TypeID.ToString());
					//血压模拟器的配置项
					var bpsp = Profile as BloodPressureSimulatorCalibrationProfile;
					// Profile must be a BloodPressureSimulatorCalibrationProfile; otherwise bpsp
					// is null and this first read throws before any simulator key is written.
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "IsSimulationRisePressure", bpsp.IsSimulationRisePressure ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "IsManuallyDeterminedSimulatedBloodResult ", bpsp.IsManuallyDeterminedSimulatedBloodResult ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "ControlDiffOfStable", bpsp.ControlDiffOfStable.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "SamplePeriodOfStable", bpsp.SamplePeriodOfStable.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "CustomSlewrate", bpsp.CustomSlewrate.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "BloodPressureOffset", bpsp.BloodPressureOffset.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "PulseRateErrorTestTime", bpsp.PulseRateErrorTestTime.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "AirTightnessStableDuration", bpsp.AirTightnessStableDuration.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "AirTightnessTestDuration", bpsp.AirTightnessTestDuration.ToString());
					// The air-tightness durations and the flag for testing with the device under
					// test follow the stability and pulse-rate timing values.
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "AirTightnessTestByDUT", bpsp.AirTightnessTestByDUT  ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "IsElectricalSignalAmplitude", bpsp.IsElectricalSignalAmplitude ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeLrv", bpsp.ElectricalSignalAmplitudeRangeLrv.ToString());
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUrv", bpsp.ElectricalSignalAmplitudeRangeUrv.ToString());
					// The amplitude unit is written as stored, with no ToString() call, because it
					// is passed as a string.
					INIFile.WriteINIValue(iniPath14, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUnit", bpsp.ElectricalSignalAmplitudeRangeUnit);
					// The stability and deviation keys, including the negative pair, come after
					// the simulator settings and before the environment alarm limits.
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "StabilityParameter", (Profile as PressureCalibrationProfile).StabilityParameter.ToString());
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "AllowDeviationParameter", (Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "IsEnableNegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? "1" : "0");
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "NegativeAllowDeviationParameter", (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "LimitDataSize", (Profile as PressureCalibrationProfile).LimitDataSize.ToString());
					INIFile.WriteINIValue(iniPath14, "JudgeStable", "LimitCollectionTime", (Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());
					//环境参数超限报警设定
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");//起启用环境超限报警
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());//大气压力下限
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());//大气压力上限
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());//湿度下限
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString()); ;//湿度上限
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());//温度下限
					INIFile.WriteINIValue(iniPath14, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());//温度上限
					break;
			}
		}
		#endregion
	}
}
