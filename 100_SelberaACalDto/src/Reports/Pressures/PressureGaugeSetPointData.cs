/*
 * Records one calibration cycle of a pressure gauge: reference and unit-under-test readings in the
 * ascending and descending direction, the reading and hysteresis tolerances, and the reading and
 * hysteresis errors with their percent forms. The dial and transmitter records derive from it and
 * add their own fields, so every member here also appears in those. Each double field is nullable
 * and starts null; the class only stores values and derives none of them.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class PressureGaugeSetPointData
    {
        /// <summary>
        /// CycleIndex is a plain int, so it reads 0 until set and cannot signal 'unset' the way the
        /// nullable fields can.
        /// </summary>
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { _CycleIndex = value; }
        }

        private double? _AscRefValue;
        public double? AscRefValue
        {
            get { return _AscRefValue; }
            set { _AscRefValue = value; }
        }

        private double? _DescRefValue;
        public double? DescRefValue
        {
            get { return _DescRefValue; }
            set { _DescRefValue = value; }
        }

        private double? _AscUUTValue;
        public double? AscUUTValue
        {
            get { return _AscUUTValue; }
            set { _AscUUTValue = value; }
        }

        private double? _DescUUTValue;
        public double? DescUUTValue
        {
            get { return _DescUUTValue; }
            set { _DescUUTValue = value; }
        }

        private double? _ToleranceOfReading;
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }

        private double? _ToleranceOfHysteresisError;
        public double? ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { _ToleranceOfHysteresisError = value; }
        }

        /// <summary>
        /// ReadingError, AscReadingError and DescReadingError are separate fields; nothing here
        /// derives the overall error from the two directions, so the code that fills them decides
        /// which combination the overall value holds.
        /// </summary>
        private double? _ReadingError;
        public double? ReadingError
        {
            get { return _ReadingError; }
            set { _ReadingError = value; }
        }

        private double? _ReadingErrorPercent;
        public double? ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set { _ReadingErrorPercent = value; }
        }

        private double? _AscReadingError;
        public double? AscReadingError
        {
            get { return _AscReadingError; }
            set { _AscReadingError = value; }
        }

        private double? _AscReadingErrorPercent;
        public double? AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set { _AscReadingErrorPercent = value; }
        }

        private double? _DescReadingError;
        public double? DescReadingError
        {
            get { return _DescReadingError; }
            set { _DescReadingError = value; }
        }

        private double? _DescReadingErrorPercent;
        public double? DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set { _DescReadingErrorPercent = value; }
        }

        /// <summary>
        /// Like the other percent fields, HysteresisErrorPercent is stored, not computed from
        /// HysteresisError, and may be null while the absolute value is set.
        /// </summary>
        private double? _HysteresisError;
        public double? HysteresisError
        {
            get { return _HysteresisError; }
            set { _HysteresisError = value; }
        }

        private double? _HysteresisErrorPercent;
        public double? HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set { _HysteresisErrorPercent = value; }
        }

        /// <summary>
        /// AltitudeCorrection is held per cycle here; the electric-contact and round-trip records
        /// declare their own, since they do not inherit this class.
        /// </summary>
        private double? _AltitudeCorrection;
        public double? AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { _AltitudeCorrection = value; }
        }

       
    }
}
