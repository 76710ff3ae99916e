/*
 * Drives the editing view for thermostatic bath records tested under the 2010 form of JJF1030,
 * adding its own data rules on top of the temperature field test base view model. When set-point
 * data is prepared, it numbers the cycles. For any set point that lacks fluctuation readings, it
 * creates placeholder readings sized from the stored task's duration and interval for that set
 * point. Device list refresh and reference selection hand the bath's set-point data, or a flag, to
 * shared base helpers.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// The NonShared policy gives each import its own instance, and the string is the name this
    /// view model is exported under.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1030_2010_ThermostaticBathDataProgramViewModel")]
    public class JJF1030_2010_ThermostaticBathDataProgramViewModel : TemperatureFieldTestDataProgramViewModelBase
    {
        /// <summary>
        /// 检查内容视图模型
        /// </summary>
        public override string View { get { return _View; } }
        private string _View = string.Empty;

        /// <summary>
        /// Reports JJF1030_2010_TestData as the test data type, the same type that
        /// InitializeSetPointDatas and RefreshCalInfoDeviceList cast the record's test data to.
        /// </summary>
        public override Type TestDataReflectionType => typeof(JJF1030_2010_TestData);

        public JJF1030_2010_ThermostaticBathDataProgramViewModel()
        {
            // The view key is fixed here and returned unchanged by View.
            _View = "Cal2UI_PressureDataProgram_JJF1030_2010_ThermostaticBathDataProgramView";
            IsShowSwitchDataModelButton = true;
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // The title is assigned after base initialization, using the localized caption for a
            // new record.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_THERMOSTATICBATH");
        }

        /// <summary>
        /// 汇集
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Records opened through aggregation get the localized edit caption instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_THERMOSTATICBATH");
        }

        protected override void InitializeSetPointDatas()
        {
            // Cycle numbers run from 1 to Cycles, so Cycles = 3 gives 1, 2, 3; zero or a negative
            // value leaves the list empty.
            SequenceNumberList = new ObservableCollection<int>();

            JJF1030_2010_TestData thermosmeter = CalRecord.TestData as JJF1030_2010_TestData;
            if (thermosmeter != null)
            {
                for (int i = 1; i <= thermosmeter.TestItemOfThermostaticBath.CalibrationItemProfile.Cycles; i++)
                    SequenceNumberList.Add(i);

                var task = Cal2.DataAccess.DataClass.CalibrationTaskDataDAO.GetTaskByID(TaskID, true, true);
                // 60 readings is the fallback when no task is found; with a task, the count is
                // recomputed for every set point that needs data.
                int len = 60;

                foreach (var item in thermosmeter.TestItemOfThermostaticBath.SetPointDatas)
                {
                    // Set points that already hold readings are left untouched, so readings stored
                    // earlier are kept.
                    if (item.FluctuationDatas == null || item.FluctuationDatas.Count == 0)
                    {
                        if (task != null)
                        {
                            TemperatureCalibrationParameter param = task.CalSetting.GetParameter(item.TemperatureSetPoint);
                            // The reading count is the duration in seconds divided by the sampling
                            // interval: 30 minutes at 30 s gives 30*60/30 = 60, and any fraction
                            // is dropped by the int conversion.
                            len = (int)(param.FluctuationTestDurationMinutes * 60 / param.FluctuationTestIntervalSeconds);
                        }
                        item.FluctuationDatas = new ObservableCollection<SetPointDataValue>();
                        for (int i = 0; i < len; i++)
                        {
                            // Each placeholder reading starts from the set point value.
                            item.FluctuationDatas.Add(new SetPointDataValue(item.SetPoint));
                        }
                    }
                }
            }
        }

        public override void RefreshCalInfoDeviceList()
        {
            // Without a record or calibration info, the existing device list is kept as it is.
            if (CalRecord == null || CalRecord.CalibrationInfo == null)
                return;

            // The list is replaced from here on, so a record whose test data is not the 2010 type,
            // or has no bath test item, ends with an empty list.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();

            JJF1030_2010_TestData testData = CalRecord.TestData as JJF1030_2010_TestData;
            if (testData == null || testData.TestItemOfThermostaticBath == null)
                return;

            RefreshCalInfoDeviceList(testData.TestItemOfThermostaticBath.SetPointDatas);
        }

        public override void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Both selection paths share SelectTemperatureReference; this one passes false and
            // SelectTemperatureFieldTestReference2 passes true.
            SelectTemperatureReference(spData, false);
        }

        public override void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            SelectTemperatureReference(spData, true);
        }
    }
}
