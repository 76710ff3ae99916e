/*
 * Handles mechanical thermohygrometer records that use JJG205_2005 test data. Three commands each
 * place one test item of the current test data (indication, hysteresis or repeatability) into
 * SelectedTestItem. The runtime type of that selection then decides which item's temperature and
 * humidity collections SetDefaultValue fills and NewTestData re-initializes. With SelectedTestItem
 * still null, SetDefaultValue only refreshes UUT info and decimal digits, and NewTestData only
 * returns the as-found data. Creating or opening a record attaches MechanicalThermohygrometerInfo
 * and sets a localized title.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.MetrologyBase.Humiditys;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    /// <summary>
    /// 传统指针湿度计
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG205_2005_DataProgramViewModel")]
    public class JJG205_2005_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region Constructors

        public JJG205_2005_DataProgramViewModel()
        {
            _View = "Cal2UI_ThermohygrometerDataProgram_JJG205_2005_DataProgramView";
            // Each command only sets SelectedTestItem; nothing here refreshes set points.
            SelectIndicationCommand = new DelegateCommand(SelectIndication);
            SelectHysteresisCommand = new DelegateCommand(SelectHysteresis);
            SelectRepeatabilityCommand = new DelegateCommand(SelectRepeatability);
        }

        #endregion

        #region Properties

        public IDelegateCommand SelectIndicationCommand { get; private set; }

        public IDelegateCommand SelectHysteresisCommand { get; private set; }

        public IDelegateCommand SelectRepeatabilityCommand { get; private set; }

        public override string View
        {
            get
            {
                return _View;
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG205_2005_TestData);
            }
        }

        /// <summary>
        /// Typed as TestItemBase. SetDefaultValue and NewTestData test its runtime type, so an item
        /// of any other class matches none of their branches.
        /// </summary>
        public TestItemBase SelectedTestItem
        {
            get
            {
                return _SelectedTestItem;
            }
            set
            {
                SetPropertyValue(ref _SelectedTestItem, value, "SelectedTestItem");
            }
        }

        #endregion

        #region Field

        private string _View = string.Empty;

        /// <summary>
        /// Starts null, so no item's points are touched until a Select method runs.
        /// </summary>
        private TestItemBase _SelectedTestItem = null;

        #endregion

        #region Method

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Set before the base call, so a new record always starts with mechanical
            // thermohygrometer info.
            record.UUTInfo = new MechanicalThermohygrometerInfo();
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_NEW_MECHANICALRECORD");
        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.CreateByCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_EDIT_MECHANICALRECORD");
        }

        public void SelectIndication()
        {
            // Reads CalRecord.TestData; NewTestData uses only the type of this selection to pick
            // the matching item on the as-found data. A null TestData, or one of another type,
            // makes this line throw.
            SelectedTestItem = (CalRecord.TestData as JJG205_2005_TestData).TestItemOfIndication;
        }

        public void SelectHysteresis()
        {
            SelectedTestItem = (CalRecord.TestData as JJG205_2005_TestData).TestItemOfHysteresis;
        }

        public void SelectRepeatability()
        {
            SelectedTestItem = (CalRecord.TestData as JJG205_2005_TestData).TestItemOfRepeatability;
        }

        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            var data = testData as JJG205_2005_TestData;
            // Copies the record's current UUT info into the test data before the digits are
            // initialized.
            data.UUTInfo = CalRecord.UUTInfo;//必须实时赋值，因为UUT信息被认为修改了之后，在这里被放到下次的计量里面了,showroom项目含此问题
            data.InitializeDecimalDigits();
            if (data != null)
            {
                // Branches are chosen by the runtime type of SelectedTestItem, but the collections
                // passed come from data, not from the selected object.
                if (SelectedTestItem is JJG205_2005_IndictorTestItem)
                {
                    // Temperature points are passed before humidity points, and both use true as
                    // the last argument.
                    SetPointsDefualtValue(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint, true);
                    SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
                }
                if (SelectedTestItem is JJG205_2005_HysteresisTestItem)
                {
                    // Example: after SelectHysteresis, this branch fills TestItemOfHysteresis with
                    // default temperature and humidity points.
                    SetPointsDefualtValue(data.TestItemOfHysteresis.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint, true);
                    SetPointsDefualtValue(data.TestItemOfHysteresis.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
                }
                if (SelectedTestItem is JJG205_2005_RepeatabilityTestItem)
                {
                    SetPointsDefualtValue(data.TestItemOfRepeatability.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint, true);
                    SetPointsDefualtValue(data.TestItemOfRepeatability.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
                }
            }
        }

        #endregion
        /// <summary>
        /// Returns the as-found data object itself for any dataType, or null when there is none.
        /// </summary>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase NewTestData(Cal2.DomainModel.Calibration.TestData.TestDataType dataType)
        {
            if (CalRecord.AsFoundData != null)
            {
                JJG205_2005_TestData d = CalRecord.AsFoundData as JJG205_2005_TestData;
                // Same type tests as in SetDefaultValue, applied here to the as-found data rather
                // than to a passed-in object.
                if (SelectedTestItem is JJG205_2005_IndictorTestItem)
                {
                    // Temperature collections use TemperaturePoint and humidity collections use
                    // HumidityPoint, as in SetDefaultValue.
                    this.InitialPoints(d.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint);
                    this.InitialPoints(d.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
                }
                if (SelectedTestItem is JJG205_2005_HysteresisTestItem)
                {
                    this.InitialPoints(d.TestItemOfHysteresis.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint);
                    this.InitialPoints(d.TestItemOfHysteresis.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
                }
                if (SelectedTestItem is JJG205_2005_RepeatabilityTestItem)
                {
                    this.InitialPoints(d.TestItemOfRepeatability.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint);
                    this.InitialPoints(d.TestItemOfRepeatability.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
                }
            }
            return CalRecord.AsFoundData;
        }
    }
}
