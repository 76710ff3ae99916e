/*
 * Abstract, serializable base for process-file calibration test data that extends TestDataBase
 * with result state for the reading-error and hysteresis-error items. It holds each item's check
 * flag, status and pass flag, plus the maximum measured errors and their tolerances. Every setter
 * routes through SetPropertyValue. The tolerance setters also rebuild their matching display
 * strings, so each string follows the last numeric value written. Both constructors end by calling
 * Initialize. Derived classes supply the status lists, the PaddingTestData hook and the
 * calibration items, filtered here to the UUT's service condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    [Serializable]
    public abstract class Pro_TestDataBase : TestDataBase
    {

        #region  温度校准四舍五入位数
        /// <summary>
        /// 示值校准四舍五入位数
        /// </summary>
        public int TemperatureDigit
        {
            get
            {
                return _TemperatureDigit;
            }
            set
            {
                // The lambda form of SetPropertyValue identifies the property by expression rather
                // than by a string literal. Changing this value later does not reformat display
                // strings that were already built.
                this.SetPropertyValue(ref _TemperatureDigit, value, () => this.TemperatureDigit);
            }
        }

        /// <summary>
        /// Used as the digit count for the display-reading and display-hysteresis tolerance
        /// strings. Those use this value rather than UUTDecimalDigits.
        /// </summary>
        private int _TemperatureDigit = 2;
        #endregion



        #region JJG 模式
        /// <summary>
        /// 判断过程文件数据是否规范JJG。
        /// </summary>
        public bool IsJJGMode
        {
            get
            {
                // The result starts from the product's company check alone. If that check is
                // false, nothing below can make the result true, because the profile check is only
                // ANDed in.
                var isJJGAccuracy = ACalProductInfo.Company == CompanyName.OIML;

                // Without a profile or UUT configuration, the company check decides alone. For
                // example, with company OIML and no profile the result is true; with a profile
                // whose StandardType is not JJG it is false.
                if (this.Profile != null && this.Profile.UUTConfiguration != null)
                {
                    isJJGAccuracy = (this.Profile.UUTConfiguration.StandardType == IndustryStandardType.JJG) && isJJGAccuracy;
                }
                return isJJGAccuracy;
            }
        }

        #endregion


        /// <summary>
        /// CA20转炉过程数据
        /// </summary>
        public Pro_TestDataBase()
        {
            Initialize();
        }

        /// <summary>
        /// CA20转炉过程数据
        /// </summary>
        /// <param name="uutInfo">被校参数</param>
        /// <param name="profile">模板信息</param>
        /// <param name="accuracy">精度等级</param>
        public Pro_TestDataBase(UUTInfo.UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {

            // The guard skips the copy when the argument or its configuration is null. This keeps
            // whatever configuration this.Profile already holds from being replaced with null.
            if (profile != null && profile.UUTConfiguration != null)
                this.Profile.UUTConfiguration = profile?.UUTConfiguration;
            // Runs after the configuration copy, so Initialize can see the UUT configuration taken
            // from the passed profile.
            Initialize();
        }

        #region 测试项目状态
        /// <summary>
        /// 项目状态
        /// </summary>
        public virtual List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // Builds a new empty list on every read, so this base class reports no item statuses.
            // Callers that add to the returned list change nothing stored on the object.
            get { return new List<CalibrationRecordTestItemStatus>(); }
        }
        /// <summary>
        /// Overrides the base visual status list with a fresh empty list on each read; derived
        /// classes that need entries must override it again.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get { return new List<CalibrationRecordTestItemStatus>(); }
        }
        #endregion


        #region  示值误差状态
        /// <summary>
        /// The check flag and status fields are paired per test item. Status starts as
        /// InCalibration, and the pass flag starts false until a result is written.
        /// </summary>
        private bool _IsCheckReadingError = false;
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        private bool _IsReadingErrorPass;

        /// <summary>
        /// 是否检测示值误差
        /// </summary>
        public bool IsCheckReadingError
        {
            get
            {
                return _IsCheckReadingError;
            }
            set
            {
                SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }
        /// <summary>
        /// 带检测方法的示值误差测试结果
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // A new TestResultItemWithBool is created on each read with a copy of the current
                // status. Later status changes are not reflected in an object already handed out,
                // and edits to it do not flow back.
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = this.TestItemOfReadingError };
            }
        }

        /// <summary>
        /// 示值误差状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                // Unlike the check flag setter, this call passes an extra true argument to
                // SetPropertyValue, which the hysteresis status setter repeats.
                SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true);
            }
        }
        /// <summary>
        /// 是否示值通过
        /// </summary>
        public bool IsReadingErrorPass
        {
            get
            {
                return _IsReadingErrorPass;
            }
            set
            {
                SetPropertyValue(ref _IsReadingErrorPass, value, () => this.IsReadingErrorPass);
            }
        }
        #endregion
        #region  回程误差状态
        private bool _IsCheckHysteresisError = false;
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        private bool _IsHysteresisErrorPass;

        /// <summary>
        /// 是否检测回程误差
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
        /// 带检测方法的回程误差测试结果
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // Same snapshot pattern as the reading-error result, keyed "HysteresisError" and
                // built from the hysteresis status at the moment of reading.
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = this.TestItemOfHysteresisError };
            }
        }

        /// <summary>
        ///回程误差状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }
        /// <summary>
        /// 回程误差是否通过
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get
            {
                return _IsHysteresisErrorPass;
            }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, () => this.IsHysteresisErrorPass);
            }
        }
        #endregion

        /// <summary>
        /// The maximum-error doubles start as NaN, so they read as not computed until a value is
        /// assigned. The tolerance doubles start at 0.
        /// </summary>
        private double _MaxReadingError = double.NaN;
        /// <summary>
        /// None of the string fields are derived from the maxima in this class. The tolerance
        /// strings are rebuilt by their numeric setters; the Max and Percent strings are set only
        /// through their own properties.
        /// </summary>
        private string _MaxReadingErrorStr;
        private string _MaxReadingErrorPercentStr;
        private double _MaxDisplayReadingError = double.NaN;
        private string _MaxDisplayReadingErrorStr;
        private double _MaxHysteresisError = double.NaN;
        private string _MaxHysteresisErrorStr;
        private string _MaxHysteresisErrorPercentStr;
        private double _ToleranceOfReading;
        private string _ToleranceOfReadingStr;
        private string _ToleranceOfReadingPercentStr;
        private double _ToleranceOfDisplayReading;
        private string _ToleranceOfDisplayReadingStr;
        private double _ToleranceOfHysteresis;
        private string _ToleranceOfHysteresisStr;
        private string _ToleranceOfHysteresisPercentStr;
        private double _ToleranceOfDisplayHysteresis;
        private string _ToleranceOfDisplayHysteresisStr;

        /// <summary>
        /// 正数最大示值误差
        /// </summary>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                // Setting the maximum does not refresh MaxReadingErrorStr or
                // MaxReadingErrorPercentStr. The caller must assign those strings as well to keep
                // them consistent.
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        /// <summary>
        /// 正数最大示值误差，2位小数,非数时为空
        /// </summary>
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        ///  正数最大示值误差百分比，2位小数,非数时空
        /// </summary>
        public string MaxReadingErrorPercentStr
        {
            get
            {
                return _MaxReadingErrorPercentStr;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }

        /// <summary>
        /// 正数最大显示误差
        /// </summary>
        public double MaxDisplayReadingError
        {
            get
            {
                return _MaxDisplayReadingError;
            }
            set
            {
                // As with the reading maximum, the matching display string is not updated here.
                SetPropertyValue(ref _MaxDisplayReadingError, value, "MaxDisplayReadingError");
            }
        }

        /// <summary>
        /// 正数最大显示误差，2位小数,非数时为空
        /// </summary>
        public string MaxDisplayReadingErrorStr
        {
            get
            {
                return _MaxDisplayReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxDisplayReadingErrorStr, value, "MaxDisplayReadingErrorStr");
            }
        }

        /// <summary>
        /// 正数最大回程误差
        /// </summary>
        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                // The hysteresis maximum and its two strings are independent fields; writing one
                // leaves the others as they were.
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        /// <summary>
        /// 正数最大回程误差，2位小数,非数时为空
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
        /// 正数最大回程误差百分比，2位小数,非数时空
        /// </summary>
        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return _MaxHysteresisErrorPercentStr;
            }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }
        /// <summary>
        /// 示值容差值
        /// </summary>
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            set
            {
                // The number is stored before the string is rebuilt, so listeners notified about
                // the string read a tolerance that already holds the new value.
                this.SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
                // NaN clears the text to an empty string instead of formatting it. Any other value
                // is written with a leading ± and padded by TailComplementZeroToCertainDigits to
                // UUTDecimalDigits.
                if (Double.IsNaN(value))
                    ToleranceOfReadingStr = "";
                else
                    ToleranceOfReadingStr = string.Format("±{0}", value.TailComplementZeroToCertainDigits(this.UUTDecimalDigits));
            }

        }
        /// <summary>
        /// 示值容差值（带正负号），非数时空
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                // Assigning this string directly bypasses the numeric setter, so it can differ
                // from ToleranceOfReading until that property is set again.
                this.SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        /// <summary>
        /// 示值容差值（% 带正负号），2位小数,非数时空
        /// </summary>
        public string ToleranceOfReadingPercentStr
        {
            get
            {
                return _ToleranceOfReadingPercentStr;
            }
            set
            {
                // No setter in this class fills the percent string; it stays null unless assigned
                // from outside.
                this.SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }

        /// <summary>
        /// 显示示值容差值
        /// </summary>
        public double ToleranceOfDisplayReading
        {
            get
            {
                return _ToleranceOfDisplayReading;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfDisplayReading, value, "ToleranceOfDisplayReading");
                // Mirrors the reading-tolerance rule, but pads with TemperatureDigit, which
                // defaults to 2, rather than UUTDecimalDigits.
                if (Double.IsNaN(value))
                    ToleranceOfDisplayReadingStr = "";
                else

                    ToleranceOfDisplayReadingStr = string.Format("±{0}", value.TailComplementZeroToCertainDigits(TemperatureDigit));
            }

        }

        /// <summary>
        /// 显示示值容差值（带正负号），非数时空
        /// </summary>
        public string ToleranceOfDisplayReadingStr
        {
            get
            {
                return _ToleranceOfDisplayReadingStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfDisplayReadingStr, value, "ToleranceOfDisplayReadingStr");
            }
        }



        /// <summary>
        /// 回程容差值
        /// </summary>
        public double ToleranceOfHysteresis
        {
            get
            {
                return _ToleranceOfHysteresis;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresis, value, "ToleranceOfHysteresis");
                // Unlike the other tolerance strings, the hysteresis text has no ± prefix. The
                // format "{0}" passes the padded value through unchanged, and NaN still gives an
                // empty string.
                if (Double.IsNaN(value))
                    ToleranceOfHysteresisStr = "";
                else
                    ToleranceOfHysteresisStr = string.Format("{0}", value.TailComplementZeroToCertainDigits(this.UUTDecimalDigits));
            }
        }
        /// <summary>
        /// 回程容差值（不带正负号），非数时空
        /// </summary>
        public string ToleranceOfHysteresisStr
        {
            get
            {
                return _ToleranceOfHysteresisStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresisStr, value, "ToleranceOfHysteresisStr");
            }
        }

        /// <summary>
        /// 回程容差值（% 带正负号），2位小数,非数时空
        /// </summary>
        public string ToleranceOfHysteresisPercentStr
        {
            get
            {
                return _ToleranceOfHysteresisPercentStr;
            }
            set
            {
                // Like the reading percent string, this is only ever set from outside this class.
                this.SetPropertyValue(ref _ToleranceOfHysteresisPercentStr, value, "ToleranceOfHysteresisPercentStr");
            }
        }




        /// <summary>
        /// 显示回程容差值
        /// </summary>
        public double ToleranceOfDisplayHysteresis
        {
            get
            {
                return _ToleranceOfDisplayHysteresis;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfDisplayHysteresis, value, "ToleranceOfDisplayHysteresis");
                // The display hysteresis tolerance does take a ± prefix and uses TemperatureDigit.
                // Its plain hysteresis counterpart has no sign and uses UUTDecimalDigits.
                if (Double.IsNaN(value))
                    ToleranceOfDisplayHysteresisStr = "";
                else

                    ToleranceOfDisplayHysteresisStr = string.Format("±{0}", value.TailComplementZeroToCertainDigits(TemperatureDigit));
            }
        }

        /// <summary>
        /// 显示回程容差值（带正负号），非数时空
        /// </summary>
        public string ToleranceOfDisplayHysteresisStr
        {
            get
            {
                return _ToleranceOfDisplayHysteresisStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfDisplayHysteresisStr, value, "ToleranceOfDisplayHysteresisStr");
            }
        }
        #region 所有值计算状态有效
        /// <summary>
        /// Starts false. Nothing in this class sets it, so the flag is whatever derived code or
        /// callers last assigned.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;

        /// <summary>
        /// 所有算值计算状态有效
        /// </summary>
        public bool IsAllValueCalculatedValid
        {
            get
            {
                return _IsAllValueCalculatedValid;
            }
            set
            {
                SetPropertyValue(ref _IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid");
            }
        }

        #endregion

        /// <summary>
        /// Stays null until assigned. Replacing the whole collection raises a change notification
        /// through SetPropertyValue, but adding or removing items goes through the collection's own
        /// events instead.
        /// </summary>
        private ObservableCollection<Pro_SetPointData_Base> _SourceProcessData;

        /// <summary>
        /// 过程文件的数据源
        /// </summary>
        public ObservableCollection<Pro_SetPointData_Base> SourceProcessData
        {
            get
            {

                return _SourceProcessData;

            }
            set
            {
                // The setter stores the collection reference as given and does not copy it, so
                // external changes to the collection are visible here.
                SetPropertyValue(ref _SourceProcessData, value, () => this.SourceProcessData);
            }
        }

        /// <summary>
        /// 添加附加测试数据项
        /// </summary>
        public virtual void PaddingTestData()
        {

        }

        /// <summary>
        /// Keeps only the items whose ServiceCondition equals the UUT's service condition. It
        /// returns a new collection holding the same item references, so editing an item changes
        /// the source list's item too.
        /// </summary>
        protected ObservableCollection<CalibrationItem> GetCurrentCalItemsSetting(ObservableCollection<CalibrationItem> calibrationItemList)
        {
            // Either a null input list or a missing UUTInfo returns an empty collection rather
            // than null, so callers can enumerate the result without a null check.
            if ((calibrationItemList == null) ||(this.UUTInfo == null))
                return new ObservableCollection<CalibrationItem>() ;
            // Where guarded by an earlier null check, UUTInfo is read on each comparison. An input
            // with three items, one of them matching, yields a one-item collection, and an input
            // with no matches yields an empty one.
            return new ObservableCollection<CalibrationItem>(calibrationItemList.Where(t => t.ServiceCondition == this.UUTInfo.ServiceCondition));
        }
    }
}
