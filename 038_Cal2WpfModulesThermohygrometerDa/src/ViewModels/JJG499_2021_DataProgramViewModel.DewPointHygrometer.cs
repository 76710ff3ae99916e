/*
 * Handles dew-point hygrometer records that use JJG499_2021 test data and works only with the
 * indication test item. Creating or opening a record attaches DewPointHygrometerInfo and sets a
 * localized title. SetDefaultValue copies the record's current UUT info into the test data, then
 * fills temperature points as dew-point points and humidity points as single humidity points.
 * NewTestData re-initializes the as-found temperature collection as dew-point points and returns
 * that same object.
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
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    /// <summary>
    /// 露点湿度计
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG499_2021_DataProgramViewModel")]
    public class JJG499_2021_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region Constructors

        public JJG499_2021_DataProgramViewModel()
        {
            _View = "Cal2UI_ThermohygrometerDataProgram_JJG499_2021_DataProgramView";
        }

        #endregion

        #region Properties

        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Reports the same type that SetDefaultValue and NewTestData cast their data to.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG499_2021_TestData);
            }
        }

        #endregion

        #region Field

        private string _View = string.Empty;

        #endregion

        #region Method

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Set before the base call, so a new record always starts with dew-point hygrometer
            // info.
            record.UUTInfo = new DewPointHygrometerInfo();
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_NEW_DEWPOINTRECORD");
        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.CreateByCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_EDIT_DEWPOINTRECORD");
        }

        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            var data = testData as JJG499_2021_TestData;
            // Copies the record's current UUT info into the test data before the digits are
            // initialized.
            data.UUTInfo = CalRecord.UUTInfo;//必须实时赋值，因为UUT信息被认为修改了之后，在这里被放到下次的计量里面了,showroom项目含此问题
            data.InitializeDecimalDigits();
            if (data != null)
            {
                // The temperature collection holds dew-point points here, not plain temperature
                // points.
                SetPointsDefualtValue(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.DewpointPoint, true);
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.SingleHumidityPoint, true);
            }
        }

        #endregion
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase NewTestData(Cal2.DomainModel.Calibration.TestData.TestDataType dataType)
        {
            // Returns the as-found data object itself for any dataType, or null when there is
            // none.
            if (CalRecord.AsFoundData != null)
            {
                JJG499_2021_TestData d = CalRecord.AsFoundData as JJG499_2021_TestData;
                this.InitialPoints(d.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.DewpointPoint);
            }
            return CalRecord.AsFoundData;
        }
    }
}
