/*
 * Result item judged by comparing a measured error with a tolerance. Initialize sets IsCheck from
 * the configured status and then calls ClearResult, so a checked item starts as InCalibration with
 * NaN error. IsPassed later judges Error against Tolerance and writes Pass or UnPass. It does not
 * write the IsPass property.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem
{
    [Serializable]
    public class TestResultItemWithError : TestResultItemBase
    {
        public bool IsPass
        {
            get { return _IsPass; }
            set
            {
                SetPropertyValue(ref _IsPass, value, "IsPass");
            }
        }
        private bool _IsPass;

        public double Error
        {
            get { return _Error; }
            set
            {
                SetPropertyValue(ref _Error, value, "Error");
            }
        }
        /// <summary>
        /// NaN means no error has been measured, and IsPassed returns false while it stays NaN.
        /// </summary>
        private double _Error = double.NaN;

        public string ErrorStr
        {
            get { return _ErrorStr; }
            set
            {
                SetPropertyValue(ref _ErrorStr, value, "ErrorStr");
            }
        }
        private string _ErrorStr = string.Empty;


        public ToleranceValue Tolerance
        {
            get { return _Tolerance; }
            set
            {
                SetPropertyValue(ref _Tolerance, value, "Tolerance");
            }
        }
        /// <summary>
        /// ClearResult calls ClearValue on this object, so Tolerance must be non-null there,
        /// whereas IsPassed allows null.
        /// </summary>
        private ToleranceValue _Tolerance = new ToleranceValue();

        public TestResultItemWithError(string code)
            : base(code)
        { }

        /// <summary>
        /// An item without a code, as the test data items create theirs.
        /// </summary>
        public TestResultItemWithError()
            : this(string.Empty)
        { }
        public override void Initialize(CalibrationItem calibrationItem)
        {
            if (calibrationItem == null) return;
            base.Initialize(calibrationItem);
            IsCheck = calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID;
            // The parsed status is set here and then changed by ClearResult: any status other than
            // NotCalibration, including Pass, becomes InCalibration.
            TestItemStatus = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
            ClearResult();
        }
        public void ClearResult()
        {
            // NotCalibration is kept so that a skipped item stays skipped; every other status goes
            // back to InCalibration.
            if (TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            Error = double.NaN;
            ErrorStr = string.Empty;
            Tolerance.ClearValue();
        }
        /// <summary>
        /// An unchecked item counts as passed and is marked NotCalibration. A checked item with a
        /// null Tolerance or NaN Error returns false and leaves the status untouched.
        /// </summary>
        public bool IsPassed()
        {
            if (!IsCheck)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
                return true;
            }
            if (Tolerance == null || double.IsNaN(Error))
                return false;
            // For example, an Error of 0.3 that the tolerance accepts gives true and the status
            // Pass; a rejected value gives false and UnPass.
            var rslt = Tolerance.IsPassed(Error);
            TestItemStatus = rslt ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return rslt;
        }
    }
}
