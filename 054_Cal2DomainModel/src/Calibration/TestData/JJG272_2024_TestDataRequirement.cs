/*
 * Defines pass/fail acceptance rules for aneroid barometer and barograph test results, with one
 * preset instance per instrument class and one rule item per checked quantity. Each item pairs a
 * tolerance function with a check rule, and a caller invokes Check on an item to run the rule
 * against a set point and the test data. The rule computes the value being judged and stores it in
 * the item's CheckingValue before comparing its absolute value with the tolerance. Check then
 * reads that stored value back, so the rule must run before CheckingValue is read. Set points off
 * a 10 hPa multiple, and NaN differences, count as passing.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Device.Interfaces;
using Cal2.Core;

namespace Cal2.DomainModel.Calibration.TestData
{
	/// <summary>
	/// Groups the rule items for one instrument class. The four static presets differ in their
	/// tolerances and in which error value the averaged-error rule reads. The barograph preset also
	/// leaves SupplementaryCorrectionValue null, so reading that item on it gives null.
	/// </summary>
	[Serializable]
	public class JJG272_2024_TestDataRequirement
	{
		/// <summary>
		/// Rules refer to this static field by name inside their lambdas. That works because the
		/// lambdas only run when Check is called, after static initialization has assigned the
		/// field. The CheckingValue they write is therefore shared by every caller of this preset.
		/// </summary>
		public static readonly JJG272_2024_TestDataRequirement GeneralAneroidBarometer = new JJG272_2024_TestDataRequirement()
		{
			AverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 2.5, // 指针式 2.5, 指针式奥运 1.0, 数显 2.5, 数显奥运 1.0
				CheckRule = (sp, td) =>
				{
					// Expects a round-trip set point; the as cast yields null for any other set
					// point type.
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var td1 = td;
					var setPoint = (double)sp1.SetPoint;
					var avgBarometricError = (double)sp1.AverageBarometricError;
					// Stored before the multiple-of-10 test, so CheckingValue reflects this set
					// point even when the point is exempted.
					GeneralAneroidBarometer.AverageBarometricError10hPa.CheckingValue = avgBarometricError;
					// Only set points on a 10 hPa multiple are judged: 1010 % 10 is 0, so it is
					// compared, while 1005 % 10 is 5, so it passes without comparison.
					if (setPoint % 10.0d != 0)
						return true;
					var tolerance = GeneralAneroidBarometer.AverageBarometricError10hPa.GetSetPointTolerance(sp, td);
					// The limit is inclusive: an error of -2.5 gives 2.5 <= 2.5 and passes.
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			AdjoiningAverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					// Both bounds are inclusive: 830 and 1030 get 0.5, while 820 or 1040 get the
					// wider 1.0.
					return sp1.SetPoint >= 830.0d && sp1.SetPoint <= 1030 ? 0.5d : 1.0d;
				},
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var setPoint = (double)sp1.SetPoint;
					var avgBarometricError = (double)sp1.AverageBarometricErrorPreviousDifference;
					GeneralAneroidBarometer.AdjoiningAverageBarometricError10hPa.CheckingValue = avgBarometricError;
					// A NaN difference counts as a pass, because any comparison with NaN is false
					// and would otherwise fail the point.
					if (double.IsNaN(avgBarometricError))
						return true;
					var tolerance = GeneralAneroidBarometer.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			TemperatureCoefficient = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) =>  0.13, // 指针式 0.13, 指针式奥运 0.13, 数显 0.26, 数显奥运 0.26
				CheckRule = (sp, td) =>
				{
					var td1 = td;
					// Judged from the test-wide temperature coefficient rather than the set point,
					// and the tolerance is constant, so sp is not read here.
					var temCoe = (double)td1.TemperatureCoefficient;
					GeneralAneroidBarometer.TemperatureCoefficient.CheckingValue = temCoe;
					var tolerance = GeneralAneroidBarometer.TemperatureCoefficient.GetSetPointTolerance(sp, td);
					if (Math.Abs(temCoe) <= tolerance)
						return true;
					return false;
				},
			},
			SupplementaryCorrectionValue = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 2.5,
				CheckRule = (sp, td) =>
				{
					// Expects the supplementary correction final result type rather than a
					// round-trip set point, and the cast must succeed for the property access.
					var avgSupplyCorrection = (sp as AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult).AverageSupplementaryCorrectionBarometricError;
					GeneralAneroidBarometer.SupplementaryCorrectionValue.CheckingValue = avgSupplyCorrection;
					var tolerance = GeneralAneroidBarometer.SupplementaryCorrectionValue.GetSetPointTolerance(sp, td);
					if (Math.Abs(avgSupplyCorrection) <= tolerance)
						return true;
					return false;
				}

			},
		};

		/// <summary>
		/// Uses the same rule logic as the general preset but with a range-dependent averaged-error
		/// tolerance and tighter constant limits.
		/// </summary>
		public static readonly JJG272_2024_TestDataRequirement PreciseAneroidBarometer = new JJG272_2024_TestDataRequirement()
		{
			AverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var td1 = td;
					// Exact equality with the lower or upper range pressure of the device under
					// test selects 1.4, and every other set point gets 1.2. For example, a set
					// point of 800 on a range whose lower end is 800 gets 1.4.
					return sp1.SetPoint == td.FullDUTInfo.Range.Down.P || sp1.SetPoint == td.FullDUTInfo.Range.Up.P ? 1.4 : 1.2;
				},
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var td1 = td;
					var setPoint = (double)sp1.SetPoint;
					var avgBarometricError = (double)sp1.AverageBarometricError;
					PreciseAneroidBarometer.AverageBarometricError10hPa.CheckingValue = avgBarometricError;
					if (setPoint % 10.0d != 0)
						return true;
					var tolerance = PreciseAneroidBarometer.AverageBarometricError10hPa.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			AdjoiningAverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					return sp1.SetPoint >= 830.0d && sp1.SetPoint <= 1030 ? 0.5d : 1.0d;
				},
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var setPoint = (double)sp1.SetPoint;
					var avgBarometricError = (double)sp1.AverageBarometricErrorPreviousDifference;
					PreciseAneroidBarometer.AdjoiningAverageBarometricError10hPa.CheckingValue = avgBarometricError;
					if (double.IsNaN(avgBarometricError))
						return true;
					var tolerance = PreciseAneroidBarometer.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			TemperatureCoefficient = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 0.1,
				CheckRule = (sp, td) =>
				{
					var td1 = td;
					var temCoe = (double)td1.TemperatureCoefficient;
					PreciseAneroidBarometer.TemperatureCoefficient.CheckingValue = temCoe;
					var tolerance = PreciseAneroidBarometer.TemperatureCoefficient.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(temCoe) <= tolerance)
						return true;
					return false;
				},
			},
			SupplementaryCorrectionValue = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 1.2,
				CheckRule = (sp, td) =>
				{
                    var avgSupplyCorrection = (sp as AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult).AverageSupplementaryCorrectionBarometricError;
                    PreciseAneroidBarometer.SupplementaryCorrectionValue.CheckingValue = avgSupplyCorrection;
					var tolerance = PreciseAneroidBarometer.SupplementaryCorrectionValue.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgSupplyCorrection) <= tolerance)
						return true;
					return false;
				}

			},
		};

		public static readonly JJG272_2024_TestDataRequirement HighlandAneroidBarometer = new JJG272_2024_TestDataRequirement()
		{
			AverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 4.0,
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var td1 = td;
					var setPoint = (double)sp1.SetPoint;
					var avgBarometricError = (double)sp1.AverageBarometricError;
					HighlandAneroidBarometer.AverageBarometricError10hPa.CheckingValue = avgBarometricError;
					if (setPoint % 10.0d != 0)
						return true;
					var tolerance = HighlandAneroidBarometer.AverageBarometricError10hPa.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			AdjoiningAverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					// Highland widens the inclusive band to 550..1030: a set point of 600 gets
					// 1.3, and 500 gets 2.6.
					return sp1.SetPoint >= 550.0d && sp1.SetPoint <= 1030 ? 1.3d : 2.6d;
				},
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var setPoint = (double)sp1.SetPoint;
					var avgBarometricError = (double)sp1.AverageBarometricErrorPreviousDifference;
					HighlandAneroidBarometer.AdjoiningAverageBarometricError10hPa.CheckingValue = avgBarometricError;
					if (double.IsNaN(avgBarometricError))
						return true;
					var tolerance = HighlandAneroidBarometer.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			TemperatureCoefficient = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 0.26,
				CheckRule = (sp, td) =>
				{
					var td1 = td;
					var temCoe = (double)td1.TemperatureCoefficient;
					HighlandAneroidBarometer.TemperatureCoefficient.CheckingValue = temCoe;
					var tolerance = HighlandAneroidBarometer.TemperatureCoefficient.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(temCoe) <= tolerance)
						return true;
					return false;
				},
			},
			SupplementaryCorrectionValue = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 4.0,
				CheckRule = (sp, td) =>
				{
                    var avgSupplyCorrection = (sp as AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult).AverageSupplementaryCorrectionBarometricError;
                    HighlandAneroidBarometer.SupplementaryCorrectionValue.CheckingValue = avgSupplyCorrection;
					var tolerance = HighlandAneroidBarometer.SupplementaryCorrectionValue.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgSupplyCorrection) <= tolerance)
						return true;
					return false;
				}

			},
		};

		// barograph       JJG272-2009 P.3 表 3
		public static readonly JJG272_2024_TestDataRequirement AneroidBarograph = new JJG272_2024_TestDataRequirement()
		{

			AverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 1.5, // 海拔高度对应的气压示值
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
					var td1 = td;
					var setPoint = (double)sp1.SetPoint;
					// The barograph judges MiddleZeroBasedError at 10 hPa points instead of the
					// averaged error, but stores it under the same item.
					var avgBarometricError = (double)sp1.MiddleZeroBasedError;
					AneroidBarograph.AverageBarometricError10hPa.CheckingValue = avgBarometricError;
					if (setPoint % 10.0d != 0)
						return true;
					var tolerance = AneroidBarograph.AverageBarometricError10hPa.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			AdjoiningAverageBarometricError10hPa = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 0.7,
				CheckRule = (sp, td) =>
				{
					var sp1 = sp as RoundTripAneroidBarometerSetPointData;
                    var setPoint = (double)sp1.SetPoint;
                    var avgBarometricError = (double)sp1.AverageBarometricErrorPreviousDifference;
					AneroidBarograph.AdjoiningAverageBarometricError10hPa.CheckingValue = avgBarometricError;
					if (double.IsNaN(avgBarometricError))
						return true;
					var tolerance = AneroidBarograph.AdjoiningAverageBarometricError10hPa.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(avgBarometricError) <= tolerance)
						return true;
					return false;
				},
			},
			TemperatureCoefficient = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 0.13,
				CheckRule = (sp, td) => 
				{
					var td1 = td;
					var temCoe = (double)td1.TemperatureCoefficient;
					AneroidBarograph.TemperatureCoefficient.CheckingValue = temCoe;
					var tolerance = AneroidBarograph.TemperatureCoefficient.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(temCoe) <= tolerance)
						return true;
					return false;
				},
			},
			SupplementaryCorrectionValue = null
		};

		/// <summary>
		/// Every instance, including each static preset, gets its own temperature-change item here.
		/// Unlike the preset items, this rule captures the instance itself, so its CheckingValue is
		/// per instance.
		/// </summary>
		public JJG272_2024_TestDataRequirement()
		{
			HighLowTemperatureAtmosphereChange = new JJG272_2024_TestDataRequirementItem()
			{
				GetSetPointTolerance = (sp, td) => 3,
				CheckRule = (sp, td) =>
				{
					var td1 = td;
					// This is the difference between the reference values of the high- and
					// low-temperature set points. For example, 1013.0 and 1011.5 give 1.5, which
					// is within the tolerance of 3; because the absolute value is compared, the
					// order of the two values doesn't matter.
					var tac = td1.TemperatureCoefficientResult.HighSetPointData.RefValue - td1.TemperatureCoefficientResult.LowSetPointData.RefValue;
					HighLowTemperatureAtmosphereChange.CheckingValue = tac;
					var tolerance = HighLowTemperatureAtmosphereChange.GetSetPointTolerance.Invoke(sp, td);
					if (Math.Abs(tac) <= tolerance)
						return true;
					return false;
				},
			};
		}
		/// <summary>
		/// Private setters confine assignment to this class, so the items are fixed once a preset
		/// is built. Their delegates and CheckingValue stay publicly writable.
		/// </summary>
		public JJG272_2024_TestDataRequirementItem AverageBarometricError10hPa
		{
			get;
			private set;
		}

		public JJG272_2024_TestDataRequirementItem AdjoiningAverageBarometricError10hPa
		{
			get;
			private set;
		}
		public JJG272_2024_TestDataRequirementItem HighLowTemperatureAtmosphereChange
		{
			get;
			private set;
		}

		public JJG272_2024_TestDataRequirementItem TemperatureCoefficient
		{
			get;
			private set;
		}

		public JJG272_2024_TestDataRequirementItem SupplementaryCorrectionValue
		{
			get;
			private set;
		}
	}


	/// <summary>
	/// Represents one checkable quantity: a tolerance function, a rule that uses it, and the last
	/// value the rule judged.
	/// </summary>
	[Serializable]
	public class JJG272_2024_TestDataRequirementItem
	{
		public Func<SetPointDataBase, JJG272_2024_TestData, bool> CheckRule
		{
			get;
			set;
		}
		public Func<SetPointDataBase, JJG272_2024_TestData, double> GetSetPointTolerance
		{
			get;
			set;
		}
		/// <summary>
		/// Written by CheckRule as a side effect. It holds the value from the most recent rule run
		/// on this item, or 0 before any run.
		/// </summary>
		public double CheckingValue
		{
			get;
			set;
		}

		/// <summary>
		/// Returns false with checkingValue 0 when no rule is set. Otherwise it returns the rule's
		/// verdict and copies out the CheckingValue the rule just wrote.
		/// </summary>
		public bool Check(SetPointDataBase setPointData, JJG272_2024_TestData testData, out double checkingValue)
		{
			checkingValue = 0.0d;
			bool result = false;
			if (this.CheckRule != null)
			{
				result = this.CheckRule.Invoke(setPointData, testData);
				// Read after the rule runs, since the rule itself updates CheckingValue; reading
				// it first would give the previous call's value.
				checkingValue = this.CheckingValue;
			}
			return result;
		}
	}
}
