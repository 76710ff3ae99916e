/*
 * Builds, reloads and saves aneroid barometer test data for one unit under test in a JJG272_2024
 * test program. InitializeTestData and InitializeOtherItemTestData prepare the measured data and
 * the other-check data, and both load calibration items filtered by the unit's service condition.
 * EditUUTInfo saves a pre-edit state in _tempUUTBaseInfo, so it must run before
 * IsIndictorInfoChange, which compares against that state. SetCalRecordData reloads the stored
 * record and merges new results into its As-Found or As-Left data through
 * WriteNewDataToOldTestData, which recalculates the merged data.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.Linq;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    public class JJG272_2024_AneroidBarometerTestPanelViewModel : UUTTestPanelViewModelBase
    {
        public JJG272_2024_AneroidBarometerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            SetTemperatureCoefficientCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetTemperatureCoefficient);
        }

        public Cal2.Windows.Interfaces.IDelegateCommand SetTemperatureCoefficientCommand { get; private set; }

        private void SetTemperatureCoefficient()
        {
            // Parsing uses the current culture, and text that fails to parse leaves the stored
            // coefficient unchanged rather than clearing it.
            var jja272TestData = UUTTestData as JJG272_2024_TestData; double temperatureCoefficient;
            if (double.TryParse(jja272TestData.TemperatureCoefficientString, out temperatureCoefficient))
            {
                jja272TestData.TemperatureCoefficient = temperatureCoefficient;
            }
        }

        public override void InitializeTestData()
        {
            // Without a profile nothing is built or reloaded, so UUTTestData keeps whatever it
            // held.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var gaugeInfo = UUTInfo as AneroidBarometerInfo;

                if (UUTTestData == null)
                {
                    UUTTestData = new JJG272_2024_TestData(gaugeInfo, TestProgramViewModel.CalibrationProfile);
                }
                else
                {
                    // Existing data keeps its entered values and is only pointed at the current
                    // profile.
                    UUTTestData.Profile = TestProgramViewModel.CalibrationProfile;
                }
                UUTUnitString = gaugeInfo.Range.Down.SUnit;
                // Only configured items whose ServiceCondition equals the barometer's are passed
                // on, wrapped in a new ObservableCollection.
                UUTTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == gaugeInfo.ServiceCondition)));
            }
        }
        public override void InitializeOtherItemTestData()
        {
            var gaugeInfo = UUTInfo as AneroidBarometerInfo;
            // A missing record, or one with neither data set, gets blank data; otherwise As-Left
            // data is preferred over As-Found.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new JJG272_2024_TestData(gaugeInfo, TestProgramViewModel.CalibrationProfile);
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }
            // Reused record data is given the current barometer info before its items are
            // reloaded.
            OtherItemTestData.UUTInfo = gaugeInfo;
            OtherItemTestData.InitialCalibrationItems(new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == gaugeInfo.ServiceCondition)));
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The info is rebuilt through BuildInfo and LoadUUTInfo, and a second rebuild is
            // stored in _tempUUTBaseInfo as the pre-edit state read by IsIndictorInfoChange.
            var gaugeInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as AneroidBarometerInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(gaugeInfo.BuildInfo());
            var uut = (_tempUUTBaseInfo as AneroidBarometerInfo).ConvertToUUT();
            // Carries the unit's saved profile data into the UUT shown in the dialog.
            if (UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            var viewModel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            var result = ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            // Only a confirmed dialog sets dialogResult; a cancelled or closed dialog leaves it as
            // passed in.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                gaugeInfo = UUTBaseInfo.CreateInstance(uut) as AneroidBarometerInfo;
                // If the edited UUT does not yield an AneroidBarometerInfo, dialogResult stays
                // true but UUTInfo is unchanged and the base handling is skipped.
                if (gaugeInfo != null)
                {
                    UUTInfo = gaugeInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }
        /// <summary>
        /// Depends on _tempUUTBaseInfo set by EditUUTInfo; returns true when any of the five
        /// compared fields differ, and every comparison runs.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            var info1 = _tempUUTBaseInfo as AneroidBarometerInfo; var info2 = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as AneroidBarometerInfo;
            bool value = false;
            if (info1.AneroidBarometerType != info2.AneroidBarometerType)
                value = true;
            if (info1.ServiceCondition != info2.ServiceCondition)
                value = true;
            if (info1.Range != info2.Range)
                value = true;
            if (info1.Resolution != info2.Resolution)
                value = true;
            if (info1.SubUUTType.UUTTypeID != info2.SubUUTType.UUTTypeID)
                value = true;

            return value;
        }

        public override void SetUUTDataFormat()
        {
            var estimateAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;
            var gaugeInfo = UUTInfo as AneroidBarometerInfo;
            // Example: a resolution of 0.1 and an estimated accuracy of 0.1 give 0.01, rounded to
            // seven places to drop floating-point noise.
            var minCalibrationUnit = System.Math.Round(gaugeInfo.Resolution * estimateAccuracy, 7);
            var digit = Util.DecimalDigitsRound.GetDataDigits(minCalibrationUnit);
            // Holds formats for 0 through 7 decimals, matching the seven-place rounding above; if
            // digit is 2 the format is "0.00".
            string[] precisionStringArray = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // A rounded string such as "0.01" becomes the interval ".01".
            UUTDataInputInterval = Util.DecimalDigitsRound.Round(minCalibrationUnit, digit).Replace("0.", ".");
            UUTDataInputFormat = precisionStringArray[digit];
        }

        public override void SetCalRecordData(TestDataType dataType)
        {
            if (CalRecord != null)
            {
                // Reloads the saved record from SourceCalData so the merge starts from stored
                // As-Found and As-Left data; if nothing loads, the in-memory data is used.
                var oldCalRecord = DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(CalRecord.SourceCalData);
                if (oldCalRecord != null)
                {
                    CalRecord.AsFoundData = oldCalRecord.AsFoundData;
                    CalRecord.AsLeftData = oldCalRecord.AsLeftData;
                }


                var newTestData = UUTTestData as JJG272_2024_TestData;
                if (IsCalibrationMode)
                {
                    // In calibration mode As-Found is written when chosen or when neither option
                    // is chosen, and As-Left only when chosen, so both can be written.
                    if (IsAsFoundSaveOption ||
                        (!IsAsFoundSaveOption && !IsAsLeftSaveOption))
                    {
                        var oldTestData = CalRecord.AsFoundData as JJG272_2024_TestData;
                        // Stored data of this type is merged with the new results; otherwise the
                        // new data replaces it.
                        if (oldTestData != null)
                            CalRecord.AsFoundData = WriteNewDataToOldTestData(newTestData, oldTestData);
                        else
                            CalRecord.AsFoundData = newTestData;
                    }
                    if (IsAsLeftSaveOption)
                    {
                        var oldTestData = CalRecord.AsLeftData as JJG272_2024_TestData;
                        if (oldTestData != null)
                            CalRecord.AsLeftData = WriteNewDataToOldTestData(newTestData, oldTestData);
                        else
                            CalRecord.AsLeftData = newTestData;
                    }
                }
                else
                {
                    // Outside calibration mode results always go to As-Found.
                    var oldTestData = CalRecord.AsFoundData as JJG272_2024_TestData;
                    if (oldTestData != null)
                        CalRecord.AsFoundData = WriteNewDataToOldTestData(newTestData, oldTestData);
                    else
                        CalRecord.AsFoundData = newTestData;
                }
            }
        }

        JJG272_2024_TestData WriteNewDataToOldTestData(JJG272_2024_TestData newTestData, JJG272_2024_TestData oldTestData)
        {
            JJG272_2024_TestData oldCalRecordTestData = null;
            if (oldTestData != null)
            {
                // Works on the result of Clone, and that result is what is returned and stored.
                oldCalRecordTestData = oldTestData.Clone() as JJG272_2024_TestData;

                // The names are reversed: newTestProfile is the profile written to, and
                // oldTestProfile is the new data's profile read from.
                var newTestProfile = oldCalRecordTestData.Profile as AneroidBarometerCalibrationProfile;
                var oldTestProfile = newTestData.Profile as AneroidBarometerCalibrationProfile;
                var vm = TestProgramViewModel as JJG272_2024_AneroidBarometerTestProgramViewModel;

                // The manual-coefficient flag and the coefficient always come from the new data.
                newTestProfile.IsManualInputTemperatureCoefficient = oldTestProfile.IsManualInputTemperatureCoefficient;
                newTestProfile.TemperatureCoefficient = oldTestProfile.TemperatureCoefficient;
                // Each test item and its results are copied only when shown in the new profile and
                // marked done on the program view model; for example, if only barometric error was
                // done, only SetPointResult is replaced.
                if (oldTestProfile.TestItemOfTemperatureCoefficient.IsShowTestItem && vm.IsDoneTestItemOfTemperatureCoefficient)
                {
                    newTestProfile.TestItemOfTemperatureCoefficient = oldTestProfile.TestItemOfTemperatureCoefficient;
                    oldCalRecordTestData.TemperatureCoefficientResult = newTestData.TemperatureCoefficientResult;
                }

                if (oldTestProfile.TestItemOfBarometricError.IsShowTestItem && vm.IsDoneTestItemOfBarometricError)
                {
                    newTestProfile.TestItemOfBarometricError = oldTestProfile.TestItemOfBarometricError;
                    oldCalRecordTestData.SetPointResult = newTestData.SetPointResult;
                }
                if (oldTestProfile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem && vm.IsDoneTestItemOfSupplementaryCorrectionValue)
                {
                    newTestProfile.TestItemOfSupplementaryCorrectionValue = oldTestProfile.TestItemOfSupplementaryCorrectionValue;
                    oldCalRecordTestData.SupplementaryCorrectionValueResult = newTestData.SupplementaryCorrectionValueResult;
                }
                // Appearance and other checks come from OtherItemTestData when present, else from
                // the new data.
                var otherTestData = OtherItemTestData != null ? OtherItemTestData as JJG272_2024_TestData : newTestData;
                oldCalRecordTestData.TestItemOfAppearanceCheck = otherTestData.TestItemOfAppearanceCheck;
                oldCalRecordTestData.TestItemOfAppearanceCheckWithCode = otherTestData.TestItemOfAppearanceCheckWithCode;
                oldCalRecordTestData.TestItemOfOtherCheck = otherTestData.TestItemOfOtherCheck;
                oldCalRecordTestData.TestItemOfOtherCheckWithCode = otherTestData.TestItemOfOtherCheckWithCode;

                // Mapping and calculation run after all copies so derived values match the merged
                // inputs.
                oldCalRecordTestData.DataMapping();
                oldCalRecordTestData.Calculate();
            }
            // Returns null only when oldTestData is null, which SetCalRecordData never passes.
            return oldCalRecordTestData;
        }
        public override void ImportOtherItemTestData()
        {
            // Without other-item data nothing is imported.
            if (OtherItemTestData != null)
            {
                if (UUTTestData == null)
                {
                    // The profile falls back from the program's profile, to one built from the
                    // unit's stored profile data, to an empty PressureCalibrationProfile.
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (UUTInfo.UUT != null && UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);
                            // Only a profile of a derived type gets environment info, the current
                            // time as its date and the logged-in user as verifier.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                DataAccess.GlobalDAO.GetEnvironmentInfo(profile);
                                profile.CalibrationDate = System.DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    UUTTestData = new JJG272_2024_TestData(UUTInfo as AneroidBarometerInfo, profile);
                }
                // Imports into the existing test data or the data just created above.
                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }
    }
}
