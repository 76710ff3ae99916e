/*
 * Keeps the pass/fail state of the dial gauge record's three visual checks in two forms: a plain
 * status, and a coded result item tied to that status through status bindings. It also holds which
 * error checks are switched on, how different ranges are calculated, and the text of the result
 * messages. The Do… methods copy a check's coded result back into its status and report whether it
 * passed. Both constructors finish with Initialize, so the record is set up the same way whichever
 * one is used.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// The visual checks (appearance, pointer smoothness, zero error) of the dial gauge record, their
    /// result messages and the way the two ranges are judged, as the other pieces of the record read
    /// them (the same pattern as the JJG 49 record).
    /// </summary>
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        public JJG52_2013_TestIemData()
        {
            Initialize();
        }

        /// <summary>
        /// The device info, profile and accuracy setting reach the base record before Initialize
        /// runs, so Initialize sees them in place.
        /// </summary>
        public JJG52_2013_TestIemData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        /// <summary>
        /// Of the three error checks, only the tapped-error check starts switched on; the reading
        /// and hysteresis checks start off.
        /// </summary>
        private bool _IsCheckReadingError = false;
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError"); }
        }

        private bool _IsCheckTappedError = true;
        public bool IsCheckTappedError
        {
            get { return _IsCheckTappedError; }
            set { SetPropertyValue(ref _IsCheckTappedError, value, "IsCheckTappedError"); }
        }

        private bool _IsCheckHysteresisError = false;
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError"); }
        }

        /// <summary>
        /// Each visual check starts as Pass, so a record that is never touched reports these checks
        /// as passed.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true); }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // The coded item is built on first read only. Its IsPass starts from the current
                // status, and it is bound to TestItemOfAppearanceCheck under the code
                // AppearanceCheck. Later reads return the same instance.
                return _TestItemOfAppearanceCheckWithCode ?? (_TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck) }.TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // A replacement item gets the reverse binding to the status only when
                // SetPropertyValue returns true. Assigning the item already held does not bind it
                // again.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, (() => TestItemOfAppearanceCheckWithCode)))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set { SetPropertyValue(ref _TestItemOfIndicatorSmothness, value, "TestItemOfIndicatorSmothness", true); }
        }

        private TestResultItemWithBool _TestItemOfIndicatorSmothnessWithCode;
        public TestResultItemWithBool TestItemOfIndicatorSmothnessWithCode
        {
            get
            {
                // Same lazy build as the appearance item, with the code IndicatorSmothness, bound
                // to TestItemOfIndicatorSmothness.
                return _TestItemOfIndicatorSmothnessWithCode ?? (_TestItemOfIndicatorSmothnessWithCode = new TestResultItemWithBool("IndicatorSmothness") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIndicatorSmothness) }.TestItemStatusBinding(() => TestItemOfIndicatorSmothness) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfIndicatorSmothnessWithCode, value, (() => TestItemOfIndicatorSmothnessWithCode)))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIndicatorSmothness);
                }
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set { SetPropertyValue(ref _TestItemOfIsPassZeroError, value, "TestItemOfIsPassZeroError", true); }
        }

        private TestResultItemWithBool _TestItemOfIsPassZeroErrorWithCode;
        public TestResultItemWithBool TestItemOfIsPassZeroErrorWithCode
        {
            get
            {
                // Same lazy build, with the code ZeroError, bound to TestItemOfIsPassZeroError.
                return _TestItemOfIsPassZeroErrorWithCode ?? (_TestItemOfIsPassZeroErrorWithCode = new TestResultItemWithBool("ZeroError") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfIsPassZeroError) }.TestItemStatusBinding(() => TestItemOfIsPassZeroError) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfIsPassZeroErrorWithCode, value, (() => TestItemOfIsPassZeroErrorWithCode)))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfIsPassZeroError);
                }
            }
        }

        /// <summary>
        /// A skipped check counts as passed and keeps its status; otherwise the status is taken from
        /// its coded result.
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // The method returns before the coded item is read, so a skipped check never has its
            // status replaced.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // Example: if the coded item holds UnPass, the status becomes UnPass and the method
            // returns false. Any status other than Pass, such as InCalibration, also gives false.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Same steps as DoAppearanceCheck, for the pointer smoothness check.
        /// </summary>
        public bool DoIndicatorSmothness()
        {
            if (TestItemOfIndicatorSmothness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            TestItemOfIndicatorSmothness = TestItemOfIndicatorSmothnessWithCode.TestItemStatus;
            return TestItemOfIndicatorSmothnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Same steps as DoAppearanceCheck, for the zero error check.
        /// </summary>
        public bool DoIsPassZeroError()
        {
            if (TestItemOfIsPassZeroError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            TestItemOfIsPassZeroError = TestItemOfIsPassZeroErrorWithCode.TestItemStatus;
            return TestItemOfIsPassZeroErrorWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// How the lower and upper parts of the range are judged (taken from the global setting).
        /// </summary>
        public CalculationMethodOfDifferentRanges CalculationMethodOfDiffRange { get; set; }

        /// <summary>
        /// The result messages are plain auto-properties that raise no change notice, unlike the
        /// check properties above.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        public string TappedChangesResultMessage { get; set; }

        public string ElectricContactReadingErrorResultMessage { get; set; }
    }
}
