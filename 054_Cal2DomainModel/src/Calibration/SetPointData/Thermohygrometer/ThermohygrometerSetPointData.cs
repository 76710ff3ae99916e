/*
 * Holds one thermohygrometer calibration set point: the standard and unit-under-test readings for
 * each reading slot, their averages, the standard's correction and actual values, and the
 * resulting indication errors and pass flag. The constructor sizes the reading collections from
 * the profile's ReadingTimes and takes the point type from the calibration point. PointType then
 * decides which channel every calculation touches: temperature, humidity, both, or dew point.
 * InitializeDecimalDigits copies digit settings from the test data into the digit properties and
 * into each value's DecimalDigits, and the calculations round with those properties, so it should
 * run before calculating. CalculateCorrectionValue stores standard average minus UUT average as
 * the correction, while CalculateIndicationError adds that correction to the standard average and
 * sets Passed against the tolerance picked by SetToleranceValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer
{
	/// <summary>
	/// Most setters pass the property name as a string literal and a few pass an expression. The
	/// compiler does not check the literal form, so keep each literal in step with its property
	/// when renaming.
	/// </summary>
	[Serializable]
	public class ThermohygrometerSetPointData : SetPointDataBase
	{
		/// <summary>
		/// Set by the constructor only for HumidityPoint and SingleHumidityPoint; for other point
		/// types it stays 0. The tolerance lookup reads the calibration point's own humidity set
		/// point, not this property.
		/// </summary>
		private double _HumiditySetPoint;

		public double HumiditySetPoint
		{
			get => _HumiditySetPoint;
            set => this.SetPropertyValue(ref _HumiditySetPoint, value, "HumiditySetPoint");
        }

		/// <summary>
		/// Read only by the PointType getter, as the fallback used when the stored type has ID 0.
		/// </summary>
		private bool _IsHumidity;

		public bool IsHumidity
		{
			get => _IsHumidity;
            set => this.SetPropertyValue(ref _IsHumidity, value, "IsHumidity");
        }

		private ThermohygroCalibrationPointType _PointType;

		public ThermohygroCalibrationPointType PointType
		{
			// When the stored type has ID 0, the getter replaces it with HumidityPoint or
			// TemperaturePoint according to IsHumidity. It writes the field directly, without
			// SetPropertyValue, so a type with ID 0 is never returned.
			get
			{
				if (_PointType.ID == 0)
				    if (IsHumidity) _PointType = ThermohygroCalibrationPointType.HumidityPoint;
				    else
				        _PointType = ThermohygroCalibrationPointType.TemperaturePoint;
                return _PointType;
			}

			set => SetPropertyValue(ref _PointType, value, "PointType");
        }

		/// <summary>
		/// The constructor fills this in step with UUTReadingValues and DataCollectionTimes, so all
		/// three start with ReadingTimes entries.
		/// </summary>
		private ObservableCollection<ThermohygrometerSetointValue> _StandardReadingValues;

		public ObservableCollection<ThermohygrometerSetointValue> StandardReadingValues
		{
			get => _StandardReadingValues;
            set => SetPropertyValue(ref _StandardReadingValues, value, "StandardReadingValues");
        }

		/// <summary>
		/// Both calculation methods overwrite only the channel that matches PointType; the other
		/// channels keep whatever they held before.
		/// </summary>
		private ThermohygrometerSetointValue _StandardAverageReadingValue;

		public ThermohygrometerSetointValue StandardAverageReadingValue
		{
			get => _StandardAverageReadingValue;
            set => SetPropertyValue(ref _StandardAverageReadingValue, value, "StandardAverageReadingValue");
        }

		/// <summary>
		/// Starts as (0, 0, 0), while the other value holders use the parameterless constructor.
		/// CalculateCorrectionValue writes it, and CalculateIndicationError adds it to the standard
		/// average.
		/// </summary>
		private ThermohygrometerSetointValue _StandardCorrectionValue;

		public ThermohygrometerSetointValue StandardCorrectionValue
		{
			get => _StandardCorrectionValue;
            set => SetPropertyValue(ref _StandardCorrectionValue, value, "StandardCorrectionValue");
        }

		/// <summary>
		/// Written only by CalculateIndicationError, as the standard average plus the correction
		/// for the active channel.
		/// </summary>
		private ThermohygrometerSetointValue _StandardActualValue;

		public ThermohygrometerSetointValue StandardActualValue
		{
			get => _StandardActualValue;
            set => SetPropertyValue(ref _StandardActualValue, value, "StandardActualValue");
        }

		private ObservableCollection<ThermohygrometerSetointValue> _UUTReadingValues;

		public ObservableCollection<ThermohygrometerSetointValue> UUTReadingValues
		{
			get => _UUTReadingValues;
            set => SetPropertyValue(ref _UUTReadingValues, value, "UUTReadingValues");
        }

		/// <summary>
		/// Every slot is stamped with DateTime.Now when the set point is constructed.
		/// </summary>
		private ObservableCollection<DateTime> _DataCollectionTimes;

		public ObservableCollection<DateTime> DataCollectionTimes
		{
			get => _DataCollectionTimes;
            set => SetPropertyValue(ref _DataCollectionTimes, value, "DataCollectionTimes");
        }

		private ThermohygrometerSetointValue _UUTAverageReadingValue;

		public ThermohygrometerSetointValue UUTAverageReadingValue
		{
			get => _UUTAverageReadingValue;
            set => SetPropertyValue(ref _UUTAverageReadingValue, value, "UUTAverageReadingValue");
        }

		private double _IndicationError;

		/// <summary>
		/// Holds UUT average minus standard actual for temperature and dew point points, and for
		/// the temperature channel of a HumidityPoint.
		/// </summary>
		public double IndicationError
		{
			get => _IndicationError;

			set
			{
				// The constant pattern matches NaN, so NaN is stored straight into the field. It
				// skips SetPropertyValue, and IndicationErrorString keeps its previous text.
				if (value is double.NaN) _IndicationError = value;
				else
				{
					// The string is built before the number is stored. It is rounded to DataDigits
					// when IsValidNumber holds and is the raw ToString text otherwise.
					IndicationErrorString = value.IsValidNumber()? DecimalDigitsRound.Round(value, DataDigits):value.ToString();
                    SetPropertyValue(ref _IndicationError, value, "IndicationError");
				}
			}
		}

		private string _IndicationErrorString;

		public string IndicationErrorString
		{
			get => _IndicationErrorString;
            set => SetPropertyValue(ref _IndicationErrorString, value, "IndicationErrorString");
        }

		private double _RepeatabilityError;

		public double RepeatabilityError
		{
			get => _RepeatabilityError;

			// Unlike the indication errors, there is no NaN branch here, so NaN also updates the
			// string through the IsValidNumber check. No method in this class assigns this
			// property.
			set
			{
				RepeatabilityErrorString = value.IsValidNumber()?DecimalDigitsRound.Round(value, DataDigits):value.ToString();
                SetPropertyValue(ref _RepeatabilityError, value, "RepeatabilityError");
			}
		}

		private string _RepeatabilityErrorString;

		public string RepeatabilityErrorString
		{
			get => _RepeatabilityErrorString;
            set => SetPropertyValue(ref _RepeatabilityErrorString, value, "RepeatabilityErrorString");
        }

		private string _HumidityIndicationErrorString;

		public string HumidityIndicationErrorString
		{
			get => _HumidityIndicationErrorString;
            set => SetPropertyValue(ref _HumidityIndicationErrorString, value, "HumidityIndicationErrorString");
        }

		private double _HumidityIndicationError;

		public double HumidityIndicationError
		{
			get => _HumidityIndicationError;

			set
			{
				// Same NaN rule as IndicationError, but the string is rounded with
				// HumidityDataDigits.
				if (value is double.NaN) _HumidityIndicationError = value;
				else
				{
					HumidityIndicationErrorString = value.IsValidNumber()? DecimalDigitsRound.Round(value, HumidityDataDigits):value.ToString();
                    SetPropertyValue(ref _HumidityIndicationError, value, "HumidityIndicationError");
				}
			}
		}

		/// <summary>
		/// Keeps the default of 4 until InitializeDecimalDigits runs. It is used for UUT humidity
		/// averages, the humidity error string and the humidity tolerance.
		/// </summary>
		private int _HumidityDataDigits = 4;

		public int HumidityDataDigits
		{
			get => _HumidityDataDigits;
            set => SetPropertyValue(ref _HumidityDataDigits, value, "HumidityDataDigits");
        }

		/// <summary>
		/// Digits for the standard's humidity readings. InitializeDecimalDigits falls back to
		/// HumidityDataDigits when the test data gives 0.
		/// </summary>
		private int _RefHumidityDataDigits = 4;

		public int RefHumidityDataDigits
		{
			get => _RefHumidityDataDigits;
            set => SetPropertyValue(ref _RefHumidityDataDigits, value, "RefHumidityDataDigits");
        }

		/// <summary>
		/// Digits for the standard's temperature and dew point readings, with the same fallback to
		/// DataDigits when the test data gives 0.
		/// </summary>
		private int _RefDataDigits = 4;

		public int RefDataDigits
		{
			get => _RefDataDigits;
            set => SetPropertyValue(ref _RefDataDigits, value, "RefDataDigits");
        }

		/// <summary>
		/// Used for both temperature and dew point points; SetToleranceValue fills it.
		/// </summary>
		private ToleranceValue _Tolerance = new ToleranceValue();

		public ToleranceValue Tolerance
		{
			get => _Tolerance;
            set => SetPropertyValue(ref _Tolerance, value, "Tolerance");
        }

		private ToleranceValue _HumidityTolerance = new ToleranceValue();

		public ToleranceValue HumidityTolerance
		{
			get => _HumidityTolerance;
            set => SetPropertyValue(ref _HumidityTolerance, value, "HumidityTolerance");
        }

		/// <summary>
		/// Set only by SetDewpointTolerance, to half the tolerance it applies.
		/// </summary>
		private ToleranceValue _RepeatabilityTolerance = new ToleranceValue();

		public ToleranceValue RepeatabilityTolerance
		{
			get => _RepeatabilityTolerance;
            set => SetPropertyValue(ref _RepeatabilityTolerance, value, "RepeatabilityTolerance");
        }

		/// <summary>
		/// This and the three uncertainty properties below are only stored; no calculation in this
		/// class reads them.
		/// </summary>
		private SetPointUncertainty _Uncertainty;

		public SetPointUncertainty Uncertainty
		{
			get => _Uncertainty;
            set => SetPropertyValue(ref _Uncertainty, value, () => this.Uncertainty);
        }

		private string _UncertaintyModelID;

		public string UncertaintyModelID
		{
			get => _UncertaintyModelID;
            set => SetPropertyValue(ref _UncertaintyModelID, value, () => UncertaintyModelID);
        }

		private SetPointUncertainty _HumidityUncertainty;

		public SetPointUncertainty HumidityUncertainty
		{
			get => _HumidityUncertainty;
            set => SetPropertyValue(ref _HumidityUncertainty, value, () => HumidityUncertainty);
        }

		private string _HumidityUncertaintyModelID;

		public string HumidityUncertaintyModelID
		{
			get => _HumidityUncertaintyModelID;
            set => SetPropertyValue(ref _HumidityUncertaintyModelID, value, () => HumidityUncertaintyModelID);
        }

		/// <summary>
		/// Requires TestData.Profile to be a ThermohygrometerCalibrationProfile and calPoint to be
		/// a ThermohygroGeneralCalibrationPoint. Otherwise the as casts give null and the next
		/// member access throws.
		/// </summary>
		public ThermohygrometerSetPointData(TestDataBase testData, CalibrationPointInfo calPoint) : base(testData,
			calPoint)
		{
			StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
			StandardAverageReadingValue = new ThermohygrometerSetointValue();
			StandardCorrectionValue = new ThermohygrometerSetointValue(0, 0, 0);
			StandardActualValue = new ThermohygrometerSetointValue();
			UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
			UUTAverageReadingValue = new ThermohygrometerSetointValue();
			DataCollectionTimes = new ObservableCollection<DateTime>();

			// With ReadingTimes = 3, each side gets three empty readings and three timestamps;
			// with 0, all three collections stay empty.
			var profile = TestData.Profile as ThermohygrometerCalibrationProfile;
			for (var i = 0; i < profile.ReadingTimes; i++)
			{
				StandardReadingValues.Add(new ThermohygrometerSetointValue());
				UUTReadingValues.Add(new ThermohygrometerSetointValue());
				DataCollectionTimes.Add(DateTime.Now);
			}

			var variables = calPoint as ThermohygroGeneralCalibrationPoint;
			// If the point's type has ID 0, the getter reads below resolve it through IsHumidity,
			// which this constructor has not set.
			PointType = variables.PointType;
			if (PointType == ThermohygroCalibrationPointType.HumidityPoint ||
			    PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
				HumiditySetPoint = (double) variables.HumiditySetPoint.Value;
		}

		/// <summary>
		/// Picks tolerances by point type. Temperature points always take the fixed temperature
		/// tolerance, whatever tolerance type is selected. Any other point type leaves all
		/// tolerances unchanged. CalculateIndicationError calls this first.
		/// </summary>
		public void SetToleranceValue()
		{
			if (PointType == ThermohygroCalibrationPointType.HumidityPoint ||
			    PointType == ThermohygroCalibrationPointType.SingleHumidityPoint) SetHumidityTolerance();
			if (PointType == ThermohygroCalibrationPointType.TemperaturePoint)
				Tolerance.SetToleranceValue((TestData.UUTInfo as ThermohygrometerDUTInfo).FixedTemperatureToleranceValue,
					DataDigits);
			if (PointType == ThermohygroCalibrationPointType.DewpointPoint) SetDewpointTolerance();
		}

		/// <summary>
		/// Delegates to every reading and to the correction. Averages and actual values are not
		/// included, because the calculation methods derive them.
		/// </summary>
		public override void AssignmentData()
		{
			var count = StandardReadingValues.Count;
			for (var i = 0; i < count; i++) StandardReadingValues[i].AssignmentData();

			count = UUTReadingValues.Count;
			for (var i = 0; i < count; i++) UUTReadingValues[i].AssignmentData();

			StandardCorrectionValue.AssignmentData();
		}

		/// <summary>
		/// Standard readings are checked before UUT readings, and the first invalid one returns
		/// false. Each holder judges validity for the current PointType, and empty collections
		/// count as valid.
		/// </summary>
		public override  bool ValidData()
		{
			foreach (var setp in StandardReadingValues) if (!setp.ValidData(PointType)) return false;

			foreach (var setp in UUTReadingValues) if (!setp.ValidData(PointType)) return false;

			return true;
		}

		/// <summary>
		/// Each branch averages the standard readings, adds the correction to get the actual value,
		/// averages the UUT readings, then subtracts. For example, standard readings 20.10, 20.12
		/// and 20.14 average 20.12; a correction of 0.05 gives 20.17; UUT readings averaging 20.2
		/// give an error of 0.03. Passed changes only when the error is a number, so a NaN result
		/// keeps the earlier verdict.
		/// </summary>
		public virtual void CalculateIndicationError()
        {
			SetToleranceValue();
			// A HumidityPoint computes both channels, but only the humidity error decides Passed;
			// the temperature error is stored for display only.
			if (PointType == ThermohygroCalibrationPointType.HumidityPoint)
			{
                StandardAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
                    StandardReadingValues.Select(t => t.TemperatureValue.Value), RefDataDigits);

				StandardActualValue.TemperatureValue.Value = StandardAverageReadingValue.TemperatureValue.Value +
				                                             StandardCorrectionValue.TemperatureValue.Value;

				UUTAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.TemperatureValue.Value), DataDigits);

				IndicationError = UUTAverageReadingValue.TemperatureValue.Value -
				                  StandardActualValue.TemperatureValue.Value;

                StandardAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
                    StandardReadingValues.Select(t => t.HumidityValue.Value), RefHumidityDataDigits);

                StandardActualValue.HumidityValue.Value = StandardAverageReadingValue.HumidityValue.Value +
                                                             StandardCorrectionValue.HumidityValue.Value;

                UUTAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
                    UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);

                HumidityIndicationError = UUTAverageReadingValue.HumidityValue.Value -
                                          StandardActualValue.HumidityValue.Value;
				if (!double.IsNaN(HumidityIndicationError))
					Passed = HumidityTolerance.IsPassed(HumidityIndicationError);
			}
			else if (PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
			{
				// A single-humidity point touches only the humidity channel, leaving the
				// temperature fields and IndicationError as they were.
				StandardAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.HumidityValue.Value), RefHumidityDataDigits);

				StandardActualValue.HumidityValue.Value = StandardAverageReadingValue.HumidityValue.Value +
				                                             StandardCorrectionValue.HumidityValue.Value;

				UUTAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);

				HumidityIndicationError = UUTAverageReadingValue.HumidityValue.Value -
				                          StandardActualValue.HumidityValue.Value;
				if (!double.IsNaN(HumidityIndicationError))
					Passed = HumidityTolerance.IsPassed(HumidityIndicationError);
			}
			else if (PointType == ThermohygroCalibrationPointType.TemperaturePoint)
			{
				// The standard side is rounded with RefDataDigits and the UUT side with
				// DataDigits.
				StandardAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.TemperatureValue.Value), RefDataDigits);

				StandardActualValue.TemperatureValue.Value = StandardAverageReadingValue.TemperatureValue.Value +
				                                             StandardCorrectionValue.TemperatureValue.Value;

				UUTAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.TemperatureValue.Value), DataDigits);

				IndicationError = UUTAverageReadingValue.TemperatureValue.Value -
				                  StandardActualValue.TemperatureValue.Value;
				if (!double.IsNaN(IndicationError))
					Passed = Tolerance.IsPassed(IndicationError);
			}
			else if (PointType == ThermohygroCalibrationPointType.DewpointPoint)
			{
				// Dew point uses the temperature digit settings and the temperature Tolerance.
				StandardAverageReadingValue.DewPointTemperature.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.DewPointTemperature.Value), RefDataDigits);

				StandardActualValue.DewPointTemperature.Value = StandardAverageReadingValue.DewPointTemperature.Value +
				                                                StandardCorrectionValue.DewPointTemperature.Value;

				UUTAverageReadingValue.DewPointTemperature.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.DewPointTemperature.Value), DataDigits);

				IndicationError = UUTAverageReadingValue.DewPointTemperature.Value -
				                  StandardActualValue.DewPointTemperature.Value;
				if (!double.IsNaN(IndicationError))
					Passed = Tolerance.IsPassed(IndicationError);
			}
		}

		/// <summary>
		/// Derives the correction as standard average minus UUT average for each active channel;
		/// for example, 50.0 and 49.6 give 0.4. It does not touch the errors, Passed or the
		/// tolerances.
		/// </summary>
		public virtual void CalculateCorrectionValue()
		{
			if (PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
			{
				StandardAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.HumidityValue.Value), RefHumidityDataDigits);

				UUTAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);

				StandardCorrectionValue.HumidityValue.Value = StandardAverageReadingValue.HumidityValue.Value -
				                                              UUTAverageReadingValue.HumidityValue.Value;
			}
			else if (PointType == ThermohygroCalibrationPointType.HumidityPoint)
			{
				// HumidityPoint derives corrections for both the temperature and humidity
				// channels.
				StandardAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.TemperatureValue.Value), RefDataDigits);

				UUTAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.TemperatureValue.Value), DataDigits);

				StandardCorrectionValue.TemperatureValue.Value = StandardAverageReadingValue.TemperatureValue.Value -
				                                                 UUTAverageReadingValue.TemperatureValue.Value;


				StandardAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.HumidityValue.Value), RefHumidityDataDigits);

				UUTAverageReadingValue.HumidityValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.HumidityValue.Value), HumidityDataDigits);

				StandardCorrectionValue.HumidityValue.Value = StandardAverageReadingValue.HumidityValue.Value -
				                                              UUTAverageReadingValue.HumidityValue.Value;
			}
			else if (PointType == ThermohygroCalibrationPointType.TemperaturePoint)
			{
				StandardAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.TemperatureValue.Value), RefDataDigits);

				UUTAverageReadingValue.TemperatureValue.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.TemperatureValue.Value), DataDigits);

				StandardCorrectionValue.TemperatureValue.Value = StandardAverageReadingValue.TemperatureValue.Value -
				                                                 UUTAverageReadingValue.TemperatureValue.Value;
			}
			else if (PointType == ThermohygroCalibrationPointType.DewpointPoint)
			{
				StandardAverageReadingValue.DewPointTemperature.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					StandardReadingValues.Select(t => t.DewPointTemperature.Value), RefDataDigits);

				UUTAverageReadingValue.DewPointTemperature.Value = CalculatorWithDigitsRound.AverageWithDigitsRound(
					UUTReadingValues.Select(t => t.DewPointTemperature.Value), DataDigits);

				StandardCorrectionValue.DewPointTemperature.Value = StandardAverageReadingValue.DewPointTemperature.Value -
				                                                    UUTAverageReadingValue.DewPointTemperature.Value;
			}
		}

		/// <summary>
		/// Only replaces TestData. Digits and tolerances come from TestData only when
		/// InitializeDecimalDigits and the tolerance methods run, so call those again for the new
		/// data to take effect.
		/// </summary>
		public virtual void DataMapping(TestDataBase testData)
		{
			TestData = testData;
		}

		public virtual void InitializeDecimalDigits()
		{
            // With no test data the digit defaults of 4 stay. Otherwise TestData must be a
            // ThermohygrometerTestData.
            if(TestData == null)
                return;
			HumidityDataDigits = (TestData as ThermohygrometerTestData).HumidityDigits;
			RefHumidityDataDigits = HumidityDataDigits;
			// A reference digit count of 0 means "same as the UUT". For example, HumidityDigits 1
			// with RefHumidityDigits 0 gives 1 for both sides, while RefHumidityDigits 2 gives the
			// standard side 2.
			if ((TestData as ThermohygrometerTestData).RefHumidityDigits != 0)
				RefHumidityDataDigits = (TestData as ThermohygrometerTestData).RefHumidityDigits;

			DataDigits = (TestData as ThermohygrometerTestData).TemperatureDigits;
			RefDataDigits = DataDigits;
			if ((TestData as ThermohygrometerTestData).RefTemperatureDigits != 0)
				RefDataDigits = (TestData as ThermohygrometerTestData).RefTemperatureDigits;
			// Standard readings take the reference digits and UUT readings the UUT digits, with
			// dew point following temperature. Only readings present now are updated.
			foreach (var sp in StandardReadingValues)
			{
				sp.TemperatureValue.DecimalDigits = RefDataDigits;
				sp.HumidityValue.DecimalDigits = RefHumidityDataDigits;
				sp.DewPointTemperature.DecimalDigits = RefDataDigits;
			}
			foreach (var sp in UUTReadingValues)
			{
				sp.TemperatureValue.DecimalDigits = DataDigits;
				sp.HumidityValue.DecimalDigits = HumidityDataDigits;
				sp.DewPointTemperature.DecimalDigits = DataDigits;
			}

			// The derived standard-side holders use the reference digits, matching the readings
			// they are computed from.
			StandardActualValue.TemperatureValue.DecimalDigits = RefDataDigits;
			StandardActualValue.HumidityValue.DecimalDigits = RefHumidityDataDigits;
			StandardActualValue.DewPointTemperature.DecimalDigits = RefDataDigits;

			StandardAverageReadingValue.TemperatureValue.DecimalDigits = RefDataDigits;
			StandardAverageReadingValue.HumidityValue.DecimalDigits = RefHumidityDataDigits;
			StandardAverageReadingValue.DewPointTemperature.DecimalDigits = RefDataDigits;

			StandardCorrectionValue.TemperatureValue.DecimalDigits = RefDataDigits;
			StandardCorrectionValue.HumidityValue.DecimalDigits = RefHumidityDataDigits;
			StandardCorrectionValue.DewPointTemperature.DecimalDigits = RefDataDigits;

			UUTAverageReadingValue.TemperatureValue.DecimalDigits = DataDigits;
			UUTAverageReadingValue.HumidityValue.DecimalDigits = HumidityDataDigits;
			UUTAverageReadingValue.DewPointTemperature.DecimalDigits = DataDigits;
		}

		public void SetHumidityTolerance()
		{
			// Requires UUTInfo to be a ThermohygrometerDUTInfo.
			var duTInfo = TestData.UUTInfo as ThermohygrometerDUTInfo;
			if (duTInfo.SelectedHumidityToleranceType == TemperatureAccuracyType.FixedValue)
			{
				HumidityTolerance.SetToleranceValue(duTInfo.FixedHumidityToleranceValue, HumidityDataDigits);
			}
			else
			{
				// Segments are matched on inclusive bounds, and each match overwrites the last.
				// For example, with segments [0, 50] and [50, 100], a set point of 50 gets the
				// second segment's tolerance. When no segment matches, HumidityTolerance keeps its
				// previous value.
				var sp = (double) (CalibrationPoint as ThermohygroGeneralCalibrationPoint).HumiditySetPoint.Value;
				foreach (var sti in duTInfo.SegmentTolerance.ToleranceItems)
					if (sp >= sti.RangeMin && sp <= sti.RangeMax)
						HumidityTolerance.SetToleranceValue(sti.Tolerance, HumidityDataDigits);
			}
		}

		/// <summary>
		/// The branch depends on the humidity tolerance type selection, while the values come from
		/// the temperature settings. Repeatability is half the applied tolerance; for example, 0.4
		/// gives 0.2.
		/// </summary>
		public void SetDewpointTolerance()
		{
			var duTInfo = TestData.UUTInfo as ThermohygrometerDUTInfo;
			if (duTInfo.SelectedHumidityToleranceType == TemperatureAccuracyType.FixedValue)
			{
				Tolerance.SetToleranceValue(duTInfo.FixedTemperatureToleranceValue, DataDigits);
				RepeatabilityTolerance.SetToleranceValue(duTInfo.FixedTemperatureToleranceValue / 2, DataDigits);
			}
			else
			{
				// Segments are looked up by the calibration point's SetPoint, with the same
				// inclusive, last-match-wins rule as the humidity lookup. When no segment matches,
				// both tolerances are left unchanged.
				var sp = (double) (CalibrationPoint as ThermohygroGeneralCalibrationPoint).SetPoint;
				foreach (var sti in duTInfo.SegmentTolerance.ToleranceItems) {
					if (sp >= sti.RangeMin && sp <= sti.RangeMax)
					{
						Tolerance.SetToleranceValue(sti.Tolerance, DataDigits);
						RepeatabilityTolerance.SetToleranceValue(sti.Tolerance / 2, DataDigits);
					}
				}
			}
		}
	}
}
