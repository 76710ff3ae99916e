/*
 * Edits a pressure controller calibration profile, whose set points live in separate test items
 * rather than on the profile itself. The constructor chooses a JJG or ISO17025 configuration from
 * the unit's tolerance type and attaches it and the pressure range to a new or cloned profile.
 * InitNewCalibrationProfileViewModel loads the test-item list and selects the first item.
 * Selecting an item sets the allowed set-point count bounds. Save refreshes and range-checks every
 * item before closing, and the point-profile overrides are emptied because there are no
 * profile-level points.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class PressureControllerCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        #region private field

        /// <summary>
        /// True when the profile range is bipolar, so negative set-point counts apply.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;

        private ObservableCollection<CalibrationPointDivisionMethod>
            _PointDivisionMethodList;

        private ObservableCollection<TestItemCalibrationPointSettings>
            _TestItemPointProfileList;

        /// <summary>
        /// The test item whose points are being edited; changing it commits the previous one and
        /// resets count bounds.
        /// </summary>
        private TestItemCalibrationPointSettings _SelectedTestItem;

        #endregion

        #region Properties:字段

        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value); }
        }

        /// <summary>
        /// 点检定项目数据源
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get
            {
                return _PointDivisionMethodList;
            }
            set
            {
                SetPropertyValue(ref _PointDivisionMethodList, value);
            }
        }

        /// <summary>
        /// UUT配置
        /// </summary>
        UUTConfiguration Configuration { get; set; }


        public ObservableCollection<TestItemCalibrationPointSettings> TestItemPointProfileList
        {
            get { return _TestItemPointProfileList; }
            set { SetPropertyValue(ref _TestItemPointProfileList, value); }
        }

        public TestItemCalibrationPointSettings SelectedTestItem
        {
            get { return _SelectedTestItem; }
            set
            {
                // The old item's RefreshData runs before the change is checked, so it runs even
                // when the same item is chosen again.
                if (_SelectedTestItem != null)
                    _SelectedTestItem.RefreshData();

                if (SetPropertyValue(ref _SelectedTestItem, value))
                {
                    if (value != null)
                    {
                        // The control response time item allows 1–5 positive and 0–5 negative
                        // points; every other item allows 2–100 and 1–100. A null selection leaves
                        // the previous bounds in place.
                        if (value.TestItemID.Equals(PressureControllerCalibrationProfile.ControlResponseTimeTestItemID))
                        {
                            IsSelectedResponseTimeTestItem = true;

                            SetPointNumberMaximum = 5;
                            SetPointNumberMinimum = 1;

                            NegativeSetPointNumberMaximum = 5;
                            NegativeSetPointNumberMinimum = 0;
                        }
                        else
                        {
                            IsSelectedResponseTimeTestItem = false;

                            SetPointNumberMaximum = 100;
                            SetPointNumberMinimum = 2;

                            NegativeSetPointNumberMaximum = 100;
                            NegativeSetPointNumberMinimum = 1;
                        }
                    }
                }
            }
        }

        private bool _IsSelectedResponseTimeTestItem = false;
        public bool IsSelectedResponseTimeTestItem
        {
            get { return _IsSelectedResponseTimeTestItem; }
            set { SetPropertyValue(ref _IsSelectedResponseTimeTestItem, value); }
        }

        private int _SetPointNumberMaximum = 0;
        public int SetPointNumberMaximum
        {
            get { return _SetPointNumberMaximum; }
            set { SetPropertyValue(ref _SetPointNumberMaximum, value); }
        }

        private int _SetPointNumberMinimum = 0;
        public int SetPointNumberMinimum
        {
            get { return _SetPointNumberMinimum; }
            set { SetPropertyValue(ref _SetPointNumberMinimum, value); }
        }

        private int _NegativeSetPointNumberMaximum = 0;
        public int NegativeSetPointNumberMaximum
        {
            get { return _NegativeSetPointNumberMaximum; }
            set { SetPropertyValue(ref _NegativeSetPointNumberMaximum, value); }
        }

        private int _NegativeSetPointNumberMinimum = 0;
        public int NegativeSetPointNumberMinimum
        {
            get { return _NegativeSetPointNumberMinimum; }
            set { SetPropertyValue(ref _NegativeSetPointNumberMinimum, value); }
        }

        #endregion

        #region Loaded

        public PressureControllerCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile,
            bool isCanSave)
        {

            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.PressureControllerCalibrationProfileView";


            IsEnableSave = isCanSave;

            PressureRange UUTPressureRange = new PressureRange(new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
                                                new Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));

            // Replaced just below; FirstOrDefault yields null when no configuration of the
            // required standard exists.
            UUTConfiguration UUTConfig = new UUTConfiguration();

            // Verification-level tolerance takes the JJG configuration; every other tolerance type
            // takes the ISO17025 one.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                UUTConfig = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(
                    t => t.StandardType == IndustryStandardType.JJG).
                     FirstOrDefault();///按参考误差的是检定规程的项目
            }
            else
            {
                UUTConfig = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(
                    t => t.StandardType == IndustryStandardType.ISO17025).
                     FirstOrDefault();
            }


            // Any profile that is not a controller profile, including null, is replaced by a new
            // one. Only a new profile gets its test items created by InitializeTestItemProfile.
            if ((profile as PressureControllerCalibrationProfile) == null)
            {
                profile = new PressureControllerCalibrationProfile();

                profile.UUTConfiguration = UUTConfig;
                (profile as PressureCalibrationProfile).Range = UUTPressureRange;

                (profile as PressureControllerCalibrationProfile).InitializeTestItemProfile(profile.UUTConfiguration, UUT);
            }
            else
            {
                // A clone keeps its test items, but its configuration and range are overwritten
                // with values derived from the current unit.
                profile = profile.Clone() as CalibrationProfileBase;

                profile.UUTConfiguration = UUTConfig;
                (profile as PressureCalibrationProfile).Range = UUTPressureRange;
            }

            InitNewCalibrationProfileViewModel(profile as PressureControllerCalibrationProfile, UUT);
        }


        /// <summary>
        /// Profile must be assigned before GetSetPointItemList runs, since that call receives
        /// Profile.UUTConfiguration. The division method is always forced to symmetric here.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(PressureControllerCalibrationProfile profile, DomainModel.UUT uut)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(
                    CalibrationPointDivisionMethod.GetDataNew());

            Configuration = profile.UUTConfiguration;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            Profile = profile;

            TestItemPointProfileList = (Profile as PressureControllerCalibrationProfile).GetSetPointItemList(uut, Profile.UUTConfiguration);

            // Selecting the first item goes through the SelectedTestItem setter, which sets the
            // count bounds for the view.
            if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
                SelectedTestItem = TestItemPointProfileList[0];

            IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Bipolar;

            Profile.RoundSetPoint(Profile.Points);
        }
        #endregion

        #region Command Implement

        /// <summary>
        /// Works out the expected point count for the selected item and regenerates its points only
        /// when the current count differs. For example, a bipolar range with 5 positive and 3
        /// negative points expects 8; an item holding 6 points is regenerated.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (SelectedTestItem != null)
            {
                int count = 0;
                // Positive and negative ranges use only SetPointNumber; for any other range type
                // the count stays 0.
                if ((Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.Positive)
                {
                    count = SelectedTestItem.SetPointNumber;
                }
                else if ((Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.Negative)
                {
                    count = SelectedTestItem.SetPointNumber;
                }
                else if ((Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.Bipolar)
                {
                    count = SelectedTestItem.SetPointNumber + SelectedTestItem.NegativeSetPointNumber;
                }

                if (count != SelectedTestItem.Points.Count)
                {
                    (Profile as PressureControllerCalibrationProfile).AutoDivideSetPoints(SelectedTestItem);
                }
            }
        }

        /// <summary>
        /// Regenerates every test item's points unconditionally, unlike OnSetPointNumberChanged,
        /// which touches only the selected item and only on a count mismatch.
        /// </summary>
        public override void OnSetPointNumberChangedResetAllItemsSetPoints()
        {
            if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
            {
                foreach (var item in TestItemPointProfileList)
                {
                    (Profile as PressureControllerCalibrationProfile).AutoDivideSetPoints(item);
                }
            }
        }

        /// <summary>
        /// Items are checked in order. The first item whose RefreshData returns false ends Save
        /// with no message here, and the first item with out-of-range points ends it with an error
        /// naming that item.
        /// </summary>
        public override void Save()
        {
            if (TestItemPointProfileList != null)
            {
                foreach (var item in TestItemPointProfileList)
                {
                    if (!item.RefreshData())
                        return;

                    if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                    {
                        string unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();

                        List<string> output_stepRange = new List<string>(); //输出不在量程内的阶跃点
                        foreach (var o in item.Points)
                        {
                            // Step-range points are checked at both their up and down pressures,
                            // so one point can add two entries to the error list.
                            if (o is StepRangeCalbrationPointInfo)
                            {
                                if ((Profile as PressureCalibrationProfile).Range.Contains(new Pressure((o as StepRangeCalbrationPointInfo).StepRangeUp, unit)) == false)
                                    output_stepRange.Add((o as StepRangeCalbrationPointInfo).BindingStepRangeUp);

                                if ((Profile as PressureCalibrationProfile).Range.Contains(new Pressure((o as StepRangeCalbrationPointInfo).StepRangeDown, unit)) == false)
                                    output_stepRange.Add((o as StepRangeCalbrationPointInfo).BindingStepRangeDown);
                            }
                            else
                            {
                                if ((Profile as PressureCalibrationProfile).Range.Contains(new Pressure(o.SetPoint, unit)) == false)
                                    output_stepRange.Add(o.BindingSetPoint);
                            }
                        }

                        if (output_stepRange.Count > 0)
                        {
                            ACalMessageBox.ShowError(
                       string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_TESTITEMSETPOINTERROR"), item.TestItemName) + System.Environment.NewLine +
                       string.Join(
                           ",",
                           output_stepRange
                           ));
                            return;
                        }
                    }
                }
            }

            // Builds a comma-joined string of the profile-level bound set points.
            string points = string.Empty;
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                if (i == 0)
                    points = Profile.Points[i].BindingSetPoint.ToString();
                else
                    points = points + "," + Profile.Points[i].BindingSetPoint.ToString();
            }

            // Closes with a true result; there is no separate save step, because the points are
            // held in the test items.
            RaiseCloseRequest(true);
        }


        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion

        /// <summary>
        /// Always true, so base validation is bypassed; Save does its own checks.
        /// </summary>
        public override bool CanSave()
        {
            return true;
        }

        public override void UpdateProfilePoints()
        {
            //PressureController的points在各个测试项目中
        }

        /// <summary>
        /// Empty override, so no base point-profile saving or setup runs for controllers.
        /// </summary>
        public override void SavePointProfile()
        {
        }

        public override void InitPointProfileVM()
        {
        }
    }
}
