/*
 * Holds one pressure-sensor calibration set point: a reference reading, the reading of the unit
 * under test, their text forms and a sequence number, each stored through the base class's
 * SetPropertyValue. The constructor only hands the test data and calibration point to the base.
 * Numbers and strings are set independently and are never derived from each other here.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PressureSensorSetPointData : SetPointDataBase
    {
        public PressureSensorSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }
        private double _RefValue;
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref this._RefValue, value, "RefValue"); }
        }

        private string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref this._RefValueString, value, "RefValueString"); }
        }

        /// <summary>
        /// Starts as NaN, unlike RefValue, which starts at 0, so a UUT reading that was never set
        /// stays NaN.
        /// </summary>
        private double _UUTValue = double.NaN;
        public double UUTValue
        {
            get { return _UUTValue; }
            set { SetPropertyValue(ref this._UUTValue, value, "UUTValue"); }
        }

        private string _UUTValueString;
        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref this._UUTValueString, value, "UUTValueString"); }
        }

        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref this._SequenceNumber, value, "SequenceNumber"); }
        }
    }
}
