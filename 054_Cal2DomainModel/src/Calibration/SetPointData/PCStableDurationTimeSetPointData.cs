/*
 * Holds one stable-duration set point: an ascending and a descending duration, each with a display
 * string and NaN when not measured. Calculate passes the point only when both durations are
 * present and each is at least 2. The clear methods put the values back to NaN, either for both
 * directions or depending on the stroke.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace  Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PCStableDurationTimeSetPointData : SetPointDataBase
    {
        double _AscStableDurationTime = Double.NaN;
        double _DescStableDurationTime = Double.NaN;
        string _AscStableDurationTimeString;
        string _DescStableDurationTimeString;

        public double AscStableDurationTime
        {
            get { return _AscStableDurationTime; }
            set { SetPropertyValue(ref _AscStableDurationTime, value, "AscStableDurationTime"); }
        }

        public string AscStableDurationTimeString
        {
            get { return _AscStableDurationTimeString; }
            set { SetPropertyValue(ref _AscStableDurationTimeString, value, "AscStableDurationTimeString"); }
        }

        public double DescStableDurationTime
        {
            get { return _DescStableDurationTime; }
            set { SetPropertyValue(ref _DescStableDurationTime, value, "DescStableDurationTime"); }
        }

        public string DescStableDurationTimeString
        {
            get { return _DescStableDurationTimeString; }
            set { SetPropertyValue(ref _DescStableDurationTimeString, value, "DescStableDurationTimeString"); }
        }


        public override void ClearTestData()
        {
            base.ClearTestData();
            AscStableDurationTime = DescStableDurationTime = Double.NaN;
            AscStableDurationTimeString = DescStableDurationTimeString= "";
        }

        /// <summary>
        /// Descending values are cleared on every call, ascending ones only for the Asc stroke.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            DescStableDurationTime = Double.NaN;
            DescStableDurationTimeString = "";

            if (stroke == TestStroke.Asc)
            {
                AscStableDurationTime = Double.NaN;
                AscStableDurationTimeString = "";
            }
        }

        /// <summary>
        /// Unlike the response-time point, both directions are required here.
        /// </summary>
        public override bool ValidData()
        {
            if (Double.IsNaN(AscStableDurationTime)|| Double.IsNaN(DescStableDurationTime))
                return false;

            return true;
        }

        public override bool Calculate()
        {
            if (!ValidData()) return false;

            // Example: 2.5 ascending and 1.9 descending fails, because each side must reach 2 on
            // its own.
            Passed = AscStableDurationTime >= 2 && DescStableDurationTime >= 2;
            return true;
        }

    }
}
