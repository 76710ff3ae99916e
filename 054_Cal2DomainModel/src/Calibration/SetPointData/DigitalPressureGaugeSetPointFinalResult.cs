/*
 * Holds a digital pressure gauge's per-cycle round-trip data for one set point. It also holds the
 * averaged reference value, the reading error and its modification, each paired with display text.
 * The numeric values start as NaN, meaning not computed, and every property raises change
 * notification through SetPropertyValue. Cycles are read by zero-based index through the indexer,
 * GetSetPointData or the fixed CycleData1 to CycleData3 slots. ClearTestData resets both the
 * averages and every cycle's data.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class DigitalPressureGaugeSetPointFinalResult : SetPointFinalResult
    {
        /// <summary>
        /// The list starts out empty, so lookups and ClearTestData can use it at once.
        /// </summary>
        public DigitalPressureGaugeSetPointFinalResult()
        {
            SetPointDataList = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
        }

        private double _AverageRefValue = double.NaN;
        public double AverageRefValue
        {
            get { return _AverageRefValue; }
            set { SetPropertyValue(ref _AverageRefValue, value, "AverageRefValue"); }
        }

        private string _AverageRefValueString;
        public string AverageRefValueString
        {
            get { return _AverageRefValueString; }
            set { SetPropertyValue(ref _AverageRefValueString, value, "AverageRefValueString"); }
        }

        private double _AverageReadingError = double.NaN;
        public double AverageReadingError
        {
            get { return _AverageReadingError; }
            set { SetPropertyValue(ref _AverageReadingError, value, "AverageReadingError"); }
        }

        private string _AverageReadingErrorString;
        public string AverageReadingErrorString
        {
            get { return _AverageReadingErrorString; }
            set { SetPropertyValue(ref _AverageReadingErrorString, value, "AverageReadingErrorString"); }
        }

        private double _AverageReadingErrorMod = double.NaN;
        public double AverageReadingErrorMod
        {
            get { return _AverageReadingErrorMod; }
            set { SetPropertyValue(ref _AverageReadingErrorMod, value, "AverageReadingErrorMod"); }
        }

        private string _AverageReadingErrorModString;
        public string AverageReadingErrorModString
        {
            get { return _AverageReadingErrorModString; }
            set { SetPropertyValue(ref _AverageReadingErrorModString, value, "AverageReadingErrorModString"); }
        }

        private ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> _SetPointDataList;
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// Fixed slots for cycles 1 to 3, that is indexes 0 to 2; a slot returns null when fewer
        /// cycles exist.
        /// </summary>
        public RoundTripDigitalPressureGaugeSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripDigitalPressureGaugeSetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        public RoundTripDigitalPressureGaugeSetPointData CycleData3
        {
            get { return GetSetPointData(2); }
        }

        public RoundTripDigitalPressureGaugeSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// Returns null for a null list or for an index at or past Count; a negative index throws
        /// from the collection indexer.
        /// </summary>
        public RoundTripDigitalPressureGaugeSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count) return null;
            return SetPointDataList[cycleIndex];
        }

        public override void ClearTestData()
        {
            ClearResultData();
            // ClearResultData is not overridden here, so this class's own averages are reset
            // explicitly. The chained assignment sets each property in turn, and each setter
            // raises its own notification.
            AverageReadingError = AverageReadingErrorMod = AverageRefValue = double.NaN;
            AverageReadingErrorString = AverageReadingErrorModString = AverageRefValueString = string.Empty;
            // Each cycle then clears its own readings.
            foreach (RoundTripDigitalPressureGaugeSetPointData pData in SetPointDataList)
            {
                pData.ClearTestData();
            }
        }
    }
}
