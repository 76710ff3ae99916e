/*
 * Holds the calibration record for a dial pressure gauge, and for its electric-contact variant, as
 * bindable state for a WPF view. Each test item has an enable flag, a status value and a lazily
 * built TestResultItemWithBool whose status is bound to that value. InitialCalibrationItems must
 * run before results are judged. It first resets flags and statuses from the profile, then
 * initializes the result items from the calibration item settings, then narrows the flags to what
 * those settings leave enabled. Setting a maximum or tolerance value also rewrites its display
 * text with the gauge unit, and for most of them a percentage of the gauge range, or "/" when the
 * value is NaN.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Windows.Data;

using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 機械式壓力錶的校正測試數據
    /// </summary>
    [System.Serializable]
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {
        /// <summary>
        /// Enable flags for the three standard test items. They start true, and
        /// InitialCalibrationItemsByProfile and InitialCalibrationItems overwrite them from the
        /// profile and the item settings.
        /// </summary>
        private bool _IsCheckReadingError = true;

        private bool _IsCheckTappedError = true;

        private bool _IsCheckHysteresisError = true;

        /// <summary>
        /// Exposed as IsShowHysteresis for the view. Nothing in this class changes it after
        /// construction.
        /// </summary>
        private bool _IsShowHysteresis = true;

        /// <summary>
        /// Status values for the three standard items. Each one feeds the matching WithCode result
        /// item through TestItemStatusBinding when that item is first built.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        private CalibrationRecordTestItemStatus _TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// Result items for the three standard tests. They stay null until their property getter
        /// first runs and builds them.
        /// </summary>
        private TestResultItemWithBool _TestItemOfReadingErrorWithCode;

        private TestResultItemWithBool _TestItemOfTappedChangesWithCode;

        private TestResultItemWithBool _TestItemOfHysteresisErrorWithCode;

        /// <summary>
        /// Round-trip set-point readings, exposed through PressureData with change notification.
        /// </summary>
        private ObservableCollection<RoundTripDialPressureGaugeSetPointData> _PressureData;

        /// <summary>
        /// A WPF collection view is kept out of serialization. After deserialization this field is
        /// null until GroupedTestDataList is assigned again.
        /// </summary>
        [System.NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// Per-set-point final results. The PressureDataFinalResult setter assigns this field
        /// without calling SetPropertyValue.
        /// </summary>
        private ObservableCollection<DialPressureGaugeSetPointFinalResult> _PressureDataFinalResult;

        /// <summary>
        /// NaN marks "no maximum yet". The field initializer bypasses the property setter, so the
        /// matching Str and PercentStr fields start null, not "/", until MaxReadingError is
        /// assigned.
        /// </summary>
        private double _MaxReadingError = Double.NaN;
        private string _MaxReadingErrorStr;
        private string _MaxReadingErrorPercentStr;

        /// <summary>
        /// Same NaN convention as _MaxReadingError, applied to the tapped-change maximum and its
        /// two strings.
        /// </summary>
        private double _MaxTappedChanges = Double.NaN;
        private string _MaxTappedChangesStr;
        private string _MaxTappedChangesPercentStr;

        /// <summary>
        /// Same NaN convention, applied to the hysteresis maximum and its two strings.
        /// </summary>
        private double _MaxHysteresisError = Double.NaN;
        private string _MaxHysteresisErrorStr;
        private string _MaxHysteresisErrorPercentStr;

        /// <summary>
        /// Unlike the maximum fields, the tolerances default to 0 rather than NaN. Their strings
        /// stay null until the property setter runs.
        /// </summary>
        private double _ToleranceOfReading;
        private string _ToleranceOfReadingStr;
        private string _ToleranceOfReadingPercentStr;

        /// <summary>
        /// Tapped-change tolerance and its text. There is no percentage string for this one.
        /// </summary>
        private double _ToleranceOfTappedChanges;
        private string _ToleranceOfTappedChangesStr;

        /// <summary>
        /// Hysteresis tolerance and its text. There is no percentage string for this one.
        /// </summary>
        private double _ToleranceOfHysteresisError;
        private string _ToleranceOfHysteresisErrorStr;


        /// <summary>
        /// 是否檢驗「電子式壓力開關」的接點誤差
        /// </summary>
        private bool _IsCheckElectricContactReadingError = false;

        /// <summary>
        /// 「電子式壓力開關」的「設定點偏移值」測試項目狀態
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 「電子式壓力開關」的「設定點重複差距」測試項目狀態
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfElectricContactDifferentialGapError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// Result item for the electric-contact reading test, built lazily from
        /// IsCheckElectricContactReadingError and its status.
        /// </summary>
        private TestResultItemWithBool _TestItemOfElectricContactReadingErrorWithCode;

        /// <summary>
        /// Result item for the electric-contact differential gap test. Its getter also takes
        /// IsCheck from IsCheckElectricContactReadingError.
        /// </summary>
        private TestResultItemWithBool _TestItemOfElectricContactDifferentialGapErrorWithCode;

        /// <summary>
        /// 電子式壓力開關是否區分上接點和下接點不同的容許範圍
        /// </summary>
        private bool _IsDifferentiatedUpperOrLowerLimit = false;

        /// <summary>
        /// Set-point readings for the electric-contact variant.
        /// </summary>
        private ObservableCollection<ElectricContactPressureGaugeSetPointData> _ElectricContactPressureData;

        /// <summary>
        /// Electric-contact set point currently selected.
        /// </summary>
        private ElectricContactPressureGaugeSetPointData _SelectedElectricContactData;

        /// <summary>
        /// 「電子式壓力開關」的「接點誤差」的最大值
        /// </summary>
        private double _MaxElectricContactSetPointDeviation = Double.NaN;

        /// <summary>
        /// Display strings for the electric-contact maximum set-point deviation and its percentage.
        /// </summary>
        private string _MaxElectricContactSetPointDeviationStr;
        private string _MaxElectricContactSetPointDeviationPercentStr;
        /// <summary>
        /// Electric-contact differential gap maximum, starting at NaN like the other maximums, with
        /// its strings.
        /// </summary>
        private double _MaxElectricContactDifferentialGap = Double.NaN;
        private string _MaxElectricContactDifferentialGapStr;
        private string _MaxElectricContactDifferentialGapPercentStr;
        /// <summary>
        /// Electric-contact tolerances. The differential gap tolerance starts at NaN while the
        /// deviation tolerances start at 0.
        /// </summary>
        private double _ToleranceOfElectricContactSetPointDeviation;
        private double _ToleranceOfElectricContactSetPointDeviationMegnetic;
        private string _ToleranceOfElectricContactSetPointDeviationStr;
        private double _ToleranceOfElectricContactDifferentialGap = Double.NaN;
        private string _ToleranceOfElectricContactDifferentialGapStr;

        #region 保存判定
        /// <summary>
        /// 讀值誤差是否判定為「PASS」；
        /// 預設值(預設為Pass)會影響計算刻度最大誤差時，其值是否為Pass的判定
        /// </summary>
        private bool _IsReadingErrorPass = true;

        /// <summary>
        /// 明顯變化是否判定為「PASS」
        /// </summary>
        private bool _IsTappedErrorPass = true;

        /// <summary>
        /// 遲滯誤差是否判定為「PASS」
        /// </summary>
        private bool _IsHysteresisErrorPass = true;

        /// <summary>
        /// 該份校正數據是否判定為「PASS」(滿足各項量測要求)
        /// </summary>
        private bool _isCalibrationDataPass = true;

        /// <summary>
        /// 該份校正數據的判定狀態
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        #endregion

        #region 建構子相關
        /// <summary>
        /// 操作 MVVM 的 ViewModel 時所使用
        /// </summary>
        public ISO17025_DialPressureGauge_TestData()
        {
            // Both constructors end in Initialize. The parameterless path used by the view model
            // gets the same setup as the path that is given the UUT, profile and accuracy.
            Initialize();
        }

        /// <summary>
        /// 開始做校正做時所使用的建構子
        /// </summary>
        public ISO17025_DialPressureGauge_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // The base constructor runs first and stores uutInfo, profile and accuracy, so
            // Initialize can already see them.
            Initialize();
        }
        #endregion

        #region 屬性
        /// <summary>
        /// 由於此校正數據可能有二個接點, (在DialPressureGauge是用集合方式取得校正項目, 但那是全系統通用的做法)
        /// <para>所以就改為個別宣告, 再用這種方式取得影響 View 顯示的集合</para>
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // Builds a new list on every read. A non-electric type gives three statuses: reading,
            // tapped and hysteresis. The electric-contact type gives four, adding the contact
            // reading error but not the differential gap status. A null UUTType gives an empty
            // list.
            get
            {
                // 非電子式壓力開關時
                if (UUTInfo.UUTType != null && UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) 
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfTappedChanges, TestItemOfHysteresisError };
                // 電子式壓力開關時
                else if (UUTInfo.UUTType != null && UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) 
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfTappedChanges, TestItemOfHysteresisError, TestItemOfElectricContactReadingError };
                else
                    return new List<CalibrationRecordTestItemStatus>();
            }
        }


        /// <summary>
        /// 強制指定「讀值誤差測試項目」的判定結果訊息，比如等測關閉或測試的項目
        /// <para>2011/09/28 增加此屬性以及相關的處理</para>
        /// </summary>
        /// <remarks>
        /// 單位轉換成功，但讀值的數字為整數數字，將會轉換失敗，就會顯示此屬性指定的訊息
        /// </remarks>
        public string ReadingErrorResultMessage { get; set; }

        /// <summary>
        /// 強制指定「遲滯誤差測試項目」的判定結果訊息，比如等測關閉或測試的項目
        /// <para>2011/09/28 增加此屬性以及相關的處理</para>
        /// </summary>
        /// <remarks>
        /// 單位轉換成功，但讀值的數字為整數數字，將會轉換失敗，就會顯示此屬性指定的訊息
        /// </remarks>
        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// 強制指定「明顯變化測試項目」的判定結果訊息，比如等測關閉或測試的項目
        /// <para>2011/09/28 增加此屬性以及相關的處理</para>
        /// </summary>
        /// <remarks>
        /// 單位轉換成功，但讀值的數字為整數數字，將會轉換失敗，就會顯示此屬性指定的訊息
        /// </remarks>
        public string TappedChangesResultMessage { get; set; }

        /// <summary>
        /// 強制指定「接點誤差測試項目」的判定結果訊息，比如等測關閉或測試的項目
        /// <para>2011/09/28 增加此屬性以及相關的處理</para>
        /// </summary>
        /// <remarks>
        /// 單位轉換成功，但讀值的數字為整數數字，將會轉換失敗，就會顯示此屬性指定的訊息
        /// </remarks>
        public string ElectricContactReadingErrorResultMessage { get; set; }

        /// <summary>
        /// Resets every enable flag and status from the profile alone. InitialCalibrationItems
        /// calls it first, so anything set earlier by hand is overwritten before the item settings
        /// are applied.
        /// </summary>
        public void InitialCalibrationItemsByProfile()
        {
            // The as cast leaves pressureProfile null for any other profile type. In that case
            // tapping stays InCalibration and hysteresis stays enabled by default.
            PressureCalibrationProfile pressureProfile = Profile as PressureCalibrationProfile;

            // Reading error is always enabled here. Setting it to InCalibration does not trigger
            // the setter's cascade, which fires only for NotCalibration, so the tapped and
            // hysteresis decisions below stand.
            IsCheckReadingError = true;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;


            IsCheckTappedError = true;
            // Only an explicit IsTapping of false turns the tapped test off. Its enable flag is
            // still set true on the line above, and InitialCalibrationItems later narrows that
            // flag from the item status.
            if (pressureProfile != null && pressureProfile.IsTapping == false)
            {
                TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
            }


            // A OneWay division has no return pass, so there is no hysteresis to measure. Both the
            // flag and the status are switched off together.
            if (pressureProfile != null && pressureProfile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
            {
                IsCheckHysteresisError = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheckHysteresisError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            }


            // The electric-contact branch can only disable the contact test. When the profile
            // enables it, or the profile is not an ElectricContactPressureGaugeCalibrationProfile,
            // the flag and status keep their current values.
            if (this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                var profile = Profile as ElectricContactPressureGaugeCalibrationProfile;
                if (profile != null)
                {
                    if (profile.EnableElectricContactPointTestItem == false)
                    {
                        IsCheckElectricContactReadingError = false;
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        #endregion

        #region 實作基底類別
        /// <summary>
        /// 初始化校正項目判定值的物件
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Runs the profile reset first, so the narrowing checks below start from profile-based
            // flags. In this flow IsCheckTappedError is therefore always true when it reaches the
            // check further down.
            InitialCalibrationItemsByProfile();

            CalibrationRecordTestItemStatus tmpItemStatus = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem calItem = null;

            // Reading the WithCode property builds the result item on first use, binding it to the
            // current status before Initialize applies the settings. The reading and tapped items
            // pass true as a second argument; the hysteresis item below passes none.
            TestItemOfReadingErrorWithCode.Initialize(calItemsSetting, true);

            TestItemOfTappedChangesWithCode.Initialize(calItemsSetting, true);
            // The flag can only be narrowed. It stays true only if the settings left the tapped
            // item at some status other than NotCalibration, and it is never switched on here.
            if (IsCheckTappedError == true)
            {
                IsCheckTappedError = TestItemOfTappedChangesWithCode.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration;
            }

            // Hysteresis is narrowed the same way, but when the profile already disabled it, the
            // result item's status is forced to NotCalibration instead.
            TestItemOfHysteresisErrorWithCode.Initialize(calItemsSetting);
            if (IsCheckHysteresisError == true)
            {
                IsCheckHysteresisError = TestItemOfHysteresisErrorWithCode.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                // Keeps the result item consistent with a profile-disabled hysteresis test, even
                // if the settings gave it another status.
                TestItemOfHysteresisErrorWithCode.TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
            }


            // Electric-contact gauges take their contact items from the settings. Every other type
            // gets a placeholder, so both contact result items are still initialized either way.
            if (UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                // The differential gap item is initialized from the same setting entry, matched by
                // the reading-error item's CalibrationItemCode. If no entry matches, neither
                // contact item is initialized in this call.
                calItem = calItemsSetting.Where(t => t.Code == TestItemOfElectricContactReadingErrorWithCode.CalibrationItemCode).FirstOrDefault();
                if (calItem != null)
                {
                    TestItemOfElectricContactReadingErrorWithCode.Initialize(calItem);
                    TestItemOfElectricContactDifferentialGapErrorWithCode.Initialize(calItem);
                }
            }
            else
            {
                // fackItem is a locally built CalibrationItem with SelectedStatus
                // NeverCalibration. It gives both contact items a setting for gauges that have no
                // contacts.
                CalibrationItem fackItem = new CalibrationItem() { SelectedStatus = CalibrationItemConfig.NeverCalibration };
                TestItemOfElectricContactReadingErrorWithCode.Initialize(fackItem);
                TestItemOfElectricContactDifferentialGapErrorWithCode.Initialize(fackItem);
            }
        }
        #endregion

        #region 強制 MVVM 更新的屬性
        #region 啟用量測項目屬性 IsCheckReadingError、IsCheckTappedError、IsCheckHysteresisError、TestItemOfReadingError、TestItemOfTappedChanges、TestItemOfHysteresisError
        /// <summary>
        /// 是否啟用「讀值誤差測試項目」
        /// <para>XAML 使用者介面會直接弱引用使用這個成員, 因為目前不需要額外的實作, 所以使用這種屬性實作方式</para>
        /// </summary>
        public bool IsCheckReadingError
        {
            get
            {
                return _IsCheckReadingError;
            }
            set
            {
                // Passes the property's own name as a string, so renaming the property means
                // updating this literal as well.
                SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }

        /// <summary>
        /// 是否啟用「明顯變化測試項目」(TappedChanges)
        /// </summary>
        public bool IsCheckTappedError
        {
            get
            {
                return _IsCheckTappedError;
            }
            set
            {
                SetPropertyValue(ref _IsCheckTappedError, value, "IsCheckTappedError");
            }
        }

        /// <summary>
        /// 是否啟用 (HysteresisError)「遲滯誤差值測試項目」
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get
            {
                return _IsCheckHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        /// <summary>
        /// 遲滯是否為「依據判定法」用來控制「遲滯」是否顯示在「回合檢驗(RoundTrip)」的表格布局裡
        /// </summary>
        public bool IsShowHysteresis
        {
            get
            {
                return _IsShowHysteresis;
            }
            set
            {
                SetPropertyValue(ref _IsShowHysteresis, value, "IsShowHysteresis");
            }
        }

        /// <summary>
        /// 讀值誤差(ReadingError)的測試項目狀態
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                // The cascade runs only when SetPropertyValue reports true. For example, if tapped
                // and hysteresis are InCalibration and this is set to NotCalibration, both become
                // NotCalibration through their own setters. Setting this back to InCalibration
                // does not restore them.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    // 若「讀值誤差」為「不等測」時則「明顯變化」與「遲滯誤差」也為「不等測」
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfTappedChanges = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// 讀值誤差(ReadingError)的測試項目狀態
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // Built once on first read. IsCheck and IsPass are copied from the flag and status
                // at that moment, and later status changes reach the item through
                // TestItemStatusBinding. If the as cast yields null, the field stays null and the
                // next read builds a new item.
                return _TestItemOfReadingErrorWithCode ?? (_TestItemOfReadingErrorWithCode = new TestResultItemWithBool("ReadingError")
                    {
                        IsCheck = IsCheckReadingError,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfReadingError),
                    }.TestItemStatusBinding(() => TestItemOfReadingError) as TestResultItemWithBool);
            }
            set
            {
                // Names the property through a lambda rather than a string literal.
                SetPropertyValue(ref _TestItemOfReadingErrorWithCode, value, () => TestItemOfReadingErrorWithCode);
            }
        }

        /// <summary>
        /// MVVM 強制更新屬性「明顯變化測試項目」的狀態值 (TestItemOfTappedChanges)
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTappedChanges
        {
            get
            {
                return _TestItemOfTappedChanges;
            }
            set
            {
                // This setter has no cascade. Changing tapped status never touches the other
                // items.
                SetPropertyValue(ref _TestItemOfTappedChanges, value, "TestItemOfTappedChanges", true);
            }
        }

        /// <summary>
        /// 明顯變化測試項目
        /// </summary>
        public TestResultItemWithBool TestItemOfTappedChangesWithCode
        {
            get
            {
                // Built the same way as the reading-error item, from the tapped flag and status at
                // first read.
                return _TestItemOfTappedChangesWithCode ?? (_TestItemOfTappedChangesWithCode = new TestResultItemWithBool("TappedChanges")
                {
                    IsCheck = IsCheckTappedError,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTappedChanges),
                }.TestItemStatusBinding(() => TestItemOfTappedChanges) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTappedChangesWithCode, value, () => TestItemOfTappedChangesWithCode);
            }
        }

        /// <summary>
        /// MVVM 強制更新屬性「遲滯誤差測試項目」的狀態值 (TestItemOfHysteresisError)
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                // No cascade here either. Hysteresis status changes affect only this item.
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        /// <summary>
        /// 遲滯誤差測試項目
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // Built the same way as the reading-error item, from the hysteresis flag and
                // status at first read.
                return _TestItemOfHysteresisErrorWithCode ?? (_TestItemOfHysteresisErrorWithCode = new TestResultItemWithBool("HysteresisError")
                {
                    IsCheck = IsCheckHysteresisError,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfHysteresisError),
                }.TestItemStatusBinding(() => TestItemOfHysteresisError) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisErrorWithCode, value, () => TestItemOfHysteresisErrorWithCode);
            }
        }
        #endregion

        #region 校正數據集合 PressureData、GroupedTestDataList、PressureDataFinalResult
        /// <summary>
        /// 用來紀錄「來回量測點」數據的集合
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> PressureData
        {
            get
            {
                return _PressureData;
            }
            set
            {
                // Replacing the collection raises notification for PressureData. Changes inside
                // the collection are reported by ObservableCollection itself.
                SetPropertyValue(ref _PressureData, value, "PressureData");
            }
        }

        /// <summary>
        /// 有關於分群組(Grouping)的 ICollectionView 集合
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                // The view is not serialized, so after a round trip through serialization this
                // needs to be assigned again.
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        /// <summary>
        /// 用來紀錄「最終校正數據」
        /// </summary>
        public ObservableCollection<DialPressureGaugeSetPointFinalResult> PressureDataFinalResult
        {
            get
            {
                return _PressureDataFinalResult;
            }
            set
            {
                // Stores the collection without calling SetPropertyValue, unlike the other
                // collection properties.
                _PressureDataFinalResult = value;
            }
        }
        #endregion

        #region 最大刻度誤差 MaxReadingError、MaxReadingErrorStr、MaxReadingErrorPercentStr
        /// <summary>
        /// 所有校正點裡讀值誤差最大的數據
        /// </summary>
        /// <remarks>
        /// 2011/09/27 如果傳入的值為 Double.NaN 將強制指定 MaxReadingErrorStr 屬性為 "/"
        /// </remarks>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                // NaN writes "/" to both display strings and skips the UUT range lookup entirely.
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // A non-NaN value requires UUTInfo to be a PressureGaugeInfo with a Range,
                    // because the result of this as cast is used without a check.
                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

                    // Formatted through GetBindingValueWithPlusSign with ErrorDecimalDigits and
                    // the range unit, whereas the tapped and hysteresis maximums use
                    // GetBindingValue.
                    MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, ErrorDecimalDigits, uutInfo.Range.Unit.ToString());

                    // 2012/02/14 除差正負單位的差距值，將會直接用來計算百分比
                    MaxReadingErrorPercentStr = ((Double)(value / (Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P)) * 100)).GetBindingValue(2, "%");
                }

                // The string properties are updated before this value, so their notifications fire
                // before the one for MaxReadingError.
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        /// <summary>
        /// 「刻度最大誤差」顯示在使用者介面上的字串 MaxReadingErrorStr
        /// </summary>
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                // Normally written only by the MaxReadingError setter, but it can be set directly
                // and will then differ from the numeric value.
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// 「刻度最大誤差」的百分比顯示在使用者介面上的字串
        /// <para>使用時要注意計算公式, 沒有特殊原因不要修改</para>
        /// <para> 是使用 MaxReadingError / |Range.Up - Range.Down| * 100 </para>
        /// </summary>
        public string MaxReadingErrorPercentStr
        {
            get
            {
                return _MaxReadingErrorPercentStr;
            }
            set
            {
                // The percentage is the signed error over the absolute span, times 100. For a
                // range from -1 to 9 and an error of -0.25, that is -0.25 / 10 * 100 = -2.5,
                // passed to GetBindingValue with 2 and "%".
                SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }
        #endregion

        #region 最大明顯變化 MaxTappedChanges、MaxTappedChangesStr、MaxTappedChangesPercentStr
        /// <summary>
        /// 「明顯變化」最大的數據
        /// </summary>
        /// <remarks>
        /// 如果傳入的值為 Double.NaN 將強制指定 MaxTappedChangesStr、MaxTappedChangesPercentStr 屬性為 "/"
        /// </remarks>
        public double MaxTappedChanges
        {
            get
            {
                return _MaxTappedChanges;
            }
            set
            {
                // NaN clears both strings to "/", as in MaxReadingError.
                if (Double.IsNaN(value))
                {
                    MaxTappedChangesStr = "/";
                    MaxTappedChangesPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

                    // Uses GetBindingValue, so no plus sign is requested.
                    MaxTappedChangesStr = value.GetBindingValue(ErrorDecimalDigits, uutInfo.Range.Unit.ToString());

                    // 2012/02/14 除差正負單位的差距值，將會直接用來計算百分比
                    MaxTappedChangesPercentStr = ((Double)(value / (Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P)) * 100)).GetBindingValue(2, "%");
                }

                // Strings first, then the value, matching MaxReadingError.
                SetPropertyValue(ref _MaxTappedChanges, value, "MaxTappedChanges");
            }
        }

        /// <summary>
        /// 「明顯變化」最大的數據顯示在使用者介面上的字串
        /// </summary>
        public string MaxTappedChangesStr
        {
            get
            {
                return _MaxTappedChangesStr;
            }
            set
            {
                SetPropertyValue(ref _MaxTappedChangesStr, value, "MaxTappedChangesStr");
            }
        }


        /// <summary>
        /// 「明顯變化」最大的數據的百分比顯示在使用者介面上的字串
        /// </summary>
        public string MaxTappedChangesPercentStr
        {
            get
            {
                return _MaxTappedChangesPercentStr;
            }
            set
            {
                // Same formula as the reading percentage. A change of 0.3 on a 0 to 60 range gives
                // 0.3 / 60 * 100 = 0.5.
                SetPropertyValue(ref _MaxTappedChangesPercentStr, value, "MaxTappedChangesPercentStr");
            }
        }
        #endregion

        #region 最大遲滯誤差 MaxHysteresisError、MaxHysteresisErrorStr、MaxHysteresisErrorPercentStr
        /// <summary>
        /// 「刻度最大誤差(遲滯誤差)」
        /// </summary>
        /// <remarks>
        /// 2011/09/27 如果傳入的值為 Double.NaN 將強制指定 MaxHysteresisErrorStr、MaxHysteresisErrorPercentStr 屬性為 "/"
        /// </remarks>
        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                // NaN clears both hysteresis strings to "/".
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

                    // Formatted with ErrorDecimalDigits and the range unit, without a plus sign.
                    MaxHysteresisErrorStr = value.GetBindingValue(ErrorDecimalDigits, uutInfo.Range.Unit.ToString());

                    // 2012/02/14 除差正負單位的差距值，將會直接用來計算百分比
                    MaxHysteresisErrorPercentStr = ((Double)(value / (Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P)) * 100)).GetBindingValue(2, "%");
                }

                // Strings first, then the value, matching the other maximum setters.
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        /// <summary>
        /// 在「遲滯誤差量測數據」裡，「遲滯誤差值」最大的數據顯示在使用者介面上的字串 MaxHysteresisErrorStr
        /// </summary>
        public string MaxHysteresisErrorStr
        {
            get
            {
                return _MaxHysteresisErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 在「遲滯誤差量測數據」裡，「遲滯誤差值」百分比最大的數據顯示在使用者介面上的字串
        /// <para>使用時要注意計算公式, 沒有特殊原因不要修改</para>
        /// <para> 是使用 MaxHysteresisError / |Range.Up - Range.Down| * 100 </para>
        /// </summary>
        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return _MaxHysteresisErrorPercentStr;
            }
            set
            {
                // Divides by the absolute span, so an inverted range with Up below Down gives the
                // same percentage as the normal order.
                SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }
        #endregion

        #region 容許誤差("±" + DecimalDigitsRound.GetBindingValue(0.5, 4))，65.000- 56.861= -8.139(超過±0.500)
        /// <summary>
        /// 讀值誤差容許範圍
        /// </summary>
        /// <remarks>
        /// 2011/09/27 如果傳入的值為 Double.NaN 將強制指定 ToleranceOfReadingStr、ToleranceOfReadingPercentStr 屬性為 "/"
        /// </remarks>
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            set
            {
                // NaN sets both tolerance strings to "/" without touching UUTInfo.
                if (Double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                    ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

                    // The Decimal cast prints the value without exponent notation, and it throws
                    // OverflowException for infinities or values outside Decimal's range. A
                    // tolerance of 0.5 gives "±0.5" followed by the unit text.
                    ToleranceOfReadingStr = String.Format("±{0}{1}", ((Decimal)value).ToString(), uutInfo.Range.Unit);

                    // 2012/02/14 除差正負單位的差距值，將會直接用來計算百分比
                    ToleranceOfReadingPercentStr = ((Double)(value / (Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P)) * 100)).GetBindingValue(2, "%");
                }

                // Strings are updated before the numeric tolerance raises its own notification.
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        /// <summary>
        /// 「讀值誤差」容許範圍, 顯示在使用者介面上的字串
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                // Normally written only by the ToleranceOfReading setter.
                SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        /// <summary>
        /// 「讀值誤差」容許範圍, 的百分比顯示在使用者介面上的字串
        /// <para>使用時要注意計算公式, 沒有特殊原因不要修改</para>
        /// <para> 是使用 ToleranceOfReading / |Range.Up - Range.Down| * 100 </para>
        /// </summary>
        public string ToleranceOfReadingPercentStr
        {
            get
            {
                return _ToleranceOfReadingPercentStr;
            }
            set
            {
                // Uses the same span formula as the maximum percentages. A tolerance of 0.5 on a 0
                // to 10 range gives 5.
                SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }


        /// <summary>
        /// 明顯變化容許範圍
        /// </summary>
        /// <remarks>
        /// 如果傳入的值為 Double.NaN 將強制指定 ToleranceOfTappedChangesStr 屬性為 "/"
        /// </remarks>
        public double ToleranceOfTappedChanges
        {
            get
            {
                return _ToleranceOfTappedChanges;
            }
            set
            {
                // NaN sets only the one string to "/", because tapped tolerance has no percentage
                // string.
                if (Double.IsNaN(value))
                    ToleranceOfTappedChangesStr = "/";
                else
                {
                    // A non-NaN value needs UUTInfo to be a PressureGaugeInfo, as with the reading
                    // tolerance.
                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

                    // 此數據是差值用來計算，所以不使用 GetBindingValue() 函數(至少不傳入單位)
                    ToleranceOfTappedChangesStr = String.Format("{0}{1}", ((Decimal)value).ToString(), uutInfo.Range.Unit);
                }

                // The string is set before the value, matching the other setters.
                SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges");
            }
        }

        /// <summary>
        /// 明顯變化容許範圍, 「明顯變化判定值」的文字字串
        /// </summary>
        public string ToleranceOfTappedChangesStr
        {
            get
            {
                return _ToleranceOfTappedChangesStr;
            }
            set
            {
                // Holds the value and unit text without a ± sign, unlike ToleranceOfReadingStr.
                SetPropertyValue(ref _ToleranceOfTappedChangesStr, value, "ToleranceOfTappedChangesStr");
            }
        }


        /// <summary>
        /// 其它量測項目的容許範圍
        /// <para>目前只有「遲滯誤差」這項量測項目的容許範圍</para>
        /// </summary>
        /// <remarks>
        /// 2011/09/27 如果傳入的值為 Double.NaN 將強制指定 ToleranceOfHysteresisErrorStr 屬性為 "/"
        /// </remarks>
        public double ToleranceOfHysteresisError
        {
            get
            {
                return _ToleranceOfHysteresisError;
            }
            set
            {
                // NaN sets only ToleranceOfHysteresisErrorStr to "/", because there is no
                // percentage string.
                if (Double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr = "/";
                else
                {
                    // Same precondition on UUTInfo being a PressureGaugeInfo for non-NaN values.
                    PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

                    // 此數據是差值用來計算，所以不使用 GetBindingValue() 函數(至少不傳入單位)
                    ToleranceOfHysteresisErrorStr = String.Format("{0}{1}", ((Decimal)value).ToString(), uutInfo.Range.Unit);
                }

                // The string is updated before the value notification.
                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        /// <summary>
        /// 遲滯誤差容許範圍, 「遲滯誤差判定值」的文字字串
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get
            {
                return _ToleranceOfHysteresisErrorStr;
            }
            set
            {
                // Plain value and unit text, formatted like the tapped-change tolerance.
                SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }
        #endregion

        #region 電子式壓力開關專屬項目
        /// <summary>
        /// 是否啟用「接點誤差測試項目」
        /// </summary>
        public bool IsCheckElectricContactReadingError
        {
            get
            {
                return _IsCheckElectricContactReadingError;
            }
            set
            {
                // Defaults to false from the field initializer. InitialCalibrationItemsByProfile
                // only ever sets it to false.
                SetPropertyValue(ref _IsCheckElectricContactReadingError, value, "IsCheckElectricContactReadingError");
            }
        }

        /// <summary>
        /// MVVM 強制更新屬性「接點誤差」的狀態值 (TestItemOfElectricContactReadingError)
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfElectricContactReadingError
        {
            get
            {
                return _TestItemOfElectricContactReadingError;
            }
            set
            {
                // No cascade and no fourth argument to SetPropertyValue, unlike the three standard
                // status setters.
                SetPropertyValue(ref _TestItemOfElectricContactReadingError, value, "TestItemOfElectricContactReadingError");
            }
        }

        /// <summary>
        /// 接點誤差測試項目
        /// </summary>
        public TestResultItemWithBool TestItemOfElectricContactReadingErrorWithCode
        {
            get
            {
                // Built lazily from the contact flag and status at first read, then bound to
                // TestItemOfElectricContactReadingError.
                return _TestItemOfElectricContactReadingErrorWithCode ?? (_TestItemOfElectricContactReadingErrorWithCode = new TestResultItemWithBool("ElectricContactReadingError")
                {
                    IsCheck = IsCheckElectricContactReadingError,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfElectricContactReadingError),
                }.TestItemStatusBinding(() => TestItemOfElectricContactReadingError) as TestResultItemWithBool);
            }
            set
            {
                SetPropertyValue(ref _TestItemOfElectricContactReadingErrorWithCode, value, () => TestItemOfElectricContactReadingErrorWithCode);
            }
        }

        /// <summary>
        /// MVVM 強制更新屬性「設定點重複差距」的狀態值 (TestItemOfElectricContactDifferentialGapError)
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfElectricContactDifferentialGapError
        {
            get
            {
                return _TestItemOfElectricContactDifferentialGapError;
            }
            set
            {
                // This status is not part of TestItemStatusList, so the list never reflects
                // changes made here.
                SetPropertyValue(ref _TestItemOfElectricContactDifferentialGapError, value, "TestItemOfElectricContactDifferentialGapError");
            }
        }

        /// <summary>
        /// 「設定點重複差距」測試項目
        /// </summary>
        public TestResultItemWithBool TestItemOfElectricContactDifferentialGapErrorWithCode
        {
            get
            {
                // Takes IsCheck from IsCheckElectricContactReadingError, so the deviation and
                // differential gap items start with the same enable flag.
                return _TestItemOfElectricContactDifferentialGapErrorWithCode ?? (_TestItemOfElectricContactDifferentialGapErrorWithCode = new TestResultItemWithBool("DifferentialGap")
                {
                    IsCheck = IsCheckElectricContactReadingError,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfElectricContactDifferentialGapError),
                }.TestItemStatusBinding(() => TestItemOfElectricContactDifferentialGapError) as TestResultItemWithBool);
            }
            set
            {
                // Names the property through a lambda, as the other result-item setters do.
                SetPropertyValue(ref _TestItemOfElectricContactDifferentialGapErrorWithCode, value, () => TestItemOfElectricContactDifferentialGapErrorWithCode);
            }
        }
        #endregion
        #endregion
    }
}
