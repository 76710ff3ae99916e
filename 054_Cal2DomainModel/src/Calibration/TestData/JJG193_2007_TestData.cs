/*
 * Holds the JJG193_2007 calibration record for one unit under test: per-item statuses, check
 * flags, pass flags, maximum-error and tolerance values with their display strings, and the
 * pressure set-point collections. Both constructors run Initialize. InitialCalibrationItems then
 * applies a CalibrationItem settings collection to the item statuses, and ImportOtherItemTestData
 * can copy the visual-check items from an earlier record of the same type. Every pass-flag setter
 * except the two two-pointer ones recomputes IsCalibrationDataPass and
 * IsCalibrationDataPassStatus, so those two values always follow the latest assignment. The status
 * lists at the end choose their items by the sub UUT type ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Utils.TestData;

namespace Cal2.DomainModel.Calibration.TestData
{
    [Serializable]
    public partial class JJG193_2007_TestData : TestDataBase
    {
        #region Code
        #region Appearance Check
        /// <summary>
        /// 外觀檢查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            // Plain status of the appearance check; the WithCode item below is bound to it in both
            // directions.
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }
        /// <summary>
        /// Starts as Pass, so a record that never runs the check reports the appearance item as
        /// passed.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// Backing field for the item object. It stays null until the getter first runs or a setter
        /// assigns it.
        /// </summary>
        TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Built lazily on first read: the item gets code "AppearanceCheck", is marked as
                // checked, takes IsPass from the current plain status, and is bound to
                // TestItemOfAppearanceCheck. Whatever TestItemStatusBinding returns, cast to
                // TestResultItemWithBool, is what gets cached.
                return _TestItemOfAppearanceCheckWithCode
                ?? (_TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                {
                    IsCheck = true,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck)
                }.TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue returns true. An item
                // assigned this way, for example by ImportOtherItemTestData, is then tied back to
                // this record's TestItemOfAppearanceCheck.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// 執行外觀檢查的動作，如果結果是不檢查，則回傳為通過。
        /// </summary>
        /// <returns></returns>
        public bool DoAppearanceCheck()
        {
            // NotCalibration short-circuits to true and leaves the status untouched, so a skipped
            // check never fails the record.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;//不需要檢查則回傳為true(通過)。
            }
            else
            {
                // Copying the item's status into the plain property first keeps both in step
                // before the result is read. For example, an item status of UnPass sets
                // TestItemOfAppearanceCheck to UnPass and returns false.
                TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
                return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }
        #endregion

        #region Calculation Method.
        /// <summary>
        /// Defaults to MaxReadingError until a profile or the user picks another method.
        /// </summary>
        CalculationMethod _CalculationMethod = DomainModel.CalculationMethod.MaxReadingError;
        /// <summary>
        /// 測試資料計算方式。
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set
            {
                SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod");
            }
        }

        /// <summary>
        /// A separate method choice for the values taken without tapping, kept apart from
        /// CalculationMethod so each can be set on its own.
        /// </summary>
        CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.MaxReadingError;
        /// <summary>
        /// 測試資料計算方式。
        /// </summary>
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set
            {
                SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue");
            }
        }

        /// <summary>
        /// 共同點壓力列表。
        /// </summary>
        List<Pressure> CommonPointlist = new List<Pressure>();

        #endregion

        #region Test Item of Reading Error/Hystersis Error/Tapped Changes/Two Pointer Reading Error.
        /// <summary>
        /// 檢查讀數誤差(如果檢查讀數誤差則會檢查無捏塞值誤差、捏塞值誤差和非線性誤差)
        /// </summary>
        public bool IsCheckReadingError
        {
            // When true, the not-tapped, tapped and non-linear reading errors are evaluated
            // together, as the summary says.
            get { return _IsCheckReadingError; }
            set
            {
                SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }
        /// <summary>
        /// Starts false. InitialCalibrationItems turns it on for every record it initializes.
        /// </summary>
        bool _IsCheckReadingError = false;

        /// <summary>
        /// 檢查捏塞值誤差。
        /// </summary>
        public bool IsCheckTappedChanges
        {
            get { return _IsCheckTappedChanges; }
            set
            {
                SetPropertyValue(ref _IsCheckTappedChanges, value, "IsCheckTappedChanges");
            }
        }
        /// <summary>
        /// Unlike the other check flags, this one starts true. InitialCalibrationItems may switch
        /// it off from the settings.
        /// </summary>
        bool _IsCheckTappedChanges = true;

        /// <summary>
        /// 檢查遲滯誤差。
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set
            {
                SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }
        /// <summary>
        /// Starts false. It is set only when the "HysteresisError" setting is InCalibration.
        /// </summary>
        bool _IsCheckHysteresisError = false;

        /// <summary>
        /// 讀數誤差是否通過。
        /// </summary>
        public bool IsReadingErrorPass
        {
            // One of ten flags that SetIsCalibrationDataPass combines with a logical AND.
            get { return _IsReadingErrorPass; }
            set
            {
                SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
                // Runs after the value is stored, so the aggregate is recomputed on every
                // assignment, even when the value is the same.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsReadingErrorPass = true;

        /// <summary>
        /// 捏塞值誤差是否通過。
        /// </summary>
        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set
            {
                SetPropertyValue(ref _IsTappedErrorPass, value, "IsTappedErrorPass");
                // Same recompute as the reading-error flag, so the aggregate follows the new
                // tapped result at once.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsTappedErrorPass = true;

        /// <summary>
        /// 遲滯誤差是否通過。
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
                // Recomputes the aggregate right after the hysteresis flag is stored.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsHysteresisErrorPass = true;

        /// <summary>
        /// 非線性誤差是否通過。
        /// </summary>
        public bool IsNonLinearErrorPass
        {
            get { return _IsNonLinearErrorPass; }
            set
            {
                SetPropertyValue(ref _IsNonLinearErrorPass, value, "IsNonLinearErrorPass");
                // Recomputes the aggregate right after the non-linear flag is stored.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsNonLinearErrorPass = true;
        /// <summary>
        /// 同示誤差是否通過
        /// </summary>
        public bool IsTwoPointerReadingErrorPass
        {
            get { return _IsTwoPointerReadingErrorPass; }
            set
            {
                // Unlike the other pass flags, this setter does not call SetIsCalibrationDataPass.
                // A new value shows up in the aggregate only on the next recompute started by
                // another flag or a direct call.
                SetPropertyValue(ref _IsTwoPointerReadingErrorPass, value, "IsTwoPointerReadingErrorPass");
            }
        }
        /// <summary>
        /// Starts true, so this flag cannot fail the aggregate until it is explicitly set false.
        /// </summary>
        bool _IsTwoPointerReadingErrorPass = true;


        /// <summary>
        /// 共同點讀數誤差是否通過。
        /// </summary>
        public bool IsReadingErrorPassCommon
        {
            get { return _IsReadingErrorPassCommon; }
            set
            {
                SetPropertyValue(ref _IsReadingErrorPassCommon, value, "IsReadingErrorPassCommon");
                // The common-point flags feed the same AND as the ordinary ones, so a common-point
                // failure alone makes the data UnPass.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsReadingErrorPassCommon = true;

        /// <summary>
        /// 共同點捏塞值誤差是否通過。
        /// </summary>
        public bool IsTappedErrorPassCommon
        {
            get { return _IsTappedErrorPassCommon; }
            set
            {
                SetPropertyValue(ref _IsTappedErrorPassCommon, value, "IsTappedErrorPassCommon");
                // Recomputes the aggregate after the common-point tapped flag changes.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsTappedErrorPassCommon = true;

        /// <summary>
        /// 共同點遲滯誤差是否通過。
        /// </summary>
        public bool IsHysteresisErrorPassCommon
        {
            get { return _IsHysteresisErrorPassCommon; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPassCommon, value, "IsHysteresisErrorPassCommon");
                // Recomputes the aggregate after the common-point hysteresis flag changes.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsHysteresisErrorPassCommon = true;

        /// <summary>
        /// 共同點非線性誤差是否通過。
        /// </summary>
        public bool IsNonLinearErrorPassCommon
        {
            get { return _IsNonLinearErrorPassCommon; }
            set
            {
                SetPropertyValue(ref _IsNonLinearErrorPassCommon, value, "IsNonLinearErrorPassCommon");
                // Recomputes the aggregate after the common-point non-linear flag changes.
                SetIsCalibrationDataPass();
            }
        }
        bool _IsNonLinearErrorPassCommon = true;
        /// <summary>
        /// 共同點同示誤差是否通過。
        /// </summary>
        public bool IsTwoPointerReadingErrorPassCommon
        {
            get { return _IsTwoPointerReadingErrorPassCommon; }
            set
            {
                // Like its ordinary counterpart, this setter leaves the aggregate to be refreshed
                // by a later recompute.
                SetPropertyValue(ref _IsTwoPointerReadingErrorPassCommon, value, "IsTwoPointerReadingErrorPassCommon");
            }
        }
        bool _IsTwoPointerReadingErrorPassCommon = true;


        /// <summary>
        /// 是否通過校正點數據的測試。
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }
        /// <summary>
        /// Starts false even though every individual flag starts true. It becomes true only once
        /// SetIsCalibrationDataPass runs with valid data.
        /// </summary>
        bool _isCalibrationDataPass = false;

        /// <summary>
        /// 是否通過校正點數據的測試。
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }
        /// <summary>
        /// Starts as Unknown. SetIsCalibrationDataPass replaces it with Pass, UnPass or
        /// InCalibration.
        /// </summary>
        CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// 設定IsCalibrationDataPass這個屬性值。
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // When IsValidData returns false, no pass result is written. Only the status becomes
            // InCalibration, and IsCalibrationDataPass keeps its previous value.
            if (IsValidData())
            {
                // All ten flags must be true. For example, a single false in
                // IsHysteresisErrorPassCommon with the other nine true gives false, and the status
                // becomes UnPass.
                IsCalibrationDataPass = this.IsHysteresisErrorPass
                        && this.IsTappedErrorPass
                        && this.IsReadingErrorPass
                        && this.IsNonLinearErrorPass
                        && this.IsTwoPointerReadingErrorPass
                        && this.IsHysteresisErrorPassCommon
                        && this.IsTappedErrorPassCommon
                        && this.IsReadingErrorPassCommon
                        && this.IsNonLinearErrorPassCommon
                        && this.IsTwoPointerReadingErrorPassCommon;
                if (IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                // Marks the data as still being calibrated rather than failed, because the data
                // did not pass validation.
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Starts false. InitialCalibrationItems sets it to true except for sub UUT type 100100010.
        /// </summary>
        bool _IsCheckTwoPointerReadingError = false;
        /// <summary>
        /// 檢查100%附近的診示誤差
        /// </summary>
        public bool IsCheckTwoPointerReadingError
        {
            get { return _IsCheckTwoPointerReadingError; }
            set
            {
                SetPropertyValue(ref _IsCheckTwoPointerReadingError, value, "IsCheckTwoPointerReadingError");
            }
        }
        #endregion

        #region Test Item of Reading Error/Tapped Changes/Hystersis Error.
        /// <summary>
        /// 檢查讀數誤差。
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // The cascade runs only when SetPropertyValue returns true for the new status.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    // NotCalibration spreads to the tapped, hysteresis and two-pointer statuses.
                    // Setting any other value later does not restore them, so they must be reset
                    // separately.
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        //讀數誤差如果NA，表示所有誤差都是NA
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a new item on every read, holding the current status. The object is neither
        /// cached nor bound, so changing it does not change TestItemOfReadingError.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = TestItemOfReadingError
                };
            }
        }
        /// <summary>
        /// Starts as InCalibration, meaning the item still has to be measured.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 檢查捏塞值誤差。
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTappedChanges
        {
            // No cascade here. Only the reading-error setter pushes NotCalibration down to this
            // status.
            get { return _TestItemOfTappedChanges; }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChanges, value, "TestItemOfTappedChanges", true);
            }
        }
        /// <summary>
        /// Returns a fresh unbound snapshot of the tapped status on each read, like the
        /// reading-error item.
        /// </summary>
        public TestResultItemWithBool TestItemOfTappedChangesWithCode
        {
            get
            {
                return new TestResultItemWithBool("TappedChanges")
                {
                    TestItemStatus = TestItemOfTappedChanges
                };
            }
        }
        /// <summary>
        /// Starts as InCalibration. InitialCalibrationItems may keep, reset or replace it from the
        /// "TappedChanges" setting.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 檢查遲滯誤差。
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }
        /// <summary>
        /// Returns a fresh unbound snapshot of the hysteresis status on each read.
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = TestItemOfHysteresisError
                };
            }
        }
        /// <summary>
        /// Starts as InCalibration. InitialCalibrationItems may keep, reset or replace it from the
        /// "HysteresisError" setting.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 100%附近的診示誤差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTwoPointerReadingError
        {
            get { return _TestItemOfTwoPointerReadingError; }
            set
            {
                SetPropertyValue(ref _TestItemOfTwoPointerReadingError, value, "TestItemOfTwoPointerReadingError", true);
            }
        }
        /// <summary>
        /// Starts as InCalibration. InitialCalibrationItems sets it to NotCalibration or
        /// InCalibration depending on the sub UUT type.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.InCalibration;

        #endregion

        #region Calibration Data

        #region Calibration Point Data List

        /// <summary>
        /// 壓力資料，List<Pressure>只是包含了所有的壓力點。而PressureData則包含了每次測試的數值。
        /// </summary>
        public ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData> PressureData
        {
            get { return _PressureData; }
            set
            {
                SetPropertyValue(ref _PressureData, value, "PressureData");
            }
        }
        /// <summary>
        /// Has no initializer, so the collection is null until something assigns it.
        /// </summary>
        ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData> _PressureData;

        /// <summary>
        /// Marked NonSerialized, so the grouped view is not serialized with the record and is null
        /// after deserialization until it is assigned again.
        /// </summary>
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// 二次分群，用在報表UI上。
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }
        /// <summary>
        /// Has no initializer, so the collection is null until something assigns it.
        /// </summary>
        ObservableCollection<LocomotivePressureGaugeSetPointFinalResult> _SetPointResult;
        /// <summary>
        /// 校正點最終結果。
        /// </summary>
        public ObservableCollection<LocomotivePressureGaugeSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set
            {
                SetPropertyValue(ref _SetPointResult, value, "SetPointResult");
            }
        }
        #endregion

        #region Data about Operation Point

        #region Reading Error
        /// <summary>
        /// NaN marks a maximum that has not been computed yet.
        /// </summary>
        double _MaxReadingError0 = double.NaN;
        /// <summary>
        /// 讀數誤差最大值(無捏塞值)。
        /// </summary>
        public double MaxReadingError0
        {
            get { return _MaxReadingError0; }
            set
            {
                // The display string is set before the number: NaN shows as "/", and any other
                // value is formatted by GetBindingValueWithPlusSign using UUTDecimalDigits.
                if (double.IsNaN(value))
                    MaxReadingError0Str = "/";

                else
                    MaxReadingError0Str = GetBindingValueWithPlusSign(value, UUTDecimalDigits);

                // The numeric value is stored only after its string form has been updated.
                SetPropertyValue(ref _MaxReadingError0, value, "MaxReadingError0");
            }
        }

        /// <summary>
        /// Binding用讀數誤差最大值(無捏塞值)。
        /// </summary>
        string _MaxReadingError0Str;

        /// <summary>
        /// 讀數誤差最大值(有捏塞值)。
        /// </summary>
        double _MaxReadingError90 = double.NaN;

        /// <summary>
        /// Binding用讀數誤差最大值(有捏塞值)。
        /// </summary>
        string _MaxReadingError90Str;

        /// <summary>
        /// 讀數誤差最大值。
        /// </summary>
        double _MaxReadingError = double.NaN;

        /// <summary>
        /// Binding用讀數誤差最大值。
        /// </summary>
        string _MaxReadingErrorStr;

        /// <summary>
        /// 讀數誤差的樣式。
        /// </summary>
        NumericWithSymbolHandler _MaxReadingErrorSymbolHandler = null;

        /// <summary>
        /// 共同點讀數誤差最大值。
        /// </summary>
        double _MaxReadingErrorCommon = double.NaN;

        /// <summary>
        /// Binding用Display不帶有kpa單位的讀數誤差。
        /// </summary>
        string _MaxReadingErrorCommonWithoutUnitStr;

        /// <summary>
        /// Binding用讀數誤差最大值。
        /// </summary>
        string _MaxReadingErrorCommonStr;

        /// <summary>
        /// 共同點讀數誤差的樣式。
        /// </summary>
        NumericWithSymbolHandler _MaxReadingErrorCommonSymbolHandler = null;
        #endregion

        #region Tapped Changes

        /// <summary>
        /// 捏塞值誤差最大值。
        /// </summary>
        double _MaxTappedChanges0 = double.NaN;

        /// <summary>
        /// Binding用捏塞值誤差最大值。
        /// </summary>
        string _MaxTappedChanges0Str;

        /// <summary>
        /// 捏塞值誤差最大值。
        /// </summary>
        double _MaxTappedChanges90 = double.NaN;

        /// <summary>
        /// Binding用捏塞值誤差最大值。
        /// </summary>
        string _MaxTappedChanges90Str;

        /// <summary>
        /// 捏塞值誤差最大值。
        /// </summary>
        double _MaxTappedChanges = double.NaN;

        /// <summary>
        /// Binding用捏塞值誤差最大值。
        /// </summary>
        string _MaxTappedChangesStr;

        /// <summary>
        /// 共同點捏塞值誤差最大值。
        /// </summary>
        double _MaxTappedChangesCommon = double.NaN;

        /// <summary>
        /// Binding用Display不帶有kpa單位的捏塞誤差。
        /// </summary>
        string _MaxTappedChangesCommonWithoutUnitStr;

        /// <summary>
        /// Binding用捏塞值誤差最大值。
        /// </summary>
        string _MaxTappedChangesCommonStr;

        #endregion

        #region Hysteresis Error

        /// <summary>
        /// 遲滯誤差最大值。
        /// </summary>
        double _MaxHysteresisError0 = double.NaN;

        /// <summary>
        /// Binding用遲滯誤差最大值(無捏塞值)。
        /// </summary>
        string _MaxHysteresisError0Str;

        /// <summary>
        /// 遲滯誤差最大值。
        /// </summary>
        double _MaxHysteresisError90 = double.NaN;

        /// <summary>
        /// Binding用遲滯誤差最大值。
        /// </summary>
        string _MaxHysteresisError90Str;

        /// <summary>
        /// 遲滯誤差最大值。
        /// </summary>
        double _MaxHysteresisError = double.NaN;

        /// <summary>
        /// Binding用遲滯誤差最大值。
        /// </summary>
        string _MaxHysteresisErrorStr;

        /// <summary>
        /// 共同點遲滯誤差最大值。
        /// </summary>
        double _MaxHysteresisErrorCommon = double.NaN;

        /// <summary>
        /// Binding用Display不帶有kpa單位的遲滯誤差。
        /// </summary>
        string _MaxHysteresisErrorCommonWithoutUnitStr;

        /// <summary>
        /// Binding用遲滯誤差最大值。
        /// </summary>
        string _MaxHysteresisErrorCommonStr;
        #endregion

        #region Two Pointer Reading Error
        /// <summary>
        /// 同示誤差最大值(無捏塞)。
        /// </summary>
        double _MaxTwoPointerReadingError0 = double.NaN;

        /// <summary>
        /// Binding用同示誤差最大值(無捏塞)。
        /// </summary>
        string _MaxTwoPointerReadingError0Str;

        /// <summary>
        /// 同示誤差最大值(有捏塞)。
        /// </summary>
        double _MaxTwoPointerReadingError90 = double.NaN;

        /// <summary>
        /// Binding用同示誤差最大值(有捏塞)。
        /// </summary>
        string _MaxTwoPointerReadingError90Str;

        /// <summary>
        /// 同示誤差最大值。
        /// </summary>
        double _MaxTwoPointerReadingError = double.NaN;

        /// <summary>
        /// Binding用同示誤差最大值。
        /// </summary>
        string _MaxTwoPointerReadingErrorStr;

        /// <summary>
        /// 同示誤差最大值。
        /// </summary>
        double _MaxTwoPointerReadingErrorCommon = double.NaN;

        /// <summary>
        /// Binding用Display不帶有kpa單位的讀數誤差。
        /// </summary>
        string _MaxTwoPointerReadingErrorCommonWithoutUnitStr;

        /// <summary>
        /// Binding用讀數誤差最大值。
        /// </summary>
        string _MaxTwoPointerReadingErrorCommonStr;
        #endregion
        #endregion

        #region Data about Result

        #region Tolerance
        /// <summary>
        /// 0%無捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfReading0 = double.NaN;

        /// <summary>
        /// Display text for the not-tapped reading tolerance.
        /// </summary>
        string _ToleranceOfReadingStr0;

        /// <summary>
        /// Display text for the tapped reading tolerance.
        /// </summary>
        string _ToleranceOfReadingStr90;

        /// <summary>
        /// 有捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfReading90 = double.NaN;

        /// <summary>
        /// 容許誤差。
        /// </summary>
        double _ToleranceOfReading;

        /// <summary>
        /// Display text for the overall reading tolerance. Unlike the 0 and 90 tolerances, the
        /// plain and common tolerance doubles have no initializer and start at 0, not NaN.
        /// </summary>
        string _ToleranceOfReadingStr;

        /// <summary>
        /// 共同點容許誤差。
        /// </summary>
        double _ToleranceOfReadingCommon;

        /// <summary>
        /// Display text for the common-point reading tolerance.
        /// </summary>
        string _ToleranceOfReadingCommonStr;

        /// <summary>
        /// 0%無捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfTappedChanges0 = double.NaN;

        /// <summary>
        /// Display text for the not-tapped tapped-changes tolerance.
        /// </summary>
        string _ToleranceOfTappedChangesStr0;

        /// <summary>
        /// Display text for the tapped tapped-changes tolerance.
        /// </summary>
        string _ToleranceOfTappedChangesStr90;

        /// <summary>
        /// 有捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfTappedChanges90 = double.NaN;

        /// <summary>
        /// 捏塞值誤差容許誤差。
        /// </summary>
        double _ToleranceOfTappedChanges;

        /// <summary>
        /// Display text for the overall tapped-changes tolerance, whose double starts at 0.
        /// </summary>
        string _ToleranceOfTappedChangesStr;

        /// <summary>
        /// 共同點捏塞值誤差容許誤差。
        /// </summary>
        double _ToleranceOfTappedChangesCommon;

        /// <summary>
        /// Display text for the common-point tapped-changes tolerance.
        /// </summary>
        string _ToleranceOfTappedChangesCommonStr;

        /// <summary>
        /// 0%無捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfHysteresisError0 = double.NaN;

        /// <summary>
        /// Display text for the not-tapped hysteresis tolerance.
        /// </summary>
        string _ToleranceOfHysteresisErrorStr0;

        /// <summary>
        /// Display text for the tapped hysteresis tolerance.
        /// </summary>
        string _ToleranceOfHysteresisErrorStr90;

        /// <summary>
        /// 有捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfHysteresisError90 = double.NaN;

        /// <summary>
        /// 遲滯誤差容許誤差。
        /// </summary>
        double _ToleranceOfHysteresisError;

        /// <summary>
        /// Display text for the overall hysteresis tolerance, whose double starts at 0.
        /// </summary>
        string _ToleranceOfHysteresisErrorStr;

        /// <summary>
        /// 共同點遲滯誤差容許誤差。
        /// </summary>
        double _ToleranceOfHysteresisErrorCommon;

        /// <summary>
        /// Display text for the common-point hysteresis tolerance.
        /// </summary>
        string _ToleranceOfHysteresisErrorCommonStr;

        /// <summary>
        /// 0%無捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfTwoPointerReading0 = double.NaN;

        /// <summary>
        /// Display text for the not-tapped two-pointer tolerance.
        /// </summary>
        string _ToleranceOfTwoPointerReadingStr0;

        /// <summary>
        /// Display text for the tapped two-pointer tolerance.
        /// </summary>
        string _ToleranceOfTwoPointerReadingStr90;

        /// <summary>
        /// 有捏塞的容許誤差。
        /// </summary>
        double _ToleranceOfTwoPointerReading90 = double.NaN;

        /// <summary>
        /// 容許誤差。
        /// </summary>
        double _ToleranceOfTwoPointerReading;

        /// <summary>
        /// Display text for the overall two-pointer tolerance, whose double starts at 0.
        /// </summary>
        string _ToleranceOfTwoPointerReadingStr;

        /// <summary>
        /// 共同點容許誤差。
        /// </summary>
        double _ToleranceOfTwoPointerReadingCommon;

        /// <summary>
        /// Display text for the common-point two-pointer tolerance.
        /// </summary>
        string _ToleranceOfTwoPointerReadingCommonStr;
        #endregion

        #region Calibration Result Message.
        /// <summary>
        /// 檢查讀數誤差結果訊息。
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        /// <summary>
        /// 檢查遲滯誤差結果訊息。
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }


        /// <summary>
        /// 檢查捏塞值誤差結果訊息。
        /// </summary>
        public string TappedChangesResultMessage { get; set; }

        /// <summary>
        /// 共同點檢查結果訊息。
        /// </summary>
        public string TwoPointerReadingErrorResultMessage { get; set; }
        #endregion

        #region Calibration Item using by other items.
        /// <summary>
        /// 判斷是否通過檢查，以歸零誤差判斷的結果為依據。
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Item object for the zero-error status above. InitialCalibrationItems fills it from the
        /// settings, and ImportOtherItemTestData copies it from an earlier record.
        /// </summary>
        TestResultItemWithBool _TestItemOfIsPassZeroErrorWithCode;

        /// <summary>
        /// 指針的平滑性
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Item object for the smoothness status. Its status starts as Pass, like the other visual
        /// checks.
        /// </summary>
        TestResultItemWithBool _TestItemOfIndicatorSmothnessWithCode;

        /// <summary>
        /// 是否通過壓力接頭的檢查。
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfDoublePipeConnectivity = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Item object for the connector check. It gets real settings only for sub UUT type
        /// 100100020 and a NeverCalibration item otherwise.
        /// </summary>
        TestResultItemWithBool _TestItemOfDoublePipeConnectivityWithCode;

        /// <summary>
        /// 是否通過振動試驗
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfVibrationDurability = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Item object for the vibration test, filled from the settings during
        /// InitialCalibrationItems.
        /// </summary>
        TestResultItemWithBool _TestItemOfVibrationDurabilityWithCode;

        /// <summary>
        /// 是否通過其他檢查
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfOtherCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Item object for the other-check status. It is copied by ImportOtherItemTestData but not
        /// initialized from the settings in InitialCalibrationItems.
        /// </summary>
        TestResultItemWithBool _TestItemOfOtherCheckWithCode;
        #endregion

        #region 紀錄超壓資料
        /// <summary>
        /// Has no initializer, so the over-pressure list is null until it is assigned.
        /// </summary>
        List<OverPressureInfo> _OverPressureRecord;

        #endregion
        #endregion
        #endregion
        #endregion

        #region constructors
        /// <summary>
        /// Runs Initialize so that a record created without arguments is set up the same way as one
        /// built from UUT info and a profile.
        /// </summary>
        public JJG193_2007_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor receives the UUT info, profile and accuracy first. Initialize then
        /// runs, so it can use what the base stored.
        /// </summary>
        public JJG193_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }
        #endregion

        #region InitialCalibrationItems
        /// <summary>
        /// Passes isNew as false, so item statuses that already hold Pass or UnPass are kept.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化檢查項目
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationRecordTestItemStatus calibrationerStatusTestItem = CalibrationRecordTestItemStatus.Unknown;
            // Reused for each setting lookup. FirstOrDefault yields null when no item has the
            // code, and the matching block is then skipped.
            CalibrationItem tmpItem = null;

            // Reading the property creates the bound appearance item on first use, then applies
            // the settings to it.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);

            //回報選項--遲滯誤差
            tmpItem = calItemsSetting.Where((t) => (t.Code == "HysteresisError")).FirstOrDefault();
            // If the settings have no "HysteresisError" entry, both the check flag and the status
            // keep their current values.
            if (tmpItem != null)
            {
                // Settings are matched by StatusID, not by object identity, so an equal status
                // loaded from another source still counts.
                if (tmpItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    // A new record is always reset to InCalibration. An existing record keeps a
                    // finished Pass or UnPass. For example, UnPass with isNew false stays UnPass,
                    // while Unknown becomes InCalibration.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false; //遲滯檢查是附屬於讀數/捏塞判定中計算，檢查為false。
                    // Any other configured status, such as NotCalibration, is taken straight from
                    // the setting's StatusID.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(tmpItem.SelectedStatus.StatusID);
                }
            }

            //回報選項--捏塞值誤差
            tmpItem = calItemsSetting.Where((t) => (t.Code == "TappedChanges")).FirstOrDefault();
            if (tmpItem != null)
            {
                // Tapped changes follow the same rule as hysteresis: InCalibration enables the
                // check, and any other status is copied from the setting.
                if (tmpItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckTappedChanges = true;
                    // Keeps an existing Pass or UnPass unless the record is new.
                    if (isNew || (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass && TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckTappedChanges = false;  //捏塞檢查是附屬於讀數判定中計算，檢查為false。
                    // Status is parsed from the configured StatusID, with the check flag already
                    // off.
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Parse(tmpItem.SelectedStatus.StatusID);
                }
            }

            #region Result Invariable options.

            // Smoothness and zero-error items take their status directly from the settings
            // collection.
            TestItemOfIndicatorSmothnessWithCode.Initialize(calItemsSetting);

            TestItemOfIsPassZeroErrorWithCode.Initialize(calItemsSetting);

            // Only sub UUT type ID 100100020 uses the configured connector check. Every other
            // case, including a null UUTInfo, gets a fresh item with NeverCalibration.
            if (UUTInfo != null && UUTInfo.UUTType != null && UUTInfo.SubUUTType.UUTTypeID == 100100020)
            {
                TestItemOfDoublePipeConnectivityWithCode.Initialize(calItemsSetting);
            }
            else
            {
                //建立一個空的Item更新。
                CalibrationItem item = new CalibrationItem
                {
                    SelectedStatus = CalibrationItemConfig.NeverCalibration,
                };
                // The empty item goes through the same Initialize path, so the connector check is
                // explicitly marked as not calibrated.
                TestItemOfDoublePipeConnectivityWithCode.Initialize(item);
            }

            // The vibration item is always taken from the settings, whatever the sub UUT type.
            TestItemOfVibrationDurabilityWithCode.Initialize(calItemsSetting);
            #endregion

            #region Set TestData.
            //初始化為檢查讀數誤差
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // The reading-error status and this flag are reset on every call, whatever isNew is,
            // so an earlier Pass or UnPass is overwritten. InCalibration does not set off the
            // NotCalibration cascade.
            IsCheckReadingError = true;

            //檢查100%附近的診示誤差
            if (UUTInfo != null && UUTInfo.UUTType != null && UUTInfo.SubUUTType.UUTTypeID == 100100010)
            {
                // Sub UUT type 100100010 skips the two-pointer check and marks it NotCalibration.
                // Every other case, including a null UUTInfo, enables it as InCalibration.
                IsCheckTwoPointerReadingError = false;
                TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheckTwoPointerReadingError = true;
                TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.InCalibration;
            }




            #endregion
        }
        #endregion

        #region ImportOtherItemTestData
        /// <summary>
        /// 從之前的選項匯入
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // A null argument, or data of another type that the as-cast turns into null, leaves
            // this record unchanged.
            if (testdata != null)
            {
                JJG193_2007_TestData previousData = testdata as JJG193_2007_TestData;
                // Copies six item objects from the earlier record through their setters. Only
                // these visual-check items are imported, not measurement data or error statuses.
                if (previousData != null)
                {
                    //匯入外觀檢查選項
                    TestItemOfAppearanceCheckWithCode = previousData.TestItemOfAppearanceCheckWithCode;

                    //匯入依指針平滑性的結果
                    TestItemOfIndicatorSmothnessWithCode = previousData.TestItemOfIndicatorSmothnessWithCode;

                    //回報選項--歸零誤差
                    TestItemOfIsPassZeroErrorWithCode = previousData.TestItemOfIsPassZeroErrorWithCode;

                    //匯入壓力接頭的檢查
                    TestItemOfDoublePipeConnectivityWithCode = previousData.TestItemOfDoublePipeConnectivityWithCode;

                    //匯入振動試驗
                    TestItemOfVibrationDurabilityWithCode = previousData.TestItemOfVibrationDurabilityWithCode;

                    //匯入其他檢查
                    TestItemOfOtherCheckWithCode = previousData.TestItemOfOtherCheckWithCode;
                }
            }
        }
        #endregion


        #region JJG193_2007_TestData public methods
        /// <summary>
        /// 回傳外觀和振動檢查項目集合。
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // Sub UUT type 100100010 gets seven statuses without the connector and two-pointer
                // items, 100100020 gets nine, and any other type gets an empty list.
                if (UUTInfo.UUTType != null && UUTInfo.SubUUTType.UUTTypeID == 100100010)
                {
                    return new List<CalibrationRecordTestItemStatus>
                    {                       
                        TestItemOfAppearanceCheck,                        
                        TestItemOfIsPassZeroError,
                        TestItemOfReadingError,                       
                        TestItemOfHysteresisError,
                        TestItemOfTappedChanges,                       
                        TestItemOfIndicatorSmothness,                     
                        TestItemOfVibrationDurability                       
                    };
                }
                else if (UUTInfo.UUTType != null && UUTInfo.SubUUTType.UUTTypeID == 100100020)
                {
                    return new List<CalibrationRecordTestItemStatus>
                    {                       
                        TestItemOfAppearanceCheck,                        
                        TestItemOfIsPassZeroError,
                        TestItemOfReadingError,  
                        TestItemOfHysteresisError,
                        TestItemOfTappedChanges,                       
                        TestItemOfIndicatorSmothness,
                        TestItemOfDoublePipeConnectivity,                       
                        TestItemOfTwoPointerReadingError,                        
                        TestItemOfVibrationDurability                       
                    };
                }
                else
                    return new List<CalibrationRecordTestItemStatus>();
            }
        }

        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // The visual list leaves out the measured items (reading, hysteresis, tapped,
                // two-pointer) and adds OtherCheck, giving five statuses for 100100010, six for
                // 100100020 and none otherwise.
                if (UUTInfo.UUTType != null && UUTInfo.SubUUTType.UUTTypeID == 100100010)
                {
                    return new List<CalibrationRecordTestItemStatus>
                    {                       
                        TestItemOfAppearanceCheck,                        
                        TestItemOfIsPassZeroError,                        
                        TestItemOfIndicatorSmothness,                       
                        TestItemOfVibrationDurability,
                        TestItemOfOtherCheck
                    };
                }
                else if (UUTInfo.UUTType != null && UUTInfo.SubUUTType.UUTTypeID == 100100020)
                {
                    return new List<CalibrationRecordTestItemStatus>
                    {                       
                        TestItemOfAppearanceCheck,                        
                        TestItemOfIsPassZeroError,                        
                        TestItemOfIndicatorSmothness,
                        TestItemOfDoublePipeConnectivity,                       
                        TestItemOfVibrationDurability,
                        TestItemOfOtherCheck
                    };
                }
                else
                    return new List<CalibrationRecordTestItemStatus>();
            }
        }
        #endregion
    }
}
