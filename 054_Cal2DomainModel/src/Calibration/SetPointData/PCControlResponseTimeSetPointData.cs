/*
 * Holds one control-response-time set point: the ascending and descending times as numbers, their
 * display strings, and free text for each direction's step range. The numbers start as NaN, which
 * the clear methods restore and ValidData treats as missing. Calculate compares the larger of the
 * two times with the response-time tolerance of the JJG1107_2015_TestData the point belongs to and
 * stores the verdict in Passed.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace  Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PCControlResponseTimeSetPointData : SetPointDataBase
    {
        /// <summary>
        /// NaN marks a time not yet measured; ValidData and Calculate both depend on this.
        /// </summary>
        private double _AscControlResponseTime = Double.NaN;
        private double _DescControlResponseTime = Double.NaN;
        string _AscStepRange;
        string _DescStepRange;
        string _AscControlResponseTimeString;
        string _DescControlResponseTimeString;

        public string AscStepRange
        {
            get { return _AscStepRange; }
            set { SetPropertyValue(ref _AscStepRange, value, "AscStepRange"); }
        }

        public string DescStepRange
        {
            get { return _DescStepRange; }
            set { SetPropertyValue(ref _DescStepRange, value, "DescStepRange"); }
        }

        public double AscControlResponseTime
        {
            get { return _AscControlResponseTime; }
            set { SetPropertyValue(ref _AscControlResponseTime, value, "AscControlResponseTime"); }
        }

        public string AscControlResponseTimeString
        {
            get { return _AscControlResponseTimeString; }
            set { SetPropertyValue(ref _AscControlResponseTimeString, value, "AscControlResponseTimeString"); }
        }

        public double DescControlResponseTime
        {
            get { return _DescControlResponseTime; }
            set { SetPropertyValue(ref _DescControlResponseTime, value, "DescControlResponseTime"); }
        }

        public string DescControlResponseTimeString
        {
            get { return _DescControlResponseTimeString; }
            set { SetPropertyValue(ref _DescControlResponseTimeString, value, "DescControlResponseTimeString"); }
        }

        /// <summary>
        /// Clears the base data and both directions; the step-range text is kept.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            AscControlResponseTime = DescControlResponseTime = Double.NaN;
            AscControlResponseTimeString = DescControlResponseTimeString= "";
        }

        /// <summary>
        /// The descending result is cleared on every call, while the ascending one is cleared only
        /// when stroke is Asc. Clearing from the ascending stroke therefore wipes both directions,
        /// and any other stroke value wipes only the descending one.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            DescControlResponseTime = Double.NaN;
            DescControlResponseTimeString = "";

            if (stroke == TestStroke.Asc)
            {
                AscControlResponseTime = Double.NaN;
                AscControlResponseTimeString = "";
            }
        }

        /// <summary>
        /// Only the ascending time is required; a NaN descending time still counts as valid.
        /// </summary>
        public override bool ValidData()
        {
            if (Double.IsNaN(AscControlResponseTime))
                return false;

            return true;
        }

        public override bool Calculate()
        {
            JJG1107_2015_TestData jjg1107_2015_TestData = this.TestData as JJG1107_2015_TestData;
            // Math.Max returns NaN if either time is NaN, and NaN <= tolerance is false, so a
            // missing time fails the point. Example: 1.2 and 1.8 against a tolerance of 2.0 give a
            // max of 1.8, which passes. The method returns true whatever Passed ends up as.
            Passed = Math.Max(AscControlResponseTime, DescControlResponseTime) <= jjg1107_2015_TestData.ToleranceOfControlResponseTime;
            return true;
        }

    }
}
