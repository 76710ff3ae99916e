/*
 * Drives the editing view for thermostatic bath records under the 2023 form of JJF1030, following
 * the same path as the 2010 view model with some differences. Work medium and work area depth are
 * hidden, the fluctuation reading count has one extra sample, and heating and cooling rate tests
 * are prepared. For each set point without fluctuation readings, the stored task supplies the
 * reading count and the rate test switches. Placeholder lists are then built, carrying the set
 * point's temperature decimal digits. Device list refresh and reference selection defer to shared
 * base helpers.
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
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1030_2023_ThermostaticBathDataProgramViewModel")]
    public class JJF1030_2023_ThermostaticBathDataProgramViewModel : TemperatureFieldTestDataProgramViewModelBase
    {
        /// <summary>
        /// 检查内容视图模型
        /// </summary>
        public override string View { get { return _View; } }
        private string _View = string.Empty;

        public override Type TestDataReflectionType => typeof(JJF1030_2023_TestData);

        /// <summary>
        /// Both overrides return false, hiding work medium and work area depth for this program.
        /// </summary>
        public override bool IsShowWorkMeidum => false;
        public override bool IsShowWorkAreaDepth => false;

        public JJF1030_2023_ThermostaticBathDataProgramViewModel()
        {
            // Set once here and returned unchanged by View.
            _View = "Cal2UI_PressureDataProgram_JJF1030_2023_ThermostaticBathDataProgramView";
            IsShowSwitchDataModelButton = true;
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // The localized caption for a new record is assigned after base initialization.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_THERMOSTATICBATH");
        }

        /// <summary>
        /// 汇集
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            // Records opened through aggregation get the localized edit caption.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_THERMOSTATICBATH");
        }

        protected override void InitializeSetPointDatas()
        {
            SequenceNumberList = new ObservableCollection<int>();

            JJF1030_2023_TestData thermosmeter = CalRecord.TestData as JJF1030_2023_TestData;
            if (thermosmeter != null)
            {
                // Cycle numbers run from 1 to Cycles; zero or a negative value leaves the list
                // empty.
                for (int i = 1; i <= thermosmeter.TestItemOfThermostaticBath.CalibrationItemProfile.Cycles; i++)
                    SequenceNumberList.Add(i);

                var task = Cal2.DataAccess.DataClass.CalibrationTaskDataDAO.GetTaskByID(TaskID, true, true);
                // Fallback of 61 readings when no task is found, equal to what the formula below
                // gives for 60 intervals.
                int len = 61;

                foreach (var item in thermosmeter.TestItemOfThermostaticBath.SetPointDatas)
                {
                    // Only set points without readings are filled, and the rate test lists are
                    // also created only inside this branch, so a set point that already has
                    // fluctuation data gets no new rate lists here.
                    if (item.FluctuationDatas == null || item.FluctuationDatas.Count == 0)
                    {
                        if (task != null)
                        {
                            TemperatureCalibrationParameter para = task.CalSetting.GetParameter(item.TemperatureSetPoint);
                            // One more reading than there are intervals: 30 minutes every 30 s
                            // gives 30*60/30 + 1 = 61, and any fraction is dropped before the 1 is
                            // added.
                            len = (int)(para.FluctuationTestDurationMinutes * 60 / para.FluctuationTestIntervalSeconds) + 1;

                            // The rate test switches come from the first bound test item, from the
                            // task point whose InnerID equals this set point's calibration point;
                            // with no match, the flags keep their current values.
                            GeneralTemperatureTaskCalPointInfo coef = task.CalProfile.BindingTestItems[0].Points.FirstOrDefault(t => t.InnerID == item.CalibrationPoint.InnerID);
                            if (coef != null)
                            {
                                item.IsCheckedHeatingRateTest = coef.EnableAscControlTemperatureRate;
                                item.IsCheckedCollingRateTest = coef.EnableDescControlTemperatureRate;
                            }
                        }
                        item.FluctuationDatas = new ObservableCollection<SetPointDataValue>();
                        for (int i = 0; i < len; i++)
                        {
                            // Each placeholder starts at the set point value and takes
                            // StabilityDecimalDigits_T as its DecimalDigits.
                            item.FluctuationDatas.Add(new SetPointDataValue(item.SetPoint) { DecimalDigits = item.StabilityDecimalDigits_T });
                        }

                        // A heating rate list is built only when its test is enabled and no list
                        // exists yet; it holds four readings seeded the same way as the
                        // fluctuation readings.
                        if (item.IsCheckedHeatingRateTest && item.HeatingRateTestDatas == null)
                        {
                            item.HeatingRateTestDatas = new ObservableCollection<SetPointDataValue>();
                            for (int i = 0; i < 4; i++)
                            {
                                item.HeatingRateTestDatas.Add(new SetPointDataValue(item.SetPoint) { DecimalDigits = item.StabilityDecimalDigits_T });
                            }
                        }
                        // Cooling rate readings follow the same rule, using
                        // IsCheckedCollingRateTest and CollingRateTestDatas.
                        if (item.IsCheckedCollingRateTest && item.CollingRateTestDatas == null)
                        {
                            item.CollingRateTestDatas = new ObservableCollection<SetPointDataValue>();
                            for (int i = 0; i < 4; i++)
                            {
                                item.CollingRateTestDatas.Add(new SetPointDataValue(item.SetPoint) { DecimalDigits = item.StabilityDecimalDigits_T });
                            }
                        }
                    }
                }
            }
        }

        public override void RefreshCalInfoDeviceList()
        {
            // Without a record or calibration info, the current device list stays as it is.
            if (CalRecord == null || CalRecord.CalibrationInfo == null)
                return;

            // Once past the first check the list is reset, so a record without 2023 bath test data
            // ends with an empty list.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();

            JJF1030_2023_TestData testData = CalRecord.TestData as JJF1030_2023_TestData;
            if (testData == null || testData.TestItemOfThermostaticBath == null)
                return;

            RefreshCalInfoDeviceList(testData.TestItemOfThermostaticBath.SetPointDatas);
        }

        public override void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Passes false to the shared helper; SelectTemperatureFieldTestReference2 passes true.
            SelectTemperatureReference(spData, false);
        }

        public override void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            SelectTemperatureReference(spData, true);
        }
    }
}
