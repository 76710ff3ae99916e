/*
 * Serves as the view model for JJF1184_2024 calibration-furnace data, exported under its own key
 * and with the switch-data-model button shown. InitializeSetPointDatas fills SequenceNumberList
 * with cycle numbers from the JJF1184_2024 furnace item profile. RefreshCalInfoDeviceList rebuilds
 * the device list from JJF1184_2024 furnace setpoints. The two reference-selection overrides call
 * SelectTemperatureReference with fixed flags.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// A new instance is created for each request, so every editor has separate state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1184_2024_CalibratingFurnaceDataProgramViewModel")]
    public class JJF1184_2024_CalibratingFurnaceDataProgramViewModel : TemperatureFieldTestDataProgramViewModelBase
    {
        /// <summary>
        /// 实际所用的视图名称
        /// </summary>
        private string _View = string.Empty;

        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// 校准/检测对象类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            // Gives the concrete test-data type for this version of the program.
            get
            {
                return typeof(JJF1184_2024_TestData);
            }
        }

        #region 构造函数

        public JJF1184_2024_CalibratingFurnaceDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJF1184_2024_CalibrationFurnaceDataProgramView";
            // Shows the button that switches the data model for this furnace program.
            IsShowSwitchDataModelButton = true;
        }

        #endregion

        #region 公共方法

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // Set after the base call, so the new-record caption is shown.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CALIBRATINGFURNACE");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            // Shows the edit caption when existing records are opened.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CALIBRATINGFURNACE");
        }

        protected override void InitializeSetPointDatas()
        {
            // Rebuilt on every call, and left empty unless the test data is JJF1184_2024_TestData.
            this.SequenceNumberList = new ObservableCollection<int>();
            JJF1184_2024_TestData testData = this.CalRecord.TestData as JJF1184_2024_TestData;
            if (testData != null)
            {
                // Counts from one up to Cycles inclusive. A Cycles value of 2 gives 1 and 2, and 0
                // or less gives no entries.
                for (int index = 1; index <= testData.TestItemOfCalibrationFurnace.CalibrationItemProfile.Cycles; index++)
                    this.SequenceNumberList.Add(index);
            }
        }

        public override void RefreshCalInfoDeviceList()
        {
            // Without a record or its calibration info, the existing device list is left
            // unchanged.
            if (this.CalRecord == null || this.CalRecord.CalibrationInfo == null)
                return;

            // Cleared before the type check, so a mismatched record leaves an empty list.
            this.CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();
            JJF1184_2024_TestData jJF1184_2024_TestData = this.CalRecord.TestData as JJF1184_2024_TestData;

            if (jJF1184_2024_TestData == null || jJF1184_2024_TestData.TestItemOfCalibrationFurnace == null)
                return;

            // Builds the device list from the JJF1184_2024 furnace setpoints through the generic
            // base helper.
            RefreshCalInfoDeviceList<JJF1184_2024_CalibrationFurnaceSetPointData>(jJF1184_2024_TestData.TestItemOfCalibrationFurnace.SetPointDatas);
        }

        public override void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Calls with false as the first flag, which is the only difference from the second
            // overload.
            SelectTemperatureReference(spData,false, false,true);
        }
        public override void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            // Calls with true as the first flag and the same remaining flags as the first
            // overload.
            SelectTemperatureReference(spData, true, false, true);
        }
        #endregion
    }
}
