/*
 * Supplies the view-model side of a thermohygrometer data program whose test data is
 * JJG499_2021_TestData. A new record gets a fresh DigitalThermohygrometerInfo, a "new record"
 * title and a default unit picked from the selected unit list, and an opened record gets an "edit
 * record" title. When defaults are applied, the test data takes the record's UUT info and decimal
 * digits, then temperature and humidity indication points and the humidity points of the
 * response-time item. NewTestData re-initializes those three collections on the record's as-found
 * data and returns that same object.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import; the export name is the key this
    /// view model is found by.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG499_2021_DataProgramViewModel")]
    public class JJG499_2021_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region Const
        #endregion

        #region Field
        /// <summary>
        /// Holds the view key set in the constructor; it equals the name
        /// JJG499_2021_DataProgramView exports itself under.
        /// </summary>
        private string _View = string.Empty;
        #endregion

        #region PublicProperty
        public override string View
        {
            get { return this._View; }
        }
        #region RecordType
        public override Type TestDataReflectionType
        {
            get
            {
                // The casts in SetDefaultValue and NewTestData expect this same type.
                return typeof(JJG499_2021_TestData);
            }
        }
        #endregion
        #endregion

        #region 构造函数
        public JJG499_2021_DataProgramViewModel()
        {
            this._View = "Cal2UI_ThermohygrometerDataProgram_JJG499_2021_DataProgramView";
        }
        #endregion

        #region Method

        #region 初始化
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Assigned before the base call, so the base initialization already finds a digital
            // thermohygrometer info on the record.
            record.UUTInfo = new DigitalThermohygrometerInfo();
            base.InitializeCalibrationRecord(record);

            // CalRecord and SelectedUnitList are read only after the base call. The record's
            // default unit becomes the first entry whose DefaultUnit is 0, or the default value
            // when none matches.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_NEW_DIGITALRECORD");
            //设置记录默认单位
            this.CalRecord.DefaultUnit = this.SelectedUnitList.FirstOrDefault(t => t.DefaultUnit == 0);
        }
        #endregion

        #region 根据CalRecord
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.CreateByCalibrationRecord(record);
            // Set after the base call; an opened record keeps its own default unit because this
            // path does not assign one.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_EDIT_DIGITALRECORD");
        }
        #endregion

        #region 设置测试数据默认值
        /// <summary>
        /// 设置测试数据默认值
        /// </summary>
        /// <param name="testData">要设置的测试数据</param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // A null argument leaves everything unchanged.
            if (testData == null)
            {
                return;
            }

            var data = testData as JJG499_2021_TestData;
            // UUT info and decimal digits are set before any points are defaulted.
            data.UUTInfo = this.CalRecord.UUTInfo;
            data.InitializeDecimalDigits();
            

            if (data != null)
            {
                SetPointsDefualtValue(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint, true);
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
                // The response-time item takes humidity points only, in addition to the two
                // indication collections.
                SetPointsDefualtValue(data.TestItemForResponseTime.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
            }
        }
        #endregion

        #region 新建测试数据
        /// <summary>
        /// 新建测试数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // dataType is not read; with no as-found data nothing is initialized and null is
            // returned.
            if (this.CalRecord.AsFoundData != null)
            {
                var data = this.CalRecord.AsFoundData as JJG499_2021_TestData;
                // Re-initializes the same three collections SetDefaultValue fills, in the same
                // order.
                InitialPoints(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint);
                InitialPoints(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
                InitialPoints(data.TestItemForResponseTime.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
            }
            return this.CalRecord.AsFoundData;
        }
        #endregion
        #endregion
    }
}
