/*
 * Supplies the view-model side of a thermohygrometer data program whose test data is
 * JJG003_2011_TestData, which works with humidity points only. A new record gets a fresh
 * DigitalThermohygrometerInfo and a "new record" title, and an opened record gets an "edit record"
 * title. When defaults are applied, the test data takes the record's UUT info and decimal digits,
 * then humidity points are defaulted in three test items: indication, sleep and track. NewTestData
 * re-initializes the same three humidity collections of the record's as-found data and returns
 * that object.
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
    /// NonShared makes MEF create a new instance for every import; the export name is the key this
    /// view model is found by.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG003_2011_DataProgramViewModel")]
    public class JJG003_2011_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region Const
        #endregion

        #region Field
        /// <summary>
        /// Holds the view key set in the constructor; it equals the name
        /// JJG003_2011_DataProgramView exports itself under.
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
                return typeof(JJG003_2011_TestData);
            }
        }
        #endregion
        #endregion

        #region 构造函数
        public JJG003_2011_DataProgramViewModel()
        {
            this._View = "Cal2UI_ThermohygrometerDataProgram_JJG003_2011_DataProgramView";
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

            // Localized title for a new record; CreateByCalibrationRecord replaces it with the
            // edit title for existing records.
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

            var data = testData as JJG003_2011_TestData;
            // UUT info and decimal digits are set before any points are defaulted.
            data.UUTInfo = this.CalRecord.UUTInfo;
            data.InitializeDecimalDigits();

            if (data != null)
            {
                // Every item here uses humidity points; no temperature collection is touched by
                // this program.
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
                SetPointsDefualtValue(data.TestItemForSleep.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
                SetPointsDefualtValue(data.TestItemForTrack.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, true);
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
                var data = this.CalRecord.AsFoundData as JJG003_2011_TestData;
                // The same three collections that SetDefaultValue fills are re-initialized here,
                // in the same order.
                InitialPoints(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
                InitialPoints(data.TestItemForSleep.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
                InitialPoints(data.TestItemForTrack.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
            }
            return this.CalRecord.AsFoundData;
        }

        #endregion
        #endregion
    }
}
