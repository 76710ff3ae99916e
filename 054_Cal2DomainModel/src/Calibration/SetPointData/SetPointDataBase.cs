/*
 * Holds the state of one calibration setpoint in one cycle, and hands its real work to the
 * attached TestDataBase, whose shown members it calls as GetSingleSetPointTolerance,
 * InitialSingleSetPoint, ValidSingleSetPoint and CalculateSingleSetPoint. Subclasses add their own
 * measured fields and may override the virtual steps. Setting either test date recomputes
 * TestElapsedTime from both dates, and IsCalibrated reads that string. The TestData field is
 * marked NonSerialized, so the tolerance, clear, validate and calculate calls need a TestData that
 * is set again once an instance has been restored from a serialized copy.
 */
using Cal2.Core.Interfaces;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.TestData;
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Generic (abstract) class for a setpoint data
    /// </summary>
    [Serializable]
    public abstract class SetPointDataBase : SimpleViewModel, ISequencedObject
    {
        #region Common

        /// <summary>
        /// Zero-based cycle row, which CycleNumber turns into a one-based display number.
        /// </summary>
        int _CycleIndex;
        /// <summary>
        /// Gets the row index of current data for [setpoint]X[cycle].
        /// </summary>
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { SetPropertyValue(ref _CycleIndex, value); }
        }

        /// <summary>
        /// Read-only and derived: CycleIndex 0 gives cycle 1 and CycleIndex 2 gives cycle 3.
        /// </summary>
        public int CycleNumber
        {
            get { return CycleIndex + 1; }
        }

        double _SetPoint;
        /// <summary>
        /// The setpoint value of UUT for calibration
        /// </summary>
        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value); }
        }

        /// <summary>
        /// Starts at 4 until a caller sets it; nothing in this class reads it.
        /// </summary>
        int _DataDigits = 4;
        public int DataDigits
        {
            get { return _DataDigits; }
            set { SetPropertyValue(ref _DataDigits, value); }
        }

        /// <summary>
        /// Three-state: ClearTestData resets it to null, so null means no check has been recorded
        /// since the last clear.
        /// </summary>
        bool? _IsValidData;
        public bool? IsValidData
        {
            get { return _IsValidData; }
            set { SetPropertyValue(ref _IsValidData, value); }
        }

        bool? _IsAscValidData;
        public bool? IsAscValidData
        {
            get { return _IsAscValidData; }
            set { SetPropertyValue(ref _IsAscValidData, value); }
        }

        bool? _Passed;
        /// <summary>
        /// [UUT] Gets or sets a value indicating whether this instance is pass.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is pass; otherwise, <c>false</c>.
        /// </value>
        public bool? Passed
        {
            get { return _Passed; }
            set { SetPropertyValue(ref _Passed, value); }
        }

        /// <summary>
        /// TAR: currently setpoint value / tolerance
        /// </summary>
        double _TAR;
        public double TAR
        {
            get { return _TAR; }
            set { SetPropertyValue(ref _TAR, value); }
        }

        string _TARString;
        public string TARString
        {
            get { return _TARString; }
            set { SetPropertyValue(ref _TARString, value); }
        }

        DateTime? _StartTestDate;
        /// <summary>
        /// Gets or sets the start test date.
        /// </summary>
        /// <value>The start test date.</value>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            // The elapsed time is only recomputed when SetPropertyValue returns true for the new
            // date.
            set
            {
                if (SetPropertyValue(ref _StartTestDate, value))
                {
                    // Both dates must exist and the finish must not be earlier than the start. For
                    // example, 10:00:00 to 10:00:12.345 gives 12.345 seconds, which goes to
                    // Round45 with digits 1 and gets an "s" appended.
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue &&
                        (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        TestElapsedTime = Convert.ToString(DecimalDigitsRound.Round45((_FinishTestDate.Value -
                                                                                       _StartTestDate.Value).
                                                                                          TotalSeconds, 1)) + "s";
                    }
                    else
                    {
                        // A missing date or a finish earlier than the start blanks the text, and
                        // that also makes IsCalibrated return false.
                        TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        DateTime? _FinishTestDate;
        /// <summary>
        /// Gets or sets the finish test date.
        /// </summary>
        /// <value>The finish test date.</value>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                // Applies the same rule as the StartTestDate setter, so the dates can be set in
                // either order and the text is filled once both are valid.
                if (SetPropertyValue(ref _FinishTestDate, value))
                {
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue &&
                        (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        TestElapsedTime = Convert.ToString(DecimalDigitsRound.Round45((_FinishTestDate.Value -
                                                                                       _StartTestDate.Value).
                                                                                          TotalSeconds, 1)) + "s";
                    }
                    else
                    {
                        TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        string _TestElapsedTime;
        /// <summary>
        /// Gets or sets the test elapsed time.
        /// </summary>
        /// <value>The test elapsed time.</value>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set { SetPropertyValue(ref _TestElapsedTime, value); }
        }

        CalibrationPointInfo _CalibrationPoint;
        /// <summary>
        /// Current setpoint's calibration point information.
        /// </summary>
        /// <value>The calibration point.</value>
        public CalibrationPointInfo CalibrationPoint
        {
            get { return _CalibrationPoint; }
            set { SetPropertyValue(ref _CalibrationPoint, value); }
        }

        /// <summary>
        /// Kept out of formatter-based serialization, so a deserialized instance has a null
        /// TestData until it is assigned again.
        /// </summary>
        [NonSerialized]
        TestDataBase _TestData;
        public TestDataBase TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, () => TestData); }
        }

        #endregion Common

        public SetPointDataBase()
        { }

        /// <summary>
        /// Takes SetPoint from calPoint, so a null calPoint throws here. The other two fields are
        /// stored directly, without going through their setters.
        /// </summary>
        public SetPointDataBase(TestDataBase testData, CalibrationPointInfo calPoint)
        {
            _TestData = testData;
            _CalibrationPoint = calPoint;
            SetPoint = calPoint.SetPoint;
        }

        /// <summary>
        /// Delegates to TestData, so it throws while TestData is null. Subclasses may override it.
        /// </summary>
        public virtual double GetTolerance()
        {
            return _TestData.GetSingleSetPointTolerance(this);
        }

        /// <summary>
        /// Clears the pass and validity flags first, then lets TestData reinitialise this
        /// setpoint's data.
        /// </summary>
        public virtual void ClearTestData()
        {
            Passed = IsValidData = null;
            _TestData.InitialSingleSetPoint(this);
        }

        public virtual bool ValidData()
        {
            return _TestData.ValidSingleSetPoint(this);
        }

        /// <summary>
        /// By default nothing is repaired and the data counts as valid; AssignmentData and
        /// DataToBindingStrings below are empty hooks for subclasses.
        /// </summary>
        public virtual bool TryMakeDataValid()
        {
            return true;
        }

        public virtual void AssignmentData()
        {

        }

        public virtual void DataToBindingStrings()
        {

        }

        public virtual bool Calculate()
        {
            return _TestData.CalculateSingleSetPoint(this);
        }

        /// <summary>
        /// Deep-copies the instance through a binary round trip. Returns null if the serializer
        /// gives no stream or an empty one, or if the result is not a SetPointDataBase.
        /// </summary>
        public SetPointDataBase Clone()
        {
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms != null && ms.Length > 0)
                {
                    return SerializerFactory.BinaryDeserialize(typeof(SetPointDataBase), ms.GetBuffer()) as SetPointDataBase;
                }

                return null;
            }
        }

        /// <summary>
        /// True only while TestElapsedTime is non-empty, which needs both test dates set with the
        /// finish not earlier than the start.
        /// </summary>
        public virtual bool IsCalibrated()
        {
            return !string.IsNullOrEmpty(TestElapsedTime);
        }

        int _SequenceNumber;
        /// <summary>
        /// The original sequence number for cached data.
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value); }
        }

        string _CalibrationState;
        /// <summary>
        /// Calibration state.
        /// </summary>
        public string CalibrationState
        {
            get { return _CalibrationState; }
            set { SetPropertyValue(ref _CalibrationState, value); }
        }
    }
}
