/*
 * Edits the thermohygrometer calibration profile of one UUT. The constructor takes the given
 * profile, or makes a new one when the argument is not a ThermohygrometerCalibrationProfile. It
 * copies the UUT's temperature and humidity units and measure ranges into the profile, then builds
 * three test-item view models and sets which tabs and point kinds are shown for the UUT type.
 * Commands add, insert, delete, clear and reset set points in a test item's Points collection, and
 * each change that goes through is followed by renumbering. Save and OnSetPointModeChanged both
 * call UpdateProfile, which parses the text set points and rebuilds profile.TestItems from the
 * items that are visible and enabled. Save closes the view only when UpdateProfile succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class ThermohygrometerCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// The Add, Insert, Delete and Clear commands take the TestItemViewModel of the tab they
        /// act on as their parameter. SetDefaultTestItemSetPointCommand takes no parameter and
        /// resets every test item. All of them are created by InitializeCommand, which the
        /// constructor calls.
        /// </summary>
        public IDelegateCommand AddTemperatureSetPointCommand { get; private set; }

        public IDelegateCommand AddHumiditySetPointCommand { get; private set; }

        public IDelegateCommand AddSingleHumiditySetPointCommand { get; private set; }

        public IDelegateCommand AddDewpointSetPointCommand { get; private set; }

        public IDelegateCommand InsertTestItemSetPointCommand { get; private set; }

        public IDelegateCommand DeleteTestItemSetPointCommand { get; private set; }

        public IDelegateCommand ClearTestItemSetPointCommand { get; private set; }

        public IDelegateCommand SetDefaultTestItemSetPointCommand { get; private set; }

        #region Properties
        /// <summary>
        /// Built with index 0 in InitializeTestItemProfile. It is always visible, necessary and
        /// enabled, whatever the UUT type or whether the profile is new.
        /// </summary>
        private TestItemViewModel _TestItemOfIndicator;
        public TestItemViewModel TestItemOfIndicator
        {
            get
            {
                return _TestItemOfIndicator;
            }

            set
            {
                this.SetPropertyValue(ref this._TestItemOfIndicator, value, () => this.TestItemOfIndicator);
            }
        }

        /// <summary>
        /// Built with index 1. It is visible only when the UUT type is TH_MECHANICAL.
        /// </summary>
        private TestItemViewModel _TestItemOfHysteresis;
        public TestItemViewModel TestItemOfHysteresis
        {
            get
            {
                return _TestItemOfHysteresis;
            }

            set
            {
                this.SetPropertyValue(ref this._TestItemOfHysteresis, value, () => this.TestItemOfHysteresis);
            }
        }

        /// <summary>
        /// Built with index 2. Like hysteresis, it is visible only for TH_MECHANICAL.
        /// </summary>
        private TestItemViewModel _TestItemOfRepeatability;
        public TestItemViewModel TestItemOfRepeatability
        {
            get
            {
                return _TestItemOfRepeatability;
            }

            set
            {
                this.SetPropertyValue(ref this._TestItemOfRepeatability, value, () => this.TestItemOfRepeatability);
            }
        }

        /// <summary>
        /// Index of the selected test-item tab. It is compared with TestItemViewModel.Index, which
        /// matches the item's position in TestItemViewModels.
        /// </summary>
        private int _SelectedTestIndex = 0;
        public int SelectedTestIndex
        {
            get
            {
                return _SelectedTestIndex;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedTestIndex, value, () => this.SelectedTestIndex);
            }
        }

        /// <summary>
        /// Holds the indicator, hysteresis and repeatability items in that order. Their Index
        /// values 0, 1 and 2 therefore equal their positions in this collection.
        /// </summary>
        private ObservableCollection<TestItemViewModel> _TestItemViewModels;

        public ObservableCollection<TestItemViewModel> TestItemViewModels
        {
            get { return _TestItemViewModels; }
            set { this.SetPropertyValue(ref this._TestItemViewModels, value, () => this.TestItemViewModels); }
        }

        /// <summary>
        /// True only when more than one test item is visible, so the tab strip is shown only for
        /// TH_MECHANICAL UUTs.
        /// </summary>
        private bool _IsShowTestItem = false;
        public bool IsShowTestItem
        {
            get
            {
                return _IsShowTestItem;
            }
            set
            {
                this.SetPropertyValue(ref this._IsShowTestItem, value, () => this.IsShowTestItem);
            }
        }

        /// <summary>
        /// InitializeTestItemProfile sets exactly one of these three flags to true. Sensors get the
        /// humidity flag, dew-point meters get the temperature flag, and every other type gets the
        /// combined flag.
        /// </summary>
        private bool _IsShowTemperaturePoint = false;
        public bool IsShowTemperaturePoint
        {
            get
            {
                return _IsShowTemperaturePoint;
            }
            set
            {
                this.SetPropertyValue(ref this._IsShowTemperaturePoint, value, () => this.IsShowTemperaturePoint);
            }
        }

        private bool _IsShowHumidityPoint = false;
        public bool IsShowHumidityPoint
        {
            get
            {
                return _IsShowHumidityPoint;
            }
            set
            {
                this.SetPropertyValue(ref this._IsShowHumidityPoint, value, () => this.IsShowHumidityPoint);
            }
        }

        /// <summary>
        /// Defaults to true so the combined point view is selected before InitializeTestItemProfile
        /// runs.
        /// </summary>
        private bool _IsTemperatureAndHumidityPoint = true;
        public bool IsTemperatureAndHumidityPoint
        {
            get
            {
                return _IsTemperatureAndHumidityPoint;
            }
            set
            {
                this.SetPropertyValue(ref this._IsTemperatureAndHumidityPoint, value, () => this.IsTemperatureAndHumidityPoint);
            }
        }

        /// <summary>
        /// 30 when more than one tab is visible, otherwise 0, so a single tab takes no header
        /// height.
        /// </summary>
        private int _TabItemHeight = 0;
        public int TabItemHeight
        {
            get
            {
                return _TabItemHeight;
            }
            set
            {
                this.SetPropertyValue(ref this._TabItemHeight, value, () => this.TabItemHeight);
            }
        }

        /// <summary>
        /// Taken from the UUT in the constructor. New points from AddSetPoint and SetDefaultPoints
        /// use it, and UpdateProfile writes its Display onto the profile and onto every saved
        /// point.
        /// </summary>
        private Unit _TemperatureUnit;
        public Unit TemperatureUnit
        {
            get
            {
                return _TemperatureUnit;
            }

            set
            {
                SetPropertyValue(ref _TemperatureUnit, value, () => TemperatureUnit);
            }
        }

        /// <summary>
        /// Set from the UUT's HumidityUnitObject. It is used the same way as TemperatureUnit, for
        /// the humidity value of each point.
        /// </summary>
        private Unit _HumidityUnit;
        public Unit HumidityUnit
        {
            get
            {
                return _HumidityUnit;
            }

            set
            {
                SetPropertyValue(ref _HumidityUnit, value, () => HumidityUnit);
            }
        }

        /// <summary>
        /// Kept so SetDefaultPoints can choose default points by the UUT's CurrentUUTType after
        /// construction.
        /// </summary>
        private Cal2.DomainModel.UUT uut;

        /// <summary>
        /// Filled once in the constructor from ThermohygroCalibrationPointType.GetAllType.
        /// </summary>
        private List<ThermohygroCalibrationPointType> _SetPointTypeList;
        public List<ThermohygroCalibrationPointType> SetPointTypeList
        {
            get
            {
                return _SetPointTypeList;
            }

            set
            {
                SetPropertyValue(ref _SetPointTypeList, value, "SetPointTypeList");
            }
        }

        private List<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public List<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get
            {
                return _PointDivisionMethodList;
            }

            set
            {
                SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
            }
        }

        /// <summary>
        /// True when the constructor got no ThermohygrometerCalibrationProfile. In that case
        /// InitializeTestItemProfile disables every test item except the indicator.
        /// </summary>
        private bool IsNew = false;

        #endregion Properties

        #region Constructor
        public ThermohygrometerCalibrationProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile,
            bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.ThermohygrometerCalibrationProfileView";
            IsEnableSave = isCanSave;

            SetPointTypeList = ThermohygroCalibrationPointType.GetAllType();
            PointDivisionMethodList = CalibrationPointDivisionMethod.GetDataNew();

            // The "as" cast gives null both when profile is null and when it is some other profile
            // type. Either way a fresh profile is created and IsNew is set.
            ThermohygrometerCalibrationProfile thermohygrometerProfile = profile as ThermohygrometerCalibrationProfile;
            if (thermohygrometerProfile == null)
            {
                IsNew = true;
                thermohygrometerProfile = new ThermohygrometerCalibrationProfile();
                TemperatureUnit = UUT.TemperatureUnitObject;
                HumidityUnit = UUT.HumidityUnitObject;
            }
            else
            {
                // For an existing profile, the stored set-point unit texts are overwritten with
                // the UUT's current unit Display values, so the profile follows the UUT.
                TemperatureUnit = UUT.TemperatureUnitObject;
                thermohygrometerProfile.SetPointTemperatureUnit = UUT.TemperatureUnitObject.Display;
                HumidityUnit = UUT.HumidityUnitObject;
                thermohygrometerProfile.SetPointHumidityUnit = UUT.HumidityUnitObject.Display;
            }
            // The temperature and humidity ranges are refreshed from the UUT for both new and
            // existing profiles.
            ThermohygrometerDUTInfo DUTInfo = new ThermohygrometerDUTInfo(UUT);
            thermohygrometerProfile.TemperatureRange = DUTInfo.TemperatureMeasureRange;
            thermohygrometerProfile.HumidityRange = DUTInfo.HumidityMeasureRange;
            this.Profile = thermohygrometerProfile;
            uut = UUT;

            this.InitializeCommand();
            // Profile must be assigned before this call, because the test-item view models are
            // built from its TestItems.
            this.InitializeTestItemProfile(this.Profile as ThermohygrometerCalibrationProfile,
                uut.CurrentUUTType);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Wraps each of the three item types in a view model, taking the first matching item from
        /// profile.TestItems or a new one if none exists. New items are not added to
        /// profile.TestItems here; UpdateProfile puts them there later, and only if they are
        /// visible and enabled.
        /// </summary>
        private void InitializeTestItemProfile(ThermohygrometerCalibrationProfile profile, Cal2.Wpf.ModuleBase.UUTType uutType)
        {
            this.TestItemViewModels = new ObservableCollection<TestItemViewModel>();

            // FirstOrDefault keeps only the first item of a type, so any duplicate of that type in
            // the profile gets no view model.
            ThermohygrometerCalItem tempItem =
                profile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Indicator);
            if (tempItem == null)
            {
                tempItem = new ThermohygrometerCalItem();
                tempItem.Type = ThermohygrometerCalItemType.Indicator;
            }

            this.TestItemOfIndicator = new TestItemViewModel(tempItem, 0, profile);
            this.TestItemViewModels.Add(TestItemOfIndicator);

            tempItem =
                profile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Hysterisis);
            if (tempItem == null)
            {
                tempItem = new ThermohygrometerCalItem();
                tempItem.Type = ThermohygrometerCalItemType.Hysterisis;
            }

            TestItemOfHysteresis = new TestItemViewModel(tempItem, 1, profile);
            this.TestItemViewModels.Add(TestItemOfHysteresis);

            tempItem =
                profile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Repeatability);
            if (tempItem == null)
            {
                tempItem = new ThermohygrometerCalItem();
                tempItem.Type = ThermohygrometerCalItemType.Repeatability;
            }

            TestItemOfRepeatability = new TestItemViewModel(tempItem, 2, profile);
            this.TestItemViewModels.Add(TestItemOfRepeatability);

            // All is used here as a foreach, and the lambda returns true so every item is visited.
            // Every item is hidden and made optional, and for a new profile it is also disabled.
            // The indicator is restored right after.
            this.TestItemViewModels.All(t =>
            {
                if (IsNew) t.TestItem.IsEnable = false;
                t.IsVisible = t.IsNecessary = false;
                return true;
            });

            // 指示误差始终为必做
            TestItemOfIndicator.IsVisible = true;
            TestItemOfIndicator.IsNecessary = true;
            // This must come after the reset loop above, or a new profile would leave the
            // indicator disabled.
            TestItemOfIndicator.TestItem.IsEnable = true;

            // Picks which set-point kinds the view shows: relative humidity only, dew point only,
            // or combined temperature and humidity.
            if (uutType.UUTTypeID == UUTTypeConstant.TH_SENSOR) // 湿度计
            {
                IsShowHumidityPoint = true;
                IsShowTemperaturePoint = IsTemperatureAndHumidityPoint = false;
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER) // 露点湿度计
            {
                IsShowTemperaturePoint = true;
                IsShowHumidityPoint = IsTemperatureAndHumidityPoint = false;
            }
            else
            {
                IsTemperatureAndHumidityPoint = true;
                IsShowHumidityPoint = IsShowTemperaturePoint = false;
            }

            // For every other type, hysteresis and repeatability stay hidden, so UpdateProfile
            // never saves them.
            if (uutType.UUTTypeID == UUTTypeConstant.TH_MECHANICAL) // 精度
            {
                TestItemOfHysteresis.IsVisible = true;
                TestItemOfRepeatability.IsVisible = true;
            }

            // Each item's IsEnable now drives the selected tab. Enabling an item jumps to its tab,
            // and disabling one moves the selection to the first item that is visible and enabled.
            // The handlers are registered after the reset above, so that reset does not run them.
            TestItemViewModels.All(item =>
            {
                item.PropertyObserver.RegisterHandler(
                    t => t.IsEnable,
                    item2 =>
                    {
                        if (item2.IsEnable)
                            SelectedTestIndex = item.Index;
                        else
                            UpdateSelectedTestItemPage();
                    });
                return true;
            });

            // 记录显示的tabItem数
            int tabItemCount = TestItemViewModels.Count(t => t.IsVisible);
            TabItemHeight = tabItemCount > 1 ? 30 : 0;
            IsShowTestItem = tabItemCount > 1;
            UpdateSelectedTestItemPage();
        }

        /// <summary>
        /// Selects the first item that is both visible and enabled. The indicator comes first, so
        /// this is usually index 0. If no item qualifies, SelectedTestIndex is left as it was.
        /// </summary>
        private void UpdateSelectedTestItemPage()
        {
            if (this.TestItemViewModels == null || this.TestItemViewModels.Count == 0)
                return;

            TestItemViewModel TestItemViewModel = this.TestItemViewModels.FirstOrDefault(t => t.IsVisible && t.TestItem.IsEnable);
            if (TestItemViewModel != null)
            {
                SelectedTestIndex = TestItemViewModel.Index;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Binds each command to its handler. Only SetDefaultTestItemSetPointCommand is
        /// parameterless.
        /// </summary>
        private void InitializeCommand()
        {
            AddTemperatureSetPointCommand = new DelegateCommand<TestItemViewModel>(AddTemperatureSetPoint);
            AddHumiditySetPointCommand = new DelegateCommand<TestItemViewModel>(AddHumiditySetPoint);
            AddSingleHumiditySetPointCommand = new DelegateCommand<TestItemViewModel>(AddSingleHumiditySetPoint);
            AddDewpointSetPointCommand = new DelegateCommand<TestItemViewModel>(AddDewpointSetPoint);
            this.InsertTestItemSetPointCommand = new DelegateCommand<TestItemViewModel>(InsertTestItemSetPoint);
            this.DeleteTestItemSetPointCommand = new DelegateCommand<TestItemViewModel>(DeleteTestItemSetPoint);
            this.ClearTestItemSetPointCommand = new DelegateCommand<TestItemViewModel>(ClearTestItemSetPoint);
            this.SetDefaultTestItemSetPointCommand = new DelegateCommand(SetDefaultPoints);
        }

        /// <summary>
        /// 增加温度点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void AddTemperatureSetPoint(TestItemViewModel testItemVM)
        {
            AddSetPoint(testItemVM, ThermohygroCalibrationPointType.TemperaturePoint);
        }

        /// <summary>
        /// 增加湿度点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void AddHumiditySetPoint(TestItemViewModel testItemVM)
        {
            AddSetPoint(testItemVM, ThermohygroCalibrationPointType.HumidityPoint);
        }

        /// <summary>
        /// 增加单湿度点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void AddSingleHumiditySetPoint(TestItemViewModel testItemVM)
        {
            AddSetPoint(testItemVM, ThermohygroCalibrationPointType.SingleHumidityPoint);
        }

        /// <summary>
        /// 增加露点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void AddDewpointSetPoint(TestItemViewModel testItemVM)
        {
            AddSetPoint(testItemVM, ThermohygroCalibrationPointType.DewpointPoint);
        }

        /// <summary>
        /// 增加校准点
        /// </summary>
        /// <param name="testItemVM"></param>
        /// <param name="pointType"></param>
        private void AddSetPoint(TestItemViewModel testItemVM, ThermohygroCalibrationPointType pointType)
        {
            // Does nothing without a view model or test item. A missing Points collection is
            // created, so the first add works on a fresh item.
            if (testItemVM == null || testItemVM.TestItem == null) return;

            if (testItemVM.TestItem.Points == null)
                testItemVM.TestItem.Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>();

            // When a point of the same type already exists, the last one is cloned, so the new
            // point repeats its values. For example, with humidity points 40 and 60, adding a
            // humidity point appends a copy of 60.
            var lastItem = testItemVM.TestItem.Points.LastOrDefault(t => t.PointType == pointType);

            ThermohygroGeneralCalibrationPoint newItem = null;
            if (lastItem == null)
            {
                // With no earlier point of this type, the temperature value is 20 in
                // TemperatureUnit. The humidity value is null for temperature and dew-point
                // points, 30 for single-humidity points and 60 for all other types.
                if (pointType == ThermohygroCalibrationPointType.TemperaturePoint)
                {
                    newItem = testItemVM.NewPoint(20, TemperatureUnit, null, HumidityUnit, pointType);
                }
                else if (pointType == ThermohygroCalibrationPointType.DewpointPoint)
                {
                    newItem = testItemVM.NewPoint(20, TemperatureUnit, null, HumidityUnit, pointType);
                }
                else if(pointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                {
                    newItem = testItemVM.NewPoint(20, TemperatureUnit, 30, HumidityUnit, pointType);
                }
                else
                {
                    newItem = testItemVM.NewPoint(20, TemperatureUnit, 60, HumidityUnit, pointType);
                }
            }
            else
            {
                newItem = lastItem.Clone() as ThermohygroGeneralCalibrationPoint;
            }

            // The new point is always appended at the end, even when the cloned point sits earlier
            // in the list. Renumbering then gives it the last sequence number.
            testItemVM.TestItem.Points.Add(newItem);
            this.RefreshSetPointSequenceNumber(testItemVM);
        }

        /// <summary>
        /// 插入校准点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void InsertTestItemSetPoint(TestItemViewModel testItemVM)
        {
            // Needs a selected point. The copy is inserted at the selected point's index, so it
            // lands just before the original, and the selection then moves to the copy.
            if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

            int curPointIndex = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
            var newCalpoint = testItemVM.SelectedCalPoint.Clone() as ThermohygroGeneralCalibrationPoint;

            testItemVM.TestItem.Points.Insert(curPointIndex, newCalpoint);
            this.RefreshSetPointSequenceNumber(testItemVM);

            testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[curPointIndex];
        }

        /// <summary>
        /// 删除校准点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void DeleteTestItemSetPoint(TestItemViewModel testItemVM)
        {
            // A point is removed only if its text values parse. A bad set-point text blocks
            // deletion for every type, while a bad humidity text blocks it only for HumidityPoint.
            // On failure an error is shown and the point stays.
            if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

            double setPoint;
            if (!double.TryParse(testItemVM.SelectedCalPoint.BindingHumiditySetPoint, out setPoint))
            {
                if (testItemVM.SelectedCalPoint.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"),
                        testItemVM.SelectedCalPoint.BindingHumiditySetPoint));
                    return;
                }
            }

            if (!double.TryParse(testItemVM.SelectedCalPoint.BindingSetPoint, out setPoint))
            {
                ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"),
                    testItemVM.SelectedCalPoint.BindingSetPoint));
                return;
            }
            else
            {
                // After removal, the point that moved into the old slot is selected when the index
                // is above 0 and still in range; otherwise the last point is selected. With A, B,
                // C: deleting B selects C, deleting A selects C, deleting C selects B. An empty
                // list leaves the selection unchanged.
                int curPointIndex = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);

                testItemVM.TestItem.Points.Remove(testItemVM.SelectedCalPoint);
                this.RefreshSetPointSequenceNumber(testItemVM);

                if (testItemVM.TestItem.Points.Count > 0)
                {
                    if (curPointIndex < testItemVM.TestItem.Points.Count && curPointIndex > 0)
                        testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[curPointIndex];
                    else
                        testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Empties the given item's points with no null checks on the item or its Points.
        /// </summary>
        private void ClearTestItemSetPoint(TestItemViewModel testItemVM)
        {
            testItemVM.TestItem.Points.Clear();
            this.RefreshSetPointSequenceNumber(testItemVM);
        }

        /// <summary>
        /// Affects every test item, hidden ones included: each list is cleared and refilled. The
        /// indicator's points depend on the UUT type, while hysteresis and repeatability always get
        /// the same seven points.
        /// </summary>
        private void SetDefaultPoints()
        {
            // 默认点直接清掉原来点，增加按钮清掉上次点，增加默认点
            foreach (TestItemViewModel testItemVM in TestItemViewModels)
            {
                testItemVM.TestItem.Points.Clear();

                if (testItemVM.TestItem.Type == ThermohygrometerCalItemType.Indicator)
                {
                    // Mechanical UUTs get temperature points 15, 20 and 30, plus humidity points
                    // 40, 60 and 80 at a temperature of 20.
                    if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_MECHANICAL)
                    {
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(15, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(30, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 40, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 60, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 80, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                    }
                    else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                    {
                        // Sensors get five single-humidity points at 20, from 30 to 95, and the
                        // indicator's ReadingTimes is set to 3.
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 30, HumidityUnit, ThermohygroCalibrationPointType.SingleHumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 40, HumidityUnit, ThermohygroCalibrationPointType.SingleHumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 55, HumidityUnit, ThermohygroCalibrationPointType.SingleHumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 75, HumidityUnit, ThermohygroCalibrationPointType.SingleHumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 95, HumidityUnit, ThermohygroCalibrationPointType.SingleHumidityPoint));
                        TestItemOfIndicator.CalProfile.ReadingTimes = 3;
                    }
                    else if (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        // Dew-point meters get five dew-point values from -20 to 20 in steps of
                        // 10, and the indicator's ReadingTimes is set to 6.
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(-20, TemperatureUnit, ThermohygroCalibrationPointType.DewpointPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(-10, TemperatureUnit, ThermohygroCalibrationPointType.DewpointPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(0, TemperatureUnit, ThermohygroCalibrationPointType.DewpointPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(10, TemperatureUnit, ThermohygroCalibrationPointType.DewpointPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, ThermohygroCalibrationPointType.DewpointPoint));
                        TestItemOfIndicator.CalProfile.ReadingTimes = 6;
                    }
                    else
                    {
                        // Any other type gets nine humidity points at a temperature of 20, from 10
                        // to 90 in steps of 10. ReadingTimes is left unchanged.
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 10, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 20, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 30, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 40, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 50, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 60, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 70, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 80, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                        testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 90, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                    }
                }
                else if (testItemVM.TestItem.Type == ThermohygrometerCalItemType.Hysterisis)
                {
                    // Four temperature points from 10 to 40, then humidity points 40, 60 and 80 at
                    // 20. The repeatability branch below uses the same list.
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(10, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(30, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(40, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 40, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 60, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 80, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                }
                else if (testItemVM.TestItem.Type == ThermohygrometerCalItemType.Repeatability)
                {
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(10, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(30, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(40, TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 40, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 60, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                    testItemVM.TestItem.Points.Add(new ThermohygroGeneralCalibrationPoint(20, TemperatureUnit, 80, HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint));
                }

                // Renumbers each item once its new list is complete.
                RefreshSetPointSequenceNumber(testItemVM);
            }
        }

        /// <summary>
        /// Passes the points to SequencingService.SetCollectionSequence in their current order.
        /// Then every point raises its sequence-number change notification so bound views update.
        /// All is used as a foreach, and the lambda returns true to reach every point.
        /// </summary>
        private void RefreshSetPointSequenceNumber(TestItemViewModel testItemVM)
        {
            SequencingService.SetCollectionSequence(testItemVM.TestItem.Points);
            testItemVM.TestItem.Points.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
        }

        /// <summary>
        /// Closes with true only when UpdateProfile succeeds. After a parse error the view stays
        /// open so the value can be corrected.
        /// </summary>
        public override void Save()
        {
            if (UpdateProfile())
            {
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Closes with false without calling UpdateProfile, so profile.TestItems is not rebuilt.
        /// Changes the constructor already made, such as the unit texts and ranges, remain on the
        /// profile.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Rebuilds the profile whenever the set-point mode changes. The result is ignored, and a
        /// parse failure here only shows the error.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            UpdateProfile();
        }

        /// <summary>
        /// Rebuilds profile.TestItems from scratch on every call, so only test items that are
        /// visible and enabled end up in the profile. It returns false at the first set point whose
        /// text does not parse, and then leaves TestItems as it was.
        /// </summary>
        private bool UpdateProfile()
        {
            ThermohygrometerCalibrationProfile profile = this.Profile as ThermohygrometerCalibrationProfile;
            var testItems = new List<ThermohygrometerCalItem>();

            // The units are written before any parsing. They therefore stay changed even when a
            // later point fails, and so do the units and values of points handled before the
            // failure.
            profile.SetPointTemperatureUnit = TemperatureUnit.Display;
            profile.SetPointHumidityUnit = HumidityUnit.Display;
            foreach (TestItemViewModel testItemVM in TestItemViewModels)
            {
                // Hidden items and disabled or missing items are skipped entirely, so they drop
                // out of the rebuilt list.
                if (!testItemVM.IsVisible)
                    continue;

                if (testItemVM.TestItem == null ||
                    testItemVM.TestItem.IsEnable == false)
                {
                    continue;
                }

                // Each point's text is parsed into its numeric fields. SetPoint must parse for
                // every point type. A humidity text that does not parse becomes NaN and is
                // accepted, except for HumidityPoint. For example, a temperature point with an
                // empty humidity text is saved with NaN.
                foreach (var setpoItem in testItemVM.TestItem.Points)
                {
                    setpoItem.Unit = TemperatureUnit.Display;
                    setpoItem.HumidityUnit = HumidityUnit.Display;
                    double outVal;
                    if (!double.TryParse(setpoItem.BindingSetPoint, out outVal))
                    {
                        ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"),
                            setpoItem.BindingSetPoint));
                        return false;
                    }
                    setpoItem.SetPoint = outVal;

                    if (double.TryParse(setpoItem.BindingHumiditySetPoint, out outVal))
                    {
                        setpoItem.HumiditySetPoint = outVal;
                    }
                    else
                    {
                        setpoItem.HumiditySetPoint = double.NaN;
                        if (setpoItem.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                        {
                            ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"),
                                setpoItem.BindingHumiditySetPoint));
                            return false;
                        }
                    }
                }
                // An item is added only after all of its points have parsed.
                testItems.Add(testItemVM.TestItem);
            }

            // This replaces the profile's list as a whole, so any earlier items that are now
            // hidden or disabled are removed from the profile.
            profile.TestItems = testItems;
            return true;
        }
        #endregion Private Methods
    }
}
