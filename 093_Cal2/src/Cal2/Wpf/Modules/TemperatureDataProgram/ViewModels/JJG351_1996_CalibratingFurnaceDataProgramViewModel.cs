/*
 * A view model for the calibrating-furnace data program whose test data is
 * JJG351_1996_CalibrationFurnaceTestData. It builds a list of sequence numbers from the furnace
 * item's cycle count and rebuilds the calibration device list from that item's set points. Its two
 * reference-selection entry points both call SelectTemperatureReference.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Data;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Device.Base;
    using Cal2.Wpf.Modules.DataProgramBase;
    using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    using Cal2.Metro.Controls;
    using Cal2.DomainModel;
    using Cal2.DataAccess;
    using Cal2.DomainModel.Calibration;

    #endregion //Using Directives

    /// <summary>
    /// Non-shared MEF policy: each import creates a separate instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG351_1996_CalibratingFurnaceDataProgramViewModel")]
    public class JJG351_1996_CalibratingFurnaceDataProgramViewModel : TemperatureFieldTestDataProgramViewModelBase
    {
        #region Private Members
        private string _View = string.Empty;
        #endregion //Private Members

        #region Public Properties

        public override string View { get { return _View; } }

        public override Type TestDataReflectionType { get { return typeof(JJG351_1996_CalibrationFurnaceTestData); } }

        #endregion //Public Properties

        #region Constructor
        public JJG351_1996_CalibratingFurnaceDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG351_1996_CalibrationFurnaceDataProgramView";
        }
        #endregion //Constructor
        #region Public Methods

        #region LoadCalibratingFurnaceTestData

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CALIBRATINGFURNACE");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CALIBRATINGFURNACE");
        }

        /// <summary>
        /// 初始化各检定点数据
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // The list is replaced on each call and stays empty when the test data has another
            // type or no furnace item. Example: Cycles 3 gives 1, 2, 3, and Cycles 0 gives an
            // empty list.
            SequenceNumberList = new ObservableCollection<int>();
            // Unlike RefreshCalInfoDeviceList, this method has no guard for CalRecord, so
            // CalRecord must be set before it runs.
            var testData = CalRecord.TestData as JJG351_1996_CalibrationFurnaceTestData;
            if (testData != null && testData.TestItemOfCalibrationFurnace != null)
            {
                for (int i = 1; i <= testData.TestItemOfCalibrationFurnace.CalibrationItemProfile.Cycles; i++)
                    SequenceNumberList.Add(i);
            }
        }
        #endregion

        public override void RefreshCalInfoDeviceList()
        {
            if (CalRecord == null || CalRecord.CalibrationInfo == null)
                return;
            // The list is replaced before the test-data check, so non-matching data leaves an
            // empty list rather than the previous one.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();

            var testData = CalRecord.TestData as JJG351_1996_CalibrationFurnaceTestData;
            if (testData == null || testData.TestItemOfCalibrationFurnace == null)
                return;

            // Passes the furnace item's set points to the base overload, which fills the device
            // list.
            RefreshCalInfoDeviceList(testData.TestItemOfCalibrationFurnace.SetPointDatas);
        }

        public override void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // The two selection entry points differ only in the first argument, false here and
            // true in the second.
            SelectTemperatureReference(spData, false, false, true);
        }

        public override void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            SelectTemperatureReference(spData, true, false, true);
        }

        #endregion //Public Methods
    }
}
