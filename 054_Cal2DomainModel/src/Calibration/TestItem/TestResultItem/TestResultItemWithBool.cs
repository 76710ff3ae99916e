/*
 * Result item whose outcome is a simple pass or fail. The IsPass setter maps the flag onto
 * TestItemStatus, but only while the item is checked. Initialize sets the check flag and status
 * from the configured item's selected status.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem
{
    [Serializable]
    public class TestResultItemWithBool : TestResultItemBase
    {
        /// <summary>
        /// The status is recomputed on every set, even when the value is unchanged. While IsCheck
        /// is false, only the flag changes.
        /// </summary>
        public bool IsPass
        {
            get { return _IsPass; }
            set
            {
                SetPropertyValue(ref _IsPass, value, () => IsPass);
                if (IsCheck)
                {
                    TestItemStatus = IsPassToTestItemStatus(value);
                }
            }
        }
        /// <summary>
        /// Starts as passed, so a newly checked item reports Pass unless it is changed.
        /// </summary>
        private bool _IsPass = true;

        public TestResultItemWithBool(string code)
            : base(code)
        { }
        /// <summary>
        /// Any status other than Pass, including NotCalibration, maps to false.
        /// </summary>
        public static bool TestItemStatusToIsPass(CalibrationRecordTestItemStatus testItemStatus)
        {
            return testItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        public static CalibrationRecordTestItemStatus IsPassToTestItemStatus(bool isPassed)
        {
            return isPassed ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }
        public override void Initialize(CalibrationItem calibrationItem)
        {
            if (calibrationItem == null) return;
            base.Initialize(calibrationItem);
            // For an InCalibration item, IsCheck is set before IsPass, so the IsPass setter
            // already produces Pass, and the next line sets it again.
            if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsCheck = true;
                IsPass = true;
                Note = string.Empty;
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                IsCheck = false;
                // For any other selected status, the item is unchecked and keeps the parsed
                // status, such as NotCalibration. IsPass is left as it was.
                TestItemStatus = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                Note = string.Empty;
            }
        }
    }

}
