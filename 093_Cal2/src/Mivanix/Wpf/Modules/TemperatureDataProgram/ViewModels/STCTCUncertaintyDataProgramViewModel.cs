/*
 * Edits uncertainty test data for standard platinum-rhodium/platinum thermocouples, stored as
 * STDSTC_UncertaintyTestData in each CalibrationRecord's as-found and as-left slots.
 * InitializeSetPointDatas creates one TemperatureTestDataViewModel for each slot across all
 * records. InitializeTestDataByTestDataStatus creates or removes per-record slot data according to
 * status flags and seeds new data from those view models. SynchronousTestData pushes the same
 * view-model summaries into existing data when several records are edited together. ValidBaseInfo
 * requires STDSTCInfo and a usable electrode diameter.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;


namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// 标准铂铑-铂热电偶不确定度测试数据编辑视图模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModelAttribute("Cal2DataProgram_STDSTCUncertaintyDataProgramViewModel")]
    public  class STCTCUncertaintyDataProgramViewModel : UncertaintyDataProgramViewModelBase
    {
        #region 构造函数
        /// <summary>
        /// The constructor body runs after the field initializer, so _View always ends up holding
        /// this view name.
        /// </summary>
        public STCTCUncertaintyDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_JJG75_1995_STDSTCDataProgramView";
        }
        #endregion

        #region 变量

        /// <summary>
        /// 视图模型的Xaml文件名的名称
        /// </summary>
        private String _View = string.Empty;

        #endregion

        #region 属性

       
        /// <summary>
        /// 数据类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            // Names STDSTC_UncertaintyTestData as the concrete test data type handled here.
            get { return typeof(STDSTC_UncertaintyTestData); }
        }
      /// <summary>
        /// 视图模型的Xaml文件名的名称
        /// </summary>
        public override String View
        {
            // Exposes the view name set in the constructor; _View is not written anywhere else.
            get { return _View; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// The "new" thermocouple uncertainty title is assigned after the base call, so it is the
        /// title in effect afterwards.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TCUNCERTAINTY");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Uses the "edit" title because these records already exist.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TCUNCERTAINTY");
        }

        /// <summary>
        /// 初始化标准器读数数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // An empty or null record list leaves the current slot view models untouched.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            // A fresh as-found view model replaces any earlier one on every call.
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector yields the thermocouple uncertainty item, or null when the slot is
            // empty or holds a different data type.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                    t => (t.AsFoundData as STDSTC_UncertaintyTestData) == null ? null : (t.AsFoundData as STDSTC_UncertaintyTestData).TestItemOfUncertainty as TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>);

            // The as-left slot is bound through a separate view model over the same records.
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                    t => (t.AsLeftData as STDSTC_UncertaintyTestData) == null ? null : (t.AsLeftData as STDSTC_UncertaintyTestData).TestItemOfUncertainty as TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>);
        }


        /// <summary>
        /// 同步数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronisation only applies with two or more records; in that case the base
            // synchronisation is skipped too.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2) return;

            // The base class synchronises first, and the thermocouple-specific uncertainty items
            // are refreshed afterwards.
            base.SynchronousTestData();
            // One shared view model per slot feeds every record, so all records receive identical
            // set-point summaries.
            foreach (var record in CalibrationRecords)
            {
                // Only records whose TestData is STDSTC_UncertaintyTestData are processed, and
                // their slots are refreshed only if they also hold that type.
                STDSTC_UncertaintyTestData testData = record.TestData as STDSTC_UncertaintyTestData;
                if (testData != null)
                {
                    STDSTC_UncertaintyTestData asFoundTestData = record.AsFoundData as STDSTC_UncertaintyTestData;
                    if (asFoundTestData != null)
                    {
                        // Maps each set-point view model to its summary and copies the result into
                        // a new ObservableCollection before importing it.
                        var setpointUncertainty = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointUncertainty != null)
                        {
                            ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                            asFoundTestData.TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                        }
                        // Sets the as-found data's instrument info to the record's UUTInfo after
                        // the import.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    STDSTC_UncertaintyTestData asLeftTestData = record.AsLeftData as STDSTC_UncertaintyTestData;
                    if (asLeftTestData != null)
                    {
                        var setpointUncertainty = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointUncertainty != null)
                        {
                            ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                            asLeftTestData.TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                        }
                        // The as-left data receives the record's UUTInfo in the same way.
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }

                }


            }

        }

        /// <summary>
        /// 根据数据状态初始化每次校准的数据
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Entry i of the status list controls CalibrationRecords[i], so both lists are paired
            // by position.
            if (testDataStatus == null) return;
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    // Only a flag equal to true keeps or creates as-found data; any other value
                    // clears it.
                    if (testDataStatus[i].IsAsFoundTestData == true)
                    {
                        // Existing as-found data is left alone, and only an empty slot is created
                        // and seeded.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // New data is created from the record's UUTInfo and seeded from the
                            // current as-found set-point summaries.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setpointUncertainty = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpointUncertainty != null)
                            {
                                ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                    new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                                (CalibrationRecords[i].AsFoundData as STDSTC_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                            }
                        }
                    }
                    else
                    {
                        // Clearing the as-found flag discards the slot, so re-enabling it later
                        // starts from new data.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData == true)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            // As-left creation mirrors the as-found branch but uses the as-left
                            // view model's summaries.
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setpointUncertainty = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpointUncertainty != null)
                            {
                                ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                    new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                                (CalibrationRecords[i].AsLeftData as STDSTC_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                            }
                        }
                    }
                    else
                    {
                        CalibrationRecords[i].AsLeftData = null;
                    }

                }

            }

        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            //UUTInfo验证
            bool result = true;
            // The base result is kept, so a base failure still leads to a false return.
            result = base.ValidBaseInfo(ref errorMessage);
            //仪器信息
            STDSTCInfo stcInfo = CalRecord.UUTInfo as STDSTCInfo;
            // Instrument info that is null or of another type fails immediately with a single
            // message.
            if (stcInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            // A NaN or negative diameter fails, while 0 passes; for example, NaN marks the field
            // as empty and adds the "must not be empty" message.
            if (double.IsNaN(stcInfo.TCDiameter) || stcInfo.TCDiameter < 0)
            {
                // Validation continues after this failure, so its message is added to any earlier
                // ones.
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }
        #endregion
    }
}
