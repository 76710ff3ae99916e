/*
 * Serves as the shared, bindable base for one calibration test's data, carrying the unit under
 * test, the calibration profile, accuracy settings, decimal digit counts, test timing and the
 * overall result. Subclasses supply validation, calculation, pass judgement and data mapping; this
 * base supplies the hooks they override, plus helpers that format values and resolve result text
 * from global certificate settings. It computes the test accuracy ratio for a set point from
 * segmented reference accuracy specifications. It turns per-set-point errors and tolerances into
 * historical error records through overridable per-type error getters. It stores and copies itself
 * by binary serialization, compressed in BuildData and LoadData and uncompressed in Clone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Xml.Serialization;
using Cal2.Core;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Property setters go through SetPropertyValue so bound views are notified. Clone and
    /// BuildData serialize the whole object graph, so subclasses and their fields must stay
    /// serializable for copying and storage to work.
    /// </summary>
    [Serializable]
    public abstract class TestDataBase : SimpleViewModel, ICloneable
    {
        /// <summary>
        /// Empty until Initialize assigns a new identifier.
        /// </summary>
        private string _ID = "";
        /// <summary>
        /// Marked to be left out of binary and XML serialization, so a stored or cloned copy does
        /// not carry the data type set here.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private TestDataType _DataType = TestDataType.Unknown;
        [XmlIgnore] private UUTBaseInfo _UUTInfo;
        /// <summary>
        /// A new test starts in the InCalibration state until a subclass judges it.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestResult = CalibrationRecordTestItemStatus.InCalibration;
        private AccuracyGradesSetting _AccuracyGrades;
        private CalibrationProfileBase _Profile;
        /// <summary>
        /// Chooses which digit count ErrorDecimalDigits reports: per-component rounding uses the
        /// UUT digits, and final-error rounding uses the reference digits.
        /// </summary>
        private ErrorRoundingMethod _ErrorRoundMethod = ErrorRoundingMethod.EachComponent;
        private int _ReferenceDecimalDigits;
        private int _UUTDecimalDigits;
        private int _UUTDecimalDigits2;
        private ReferenceAccuracy _ReferenceAccuracy;
        private DateTime? _StartTestDate;
        private DateTime? _FinishTestDate;
        private string _TestElapsedTime;
        private string _NoPassContent = "";
        private BusinessType _BusinessType=BusinessType.Unknow;
        /// <summary>
        /// These symbols are used by ReplaceLeftSymbolWithPlusMinus to strip and replace a leading
        /// sign.
        /// </summary>
        protected const string PLUS_MINUS_CHAR = "±";
        protected const string PLUS_CHAR = "+";
        protected const string MINUS_CHAR = "-";
        protected static readonly char[] SYMBOL_CHARS = { '+', '-' };

        /// <summary>
        /// Contract for subclasses: Clear resets entered and calculated values, IsValidData checks
        /// the inputs, Calculate derives results and reports success, and IsPass gives the overall
        /// status.
        /// </summary>
        public abstract void Clear();

        public abstract bool IsValidData();
        public abstract bool Calculate();
        public abstract CalibrationRecordTestItemStatus IsPass();
        /// <summary>
        /// The items that did not pass; by default the text gathered in NoPassContent.
        /// </summary>
        public virtual string GetNoPassItem()
        {
            return NoPassContent;
        }
        /// <summary>
        /// Subclasses map their data here; the base declares no order relative to Calculate.
        /// </summary>
        public abstract void DataMapping();
        /// <summary>
        /// The tolerance of one set point; NaN where the test data has no single set point tolerance.
        /// </summary>
        public virtual double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }
        /// <summary>
        /// Per-set-point hooks; the base does nothing, so validation and calculation of a single
        /// point succeed unless a subclass overrides them.
        /// </summary>
        public virtual void InitialSingleSetPoint(SetPointDataBase spData)
        {

        }
        public virtual bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }
        public virtual bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }


        public TestDataBase()
            : base()
        {

        }
        /// <summary>
        /// Clears both uncertainty strings on the UUT info it is given and keeps the caller's
        /// profile object itself, so changes made through Profile also reach the caller.
        /// </summary>
        public TestDataBase(UUTBaseInfo uutInfo, CalibrationProfileBase profile)
        {
            UUTInfo = uutInfo;
            if (UUTInfo != null)
            {
                UUTInfo.Uncertainty = string.Empty;
                UUTInfo.EUncertainty = string.Empty;
            }
            Profile = profile;
        }
        /// <summary>
        /// Unlike the two-argument form, it stores a clone of the profile, so the caller's profile
        /// is untouched, and it leaves the UUT uncertainty strings as they are. A null profile
        /// leaves Profile null.
        /// </summary>
        public TestDataBase(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
        {
            UUTInfo = uutInfo;
            Profile = profile?.Clone() as CalibrationProfileBase;
            AccuracyGrades = accuracy;
        }


        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        [XmlIgnore]
        public UUTBaseInfo UUTInfo
        {
            get { return _UUTInfo; }
            set
            {
                SetPropertyValue<UUTBaseInfo>(ref _UUTInfo, value, GetPropertyName(() => UUTInfo));
            }
        }
        public AccuracyGradesSetting AccuracyGrades
        {
            get { return _AccuracyGrades; }
            set
            {
                SetPropertyValue<AccuracyGradesSetting>(ref _AccuracyGrades, value, GetPropertyName(() => AccuracyGrades));
            }
        }
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { SetPropertyValue<CalibrationProfileBase>(ref _Profile, value, GetPropertyName(() => Profile)); }
        }
        [XmlIgnore]
        public TestDataType DataType
        {
            get { return _DataType; }
            set { SetPropertyValue<TestDataType>(ref _DataType, value, GetPropertyName(() => DataType)); }
        }
        public CalibrationRecordTestItemStatus TestResult
        {
            get { return _TestResult; }
            set { SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestResult, value, GetPropertyName(() => TestResult)); }
        }

        /// <summary>
        /// Builds a new item on every read, with code "Conclusion" and the current TestResult, so
        /// changes to the returned object are not kept.
        /// </summary>
        public virtual TestResultItemWithBool TestResultWithCode
        {
            get
            {
                return new TestResultItemWithBool("Conclusion") { TestItemStatus = TestResult };
            }
        }

        public int ReferenceDecimalDigits
        {
            get { return _ReferenceDecimalDigits; }
            set { SetPropertyValue(ref _ReferenceDecimalDigits, value, GetPropertyName(() => ReferenceDecimalDigits)); }
        }

        public virtual int UUTDecimalDigits
        {
            get { return _UUTDecimalDigits; }
            set { SetPropertyValue(ref _UUTDecimalDigits, value, GetPropertyName(() => UUTDecimalDigits)); }
        }

        public virtual int UUTDecimalDigits2
        {
            get { return _UUTDecimalDigits2; }
            set { SetPropertyValue(ref _UUTDecimalDigits2, value, GetPropertyName(() => UUTDecimalDigits2)); }
        }

        public ErrorRoundingMethod ErrorRoundMethod
        {
            get { return _ErrorRoundMethod; }
            set { SetPropertyValue(ref _ErrorRoundMethod, value, GetPropertyName(() => ErrorRoundMethod)); }
        }

        /// <summary>
        /// For example, with FinalError rounding, reference digits 3 and UUT digits 2, this returns
        /// 3; with any other method it returns 2.
        /// </summary>
        public virtual int ErrorDecimalDigits
        {
            get
            {
                return (ErrorRoundMethod == ErrorRoundingMethod.FinalError) ? ReferenceDecimalDigits : UUTDecimalDigits;
            }
        }

        public ReferenceAccuracy ReferenceAccuracy
        {
            get { return _ReferenceAccuracy; }
            set { SetPropertyValue(ref _ReferenceAccuracy, value, GetPropertyName(() => ReferenceAccuracy)); }
        }

        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                // The elapsed time is recomputed only when SetPropertyValue reports that the value
                // was set.
                if (SetPropertyValue(ref _StartTestDate, value, GetPropertyName(() => StartTestDate)))
                {
                    // Both dates are needed, and finish must not be before start; otherwise the
                    // elapsed text is cleared. For example, a start of 10:00:00.000 and a finish
                    // of 10:00:12.3456 give 12.3456 s, which Round45 with 3 digits makes into
                    // "12.346s".
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue && ((_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0))
                    {
                        TestElapsedTime = DecimalDigitsRound.Round45((_FinishTestDate.Value - _StartTestDate.Value).TotalSeconds, 3) + "s";
                    }
                    else
                    {
                        TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                // The same rule as StartTestDate, so setting the two dates in either order gives
                // the same elapsed text.
                if (SetPropertyValue(ref _FinishTestDate, value, GetPropertyName(() => FinishTestDate)))
                {
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue && ((_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0))
                    {
                        TestElapsedTime = DecimalDigitsRound.Round45((_FinishTestDate.Value - _StartTestDate.Value).TotalSeconds, 3) + "s";
                    }
                    else
                    {
                        TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set { SetPropertyValue(ref _TestElapsedTime, value, GetPropertyName(() => TestElapsedTime)); }
        }

        public string NoPassContent
        {
            get
            {
                return _NoPassContent;
            }
            set { SetPropertyValue(ref _NoPassContent, value, GetPropertyName(() => NoPassContent)); }
        }

        /// <summary>
        /// The base returns an empty list on each read, which makes GetIsVisualTestItemPass return
        /// false unless a subclass supplies statuses.
        /// </summary>
        public virtual List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {

                return new List<CalibrationRecordTestItemStatus>();
            }
        }

        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue<BusinessType>(ref _BusinessType, value, GetPropertyName(() => BusinessType)); }
        }

        public virtual void Initialize()
        {
            // Gives the test a new identifier, replacing any earlier ID.
            ID = Cal2Guid.NewGuid();
        }

        public virtual void ClearSingleSetPoint(SetPointDataBase spData)
        {

        }

        /// <summary>
        /// The parameterless overload passes false, so the reference value is not initialized by
        /// default.
        /// </summary>
        public virtual void InitilizeProfile()
        {
            InitilizeProfile(false);
        }
        public virtual void InitilizeProfile(bool isInitilizeRefValue)
        {

        }

        public virtual bool GetIsDataCalcPass()
        {
            bool bl = new List<CalibrationRecordTestItemStatus>().All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return bl;
        }

        public virtual bool GetIsVisualTestItemPass()
        {
            // An empty or null list counts as not passed, not as vacuously passed.
            if(VisualTestItemStatusList==null || VisualTestItemStatusList.Count==0) return false;
            else{
                // Only NotCalibration and Pass are accepted here; InCalibration, for one, makes
                // the visual check fail.
                var unPassStatuss = VisualTestItemStatusList.Count(status => { return (status != CalibrationRecordTestItemStatus.NotCalibration && status != CalibrationRecordTestItemStatus.Pass); });
                if (unPassStatuss > 0)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Computes the test accuracy ratio (tolerance divided by reference accuracy) for one set
        /// point and writes it to the set point's TAR and TARString. For example, a tolerance of
        /// 0.5 and a reference accuracy of 0.1 in the same unit give TAR 5 and TARString "5:1".
        /// </summary>
        public virtual void CalcReferenceAccuracy(SetPointDataBase spData, Unit dutUnit, double refValue, double toleranceValue)
        {
            try
            {
                // TAR is reset first, so an early return, a missing reference accuracy or any
                // caught exception leaves the point at NaN and "N/A".
                spData.TAR = double.NaN;
                spData.TARString = "N/A";
                if (ReferenceAccuracy == null) return;
                double referenceAccuracyValue = double.NaN;
                // The DUT unit is resolved as a pressure unit; GetReferenceAccuracy converts the
                // set point and reference value from it into the reference accuracy's unit.
                Unit dutDefaultUnit = Cal2.MetrologyBase.PressureUnit.Parse(dutUnit.Name);
                Unit refAccuracyUnit = Unit.Empty;
                if (!ReferenceAccuracy.IsMultiRange)
                {
                    // A single-range reference is used only when its range is set and it has at
                    // least one accuracy segment.
                    if (!ReferenceAccuracy.InsRange.IsEmpty() && ReferenceAccuracy.AccuracyItems != null && ReferenceAccuracy.AccuracyItems.Count > 0)
                    {
                        refAccuracyUnit = Cal2.MetrologyBase.PressureUnit.Parse(ReferenceAccuracy.InsRange.Unit.Name);
                        referenceAccuracyValue = GetReferenceAccuracy(ReferenceAccuracy.InsRange, ReferenceAccuracy.AccuracyItems, spData.SetPoint, refValue, dutDefaultUnit, refAccuracyUnit);
                    }
                }
                else
                {
                    if (ReferenceAccuracy.RangeList != null && ReferenceAccuracy.RangeList.Count > 0)
                    {
                        // Ranges are tried in list order, and the first one whose segments cover
                        // the point wins. refAccuracyUnit follows the range last tried, which is
                        // the matching one whenever a value was found.
                        for (int i = 0; i < ReferenceAccuracy.RangeList.Count; i++)
                        {
                            if (!ReferenceAccuracy.RangeList[i].InsRange.IsEmpty() && ReferenceAccuracy.RangeList[i].AccuracyItems != null && ReferenceAccuracy.RangeList[i].AccuracyItems.Count > 0)
                            {
                                refAccuracyUnit = Cal2.MetrologyBase.PressureUnit.Parse(ReferenceAccuracy.RangeList[i].InsRange.Unit.Name);
                                referenceAccuracyValue = GetReferenceAccuracy(ReferenceAccuracy.RangeList[i].InsRange, ReferenceAccuracy.RangeList[i].AccuracyItems, spData.SetPoint, refValue, dutDefaultUnit, refAccuracyUnit);
                                if (!double.IsNaN(referenceAccuracyValue))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!double.IsNaN(referenceAccuracyValue))
                {
                    // The accuracy is computed in the reference unit and converted back to the DUT
                    // unit before dividing, so tolerance and accuracy share a unit.
                    referenceAccuracyValue = UnitConverter.TransferUnit(referenceAccuracyValue, refAccuracyUnit, dutDefaultUnit);
                    // A zero accuracy is skipped to avoid dividing by zero, and TAR then stays
                    // NaN.
                    if (!double.IsNaN(referenceAccuracyValue) && referenceAccuracyValue != 0)
                    {
                        spData.TAR = toleranceValue / referenceAccuracyValue;
                        spData.TARString = string.Format("{0}:1", DecimalDigitsRound.Round45(spData.TAR, 2));
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        public virtual string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the accuracy of the first segment that covers the point, in the reference
        /// range's unit, or NaN when no segment covers it.
        /// </summary>
        private double GetReferenceAccuracy(PressureRange insRange, ObservableCollection<SegmentAccuracyItem> accuracyItems, double setPoint, double refValue, Unit sourceUnit, Unit targetUnit)
        {
            var referenceAccuracyValue = double.NaN;
            var setPointInRefAccuracyUnit = UnitConverter.TransferUnit(setPoint, sourceUnit, targetUnit);
            // setPoint refValue两种情况都判断，因为客户所取指标值可能只是标出的分度值
            //所以按照reference取允差会更准
            var refValueOfRefAccuracyUnit = UnitConverter.TransferUnit(refValue, sourceUnit, targetUnit);
            for (int i = 0; i < accuracyItems.Count; i++)
            {
                var range = insRange;
                var accuracyItem = accuracyItems[i];
                // Each segment spans [RangeMin, RangeMax), and the last segment's RangeMax is also
                // accepted, so the top of the full range still matches.
                var maxItem = accuracyItems[accuracyItems.Count - 1]; // 获取最后一段的
                // Segments with no percent-of-reading term are matched by the set point; the
                // others are matched by the reference value, since their accuracy depends on the
                // reading.
                if (accuracyItem.PercentReading == 0)
                {
                    if (setPointInRefAccuracyUnit >= accuracyItem.RangeMin && (setPointInRefAccuracyUnit < accuracyItem.RangeMax || setPointInRefAccuracyUnit == maxItem.RangeMax))
                    {
                        // Percent of span plus a fixed value. For example, a range of 0 to 10 with
                        // PercentRange 0.05 and FixedValue 0 gives 10 × 0.05 × 0.01 = 0.005.
                        referenceAccuracyValue = Math.Abs(range.Up.P - range.Down.P) * accuracyItem.PercentRange * 0.01 + accuracyItem.FixedValue;
                        break;
                    }
                    
                }
                else
                {
                    if (refValueOfRefAccuracyUnit >= accuracyItem.RangeMin && (refValueOfRefAccuracyUnit < accuracyItem.RangeMax || refValueOfRefAccuracyUnit == maxItem.RangeMax))
                    {
                        // Adds a percent-of-reading term to the same span term. For example,
                        // reference 5 with PercentReading 0.1 on a 0 to 10 range with PercentRange
                        // 0.05 gives 0.005 + 0.005 = 0.01.
                        referenceAccuracyValue = refValueOfRefAccuracyUnit * accuracyItem.PercentReading * 0.01 + Math.Abs(range.Up.P - range.Down.P) * accuracyItem.PercentRange * 0.01 + accuracyItem.FixedValue;
                        break;
                    }
                    
                }
                
            }
            return referenceAccuracyValue;
        }

        public virtual void AssignmentData()
        {

        }

        public virtual void DataToBindingStrings()
        {

        }

        public virtual void AssignmentData(SetPointDataBase spData)
        {

        }

        public virtual void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {

        }

        public virtual void InitializeTestTimer()
        {

        }

        /// <summary>
        /// Returns null for NaN or a gauge without accuracy. Only a VerificationLevel accuracy
        /// above 0.4 percent of full scale gets one decimal; everything else gets two. For example,
        /// FSPercent 1.6 formats 3.456 as "3.5", and FSPercent 0.25 formats it as "3.46".
        /// </summary>
        public virtual string RoundDecimalByPressureAccuracy(double digitalValue, PressureGaugeInfo pInfo)
        {
            if (double.IsNaN(digitalValue) || pInfo == null || pInfo.Accuracy == null)
                return null;

            var accuracy = pInfo.Accuracy;
            if (accuracy.Type == AccuracyType.VerificationLevel)
            {
                if (0.4 < accuracy.FSPercent)
                {
                    return digitalValue.ToString("f1");
                }
                else
                {
                    return digitalValue.ToString("f2");
                }
            }
            
            return digitalValue.ToString("f2");

        }

        /// <summary>
        /// The same rule as the gauge overload, applied to an accuracy passed in directly.
        /// </summary>
        public virtual string RoundDecimalByPressureAccuracy(double digitalValue, PressureAccuracy accuracy)
        {
            if (double.IsNaN(digitalValue) || accuracy == null)
                return null;

            if (accuracy.Type == AccuracyType.VerificationLevel)
            {
                if (0.4 < accuracy.FSPercent)
                {
                    return digitalValue.ToString("f1");
                }
                else
                {
                    return digitalValue.ToString("f2");
                }
            }

            return digitalValue.ToString("f2");

        }
        /// <summary>
        /// double值转换string显示值
        /// </summary>
        public virtual string DoubleValueToStringValue(double doubleValue, double resolution)
        {
            // The number of digits comes from the resolution, so a value is shown to the precision
            // of its resolution step.
            var digits = DecimalDigitsRound.GetDataDigits(resolution);
            return DoubleValueToStringValue(doubleValue, digits);
        }

        /// <summary>
        /// double值转换string显示值
        /// </summary>
        public virtual string DoubleValueToStringValue(double doubleValue, int digits)
        {
            string ds = string.Empty;
            // NaN is shown as an empty string rather than as "NaN".
            if (double.IsNaN(doubleValue))
                ds = string.Empty;
            else
                ds = DecimalDigitsRound.Round(doubleValue, digits);
            return ds;
        }

        /// <summary>
        /// Converts with Convert.ChangeType under the current culture. Any failure, including
        /// unparsable text or null text for a value type, returns false with result left at
        /// default(T); for example, "abc" as double gives false and 0.
        /// </summary>
        public virtual bool TryParseFrom<T>(string s, out T result)
        {
            bool success = false;
            result = default(T);
            try
            {
                result = (T)Convert.ChangeType(s, typeof(T));
                success = true;
            }
            catch (Exception)
            {

            }
            return success;

        }

        public virtual void ImportOtherItemTestData(TestDataBase testdata)
        {

        }

        public static TestDataBase LoadData(byte[] data)
        {
            // Reverses BuildData, decompressing first and then deserializing, so it only accepts
            // bytes produced that way.
            return SerializerFactory.BinaryDeserialize(typeof(TestDataBase), ZipHelper.DecompressBytes(data)) as TestDataBase;
        }

        public virtual byte[] BuildData()
        {
            // Returns null when serialization yields no bytes; otherwise it returns the compressed
            // stream contents.
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms != null && ms.Length > 0)
                {
                    return ZipHelper.CompressBytes(ms.GetBuffer());
                }
                return null;
            }
        }

        public static ListCollectionView CreateGroupedTestDataList(System.Collections.IList setPointDataBaseList, string groupDescription)
        {
            ListCollectionView view = new ListCollectionView(setPointDataBaseList);
            // Position -1 starts the view with no current item, so nothing is selected until the
            // user picks a row.
            view.MoveCurrentToPosition(-1);
            // Items are grouped by the property whose name is passed in groupDescription.
            view.GroupDescriptions.Add(new PropertyGroupDescription(groupDescription));
            return view;
        }

        public static string GetBindingValueWithPlusSign(double value, int gDigits, string unit = "")
        {
            // A global setting decides whether positive values are shown with a leading plus sign.
            if(GlobalParam.Instance.EnablePositiveErrorWithPlusSign)
                return DecimalDigitsRound.GetBindingValue(value, gDigits, unit, true);
            return DecimalDigitsRound.GetBindingValue(value, gDigits, unit, false);
        }

        /// <summary>
        /// Removes every leading '+' or '-' and then applies the sign style chosen in the global
        /// settings. For example, "-0.12" becomes "±0.12" under "1", "+0.12" under "2", "-0.12"
        /// under "3" and "0.12" under "4". An empty string is returned unchanged.
        /// </summary>
        protected string ReplaceLeftSymbolWithPlusMinus(string inputString)
        {
            var str = inputString;
            if (inputString.Length > 0)
            {
                switch (GlobalParam.Instance.SetIndicationErrorNumericalSymbolType.ID)
                {
                    case "1": //±
                        // TrimStart removes runs of mixed signs, so "+-0.1" is reduced to "0.1"
                        // before the new prefix is added.
                        var str1 = inputString.TrimStart(SYMBOL_CHARS);
                        str = PLUS_MINUS_CHAR + str1;
                        break;
                    case "2":
                        var str2 = inputString.TrimStart(SYMBOL_CHARS);
                        str = PLUS_CHAR + str2;
                        break;
                    case "3":
                        var str3 = inputString.TrimStart(SYMBOL_CHARS);
                        str = MINUS_CHAR + str3;
                        break;
                    case "4": // 无符号
                        var str4 = inputString.TrimStart(SYMBOL_CHARS);
                        str = str4;
                        break;
                    default: //默认显示用±
                        var str5 = inputString.TrimStart(SYMBOL_CHARS);
                        str = PLUS_MINUS_CHAR + str5;
                        break;
                }
            }

            return str;
        }  

        /// <summary>
        /// Must run before GetCalItemSettingTxt, which matches on the profile's UUTConfiguration
        /// and on BusinessType.
        /// </summary>
        public virtual void InitGetItemSetting(UUTConfiguration configuration, BusinessType businessType)
        {
            if (Profile != null)
                Profile.UUTConfiguration = configuration;
            BusinessType = businessType;
        }

        /// <summary>
        /// Looks up the text or description to show for a calibration item's status. It finds the
        /// global certificate setting for this configuration and UUT type, parses its JSON, finds
        /// the item by code, and finds the entry for this business type and status; isGetTxt
        /// chooses Txt over Description.
        /// </summary>
        public string GetCalItemSettingTxt(CalibrationRecordTestItemStatus calItemStatus, string code,bool isGetTxt)
        {
            string result=string.Empty;
            if (GlobalParam.Instance.CertResultSettting != null && Profile != null && Profile.UUTConfiguration != null && UUTInfo != null)
            {
                // The UUT type ID is compared in string form, because the setting's Tag is text;
                // only the first match is used.
                var set = GlobalParam.Instance.CertResultSettting.Where(t => t.SubType == Profile.UUTConfiguration.ID && t.Tag == UUTInfo.UUTType.UUTTypeID.ToString()).FirstOrDefault();
                if (set != null)
                {
                    var config = JSONHelper.ParseFormByJson<ConfigurationTestResultSetting>(set.Value);
                    if (config != null && config.CalibrationItemSettings != null)
                    {
                        var calItemSetting=config.CalibrationItemSettings.Where(t => t.Code == code).FirstOrDefault();
                        if (calItemSetting != null && calItemSetting.ResultSettings != null)
                        {
                            var resultSetting=calItemSetting.ResultSettings.Where(t => t.BizID == BusinessType.TypeID && t.StatusID==calItemStatus.StatusID).FirstOrDefault();
                            if (resultSetting != null)
                            {
                                if (isGetTxt)
                                    result = resultSetting.Txt;
                                else
                                    result = resultSetting.Description;
                            }
                        } 
                    }
                }
            }
            // When no configured text is found, business types 100, 200 and 300 fall back to
            // default wording, and other business types fall back to the status text.
            if (string.IsNullOrEmpty(result))
            {
                switch (BusinessType.TypeID)
                {
                    case 100:
                    case 200:
                    case 300:

                        // Status 20 maps to PASS and 30 to UNPASS; any other status gets NOTCAL
                        // only when text is requested, and otherwise falls through to the status's
                        // ToString.
                        if (calItemStatus.StatusID == 20)
                            result = DefaultDescription.PASS;
                        else if (calItemStatus.StatusID == 30)
                            result = DefaultDescription.UNPASS;
                        else
                        {
                            if (isGetTxt)
                                result = DefaultDescription.NOTCAL;
                        }
                        break;
                }
            }
            return string.IsNullOrEmpty(result)?calItemStatus.ToString():result;
        }
        /// <summary>
        /// isCalItem is passed on as isGetTxt, so the default returns Txt rather than Description.
        /// </summary>
        public string GetCalItemSettingTxt(TestResultItemBase resultItem,bool isCalItem=true)
        {
            return GetCalItemSettingTxt(resultItem.TestItemStatus, resultItem.CalibrationItemCode, isCalItem);
        }

        /// <summary>
        /// Makes a deep copy by serializing and deserializing without compression; it returns null
        /// if serialization produces nothing.
        /// </summary>
        public object Clone()
        {
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms == null || ms.Length == 0) return null;
                return SerializerFactory.BinaryDeserialize(typeof(TestDataBase), ms.GetBuffer());
            }
        }

        #region 不确定度

        /// <summary>
        /// 指示重复性
        /// </summary>
        public virtual ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint,string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // The base has no repeatability data and returns an empty collection; subclasses that
            // support uncertainty evaluation override these.
            return new ObservableCollection<SingleGroupRepeatabiletyData>();
        }

        /// <summary>
        /// 设定点偏差重复性
        /// </summary>
        public virtual ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return new ObservableCollection<SingleGroupRepeatabiletyData>();
        }
        /// <summary>
        /// 差动死区重复性
        /// </summary>
        public virtual ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return new ObservableCollection<SingleGroupRepeatabiletyData>();
        }
        public virtual void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
        }

        /// <summary>
        /// The base reports no set points for uncertainty results.
        /// </summary>
        public virtual List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return new List<SetPointDataBase>();
        }

        public virtual void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
        }

        #endregion

        public virtual void UnBindingTestItemStatus()
        {
              
        }

        #region 历史误差

        /// <summary>
        /// 数据要点: Historical数据的Unit. 一些实验项目, 比如Linearity, Set Point Hysteresis, 这些数据的单位，不是SetPointDataBase(SingleSetpointData)
        /// 所表示的数据单位, 而应该是这个点的最大误差所在的位置的单位, 比如Linearity的最大误差通常在Mid Point, 而Mid Point的Unit就成了记录
        /// Error的Unit.
        /// </summary>
        public virtual Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            return new Dictionary<TestItemType, List<HistoricalData>>();
        }

        protected virtual Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorDataInternal(
            CalibrationRecord record, IEnumerable<SetPointDataBase> results)
        {
            // Each subclass chooses the error types it reports through GetTestItemType; the base
            // returns none, so this yields an empty dictionary.
            List<TestItemType> types = GetTestItemType();
            return GetHistoricalErrorDataInternal(record, results, types);
        }

        /// <summary>
        /// 每个Test需要自己给出所关心的误差类型.
        /// </summary>
        protected virtual List<TestItemType> GetTestItemType()
        {
            return new List<TestItemType>();
        }

        /// <summary>
        /// Anything other than NotCalibration or Unknown counts as calibrated, including
        /// InCalibration.
        /// </summary>
        protected virtual bool IsCalibration(CalibrationRecordTestItemStatus testItemError)
        {
            return !(testItemError == CalibrationRecordTestItemStatus.NotCalibration || testItemError == CalibrationRecordTestItemStatus.Unknown);
        }

        /// <summary>
        /// Builds one list of historical records per error type, with one record per set point
        /// whose error for that type is a number.
        /// </summary>
        protected virtual Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorDataInternal(
            CalibrationRecord record,
            IEnumerable<SetPointDataBase> results, IEnumerable<TestItemType> types)
        {
            var resultList = new Dictionary<TestItemType, List<HistoricalData>>();
            // Returns an empty dictionary when there are no types or no results, without creating
            // any keys.
            if (!((types != null && types.Any()) && results != null && results.Any()))
                return resultList;

            // Every type gets a key up front, so callers find an entry even when no point produced
            // data for it. Types must be distinct, because Dictionary.Add throws on a repeated
            // key.
            foreach (TestItemType type in types)
            {
                resultList.Add(type, new List<HistoricalData>());
            }

            foreach (var result in results)
            {
                // Links each set point back to this test data before its error and tolerance are
                // read; this changes the set point passed in.
                result.TestData = this;
                foreach (var type in types)
                {
                    var error = GetErrorValueByType(result, type);
                    if (double.IsNaN(error.Value))
                        continue;

                    var itemData = new HistoricalData(record.CalibrationInfo.RecordNo, record.RecordID, record.CalibrationInfo.CalibrationDate, type, result.CalibrationPoint.SetPoint, result.CalibrationPoint.Unit, record.CalibrationInfo.Verifier, record.UUTInfo.ConsignationNo, record.CalibrationInfo.CertificateNo, record.CreateDate, record.UpdateDate);
                    // When the error has no unit of its own, the calibration point's unit is used.
                    // A missing percentage is treated as NaN, so UpdateErrorPercentage can derive
                    // it from the gauge span.
                    itemData.Add(error.Value, string.IsNullOrWhiteSpace(error.Unit) ? result.CalibrationPoint.Unit : error.Unit, UpdateErrorPercentage(error.Value, error.Percentage ?? double.NaN), 0);

                    ToleranceValue tolerance = GetErrorToleranceByType(result, type);
                    itemData.Tolerance = tolerance;

                    itemData.TolerancePercentage = new ToleranceValue();
                    // Tolerance limits are turned into percentages of the gauge span in the same
                    // way as the error.
                    itemData.TolerancePercentage.SetSingleToleranceValue(UpdateErrorPercentage(tolerance.Lower, double.NaN), UpdateErrorPercentage(tolerance.Upper, double.NaN), 15);

                    resultList[type].Add(itemData);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Maps each error type to its getter; several switching and hysteresis types share one
        /// getter. An unlisted type returns NaN, through ErrorResult's implicit conversion, which
        /// the caller then skips.
        /// </summary>
        protected virtual ErrorResult GetErrorValueByType(SetPointDataBase dataBase, TestItemType type)
        {
            switch (type)
            {
                case TestItemType.SetPointIndication:
                case TestItemType.MinimumSetPointSwitching:
                case TestItemType.MaximumSetPointDropping:
                case TestItemType.BacklashError:
                    return GetSetPointIndicatorError(dataBase);

                case TestItemType.SetPointHysteresisError:
                case TestItemType.MinimumSetPointDropping:
                case TestItemType.MaximumSetPointSwitching:
                case TestItemType.DifferentialGapError:
                    return GetSetPointHysteresisError(dataBase);

                case TestItemType.SetPointSettingDeviation:
                    return GetSetPointDeviationError(dataBase);

                case TestItemType.SwitchDifference:
                    return GetSwitchingDifferenceError(dataBase);

                case TestItemType.Repeatability:
                    return GetRepeatabilityError(dataBase);

                case TestItemType.DeadBand:
                    return GetDeadBandError(dataBase);

                case TestItemType.LinearityError:
                    return GetLinearityError(dataBase);

                default:
                    return double.NaN;

            }
        }

        /// <summary>
        /// Indication and deviation types get a symmetric tolerance of ±maxError; hysteresis, gap,
        /// linearity, switching difference, repeatability and dead band get 0 to maxError. Unknown
        /// and unlisted types return an empty ToleranceValue.
        /// </summary>
        protected virtual ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            double maxError = dataBase.GetTolerance();
            ToleranceValue toleranceValue = new ToleranceValue();
            switch (type)
            {
                case TestItemType.SetPointIndication:
                case TestItemType.MinimumSetPointSwitching:
                case TestItemType.MaximumSetPointDropping:
                case TestItemType.BacklashError:
                    toleranceValue.SetSingleToleranceValue(-maxError, maxError, 15);
                    break;

                case TestItemType.SetPointHysteresisError:
                case TestItemType.MinimumSetPointDropping:
                case TestItemType.MaximumSetPointSwitching:
                case TestItemType.DifferentialGapError:
                case TestItemType.LinearityError:
                    toleranceValue.SetSingleToleranceValue(0, maxError, 15);
                    break;

                case TestItemType.SetPointSettingDeviation:
                    toleranceValue.SetSingleToleranceValue(-maxError, maxError, 15);
                    break;

                case TestItemType.SwitchDifference:
                case TestItemType.Repeatability:
                case TestItemType.DeadBand:
                    toleranceValue.SetSingleToleranceValue(0, maxError, 15);
                    break;

                case TestItemType.Unknown:
                    break;
            }
            return toleranceValue;
        }

        protected virtual ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // Reads the properties at runtime through dynamic binding, so the actual set point
            // type must have MaxReadingError and MaxReadingErrorPercent; otherwise a binder
            // exception is thrown to the caller.
            dynamic indicator = dataBase;
            return new ErrorResult(indicator.MaxReadingError, indicator.MaxReadingErrorPercent);
        }

        protected virtual ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            // Uses dynamic binding like the indicator getter, and needs MaxHysteresisError and
            // MaxHysteresisErrorPercent on the set point.
            dynamic hysteresis = dataBase;
            return new ErrorResult(hysteresis.MaxHysteresisError, hysteresis.MaxHysteresisErrorPercent);
        }

        protected virtual ErrorResult GetLinearityError(SetPointDataBase dataBase)
        {
            // Unlike the indicator and hysteresis getters, a set point without linearity
            // properties yields NaN here instead of throwing.
            try
            {
                dynamic linearity = dataBase;
                return new ErrorResult(linearity.LinearityError, linearity.LinearityErrorPercent);
            }
            catch
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// The base has no deviation, switching difference, repeatability or dead band error; these
        /// return NaN until overridden.
        /// </summary>
        protected virtual ErrorResult GetSetPointDeviationError(SetPointDataBase dataBase)
        {
            return double.NaN;
        }

        protected virtual ErrorResult GetSwitchingDifferenceError(SetPointDataBase dataBase)
        {
            return double.NaN;
        }

        protected virtual ErrorResult GetRepeatabilityError(SetPointDataBase dataBase)
        {
            return double.NaN;
        }

        protected virtual ErrorResult GetDeadBandError(SetPointDataBase dataBase)
        {
            return double.NaN;
        }

        /// <summary>
        /// Keeps a given nonzero percentage. Otherwise, for a pressure gauge, it computes the error
        /// as a percent of the range span; for example, an error of 0.02 on a 0 to 10 range gives
        /// 0.2. For other UUT types, or a NaN error, the percentage passes through unchanged.
        /// </summary>
        protected virtual double UpdateErrorPercentage(double error, double percent = double.NaN)
        {
            if ((!double.IsNaN(error) && (double.IsNaN(percent) || percent == 0) && UUTInfo is PressureGaugeInfo))
            {
                percent = error / Math.Abs((UUTInfo as PressureGaugeInfo).Range.Up.P - (UUTInfo as PressureGaugeInfo).Range.Down.P) * 100;
            }
            return percent;
        }

        /// <summary>
        /// Carries an error value with an optional percentage and unit; a null Percentage or Unit
        /// means the caller falls back to a derived percentage or the point's unit.
        /// </summary>
        public struct ErrorResult
        {
            public double Value;

            public double? Percentage;

            public string Unit;

            public ErrorResult(double value, double? percentage = null, string unit = null)
            {
                Value = value;
                Percentage = percentage;
                Unit = unit;
            }

            /// <summary>
            /// Lets error getters return a bare double such as double.NaN, which becomes a result
            /// with no percentage and no unit.
            /// </summary>
            public static implicit operator ErrorResult(double value)
            {
                return new ErrorResult(value);
            }
        }

        #endregion
    }
}
