namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Standard;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.ComponentModel.Composition;
    using Cal2.Windows.Mvvm;
    using System.Windows;
    using Cal2Chart.Helper;
    using Microsoft.Research.DynamicDataDisplay.Charts;

    /// <summary>
    /// 简易金属温度计重复性测试的数据录入界面
    /// </summary>
    [ExportViewModel("Cal2DataProgram_CheapMetalTCRepeatabilityDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CheapMetalTCRepeatabilityDataProgramViewModel : TemperatureRepeatabilityDataProgramViewModelBase
    {
        /// <summary>
        /// View model for the thermocouple repeatability screen; a new instance is created for each
        /// import.
        /// </summary>
        private string _View = string.Empty;
        public override string View
        {
            get { return _View; }
        }
        public override Type TestDataReflectionType
        {
            get { return typeof(CheapMetalTC_RepeatabilityTestData); }
        }

        public CheapMetalTCRepeatabilityDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_CheapMetalTCepeatabilityDataProgramView";
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_TCREPEATABILITY");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_TCREPEATABILITY");

        }

        /// <summary>
        /// The base set point setup runs first, then both test data view models are rebuilt, but
        /// only when records exist.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            base.InitializeSetPointDatas();

            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            // Each record's repeatability item feeds the shared grid; records without this test
            // data type yield null.
            AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var testdata = t.AsFoundData as CheapMetalTC_RepeatabilityTestData;
                return testdata == null ? null : testdata.TestItemOfRepeatability;
            });

            AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords, t =>
            {
                var testdata = t.AsLeftData as CheapMetalTC_RepeatabilityTestData;
                return testdata == null ? null : testdata.TestItemOfRepeatability;
            });

        }

        //② 数据的同步
        protected override void SynchronousTestData()
        {
            // Synchronising only runs with two or more records; a single record skips both the
            // base and this copy.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count < 2)
                return;

            base.SynchronousTestData();

            foreach (var item in CalibrationRecords)
            {
                CheapMetalTC_RepeatabilityTestData testdata = item.TestData as CheapMetalTC_RepeatabilityTestData;
                if (testdata == null)
                    continue;

                //As Found
                CheapMetalTC_RepeatabilityTestData asfoundData = item.AsFoundData as CheapMetalTC_RepeatabilityTestData;
                if (asfoundData != null)
                {
                    //把DataViewModel中的基础数据赋值到testdata中。
                    IEnumerable<SetPointDataBase> list = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (list != null)
                    {
                        // Common set point data from the as-found grid is copied into every
                        // record, so all units share the same set points. Unlike the
                        // resistance-thermometer screen, no appearance check is copied.
                        ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(list);
                        asfoundData.TestItemOfRepeatability.ImportCommonData(list1);
                    }
                    // The data's gauge info is pointed at the record's own, so edits to the
                    // record's gauge info show up here as well.
                    item.AsFoundData.UUTInfo = item.UUTInfo;
                }
                //As Left
                CheapMetalTC_RepeatabilityTestData aslefttData = item.AsLeftData as CheapMetalTC_RepeatabilityTestData;
                if (aslefttData != null)
                {
                    IEnumerable<SetPointDataBase> list = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                    if (list != null)
                    {
                        ObservableCollection<SetPointDataBase> list1 = new ObservableCollection<SetPointDataBase>(list);
                        aslefttData.TestItemOfRepeatability.ImportCommonData(list1);
                    }
                    item.AsLeftData.UUTInfo = item.UUTInfo;
                }
            }
        }
    }
}
