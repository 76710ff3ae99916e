/*
 * Describes one limit-switch alarm set point: its index and value, a
 * PressureSwitchSetPointControlType, the per-cycle rows, and summary figures for switching values,
 * set and reset averages, dead values and errors. Unlike the flow and loop results it is not
 * generic, and ProcessData is fixed to LimitSwitchesAlarmSingleCycleSetPointData. Both verdict
 * properties begin at TestItemState.Testing and change only when they are assigned.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class LimitSwitchesAlarmSetPointResult
    {
        private Int32 _Index;

        private Double? _SetPoint;

        /// <summary>
        /// This is a non-nullable enum, so a Type that was never set holds the enum's zero value
        /// rather than null.
        /// </summary>
        private PressureSwitchSetPointControlType _Type;

        /// <summary>
        /// Min and Max switching values are independent nullables, and nothing here checks that Min
        /// does not exceed Max.
        /// </summary>
        private Double? _MinSwitchingValue;

        private Double? _MaxSwitchingValue;

        private Double? _SetValueAverage;

        private Double? _ResetValueAverage;

        /// <summary>
        /// The ThisSetPoint fields hold figures for this one set point, while
        /// LimitSwitchesAlarmTestData keeps separate test-wide dead-value fields.
        /// </summary>
        private Double? _ThisSetPointMaxDeadValue;

        private Double? _ThisSetPointMinDeadValue;

        private Double? _ThisSetPointDeadError;

        private Double? _ThisSetPointMaxValueError;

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

        public PressureSwitchSetPointControlType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Starts null, because the list is never created here.
        /// </summary>
        public List<LimitSwitchesAlarmSingleCycleSetPointData> ProcessData
        { get; set; }

        public Double? MinSwitchingValue
        {
            get { return _MinSwitchingValue; }
            set { _MinSwitchingValue = value; }
        }

        public Double? MaxSwitchingValue
        {
            get { return _MaxSwitchingValue; }
            set { _MaxSwitchingValue = value; }
        }

        public Double? SetValueAverage
        {
            get { return _SetValueAverage; }
            set { _SetValueAverage = value; }
        }

        public Double? ResetValueAverage
        {
            get { return _ResetValueAverage; }
            set { _ResetValueAverage = value; }
        }

        public Double? ThisSetPointMaxDeadValue
        {
            get { return _ThisSetPointMaxDeadValue; }
            set { _ThisSetPointMaxDeadValue = value; }
        }

        public Double? ThisSetPointMinDeadValue
        {
            get { return _ThisSetPointMinDeadValue; }
            set { _ThisSetPointMinDeadValue = value; }
        }

        public Double? ThisSetPointDeadError
        {
            get { return _ThisSetPointDeadError; }
            set { _ThisSetPointDeadError = value; }
        }

        public Double? ThisSetPointMaxValueError
        {
            get { return _ThisSetPointMaxValueError; }
            set { _ThisSetPointMaxValueError = value; }
        }

        /// <summary>
        /// The reading and hysteresis verdicts are held separately, so one can be decided while the
        /// other still reads Testing.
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
