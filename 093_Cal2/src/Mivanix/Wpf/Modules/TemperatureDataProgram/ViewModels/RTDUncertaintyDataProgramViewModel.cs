/*
 * Edits uncertainty test data for platinum resistance thermometers, stored as
 * RTD_UncertaintyTestData in the as-found and as-left slots of each CalibrationRecord.
 * InitializeSetPointDatas builds one TemperatureTestDataViewModel per slot over all loaded
 * records. InitializeTestDataByTestDataStatus then copies those view models' set-point summaries
 * into newly created per-record data, and SynchronousTestData copies them into data that already
 * exists. Both methods read AsFoundTestDataViewModel and AsLeftTestDataViewModel without a null
 * check, so InitializeSetPointDatas must run before them. ValidBaseInfo extends the base checks by
 * requiring the instrument info to be an RTDInfo.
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
    /// 铂电阻温度计不确定度测试数据编辑视图模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModelAttribute("Cal2DataProgram_RTDUncertaintyDataProgramViewModel")]
    public class RTDUncertaintyDataProgramViewModel : UncertaintyDataProgramViewModelBase
    {
        #region 构造函数
        /// <summary>
        /// Field initializers run before this body, so the string.Empty default on _View is always
        /// replaced by this view name.
        /// </summary>
        public RTDUncertaintyDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_JJG229_2010_RTDDataProgramView";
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
            // Reports RTD_UncertaintyTestData as the concrete test data type this view model
            // edits.
            get { return typeof(RTD_UncertaintyTestData); }
        }

        /// <summary>
        /// 视图模型的Xaml文件名的名称
        /// </summary>
        public override String View
        {
            // Returns the XAML view name fixed in the constructor; nothing else writes _View.
            get { return _View; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Sets the "new" title after the base initialisation, so this title is the one left in
        /// place when the method returns.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_RTDUNCERTAINTY");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Uses the "edit" title because this path opens existing records rather than a fresh
            // one.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_RTDUNCERTAINTY");
        }

        /// <summary>
        /// 初始化标准器读数数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records there is nothing to bind, and the previous slot view models are
            // kept.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            // Each call replaces the as-found view model, so edits held only in the old instance
            // are no longer reachable from here.
            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // The selector returns the record's uncertainty test item, or null when the slot is
            // empty or holds another data type.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                    t => (t.AsFoundData as RTD_UncertaintyTestData) == null ? null : (t.AsFoundData as RTD_UncertaintyTestData).TestItemOfUncertainty as TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>);

            // The as-left slot gets its own view model built the same way, so the two slots are
            // edited independently.
            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
                    t => (t.AsLeftData as RTD_UncertaintyTestData) == null ? null : (t.AsLeftData as RTD_UncertaintyTestData).TestItemOfUncertainty as TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>);
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Only multi-record sessions are synchronised; with 0 or 1 records even the base
            // synchronisation is skipped.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2) return;

            // The base synchronisation runs first, and the uncertainty items are then overwritten
            // from the slot view models.
            base.SynchronousTestData();
            // Every record gets the same set-point summaries from the single shared view model for
            // each slot, so common data is aligned across records.
            foreach (var record in CalibrationRecords)
            {
                // Records whose TestData is not RTD_UncertaintyTestData are skipped entirely,
                // including their as-found and as-left slots.
                RTD_UncertaintyTestData testData = record.TestData as RTD_UncertaintyTestData;
                if (testData != null)
                {
                    RTD_UncertaintyTestData asFoundTestData = record.AsFoundData as RTD_UncertaintyTestData;
                    if (asFoundTestData != null)
                    {
                        // Projects each set-point view model to its summary object and wraps the
                        // result in a new ObservableCollection for ImportCommonData.
                        var setpointUncertainty = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointUncertainty != null)
                        {
                            ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                            asFoundTestData.TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                        }
                        // Re-points the slot's instrument info to the record's own UUTInfo after
                        // the import.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    RTD_UncertaintyTestData asLeftTestData = record.AsLeftData as RTD_UncertaintyTestData;
                    if (asLeftTestData != null)
                    {
                        var setpointUncertainty = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointUncertainty != null)
                        {
                            ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                            asLeftTestData.TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                        }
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
            // Statuses are matched to records by position: index i in testDataStatus drives
            // CalibrationRecords[i].
            if (testDataStatus == null) return;
            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    // The comparison with true admits only a true flag; any other value falls to
                    // the else branch and discards the slot.
                    if (testDataStatus[i].IsAsFoundTestData == true)
                    {
                        // Existing as-found data is kept as it is, and only a missing slot is
                        // created and seeded.
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            // The new data is built from the record's UUTInfo and then filled with
                            // the current as-found set-point summaries.
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setpointUncertainty = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpointUncertainty != null)
                            {
                                ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                    new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                                (CalibrationRecords[i].AsFoundData as RTD_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
                            }
                        }
                    }
                    else
                    {
                        // Turning the as-found flag off drops that record's as-found data; turning
                        // it back on later starts from fresh data.
                        CalibrationRecords[i].AsFoundData = null;
                    }

                    if (testDataStatus[i].IsAsLeftTestData == true)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);
                            var setpointUncertainty = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                            if (setpointUncertainty != null)
                            {
                                ObservableCollection<SetPointDataBase> obsSetpointUncertainty =
                                    new ObservableCollection<SetPointDataBase>(setpointUncertainty);
                                (CalibrationRecords[i].AsLeftData as RTD_UncertaintyTestData).TestItemOfUncertainty.ImportCommonData(obsSetpointUncertainty);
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
            // The base result is kept, so an earlier base failure is still returned when the RTD
            // check passes.
            result = base.ValidBaseInfo(ref errorMessage);
            //仪器信息
            RTDInfo rtdInfo = CalRecord.UUTInfo as RTDInfo;
            // Any instrument info that is not RTDInfo, including null, fails validation.
            if (rtdInfo == null)
            {
                // Appends a localised "gauge must not be empty" line and returns at once, so no
                // later checks run.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            return result;
        }
        #endregion
    }
}
