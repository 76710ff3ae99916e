/*
 * Holds a temperature indicator set point's reference-standard readings and turns them into a
 * reference value, a real temperature and the deviation of the unit under test. Readings live in
 * four per-cycle collections (reference, temperature, electrical, cold-end). AssignmentData parses
 * their entry text into values, ValidData rejects NaN readings, and CalculateRefTemperatureData
 * then averages them and runs CalculateRefData. The calculation branches on reference type:
 * temperature-style references average temperatures and add a correction, while thermocouple and
 * other sensors convert electrical readings through a sensor converter, with cold-end compensation
 * for thermocouples and an E correction. In Strengthen collection mode two child reference objects
 * are created; each per-reference step then runs on both children, and this object keeps their
 * means.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
	/// <summary>
	/// Serializable, so every field is stored unless marked NonSerialized; the Rtp string and three
	/// breakdown display strings are marked, so they come back null after deserialization until
	/// CalculateOneRefData or CalculateRefData sets them again.
	/// </summary>
	[Serializable]
	public abstract class TemperatureIndicatorSetPointDataBase : TemperatureDUTSetPointDataBase
	{
		/// <summary>
		/// 温度表设定温度点参考标准温度传感器计量数据
		/// </summary>
		private TemperatureIndicatorSetPointRefData _RefData1;

		/// <summary>
		/// 温度表设定温度点参考标准温度传感器计量数据
		/// </summary>
		private TemperatureIndicatorSetPointRefData _RefData2;

		/// <summary>
		/// 温度表设定温度点参考标准温度传感器计量数据
		/// </summary>
		public TemperatureIndicatorSetPointRefData RefData1
		{
			get { return _RefData1; }
			set
			{
				// Stays null unless the constructor creates it in Strengthen mode or a caller
				// assigns it; two-reference behaviour needs both RefData1 and RefData2.
				SetPropertyValue(ref _RefData1, value, "RefData1");
			}
		}

		/// <summary>
		/// 温度表设定温度点参考标准温度传感器计量数据
		/// </summary>
		public TemperatureIndicatorSetPointRefData RefData2
		{
			get { return _RefData2; }
			set
			{
				SetPropertyValue(ref _RefData2, value, "RefData2");
			}
		}

		/// <summary>
		/// 是否显示第二个温度标准
		/// </summary>
		private bool IsShowSecondRef
		{
			// Both children must exist; with only one set, every method treats the object as
			// single-reference and works on its own collections.
			get { return RefData1 != null && RefData2 != null; }
		}

		/// <summary>
		/// 温度校准项目类型
		/// </summary>
		protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
		{
			get { return TemperatureCalibrationItemType.Indicator; }
		}

		/// <summary>
		/// 行程类型
		/// </summary>
		private SetPointDataTripType _TripType = SetPointDataTripType.None;
		/// <summary>
		/// 行程类型
		/// </summary>
		public SetPointDataTripType TripType
		{
			get { return _TripType; }
			set
			{
				// Set once in the constructor and passed unchanged to both children; no
				// calculation in this class reads it.
				SetPropertyValue(ref _TripType, value, () => TripType);
			}
		}

		/// <summary>
		/// Subclasses can override this to true; then RefData and RefAverage use
		/// ReferenceDecimalDigits_T, and every reference-type test takes the temperature branch
		/// whatever ReferenceType says, including for thermocouple and other-sensor references.
		/// </summary>
		public virtual bool IsUseTemperatureShowRefValue
		{
			get { return false; }
		}

		/// <summary>
		/// The base constructor runs first, so the profile's Cycles count is read from state the
		/// base has set up.
		/// </summary>
		public TemperatureIndicatorSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
			: base(point, testData)
		{
			TripType = tripType;

			RefData = new ObservableCollection<SetPointDataValue>();
			RefTemperatureData = new ObservableCollection<SetPointDataValue>();
			RefElectricityData = new ObservableCollection<SetPointDataValue>();
			CoolEndRefTemperatureData = new ObservableCollection<SetPointDataValue>();

			// Each of the four collections gets one entry per cycle, e.g. Cycles = 3 gives three
			// entries each; cold-end entries start at 0, while the other three use the
			// parameterless SetPointDataValue.
			for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
			{
				RefData.Add(new SetPointDataValue());
				RefElectricityData.Add(new SetPointDataValue());
				CoolEndRefTemperatureData.Add(new SetPointDataValue(0));
				RefTemperatureData.Add(new SetPointDataValue());
			}

			// Matches the zeroed cold-end entries; ClearOneRefTestData later restores the same
			// zero.
			CoolEndRefTemperature = 0;

			// The type test stops a child from building its own children: a child runs this same
			// constructor, so without the test construction would recurse with no end.
			if (CalibrationItemProfile is TemperatureIndicatorCalibrationItem && !(this is TemperatureIndicatorSetPointRefData))
			{
				if ((CalibrationItemProfile as TemperatureIndicatorCalibrationItem).STDCollectionMode == STDCollectionMode.Strengthen)
				{
					// Both children get the same point, test data and trip type, so their
					// collections are sized by the same constructor code that CalculateRefData's
					// entry-wise averaging loops index into.
					RefData1 = new TemperatureIndicatorSetPointRefData(point, testData, tripType);
					RefData2 = new TemperatureIndicatorSetPointRefData(point, testData, tripType);
				}
			}
		}

		/// <summary>
		/// 参考标准温度
		/// </summary>
		private ObservableCollection<SetPointDataValue> _RefData;

		/// <summary>
		/// 基准温度
		/// </summary>
		private ObservableCollection<SetPointDataValue> _RefTemperatureData;

		/// <summary>
		/// 参考标准电气
		/// </summary>
		private ObservableCollection<SetPointDataValue> _RefElectricityData;

		/// <summary>
		/// 冷端基准温度
		/// </summary>
		private ObservableCollection<SetPointDataValue> _CoolEndRefTemperatureData;

		/// <summary>
		/// 参考标准温度
		/// </summary>
		public ObservableCollection<SetPointDataValue> RefData
		{
			get { return _RefData; }
			set
			{
				// Replacing the collection raises a change notice; ImportOneRefCommonData assigns
				// another set point's instance here, after which both objects share one
				// collection.
				SetPropertyValue(ref _RefData, value, "RefData");
			}
		}

		/// <summary>
		/// 基准温度
		/// </summary>
		public ObservableCollection<SetPointDataValue> RefTemperatureData
		{
			get { return _RefTemperatureData; }
			set
			{
				// For thermocouple and other-sensor references CalculateOneRefData overwrites
				// these entries with temperatures converted back from the electrical readings.
				SetPropertyValue(ref _RefTemperatureData, value, "RefTemperatureData");
			}
		}

		/// <summary>
		/// 参考标准电气
		/// </summary>
		public ObservableCollection<SetPointDataValue> RefElectricityData
		{
			get { return _RefElectricityData; }
			set
			{
				// Raw electrical readings; RefElectricityDataCompatible can fill them from the
				// temperature readings when all of them are NaN.
				SetPropertyValue(ref _RefElectricityData, value, "RefElectricityData");
			}
		}

		/// <summary>
		/// 冷端基准温度
		/// </summary>
		public ObservableCollection<SetPointDataValue> CoolEndRefTemperatureData
		{
			get { return _CoolEndRefTemperatureData; }
			set
			{
				// Read only for TC references, where each entry is converted to E and added to the
				// electrical reading at the same index.
				SetPropertyValue(ref _CoolEndRefTemperatureData, value, "CoolEndRefTemperatureData");
			}
		}

		/// <summary>
		/// 标准温度计读数均值
		/// </summary>
		private double _RefAverage;

		/// <summary>
		/// 基准温度均值
		/// </summary>
		private double _RefTemperatureAverage;
		
		/// <summary>
		/// 参考标准电气均值
		/// </summary>
		private double _RefElectricityAverage;
		
		/// <summary>
		/// 标准器标称E值
		/// </summary>
		private double _NominalRefEValue;

		/// <summary>
		/// 标准温度计微分电流值
		/// </summary>
		private double _RefDCValue;

		/// <summary>
		/// 标准温度计冷端温度
		/// </summary>
		private double _CoolEndRefTemperature;

		/// <summary>
		/// Excluded from serialization; it only carries the rounded E value at 0.01 °C that
		/// CalculateOneRefData works out for SPRT and RTD sensors.
		/// </summary>
		[NonSerialized]
		private string _RtpStringForCalculation;

		#region 显示字符串
		/// <summary>
		/// 标准温度计读数均值
		/// </summary>
		private string _RefAverageString;

		/// <summary>
		/// Raw electrical mean before cold-end compensation, shown as a breakdown; recomputed by
		/// calculation and so not serialized.
		/// </summary>
		[NonSerialized]
		private string _RefAverageStringWithouteCool;

		/// <summary>
		/// Compensated mean plus the rounded E correction; not serialized, rebuilt by calculation.
		/// </summary>
		[NonSerialized]
		private string _RefAverageStringWithCorrection;

		/// <summary>
		/// TC cold-end share of the mean; not serialized, rebuilt by calculation.
		/// </summary>
		[NonSerialized]
		private string _RefeCoolAverageString;

		/// <summary>
		/// 基准温度均值
		/// </summary>
		private string _RefTemperatureAverageString;

		/// <summary>
		/// 参考标准电气均值
		/// </summary>
		private string _RefElectricityAverageString;

		/// <summary>
		/// 标准器标称E值
		/// </summary>
		private string _NominalRefEValueString;

		/// <summary>
		/// 标准温度计微分电流值
		/// </summary>
		private string _RefDCValueString;

		/// <summary>
		/// 标准温度计冷端温度
		/// </summary>
		private string _CoolEndRefTemperatureString;
		#endregion

		/// <summary>
		/// 标准温度计读数均值
		/// </summary>
		public double RefAverage
		{
			get { return _RefAverage; }
			set
			{
				// The display string is rounded first, with temperature digits when
				// IsUseTemperatureShowRefValue is true and reference digits otherwise, so it is
				// already current when the RefAverage change is reported.
				RefAverageString = DecimalDigitsRound.Round(value, IsUseTemperatureShowRefValue ? ReferenceDecimalDigits_T : ReferenceDecimalDigits);
				SetPropertyValue(ref _RefAverage, value, "RefAverage");
			}
		}

		/// <summary>
		/// 基准温度均值
		/// </summary>
		public double RefTemperatureAverage
		{
			get { return _RefTemperatureAverage; }
			set
			{
				// Always rounded with temperature digits, since these readings are temperatures
				// even for electrical references.
				RefTemperatureAverageString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits_T);
				SetPropertyValue(ref _RefTemperatureAverage, value, "RefTemperatureAverage");
			}
		}

		/// <summary>
		/// 参考标准电气均值
		/// </summary>
		public double RefElectricityAverage
		{
			get { return _RefElectricityAverage; }
			set
			{
				// Rounded with reference digits because the values are in the reference's
				// electrical unit.
				RefElectricityAverageString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);
				SetPropertyValue(ref _RefElectricityAverage, value, "RefElectricityAverage");
			}
		}

		/// <summary>
		/// 标准器标称E值
		/// </summary>
		public double NominalRefEValue
		{
			get { return _NominalRefEValue; }
			set
			{
				// Formatting goes through a virtual hook; the base version rounds with
				// ReferenceDecimalDigits, and subclasses may choose other digits.
				SetNominalRefEValueString(value);
				SetPropertyValue(ref _NominalRefEValue, value, "NominalRefEValue");
			}
		}

		/// <summary>
		/// 标准温度计微分电流值
		/// </summary>
		public double RefDCValue
		{
			get { return _RefDCValue; }
			set
			{
				// Same virtual hook pattern as NominalRefEValue, so subclasses control how the
				// slope is shown.
				SetRefDCValueString(value);
				SetPropertyValue(ref _RefDCValue, value, "RefDCValue");
			}
		}

		/// <summary>
		/// 标准温度计冷端温度
		/// </summary>
		public double CoolEndRefTemperature
		{
			get { return _CoolEndRefTemperature; }
			set
			{
				// Cold-end temperatures use temperature digits, e.g. a mean of 20.15 shown to
				// ReferenceDecimalDigits_T places.
				CoolEndRefTemperatureString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits_T);
				SetPropertyValue(ref _CoolEndRefTemperature, value, "CoolEndRefTemperature");
			}
		}

		/// <summary>
		/// Plain field access with no change notice; CalculateOneRefData writes it on this object
		/// for SPRT and RTD sensors.
		/// </summary>
		public string RtpStringForCalculation
		{
			get { return _RtpStringForCalculation; }
			set { _RtpStringForCalculation = value; }
		}

		#region 标准温度计标准器修正信息
		/// <summary>
		/// 标准温度计标准器修正信息
		/// </summary>
		private double _RefCorrectionValue;

		/// <summary>
		/// 标准温度计温度计算值
		/// </summary>
		private double _ERefCorrectionValue;

		/// <summary>
		/// 标准温度计温度计算值字串
		/// </summary>
		private string _ERefCorrectionValueString;

		/// <summary>
		/// 标准温度计修正数据编号
		/// </summary>
		private string _ERefValueCorrectionID;
		#endregion

		#region 标准器计算实际温度
		/// <summary>
		/// 标准器计算实际温度
		/// </summary>
		private double _RealTemperature;

		/// <summary>
		/// 标准器计算实际温度
		/// </summary>
		private string _RealTemperatureString;

		/// <summary>
		/// 标准器计算被检温度表偏差值
		/// </summary>
		private double _RealTemperatureDeviation;

		/// <summary>
		/// 标准器计算被检温度表偏差值
		/// </summary>
		private string _RealTemperatureDeviationString;

		/// <summary>
		/// 实际温度修正值
		/// </summary>
		private double _RealTemperatureCorrectionValue;

		/// <summary>
		/// 实际温度修正值
		/// </summary>
		private string _RealTemperatureCorrectionValueString;

		/// <summary>
		/// 标准器计算实际温度
		/// </summary>
		public double RealTemperature
		{
			get { return _RealTemperature; }
			set
			{
				// Only the string is rounded; the stored double keeps full precision, so means
				// computed from it are not pre-rounded.
				RealTemperatureString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits_T);
				SetPropertyValue(ref _RealTemperature, value, "RealTemperature");
			}
		}

		/// <summary>
		/// 标准器计算实际温度
		/// </summary>
		public string RealTemperatureString
		{
			get { return _RealTemperatureString; }
			set
			{
				SetPropertyValue(ref _RealTemperatureString, value, "RealTemperatureString");
			}
		}

		/// <summary>
		/// 标准器计算被检温度表偏差值
		/// </summary>
		public double RealTemperatureDeviation
		{
			get { return _RealTemperatureDeviation; }
			set
			{
				RealTemperatureDeviationString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits_T);
				// The correction is always the negation of the deviation: setting a deviation of
				// -0.08 sets the correction to +0.08, whose own setter refreshes its string.
				RealTemperatureCorrectionValue = -value;
				SetPropertyValue(ref _RealTemperatureDeviation, value, "RealTemperatureDeviation");
			}
		}

		/// <summary>
		/// 标准器计算被检温度表偏差值
		/// </summary>
		public string RealTemperatureDeviationString
		{
			get { return _RealTemperatureDeviationString; }
			set
			{
				SetPropertyValue(ref _RealTemperatureDeviationString, value, "RealTemperatureDeviationString");
			}
		}

		/// <summary>
		/// 实际温度修正值
		/// </summary>
		public double RealTemperatureCorrectionValue
		{
			get { return _RealTemperatureCorrectionValue; }
			set
			{
				// Written only through RealTemperatureDeviation's setter in this class, so it
				// never drifts from that value.
				RealTemperatureCorrectionValueString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits_T);
				SetPropertyValue(ref _RealTemperatureCorrectionValue, value, "RealTemperatureCorrectionValue");
			}
		}

		/// <summary>
		/// 实际温度修正值
		/// </summary>
		public string RealTemperatureCorrectionValueString
		{
			get { return _RealTemperatureCorrectionValueString; }
			set
			{
				SetPropertyValue(ref _RealTemperatureCorrectionValueString, value, "RealTemperatureCorrectionValueString");
			}
		}
		#endregion

		/// <summary>
		/// 设置小数点
		/// </summary>
		public override void SetDataDecimalDigits()
		{
			// Reference digits are set before the subclass's unit-under-test digits.
			SetRefDataDecimalDigits();
			SetUUTDataDecimalDigits();
		}

		/// <summary>
		/// 设置参考温度小数点
		/// </summary>
		public virtual void SetRefDataDecimalDigits()
		{
			// In two-reference mode the children get digits as well as this object, whose
			// collections later hold their averages.
			if (IsShowSecondRef)
			{
				SetOneRefDataDecimalDigits(RefData1);
				SetOneRefDataDecimalDigits(RefData2);
			}
			SetOneRefDataDecimalDigits(this);
		}

		/// <summary>
		/// Null or empty collections are skipped; each remaining entry gets digits by its
		/// collection's kind.
		/// </summary>
		private void SetOneRefDataDecimalDigits(TemperatureIndicatorSetPointDataBase spIndicatorData)
		{
			if (spIndicatorData.RefData != null && spIndicatorData.RefData.Count > 0)
			{
				foreach (SetPointDataValue setPointRefItem in spIndicatorData.RefData)
				{
					// The digits come from this object's IsUseTemperatureShowRefValue and digit
					// settings, not the child's, so children format the same way as the parent.
					setPointRefItem.DecimalDigits = IsUseTemperatureShowRefValue ? ReferenceDecimalDigits_T : ReferenceDecimalDigits;
				}
			}
			if (spIndicatorData.RefTemperatureData != null && spIndicatorData.RefTemperatureData.Count > 0)
			{
				foreach (SetPointDataValue setPointRefTemperatureItem in spIndicatorData.RefTemperatureData)
				{
					setPointRefTemperatureItem.DecimalDigits = ReferenceDecimalDigits_T;
				}
			}
			if (spIndicatorData.RefElectricityData != null && spIndicatorData.RefElectricityData.Count > 0)
			{
				foreach (SetPointDataValue setPointRefElectricityItem in spIndicatorData.RefElectricityData)
				{
					setPointRefElectricityItem.DecimalDigits = ReferenceDecimalDigits;
				}
			}
			if (spIndicatorData.CoolEndRefTemperatureData != null && spIndicatorData.CoolEndRefTemperatureData.Count > 0)
			{
				foreach (SetPointDataValue setPointCoolEndingRefTemperatureItem in spIndicatorData.CoolEndRefTemperatureData)
				{
					setPointCoolEndingRefTemperatureItem.DecimalDigits = ReferenceDecimalDigits_T;
				}
			}
		}

		/// <summary>
		/// 设置被检温度表小数点
		/// </summary>
		public virtual void SetUUTDataDecimalDigits()
		{
		}

		protected virtual void SetNominalRefEValueString(double value)
		{
			NominalRefEValueString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);
		}

		protected virtual void SetRefDCValueString(double value)
		{
			RefDCValueString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);
		}

		#region 显示字符串

		/// <summary>
		/// 参考标准温度单位
		/// </summary>
		public string RefDataUnitString
		{
			get
			{
				// Temperature-style references report the test data's set-point unit; TestData
				// must be a TemperatureTestData here, or the as-cast yields null and the property
				// access throws.
				if (IsUseTemperatureShowRefValue || ReferenceType == TSetPointReferenceType.TemperatureGauge || ReferenceType == TSetPointReferenceType.None)
				{
					return (TestData as TemperatureTestData).SetPointUnitString;
				}
				// Thermocouple and other sensors show the reference's electrical unit; with no
				// Reference, or any other type, the unit is empty.
				if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
				{
					if (Reference != null)
						return Reference.ElectricUnitString;
				}
				return string.Empty;
			}
		}
		#endregion

		#region 显示字符串
		/// <summary>
		/// 标准温度计读数均值
		/// </summary>
		public string RefAverageString
		{
			get { return _RefAverageString; }
			set
			{
				SetPropertyValue<string>(ref _RefAverageString, value, "RefAverageString");
			}
		}

		/// <summary>
		/// 实际减均温误差后标准温度计读数均值
		/// </summary>
		public string RefAverageStringWithouteCool
		{
			get { return _RefAverageStringWithouteCool; }
			// Filled with the raw electrical mean before cold-end compensation, e.g. readings
			// 4.000 and 4.002 give 4.001.
			set { SetPropertyValue<string>(ref _RefAverageStringWithouteCool, value, "RefAverageStringWithouteCool"); }
		}

		/// <summary>
		/// 补偿E修正值后实际温度计参考值
		/// </summary>
		public string RefAverageStringWithCorrection
		{
			get { return _RefAverageStringWithCorrection; }
			// Compensated mean plus the rounded E correction, e.g. 4.798 + 0.004 shown as 4.802.
			set { SetPropertyValue<string>(ref _RefAverageStringWithCorrection, value, "RefAverageStringWithCorrection"); }
		}

		/// <summary>
		/// 冷端温度E值
		/// </summary>
		public string RefeCoolAverageString
		{
			get { return _RefeCoolAverageString; }
			// TC only: mean after cold-end compensation minus mean before it, e.g. 4.798 − 4.000 =
			// 0.798.
			set { SetPropertyValue<string>(ref _RefeCoolAverageString, value, "RefeCoolAverageString"); }
		}

		/// <summary>
		/// 基准温度均值
		/// </summary>
		public string RefTemperatureAverageString
		{
			get { return _RefTemperatureAverageString; }
			set
			{
				SetPropertyValue<string>(ref _RefTemperatureAverageString, value, "RefTemperatureAverageString");
			}
		}

		/// <summary>
		/// 参考标准电气均值
		/// </summary>
		public string RefElectricityAverageString
		{
			get { return _RefElectricityAverageString; }
			set
			{
				SetPropertyValue<string>(ref _RefElectricityAverageString, value, "RefElectricityAverageString");
			}
		}

		/// <summary>
		/// 标准器标称E值
		/// </summary>
		public string NominalRefEValueString
		{
			get { return _NominalRefEValueString; }
			set
			{
				SetPropertyValue<string>(ref _NominalRefEValueString, value, "NominalRefEValueString");
			}
		}

		/// <summary>
		/// 标准器标称E值单位
		/// </summary>
		public string NominalRefEValueUnitString
		{
			get
			{
				// Empty for temperature-style references, where NominalRefEValue is NaN; for
				// thermocouple and other sensors it is the electrical unit, or empty with no
				// Reference.
				if (!IsUseTemperatureShowRefValue && (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor))
				{
					if (Reference != null)
						return Reference.ElectricUnitString;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// 标准温度计微分电流值
		/// </summary>
		public string RefDCValueString
		{
			get { return _RefDCValueString; }
			set
			{
				SetPropertyValue<string>(ref _RefDCValueString, value, "RefDCValueString");
			}
		}

		/// <summary>
		/// 标准温度计冷端温度
		/// </summary>
		public string CoolEndRefTemperatureString
		{
			get { return _CoolEndRefTemperatureString; }
			set
			{
				SetPropertyValue<string>(ref _CoolEndRefTemperatureString, value, "CoolEndRefTemperatureString");
			}
		}
		#endregion

		#region 校准数据
		/// <summary>
		/// 标准温度计标准器修正信息
		/// </summary>
		public double RefCorrectionValue
		{
			get { return _RefCorrectionValue; }
			set
			{
				// Written by CalculateOneRefData only for TemperatureGauge references, from
				// Reference.GetTRefCorrectionValue at the set point; ClearResultData resets it to
				// 0.
				SetPropertyValue(ref _RefCorrectionValue, value, () => RefCorrectionValue);
			}
		}

		/// <summary>
		/// 参考标准E值
		/// </summary>
		public double ERefCorrectionValue
		{
			get { return _ERefCorrectionValue; }
			set
			{
				// The string uses reference digits; calculations re-round the double to the same
				// digits before adding it to reference values.
				ERefCorrectionValueString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);
				SetPropertyValue(ref _ERefCorrectionValue, value, () => ERefCorrectionValue);
			}
		}

		/// <summary>
		/// 参考标准E值字串
		/// </summary>
		public string ERefCorrectionValueString
		{
			get { return _ERefCorrectionValueString; }
			set
			{
				SetPropertyValue(ref _ERefCorrectionValueString, value, () => ERefCorrectionValueString);
			}
		}

		/// <summary>
		/// 参考标准E值修正ID
		/// </summary>
		public string ERefValueCorrectionID
		{
			get { return _ERefValueCorrectionID; }
			set
			{
				// GetECorrectionIDList adds it when not empty; ClearResultData resets it to an
				// empty string.
				SetPropertyValue(ref _ERefValueCorrectionID, value, () => ERefValueCorrectionID);
			}
		}
		#endregion

		/// <summary>
		/// 检查设定温度点校准数据完整性
		/// </summary>
		/// <returns></returns>
		public override bool ValidData()
		{
			// Reference readings are checked only when the base checks pass.
			if (!base.ValidData())
				return false;
			return ValidRefData();
		}

		#region NaN数据检查
		private bool ValidRefData()
		{
			// In two-reference mode only the children's readings are checked, because this
			// object's collections get their values from the children.
			if (!IsShowSecondRef)
			{
				return ValidOneRefData(this);
			}
			else
			{
				return ValidOneRefData(RefData1) && ValidOneRefData(RefData2);
			}
		}

		private bool ValidOneRefData(TemperatureIndicatorSetPointDataBase setPointData)
		{
			List<double> dataCollection = new List<double>();

			// Which readings count depends on this object's settings even when a child is checked:
			// temperatures for temperature-style references, electrical readings for thermocouple
			// and other sensors, plus cold-end readings for TC. Any other reference type collects
			// nothing.
			if (IsUseTemperatureShowRefValue || ReferenceType == TSetPointReferenceType.TemperatureGauge || ReferenceType == TSetPointReferenceType.None)
			{
				foreach (SetPointDataValue setPointRefTemperatureItem in setPointData.RefTemperatureData)
				{
					dataCollection.Add(setPointRefTemperatureItem.Value);
				}
			}
			else if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
			{
				foreach (SetPointDataValue setPointRefElectricitytItem in setPointData.RefElectricityData)
				{
					dataCollection.Add(setPointRefElectricitytItem.Value);
				}
				if (ReferenceType == TSetPointReferenceType.TC)
				{
					foreach (SetPointDataValue setPointRefCoolEndingItem in setPointData.CoolEndRefTemperatureData)
					{
						dataCollection.Add(setPointRefCoolEndingItem.Value);
					}
				}
			}

			return PressureDataCalculator.ContainNaN(dataCollection) == false;
		}

		/// <summary>
		/// Fills missing electrical readings from the temperature readings so electrical
		/// calculations have data; it does nothing when IsUseTemperatureShowRefValue is true or
		/// setPointData is null.
		/// </summary>
		protected void RefElectricityDataCompatible(TemperatureIndicatorSetPointDataBase setPointData)
		{
			// Any exception is swallowed, so a failure partway leaves earlier entries filled and
			// the rest as they were.
			try
			{
				if (IsUseTemperatureShowRefValue == false && setPointData != null)
				{
					if (setPointData.RefTemperatureData == null)
						return;
					// Filling happens only when every electrical entry is NaN and every
					// temperature entry is a number, e.g. temperatures [20.1, 20.2] with
					// electrical [NaN, NaN]; any mix returns with nothing changed.
					var tRefEmpty = setPointData.RefElectricityData.All(t => double.IsNaN(t.Value));
					var eRefNotEmpty = setPointData.RefTemperatureData.All(t => double.IsNaN(t.Value) == false);
					if (tRefEmpty == false || eRefNotEmpty == false)
						return;
					// Without a Reference, its sensor indicator or a converter for it, the method
					// returns with nothing changed.
					var tSensorTechnolodyIndicator = Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
					if (tSensorTechnolodyIndicator == null)
						return;
					TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(tSensorTechnolodyIndicator);
					if (converter == null)
						return;
					int index = -1;
					// index follows the position in RefTemperatureData and reads the electrical
					// entry at the same position, so the electrical collection must be at least as
					// long.
					foreach (var item in setPointData.RefTemperatureData)
					{
						index++;
						if (double.IsNaN(item.Value))
						{
							continue;
						}
						if (!double.IsNaN(setPointData.RefElectricityData[index].Value))
						{
							continue;
						}
						if (double.IsNaN(setPointData.RefElectricityData[index].Value))
							setPointData.RefElectricityData[index].Value = converter.TtoE(item.Value);
					}
				}
			}
			catch
			{

			}
		}
		#endregion

		/// <summary>
		/// 汇参考标准数据的到所有设定温度值中
		/// </summary>
		public override void AssignmentData()
		{
			// Children are parsed first and then this object's own entries.
			if (IsShowSecondRef)
			{
				AssignmentOneRefData(RefData1);
				AssignmentOneRefData(RefData2);
			}
			AssignmentOneRefData(this);
		}

		/// <summary>
		/// Each entry's BindingString becomes its Value; text that double.TryParse rejects,
		/// including null or empty, becomes NaN, which ValidData then refuses. RefData entries are
		/// not parsed because calculation fills them.
		/// </summary>
		private void AssignmentOneRefData(TemperatureIndicatorSetPointDataBase setPointData)
		{
			double result = double.NaN;
			if (setPointData.RefTemperatureData != null)
			{
				foreach (SetPointDataValue setPointRefTemperatureItem in setPointData.RefTemperatureData)
				{
					if (double.TryParse(setPointRefTemperatureItem.BindingString, out result))
						setPointRefTemperatureItem.Value = result;
					else
						setPointRefTemperatureItem.Value = double.NaN;
				}
			}
			if (setPointData.RefElectricityData != null)
			{
				foreach (SetPointDataValue setPointRefElectricityItem in setPointData.RefElectricityData)
				{
					if (double.TryParse(setPointRefElectricityItem.BindingString, out result))
						setPointRefElectricityItem.Value = result;
					else
						setPointRefElectricityItem.Value = double.NaN;
				}
			}
			if (setPointData.CoolEndRefTemperatureData != null)
			{
				foreach (SetPointDataValue setPointCoolEndingRefTemperatureItem in setPointData.CoolEndRefTemperatureData)
				{
					if (double.TryParse(setPointCoolEndingRefTemperatureItem.BindingString, out result))
						setPointCoolEndingRefTemperatureItem.Value = result;
					else
						setPointCoolEndingRefTemperatureItem.Value = double.NaN;
				}
			}
		}

		/// <summary>
		/// 导入同类设定温度点基本信息
		/// </summary>
		/// <param name="spData"></param>
		public override void ImportCommonData(TemperatureSetPointDataBase spData)
		{
			// A set point of any other kind is ignored.
			TemperatureIndicatorSetPointDataBase curSpData = spData as TemperatureIndicatorSetPointDataBase;
			if (curSpData == null)
				return;
			base.ImportCommonData(curSpData);
			// The source's mode decides the path: a single-reference source copies into this
			// object, and a two-reference source copies child to child, which needs this object's
			// RefData1 and RefData2 to exist.
			if (!curSpData.IsShowSecondRef)
			{
				ImportOneRefCommonData(curSpData, this);
			}
			else
			{
				ImportOneRefCommonData(curSpData.RefData1, RefData1);
				ImportOneRefCommonData(curSpData.RefData2, RefData2);
			}
		}

		private void ImportOneRefCommonData(TemperatureIndicatorSetPointDataBase source,
			TemperatureIndicatorSetPointDataBase target)
		{
			// Collections are assigned by reference, not copied, so afterwards both set points
			// share and edit the same entries; a null source collection leaves the target's in
			// place.
			if (source.RefData != null)
			{
				target.RefData = source.RefData;
			}
			if (source.RefTemperatureData != null)
			{
				target.RefTemperatureData = source.RefTemperatureData;
			}
			if (source.RefElectricityData != null)
			{
				target.RefElectricityData = source.RefElectricityData;
			}
			if (source.CoolEndRefTemperatureData != null)
			{
				target.CoolEndRefTemperatureData = source.CoolEndRefTemperatureData;
			}
		}

		#region 计算
		/// <summary>
		/// 清理测试数据
		/// </summary>
		public override void ClearTestData()
		{
			// Children are cleared first, then this object's own readings.
			base.ClearTestData();
			if (IsShowSecondRef)
			{
				ClearOneRefTestData(RefData1);
				ClearOneRefTestData(RefData2);
			}

			ClearOneRefTestData(this);
		}

		private void ClearOneRefTestData(TemperatureIndicatorSetPointDataBase spIndicatorData)
		{
			// Reference, temperature and electrical entries are cleared, but cold-end entries go
			// back to zero, as the constructor sets them.
			SetPointDataValue.ClearSetPointDataValue(spIndicatorData.RefData);
			SetPointDataValue.ClearSetPointDataValue(spIndicatorData.RefTemperatureData);
			SetPointDataValue.ClearSetPointDataValue(spIndicatorData.RefElectricityData);

			SetPointDataValue.SetZeroSetPointDataValue(spIndicatorData.CoolEndRefTemperatureData);
		}

		/// <summary>
		/// 计算平均值
		/// </summary>
		public override void CalculateAverage()
		{
			// Only averages; the results from CalculateRefData are left untouched.
			CalculateRefDataAverage();
		}

		private void CalculateRefDataAverage()
		{
			// Single mode averages this object's own readings; two-reference mode averages each
			// child and then stores the rounded means here.
			if (!IsShowSecondRef)
			{
				CalculateOneRefDataAverage(this);
			}
			else
			{
				CalculateOneRefDataAverage(RefData1);
				CalculateOneRefDataAverage(RefData2);
				// Here the two averages are combined as their mean. CalculateRefData later overwrites
				// RefTemperatureAverage with the mean.
				RefElectricityAverage = CalculatorWithDigitsRound.RoundDouble((RefData1.RefElectricityAverage + RefData2.RefElectricityAverage) / 2, ReferenceDecimalDigits);
				RefTemperatureAverage = CalculatorWithDigitsRound.RoundDouble((RefData1.RefTemperatureAverage + RefData2.RefTemperatureAverage) / 2, ReferenceDecimalDigits_T);
				// Cold-end means use temperature digits, e.g. children at 20.1 and 20.3 give 20.2.
				CoolEndRefTemperature = CalculatorWithDigitsRound.RoundDouble((RefData1.CoolEndRefTemperature + RefData2.CoolEndRefTemperature) / 2, ReferenceDecimalDigits_T);
			}
		}

		private void CalculateOneRefDataAverage(TemperatureIndicatorSetPointDataBase spIndicatorData)
		{
			// Each average is set only when its collection has entries, e.g. electrical [4.001,
			// 4.003] gives 4.002 at the reference digits; an empty collection keeps the previous
			// average.
			if (spIndicatorData.RefElectricityData != null && spIndicatorData.RefElectricityData.Count > 0)
			{
				spIndicatorData.RefElectricityAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(spIndicatorData.RefElectricityData.Select(t => t.Value), ReferenceDecimalDigits);
			}
			if (spIndicatorData.RefTemperatureData != null && spIndicatorData.RefTemperatureData.Count > 0)
			{
				spIndicatorData.RefTemperatureAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(spIndicatorData.RefTemperatureData.Select(t => t.Value), ReferenceDecimalDigits_T);
			}
			if (spIndicatorData.CoolEndRefTemperatureData != null && spIndicatorData.CoolEndRefTemperatureData.Count > 0)
			{
				spIndicatorData.CoolEndRefTemperature = CalculatorWithDigitsRound.AverageWithDigitsRound(spIndicatorData.CoolEndRefTemperatureData.Select(t => t.Value), ReferenceDecimalDigits_T);
			}
		}

		/// <summary>
		/// 计算温度数据（指针式温度指示及数字式、非数字式温度代码板）
		/// </summary>
		protected void CalculateRefTemperatureData()
		{
			// Nothing is computed while any required reading is NaN, so the previous results stay
			// in place.
			if (ValidRefData())
			{
				CalculateRefDataAverage();
				CalculateRefData();
			}
		}

		/// <summary>
		/// 计算参考标准温度数据
		/// </summary>
		public virtual bool CalculateRefData()
		{
			if (!IsShowSecondRef)
			{
				return CalculateOneRefData(this);
			}
			else
			{
				// Both children are calculated before anything is combined, even when the first
				// fails; the method reports success only when both succeed.
				bool result1 = CalculateOneRefData(RefData1);
				bool result2 = CalculateOneRefData(RefData2);
				RefAverage = CalculatorWithDigitsRound.RoundDouble((RefData1.RefAverage + RefData2.RefAverage) / 2, ReferenceDecimalDigits);
				RefTemperatureAverage = CalculatorWithDigitsRound.RoundDouble((RefData1.RefTemperatureAverage + RefData2.RefTemperatureAverage) / 2, ReferenceDecimalDigits_T);
				// Plain means with no rounding of the double, e.g. 99.92 and 99.94 give 99.93; the
				// setter rounds only the display string.
				RealTemperature = (RefData1.RealTemperature + RefData2.RealTemperature) / 2;
				// Setting the mean deviation also sets the correction to its negation.
				RealTemperatureDeviation = (RefData1.RealTemperatureDeviation + RefData2.RealTemperatureDeviation) / 2;
				if (IsUseTemperatureShowRefValue || ReferenceType == TSetPointReferenceType.TemperatureGauge || ReferenceType == TSetPointReferenceType.None)
				{
					NominalRefEValue = double.NaN;
					RefDCValue = double.NaN;
				}
				else
				{
					NominalRefEValue = RefData1.NominalRefEValue;
					RefDCValue = RefData1.RefDCValue;

					if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
					{
						// av1 and av2 are each child's raw electrical mean, before cold-end
						// compensation, rounded to reference digits.
						var av1 = CalculatorWithDigitsRound.RoundDouble(RefData1.RefElectricityData.Average(t => t.Value), ReferenceDecimalDigits);
						var av2 = CalculatorWithDigitsRound.RoundDouble(RefData2.RefElectricityData.Average(t => t.Value), ReferenceDecimalDigits);
						// The displayed breakdown strings average the two references' values,
						// like RefAverage above.
						RefAverageStringWithouteCool = DecimalDigitsRound.Round((av1 + av2) / 2, ReferenceDecimalDigits);
						if (ReferenceType == TSetPointReferenceType.TC)
						{
							// Each child's cold-end share is its compensated mean minus its raw
							// mean, e.g. 4.798 − 4.000; the two shares are then averaged.
							var re1 = RefData1.RefAverage - av1;
							var re2 = RefData2.RefAverage - av2;
							RefeCoolAverageString = DecimalDigitsRound.Round((re1 + re2) / 2, ReferenceDecimalDigits);
						}
						var re5 = RefData1.RefAverage;
						var re6 = RefData2.RefAverage;
						// Each child's rounded ERefCorrectionValue is added to that child's mean
						// before the two are averaged.
						re5 += CalculatorWithDigitsRound.RoundDouble(RefData1.ERefCorrectionValue, ReferenceDecimalDigits);
						re6 += CalculatorWithDigitsRound.RoundDouble(RefData2.ERefCorrectionValue, ReferenceDecimalDigits);
						RefAverageStringWithCorrection = DecimalDigitsRound.Round((re5 + re6) / 2, ReferenceDecimalDigits);
					}
				}

				// These loops replace this object's per-cycle values with the entry-wise mean of
				// the two children, e.g. 4.001 and 4.005 give 4.003, indexing the children by this
				// object's counts.
				for (int i = 0; i < RefData.Count; i++)
				{
					RefData[i].Value = (RefData1.RefData[i].Value + RefData2.RefData[i].Value) / 2;
				}
				for (int i = 0; i < RefTemperatureData.Count; i++)
				{
					RefTemperatureData[i].Value = (RefData1.RefTemperatureData[i].Value + RefData2.RefTemperatureData[i].Value) / 2;
				}
				for (int i = 0; i < RefElectricityData.Count; i++)
				{
					RefElectricityData[i].Value = (RefData1.RefElectricityData[i].Value + RefData2.RefElectricityData[i].Value) / 2;
				}
				for (int i = 0; i < CoolEndRefTemperatureData.Count; i++)
				{
					CoolEndRefTemperatureData[i].Value = (RefData1.CoolEndRefTemperatureData[i].Value + RefData2.CoolEndRefTemperatureData[i].Value) / 2;
				}
				return result1 && result2;
			}
		}

		/// <summary>
		/// Computes one reference's results into spIndicatorData, but takes reference type,
		/// references and IsUseTemperatureShowRefValue from this object; RefCorrectionValue, the E
		/// correction values, NominalRefEValue, RefDCValue and RtpStringForCalculation are written
		/// on this object.
		/// </summary>
		public virtual bool CalculateOneRefData(TemperatureIndicatorSetPointDataBase spIndicatorData)
		{
			// The set point as a Temperature in its own unit; correction lookups and converter
			// evaluations below use it.
			Temperature temperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));

			if (IsUseTemperatureShowRefValue || ReferenceType == TSetPointReferenceType.TemperatureGauge || ReferenceType == TSetPointReferenceType.None)
			{
				// Temperature readings are copied into RefData rounded to temperature digits; the
				// loop runs over RefTemperatureData's count, so RefData must be at least as long.
				for (int i = 0; i < spIndicatorData.RefTemperatureData.Count; i++)
				{
					spIndicatorData.RefData[i].Value = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefTemperatureData[i].Value, ReferenceDecimalDigits_T);
				}
				spIndicatorData.RefAverage = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefData.Average(t => t.Value), ReferenceDecimalDigits_T);

				spIndicatorData.NominalRefEValue = double.NaN;
				spIndicatorData.RefDCValue = double.NaN;
				// The real temperature starts at the reference mean and then gets at most one
				// correction by reference type; thermocouple and other-sensor types reach this
				// branch only when IsUseTemperatureShowRefValue is true.
				spIndicatorData.RealTemperature = spIndicatorData.RefAverage;
				if (Reference != null)
				{
					if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
					{
						RefCorrectionValue = Reference.GetTRefCorrectionValue(temperature);
						// e.g. a mean of 99.87 with a gauge correction of 0.05 gives a real
						// temperature of 99.92.
						spIndicatorData.RealTemperature += CalculatorWithDigitsRound.RoundDouble(RefCorrectionValue, ReferenceDecimalDigits_T);
					}
					else if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
					{
						//随插随用 or 带有e值远传数据集持久化后的情况 e值测试使用RefAverage而不是RefTemperatureAverage
						if (EReference != null)
						{
							CorrectionBase eCorrection = EReference.GetECorrection(RefAverage, Reference.ElectricUnit);
							if (eCorrection != null && eCorrection.CorrectionValue != null && !double.IsNaN(eCorrection.CorrectionValue.Value))
							{
								ERefValueCorrectionID = eCorrection.CorrectionID;
								ERefCorrectionValue = eCorrection.CorrectionValue.Value;

								var tSensorTechnolodyIndicator = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
								TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(tSensorTechnolodyIndicator);
								if (converter != null)
								{
									// The E-domain correction becomes a temperature by dividing by
									// the converter's slope at the real temperature: ER 0.004 with
									// dc 0.04 gives rt 0.1, which is added to the real
									// temperature.
									var dc = CalculatorWithDigitsRound.RoundDouble(converter.DC(spIndicatorData.RealTemperature), ReferenceDecimalDigits);
									var ER = CalculatorWithDigitsRound.RoundDouble(ERefCorrectionValue, ReferenceDecimalDigits);
									var rt = CalculatorWithDigitsRound.RoundDouble((ER / dc), ReferenceDecimalDigits_T);
									spIndicatorData.RealTemperature += rt;
								}
							}
						}
					}
				}
				// e.g. real temperature 99.92 against a set point of 100 gives a deviation of
				// −0.08 and a correction of +0.08.
				spIndicatorData.RealTemperatureDeviation = spIndicatorData.RealTemperature - CalculatorWithDigitsRound.RoundDouble(SetPoint, ReferenceDecimalDigits_T);
			}
			else if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
			{
				// Returns false without a Reference or a converter and leaves earlier results in
				// place; these are the only false results.
				if (Reference == null)
					return false;
				TSensorTechnicalIndicator tSensorTechnolodyIndicator = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
				TSensorConverterBase converter = TSensorConverterHelper.GetReferenceSensorConversion(tSensorTechnolodyIndicator);
				if (converter == null)
					return false;
				//随插随用 or 带有e值远传数据集持久化后的情况 e值测试使用RefAverage而不是RefTemperatureAverage
				if (EReference != null)
				{
					// The E correction is looked up with the mean of the measured electrical
					// readings, before the cold-end compensation below is added.
					spIndicatorData.RefAverage = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefElectricityData.Average(t => t.Value), ReferenceDecimalDigits);
					CorrectionBase eCorrection = EReference.GetECorrection(spIndicatorData.RefAverage, Reference.ElectricUnit);
					if (eCorrection != null && eCorrection.CorrectionValue != null && !double.IsNaN(eCorrection.CorrectionValue.Value))
					{
						ERefValueCorrectionID = eCorrection.CorrectionID;
						ERefCorrectionValue = eCorrection.CorrectionValue.Value;
					}
				}

				// t1a is the mean of the measured electrical readings without cold-end compensation.
				// The cold-end share shown later is the new mean minus t1a.
				var t1a = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefElectricityData.Average(t => t.Value), ReferenceDecimalDigits);
				// Stored for display only; t1a itself is used again for the TC cold-end share.
				spIndicatorData.RefAverageStringWithouteCool = DecimalDigitsRound.Round(t1a, ReferenceDecimalDigits);
				//计算设定温度下的参考标准值
				if (ReferenceType == TSetPointReferenceType.TC)
				{
					// TC: each cycle's reading gets the E value of its cold-end temperature added,
					// e.g. 4.000 plus a converted cold end of 0.798 gives 4.798, rounded to
					// reference digits.
					for (int index = 0; index < spIndicatorData.RefElectricityData.Count; index++)
					{
						double eCoolEndValue = converter.TtoE(spIndicatorData.CoolEndRefTemperatureData[index].Value);

						spIndicatorData.RefData[index].Value = CalculatorWithDigitsRound.AddWithDigitsRound(spIndicatorData.RefElectricityData[index].Value, eCoolEndValue, ReferenceDecimalDigits);
					}
				}
				else
				{
					// Other sensors have no cold end, so RefData is just the rounded electrical
					// reading.
					for (int index = 0; index < spIndicatorData.RefElectricityData.Count; index++)
					{
						spIndicatorData.RefData[index].Value = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefElectricityData[index].Value, ReferenceDecimalDigits);
					}
				}
				// Mean after compensation; this replaces the uncompensated mean used for the E
				// lookup above.
				spIndicatorData.RefAverage = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefData.Average(t => t.Value), ReferenceDecimalDigits);

				#region 反事实上求实际温度
				//测量值+修正值
				for (int index = 0; index < spIndicatorData.RefData.Count; index++)
				{
					// Each cycle's compensated value plus the rounded E correction is converted
					// back to a temperature in the set-point unit, so RefTemperatureData is
					// rebuilt here rather than measured.
					var d = spIndicatorData.RefData[index].Value;
					d += CalculatorWithDigitsRound.RoundDouble(spIndicatorData.ERefCorrectionValue, ReferenceDecimalDigits);
					spIndicatorData.RefTemperatureData[index].Value = CalculatorWithDigitsRound.RoundDouble(converter.EtoT(CalculatorWithDigitsRound.RoundDouble(d, ReferenceDecimalDigits), TemperatureSetPoint.Unit).Value, ReferenceDecimalDigits_T);
				}
				// This mean of the back-converted temperatures becomes the real temperature in
				// IsFoolCalibrationMode.
				spIndicatorData.RefTemperatureAverage = CalculatorWithDigitsRound.RoundDouble(spIndicatorData.RefTemperatureData.Average(t => t.Value), ReferenceDecimalDigits_T);
				if (ReferenceType == TSetPointReferenceType.TC)
				{
					// e.g. a compensated mean of 4.798 and t1a of 4.000 give a cold-end share of
					// 0.798.
					Double vgt = spIndicatorData.RefAverage - t1a;
					spIndicatorData.RefeCoolAverageString = DecimalDigitsRound.Round(vgt, ReferenceDecimalDigits);
				}
				// ac, the corrected mean, drives the deviation outside IsFoolCalibrationMode.
				var ac = spIndicatorData.RefAverage;
				ac += CalculatorWithDigitsRound.RoundDouble(spIndicatorData.ERefCorrectionValue, ReferenceDecimalDigits);
				spIndicatorData.RefAverageStringWithCorrection = DecimalDigitsRound.Round(ac, ReferenceDecimalDigits);
				// IsFoolCalibrationMode takes the real temperature from the back-converted
				// temperatures; otherwise the deviation is worked out in the E domain from the
				// nominal value and slope, and the real temperature follows from it.
				if (GlobalParam.Instance.IsFoolCalibrationMode)
				{
					if (tSensorTechnolodyIndicator is SPRTTechnicalIndicator || tSensorTechnolodyIndicator is RTDTechnicalIndicator)
					{
						NominalRefEValue = double.NaN;
						// SPRT and RTD nominal values and slopes are ratios to the converter's E
						// value at 0.01 °C, rounded to reference digits.
						var rtpValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(new Temperature(.01, TemperatureUnit.C)), ReferenceDecimalDigits);
						RtpStringForCalculation = DecimalDigitsRound.Round(rtpValue, ReferenceDecimalDigits);

						// At a set point equal to 100 °C, by Temperature's equality, an SPRT with
						// a positive W100 uses W100 directly as its nominal ratio.
						if (temperature == new Temperature(100, TemperatureUnit.C) && tSensorTechnolodyIndicator is SPRTTechnicalIndicator)
						{
							var sprt = (tSensorTechnolodyIndicator as SPRTTechnicalIndicator);
							if (sprt != null && sprt.W100.HasValue && sprt.W100.Value > 0)
								NominalRefEValue = sprt.W100.Value;
						}
						// NominalRefEValue was set to NaN just above, so a NaN here means no W100
						// applied and the ratio TtoE(set point) / rtpValue is used.
						if (double.IsNaN(NominalRefEValue))
						{
							var avgT = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(temperature), ReferenceDecimalDigits);
							NominalRefEValue = avgT / rtpValue;
						}

						// The slope is a central difference over ±1 degree, e.g. ratios 1.3950 at
						// T+1 and 1.3870 at T−1 give 0.0040 per degree.
						var d1 = converter.TtoE(new Temperature(temperature.Value + 1, temperature.Unit)) / rtpValue;
						var d2 = converter.TtoE(new Temperature(temperature.Value - 1, temperature.Unit)) / rtpValue;
						RefDCValue = (d1 - d2) / 2;
					}
					else
					{
						// Other sensors use the converter's E value and its slope at the set point
						// directly, both rounded to reference digits.
						NominalRefEValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(temperature), ReferenceDecimalDigits);
						RefDCValue = CalculatorWithDigitsRound.RoundDouble(converter.DC(temperature), ReferenceDecimalDigits);
					}
					// The deviation then follows from the rounded set point, e.g. 99.95 against
					// 100 gives −0.05.
					spIndicatorData.RealTemperature = spIndicatorData.RefTemperatureAverage;
					spIndicatorData.RealTemperatureDeviation = spIndicatorData.RealTemperature - CalculatorWithDigitsRound.RoundDouble(TemperatureSetPoint.Value, ReferenceDecimalDigits_T);
				}
				else
				{
					if (tSensorTechnolodyIndicator is SPRTTechnicalIndicator || tSensorTechnolodyIndicator is RTDTechnicalIndicator)
					{
						NominalRefEValue = double.NaN;
						var rtpValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(new Temperature(.01, TemperatureUnit.C)), ReferenceDecimalDigits);
						RtpStringForCalculation = DecimalDigitsRound.Round(rtpValue, ReferenceDecimalDigits);
						if (temperature == new Temperature(100, TemperatureUnit.C) && tSensorTechnolodyIndicator is SPRTTechnicalIndicator)
						{
							var sprt = (tSensorTechnolodyIndicator as SPRTTechnicalIndicator);
							if (sprt != null && sprt.W100.HasValue && sprt.W100.Value > 0)
								NominalRefEValue = sprt.W100.Value;
						}
						if (double.IsNaN(NominalRefEValue))
						{
							var avgT = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(temperature), ReferenceDecimalDigits);
							NominalRefEValue = avgT / rtpValue;
						}

						var d1 = converter.TtoE(new Temperature(temperature.Value + 1, temperature.Unit)) / rtpValue;
						var d2 = converter.TtoE(new Temperature(temperature.Value - 1, temperature.Unit)) / rtpValue;
						RefDCValue = (d1 - d2) / 2;
						// Ratio form: e.g. ac / rtpValue = 1.3931, nominal 1.3929 and slope 0.0040
						// give a deviation of 0.05.
						spIndicatorData.RealTemperatureDeviation = CalculatorWithDigitsRound.RoundDouble(((ac / rtpValue - NominalRefEValue) / RefDCValue), ReferenceDecimalDigits_T);
					}
					else
					{
						NominalRefEValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(temperature), ReferenceDecimalDigits);
						RefDCValue = CalculatorWithDigitsRound.RoundDouble(converter.DC(temperature), ReferenceDecimalDigits);
						// e.g. ac 10.002, nominal 10.000 and slope 0.04 give a deviation of 0.05.
						spIndicatorData.RealTemperatureDeviation = CalculatorWithDigitsRound.RoundDouble(((ac - NominalRefEValue) / RefDCValue), ReferenceDecimalDigits_T);
					}
					// The real temperature is the rounded set point plus the deviation, e.g. 100 +
					// 0.05 = 100.05.
					spIndicatorData.RealTemperature = CalculatorWithDigitsRound.RoundDouble(SetPoint, ReferenceDecimalDigits_T) + spIndicatorData.RealTemperatureDeviation;
				}
				#endregion
			}
			return true;
		}

		/// <summary>
		/// Chained assignment passes NaN through every setter, so display strings and the
		/// deviation's correction are refreshed as well.
		/// </summary>
		public override void ClearResultData()
		{
			Passed = null;
			IsValidData = null;
			RealTemperatureDeviation = RealTemperature = CoolEndRefTemperature = RefDCValue = NominalRefEValue = RefAverage = RefTemperatureAverage = RefElectricityAverage = double.NaN;
			// Correction values go back to 0 rather than NaN, and the ID to empty, so a later
			// lookup that finds nothing adds no correction.
			ERefCorrectionValue = RefCorrectionValue = 0;
			ERefValueCorrectionID = string.Empty;
			if (IsShowSecondRef)
			{
				// Only the children's computed results are reset; their corrections and correction
				// IDs keep their values.
				RefData1.RefTemperatureAverage = RefData1.RefElectricityAverage = RefData1.NominalRefEValue = RefData1.RefAverage = RefData1.RefDCValue = RefData1.RealTemperature = RefData1.CoolEndRefTemperature = RefData1.RealTemperatureDeviation = double.NaN;
				RefData2.RefTemperatureAverage = RefData2.RefElectricityAverage = RefData2.NominalRefEValue = RefData2.RefAverage = RefData2.RefDCValue = RefData2.RealTemperature = RefData2.CoolEndRefTemperature = RefData2.RealTemperatureDeviation = double.NaN;
			}
		}
		#endregion

		/// <summary>
		/// 获取设定温度点总结信息字串
		/// </summary>
		/// <returns></returns>
		public override string GetSetPointSummaryInfoStr()
		{
			// AppendLine adds a line break after the reference summary.
			StringBuilder strBuilder = new StringBuilder();
			strBuilder.AppendLine(GetSetPointReferenceSummaryInfoStr());
			return strBuilder.ToString();
		}

		/// <summary>
		/// 获取设定温度点总结信息字串
		/// </summary>
		/// <returns></returns>
		public virtual string GetSetPointReferenceSummaryInfoStr()
		{
			StringBuilder strBuilder = new StringBuilder();
			// The lines depend on reference type; for None nothing is added except the E device
			// line.
			if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
			{
				// Real temperature, nominal value and slope lines appear only when readings are
				// not shown as temperatures and IsFoolCalibrationMode is off.
				if (!IsUseTemperatureShowRefValue && !GlobalParam.Instance.IsFoolCalibrationMode)
				{
					strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REAL_TEMPERATURE") + string.Format("：{0} {1}", RealTemperatureString, (TestData as TemperatureTestData).SetPointUnitString));
					if (ReferenceType == TSetPointReferenceType.TC)
					{
						// Reference is read without a null check on this path, so it must be set
						// for TC summaries.
						strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NOMINAL") + string.Format("：{0} {1}", NominalRefEValueString, Reference.ElectricUnitString));
						strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_DIFFERENTIALCURRENT") + string.Format("：{0} {1}", RefDCValueString, Reference.ElectricUnitString + "/" + (TestData as TemperatureTestData).SetPointUnitString));
					}
					else
					{
						// Other sensors show the ratio values under the Wtn and [dWt/dt]tn labels,
						// with no units.
						strBuilder.AppendLine(string.Format("Wtn：{0}", NominalRefEValueString));
						strBuilder.AppendLine(string.Format("[dWt/dt]tn：{0}", RefDCValueString));
					}
				}
				strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + string.Format("：{0}", Reference?.DeviceNo));
				strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_UUT_GRADUATION") + string.Format("：{0}", Reference?.TempSensorGraduation));
				strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + string.Format("：{0}", Reference?.TempGrade));
			}
			else if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
			{
				strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + string.Format("：{0}", Reference?.DeviceNo));
				strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + string.Format("：{0}", Reference?.TempGrade));
				// The gauge correction is converted to decimal before formatting, followed by the
				// set-point unit.
				strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE_CORRECTION_INFO") + string.Format("{0} {1}", (decimal)RefCorrectionValue, (TestData as TemperatureTestData).SetPointUnitString));
			}
			// The E device line is added with Append, so the result has no line break after it.
			if (EReference != null)
			{
				strBuilder.Append(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_DEVICE_NUMBER") + string.Format("：{0}", EReference.DeviceNo));
			}
			return strBuilder.ToString();
		}

		public override List<string> GetECorrectionIDList()
		{
			// Adds this object's E correction ID to the base list when it is not empty; the
			// children's IDs are not added.
			List<string> correctionItems = base.GetECorrectionIDList();
			if (!string.IsNullOrEmpty(ERefValueCorrectionID))
				correctionItems.Add(ERefValueCorrectionID);
			return correctionItems;
		}

		/// <summary>
		/// 参考标准：设定参考标准B
		/// </summary>
		public override void SetReference_T(LabDevice device)
		{
			// The reference is set here first, then passed to both children; the type test keeps
			// children from passing it on again.
			base.SetReference_T(device);
			if (IsShowSecondRef && !(this is TemperatureIndicatorSetPointRefData))
			{
				RefData1.SetReference_T(device);
				RefData2.SetReference_T(device);
			}
		}

		/// <summary>
		/// 参考标准：设定参考标准R
		/// </summary>
		public override void SetReference_E(LabDevice device)
		{
			// Same order as SetReference_T: this object first, then both children.
			base.SetReference_E(device);
			if (IsShowSecondRef && !(this is TemperatureIndicatorSetPointRefData))
			{
				RefData1.SetReference_E(device);
				RefData2.SetReference_E(device);
			}
		}

		/// <summary>
		/// 刷新设定温度点参考信息（参考标准修正信息变更时）
		/// </summary>
		public override void RefreshSetPointDatasReference(LabDevice device)
		{
			// Children are refreshed after this object so every reference keeps the same
			// correction data.
			base.RefreshSetPointDatasReference(device);
			if (IsShowSecondRef && !(this is TemperatureIndicatorSetPointRefData))
			{
				RefData1.RefreshSetPointDatasReference(device);
				RefData2.RefreshSetPointDatasReference(device);
			}
		}

		/// <summary>
		/// 刷新设定温度点其他设备信息（配置文件中其他设备信息发生变更时）
		/// </summary>
		public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
		{
			// The same other-device list is passed to both children after this object.
			base.RefreshSetPointDatasOtherDevices(devices);
			if (IsShowSecondRef && !(this is TemperatureIndicatorSetPointRefData))
			{
				RefData1.RefreshSetPointDatasOtherDevices(devices);
				RefData2.RefreshSetPointDatasOtherDevices(devices);
			}
		}
	}
}
