/*
 * Holds the calibration test data of one aneroid barometer or barograph and judges it item by
 * item. Initialize clears earlier results and then, through InitilizeProfile, builds the set-point
 * structures the profile asks for: a high/low temperature pair, one entry per pressure point with
 * its round-trip cycles, and five supplementary-correction readings. Calculate picks the
 * requirement rules from the barometer type and runs the Do...Check methods in a fixed order. Each
 * check writes its item status and appends localized failure lines to one shared StringBuilder,
 * which ends up in NoPassContent; the overall result then comes from TestItemStatusList. The
 * remaining overrides relink child data to this instance, push edited values back, and feed
 * repeatability, uncertainty and historical-error data from the pressure set points.
 */
namespace Cal2.DomainModel.Calibration.TestData
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel.Composition;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Xml.Serialization;
	using Cal2.Core.Services;
	using Cal2.DomainModel.Calibration.CalibrationPoint;
	using Cal2.DomainModel.Calibration.Profiles;
	using Cal2.DomainModel.Calibration.SetPointData;
	using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
	using Cal2.DomainModel.Calibration.UUTInfo;
	using Cal2.DomainModel.HistoricalError;
	using Cal2.DomainModel.SubDUTType;
	using Cal2.DomainModel.TestConfiguration;
	using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
	using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
	using Cal2.DomainModel.Uncertainty.EvaluationDatas;
	using Cal2.DomainModel.Uncertainty.Models;
	using Cal2.MetrologyBase;
	using Cal2.Util;
	using Cal2.Wpf.Helpers;
	using Cal2.Wpf.ModuleBase.Localization;

	/// <summary>
	/// Derives from TestDataBase and fills in its calibration hooks for one barometer record. Each
	/// public state property notifies through SetPropertyValue, so bound views follow the statuses
	/// that the checks write.
	/// </summary>
	[Serializable]
    public class JJG272_2007_TestData : TestDataBase
    {
		/// <summary>
		/// Prefixed only to the allowed value in barometric-error failure lines; the other items
		/// print their tolerance without a sign.
		/// </summary>
		private const string PLUS_MINUS = "±";
		/// <summary>
		/// Joins the pressure unit of the range and the temperature unit string into the rate unit
		/// shown in temperature-coefficient failure lines.
		/// </summary>
		private const string BACK_SLASH = "/";

        /// <summary>
        /// Backing fields for the two checkbox-style items. The getters create and bind them on
        /// first read, and ImportOtherItemTestData may replace them with another record's items.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        private TestResultItemWithBool _TestItemOfOtherCheckWithCode;
 
		/// <summary>
		/// Calls Initialize. If UUTInfo is still null at this point, that call returns at once and
		/// no set-point structures are built.
		/// </summary>
		public JJG272_2007_TestData()
            : base()
		{
            this.Initialize();
		}

		/// <summary>
		/// Passes null as the third base argument. Initialize then works from whatever UUTInfo and
		/// Profile the base constructor stored.
		/// </summary>
		public JJG272_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile)
            : base(uutInfo, profile, null)
			{
                this.Initialize();
		}

		#region ===== Public Property =====

		private AneroidBarometerInfo _FullDUTInfo = null;
		/// <summary>
		/// 被检设备的完整信息
		/// </summary>
		public AneroidBarometerInfo FullDUTInfo
		{
			get
			{
				// The cast result is cached only once it is non-null. While UUTInfo is not an
				// AneroidBarometerInfo, the getter returns null and retries the cast on each read.
				// Once cached, the value is kept even if UUTInfo is replaced later.
				if (_FullDUTInfo == null)
					_FullDUTInfo = UUTInfo as AneroidBarometerInfo;
				return _FullDUTInfo;
			}
		}

		/// <summary>
		/// Assigned only in Calculate, from the barometer type. The check methods read their
		/// tolerance rules from it, so they rely on Calculate having chosen it first. If the type
		/// matches none of the branches, the previous value stays, which is null on a fresh
		/// instance.
		/// </summary>
		public JJG272_2007_TestDataRequirement Requirement { get; private set; }

		public List<CalibrationRecordTestItemStatus> TestItemStatusList
		{
			get
			{
				// Rebuilt on every read from the six current statuses. IsPass and IsValidData both
				// evaluate this list, so whatever is listed here decides the overall verdict.
				List<CalibrationRecordTestItemStatus> statusList = new List<CalibrationRecordTestItemStatus>
				{
					TestItemOfAppearanceCheck, 
                    TestItemOfOtherCheck, 
                    TestItemOfTemperatureCoefficient, 
                    TestItemOfTemperatureCoefficientValue, 
                    TestItemOfBarometricError, 
                    TestItemOfSupplementaryCorrectionValue
				};

				// For barographs the supplementary-correction status is dropped, so it can neither
				// fail IsPass nor count in the all-not-calibrated test. Calculate separately skips
				// that check when the barograph requirement is selected.
				if (FullDUTInfo.AneroidBarometerType.IsAneroidBarograph)
				{
					statusList.Remove(TestItemOfSupplementaryCorrectionValue);
				}

				return statusList;
			}
		}

        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
		{
			get
			{
                // Holds only the appearance and other-check statuses, the two items recorded as
                // pass/fail flags rather than as measured data.
                List<CalibrationRecordTestItemStatus> statusList = new List<CalibrationRecordTestItemStatus>
                {
                    TestItemOfAppearanceCheck, 
                    TestItemOfOtherCheck
                };

				return statusList;
			}
		}

        #region --- AppearanceCheck ---

        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
		/// 外观检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

		/// <summary>
		/// 外观数据内容
		/// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // On first read, creates an item coded "AppearanceCheck" with IsPass seeded from
                // the current status. TestItemStatusBinding ties it to TestItemOfAppearanceCheck,
                // and the bound item is cached.
                return this._TestItemOfAppearanceCheckWithCode
                    ?? (this._TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck) }.TestItemStatusBinding(() => this.TestItemOfAppearanceCheck) as TestResultItemWithBool);
               }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports an actual
                // change, so assigning the same instance again adds no second binding.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfAppearanceCheck);
                }
            }
        }

        private bool DoAppearanceCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // NotCalibration and Unknown statuses leave the item untouched and count as passed.
            bool bPass = true;

            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration
       || TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.Unknown)
                return bPass;

			// The checkbox item is treated as the source of truth at calculation time: its status
			// overwrites the status property before the verdict is taken.
			this.TestItemOfAppearanceCheck = this.TestItemOfAppearanceCheckWithCode.TestItemStatus;
			bPass = this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.Pass;

			// A null builder is accepted; in that case only the status is updated and no text is
			// produced.
			if (!bPass && noPassContentStringBuilder != null)
			{
				// The item's additional note is appended to the formatted text, so it is shown
				// as entered.
				string info = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE"),
                    this.GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + this.TestItemOfAppearanceCheckWithCode.AdditionalNote;

				// One line per failed item, so NoPassContent lists failures in the order Calculate
				// runs the checks.
				noPassContentStringBuilder.AppendLine(info);
			}

            return bPass;
        }

        #endregion

        #region --- OtherCheck ---

        private CalibrationRecordTestItemStatus _TestItemOfOtherCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
		/// 其它检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfOtherCheck
        {
            get { return _TestItemOfOtherCheck; }
            set { this.SetPropertyValue(ref _TestItemOfOtherCheck, value, () => TestItemOfOtherCheck); }
        }

		/// <summary>
		/// 其它数据内容
		/// </summary>
        public TestResultItemWithBool TestItemOfOtherCheckWithCode
        {
            get
            {
                // Same lazy create-and-bind as the appearance item, using the code "OtherCheck"
                // and TestItemOfOtherCheck.
                return this._TestItemOfOtherCheckWithCode
                    ?? (this._TestItemOfOtherCheckWithCode = new TestResultItemWithBool("OtherCheck") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfOtherCheck) }.TestItemStatusBinding(() => this.TestItemOfOtherCheck) as TestResultItemWithBool);
                }
            set
            {
                // As with the appearance item, the reverse binding is attached only when the
                // stored instance actually changes.
                if (SetPropertyValue(ref _TestItemOfOtherCheckWithCode, value, () => TestItemOfOtherCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfOtherCheck);
                }
            }
        }

        private bool DoOtherCheck(ref StringBuilder noPassContentStringBuilder)
        {
            // Same flow as DoAppearanceCheck. It reads the other-check item and uses its localized
            // name in the failure line.
            bool bPass = true;

            if (TestItemOfOtherCheck == CalibrationRecordTestItemStatus.NotCalibration
       || TestItemOfOtherCheck == CalibrationRecordTestItemStatus.Unknown)
                return bPass;

			this.TestItemOfOtherCheck = this.TestItemOfOtherCheckWithCode.TestItemStatus;
			bPass = this.TestItemOfOtherCheck == CalibrationRecordTestItemStatus.Pass;

			if (!bPass && noPassContentStringBuilder != null)
			{
				string info = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OTHERS"),
                    this.GetCalItemSettingTxt(TestItemOfOtherCheckWithCode, true)) + this.TestItemOfOtherCheckWithCode.AdditionalNote;

				noPassContentStringBuilder.AppendLine(info);
			}

            return bPass;
        }

        #endregion

        #region --- TemperatureCoefficient ---

        /// <summary>
        /// Covers the whole temperature-coefficient item. The separate ...Value status below
        /// records only the coefficient-limit test.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
		/// 温度系数检查结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTemperatureCoefficient
        {
            get { return _TestItemOfTemperatureCoefficient; }
            set { this.SetPropertyValue(ref _TestItemOfTemperatureCoefficient, value, () => TestItemOfTemperatureCoefficient); }
        }

		/// <summary>
		/// 温度系数数据内容
		/// </summary>
        public TestResultItemWithBool TestItemOfTemperatureCoefficientWithCode
        {
            get
            {
                // A new, unbound object is built on each read. It only carries the code and the
                // current status into GetCalItemSettingTxt for failure text, so changes made to it
                // do not flow back.
                return new TestResultItemWithBool("TemperatureCoefficient") { TestItemStatus = this.TestItemOfTemperatureCoefficient };
            }
        }

        #endregion

		#region --- TemperatureCoefficientValue ---

		/// <summary>
		/// Written only by DoTemperatureCoefficientValueCheck. Because it is in TestItemStatusList,
		/// a failed coefficient limit fails IsPass on its own.
		/// </summary>
		private CalibrationRecordTestItemStatus _TestItemOfTemperatureCoefficientValue = CalibrationRecordTestItemStatus.Pass;
		/// <summary>
		/// 温度系数检查结果
		/// </summary>
		public CalibrationRecordTestItemStatus TestItemOfTemperatureCoefficientValue
		{
			get { return _TestItemOfTemperatureCoefficientValue; }
			set { this.SetPropertyValue(ref _TestItemOfTemperatureCoefficientValue, value, () => TestItemOfTemperatureCoefficientValue); }
		}

		#endregion

		/// <summary>
		/// Set by InitialCalibrationItems from the selected calibration-item setting; none of the
		/// checks in this class read it.
		/// </summary>
		private bool _IsCheckTemperatureCoefficient = false;
		/// <summary>
		/// 是否检查温度系数
		/// </summary>
		public bool IsCheckTemperatureCoefficient
		{
			get
			{
				return _IsCheckTemperatureCoefficient;
			}

			set
			{
				this.SetPropertyValue(ref _IsCheckTemperatureCoefficient, value, () => IsCheckTemperatureCoefficient);
			}
		}

        /// <summary>
        /// Created by InitilizeProfile only when the profile's temperature-coefficient item is
        /// checked. Otherwise it stays null, and Clear, IsValidData, DataMapping and AssignmentData
        /// skip it in that case.
        /// </summary>
        private AneroidBarometerTemperatureCoefficientSetPointFinalResult _TemperatureCoefficientResult = null;
		/// <summary>
		/// 温度系数测试结果
		/// </summary>
		public AneroidBarometerTemperatureCoefficientSetPointFinalResult TemperatureCoefficientResult
        {
            get
            {
				return _TemperatureCoefficientResult;
            }

            set
            {
				this.SetPropertyValue(ref _TemperatureCoefficientResult, value, () => TemperatureCoefficientResult);
			}

        }

		private double _TemperatureCoefficient = Double.NaN;
		/// <summary>
		/// 温度系数
		/// </summary>
		public double TemperatureCoefficient
		{
			get
			{
				return _TemperatureCoefficient;
			}

			set
			{
                // The display string is set before the number, so listeners of the number already
                // see matching text.
                this.TemperatureCoefficientString = this.DoubleValueToStringValue(value, 2);

                // NaN skips the re-parse and is stored as it is. Otherwise, when the string
                // formatted with a digit count of 2 parses back, the parsed value replaces the
                // input. For example, if the formatter yields "0.12" for 0.1234, then 0.12 is
                // stored and the number matches the text. If the parse fails, the raw value is
                // kept.
                if (!double.IsNaN(value))
                {
                    double dValue;
                    value = this.TryParseFrom(TemperatureCoefficientString, out dValue) ? dValue : value;
                }

                this.SetPropertyValue(ref _TemperatureCoefficient, value, () => TemperatureCoefficient);
			}
		}

		private string _TemperatureCoefficientString = string.Empty;
		/// <summary>
		/// 温度系数显示值
		/// </summary>
		public string TemperatureCoefficientString
		{
			get
			{
				return _TemperatureCoefficientString;
			}

			set
			{
				this.SetPropertyValue(ref _TemperatureCoefficientString, value, () => TemperatureCoefficientString);
			}
		}

		public bool DoTemperatureCoefficientCheck(ref StringBuilder noPassContentStringBuilder)
		{
			// NotCalibration and Unknown statuses, or a profile that hides the item, return passed
			// without changing any status.
			bool bPass = true;

			if (this.TestItemOfTemperatureCoefficient == CalibrationRecordTestItemStatus.NotCalibration
				|| this.TestItemOfTemperatureCoefficient == CalibrationRecordTestItemStatus.Unknown)
			{
				return bPass;
			}

			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			if (!profile.TestItemOfTemperatureCoefficient.IsShowTestItem)
			{
				return bPass;
			}
			else
			{
				// Starts from failed and upgrades to Pass only when both parts pass.
				bPass = false;
				this.TemperatureCoefficientResult.Passed = false;
				this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.UnPass;
				var dutInfo = this.UUTInfo as AneroidBarometerInfo;
				// Failure text uses one more decimal than the UUT; for example, a UUT digit count
				// of 1 prints the tolerance and error with 2 decimals.
				int degits = this.UUTDecimalDigits + 1;
				string unit = dutInfo.Range.Down.SUnit;
				string temperatureUnit = AneroidBarometerInfo.DefaultTemperatureUnitString;

                bool isPass1 = false;
                bool isPass2 = false;

                // With a manual coefficient, the profile value is copied into
                // TemperatureCoefficient and the measurement part counts as passed without
                // calculating the result. The coefficient-limit check below still runs.
                if (profile.IsManualInputTemperatureCoefficient)
                {
                    TemperatureCoefficient = profile.TemperatureCoefficient;
                    isPass1 = true;
                }
                else
                {
                    // Calculate must run before Check so that Check sees freshly derived values
                    // from the high and low temperature readings.
                    this.TemperatureCoefficientResult.Calculate();

                    double toleranceError;
                    // Check returns the verdict and also outputs the error that the failure text
                    // reports as the actual value.
                    isPass1 = this.Requirement.HighLowTemperatureAtmosphereChange.Check(this.TemperatureCoefficientResult, this, out toleranceError);

                    if (!isPass1 && noPassContentStringBuilder != null)
                    {
                        double tolerance = this.Requirement.HighLowTemperatureAtmosphereChange.GetSetPointTolerance(this.TemperatureCoefficientResult, this);
                        string fToleranceValue = DecimalDigitsRound.GetBindingValue(tolerance, degits, unit, false);
                        string sError = DecimalDigitsRound.GetBindingValue(toleranceError, degits, unit, false);
                        string errorStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_TOLERANCE_MAXERROR"),
                             LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_HIGHLOWTEMPERATUREATMOSPHERECHANGE"),
                            this.GetCalItemSettingTxt(this.TestItemOfTemperatureCoefficientWithCode, true),
                            LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), fToleranceValue,
                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), sError);

                        noPassContentStringBuilder.AppendLine(errorStr);
                    }
                }

                // Always runs, even when the first part failed, so both failures can appear in
                // NoPassContent.
                isPass2 = this.DoTemperatureCoefficientValueCheck(ref noPassContentStringBuilder);

                if (isPass1 & isPass2)
                {
                    bPass = true;
                    this.TemperatureCoefficientResult.Passed = true;
                    this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.Pass;
                }

				return bPass;
			}

		}

		public bool DoTemperatureCoefficientValueCheck(ref StringBuilder noPassContentStringBuilder)
		{
			// Not gated by the item status or by the profile. Calculate calls it directly when the
			// temperature-coefficient item is NotCalibration, so the value status is still judged
			// in that case.
			bool isPass = true;
			isPass = false;
			// Marked failed first and set to Pass only when Check succeeds.
			TestItemOfTemperatureCoefficientValue = CalibrationRecordTestItemStatus.UnPass;
			double toleranceError;
			var dutInfo = this.UUTInfo as AneroidBarometerInfo;
			int degits = this.UUTDecimalDigits + 1;
			string unit = dutInfo.Range.Down.SUnit;
			string temperatureUnit = AneroidBarometerInfo.DefaultTemperatureUnitString;
			bool isPass1 = false;
			isPass1 = Requirement.TemperatureCoefficient.Check(TemperatureCoefficientResult, this, out toleranceError);

			if (!isPass1 && noPassContentStringBuilder != null)
			{
				double tolerance = Requirement.TemperatureCoefficient.GetSetPointTolerance(TemperatureCoefficientResult, this);
				// The tolerance and the error are per temperature unit, so both are formatted with
				// the combined pressure/temperature unit.
				string un = unit + BACK_SLASH + temperatureUnit;
				string fToleranceValue = DecimalDigitsRound.GetBindingValue(tolerance, degits, un, false);
				string sError = DecimalDigitsRound.GetBindingValue(toleranceError, degits, un, false);
				string errorStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_TOLERANCE_MAXERROR"),
					LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT"),
					GetCalItemSettingTxt(TestItemOfTemperatureCoefficientWithCode, true),
					LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), fToleranceValue,
					LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), sError);
				noPassContentStringBuilder.AppendLine(errorStr);
			}

			if (isPass1)
			{
				isPass = true;
				TestItemOfTemperatureCoefficientValue = CalibrationRecordTestItemStatus.Pass;
			}

			return isPass;
		}

		#endregion

		#region --- BarometricError ---

		/// <summary>
		/// Status of the pressure-point item that DoBarometricErrorCheck fills from all set points.
		/// </summary>
		private CalibrationRecordTestItemStatus _TestItemOfBarometricError = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
		/// 气压检测结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBarometricError
        {
            get { return _TestItemOfBarometricError; }
            set { this.SetPropertyValue(ref _TestItemOfBarometricError, value, () => TestItemOfBarometricError); }
        }

		/// <summary>
		/// 气压检测数据内容
		/// </summary>
        public TestResultItemWithBool TestItemOfBarometricErrorWithCode
        {
            get
            {
                // The code "ReadingError" is also the key that InitialCalibrationItems uses to
                // find this item's setting.
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = this.TestItemOfBarometricError };
            }
        }

		/// <summary>
		/// Set by InitialCalibrationItems; the check itself is gated by the status and the profile,
		/// not by this flag.
		/// </summary>
		private bool _IsCheckBarometricError = false;
		/// <summary>
		/// 是否检查气压
		/// </summary>
		public bool IsCheckBarometricError
		{
			get
			{
				return _IsCheckBarometricError;
			}

			set
			{
				this.SetPropertyValue(ref _IsCheckBarometricError, value, () => IsCheckBarometricError);
			}
		}

		/// <summary>
		/// One entry per profile point, each holding Cycles round-trip data. Built by
		/// InitilizeProfile only when the profile's barometric item is checked, otherwise null.
		/// </summary>
		private ObservableCollection<AneroidBarometerSetPointFinalResult> _SetPointResult = null;
		/// <summary>
		/// 测试点检测数据
		/// </summary>
		public ObservableCollection<AneroidBarometerSetPointFinalResult> SetPointResult
		{
			get
			{
				return _SetPointResult;
			}

			set
			{
				this.SetPropertyValue(ref _SetPointResult, value, () => SetPointResult);
			}
		}


		/// <summary>
		/// Overwritten on each Calculate from the global parameters.
		/// </summary>
		private CalculationMethod _CalculationMethod = CalculationMethod.NonIEEE1451_4;
		/// <summary>
		///  重复性计算方式
		/// </summary>
		public CalculationMethod CalculationMethod
		{
			get { return _CalculationMethod; }
			set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
		}


		/// <summary>
		/// 做气压误差检查
		/// </summary>
		public bool DoBarometricErrorCheck(ref StringBuilder noPassContentStringBuilder)
		{
			// NotCalibration and Unknown statuses, or a hidden item, return passed without
			// touching the set points. Otherwise the item starts as failed and becomes Pass only
			// when every set point passes.
			bool isPass = true;

			if (this.TestItemOfBarometricError == CalibrationRecordTestItemStatus.NotCalibration
				|| this.TestItemOfBarometricError == CalibrationRecordTestItemStatus.Unknown)
			{
				return isPass;
			}

			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			if (!profile.TestItemOfBarometricError.IsShowTestItem)
			{
				return isPass;
			}
			else
			{
				isPass = false;
				this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.UnPass;

				// Every set point is calculated before any is judged, because the barograph branch
				// reads the middle point's averaged error, and that value must already be current
				// when earlier points compare against it.
				foreach (var p in this.SetPointResult)
				{
					p.Calculate();
				}

				var dutInfo = this.UUTInfo as AneroidBarometerInfo;
				int idx = this.UUTDecimalDigits;
				string unit = dutInfo.Range.Down.SUnit;
				// Barographs are judged relative to the middle point; other types use their own
				// averaged error directly.
				bool isBarograph = this.FullDUTInfo.AneroidBarometerType.IsAneroidBarograph;

				foreach (var setPointResult in this.SetPointResult)
				{
					setPointResult.Passed = false;
					// Only the first cycle is reset and judged here. The All test below also reads
					// the Passed flags of any further cycles as they currently stand.
					var roundTripData = setPointResult.CycleData1;
					roundTripData.Passed = false;
					bool isPass1 = false;

					if (isBarograph)
					{
						// Integer division picks the middle entry. Five points give index 2 (the
						// third point), and four points also give index 2 (the upper of the two
						// middle ones). The middle point itself gets a shifted error of 0.
						int index = this.SetPointResult.Count / 2;
						var tmp = this.SetPointResult[index].CycleData1;
						// The error shifted to the middle point is written onto the cycle data
						// just before Check receives that data.
						roundTripData.MiddleZeroBasedError = roundTripData.AverageBarometricError - tmp.AverageBarometricError;

						double toleranceError; bool isPass2 = Requirement.AverageBarometricError10hPa.Check(roundTripData, this, out toleranceError);
						isPass1 = isPass2;

						if (!isPass2 && noPassContentStringBuilder != null)
						{
							// The set point is printed with ToString and the unit, without the UUT
							// rounding applied to the tolerance and error.
							var point = roundTripData.SetPoint.ToString() + unit;
							var tolerance = Requirement.AverageBarometricError10hPa.GetSetPointTolerance(roundTripData, this);
							// Tolerance and error here use the UUT digit count, not the digit
							// count plus one used by the other measured items.
							var fToleranceValue = PLUS_MINUS + DecimalDigitsRound.GetBindingValue(tolerance, idx, unit, false);
							var sError = DecimalDigitsRound.GetBindingValue(toleranceError, idx, unit, true);
							var errorStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_POINT_TOLERANCE_MAXERROR"),
								LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_AVERAGEBAROMETRICERROR10HPA"),
								this.GetCalItemSettingTxt(TestItemOfBarometricErrorWithCode, true),
								LanguageHelper.Instance.GetString("LANG_UUT_POINT"), point,
								LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), fToleranceValue,
								LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), sError);

							noPassContentStringBuilder.AppendLine(errorStr);
						}

						if (isPass2)
						{
							setPointResult.Passed = setPointResult.Passed;
						}
					}
					else
					{
						double toleranceError;
						bool isPass2 = Requirement.AverageBarometricError10hPa.Check(roundTripData, this, out toleranceError);
						isPass1 = isPass2;

						if (!isPass2 && noPassContentStringBuilder != null)
						{
							var point = roundTripData.SetPoint.ToString() + unit;
							var tolerance = Requirement.AverageBarometricError10hPa.GetSetPointTolerance(roundTripData, this);
							var fToleranceValue = PLUS_MINUS + DecimalDigitsRound.GetBindingValue(tolerance, idx, unit, false);
							var sError = DecimalDigitsRound.GetBindingValue(toleranceError, idx, unit, true);
							var errorStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_POINT_TOLERANCE_MAXERROR"),
								LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_AVERAGEBAROMETRICERROR10HPA"),
								this.GetCalItemSettingTxt(this.TestItemOfBarometricErrorWithCode, true),
								LanguageHelper.Instance.GetString("LANG_UUT_POINT"), point,
								LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), fToleranceValue,
								LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), sError);

							noPassContentStringBuilder.AppendLine(errorStr);
						}
					}

					bool isPass3 = true;

					if (isPass1 & isPass3)
					{
						roundTripData.Passed = true;
					}

					// GetValueOrDefault makes a cycle whose Passed is null count as failed.
					if (setPointResult.SetPointDataList.All(r => r.Passed.GetValueOrDefault()))
					{
						setPointResult.Passed = true;
					}
				}

				// With an empty SetPointResult, All returns true and the item passes.
				if (this.SetPointResult.All(r => r.Passed.GetValueOrDefault()))
				{
					isPass = true;
					this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.Pass;
				}

				return isPass;
			}
		}

		#endregion

		#region --- SupplementaryCorrectionValue ---
		/// <summary>
		/// Status of the supplementary-correction item. TestItemStatusList leaves it out for
		/// barographs.
		/// </summary>
		private CalibrationRecordTestItemStatus _TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.Pass;
		/// <summary>
		/// 误差补正检查结果
		/// </summary>
		public CalibrationRecordTestItemStatus TestItemOfSupplementaryCorrectionValue
		{
			get { return _TestItemOfSupplementaryCorrectionValue; }
			set { this.SetPropertyValue(ref _TestItemOfSupplementaryCorrectionValue, value, () => TestItemOfSupplementaryCorrectionValue); }
		}

		/// <summary>
		/// 误差补正数据内容
		/// </summary>
		public TestResultItemWithBool TestItemOfSupplementaryCorrectionValueWithCode
		{
			get
			{
				// The code "BarometerSupplementaryCorrectedValue" is also the lookup key in
				// InitialCalibrationItems.
				return new TestResultItemWithBool("BarometerSupplementaryCorrectedValue") { TestItemStatus = this.TestItemOfSupplementaryCorrectionValue };
			}
		}

		/// <summary>
		/// Set by InitialCalibrationItems; the check does not read it.
		/// </summary>
		private bool _IsCheckSupplementaryCorrectionValue = false;
		/// <summary>
		/// 是否检查误差补正
		/// </summary>
		public bool IsCheckSupplementaryCorrectionValue
		{
			get
			{
				return _IsCheckSupplementaryCorrectionValue;
			}

			set
			{
				this.SetPropertyValue(ref _IsCheckSupplementaryCorrectionValue, value, () => IsCheckSupplementaryCorrectionValue);
			}
		}

		/// <summary>
		/// Holds the five readings built by InitilizeProfile when the profile's supplementary item
		/// is checked, otherwise null.
		/// </summary>
		private AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult _SupplementaryCorrectionValueResult = null;
		/// <summary>
		/// 误差补正测试结果
		/// </summary>
		public AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult SupplementaryCorrectionValueResult
		{
			get
			{
				return _SupplementaryCorrectionValueResult;
			}

			set
			{
				this.SetPropertyValue(ref _SupplementaryCorrectionValueResult, value, () => SupplementaryCorrectionValueResult);
			}

		}

		private double _SupplementaryCorrectionValue = Double.NaN;
		/// <summary>
		/// 误差补正值
		/// </summary>
		public double SupplementaryCorrectionValue
		{
			get
			{
				return _SupplementaryCorrectionValue;
			}

			set
			{
				// Formatted with the UUT digit count. Unlike TemperatureCoefficient, the stored
				// number is not re-parsed from the text, so it can carry more digits than are
				// shown.
				this.SupplementaryCorrectionValueString = this.DoubleValueToStringValue(value, this.UUTDecimalDigits);
				this.SetPropertyValue(ref _SupplementaryCorrectionValue, value, () => SupplementaryCorrectionValue);
			}
		}

		private string _SupplementaryCorrectionValueString = string.Empty;
		/// <summary>
		/// 修正值
		/// </summary>
		public string SupplementaryCorrectionValueString
		{
			get
			{
				return _SupplementaryCorrectionValueString;
			}

			set
			{
				this.SetPropertyValue(ref _SupplementaryCorrectionValueString, value, () => SupplementaryCorrectionValueString);
			}
		}

		public bool DoSupplementaryCorrectionValueCheck(ref StringBuilder noPassContentStringBuilder)
		{
			// Same gating as the other measured items. After that, the result is marked failed,
			// calculated and checked, and upgraded to Pass only if Check succeeds.
			bool bPass = true;

			if (this.TestItemOfSupplementaryCorrectionValue == CalibrationRecordTestItemStatus.NotCalibration
				|| this.TestItemOfSupplementaryCorrectionValue == CalibrationRecordTestItemStatus.Unknown)
			{
				return bPass;
			}

			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			if (!profile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem)
			{
				return bPass;
			}
			else
			{
				bPass = false;

				this.SupplementaryCorrectionValueResult.Passed = false;
				this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.UnPass;
				this.SupplementaryCorrectionValueResult.Calculate();

				var dutInfo = this.UUTInfo as AneroidBarometerInfo;
				// Uses the UUT digit count itself, without the extra decimal used for the
				// temperature coefficient.
				int degits = this.UUTDecimalDigits;
				string unit = dutInfo.Range.Down.SUnit;

				double toleranceError;
				bool isPass = Requirement.SupplementaryCorrectionValue.Check(this.SupplementaryCorrectionValueResult, this, out toleranceError);

				if (!isPass && noPassContentStringBuilder != null)
				{
					double tolerance = Requirement.SupplementaryCorrectionValue.GetSetPointTolerance(this.SupplementaryCorrectionValueResult, this);
					string fToleranceValue = DecimalDigitsRound.GetBindingValue(tolerance, degits, unit, false);
					string sError = DecimalDigitsRound.GetBindingValue(toleranceError, degits, unit, false);
					string errorStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANEROIDBAROMETER_FORMAT_UNQUALIFIED_TOLERANCE_MAXERROR"),
						LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SUPPLEMENTARY_CORRECTEDVALUE"),
						GetCalItemSettingTxt(this.TestItemOfSupplementaryCorrectionValueWithCode, true),
						LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), fToleranceValue,
						LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALMAXVALUE"), sError);

					noPassContentStringBuilder.AppendLine(errorStr);
				}

				if (isPass)
				{
					bPass = true;

					SupplementaryCorrectionValueResult.Passed = true;
					this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.Pass;
				}

				return bPass;
			}

		}
		#endregion

        public override void Initialize()
        {
			// Without UUT info there is nothing to size digits from, so nothing is reset or built.
			if (this.UUTInfo == null)
				return;

			// Clear runs on the old structures before InitilizeProfile replaces those of checked
			// items with fresh ones.
			this.Clear();

            // This digit count is recomputed in InitilizeProfile from resolution times estimated
            // accuracy when the barometric item is checked, and that later value replaces the one
            // set here.
            UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(this.FullDUTInfo.Resolution);
            // Reference readings always carry one decimal more than the UUT.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            this.InitilizeProfile();
        }

        public override void Clear()
        {
            // Puts the record back into the in-calibration state with no failure text.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

			var profile = this.Profile as AneroidBarometerCalibrationProfile;
			// Without a barometer profile every result present is cleared; with one, only the
			// items checked in the profile are cleared.
			var isSetByProfile = profile != null;

			if (this.TemperatureCoefficientResult != null)
			{
				if (!isSetByProfile || profile.TestItemOfTemperatureCoefficient.IsChecked)
				{
					this.TemperatureCoefficientResult.ClearTestData();
					// NaN goes through the setter, which also rewrites the display string. The
					// string is emptied afterwards, so this order must stay.
					this.TemperatureCoefficient = Double.NaN;
					this.TemperatureCoefficientString = string.Empty;
				}
			}

            if (this.SetPointResult != null)
            {
				if (!isSetByProfile || profile.TestItemOfBarometricError.IsChecked)
				{
					foreach (var item in this.SetPointResult)
						item.ClearTestData();
				}
            }

            if (this.SupplementaryCorrectionValueResult != null)
            {
				if (!isSetByProfile || profile.TestItemOfSupplementaryCorrectionValue.IsChecked)
				{
					this.SupplementaryCorrectionValueResult.ClearTestData();
					// Same order as for the temperature coefficient: the number is reset first,
					// then the string set by the setter is overwritten with empty text.
					this.SupplementaryCorrectionValue = Double.NaN;
					this.SupplementaryCorrectionValueString = string.Empty;
				}
			}
        }

        public override bool IsValidData()
        {
            // If every listed status is NotCalibration, there is nothing to calibrate and the data
            // counts as invalid.
            var count = TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);

            if (TestItemStatusList.Count == count)
                return false;

            // A failed visual item makes the record valid without checking measured data, since
            // the record already fails on that item.
            if (!this.GetIsVisualTestItemPass())
                return true;

			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			// Measured data is validated only for items that the profile shows, that are not
			// NotCalibration and whose result exists; any invalid result makes the whole record
			// invalid.
			if (profile.TestItemOfTemperatureCoefficient.IsShowTestItem
				&& this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.NotCalibration
				&& this.TemperatureCoefficientResult != null)
			{
				if (!this.TemperatureCoefficientResult.ValidData())
				{
					return false;
				}
			}

			if (profile.TestItemOfBarometricError.IsShowTestItem
				&& this.TestItemOfBarometricError != CalibrationRecordTestItemStatus.NotCalibration
				&& this.SetPointResult != null)
			{
				foreach (var setPoint in this.SetPointResult)
				{
					if (!setPoint.ValidData())
					{
						return false;
					}
				}
			}

			if (profile.TestItemOfSupplementaryCorrectionValue.IsShowTestItem
				&& this.TestItemOfSupplementaryCorrectionValue != CalibrationRecordTestItemStatus.NotCalibration
				&& this.SupplementaryCorrectionValueResult != null)
			{
				if (!this.SupplementaryCorrectionValueResult.ValidData())
				{
					return false;
				}
			}

            return true;
        }

        public override bool Calculate()
        {
			AneroidBarometerType anemometerType = this.FullDUTInfo.AneroidBarometerType;

			// Diary and weekly barograph types share one requirement set. Only that set makes
			// Calculate skip the supplementary check.
			if (AneroidBarometerType.GeneralAneroidBarometer == anemometerType)
				this.Requirement = JJG272_2007_TestDataRequirement.GeneralAneroidBarometer;
			else if (AneroidBarometerType.PreciseAneroidBarometer == anemometerType)
				this.Requirement = JJG272_2007_TestDataRequirement.PreciseAneroidBarometer;
			else if (AneroidBarometerType.HighlandAneroidBarometer == anemometerType)
				this.Requirement = JJG272_2007_TestDataRequirement.HighlandAneroidBarometer;
			else if (AneroidBarometerType.DiaryAneroidBarograph == anemometerType
				|| AneroidBarometerType.WeeklyAneroidBarograph == anemometerType)
				this.Requirement = JJG272_2007_TestDataRequirement.AneroidBarograph;

			// A global NonIEEE1451_4 setting defers to the barometer-specific method; any other
			// global setting is used directly.
			this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.NonIEEE1451_4
								? GlobalParam.Instance.AneroidBarometer.CalculationMethod
								: GlobalParam.Instance.CalculationMethod;
		
            // One builder is shared by all checks, so failure lines accumulate in check order.
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            this.DoAppearanceCheck(ref noPassContentStringBuilder);
            this.DoOtherCheck(ref noPassContentStringBuilder);

			// With the temperature-coefficient item NotCalibration, only the coefficient-limit
			// check runs and its status is still set.
			if (TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.NotCalibration)
			{
				this.DoTemperatureCoefficientCheck(ref noPassContentStringBuilder);
			}
			else
			{
				DoTemperatureCoefficientValueCheck(ref noPassContentStringBuilder);
			}

			this.DoBarometricErrorCheck(ref noPassContentStringBuilder);

			// Under the barograph requirement the supplementary status keeps whatever value it
			// had, and TestItemStatusList drops it for barographs.
			if (this.Requirement != JJG272_2007_TestDataRequirement.AneroidBarograph)
			{
				this.DoSupplementaryCorrectionValueCheck(ref noPassContentStringBuilder);
			}

            // The return values of the checks are not used; the verdict comes from the statuses
            // they wrote.
            this.NoPassContent = noPassContentStringBuilder.ToString();
            this.TestResult = this.IsPass();
            
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // NotCalibration counts as passing, while InCalibration, Unknown and UnPass all fail.
            // For example, the statuses Pass, Pass, NotCalibration, Pass, Pass, UnPass give
            // UnPass.
            return this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass ||
                b == CalibrationRecordTestItemStatus.NotCalibration)
                ? CalibrationRecordTestItemStatus.Pass
                : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            // Returns the text of the last Calculate, which is empty after Clear.
            return NoPassContent;
        }

        public override void DataMapping()
        {
			// Points every result and every child set-point object back to this instance, so that
			// objects created without it, or carried over from elsewhere, compute against this
			// record.
			if (TemperatureCoefficientResult != null)
			{
				TemperatureCoefficientResult.TestData = this;

				if (TemperatureCoefficientResult.SetPointDataList != null)
				{
					foreach (var setpoint in TemperatureCoefficientResult.SetPointDataList)
					{
						setpoint.TestData = this;
					}
				}
			}

			if (SetPointResult != null)
			{
				foreach (var setPoint in this.SetPointResult)
				{
					setPoint.TestData = this;

					// For pressure points, both the round-trip object and its ascending and
					// descending readings get the back-reference.
					foreach (var setpoint in setPoint.SetPointDataList)
					{
						setpoint.TestData = this;

						if (setpoint.AscSetPointData != null)
							setpoint.AscSetPointData.TestData = this;

						if (setpoint.DescSetPointData != null)
							setpoint.DescSetPointData.TestData = this;
					}
				}
			}

			if (SupplementaryCorrectionValueResult != null)
			{
				SupplementaryCorrectionValueResult.TestData = this;

				if (SupplementaryCorrectionValueResult.SetPointDataList != null)
				{
					foreach (var setpoint in SupplementaryCorrectionValueResult.SetPointDataList)
					{
						setpoint.TestData = this;
					}
				}
			}
        }

		public override void AssignmentData()
		{
			var currentinfo = this.UUTInfo as AneroidBarometerInfo;
			// A zero estimated accuracy is replaced by the global default before the data is
			// pushed on.
			if (currentinfo.EstimatedAccuracy == 0)
				currentinfo.EstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;

			double val = double.NaN;

			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			if (profile != null)
			{
				// The profile keeps its coefficient when the display string does not parse, for
				// example when Clear has emptied it.
				if (double.TryParse(TemperatureCoefficientString, out val))
				{
					profile.TemperatureCoefficient = val;
				}
			}

			if (this.TemperatureCoefficientResult != null
				&& this.TemperatureCoefficientResult.SetPointDataList != null)
			{
				foreach (var setpointdata in TemperatureCoefficientResult.SetPointDataList)
				{
					if (setpointdata != null)
					{
						setpointdata.AssignmentData();
					}
				}
			}

			// For pressure points, AssignmentData is forwarded to the ascending and descending
			// readings, not to the round-trip objects.
			if (this.SetPointResult != null)
			{
				foreach (var item in this.SetPointResult)
				{
					foreach (var spr in item.SetPointDataList)
					{
						if (spr.AscSetPointData != null)
							spr.AscSetPointData.AssignmentData();

						if (spr.DescSetPointData != null)
							spr.DescSetPointData.AssignmentData();
					}
				}
			}

			if (this.SupplementaryCorrectionValueResult != null
				&& this.SupplementaryCorrectionValueResult.SetPointDataList != null)
			{
				foreach (var setpointdata in SupplementaryCorrectionValueResult.SetPointDataList)
				{
					if (setpointdata != null)
					{
						setpointdata.AssignmentData();
					}
				}
			}
		}

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // No per-point tolerance is provided here; callers receive NaN.
            return Double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

		public override void ImportOtherItemTestData(TestDataBase testdata)
		{
			if (testdata != null)
			{
				// Only data from another record of this same type is taken, and only the
				// appearance and other-check items are imported.
				var packData = testdata as JJG272_2007_TestData;

				if (packData != null)
				{
					// Assigning through the setters attaches the reverse binding, so the imported
					// items drive this record's statuses.
					this.TestItemOfAppearanceCheckWithCode = packData.TestItemOfAppearanceCheckWithCode;
					this.TestItemOfOtherCheckWithCode = packData.TestItemOfOtherCheckWithCode;
				}
			}
		}

		#region ===== Protected Function =====
		public override void InitilizeProfile(bool isInitilizeRefValue)
		{
			// Builds structures only for items checked in the profile; without a barometer profile
			// nothing is built.
			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			if (profile == null)
			{
				return;
			}

			if (profile.TestItemOfTemperatureCoefficient.IsChecked)
			{
				// Both temperature points use the default temperature unit, and their readings
				// start with a reference correction of 0.
				var upperPoint = new CalibrationPointInfo(profile.HighTemperatureSetPoint) { Unit = AneroidBarometerInfo.DefaultTemperatureUnitString, };
				var lowerPoint = new CalibrationPointInfo(profile.LowTemperatureSetPoint) { Unit = AneroidBarometerInfo.DefaultTemperatureUnitString, };

				var upperData = new AneroidBarometerTemperatureCoefficientSetPointData(this, upperPoint);
				upperData.RefCorrection = 0;

				var lowerData = new AneroidBarometerTemperatureCoefficientSetPointData(this, lowerPoint);
				lowerData.RefCorrection = 0;

				// The profile decides which temperature point is measured first; that choice is
				// passed into the result.
				var firstUp = profile.IsLowTemperatureFirst;
				this.TemperatureCoefficientResult = new AneroidBarometerTemperatureCoefficientSetPointFinalResult(this, upperData, lowerData, firstUp);
				// Numbers the temperature readings in list order.
				SequencingService.SetCollectionSequence(TemperatureCoefficientResult.SetPointDataList);

				// An automatically derived coefficient starts at 0 rather than NaN, so the display
				// starts from a formatted zero.
				if (profile.IsManualInputTemperatureCoefficient)
					TemperatureCoefficient = profile.TemperatureCoefficient;
				else TemperatureCoefficient = 0;
			}

			if (profile.TestItemOfBarometricError.IsChecked)
			{
				// A new collection on each call, so any earlier pressure results are discarded.
				this.SetPointResult = new ObservableCollection<AneroidBarometerSetPointFinalResult>();

				if (profile.Points != null)
				{
					for (int m = 0; m < profile.Points.Count; m++)
					{
						var cptResult = new AneroidBarometerSetPointFinalResult(this);
						cptResult.CalibrationPoint = profile.Points[m];
						// Read before the current point is added, so this is the previous point's
						// result, or null for the first point.
						var lastCptResult = this.SetPointResult.LastOrDefault();

						// Each cycle holds one ascending and one descending reading at the same
						// calibration point.
						for (int j = 0; j < profile.Cycles; j++)
						{
							var ascSetPointData = new AneroidBarometerSetPointData(this, cptResult.CalibrationPoint);
							ascSetPointData.RefCorrection = 0;

							var descSetPointData = new AneroidBarometerSetPointData(this, cptResult.CalibrationPoint);
							descSetPointData.RefCorrection = 0;

							var cycleData = new RoundTripAneroidBarometerSetPointData(this, ascSetPointData, descSetPointData)
							{
								CycleIndex = j + 1,
								SetPoint = cptResult.CalibrationPoint.SetPoint,
								CalibrationPoint = cptResult.CalibrationPoint,
							};

							if (lastCptResult != null)
							{
								// Links cycle j of this point to cycle j of the previous point.
								// For example, point 2's first cycle links to point 1's first
								// cycle. Every point gets the same Cycles count, so index j always
								// exists in the previous point.
								cycleData.Previous = lastCptResult.SetPointDataList[j];
							}

							cptResult.SetPointDataList.Add(cycleData);
						}

						this.SetPointResult.Add(cptResult);
					}

					// Numbers the points, and separately the first-cycle data of each point, which
					// the barometric check judges.
					SequencingService.SetCollectionSequence(this.SetPointResult);
					SequencingService.SetCollectionSequence(this.SetPointResult.Select(r => r.CycleData1).ToList());
				}

				var uutInfo = this.UUTInfo as AneroidBarometerInfo;
				// The estimated accuracy is reset to the global default here, whereas
				// AssignmentData fills it only when it is 0.
				uutInfo.EstimatedAccuracy = GlobalParam.Instance.AneroidBarometer.DefaultEstimatedAccuracy;

				// Rounding to 7 places removes floating-point noise before counting digits. For
				// example, a resolution of 0.1 times an accuracy of 0.1 gives
				// 0.010000000000000002, which rounds to 0.01.
				this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutInfo.Resolution * uutInfo.EstimatedAccuracy, 7));
				this.ReferenceDecimalDigits = UUTDecimalDigits + 1;
			}

			if (profile.TestItemOfSupplementaryCorrectionValue.IsChecked)
			{
                this.SupplementaryCorrectionValueResult = new AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult(this);
                this.SupplementaryCorrectionValueResult.SetPointDataList = new ObservableCollection<AneroidBarometerSupplementaryCorrectionValueSetPointData>();

				// Five fixed readings at multiples of ReadingInterval; an interval of 2 gives the
				// points 2, 4, 6, 8 and 10.
				for (int j = 0; j < 5; j++)
				{
					var cai = (j + 1) * profile.ReadingInterval;
					var cptInfo = new CalibrationPointInfo(cai);
                    // The bound set-point text is the raw ToString of the point value.
                    cptInfo.BindingSetPoint = cai.ToString();

					AneroidBarometerSupplementaryCorrectionValueSetPointData ascSetPointData = new AneroidBarometerSupplementaryCorrectionValueSetPointData(this, cptInfo);
					ascSetPointData.RefCorrection = 0;

					this.SupplementaryCorrectionValueResult.SetPointDataList.Add(ascSetPointData);
				}

				SequencingService.SetCollectionSequence(this.SupplementaryCorrectionValueResult.SetPointDataList);
			}
		}

		/// <summary>
		/// 初始化校准项
		/// </summary>
		public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
		{
			// Treats the record as existing, so verdicts already reached are kept.
			this.InitialCalibrationItems(false, calItemsSetting);
		}

		public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
		{
			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			if (profile == null)
			{
				return;
			}

			CalibrationItem calItem = null;
			// The two checkbox-style items always initialize from the settings, whatever the
			// profile contains.
			this.TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
			this.TestItemOfOtherCheckWithCode.Initialize(calItemsSetting);

			if (profile.TestItemOfTemperatureCoefficient.IsChecked)
			{
				// Each lookup uses the same code as the item's ...WithCode object. If no setting
				// has that code, the flag and the status are left as they are.
				calItem = calItemsSetting.Where(t => t.Code == "TemperatureCoefficient").FirstOrDefault();
				{
					if (calItem != null)
					{
						if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
						{
							this.IsCheckTemperatureCoefficient = true;

							// A new record, or a status that is not yet a verdict, goes to
							// InCalibration; an existing Pass or UnPass is kept.
							if (isNew || (this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.Pass
								&& this.TestItemOfTemperatureCoefficient != CalibrationRecordTestItemStatus.UnPass))
							{
								this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.InCalibration;
							}
						}
						else
						{
							this.IsCheckTemperatureCoefficient = false;
							// Any other selection becomes the status directly. For example,
							// NotCalibration makes the matching check skip the item.
							this.TestItemOfTemperatureCoefficient = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
						}
					}
				}
			}

			if (profile.TestItemOfBarometricError.IsChecked)
			{
				calItem = calItemsSetting.Where(t => t.Code == "ReadingError").FirstOrDefault();

				if (calItem != null)
				{
					if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
					{
						this.IsCheckBarometricError = true;

						// Same rule as the temperature coefficient: reset to InCalibration only
						// for new records or when no verdict exists yet.
						if (isNew || (this.TestItemOfBarometricError != CalibrationRecordTestItemStatus.Pass
							&& this.TestItemOfBarometricError != CalibrationRecordTestItemStatus.UnPass))
						{
							this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.InCalibration;
						}
					}
					else
					{
						this.IsCheckBarometricError = false;
						// Clears the flag and takes the selected status as it stands.
						this.TestItemOfBarometricError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
					}
				}
			}

			if (profile.TestItemOfSupplementaryCorrectionValue.IsChecked)
			{
				calItem = calItemsSetting.Where(t => t.Code == "BarometerSupplementaryCorrectedValue").FirstOrDefault();

				if (calItem != null)
				{
					if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
					{
						this.IsCheckSupplementaryCorrectionValue = true;

						// Same verdict-preserving reset as the other measured items.
						if (isNew || (this.TestItemOfSupplementaryCorrectionValue != CalibrationRecordTestItemStatus.Pass
							&& this.TestItemOfSupplementaryCorrectionValue != CalibrationRecordTestItemStatus.UnPass))
						{
							this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.InCalibration;
						}
					}
					else
					{
						this.IsCheckSupplementaryCorrectionValue = false;
						this.TestItemOfSupplementaryCorrectionValue = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
					}
				}
			}
		}

		public override void InitializeTestTimer()
		{
			// Restarts the record's timing. Only the temperature-coefficient readings have their
			// per-point times cleared.
			StartTestDate = DateTime.Now;
			FinishTestDate = null;
			
			var profile = this.Profile as AneroidBarometerCalibrationProfile;
			if (profile.TestItemOfTemperatureCoefficient.IsChecked)
			{
				foreach (AneroidBarometerTemperatureCoefficientSetPointData data in this.TemperatureCoefficientResult.SetPointDataList)
				{
					data.StartTestDate = data.FinishTestDate = null;
					data.TestElapsedTime = string.Empty;
				}
			}
		}

		public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
		{
			var uDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
			var profile = this.Profile as AneroidBarometerCalibrationProfile;

			// Returns an empty collection when there is no barometer profile or the pressure item
			// is not checked.
			if (profile == null || !profile.TestItemOfBarometricError.IsChecked)
				return uDatas;

			// Matches on exact double equality with the point value; if no point matches, the
			// first point is used.
			var setPointData = this.SetPointResult.Where(t => t.CalibrationPoint.SetPoint == setpoint).FirstOrDefault();

			if (setPointData == null)
			{
				setPointData = this.SetPointResult.FirstOrDefault();
			}

			var targetUnit = MetrologyBase.Unit.GetUnit(uncertaintyUnit);
			var dutInfo = this.UUTInfo as PressureGaugeInfo;
			string uutUnit = dutInfo.Range.Unit.ToString();

			// Each cycle contributes an ascending and a descending value, so three cycles give six
			// values.
			int datacount = Profile.Cycles * 2;
			var udata = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, datacount, UUTDecimalDigits);
			udata.Datas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();
			var dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);

			foreach (var item in setPointData.SetPointDataList)
			{
				// FromData takes UUT indications at UUT digits, and FromRefData takes reference
				// indications at reference digits; other sources add no values. Both are converted
				// from the UUT range unit into the uncertainty unit.
				if (dataSourceType == TypeAComponentDataSource.FromData)
				{
					udata.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(item.AscSetPointData.DUTIndication, uutUnit), targetUnit).P });
					udata.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(item.DescSetPointData.DUTIndication, uutUnit), targetUnit).P });
				}
				else if (dataSourceType == TypeAComponentDataSource.FromRefData)
				{
					udata.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(item.AscSetPointData.RefIndication, uutUnit), targetUnit).P });
					udata.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(item.DescSetPointData.RefIndication, uutUnit), targetUnit).P });
				}
			}

			uDatas.Add(udata);

			return uDatas;
		}

		public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
		{
			// Ignores both arguments and returns the model ID of the first pressure point, or null
			// when there is none.
			return this.SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
		}

		public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
		{
			PressureRange range;

			// If the range string does not parse as a pressure range, no uncertainty is stored.
			if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out range))
				return;

			var setpointresults = this.SetPointResult;

			if (uRecord != null)
			{
				foreach (var item in setpointresults)
				{
					// Points are matched by exact set-point equality; points without a matching
					// entry keep their current uncertainty.
					var uncertainty = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
				
					if (uncertainty != null)
					{
						var targetdata = new Pressure(uncertainty.ExpandedUncertainty, uncertainty.UncertaintyUnit);
						// The expanded uncertainty is converted into the range unit before it is
						// stored on the point.
						item.Uncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(Pressure.ConvertTo(targetdata, range.Unit), uncertainty.InclusionFactor, "");
						item.UncertaintyModelID = uncertainty.EvaluationModel.ID;
					}
				}

				// The largest uncertainty over all points is what the UUT info reports. For
				// example, with values 0.3 and 0.5, the strings of 0.5 are used.
				var u = setpointresults.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();

				if (u != null)
				{
                    this.UUTInfo.Uncertainty = u.UncertaintyString;
                    this.UUTInfo.EUncertainty = u.EUncertaintyString;
				}
			}
		}

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Returns null when no pressure results exist.
            return this.SetPointResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

		public override void SetUncertainty(Dictionary<SetPointDataBase, Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
		{
			// A null or empty dictionary changes nothing, and keys that are not pressure-point
			// results are ignored.
			if (udics != null && udics.Keys.Count > 0)
			{
				foreach (var item in udics.Keys)
				{
					var setpointresult = item as AneroidBarometerSetPointFinalResult;

					if (setpointresult != null)
					{
						setpointresult.Uncertainty = udics[item];
					}
				}
				
				// As in the record overload, the largest point uncertainty is copied into the UUT
				// info strings.
				var u = this.SetPointResult?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();

				if (u != null)
				{
                    this.UUTInfo.Uncertainty = u.UncertaintyString;
                    this.UUTInfo.EUncertainty = u.EUncertaintyString;
				}
			}
		}

		#region ===== HistoricalError =====

        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors come only from the pressure set points.
            return base.GetHistoricalErrorDataInternal(record, this.SetPointResult);
        }

        protected override List<TestItemType> GetTestItemType()
        {
            // Adds indication and hysteresis to the item types the base class collects history
            // for.
            var list = base.GetTestItemType();
            list.Add(TestItemType.Indication);
            list.Add(TestItemType.Hysteresis);
            return list;
        }

        protected override TestDataBase.ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // Reports a point's maximum reading error and its percentage; other data types convert
            // NaN into an ErrorResult.
            var setPoint = dataBase as AneroidBarometerSetPointFinalResult;

            if (setPoint != null)
                return new ErrorResult(setPoint.MaxReadingError, setPoint.MaxReadingErrorPercent);
            else
                return (ErrorResult)double.NaN;
        }

        protected override TestDataBase.ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            // Reports the maximum hysteresis error in the same way, with NaN for other data types.
            var setPoint = dataBase as AneroidBarometerSetPointFinalResult;

            if (setPoint != null)
                return new ErrorResult(setPoint.MaxHysteresisError, setPoint.MaxHysteresisErrorPercent);
            else
                return (ErrorResult)double.NaN;
        }

		#endregion

		#endregion
    }
}
