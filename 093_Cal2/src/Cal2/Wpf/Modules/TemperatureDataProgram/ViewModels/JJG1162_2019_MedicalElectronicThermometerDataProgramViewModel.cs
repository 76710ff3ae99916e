/*
 * Supports a view model that edits the JJG1162_2019_TestData of a set of calibration records, each
 * with optional as-found and as-left copies. InitializeSetPointDatas creates two temperature
 * test-data view models, one per side. The other methods take their set points from these, so it
 * must run before InitializeTestDataByTestDataStatus and SynchronousTestData. Those two methods
 * respectively create or clear each record's copies, and copy set points plus the eight functional
 * check items from the record's TestData into them. Validation demands
 * MedicalElectronicThermometerInfo as the UUT info, and RefreshErrorLineData prepares the error
 * chart for the record chosen by UUTIndex.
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
    /// 医用电子体温计的viewmodel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG1162_2019_MedicalElectronicThermometerDataProgramViewModel")]
    public class JJG1162_2019_MedicalElectronicThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// 获取数据照自动测试程序用户控件名称
        /// </summary>
        public override string View
        {
            // Returns the user-control name set in the constructor.
            get
            {
                return this._View;
            }
        }
        /// <summary>
        /// Replaced in the constructor body, so the empty initial value is never seen on a
        /// constructed instance.
        /// </summary>
        private string _View = string.Empty;
        /// <summary>
        /// Names the concrete test-data type; the casts in this class expect record data of this
        /// type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG1162_2019_TestData);
            }
        }
        public JJG1162_2019_MedicalElectronicThermometerDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_JJG1162_2019_MedicalElectronicThermometerDataProgramView";
        }
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // Assigned after the base call, so the localized "new" title wins over any Title the
            // base may have set.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_MEDICALELECTRONICTHERMOMETER");
        }
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Likewise assigned after the base call, leaving the localized "edit" title in place.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_MEDICALELECTRONICTHERMOMETER");
        }
        

        /// <summary>
        /// 根据不同的模板初始化检定点
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            //如果是新建的校准记录
            if ((this.CalibrationRecords == null) || (this.CalibrationRecords.Count == 0)) return;

            // A new view model replaces the previous one on every call, discarding its set points.
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundTestDataViewModel.Initialize(this.CalibrationRecords, t =>
            {
                // A record without as-found data of this type yields a null indicator item through
                // the null-conditional access.
                return ((t.AsFoundData as JJG1162_2019_TestData)?.TestItemOfIndicator);
            });

            // Same construction for the as-left side, reading each record's AsLeftData.
            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize(this.CalibrationRecords, t =>
            {
                return ((t.AsLeftData as JJG1162_2019_TestData)?.TestItemOfIndicator);
            });

        }
        /// <summary>
        /// 同步试验数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronising needs at least one record, because each record acts as the
            // source for its own as-found/as-left data; with zero records there is nothing to copy.
            if ((null == this.CalRecord) || (null == this.CalibrationRecords) || (this.CalibrationRecords.Count < 1)) return;
            //先同步通用内容，再同步专用内容
            base.SynchronousTestData();
            // Records whose TestData is not JJG1162_2019_TestData are skipped, along with their
            // as-found and as-left copies.
            foreach (var record in CalibrationRecords)
            {
                //如果是原始记录
                if (record.TestData is JJG1162_2019_TestData)
                {
                    //同步as found
                    if (record.AsFoundData is JJG1162_2019_TestData know)
                    {
                        //同步通用内容,先检定点
                        IEnumerable<SetPointDataBase> setpoint = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoint != null)
                        {
                            // The as-found view model's set-point summaries are collected into a
                            // new collection that the indicator item imports.
                            ObservableCollection<SetPointDataBase> setPointDatas = new ObservableCollection<SetPointDataBase>(setpoint);
                            // Set points come from the view model, while the eight check items
                            // below are taken from the record's TestData, so the copy's check
                            // results match the main test data.
                            know.TestItemOfIndicator.ImportCommonData(setPointDatas);
                        }

                        //再同步专用试验
                        know.TestItemOfAppearanceCheck = ((JJG1162_2019_TestData)record.TestData).TestItemOfAppearanceCheck;
                        know.TestItemOfDisplayRange = ((JJG1162_2019_TestData)record.TestData).TestItemOfDisplayRange;
                        know.TestItemOfDisplayResolution = ((JJG1162_2019_TestData)record.TestData).TestItemOfDisplayResolution;
                        know.TestItemOfMeasurementReminder = ((JJG1162_2019_TestData)record.TestData).TestItemOfMeasurementReminder;
                        know.TestItemOfOverrangeReminder = ((JJG1162_2019_TestData)record.TestData).TestItemOfOverrangeReminder;
                        know.TestItemOfKeepMaximum = ((JJG1162_2019_TestData)record.TestData).TestItemOfKeepMaximum;
                        know.TestItemOfMemoryFunction = ((JJG1162_2019_TestData)record.TestData).TestItemOfMemoryFunction;
                        know.TestItemOfAutoStop = ((JJG1162_2019_TestData)record.TestData).TestItemOfAutoStop;

                        //让原始记录的UUT信息和校准记录一致
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }
                    //同步as left
                    if (record.AsLeftData is JJG1162_2019_TestData anything)
                    {
                        //同步通用内容,先检定点
                        IEnumerable<SetPointDataBase> setpoint = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpoint != null)
                        {
                            // Uses the as-left view model, so the as-left set points may differ
                            // from the as-found ones.
                            ObservableCollection<SetPointDataBase> setPointDatas = new ObservableCollection<SetPointDataBase>(setpoint);
                            anything.TestItemOfIndicator.ImportCommonData(setPointDatas);
                        }

                        //再同步专用试验
                        anything.TestItemOfAppearanceCheck = ((JJG1162_2019_TestData)record.TestData).TestItemOfAppearanceCheck;
                        anything.TestItemOfDisplayRange = ((JJG1162_2019_TestData)record.TestData).TestItemOfDisplayRange;
                        anything.TestItemOfDisplayResolution = ((JJG1162_2019_TestData)record.TestData).TestItemOfDisplayResolution;
                        anything.TestItemOfMeasurementReminder = ((JJG1162_2019_TestData)record.TestData).TestItemOfMeasurementReminder;
                        anything.TestItemOfOverrangeReminder = ((JJG1162_2019_TestData)record.TestData).TestItemOfOverrangeReminder;
                        anything.TestItemOfKeepMaximum = ((JJG1162_2019_TestData)record.TestData).TestItemOfKeepMaximum;
                        anything.TestItemOfMemoryFunction = ((JJG1162_2019_TestData)record.TestData).TestItemOfMemoryFunction;
                        anything.TestItemOfAutoStop = ((JJG1162_2019_TestData)record.TestData).TestItemOfAutoStop;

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
            // Null input means no record is changed.
            if (testDataStatus == null) return;

            // Each status entry is matched to the record at the same index, so the two collections
            // must line up and the status list must not be longer than the records.
            for (var i = 0; i < testDataStatus.Count; i++)
            {
                if (null != this.CalibrationRecords[i])
                {
                    //如果是需要检定的原始记录
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        // Only a missing as-found copy is created; an existing one keeps its
                        // entered results.
                        if (null == this.CalibrationRecords[i].AsFoundData)
                        {
                            // Built from the record's own UUT info, then seeded with the current
                            // as-found set points.
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);

                            //绑定检定点
                            IEnumerable<SetPointDataBase> setPointDatas = this.AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDatasResult = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (this.CalibrationRecords[i].AsFoundData as JJG1162_2019_TestData).TestItemOfIndicator.ImportCommonData(setPointDatasResult);
                            }

                        }
                    }
                    else
                    {
                        // A cleared as-found flag removes the copy and any results in it.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }
                    //如果是需要检定的原始记录
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        // An existing as-left copy is kept unchanged, as on the as-found side.
                        if (null == this.CalibrationRecords[i].AsLeftData)
                        {
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData(this.CalibrationRecords[i].UUTInfo);

                            //绑定检定点
                            IEnumerable<SetPointDataBase> setPointDatas = this.AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setPointDatas != null)
                            {
                                ObservableCollection<SetPointDataBase> setPointDatasResult = new ObservableCollection<SetPointDataBase>(setPointDatas);
                                (this.CalibrationRecords[i].AsLeftData as JJG1162_2019_TestData).TestItemOfIndicator.ImportCommonData(setPointDatasResult);
                            }
                        }
                    }
                    else
                    {
                        // A cleared as-left flag removes the as-left copy.
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base rules are checked first and may add to errorMessage. For example, if the
            // base check fails and the UUT info is missing, both messages are appended and the
            // method returns false. If only the UUT info is wrong, the UUT message alone is added.
            bool result = true;
            //检查通用规则
            result = base.ValidBaseInfo(ref errorMessage);

            // UUT info that is null or of another type fails validation regardless of the base
            // result.
            if ((this.CalRecord.UUTInfo as MedicalElectronicThermometerInfo) == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            else if (result == false) return false;

            return true;
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is 1-based, so index 2 reads CalibrationRecords[1].
            CalibrationRecord record = this.CalibrationRecords[this.UUTIndex - 1];
            if (record == null) return;
            // The label flag is refreshed from the global setting on each call.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            MedicalElectronicThermometerInfo ti = record.UUTInfo as MedicalElectronicThermometerInfo;
            // The horizontal range comes from the UUT. The vertical range comes from its accuracy
            // and the main TestData. The chart parameters are taken from the full record last.
            this.SetHorizontalByTemperatureGaugeRange(ti);
            this.SetTemperatureVerticalRangeByAccuracy(ti, record.TestData);
            this.GetTemperatureErrorChartParameter(record);

        }

       
    }
}
