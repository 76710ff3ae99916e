/*
 * Supports a view model that edits the JJG111_2003_TestData of a set of calibration records, each
 * with optional as-found and as-left copies. InitializeSetPointDatas builds one temperature
 * test-data view model for the as-found side and one for the as-left side.
 * InitializeTestDataByTestDataStatus and SynchronousTestData then read set points from those two
 * view models, so they rely on InitializeSetPointDatas having run first.
 * InitializeTestDataByTestDataStatus creates or clears the copies per record. SynchronousTestData
 * pushes set points and the nine inspection items from each record's TestData into its copies.
 * ValidBaseInfo requires ClinicalThermometerInfo as the UUT info, and RefreshErrorLineData sets up
 * the error chart for the selected record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{

    /// <summary>
    /// 玻璃液体温度计的viewmodel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG111_2003_ClinicalThermometerDataProgramViewModel")]
    public class JJG111_2003_ClinicalThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// 获取数据照自动测试程序用户控件名称
        /// </summary>
        public override string View
        {
            // Returns the user-control name the constructor assigns.
            get
            {
                return this._View;
            }
        }
        /// <summary>
        /// The empty initial value is replaced in the constructor body, so a constructed instance
        /// always reports the control name.
        /// </summary>
        private string _View = string.Empty;
        /// <summary>
        /// The casts throughout this class expect TestData, AsFoundData and AsLeftData to be of
        /// this type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG111_2003_TestData);
            }
        }
        public JJG111_2003_ClinicalThermometerDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_JJG111_2003_ClinicalThermometerDataProgramView";
        }
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // Set after the base call, so this localized "new" title replaces any Title the base
            // initialization may have assigned.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CLINICALTHERMOMETER");
        }
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Set after the base call for the same reason: the localized "edit" title is the one
            // that remains.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CLINICALTHERMOMETER");
        }
  

        /// <summary>
        /// 根据不同的模板初始化检定点
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            //如果是新建的校准记录
            if ((this.CalibrationRecords == null) || (this.CalibrationRecords.Count == 0)) return;

            // A fresh view model is built on every call, so any earlier as-found view model and
            // its set points are dropped.
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundTestDataViewModel.Initialize(this.CalibrationRecords, t =>
            {
                // The null-conditional access makes the selector return null for a record whose
                // as-found data is missing or of another type.
                return ((t.AsFoundData as JJG111_2003_TestData)?.TestItemOfIndicator);
            });

            // Mirrors the as-found setup, but the selector reads each record's AsLeftData.
            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize(this.CalibrationRecords, t =>
            {
                return ((t.AsLeftData as JJG111_2003_TestData)?.TestItemOfIndicator);
            });

        }
        /// <summary>
        /// 同步试验数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronising needs at least one record, because each record acts as the
            // source for its own as-found and as-left data; with zero records there is nothing to copy.
            if ((null == this.CalRecord) || (null == this.CalibrationRecords) || (this.CalibrationRecords.Count < 1)) return;
            //先同步通用内容，再同步专用内容
            base.SynchronousTestData();
            // Only records whose TestData is JJG111_2003_TestData are touched; any other record,
            // including its as-found and as-left copies, is left unchanged.
            foreach (var record in CalibrationRecords)
            {
                //如果是原始记录
                if (record.TestData is JJG111_2003_TestData)
                {
                    //同步as found
                    if (record.AsFoundData is JJG111_2003_TestData know)
                    {
                        //同步通用内容,先检定点
                        IEnumerable<SetPointDataBase> setpoint = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoint != null)
                        {
                            // The set-point summaries from the as-found view model are gathered
                            // into a new collection before the indicator item imports them.
                            ObservableCollection<SetPointDataBase> setPointDatas = new ObservableCollection<SetPointDataBase>(setpoint);
                            // Only the indicator item takes its set points from the view model;
                            // the nine items assigned below are taken from record.TestData, so the
                            // copy's inspection results follow the main test data.
                            know.TestItemOfIndicator.ImportCommonData(setPointDatas);
                        }

                        //再同步专用试验
                        know.TestItemOfScaleAndMark = ((JJG111_2003_TestData)record.TestData).TestItemOfScaleAndMark;
                        know.TestItemOfGlassRod = ((JJG111_2003_TestData)record.TestData).TestItemOfGlassRod;
                        know.TestItemOfInternalScaleAndCasing = ((JJG111_2003_TestData)record.TestData).TestItemOfInternalScaleAndCasing;
                        know.TestItemOfTopOfClinicalThermometer = ((JJG111_2003_TestData)record.TestData).TestItemOfTopOfClinicalThermometer;
                        know.TestItemOfBulb = ((JJG111_2003_TestData)record.TestData).TestItemOfBulb;
                        know.TestItemOfTemperatureFluid = ((JJG111_2003_TestData)record.TestData).TestItemOfTemperatureFluid;
                        know.TestItemOfLiquidBreak = ((JJG111_2003_TestData)record.TestData).TestItemOfLiquidBreak;
                        know.TestItemOfLiquidDrop = ((JJG111_2003_TestData)record.TestData).TestItemOfLiquidDrop;
                        know.TestItemOfLiquidFixed = ((JJG111_2003_TestData)record.TestData).TestItemOfLiquidFixed;
                        
                        //让原始记录的UUT信息和校准记录一致
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }
                    //同步as left
                    if (record.AsLeftData is JJG111_2003_TestData anything)
                    {
                        //同步通用内容,先检定点
                        IEnumerable<SetPointDataBase> setpoint = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoint != null)
                        {
                            // The as-left copy uses the as-left view model's set points, so the
                            // as-found and as-left copies can carry different set points.
                            ObservableCollection<SetPointDataBase> setPointDatas = new ObservableCollection<SetPointDataBase>(setpoint);
                            anything.TestItemOfIndicator.ImportCommonData(setPointDatas);
                        }

                        //再同步专用试验
                        anything.TestItemOfScaleAndMark = ((JJG111_2003_TestData)record.TestData).TestItemOfScaleAndMark;
                        anything.TestItemOfGlassRod = ((JJG111_2003_TestData)record.TestData).TestItemOfGlassRod;
                        anything.TestItemOfInternalScaleAndCasing = ((JJG111_2003_TestData)record.TestData).TestItemOfInternalScaleAndCasing;
                        anything.TestItemOfTopOfClinicalThermometer = ((JJG111_2003_TestData)record.TestData).TestItemOfTopOfClinicalThermometer;
                        anything.TestItemOfBulb = ((JJG111_2003_TestData)record.TestData).TestItemOfBulb;
                        anything.TestItemOfTemperatureFluid = ((JJG111_2003_TestData)record.TestData).TestItemOfTemperatureFluid;
                        anything.TestItemOfLiquidBreak = ((JJG111_2003_TestData)record.TestData).TestItemOfLiquidBreak;
                        anything.TestItemOfLiquidDrop = ((JJG111_2003_TestData)record.TestData).TestItemOfLiquidDrop;
                        anything.TestItemOfLiquidFixed = ((JJG111_2003_TestData)record.TestData).TestItemOfLiquidFixed;

                        //让原始记录的UUT信息和校准记录一致
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }
        /// <summary>
        /// 根据原始记录状态初始化试验数据，决定是否为原始记录创建试验数据
        /// </summary>
        /// <param name="testDataStatus"></param>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // A null status list leaves every record unchanged.
            if (testDataStatus == null) return;

            // testDataStatus[i] describes CalibrationRecords[i], so the status list must be
            // index-aligned with the records and no longer than them.
            for (var i = 0; i < testDataStatus.Count; i++)
            {
                if (null != this.CalibrationRecords[i])
                {
                    //如果是需要检定的原始记录
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Existing as-found data is kept as it is, and only missing data is
                        // created, so results already entered survive repeated calls.
                        if (null == this.CalibrationRecords[i].AsFoundData)
                        {
                            // The new test data is built from this record's own UUT info and then
                            // seeded with the as-found set points.
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);

                            //绑定检定点
                            IEnumerable<SetPointDataBase> setPointDatas = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDatasResult = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (this.CalibrationRecords[i].AsFoundData as JJG111_2003_TestData).TestItemOfIndicator.ImportCommonData(setPointDatasResult);
                            }

                        }
                    }
                    else
                    {
                        // When the as-found flag is off, the as-found data is discarded, together
                        // with any results it held.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }
                    //如果是需要检定的原始记录
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        // As with the as-found copy, an existing as-left copy is left untouched.
                        if (null == this.CalibrationRecords[i].AsLeftData)
                        {
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);

                            //绑定检定点
                            IEnumerable<SetPointDataBase> setPointDatas = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDatasResult = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (this.CalibrationRecords[i].AsLeftData as JJG111_2003_TestData).TestItemOfIndicator.ImportCommonData(setPointDatasResult);
                            }
                        }
                    }
                    else
                    {
                        // When the as-left flag is off, the as-left data is dropped in the same
                        // way.
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base rules run first and may append to errorMessage. For example, if the base
            // check fails and the UUT info is missing, both messages are appended and false is
            // returned. If only the base check fails, false is returned with the base message
            // only.
            bool result = true;
            //检查通用规则
            result = base.ValidBaseInfo(ref errorMessage);

            // A missing UUT info, or one of another type, fails validation even when the base
            // rules passed.
            if ((this.CalRecord.UUTInfo as ClinicalThermometerInfo) == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            else if (result == false) return false;

            return true;
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex counts from 1, so UUTIndex 1 selects CalibrationRecords[0].
            CalibrationRecord record = this.CalibrationRecords[this.UUTIndex - 1];
            if (record == null) return;
            // The label visibility follows the global setting each time the chart is refreshed.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            ClinicalThermometerInfo ti = record.UUTInfo as ClinicalThermometerInfo;
            // The horizontal axis comes from the UUT's range. The vertical axis comes from its
            // accuracy together with the main TestData. The chart parameters are then read from
            // the whole record.
            this.SetHorizontalByTemperatureGaugeRange(ti);
            this.SetTemperatureVerticalRangeByAccuracy(ti, record.TestData);
            this.GetTemperatureErrorChartParameter(record);

        }
    }
}
