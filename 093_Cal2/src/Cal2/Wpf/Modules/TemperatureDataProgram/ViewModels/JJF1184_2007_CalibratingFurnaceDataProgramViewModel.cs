/*
 * Serves as the view model for JJF1184_2007 calibration-furnace data. It exports under its own key
 * and enables the switch-data-model button. InitializeSetPointDatas fills SequenceNumberList with
 * cycle numbers taken from the furnace item profile. RefreshCalInfoDeviceList rebuilds the device
 * list from the furnace setpoints. The two reference-selection overrides pass fixed flags to
 * SelectTemperatureReference.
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
    /// A new instance is created for each request, so every editor gets its own view state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1184_2007_CalibratingFurnaceDataProgramViewModel")]
    public class JJF1184_2007_CalibratingFurnaceDataProgramViewModel : TemperatureFieldTestDataProgramViewModelBase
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
            // Gives the concrete test-data type this view model works with.
            get
            {
                return typeof(JJF1184_2007_TestData);
            }
        }

        #region 构造函数

        public JJF1184_2007_CalibratingFurnaceDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJF1184_2007_CalibrationFurnaceDataProgramView";
            // Shows the button that switches the data model for this furnace program.
            IsShowSwitchDataModelButton = true;
        }

        #endregion

        #region 公共方法

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // Set after the base initialisation, so the new-record caption is shown.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CALIBRATINGFURNACE");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);

            // Uses the edit caption, because existing records are opened on this path.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CALIBRATINGFURNACE");
        }

        protected override void InitializeSetPointDatas()
        {
            // Replaced on every call, so the list stays empty when the test data is not
            // JJF1184_2007_TestData.
            this.SequenceNumberList = new ObservableCollection<int>();
            JJF1184_2007_TestData testData = this.CalRecord.TestData as JJF1184_2007_TestData;
            if (testData != null)
            {
                // Numbers the cycles from one to Cycles inclusive. A Cycles value of 3 gives 1, 2,
                // 3, and 0 gives an empty list.
                for (int index = 1; index <= testData.TestItemOfCalibrationFurnace.CalibrationItemProfile.Cycles; index++)
                    this.SequenceNumberList.Add(index);
            }
        }

        public override void RefreshCalInfoDeviceList()
        {
            // Without a record or its calibration info, the device list keeps its previous
            // contents.
            if (this.CalRecord == null || this.CalRecord.CalibrationInfo == null)
                return;

            // The list is cleared before the type check, so it ends up empty when the data does
            // not match.
            this.CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();
            // Reads the test data as JJG351_1996_CalibrationFurnaceTestData. If it is not that
            // type, or has no furnace item, the method returns with the list empty.
            JJG351_1996_CalibrationFurnaceTestData jJG351_1996_CalibrationFurnaceTestData = this.CalRecord.TestData as JJG351_1996_CalibrationFurnaceTestData;
            if (jJG351_1996_CalibrationFurnaceTestData == null || jJG351_1996_CalibrationFurnaceTestData.TestItemOfCalibrationFurnace == null)
                return;

            RefreshCalInfoDeviceList<CalibrationFurnaceSetPointData>(jJG351_1996_CalibrationFurnaceTestData.TestItemOfCalibrationFurnace.SetPointDatas);
        }

        public override void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Differs from SelectTemperatureFieldTestReference2 only in passing false as the first
            // flag.
            SelectTemperatureReference(spData, false,false,true);
        }
        public override void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            // Passes true as the first flag and keeps the other two flags the same as the first
            // overload.
            SelectTemperatureReference(spData, true, false, true);
        }
        #endregion
    }
}
