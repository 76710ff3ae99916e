/*
 * Holds a complete limit-switch alarm test. The constructor sets Type to LimitSwitchesAlarm,
 * matching the locator attribute, and SourceDataResult carries the per-set-point results. Its
 * limits come in two groups: a set-point tolerance with a maximum error and a verdict, and a
 * switch tolerance with min and max dead values, a maximum dead-value error and a verdict. It
 * derives from TestDataBase directly, so it declares its own three rounding precisions and Round
 * methods, each of which passes its value and decimals to DecimalDigitsRound.RoundDouble.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    [TestDataModelLocator(TestDataModel.LimitSwitchesAlarm)]
    public class LimitSwitchesAlarmTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        public LimitSwitchesAlarmTestData()
        {
            Type = TestDataModel.LimitSwitchesAlarm;
        }

        /// <summary>
        /// Starts null; callers must assign a list before adding results to it.
        /// </summary>
        private List<LimitSwitchesAlarmSetPointResult> _SourceDataResult;

        public List<LimitSwitchesAlarmSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }

        private Double? _ToleranceOfSetPoint;

        private Double? _MaxSetPointError;

        private TestItemState _TestItemOfSetPoint = TestItemState.Testing;

        public TestItemState TestItemOfSetPoint
        {
            get { return _TestItemOfSetPoint; }
            set { _TestItemOfSetPoint = value; }
        }

        public Double? ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set { _ToleranceOfSetPoint = value; }
        }

        /// <summary>
        /// MaxSetPintError reads and writes the _MaxSetPointError field.
        /// </summary>
        public Double? MaxSetPintError
        {
            get { return _MaxSetPointError; }
            set { _MaxSetPointError = value; }
        }

        private Double? _ToleranceOfSwitch;

        private Double? _MinDeadValue;

        private Double? _MaxDeadValue;

        private Double? _MaxDeadValueError;

        /// <summary>
        /// Starts as Testing, independent of TestItemOfSetPoint.
        /// </summary>
        private TestItemState _TestItemOfSwitch = TestItemState.Testing;

        public TestItemState TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { _TestItemOfSwitch = value; }
        }

        public Double? ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }
            set { _ToleranceOfSwitch = value; }
        }

        public Double? MinDeadValue
        {
            get { return _MinDeadValue; }
            set { _MinDeadValue = value; }
        }

        public Double? MaxDeadValue
        {
            get { return _MaxDeadValue; }
            set { _MaxDeadValue = value; }
        }

        public Double? MaxDeadValueError
        {
            get { return _MaxDeadValueError; }
            set { _MaxDeadValueError = value; }
        }

        #region IRoundRefValue Members

        /// <summary>
        /// Defaults to 0 and is read by RoundRefValue on every call, so set it before any rounding
        /// happens.
        /// </summary>
        public Int32 RefDecimals
        {
            get;
            set;
        }

        public Double RoundRefValue(Double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }

        #endregion

        #region IRoundUUTValue Members

        public Int32 UUTDecimals
        {
            get;
            set;
        }

        /// <summary>
        /// Uses UUTDecimals, so reference and UUT readings can round to different precisions.
        /// </summary>
        public Double RoundUUTValue(Double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }

        #endregion

        #region IRoundErrorPercent Members

        public Int32 ErrorPercentDecimals
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a non-nullable Double; how a null input is handled is up to RoundDouble.
        /// </summary>
        public Double RoundErrorPercent(Double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }

        #endregion
    }
}
