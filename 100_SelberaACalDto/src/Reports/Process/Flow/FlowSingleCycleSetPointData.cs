/*
 * Records one measurement cycle at a flow set point: the cycle index, reference and UUT readings
 * split into Asc and Desc values, reference EMF values, and the reading and hysteresis errors in
 * absolute and percent form. Every measured field is a nullable double, so null marks a value that
 * is not present, as distinct from zero. No member computes or checks another; the class only
 * carries what its filler assigns, and subclasses add fields for their own meter kind.
 */
using System;

namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class FlowSingleCycleSetPointData
    {
        /// <summary>
        /// A plain Int32 that defaults to 0 when never set. If the filler does not number the
        /// cycles, two rows in one set point can both read 0.
        /// </summary>
        private Int32 _CycleIndex;

        private Double? _AscRefValue;

        private Double? _DescRefValue;

        private Double? _AscRefEMFValue;

        private Double? _DescRefEMFValue;

        private Double? _AscUUTValue;

        private Double? _DescUUTValue;

        /// <summary>
        /// ReadingError pairs with ReadingErrorPercent and with the Asc and Desc variants below.
        /// Nothing keeps the pairs consistent, so set the absolute and percent forms together.
        /// </summary>
        private Double? _ReadingError;

        private Double? _ReadingErrorPercent;

        private Double? _AscReadingError;

        private Double? _AscReadingErrorPercent;

        private Double? _DescReadingError;

        private Double? _DescReadingErrorPercent;

        /// <summary>
        /// The hysteresis values are stored next to the Asc and Desc readings, not derived from
        /// them, so changing a reading leaves them unchanged and possibly stale.
        /// </summary>
        private Double? _HysteresisError;

        private Double? _HysteresisErrorPercent;

        public Int32 CycleIndex
        {
            get { return _CycleIndex; }
            set { _CycleIndex = value; }
        }

        public Double? AscRefValue
        {
            get { return _AscRefValue; }
            set { _AscRefValue = value; }
        }

        public Double? DescRefValue
        {
            get { return _DescRefValue; }
            set { _DescRefValue = value; }
        }

        public Double? AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set { _AscRefEMFValue = value; }
        }

        public Double? DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set { _DescRefEMFValue = value; }
        }

        public Double? AscUUTValue
        {
            get { return _AscUUTValue; }
            set { _AscUUTValue = value; }
        }

        public Double? DescUUTValue
        {
            get { return _DescUUTValue; }
            set { _DescUUTValue = value; }
        }

        public Double? ReadingError
        {
            get { return _ReadingError; }
            set { _ReadingError = value; }
        }

        public Double? ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set { _ReadingErrorPercent = value; }
        }

        public Double? AscReadingError
        {
            get { return _AscReadingError; }
            set { _AscReadingError = value; }
        }

        public Double? AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set { _AscReadingErrorPercent = value; }
        }

        public Double? DescReadingError
        {
            get { return _DescReadingError; }
            set { _DescReadingError = value; }
        }

        public Double? DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set { _DescReadingErrorPercent = value; }
        }

        public Double? HysteresisError
        {
            get { return _HysteresisError; }
            set { _HysteresisError = value; }
        }

        public Double? HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set { _HysteresisErrorPercent = value; }
        }
    }
}
