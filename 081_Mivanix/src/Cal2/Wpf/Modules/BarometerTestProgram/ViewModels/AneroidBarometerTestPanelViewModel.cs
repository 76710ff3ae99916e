/*
 * Drives calibration data for an aneroid barometer under test, keeping a JJG272_2007_TestData for
 * the live run and a second one for the "other" check items. InitializeTestData and
 * InitializeOtherItemTestData build or reuse both sets, and filter the configured calibration
 * items by the barometer's service condition. EditUUTInfo keeps a snapshot of the info as it was
 * before editing, and IsIndictorInfoChange compares against that snapshot, so it needs EditUUTInfo
 * to have run first. SetCalRecordData reloads the stored record and merges the live data into its
 * as-found and as-left sets through WriteNewDataToOldTestData.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.Device.Base;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    public class AneroidBarometerTestPanelViewModel : UUTTestPanelViewModelBase
    {
        public AneroidBarometerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The command parses the text the user typed and copies it into the numeric
            // temperature coefficient.
            this.SetTemperatureCoefficientCommand = new DelegateCommand(new Action(this.SetTemperatureCoefficient));
        }

        public IDelegateCommand SetTemperatureCoefficientCommand { get; private set; }

        private void SetTemperatureCoefficient()
        {
            var data = this.UUTTestData as JJG272_2007_TestData;
            double value;
            // If the text does not parse, such as "abc" or an empty string, the previous numeric
            // value is kept.
            if (double.TryParse(data.TemperatureCoefficientString, out value))
            {
                data.TemperatureCoefficient = value;
            }
        }

        public override void InitializeTestData()
        {
            // Without a calibration profile nothing is built, so the test data stays null or keeps
            // its old profile.
            if (this.TestProgramViewModel.CalibrationProfile != null)
            {
                AneroidBarometerInfo pGaugeInfo = this.UUTInfo as AneroidBarometerInfo;
                if (this.UUTTestData == null)
                {
                    this.UUTTestData = new JJG272_2007_TestData(pGaugeInfo, this.TestProgramViewModel.CalibrationProfile);
                }
                else
                {
                    // Existing test data is kept and only gets the current profile, so readings
                    // already entered survive a change of profile.
                    this.UUTTestData.Profile = this.TestProgramViewModel.CalibrationProfile;
                }

                this.UUTUnitString = pGaugeInfo.Range.Down.SUnit;
                // Only items whose ServiceCondition matches the barometer's own service condition
                // are passed on.
                this.UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(
                        this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        public override void InitializeOtherItemTestData()
        {
            AneroidBarometerInfo pGaugeInfo = this.UUTInfo as AneroidBarometerInfo;
            // A fresh data set is built only when there is no record or the record holds neither
            // as-left nor as-found data. Otherwise as-left data is preferred over as-found data.
            if (this.CalRecord == null || (this.CalRecord.AsLeftData == null && this.CalRecord.AsFoundData == null))
            {
                this.OtherItemTestData = new JJG272_2007_TestData(pGaugeInfo, this.TestProgramViewModel.CalibrationProfile);
            }
            else
            {
                if (this.CalRecord.AsLeftData != null)
                    this.OtherItemTestData = this.CalRecord.AsLeftData;
                else if (this.CalRecord.AsFoundData != null)
                    this.OtherItemTestData = this.CalRecord.AsFoundData;
            }
            // The UUT info is reassigned even when the data came from a stored record, so that it
            // matches the barometer being tested now.
            this.OtherItemTestData.UUTInfo = pGaugeInfo;
            this.OtherItemTestData.InitialCalibrationItems(
                new ObservableCollection<CalibrationItem>(this.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // Two rounds of BuildInfo and LoadUUTInfo give two separate objects. tempInfo is a
            // working copy, and _tempUUTBaseInfo is the pre-edit snapshot that
            // IsIndictorInfoChange later reads.
            AneroidBarometerInfo tempInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as AneroidBarometerInfo;
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(tempInfo.BuildInfo());
            Cal2.DomainModel.UUT tempUut = ((AneroidBarometerInfo)this._tempUUTBaseInfo).ConvertToUUT();
            // The profile data on the UUT is carried over so the edit dialog opens with it.
            if (this.UUTInfo.UUT != null)
                tempUut.CalProfileData = this.UUTInfo.UUT.CalProfileData;

            EditUUTViewModel editUUTVM = new EditUUTViewModel(tempUut, null, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            bool? dialogResult2 = ModuleManager.Instance.ShowView(this._uiVisualizer, "EditUUTView", editUUTVM, this.TestProgramViewModel.View, TestProgramViewModel.MyWindow);

            // dialogResult is set only when the dialog returns true, and otherwise keeps the value
            // the caller passed in. If the edited UUT does not yield an AneroidBarometerInfo,
            // dialogResult is still true but UUTInfo is not replaced.
            if (dialogResult2 == true)
            {
                dialogResult = true;
                tempInfo = UUTBaseInfo.CreateInstance(tempUut) as AneroidBarometerInfo;
                if (tempInfo != null)
                {
                    this.UUTInfo = tempInfo;
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        public override bool IsIndictorInfoChange()
        {
            AneroidBarometerInfo oldInfo = this._tempUUTBaseInfo as AneroidBarometerInfo;
            // The current info is rebuilt through BuildInfo and LoadUUTInfo, so both sides of the
            // comparison come from the same loading path.
            AneroidBarometerInfo newInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as AneroidBarometerInfo;

            bool isChange = false;
            // Any one difference among type, service condition, range, resolution or sub-type ID
            // makes the result true.
            if (oldInfo.AneroidBarometerType != newInfo.AneroidBarometerType) isChange = true;
            if (oldInfo.ServiceCondition != newInfo.ServiceCondition) isChange = true;
            if (oldInfo.Range != newInfo.Range) isChange = true;
            if (oldInfo.Resolution != newInfo.Resolution) isChange = true;


            if (oldInfo.SubUUTType.UUTTypeID != newInfo.SubUUTType.UUTTypeID) isChange = true;

            return isChange;
        }

        public override void SetUUTDataFormat()
        {
            double defaultEstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;
            var info = this.UUTInfo as AneroidBarometerInfo;

            // The input step is the resolution scaled by the configured estimated accuracy. It is
            // rounded to seven places, which matches the longest entry in formats.
            double UUTDataInputInterval = Math.Round((double)info.Resolution * defaultEstimatedAccuracy, 7);

            int decimalDigits = DecimalDigitsRound.GetDataDigits(UUTDataInputInterval);

            string[] formats = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // The leading zero is dropped. For example, a rounded value of "0.02" is shown as
            // ".02".
            this.UUTDataInputInterval = DecimalDigitsRound.Round(UUTDataInputInterval, decimalDigits).Replace("0.", ".");
            // decimalDigits indexes formats, so it must lie between 0 and 7. For example, 2
            // selects "0.00".
            this.UUTDataInputFormat = formats[decimalDigits];
        }

        public override void SetCalRecordData(TestDataType dataType)
        {
            CalibrationRecord record = null;
            if (this.CalRecord != null)
            {
                // The stored record is reloaded from its source data so the merge starts from
                // saved values, not from objects edited in memory.
                record = CalibrationDataDAO.CreateCalibrationRecord(this.CalRecord.SourceCalData);

                if (record != null)
                {
                    this.CalRecord.AsFoundData = record.AsFoundData;
                    this.CalRecord.AsLeftData = record.AsLeftData;
                }

                var newTestData = this.UUTTestData as JJG272_2007_TestData;

                #region 是否InitialCalibrationData
                if (this.IsCalibrationMode)
                {
                    // Calibration mode with neither save option set still writes as-found data.
                    // With both options set, as-found and as-left are each written.
                    if (this.IsAsFoundSaveOption || (!this.IsAsFoundSaveOption && !this.IsAsLeftSaveOption))
                    {
                        var oldTestData = this.CalRecord.AsFoundData as JJG272_2007_TestData;
                        if(oldTestData != null)
                            this.CalRecord.AsFoundData = WriteNewDataToOldTestData(newTestData, oldTestData);
                        else
                            this.CalRecord.AsFoundData = newTestData;
                    }
                    if (this.IsAsLeftSaveOption)
                    {
                        var oldTestData = this.CalRecord.AsLeftData as JJG272_2007_TestData;
                        if (oldTestData != null)
                            this.CalRecord.AsLeftData = WriteNewDataToOldTestData(newTestData, oldTestData);
                        else
                            this.CalRecord.AsLeftData = newTestData;
                    }
                }
                else
                {
                    // Outside calibration mode only the as-found data is written.
                    var oldTestData = this.CalRecord.AsFoundData as JJG272_2007_TestData;
                    if (oldTestData != null)
                        this.CalRecord.AsFoundData = WriteNewDataToOldTestData(newTestData, oldTestData);
                    else
                        this.CalRecord.AsFoundData = newTestData;
                }

                #endregion
            }
        }

        /// <summary>
        /// Merges a new run into saved data by working on a clone of the saved set. Each test item
        /// and its result are replaced only if the new profile shows the item and the test program
        /// marks it as done. For example, if only barometric error was done, the saved
        /// temperature-coefficient and supplementary-correction results stay as they were.
        /// </summary>
        private JJG272_2007_TestData WriteNewDataToOldTestData(JJG272_2007_TestData newTestData, JJG272_2007_TestData oldTestData)
        {
            JJG272_2007_TestData tempTestData = null;
            if (oldTestData != null)
            {
                tempTestData = oldTestData.Clone() as JJG272_2007_TestData;

                var oldProfile = tempTestData.Profile as AneroidBarometerCalibrationProfile;
                var newProfile = newTestData.Profile as AneroidBarometerCalibrationProfile;

                var vm = this.TestProgramViewModel as AneroidBarometerTestProgramViewModel;
             
                // The temperature-coefficient settings are always taken from the new profile,
                // whether or not its item was run.
                oldProfile.IsManualInputTemperatureCoefficient = newProfile.IsManualInputTemperatureCoefficient;
                oldProfile.TemperatureCoefficient = newProfile.TemperatureCoefficient;

                //修改项点
                if (newProfile.TestItemOfTemperatureCoefficient.IsShowTestItem && vm.IsDoneTestItemOfTemperatureCoefficient)
                {
                    oldProfile.TestItemOfTemperatureCoefficient = newProfile.TestItemOfTemperatureCoefficient;
                    tempTestData.TemperatureCoefficientResult = newTestData.TemperatureCoefficientResult;
                }
                if (newProfile.TestItemOfBarometricError.IsShowTestItem && vm.IsDoneTestItemOfBarometricError)
                {
                    oldProfile.TestItemOfBarometricError = newProfile.TestItemOfBarometricError;
                    tempTestData.SetPointResult = newTestData.SetPointResult;
                }
                if (newProfile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem && vm.IsDoneTestItemOfSupplementaryCorrectionValue)
                {
                    oldProfile.TestItemOfSupplementaryCorrectionValue = newProfile.TestItemOfSupplementaryCorrectionValue;
                    tempTestData.SupplementaryCorrectionValueResult = newTestData.SupplementaryCorrectionValueResult;
                }

                //保留其他项目数据
                var tempOtherData = this.OtherItemTestData != null ? this.OtherItemTestData as JJG272_2007_TestData : newTestData;
                tempTestData.TestItemOfAppearanceCheck = tempOtherData.TestItemOfAppearanceCheck;
                tempTestData.TestItemOfOtherCheck= tempOtherData.TestItemOfOtherCheck;

                // The clone is remapped and recalculated so its derived results match the mix of
                // old and new items.
                tempTestData.DataMapping();

                tempTestData.Calculate();
            }
            return tempTestData;
        }

        public override void ImportOtherItemTestData()
        {
            if (this.OtherItemTestData != null)
            {
                if (this.UUTTestData == null)
                {
                    // PressureCalibrationProfile is the fallback when neither the test program nor
                    // the UUT provides a profile.
                    CalibrationProfileBase profile = new PressureCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null)
                    {
                        profile = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (this.UUTInfo.UUT != null && this.UUTInfo.UUT.CalProfileData != null)
                        {
                            profile = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTInfo.UUT.CalProfileData);

                            // Environment, date and verifier are filled in only when
                            // GetUUTCalibrationProfile returned a derived profile type, not the
                            // bare base class.
                            if (profile.GetType() != typeof(CalibrationProfileBase))
                            {
                                //加载环境条件信息
                                GlobalDAO.GetEnvironmentInfo(profile);

                                profile.CalibrationDate = DateTime.Now;
                                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }

                    this.UUTTestData = new JJG272_2007_TestData(this.UUTInfo as AneroidBarometerInfo, profile);
                }

                // Any existing UUTTestData is kept, and the other-item results are imported into
                // it.
                this.UUTTestData.ImportOtherItemTestData(this.OtherItemTestData);
            }
        }
    }
}
