/*
 * Edits a blood pressure simulator calibration profile and checks it before closing the dialog.
 * The constructor builds a pressure range from the unit's input signal limits, then either creates
 * a new profile or clones the given one, and passes it to InitNewCalibrationProfileViewModel,
 * which fills the test item list and selects the first item. Selecting another item, changing a
 * set point count or toggling an item checkbox rewrites the affected item's points and refreshes
 * the profile's points text. Save parses and range-checks the profile points and stores them, then
 * checks each enabled, checked test item field by field, stopping at the first error message; it
 * requests a close with true only when every check passes.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Cal2.DataAccess.Config;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.PointSettings;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// The profile being edited lives in the base class's Profile property and is cast to
    /// BloodPressureSimulatorCalibrationProfile or PressureCalibrationProfile wherever
    /// profile-specific members are needed. TestItemPointProfileList and SelectedTestItem hold the
    /// per-item point settings the user edits.
    /// </summary>
    public class BloodPressureSimulatorCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// The test item point profile list
        /// </summary>
        private ObservableCollection<TestItemCalibrationPointSettings> _TestItemPointProfileList;

        /// <summary>
        /// The test item point profile list
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> TestItemPointProfileList
        {
            get { return _TestItemPointProfileList; }
            set { this.SetPropertyValue(ref _TestItemPointProfileList, value, () => this.TestItemPointProfileList); }
        }

        /// <summary>
        /// The selected test item
        /// </summary>
        private TestItemCalibrationPointSettings _SelectedTestItem;

        /// <summary>
        /// The selected test item
        /// </summary>
        public TestItemCalibrationPointSettings SelectedTestItem
        {
            // Returns the stored item as it is; all the work of switching items happens in the
            // setter.
            get
            {
                return _SelectedTestItem;
            }
            set
            {
                // The outgoing item is finalized before the switch. On the first selection the old
                // value is null, so this step is skipped.
                if (_SelectedTestItem != null)
                {
                    // For the static pressure item the profile points are rebuilt from the edits
                    // first, so its data refresh and the points text below reflect them.
                    if (_SelectedTestItem.TestItemID == "StaticPressureIndicationError")
                    {
                        this.UpdateProfilePoints();
                    }

                    // Every outgoing item refreshes its own data, whatever its ID.
                    _SelectedTestItem.RefreshData();
                    // The summary text is refreshed only when the profile is a
                    // BloodPressureSimulatorCalibrationProfile; the null-conditional call skips
                    // any other type.
                    if (Profile != null)
                    {
                        var s = Profile as BloodPressureSimulatorCalibrationProfile;
                        s?.RefreshTestItemPointsText();
                    }
                }

                // The new value is stored only after the old item is flushed, so the refresh calls
                // above act on the item being left and not on the one being entered.
                this.SetPropertyValue(ref _SelectedTestItem, value, () => this.SelectedTestItem);
            }
        }

        /// <summary>
        /// The point division method list
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        /// <summary>
        /// The point division method list
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            // Filled in InitNewCalibrationProfileViewModel with the choices returned by
            // CalibrationPointDivisionMethod.GetDataNew.
            get { return _PointDivisionMethodList; }
            set { this.SetPropertyValue(ref _PointDivisionMethodList, value, () => this.PointDivisionMethodList); }
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the calibration item check changed command.
        /// </summary>
        /// <value>
        /// The calibration item check changed command.
        /// </value>
        public IDelegateCommand CalibrationItemCheckChangedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the initialize selected set point command.
        /// </summary>
        /// <value>
        /// The initialize selected set point command.
        /// </value>
        public IDelegateCommand InitializeSelectedSetPointCommand { get; private set; }

        /// <summary>
        /// Gets or sets the auto divide average pressure command.
        /// </summary>
        /// <value>
        /// The auto divide average pressure command.
        /// </value>
        public IDelegateCommand AutoDivideAveragePressureCommand { get; private set; }

        /// <summary>
        /// Gets or sets the assignment pulse rate common information command.
        /// </summary>
        /// <value>
        /// The assignment pulse rate common information command.
        /// </value>
        public IDelegateCommand AssignmentPulseRateCommonInfoCommand { get; private set; }

        /// <summary>
        /// Gets or sets the assignment pulse rate set point command.
        /// </summary>
        /// <value>
        /// The assignment pulse rate set point command.
        /// </value>
        public IDelegateCommand AssignmentPulseRateSetPointCommand { get; private set; }

        /// <summary>
        /// Gets or sets the assignment repeatability common information command.
        /// </summary>
        /// <value>
        /// The assignment repeatability common information command.
        /// </value>
        public IDelegateCommand AssignmentRepeatabilityCommonInfoCommand { get; private set; }

        /// <summary>
        /// Gets or sets the assignment repeatability set point command.
        /// </summary>
        /// <value>
        /// The assignment repeatability set point command.
        /// </value>
        public IDelegateCommand AssignmentRepeatabilitySetPointCommand { get; private set; }

        /// <summary>
        /// Gets or sets the assignment gas tightness set point command.
        /// </summary>
        /// <value>
        /// The assignment gas tightness set point command.
        /// </value>
        public IDelegateCommand AssignmentGasTightnessSetPointCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BloodPressureSimulatorCalibrationProfileViewModel"/> class.
        /// </summary>
        /// <param name="UUT">The UUT.</param>
        /// <param name="profile">The profile.</param>
        /// <param name="isCanSave">if set to <c>true</c> [is can save].</param>
        public BloodPressureSimulatorCalibrationProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            // The key is the full name of the view class for this view model.
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.BloodPressureSimulatorCalibrationProfileView";
            this.IsEnableSave = isCanSave;
            // Each command wraps one private handler and receives the event args or command
            // parameter as its typed argument. Handlers that receive an object of the wrong type
            // do nothing.
            this.CalibrationItemCheckChangedCommand = new DelegateCommand<RoutedEventArgs>(this.OnCalibrationItemCheckChanged);
            this.InitializeSelectedSetPointCommand = new DelegateCommand<object>(this.InitializeSelectedSetPoint);
            this.AutoDivideAveragePressureCommand = new DelegateCommand(this.AutoDivideAveragePressure);
            this.AssignmentPulseRateCommonInfoCommand = new DelegateCommand<object>(this.AssignmentPulseRateCommonInfo);
            this.AssignmentPulseRateSetPointCommand = new DelegateCommand<object>(this.AssignmentPulseRateSetPoint);
            this.AssignmentRepeatabilityCommonInfoCommand = new DelegateCommand<object>(this.AssignmentRepeatabilityCommonInfo);
            this.AssignmentRepeatabilitySetPointCommand = new DelegateCommand<object>(this.AssignmentRepeatabilitySetPoint);
            this.AssignmentGasTightnessSetPointCommand = new DelegateCommand<object>(this.AssignmentGasTightnessSetPoint);

            // The range runs from the unit's input signal LRV to its URV, both in the input signal
            // unit. For example, 0 and 300 with mmHg give a 0 to 300 mmHg range. It is assigned to
            // both new and cloned profiles and is the range Save checks points against.
            PressureRange range = new PressureRange(new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()), new Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));

            // The as cast turns a profile of any other type into null, so the new-profile branch
            // also runs when the caller passes a different profile type.
            profile = profile as BloodPressureSimulatorCalibrationProfile;
            // The default configuration for the current unit type is loaded up front because both
            // branches overwrite the profile's configuration with it.
            var defaultUUTProfile = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            if (profile == null)
            {
                // Only a fresh profile has its test item settings built from the configuration and
                // the unit; a cloned profile keeps the item settings it already carries.
                profile = new BloodPressureSimulatorCalibrationProfile();
                profile.UUTConfiguration = defaultUUTProfile;
                var divisionMethod = profile.DivisionMethod;
                // A division method with ID 0 is treated as unset and replaced by symmetric
                // division. InitNewCalibrationProfileViewModel sets symmetric again whatever the
                // value is here.
                if (profile.DivisionMethod.ID == 0)
                {
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }

                (profile as BloodPressureSimulatorCalibrationProfile).Range = range;
                (profile as BloodPressureSimulatorCalibrationProfile).InitializeTestItemProfile(profile.UUTConfiguration, UUT);
            }
            else
            {
                // The passed-in profile is cloned, and from here on this view model edits the
                // clone.
                profile = profile.Clone() as BloodPressureSimulatorCalibrationProfile;
                // The clone's configuration is replaced with the default for the unit type, just
                // as in the new-profile branch.
                profile.UUTConfiguration = defaultUUTProfile;
                (profile as BloodPressureSimulatorCalibrationProfile).Range = range;
            }

            // The cast is repeated because the parameter variable is typed as the base profile
            // class.
            this.InitNewCalibrationProfileViewModel(profile as BloodPressureSimulatorCalibrationProfile, UUT);
        }

        /// <summary>
        /// Inits the new calibration profile view model.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="uut">The uut.</param>
        public void InitNewCalibrationProfileViewModel(BloodPressureSimulatorCalibrationProfile profile, UUT uut)
        {
            // Fills the division method choices, then forces the profile to symmetric division
            // before publishing it as Profile.
            this.PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            this.Configuration = profile.UUTConfiguration;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // Profile must be set before GetSetPointItemList and RoundSetPoint run below, because
            // both read it.
            Profile = profile;
            // The item list is built by the profile for the given unit and configuration. Its
            // first entry, if any, becomes the selection, which runs the SelectedTestItem setter
            // with no prior item to flush.
            this.TestItemPointProfileList = (Profile as BloodPressureSimulatorCalibrationProfile).GetSetPointItemList(uut, Profile.UUTConfiguration);
            if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
            {
                this.SelectedTestItem = TestItemPointProfileList[0];
            }

            // Set points are rounded before the points text is rebuilt, so the summary shows the
            // rounded values.
            Profile.RoundSetPoint(Profile.Points);
            profile.RefreshTestItemPointsText();
        }

        /// <summary>
        /// Called when [set point number changed].
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            // Only items that carry a point list react to a count change; for the other items this
            // method returns at once.
            if (!this.SelectedTestItem.IsPointsItem)
            {
                return;
            }

            // SetPointNumber is the count the user asked for and Points.Count is the count now
            // present. When the two match, nothing is changed.
            int newSetPointNumber = this.SelectedTestItem.SetPointNumber;
            int setPointCount = this.SelectedTestItem.Points.Count;
            if (this.SelectedTestItem != null && newSetPointNumber != setPointCount)
            {
                // The static pressure item is not padded or trimmed; the profile re-divides its
                // set points as a whole and then refreshes that point list.
                if (SelectedTestItem.TestItemID == "StaticPressureIndicationError")
                {
                    (Profile as BloodPressureSimulatorCalibrationProfile).AutoDivideSetPoints();
                    (Profile as BloodPressureSimulatorCalibrationProfile).RefreshStaticPressurePoints();
                }
                else if (SelectedTestItem.TestItemID == "SimulateBloodPressureRange" || SelectedTestItem.TestItemID == "BloodPressureReadingsRepeatability" ||
                         SelectedTestItem.TestItemID == "PulseRateError")
                {
                    // Growing the list appends one default point per missing index. For example,
                    // going from 2 to 5 adds points at indexes 2, 3 and 4. Points take their unit
                    // from the profile range, except pulse rate points, which use a localized unit
                    // string.
                    if (newSetPointNumber > setPointCount)
                    {
                        for (int i = setPointCount; i < newSetPointNumber; i++)
                        {
                            if (SelectedTestItem.TestItemID == "SimulateBloodPressureRange")
                            {
                                // Simulated range points are created with fixed starting values
                                // and the range unit; the user edits them afterwards.
                                SelectedTestItem.Points.Add(
                                    new SimulateBloodPressureCalbrationPointInfo(
                                        0,
                                        0,
                                        80,
                                        0.7,
                                        0,
                                        0,
                                        (Profile as PressureCalibrationProfile).Range.Unit.ToString()));
                            }

                            // A repeatability point starts at 0 in the range unit.
                            if (SelectedTestItem.TestItemID == "BloodPressureReadingsRepeatability")
                            {
                                SelectedTestItem.Points.Add(new CalibrationPointInfo(0, (Profile as PressureCalibrationProfile).Range.Unit.ToString()));
                            }

                            // A pulse rate point starts at 0 with the localized unit text instead
                            // of a pressure unit.
                            if (SelectedTestItem.TestItemID == "PulseRateError")
                            {
                                SelectedTestItem.Points.Add(new CalibrationPointInfo(0, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN")));
                            }
                        }
                    }
                    else if (newSetPointNumber < setPointCount)
                    {
                        // Shrinking removes points from the end backwards so the remaining indexes
                        // stay valid. For example, going from 5 to 2 removes indexes 4, 3 and 2.
                        for (int index = setPointCount - 1; index >= newSetPointNumber; index--)
                        {
                            this.SelectedTestItem.Points.RemoveAt(index);
                        }
                    }

                    // Sequence numbers are rewritten from 1 after any add or remove so they stay
                    // contiguous. After trimming to three points they read 1, 2, 3.
                    if (this.SelectedTestItem.Points != null && this.SelectedTestItem.Points.Count > 0)
                    {
                        for (int index = 0; index < this.SelectedTestItem.Points.Count; index++)
                        {
                            this.SelectedTestItem.Points[index].SequenceNumber = index + 1;
                        }
                    }
                }

                // The points text is refreshed for every item type handled above, including the
                // static pressure item.
                var profile = Profile as BloodPressureSimulatorCalibrationProfile;
                profile.RefreshTestItemPointsText();
            }
        }

        /// <summary>
        /// Called when [set point number changed reset all items set points].
        /// </summary>
        public override void OnSetPointNumberChangedResetAllItemsSetPoints()
        {
            // Re-divides the set points of every listed item through the profile's divide method
            // for that item. Items with any other ID are left as they are, and an empty or missing
            // list does nothing.
            if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
            {
                foreach (TestItemCalibrationPointSettings item in TestItemPointProfileList)
                {
                    // The static pressure item also has its point list refreshed after dividing,
                    // as in OnSetPointNumberChanged.
                    if (item.TestItemID == "StaticPressureIndicationError")
                    {
                        (Profile as BloodPressureSimulatorCalibrationProfile).AutoDivideSetPoints();
                        (Profile as BloodPressureSimulatorCalibrationProfile).RefreshStaticPressurePoints();
                    }
                    else if (item.TestItemID == "SimulateBloodPressureRange")
                    {
                        (Profile as BloodPressureSimulatorCalibrationProfile).AutoDivideSimulateBloodPressureRangeSetPoints();
                    }
                    else if (item.TestItemID == "BloodPressureReadingsRepeatability")
                    {
                        (Profile as BloodPressureSimulatorCalibrationProfile).AutoDivideRepeatabilityOfBloodPressureReadingSetPoints();
                    }
                    else if (item.TestItemID == "PulseRateError")
                    {
                        (Profile as BloodPressureSimulatorCalibrationProfile).AutoDividePulseRateErrorSetPoints();
                    }
                    else if (item.TestItemID == "GasTightness")
                    {
                        (Profile as BloodPressureSimulatorCalibrationProfile).AutoDivideAirTightnessSetPoint();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the profile points.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            // The base class rebuilds the profile points first, so the points text refreshed next
            // matches them.
            base.UpdateProfilePoints();
            BloodPressureSimulatorCalibrationProfile cehPropfile = Profile as BloodPressureSimulatorCalibrationProfile;
            cehPropfile.RefreshTestItemPointsText();
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public override void Save()
        {
            // An empty or missing item list means no configuration is available, so the user is
            // told and nothing is saved.
            if (TestItemPointProfileList == null || TestItemPointProfileList.Count == 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PLEASESELECTCONFIG"));
                return;
            }

            // CanSave is the base class's gate; a false result ends Save without a message from
            // here.
            if (!this.CanSave())
            {
                return;
            }

            // The profile points are rebuilt from the current edits before their text is parsed,
            // so edits made on the selected item are included.
            this.UpdateProfilePoints();
            List<string> invalidPoints = new List<string>();

            // Each point's text must parse as a number, and the first unparseable entry stops Save
            // with a message naming that text. Parsed values are written back to SetPoint as the
            // loop goes, so points before a failure keep their new values.
            foreach (var item in Profile.Points)
            {
                double tmp = double.NaN;
                if (!double.TryParse(item.BindingSetPoint, out tmp) || double.IsNaN(tmp))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                item.SetPoint = tmp;

                // The range check applies only when the profile has a non-empty range, and values
                // are compared in the range's unit. Out-of-range entries are collected instead of
                // stopping the loop.
                if ((Profile as PressureCalibrationProfile).Range != null && (Profile as PressureCalibrationProfile).Range.IsEmpty() == false)
                {
                    string rangeUnit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    if (((Profile as PressureCalibrationProfile).Range).Contains(new Pressure(item.SetPoint, rangeUnit)) == false)
                    {
                        invalidPoints.Add(item.BindingSetPoint);
                    }
                }
            }

            if (invalidPoints.Count > 0)
            {
                // All out-of-range texts are reported at once, comma-joined. With a 0 to 300
                // range, the entries 350 and -5 appear as "350,-5" on the line after the message.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + Environment.NewLine + string.Join(",", invalidPoints));
                return;
            }

            // The points are committed and the point profile is saved before the per-item checks
            // below run. A failure in those checks returns without undoing this step.
            this.PointProfileVM.UpdateBindingSetPoint(Profile.Points);
            this.SavePointProfile();

            // The profile is held here for the gas tightness check, which reads a set point stored
            // on the profile itself.
            var bp = this.Profile as BloodPressureSimulatorCalibrationProfile;

            // Disabled or unchecked items are skipped. Each remaining item is checked by ID, and
            // the first failed field shows a message naming the item and the field, then ends Save
            // without closing.
            foreach (TestItemCalibrationPointSettings itemCalibrationPointSettings in this.TestItemPointProfileList)
            {
                if (!itemCalibrationPointSettings.Enabled || !itemCalibrationPointSettings.IsChecked)
                {
                    continue;
                }

                // The static pressure item is pointed at the profile's own point collection, which
                // was parsed and range-checked above.
                if (itemCalibrationPointSettings.TestItemID.Equals("StaticPressureIndicationError"))
                {
                    itemCalibrationPointSettings.Points = (Profile as BloodPressureSimulatorCalibrationProfile).Points;
                }

                // Each simulated range point is checked field by field. The message names the
                // point by its sequence number, followed by the field name.
                if (itemCalibrationPointSettings.TestItemID.Equals("SimulateBloodPressureRange"))
                {
                    foreach (CalibrationPointInfo point in itemCalibrationPointSettings.Points)
                    {
                        // Points that are not simulated range points, and item settings of another
                        // type, are passed over without checks.
                        SimulateBloodPressureCalbrationPointInfo pointInfo = point as SimulateBloodPressureCalbrationPointInfo;
                        if (pointInfo != null)
                        {
                            TestItemOfSimulateBloodPressureRangeCalibrationPointSetting setting = itemCalibrationPointSettings as TestItemOfSimulateBloodPressureRangeCalibrationPointSetting;
                            if (setting != null)
                            {
                                // The check order is systolic, diastolic, pulse rate, then pulse
                                // volume, so only the first failing field of a point is reported.
                                if (!this.ValidSetPoint(pointInfo.SystolicPressure, pointInfo.BindingSystolicPressure))
                                {
                                    ACalMessageBox.ShowError(string.Format(
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"),
                                        LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + point.SequenceNumber + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE")));
                                    return;
                                }

                                if (!this.ValidSetPoint(pointInfo.DiastolicPressure, pointInfo.BindingDiastolicPressure))
                                {
                                    ACalMessageBox.ShowError(string.Format(
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"),
                                        LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + point.SequenceNumber + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE")));
                                    return;
                                }

                                if (!this.ValidSetPoint(pointInfo.PulseRate, pointInfo.BindingPulseRate))
                                {
                                    ACalMessageBox.ShowError(string.Format(
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"),
                                        LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + point.SequenceNumber + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP")));
                                    return;
                                }

                                if (!this.ValidSetPoint(pointInfo.PulseVolume, pointInfo.BindingPulseVolume))
                                {
                                    ACalMessageBox.ShowError(string.Format(
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"),
                                        LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + point.SequenceNumber + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSEVOLUME_NIBP")));
                                    return;
                                }

                                // The change rate limits are checked only when the item uses a
                                // custom change rate range.
                                if (setting.IsCustomChangeRateRange)
                                {
                                    if (!this.ValidSetPoint(pointInfo.VariableSpeedDown, pointInfo.BindingVariableSpeedDown))
                                    {
                                        ACalMessageBox.ShowError(string.Format(
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"),
                                            LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + point.SequenceNumber + LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATELOW")));
                                        return;
                                    }

                                    if (!this.ValidSetPoint(pointInfo.VariableSpeedUp, pointInfo.BindingVariableSpeedUp))
                                    {
                                        ACalMessageBox.ShowError(string.Format(
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"),
                                            LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + point.SequenceNumber + LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATEHIGH")));
                                        return;
                                    }

                                    // The upper rate must be at least the lower rate. A lower of 5
                                    // and an upper of 3 fail, while equal values pass.
                                    if (pointInfo.VariableSpeedUp < pointInfo.VariableSpeedDown)
                                    {
                                        ACalMessageBox.ShowError(string.Format(
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHANGERATE_LOW_GREATERTHAN_HIGH"),
                                            point.SequenceNumber));
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                if (itemCalibrationPointSettings.TestItemID.Equals("BloodPressureReadingsRepeatability"))
                {
                    // Repeatability first checks the shared systolic, diastolic, pulse rate and
                    // pulse volume fields. It then checks each average pressure point, whose
                    // sequence number is appended to the field name in the message.
                    TestItemOfBloodRepeatabilityCalibrationPointSettings setting = itemCalibrationPointSettings as TestItemOfBloodRepeatabilityCalibrationPointSettings;
                    if (setting != null)
                    {
                        if (!this.ValidSetPoint(setting.SystolicPressure, setting.BindingSystolicPressure))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE")));
                            return;
                        }

                        if (!this.ValidSetPoint(setting.DiastolicPressure, setting.BindingDiastolicPressure))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE")));
                            return;
                        }

                        if (!this.ValidSetPoint(setting.PulseRate, setting.BindingPulseRate))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP")));
                            return;
                        }

                        if (!this.ValidSetPoint(setting.PulseVolume, setting.BindingPulseVolume))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSEVOLUME_NIBP")));
                            return;
                        }

                        // Each point's number and text are checked with ValidSetPoint; the range
                        // check above covers only the profile points.
                        foreach (CalibrationPointInfo point in setting.Points)
                        {
                            if (!this.ValidSetPoint(point.SetPoint, point.BindingSetPoint))
                            {
                                ACalMessageBox.ShowError(string.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AVERAGEPRESSURE_NIBP") + point.SequenceNumber));
                                return;
                            }
                        }
                    }
                }

                if (itemCalibrationPointSettings.TestItemID.Equals("PulseRateError"))
                {
                    // Pulse rate error checks the shared systolic, diastolic, average pressure and
                    // pulse volume fields, then each pulse rate point in sequence.
                    TestItemOfPulseRateErrorCalibrationPointSettings setting = itemCalibrationPointSettings as TestItemOfPulseRateErrorCalibrationPointSettings;
                    if (setting != null)
                    {
                        if (!this.ValidSetPoint(setting.SystolicPressure, setting.BindingSystolicPressure))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SYSTOLICPRESSURE")));
                            return;
                        }

                        if (!this.ValidSetPoint(setting.DiastolicPressure, setting.BindingDiastolicPressure))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIASTOLICPRESSURE")));
                            return;
                        }

                        // The reference pressure is reported under the average pressure field
                        // name.
                        if (!this.ValidSetPoint(setting.ReferencePressure, setting.BindingReferencePressure))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AVERAGEPRESSURE_NIBP")));
                            return;
                        }

                        if (!this.ValidSetPoint(setting.PulseVolume, setting.BindingPulseVolume))
                        {
                            ACalMessageBox.ShowError(string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSEVOLUME_NIBP")));
                            return;
                        }

                        // A failing pulse rate point is named by appending its sequence number to
                        // the pulse rate field name.
                        foreach (CalibrationPointInfo point in setting.Points)
                        {
                            if (!this.ValidSetPoint(point.SetPoint, point.BindingSetPoint))
                            {
                                ACalMessageBox.ShowError(string.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PULSERATE_NIBP") + point.SequenceNumber));
                                return;
                            }
                        }
                    }
                }

                if (itemCalibrationPointSettings.TestItemID.Equals("GasTightness"))
                {
                    // Gas tightness is checked against the single set point held on the profile
                    // rather than against the item's own points.
                    if (!this.ValidSetPoint(bp.AirTightnessSetPoint.SetPoint, bp.AirTightnessSetPoint.BindingSetPoint))
                    {
                        ACalMessageBox.ShowError(string.Format(
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NIBP_SETPOINT_CHECK_EMPTY"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_AIRTIGHTNESS"),
                            LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT")));
                        return;
                    }
                }
            }

            // Reaching this line means every check passed; true tells the listener that the dialog
            // closed with a save.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Valids the set point.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="strValue">The string value.</param>
        /// <returns></returns>
        private bool ValidSetPoint(double value, string strValue)
        {
            // A value passes when the number is not NaN and its bound text is neither null nor
            // empty; its range is not checked here. For example, (120, "120") passes, while (NaN,
            // "abc") and (120, "") fail.
            if (double.IsNaN(value) || string.IsNullOrEmpty(strValue))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public override void Cancel()
        {
            // Closes with false and writes nothing back to the profile.
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Called when [calibration item check changed].
        /// </summary>
        /// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCalibrationItemCheckChanged(RoutedEventArgs args)
        {
            // Only events raised by a toggle button are handled; other events return without being
            // marked handled.
            ToggleButton target = args.OriginalSource as ToggleButton;
            if (target == null)
            {
                return;
            }

            // The item list is rebuilt from the profile after each check change, which replaces
            // the whole collection.
            TestItemPointProfileList = (Profile as BloodPressureSimulatorCalibrationProfile).GetSetPointItemList();

            // The current selection is kept when an item with the same ID is in the new list.
            // Otherwise the selection moves to the first item, or stays null when the list is
            // empty.
            TestItemCalibrationPointSettings itemPointSetting = null;
            if (SelectedTestItem != null)
            {
                itemPointSetting = TestItemPointProfileList.FirstOrDefault(t => t.TestItemID == SelectedTestItem.TestItemID);
            }

            if (itemPointSetting == null)
            {
                // Setting null first flushes the old item through the setter, so the next
                // assignment has no item to flush.
                this.SelectedTestItem = null;
                if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
                {
                    this.SelectedTestItem = TestItemPointProfileList[0];
                }
            }

            // Marking the routed event handled stops it from reaching further handlers along its
            // route.
            args.Handled = true;
        }

        /// <summary>
        /// Auto divide average pressure
        /// </summary>
        private void AutoDivideAveragePressure()
        {
            // Acts only on a repeatability item whose systolic and diastolic values are both
            // numbers, with systolic greater than diastolic; in any other case nothing changes.
            if (SelectedTestItem != null)
            {
                TestItemOfBloodRepeatabilityCalibrationPointSettings calibrationPointSettings = SelectedTestItem as TestItemOfBloodRepeatabilityCalibrationPointSettings;
                if (calibrationPointSettings != null && !double.IsNaN(calibrationPointSettings.SystolicPressure) && !double.IsNaN(calibrationPointSettings.DiastolicPressure) && calibrationPointSettings.SystolicPressure > calibrationPointSettings.DiastolicPressure)
                {
                    string unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    // The middle point lies one third of the way from diastolic to systolic. For
                    // example, 80 and 120 mmHg give 80 + 40/3 = 93.33, truncated to 93, and 9.3
                    // and 16.0 kPa give 11.533, rounded to 11.5; any other unit keeps the full
                    // value.
                    double middle = calibrationPointSettings.DiastolicPressure + (calibrationPointSettings.SystolicPressure - calibrationPointSettings.DiastolicPressure) / 3;
                    if (unit == PressureUnit.mmHg.ToString())
                    {
                        middle = Math.Truncate(middle);
                    }
                    else if (unit == PressureUnit.kPa.ToString())
                    {
                        middle = Math.Round(middle, 1);
                    }

                    // The item is reset to exactly three points, in the order middle, systolic,
                    // diastolic, replacing whatever points it had.
                    calibrationPointSettings.SetPointNumber = 3;
                    calibrationPointSettings.Points = new ObservableCollection<CalibrationPointInfo>()
                                                      {
                                                          new CalibrationPointInfo(middle, unit),
                                                          new CalibrationPointInfo(calibrationPointSettings.SystolicPressure, unit),
                                                          new CalibrationPointInfo(calibrationPointSettings.DiastolicPressure, unit)
                                                      };

                    // The three new points are numbered 1 to 3 in list order.
                    for (int i = 0; i < calibrationPointSettings.Points.Count; i++)
                    {
                        calibrationPointSettings.Points[i].SequenceNumber = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the selected set point.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void InitializeSelectedSetPoint(object sender)
        {
            // The command parameter is expected to be a simulated range point, which then
            // refreshes its own data; any other object is ignored.
            SimulateBloodPressureCalbrationPointInfo tempPoint = sender as SimulateBloodPressureCalbrationPointInfo;
            if (tempPoint != null)
            {
                tempPoint.RefreshData();
            }
        }

        /// <summary>
        /// Assignments the pulse rate common information.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void AssignmentPulseRateCommonInfo(object sender)
        {
            // Item-level handlers call AssignmentData on the item they receive. Any other
            // parameter type is ignored.
            var pointSetting = sender as TestItemOfPulseRateErrorCalibrationPointSettings;
            if (pointSetting != null)
            {
                pointSetting.AssignmentData();
            }
        }

        /// <summary>
        /// Assignments the pulse rate set point.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void AssignmentPulseRateSetPoint(object sender)
        {
            // Point-level handlers call RefreshData on the point they receive. Any other parameter
            // type is ignored.
            var pointSetting = sender as CalibrationPointInfo;
            if (pointSetting != null)
            {
                pointSetting.RefreshData();
            }
        }

        /// <summary>
        /// Assignments the repeatability common information.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void AssignmentRepeatabilityCommonInfo(object sender)
        {
            // Works like AssignmentPulseRateCommonInfo, but for the repeatability item.
            var pointSetting = sender as TestItemOfBloodRepeatabilityCalibrationPointSettings;
            if (pointSetting != null)
            {
                pointSetting.AssignmentData();
            }
        }

        /// <summary>
        /// Assignments the repeatability set point.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void AssignmentRepeatabilitySetPoint(object sender)
        {
            // Works like AssignmentPulseRateSetPoint; any CalibrationPointInfo is accepted, not
            // only repeatability points.
            var pointSetting = sender as CalibrationPointInfo;
            if (pointSetting != null)
            {
                pointSetting.RefreshData();
            }
        }

        /// <summary>
        /// Assignments the gas tightness set point.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void AssignmentGasTightnessSetPoint(object sender)
        {
            // Also refreshes any CalibrationPointInfo it receives, here the gas tightness point.
            var pointSetting = sender as CalibrationPointInfo;
            if (pointSetting != null)
            {
                pointSetting.RefreshData();
            }
        }
    }
}
