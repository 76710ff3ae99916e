/*
 * Supplies the view-model side of a thermohygrometer data program whose test data is
 * JJF1076_2020_TestData. A new record gets a fresh DigitalThermohygrometerInfo and a "new record"
 * title, and an opened record gets an "edit record" title. When defaults are applied, the test
 * data first takes the record's UUT info and decimal digits, then its temperature and humidity
 * indication points. NewTestData builds no new object: it re-initializes the points of the
 * record's as-found data and returns that same object.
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
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for every import, so each open data program
    /// keeps its own record state; the export name is the key this view model is found by.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1076_2020_DataProgramViewModel")]
    public class JJF1076_2020_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region Const
        #endregion

        #region Field
        /// <summary>
        /// Holds the view key set in the constructor; it equals the name
        /// JJF1076_2020_DataProgramView exports itself under, which ties this view model to that
        /// window.
        /// </summary>
        private string _View = string.Empty;
        #endregion

        #region PublicProperty
        public override string View
        {
            get { return this._View; }
        }

        #region RecordType
        /// <summary>
        /// Concrete test data type of this program; SetDefaultValue and NewTestData cast to the
        /// same type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJF1076_2020_TestData);
            }
        }
        #endregion
        #endregion

        #region 构造函数
        public JJF1076_2020_DataProgramViewModel()
        {
            this._View = "Cal2UI_ThermohygrometerDataProgram_JJF1076_2020_DataProgramView";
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

            // Localized title for a record being created; CreateByCalibrationRecord uses the edit
            // title instead.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_NEW_DIGITALRECORD");
        }
        #endregion

        #region 根据CalRecord
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.CreateByCalibrationRecord(record);
            // Set after the base call, so an opened record ends up with the edit title.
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

            var data = testData as JJF1076_2020_TestData;
            // Order kept here: UUT info first, then decimal digits, then the point defaults for
            // both collections of the indication item.
            data.UUTInfo = this.CalRecord.UUTInfo;
            data.InitializeDecimalDigits();


            if (data != null)
            {
                SetPointsDefualtValue(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint, true);
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);

            }
        }
        #endregion

        #region 新建测试数据
        /// <summary>
        /// 新建测试数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // dataType is not read, so every call works on the as-found data; when that is null
            // nothing is initialized and null is returned.
            if (this.CalRecord.AsFoundData != null)
            {
                var data = this.CalRecord.AsFoundData as JJF1076_2020_TestData;
                InitialPoints(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint);
                InitialPoints(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);

            }
            return this.CalRecord.AsFoundData;
        }

        #endregion
        #endregion
    }
}
