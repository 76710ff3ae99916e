/*
 * Result item judged from one numeric value by a caller-supplied Judge delegate. Whenever Value
 * changes on a checked item, Judge sets TestItemStatus to Pass or UnPass. Initialize checks
 * InCalibration items and, unless a Pass or UnPass result already exists, applies DefaultValue and
 * judges it. Other items are unchecked and keep the parsed status.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem
{
    [Serializable]
    public class TestResultItemWithValue : TestResultItemBase
    {
        public double Value
        {
            get { return _Value; }
            set
            {
                // The status is judged only when SetPropertyValue returns true and the item is
                // checked. An unchecked item stores the value without judging it.
                if (SetPropertyValue(ref _Value, value, () => Value) && IsCheck)
                {
                    TestItemStatus = Judge(value) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                }
            }
        }
        private double _Value = double.NaN;

        public string Unit
        {
            get { return _Unit; }
            set
            {
                SetPropertyValue(ref _Unit, value, () => Unit);
            }
        }
        private string _Unit = string.Empty;

        private double DefaultValue
        {
            get { return _DefaultValue; }
            set
            {
                SetPropertyValue(ref _DefaultValue, value, () => DefaultValue);
            }
        }
        private double _DefaultValue = double.NaN;

        public delegate bool JudgeDelegate(double value);
        /// <summary>
        /// Must be set before a checked item's Value changes or Initialize runs, because calling a
        /// null delegate throws NullReferenceException.
        /// </summary>
        public JudgeDelegate Judge
        {
            get { return _Judge; }
            set { _Judge = value; }
        }
        private JudgeDelegate _Judge;

        public TestResultItemWithValue(string code, string unit, double defaultValue, JudgeDelegate judgeMethod)
            : base(code)
        {
            // These values are set while IsCheck is still false, so no judging happens during
            // construction.
            DefaultValue = defaultValue;
            Judge = judgeMethod;
            Unit = unit;
        }

        public override void Initialize(CalibrationItem item)
        {
            if (item == null)
                return;
            base.Initialize(item);
            if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {

                IsCheck = true;
                // An existing Pass or UnPass result is kept. Only items without a verdict receive
                // the default value.
                if (TestItemStatus != CalibrationRecordTestItemStatus.Pass &&
                    TestItemStatus != CalibrationRecordTestItemStatus.UnPass)
                {
                    Value = DefaultValue;
                    // Judging again explicitly sets the status even when the Value setter did not
                    // judge. For example, with a default of 0 and a Judge that accepts values up
                    // to 0.5, the status is Pass.
                    TestItemStatus = Judge(DefaultValue) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                }
            }
            else
            {
                IsCheck = false;
                TestItemStatus = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                Note = string.Empty;
            }
        }
    }
}
