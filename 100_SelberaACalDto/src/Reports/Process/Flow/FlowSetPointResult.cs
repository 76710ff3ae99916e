/*
 * Describes the outcome of one flow set point: an index, the set-point value, the per-cycle rows
 * in ProcessData typed by T, aggregate UUT errors and two verdicts. The type parameter lets each
 * flowmeter kind supply its own cycle-row class while sharing these fields, and T is limited to
 * reference types. Both verdicts begin as TestItemState.Testing, so a result nobody has judged
 * still reads as Testing.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public abstract class FlowSetPointResult<T> where T : class
    {
        private Int32 _Index;

        private Double? _SetPoint;

        private Double? _UUTValueError;

        private Double? _UUTValueErrorPercent;

        private Double? _UUTHysteresisError;

        public Int32 Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        public Double? SetPoint
        {
            get { return _SetPoint; }
            set { _SetPoint = value; }
        }

        /// <summary>
        /// This auto-property starts null, because no list is created here.
        /// </summary>
        public List<T> ProcessData { get; set; }

        public Double? UUTValueError
        {
            get { return _UUTValueError; }
            set { _UUTValueError = value; }
        }

        public Double? UUTValueErrorPercent
        {
            get { return _UUTValueErrorPercent; }
            set { _UUTValueErrorPercent = value; }
        }

        public Double? UUTHysteresisError
        {
            get { return _UUTHysteresisError; }
            set { _UUTHysteresisError = value; }
        }

        /// <summary>
        /// The reading and hysteresis verdicts are separate, so one can be decided while the other
        /// still reads Testing.
        /// </summary>
        private TestItemState _ResultOfReadingError = TestItemState.Testing;

        public TestItemState ResultOfReadingError
        {
            get { return _ResultOfReadingError; }
            set { _ResultOfReadingError = value; }
        }

        private TestItemState _ResultOfHysteresisError = TestItemState.Testing;

        public TestItemState ResultOfHysteresisError
        {
            get { return _ResultOfHysteresisError; }
            set { _ResultOfHysteresisError = value; }
        }
    }
}
