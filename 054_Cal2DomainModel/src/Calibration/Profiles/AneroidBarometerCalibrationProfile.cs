/*
 * Holds the settings for calibrating an aneroid barometer as a pressure calibration profile, split
 * into three test items: temperature coefficient, reading error and supplementary correction
 * value. InitializeTestItemProfile must run first with a configuration and the device info. It
 * creates any missing item and enables each one from the status of the matching calibration item,
 * and it divides pressure set points for the reading-error item when the profile has none.
 * AutoDivideSetPoints builds points around a fixed 1010 hPa middle, sorts them descending, rounds
 * them by Resolution and shares the collection with the reading-error item. The profile's Cycles,
 * SetPointNumber and Points are mirrored into that item by RefreshTestItemProfile and back out of
 * it by its setter, while RefreshTestItemPointsText and ToString build localized summaries of the
 * enabled items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Cal2.Core.Services;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.SubDUTType;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.Profiles
{
	/// <summary>
	/// Aneroid Barometer Calibration Profile.
	/// </summary>
	[Serializable]
	public class AneroidBarometerCalibrationProfile : PressureCalibrationProfile
	{
		// const
		public const int TMPCOEFF_DIGITS = 2;

        public const int TMP_DIGITS = 1;

		public const int BAROMETRIC_ERROR_CYCLE_NUMBER = 1;

		/// <summary>
		/// Count of reading-interval multiples listed for the supplementary item, and the
		/// SetPointNumber given to that item when InitializeTestItemProfile creates it.
		/// </summary>
		public const int SUPPLEMENTARY_CORRECTION_SETPOINT_NUMBER = 5;

		public const double DEFAULT_REFCORRECTION = 0;

		public const double DEFAULT_BAROMETRICCORRECTION = 0;

		#region Fields
		
		private bool _IsPressureReferenceAverageValue;

		private double _PressureRefValueAverageLong;

		private double _TemperatureStableLimit;

		private double _TemperatureStableLong;

		/// <summary>
		/// Default low and high temperature set points, printed with °C in the
		/// temperature-coefficient text; IsLowTemperatureFirst decides which one is printed first.
		/// </summary>
		private double _LowTemperatureSetPoint = 3;

        private double _HighTemperatureSetPoint = 25;

		/// <summary>
		/// Backing field of TemperatureStableTimeSpanRequired, not of a property with its own name;
		/// the default 120 appears as the read wait time in the temperature-coefficient text.
		/// </summary>
		private double _TemperatureCoefficientReadingInterval = 120;

		/// <summary>
		/// Shown in the temperature-coefficient text only when IsManualInputTemperatureCoefficient
		/// is true.
		/// </summary>
		private double _TemperatureCoefficient = 0.01;

		private double _EnvironmentTemperatureBalanceSpan = 40;

		/// <summary>
		/// With the default 60, the supplementary item's text becomes "60,120,180,240,300".
		/// </summary>
		private double _ReadingInterval = 60;

		/// <summary>
		/// The three test items stay null until InitializeTestItemProfile or a setter assigns them,
		/// so every method here checks for null before using them.
		/// </summary>
		private TestItemCalibrationPointSettings _TestItemOfTemperatureCoefficient;

		private TestItemCalibrationPointSettings _TestItemOfBarometricError;

		private TestItemCalibrationPointSettings _TestItemOfSupplementaryCorrectionValue;

		private bool _IsLowTemperatureFirst;

		private bool _IsManualInputTemperatureCoefficient;

        private string _TemperatureCoefficientUnitString;

		private double _Resolution;

		private AneroidBarometerType _AneroidBarometerType;

		/// <summary>
		/// Smallest spacing in hPa between generated set points. It is also the margin used to
		/// decide which side of the middle pressure gets the extra interior point.
		/// </summary>
		private const double _MIN_STEP = 10;

		/// <summary>
		/// Candidate spacings in hPa; AutoDivideSetPoints takes the largest one that fits the
		/// average width on both sides of the middle.
		/// </summary>
		private static readonly double[] _PRESSURE_SETPOINT_STEPS = { 50, 30, 20, 10 };

		#endregion

		#region Calibrating

		/// <summary>
		/// 表明是否由Pressure Reference电子气压计的平均值来确定实际压力值
		/// </summary>
		public bool IsPressureReferenceAverageValue
		{
			get
			{
				return _IsPressureReferenceAverageValue;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsPressureReferenceAverageValue, value, () => IsPressureReferenceAverageValue);
			}
		}

		/// <summary>
		/// 连续取值平均时的时间长度(单位s)
		/// </summary>
		public double PressureRefValueAverageLong
		{
			get
			{
				return _PressureRefValueAverageLong;
			}
			set
			{
				SetPropertyValue<double>(ref _PressureRefValueAverageLong, value, () => PressureRefValueAverageLong);
			}
		}

		/// <summary>
		/// 默认的连续取值平均时的时间长度(单位s)
		/// </summary>
		public double PressureRefValueAverageLongDefault
		{
			get
			{
				// Fixed at 1 second; nothing here copies it into PressureRefValueAverageLong.
				return 1;
			}
		}

		/// <summary>
		/// 温度稳定状态时的波动限制上限值，单位為攝氏度（℃）。
		/// </summary>
		public double TemperatureStableLimit
		{
			get
			{
				return _TemperatureStableLimit;
			}
			set
			{
				SetPropertyValue<double>(ref _TemperatureStableLimit, value, () => TemperatureStableLimit);
			}
		}

		public double TemperatureStableLimitDefault
		{
			get
			{
				return 0.2;
			}
		}

		/// <summary>
		/// 判定温度稳定状态所需要连续取值的时间长度，单位為秒鐘（s）。
		/// </summary>
		public double TemperatureStableLong
		{
			get
			{
				return _TemperatureStableLong;
			}
			set
			{
				SetPropertyValue<double>(ref _TemperatureStableLong, value, () => TemperatureStableLong);
			}
		}

		public double TemperatureStableLongDefault
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// 每分鐘采集温度的数量(个/60s)。
		/// </summary>
		public double TemperaturePointsPerMinute
		{
			get
			{
				// Fixed at 120 readings per 60 s, which is two temperature readings per second.
				return 120;
			}
		}

		public TestItemCalibrationPointSettings TestItemOfTemperatureCoefficient
		{
			get
			{
				return _TestItemOfTemperatureCoefficient;
			}
			set
			{
				SetPropertyValue<TestItemCalibrationPointSettings>(ref _TestItemOfTemperatureCoefficient, value, () => TestItemOfTemperatureCoefficient);
			}
		}

		public TestItemCalibrationPointSettings TestItemOfBarometricError
		{
			get
			{
				return _TestItemOfBarometricError;
			}
			set
			{
				SetPropertyValue<TestItemCalibrationPointSettings>(ref _TestItemOfBarometricError, value, () => TestItemOfBarometricError);
				// Assigning an item copies its Cycles, SetPointNumber and Points into the profile,
				// so the base-class point settings follow the item. Assigning null leaves the
				// profile values as they were.
				if (_TestItemOfBarometricError != null)
				{
					Cycles = _TestItemOfBarometricError.Cycles;
					SetPointNumber = _TestItemOfBarometricError.SetPointNumber;
					Points = _TestItemOfBarometricError.Points;
				}
			}
		}

		public TestItemCalibrationPointSettings TestItemOfSupplementaryCorrectionValue
		{
			get
			{
				return _TestItemOfSupplementaryCorrectionValue;
			}
			set
			{
				SetPropertyValue<TestItemCalibrationPointSettings>(ref _TestItemOfSupplementaryCorrectionValue, value, () => TestItemOfSupplementaryCorrectionValue);
			}
		}

		public double LowTemperatureSetPoint
		{
			get
			{
				return _LowTemperatureSetPoint;
			}
			set
			{
				SetPropertyValue<double>(ref _LowTemperatureSetPoint, value, "LowTemperatureSetPoint");
			}
		}

		public double HighTemperatureSetPoint
		{
			get
			{
				return _HighTemperatureSetPoint;
			}
			set
			{
				SetPropertyValue<double>(ref _HighTemperatureSetPoint, value, "HighTemperatureSetPoint");
			}
		}

		public bool IsLowTemperatureFirst
		{
			get
			{
				return _IsLowTemperatureFirst;
			}
			set
			{
				// The points text is rebuilt only when SetPropertyValue returns true; assigning
				// the same value again does nothing more.
				if (SetPropertyValue<bool>(ref _IsLowTemperatureFirst, value, () => IsLowTemperatureFirst))
					RefreshTestItemPointsText();
			}
		}

		/// <summary>
		/// Backed by _TemperatureCoefficientReadingInterval, so the wait time in the
		/// temperature-coefficient text comes from here.
		/// </summary>
		public double TemperatureStableTimeSpanRequired
		{
			get
			{
				return _TemperatureCoefficientReadingInterval;
			}
			set
			{
				SetPropertyValue<double>(ref _TemperatureCoefficientReadingInterval, value, () => TemperatureStableTimeSpanRequired);
			}
		}

		public bool IsManualInputTemperatureCoefficient
		{
			get
			{
				return _IsManualInputTemperatureCoefficient;
			}
			set
			{
				// GetSetPointItemList sets this flag, so calling that method can also rebuild the
				// points texts through this setter.
				if (SetPropertyValue<bool>(ref _IsManualInputTemperatureCoefficient, value, () => IsManualInputTemperatureCoefficient))
					RefreshTestItemPointsText();
			}
		}

		public double TemperatureCoefficient
		{
			get
			{
				return _TemperatureCoefficient;
			}
			set
			{
				SetPropertyValue<double>(ref _TemperatureCoefficient, value, () => TemperatureCoefficient);
			}
		}

		public string TemperatureCoefficientUnitString
		{
			get
			{
				return _TemperatureCoefficientUnitString;
			}
			set
			{
				SetPropertyValue<string>(ref _TemperatureCoefficientUnitString, value, () => TemperatureCoefficientUnitString);
			}
		}

		public double EnvironmentTemperatureBalanceSpan
		{
			get
			{
				return _EnvironmentTemperatureBalanceSpan;
			}
			set
			{
				SetPropertyValue<double>(ref _EnvironmentTemperatureBalanceSpan, value, () => EnvironmentTemperatureBalanceSpan);
			}
		}

		/// <summary>
		/// 分辨率
		/// </summary>
		public double Resolution
		{
			get
			{
				return _Resolution;
			}
			set
			{
				SetPropertyValue<double>(ref _Resolution, value, () => Resolution);
			}
		}

		/// <summary>
		/// 读取间隔
		/// </summary>
		public double ReadingInterval
		{
			get
			{
				return _ReadingInterval;
			}
			set
			{
				SetPropertyValue<double>(ref _ReadingInterval, value, () => ReadingInterval);
			}
		}

		/// <summary>
		/// 气压计类型
		/// </summary>
		public Cal2.DomainModel.SubDUTType.AneroidBarometerType AneroidBarometerType
		{
			get
			{
				return _AneroidBarometerType;
			}
			set
			{
                SetPropertyValue<AneroidBarometerType>(ref _AneroidBarometerType, value, () => AneroidBarometerType);
			}
		}

		#endregion

		#region Member Methods

        /// <summary>
        /// The existing items, for example ones already loaded, are kept and only reconfigured.
        /// uutInfo must be an AneroidBarometerInfo, because the cast below gives null otherwise and
        /// the first use of abInfo throws.
        /// </summary>
        public void InitializeTestItemProfile(Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration, UUTBaseInfo uutInfo)
        {
            UUTConfiguration = configuration;
            AneroidBarometerInfo abInfo = uutInfo as AneroidBarometerInfo;
            // Only the calibration items whose ServiceCondition matches the device's are consulted
            // when enabling the three test items.
            ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calibrationItemList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(
                configuration.CalibrationItemList.Where(t => t.ServiceCondition == abInfo.ServiceCondition));

            // Builds a "pressure unit/temperature unit" label from the unit of the lower range
            // bound and the default temperature unit.
            TemperatureCoefficientUnitString = string.Format("{0}/{1}", abInfo.Range.Down.SUnit, AneroidBarometerInfo.DefaultTemperatureUnitString);

			// A new temperature-coefficient item has one cycle and two set points, one for each
			// temperature.
			if (TestItemOfTemperatureCoefficient == null)
			{
				TestItemOfTemperatureCoefficient = new TestItemCalibrationPointSettings()
				{
					TestItemID = "TemperatureCoefficient",
					IsPointsItem = false,
					DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
					Cycles = 1,
					SetPointNumber = 2,
					NegativeSetPointNumber = 0
				};
			}
            // Enabled and IsChecked are both overwritten on each call. They are true only when the
            // "TemperatureCoefficient" item exists and its selected status is InCalibration, so a
            // missing item or any other status disables and unchecks it.
            CalibrationItem ci = calibrationItemList.Where(t => t.Code == "TemperatureCoefficient").FirstOrDefault();
			if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
			{
				TestItemOfTemperatureCoefficient.Enabled = true;
				TestItemOfTemperatureCoefficient.IsChecked = true;
			}
			else
			{
				TestItemOfTemperatureCoefficient.Enabled = false;
				TestItemOfTemperatureCoefficient.IsChecked = false;
			}
            // The name is read again from the language resources on each call, so it follows the
            // current UI language.
            TestItemOfTemperatureCoefficient.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT");

            // For a new reading-error item, SetPointNumber comes from the global aneroid-barometer
            // parameters and Cycles is 1. Points must not be null, because its Count is read here.
            if (TestItemOfBarometricError == null)
			{
				SetPointNumber = GlobalParam.Instance.AneroidBarometer.SetPointNumber;
				
				Cycles = 1;
				if (Points.Count == 0)
				{
					// Range has to be set before AutoDivideSetPoints, which reads Range.Down and
					// Range.Up. The item does not exist yet at that call, so the division leaves
					// it alone and the new item receives Points below.
					Range = abInfo.Range;
					AutoDivideSetPoints();
				}
				// Assigning through the property setter copies the same Cycles, SetPointNumber and
				// Points back into the profile.
				TestItemOfBarometricError = new TestItemCalibrationPointSettings()
				{
					TestItemID = "ReadingError",
					IsPointsItem = true,
					DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
					Cycles = Cycles,
					SetPointNumber = SetPointNumber,
					NegativeSetPointNumber = 0,
					Points = Points
				};
			}
			ci = calibrationItemList.Where(t => t.Code == "ReadingError").FirstOrDefault();
			if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
			{
				TestItemOfBarometricError.Enabled = true;
				TestItemOfBarometricError.IsChecked = true;
			}
			else
			{
				TestItemOfBarometricError.Enabled = false;
				TestItemOfBarometricError.IsChecked = false;
			}
            TestItemOfBarometricError.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATOR_CAL");

            if (TestItemOfSupplementaryCorrectionValue == null)
			{
				TestItemOfSupplementaryCorrectionValue = new TestItemCalibrationPointSettings()
				{
					TestItemID = "BarometerSupplementaryCorrectedValue",
					IsPointsItem = false,
					DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
					Cycles = 1,
					SetPointNumber = SUPPLEMENTARY_CORRECTION_SETPOINT_NUMBER,
					NegativeSetPointNumber = 0
				};
			}
			ci = calibrationItemList.Where(t => t.Code == "BarometerSupplementaryCorrectedValue").FirstOrDefault();
			if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
			{
				TestItemOfSupplementaryCorrectionValue.Enabled = true;
				TestItemOfSupplementaryCorrectionValue.IsChecked = true;
			}
			else
			{
				TestItemOfSupplementaryCorrectionValue.Enabled = false;
				TestItemOfSupplementaryCorrectionValue.IsChecked = false;
			}
			// A barograph never gets the supplementary item, whatever the calibration item's
			// status. This check runs after the status check so that it overrides it.
			if (abInfo.AneroidBarometerType.IsAneroidBarograph)
			{
				TestItemOfSupplementaryCorrectionValue.Enabled = false;
				TestItemOfSupplementaryCorrectionValue.IsChecked = false;
			}
            TestItemOfSupplementaryCorrectionValue.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SUPPLEMENTARY_CORRECTEDVALUE");
        }

		/// <summary>
		/// Pushes the profile's current Cycles, SetPointNumber and Points into the reading-error
		/// item, the opposite direction of that item's setter. Call it after editing those values
		/// on the profile.
		/// </summary>
		public void RefreshTestItemProfile()
		{
			if (TestItemOfBarometricError != null)
			{
				TestItemOfBarometricError.Cycles = Cycles;
				TestItemOfBarometricError.SetPointNumber = SetPointNumber;
				TestItemOfBarometricError.Points = Points;
			}
		}

		/// <summary>
		/// Returns every item that exists, whether or not it is enabled or checked, in the fixed
		/// order temperature coefficient, reading error, supplementary correction.
		/// </summary>
		public ObservableCollection<TestItemCalibrationPointSettings> GetAllSetPointItemList()
		{
			ObservableCollection<TestItemCalibrationPointSettings> setPointItemList = new ObservableCollection<TestItemCalibrationPointSettings>();
			if (TestItemOfTemperatureCoefficient != null) setPointItemList.Add(TestItemOfTemperatureCoefficient);
			if (TestItemOfBarometricError != null) setPointItemList.Add(TestItemOfBarometricError);
			if (TestItemOfSupplementaryCorrectionValue != null) setPointItemList.Add(TestItemOfSupplementaryCorrectionValue);
			return setPointItemList;
		}

		/// <summary>
		/// Returns only the items that are enabled and checked, in the same order. As a side
		/// effect, the temperature coefficient is marked for manual input whenever its item is left
		/// out, including when that item is null.
		/// </summary>
		public ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
		{
			ObservableCollection<TestItemCalibrationPointSettings> setPointItemList = new ObservableCollection<TestItemCalibrationPointSettings>();
			if (TestItemOfTemperatureCoefficient != null && TestItemOfTemperatureCoefficient.Enabled && TestItemOfTemperatureCoefficient.IsChecked)
			{
				setPointItemList.Add(TestItemOfTemperatureCoefficient);
				IsManualInputTemperatureCoefficient = false;
			}
			else
			{
				IsManualInputTemperatureCoefficient = true;
			}
			if (TestItemOfBarometricError != null && TestItemOfBarometricError.Enabled && TestItemOfBarometricError.IsChecked)
			{
				setPointItemList.Add(TestItemOfBarometricError);
			}
			if (TestItemOfSupplementaryCorrectionValue != null && TestItemOfSupplementaryCorrectionValue.Enabled && TestItemOfSupplementaryCorrectionValue.IsChecked)
			{
				setPointItemList.Add(TestItemOfSupplementaryCorrectionValue);
			}
			return setPointItemList;
		}

		/// <summary>
		/// Recomputes Enabled, but not IsChecked, from the configuration filtered by the device's
		/// service condition, and returns only the items that are InCalibration. Unlike
		/// InitializeTestItemProfile it never creates a missing item.
		/// </summary>
		public ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList(Cal2.DomainModel.Calibration.UUTInfo.AneroidBarometerInfo uutInfo, Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration)
		{
            ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calibrationItemList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(
				configuration.CalibrationItemList.Where(t => t.ServiceCondition == uutInfo.ServiceCondition));
			ObservableCollection<TestItemCalibrationPointSettings> setPointItemList = new ObservableCollection<TestItemCalibrationPointSettings>();
			if (TestItemOfTemperatureCoefficient != null) 
			{
				TestItemOfTemperatureCoefficient.Enabled = false;
				CalibrationItem ci = calibrationItemList.Where(t => t.Code == "TemperatureCoefficient").FirstOrDefault();
				if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
				{
					TestItemOfTemperatureCoefficient.Enabled = true;
					setPointItemList.Add(TestItemOfTemperatureCoefficient);
				}
			}
			if (TestItemOfBarometricError != null)
			{
				TestItemOfBarometricError.Enabled = false;
				CalibrationItem ci = calibrationItemList.Where(t => t.Code == "ReadingError").FirstOrDefault();
				if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
				{
					TestItemOfBarometricError.Enabled = true;
					setPointItemList.Add(TestItemOfBarometricError);
				}
			}
			if (TestItemOfSupplementaryCorrectionValue != null)
			{
				TestItemOfSupplementaryCorrectionValue.Enabled = false;
				// For barographs the supplementary item stays disabled and is not added, without
				// looking up its calibration item.
				if (!uutInfo.AneroidBarometerType.IsAneroidBarograph)
				{
					CalibrationItem ci = calibrationItemList.Where(t => t.Code == "BarometerSupplementaryCorrectedValue").FirstOrDefault();
					if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
					{
						TestItemOfSupplementaryCorrectionValue.Enabled = true;
						setPointItemList.Add(TestItemOfSupplementaryCorrectionValue);
					}
				}
			}
			return setPointItemList;
		}

		/// <summary>
		/// 返回当前指示器助手计划的某个测试项目是否需要向左移动过压？
		/// </summary>
		public bool RequiredExecuteOverPressureOfIndicatorItem(TestItemCalibrationPointSettings testItem, int pointIndex)
		{
			int setPointsCount = testItem.Points.Count;
			// For pointIndex 0 the previous index maps to -1, because C# division and remainder
			// truncate toward zero. That value is never used, because the check below returns
			// first.
			int previousPointIndex = SetPointNumberToIndex(pointIndex - 1, setPointsCount);
			int nextPointIndex = SetPointNumberToIndex(pointIndex + 1, setPointsCount);
			if (pointIndex == 0) return false;
			double cmp1 = Math.Sign((testItem.Points[pointIndex].SetPoint - testItem.Points[previousPointIndex].SetPoint));
			double cmp2 = Math.Sign((testItem.Points[nextPointIndex].SetPoint - testItem.Points[pointIndex].SetPoint));

			if (cmp1 != cmp2 && cmp2 == 0) return true;
			return false;
		}

		/// <summary>
		/// Numbers run back and forth over the points: row 0 goes up through the indices and row 1
		/// comes back down. With 5 points, number 7 is row 1, offset 2, so it maps to index 5-1-2 =
		/// 2; number 3 maps to index 3. A setPointsCount of 0 throws DivideByZeroException.
		/// </summary>
		public static int SetPointNumberToIndex(int setPointNumber, int setPointsCount)
		{
			int index = -1;
			int numberOfRow = setPointNumber / setPointsCount;
			int numberOffsetOfRow = setPointNumber % setPointsCount;
			if (numberOfRow % 2 == 0)
			{
				index = numberOffsetOfRow;
			}
			else
			{
				index = setPointsCount - 1 - numberOffsetOfRow;
			}
			return index;
		}

		#endregion

		#region Method Calibrating

        public override ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> AutoDivideSetPoints()
        {
            return AutoDivideSetPoints(UUTConfiguration);
        }

        /// <summary>
        /// The middle is 1010 hPa converted to the range unit. For more than two set points, the
        /// lower bound, the upper bound and the middle take three points and the other
        /// SetPointNumber-3 points are spread on either side of the middle.
        /// </summary>
        public override ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> pointInfoHolder = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

			Pressure midPressure = new Pressure(1010, PressureUnit.HPa.Name);
			Pressure middle = Pressure.ConvertTo(midPressure, Range.Unit);
			if (SetPointNumber > 2)
			{
				Pressure low = Pressure.ConvertTo(Range.Down, PressureUnit.HPa);
				Pressure high = Pressure.ConvertTo(Range.Up, PressureUnit.HPa);
				int minusPointNumber = SetPointNumber - 1;
				int setPointNumber = minusPointNumber - 2;
				// The distances are in hPa. When the high side is at least _MIN_STEP shorter than
				// the low side, the low side gets the larger half of an odd count; otherwise the
				// high side does. Example: range 800-1060 hPa with 7 points gives highDiff 50,
				// lowDiff 210, useMiddle true, and 2 interior points per side.
				double highDiff = Math.Abs(high.P - midPressure.P);
				double lowDiff = Math.Abs(low.P - midPressure.P);
				bool useMiddle = highDiff <= lowDiff - _MIN_STEP;
				int highNumber = -1;
				int lowNumber = -1;
				if (useMiddle)
				{
					highNumber = setPointNumber / 2;
					lowNumber = setPointNumber - highNumber;
				}
				else
				{
					lowNumber = setPointNumber / 2;
					highNumber = setPointNumber - lowNumber;
				}
				// Continuing the example, the widths are 50/3 ≈ 16.7 and 210/3 = 70. Only the 10
				// hPa step fits both, so the points are 1030, 1020, 1000 and 990, plus 800, 1060
				// and 1010.
				double highAvgWidth = highDiff / (highNumber + 1);
				double lowAvgWidth = lowDiff / (lowNumber + 1);
				double minStep = double.NaN;
				bool includeOutStepInfo = true;
				var steps = from s in _PRESSURE_SETPOINT_STEPS
							where highAvgWidth >= s && lowAvgWidth >= s
							select s;
				if (steps.Count() > 0) minStep = steps.Max();
				// When no candidate step fits, the spacing is fixed at _MIN_STEP. The favoured
				// side gets as many points as fit strictly inside it at that spacing,
				// floor(diff/10)-1, and the other side gets the rest. If the rest does not fit
				// there either, the method uses even division instead.
				if (steps.Count() == 0 || minStep < _MIN_STEP)
				{
					minStep = _MIN_STEP;
					int highMaxPointsNumber = (int)(highDiff / _MIN_STEP) - 1;
					int lowMaxPointsNumber = (int)(lowDiff / _MIN_STEP) - 1;
					bool outOfMaxStepNumber = false;
					if (useMiddle)
					{
						highNumber = highMaxPointsNumber;
						lowNumber = setPointNumber - highNumber;
						if (lowNumber > lowMaxPointsNumber) outOfMaxStepNumber = true;
					}
					else
					{
						lowNumber = lowMaxPointsNumber;
						highNumber = setPointNumber - lowNumber;
						if (highNumber > highMaxPointsNumber) outOfMaxStepNumber = true;
					}
					if (outOfMaxStepNumber)
					{
						includeOutStepInfo = false;
					}
				}
				if (includeOutStepInfo)
				{
					// The middle-based points are computed in hPa widths; the step is converted to
					// the range unit before it is added to middle.P.
					pointInfoHolder = MiddleBasedDivideSetPoints(middle.P, middle.SUnit, Pressure.ConvertTo(new Pressure(minStep, PressureUnit.HPa.Name), Range.Unit).P, highNumber, lowNumber);
					// add down and up.
                    pointInfoHolder.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(Range.Down));
                    pointInfoHolder.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(Range.Up));
				}
				else
				{
					// Even division uses the raw range values in the range unit and
					// SetPointNumber-1 points including both bounds; the middle added below brings
					// the total back to SetPointNumber.
					pointInfoHolder = GeneralDivideSetPoints(Range.Down.P, Range.Up.P, Range.Unit.Name, minusPointNumber);
				}
				// add middle
                pointInfoHolder.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(middle));
			}
			else
			{
				// add down and up.
                pointInfoHolder.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(Range.Down));
                pointInfoHolder.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(Range.Up));
			}

			// Sorting runs from the highest to the lowest pressure, and sequencing and rounding
			// are applied to the sorted collection.
			pointInfoHolder = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(
					from p in pointInfoHolder
					orderby p.SetPoint descending
					select p);

			SequencingService.SetCollectionSequence(pointInfoHolder);

			RoundSetPoint(pointInfoHolder);

			// Points and TestProgramPoints are separate collections holding the same point
			// objects. The reading-error item is given the same collection as Points.
			Points = pointInfoHolder;
			TestProgramPoints = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(pointInfoHolder);
			if (TestItemOfBarometricError != null) TestItemOfBarometricError.Points = Points;
			return pointInfoHolder;
        }

		/// <summary>
		/// Points lie at middleValue ± step·i for i from 1 up to each count. The step must already
		/// be in the range unit, and a count of 0 or less adds nothing on that side.
		/// </summary>
		private ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> MiddleBasedDivideSetPoints(double middleValue, string unitName,
			double step, double highPointNumber, double lowPointNumber)
		{
            ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> pointInfoHolder = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
			for (int i = 1; i <= highPointNumber; i++)
			{
                Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo pointInfo = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(middleValue + step * i);
				pointInfo.Unit = unitName;
				pointInfoHolder.Add(pointInfo);
			}
			for (int i = 1; i <= lowPointNumber; i++)
			{
                Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo pointInfo = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(middleValue - step * i);
				pointInfo.Unit = unitName;
				pointInfoHolder.Add(pointInfo);
			}
			return pointInfoHolder;
		}

		/// <summary>
		/// For n &gt; 1, returns n evenly spaced values including both ends; for example 950 to
		/// 1050 with n = 3 gives 950, 1000 and 1050. For n = 1 only rangeLow is returned, and for n
		/// ≤ 0 the result is empty.
		/// </summary>
		private ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> GeneralDivideSetPoints(double rangeLow, double rangeHigh, string unitName, int minusPointNumber)
		{
            ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> pointInfoHolder = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
			if (minusPointNumber > 1)
			{
				int divideSectionCounts = minusPointNumber - 1;
				double step = (rangeHigh - rangeLow) / divideSectionCounts;
				for (int i = 0; i <= divideSectionCounts; i++)
				{
                    Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo pointInfo = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(rangeLow + step * i);
					pointInfo.Unit = unitName;
					pointInfoHolder.Add(pointInfo);
				}
			}
			else if (minusPointNumber == 1)
			{
                Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo pointInfo = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(rangeLow);
				pointInfo.Unit = unitName;
				pointInfoHolder.Add(pointInfo);
			}
			return pointInfoHolder;
		}

		private void RoundSetPoint(IEnumerable<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> points)
		{
			if (points == null) return;
			// The number of decimal places comes from Resolution. A NaN set point gets an empty
			// BindingSetPoint instead of a rounded value.
			int digit = DecimalDigitsRound.GetDataDigits(Resolution);
			foreach (Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo p in points)
			{
				if (p == null || double.IsNaN(p.SetPoint)) p.BindingSetPoint = string.Empty;
                else p.BindingSetPoint = DecimalDigitsRound.Round(p.SetPoint, digit);
			}
		}

		#endregion

		/// <summary>
		/// Only enabled items get new text. The temperature text lists the result source, the wait
		/// time and the two temperatures, for example "...: 25°C,3°C" by default, or 3 first when
		/// IsLowTemperatureFirst is true.
		/// </summary>
		public void RefreshTestItemPointsText()
		{
			if (TestItemOfTemperatureCoefficient != null && TestItemOfTemperatureCoefficient.Enabled)
			{
				string useCalResultText = LanguageHelper.Instance.GetString("LANG_PROFILE_USECALRESULT");
				if (IsManualInputTemperatureCoefficient)
				{
					useCalResultText = string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_PROFILE_MANUALINPUT"), TemperatureCoefficient);
				}
				double highPoint = HighTemperatureSetPoint;
				double lowPoint = LowTemperatureSetPoint;
				if (IsLowTemperatureFirst)
				{
					highPoint = LowTemperatureSetPoint;
					lowPoint = HighTemperatureSetPoint;
				}
                TestItemOfTemperatureCoefficient.PointsText = string.Format("{0};   {1}:{2};   {3}:{4},{5}",
					useCalResultText,
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ANEROIDBAROMETER_READWAITTINGTIME"), TemperatureStableTimeSpanRequired,
					LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), highPoint.ToString() + "°C", lowPoint.ToString() + "°C");
			}

			// Points is assigned to the item again before the text is built, so the listed rounded
			// values match the profile's current points.
			if (TestItemOfBarometricError != null && TestItemOfBarometricError.Enabled)
			{
				TestItemOfBarometricError.Points = Points;
                TestItemOfBarometricError.PointsText = string.Format("{0}:{1};   {2}:{3}",
                    LanguageHelper.Instance.GetString("LANG_PROFILE_SRTPOINTSNUMBER"), SetPointNumber,
					LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), string.Join(",", Points.Select(p => p.BindingSetPoint).ToList()));
			}

			// Lists ReadingInterval times 1 through SUPPLEMENTARY_CORRECTION_SETPOINT_NUMBER as
			// plain numbers.
			if (TestItemOfSupplementaryCorrectionValue != null && TestItemOfSupplementaryCorrectionValue.Enabled)
			{
				List<string> points = new List<string>();
				for (int i = 1; i <= SUPPLEMENTARY_CORRECTION_SETPOINT_NUMBER; i++)
				{
					points.Add((ReadingInterval * i).ToString());
				}
				TestItemOfSupplementaryCorrectionValue.PointsText = string.Join(",", points);
			}
		}

		/// <summary>
		/// Returns empty whenever the profile has no points or zero cycles, even if the temperature
		/// or supplementary item is enabled. Otherwise it rebuilds the texts and writes each
		/// enabled item as "name:text", ending the first two with CRLF.
		/// </summary>
		public override string ToString()
		{
			if (Points == null || Points.Count == 0 || Cycles == 0)
			{
				return string.Empty;
			}
			RefreshTestItemPointsText();
			string result = string.Empty;
			if (TestItemOfTemperatureCoefficient != null && TestItemOfTemperatureCoefficient.Enabled) result += string.Format("{0}:{1}\r\n",
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT"), TestItemOfTemperatureCoefficient.PointsText);
			if (TestItemOfBarometricError != null && TestItemOfBarometricError.Enabled) result += string.Format("{0}:{1}\r\n",
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATOR_CAL"), TestItemOfBarometricError.PointsText);
			if (TestItemOfSupplementaryCorrectionValue != null && TestItemOfSupplementaryCorrectionValue.Enabled) result += string.Format("{0}:{1}",
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SUPPLEMENTARY_CORRECTEDVALUE"), TestItemOfSupplementaryCorrectionValue.PointsText);
			return result;
		}
	}
}
