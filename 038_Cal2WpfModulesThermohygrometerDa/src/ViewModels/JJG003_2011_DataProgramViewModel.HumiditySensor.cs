/*
 * Handles humidity sensor records that use JJG003_2011 test data. When a record is created, it
 * attaches a HumiditySensorInfo with a 0 to 100 humidity range, a fixed tolerance of 4 and the
 * first available sub-type. It turns on the output-signal display only when that sub-type's ID is
 * 60004001. SetDefaultValue copies the record's current UUT info into the test data and fills
 * default set points on the indication humidity collection, choosing the behavior by sub-type ID.
 * NewTestData prepares points on the as-found data and returns that same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.MetrologyBase.Humiditys;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    /// <summary>
    /// Exported as NonShared, so each import gets its own instance and these fields are never
    /// shared between records.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG003_2011_DataProgramViewModel")]
    public class JJG003_2011_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Builds the name list in the same order as OutputSignalUnitList, so index i names unit i;
        /// setting either property later does not rebuild the other.
        /// </summary>
        public JJG003_2011_DataProgramViewModel()
        {
            _View = "Cal2UI_ThermohygrometerDataProgram_JJG003_2011_DataProgramView";
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            OutputSingalUnitStrList = new List<string>();
            for (int i = 0; i < OutputSignalUnitList.Count; i++)
            {
                OutputSingalUnitStrList.Add(OutputSignalUnitList[i].Name);
            }
        }

        #endregion

        #region Properties

        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Reports the same type that SetDefaultValue and NewTestData cast their data to.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG003_2011_TestData);
            }
        }

        /// <summary>
        /// Kept in step with the sub-type by InitializeCalibrationRecord, CreateByCalibrationRecord
        /// and UUTSubTypeSelectionChanged.
        /// </summary>
        public bool IsShowOutputSignal
        {
            get 
            {
                return _IsShowOutputSignal;
            }
            set 
            {
                SetPropertyValue(ref _IsShowOutputSignal, value, "IsShowOutputSignal");
            }
        }

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get 
            {
                return _OutputSignalUnitList;
            }
            set 
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        public List<string> OutputSingalUnitStrList
        {
            get
            {
                return _OutputSingalUnitStrList;
            }
            set 
            {
                SetPropertyValue(ref _OutputSingalUnitStrList, value, "OutputSingalUnitStrList");
            }
        }

        #endregion

        #region Field

        private string _View = string.Empty;

        private bool _IsShowOutputSignal = false;

        private List<ElectricSignalUnit> _OutputSignalUnitList;

        private List<string> _OutputSingalUnitStrList;

        #endregion

        #region Method

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The info is set before the base call, and the cast below assumes record.UUTInfo is
            // still a HumiditySensorInfo afterwards.
            record.UUTInfo = new HumiditySensorInfo();
            base.InitializeCalibrationRecord(record);
            HumiditySensorInfo info = record.UUTInfo as HumiditySensorInfo;
            // Example: a new record starts with a measuring range of 0 to 100 and a fixed
            // tolerance of 4.
            info.HumidityMeasureRange = new HumidityRange(0, 100);
            info.FixedHumidityToleranceValue = 4;
            // Yields null when the UUT type, its sub-type list or the list's first entry is
            // missing.
            info.SubUUTType = record.UUTInfo.UUTType?.SubUUTTypeList?.FirstOrDefault();

            // Recomputes the output-signal flag for the sub-type just picked, so the view matches
            // a fresh record.
            UUTSubTypeSelectionChanged();
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_NEW_SENSORRECORD");
        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.CreateByCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_EDIT_SENSORRECORD");
            // Read from CalRecord after the base call, not from the record argument; a null
            // sub-type gives false.
            IsShowOutputSignal = CalRecord?.UUTInfo?.SubUUTType != null && CalRecord?.UUTInfo?.SubUUTType?.UUTTypeID == 60004001;
        }

        /// <summary>
        /// Public so it can be called whenever the sub-type changes. It only recomputes the flag
        /// and leaves test data alone.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            IsShowOutputSignal = CalRecord?.UUTInfo?.SubUUTType != null && CalRecord?.UUTInfo?.SubUUTType?.UUTTypeID == 60004001;
        }

        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            // Expects JJG003_2011_TestData; null input was already returned on above.
            var data = testData as JJG003_2011_TestData;
            data.UUTInfo = CalRecord.UUTInfo;//必须实时赋值，因为UUT信息被认为修改了之后，在这里被放到下次的计量里面了,showroom项目含此问题
            // Runs after the UUT info is assigned, so any use of that info inside it sees the
            // record's current values.
            data.InitializeDecimalDigits();
            // Like IsShowOutputSignal, this treats a missing sub-type as neither case, so no
            // defaults are set when no sub-type is selected.
            if (data.UUTInfo.SubUUTType?.UUTTypeID == 60004001)
            {
                // Uses the same collection and point type as the 60004002 branch. Only the last
                // argument differs: false here, true there.
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.SingleHumidityPoint, false);
                // A null collection is swapped for an empty one, so the loop simply does nothing.
                foreach (var item in data.TestItemOfIndication.HumidityBindingCollection ?? new ObservableCollection<ThermohygrometerSetPointData>())
                {
                    foreach (var itemItemSetPointData in item.UUTReadingValues)
                    {
                        // Only NaN readings are filled, so values already entered are kept.
                        // Example: set point 50 with a NaN reading becomes HumidityToESV(50),
                        // while a reading of 49.8 stays.
                        if (double.IsNaN(itemItemSetPointData.HumidityValue.Value))
                        {
                            // Relies on UUTInfo being the HumiditySensorInfo set up by
                            // InitializeCalibrationRecord.
                            itemItemSetPointData.HumidityValue.Value = ((data.UUTInfo as HumiditySensorInfo).HumidityToESV(item.HumiditySetPoint));
                        }
                    }
                }
            }
            else if (data.UUTInfo.SubUUTType?.UUTTypeID == 60004002)
            {
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.SingleHumidityPoint, true);
            }

        }

        #endregion
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase NewTestData(Cal2.DomainModel.Calibration.TestData.TestDataType dataType)
        {
            // Returns the as-found data object itself for any dataType; no new instance is built,
            // and null comes back when there is none.
            if (CalRecord.AsFoundData != null)
            {                
                JJG003_2011_TestData d = CalRecord.AsFoundData as JJG003_2011_TestData;
                // Re-initializes only the humidity collection, as single humidity points.
                this.InitialPoints(d.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.SingleHumidityPoint);
            }
            return CalRecord.AsFoundData;
        }
    }
}
