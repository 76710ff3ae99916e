/*
 * Holds the test-wide limits and verdicts shared by the loop test classes. These are base-error
 * and hysteresis verdicts, each with a tolerance and a maximum-error field, plus three rounding
 * precisions. Each Round method passes its nullable input and the matching decimals property to
 * DecimalDigitsRound.RoundDouble, so the decimals must be set before rounding is requested. Unlike
 * FlowTestData, this class is not abstract and sets no Type itself; the derived loop classes set
 * Type in their constructors.
 */
using System;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class LoopTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        /// <summary>
        /// Starts as Testing and keeps that value until code assigns a verdict.
        /// </summary>
        private TestItemState _TestItemOfBaseError = TestItemState.Testing;

        public TestItemState TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set { _TestItemOfBaseError = value; }
        }

        private Double? _ToleranceOfBase;

        /// <summary>
        /// Kept next to ToleranceOfBase; nothing here compares the two.
        /// </summary>
        private Double? _MaxReadingError;
        public Double? ToleranceOfBase
        {
            get { return _ToleranceOfBase; }
            set { _ToleranceOfBase = value; }
        }

        public Double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }

        private TestItemState _TestItemOfHysteresisError = TestItemState.Testing;

        public TestItemState TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { _TestItemOfHysteresisError = value; }
        }

        private Double? _ToleranceOfHysteresis;

        private Double? _MaxHysterisisError;

        public Double? ToleranceOfHysteresis
        {
            get { return _ToleranceOfHysteresis; }
            set { _ToleranceOfHysteresis = value; }
        }

        public Double? MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set { _MaxHysterisisError = value; }
        }

        #region IRoundRefValue Members

        /// <summary>
        /// This auto-property defaults to 0, and RoundRefValue uses whatever value it holds at the
        /// moment of the call.
        /// </summary>
        public Int32 RefDecimals
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a non-nullable Double, so how a null input is handled is left to
        /// DecimalDigitsRound.RoundDouble.
        /// </summary>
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
        /// Follows the same pattern with ErrorPercentDecimals; for example, with it set to 1, a
        /// percent goes to RoundDouble with 1 digit.
        /// </summary>
        public Double RoundErrorPercent(Double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }

        #endregion
    }
}
