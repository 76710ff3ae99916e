using System;
using System.Globalization;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 温度仪表的准确度: its kind (<see cref="TemperatureAccuracyType"/>) and the values that kind
    /// reads. Value and Value2 are NaN while not set.
    /// </summary>
    [Serializable]
    public class TemperatureAccuracy
    {
        public TemperatureAccuracy()
        {
            Value = double.NaN;
            Value2 = double.NaN;
        }

        /// <summary>
        /// 准确度类型
        /// </summary>
        public TemperatureAccuracyType Type { get; set; }

        /// <summary>
        /// 等级 (for <see cref="TemperatureAccuracyType.ACalLevel"/>)
        /// </summary>
        public TemperatureUUTCalibrationLevel Level { get; set; }

        /// <summary>
        /// 准确度值; the lower bound for Range and Deadband.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// The upper bound for Range and Deadband.
        /// </summary>
        public double Value2 { get; set; }

        /// <summary>
        /// 范围单位 (the unit text of Range and Deadband)
        /// </summary>
        public string RangeUnit { get; set; }

        /// <summary>
        /// 自定义允差 (for <see cref="TemperatureAccuracyType.Custom"/>)
        /// </summary>
        public CustomTemperatureTolerance CustomTolerance { get; set; }

        /// <summary>
        /// The UUT type the accuracy belongs to; null until set from the UUT.
        /// </summary>
        public int? UUTTypeID { get; set; }

        /// <summary>
        /// For a thermistor: whether its B value is tested too.
        /// </summary>
        public bool IsThermistorTestBValue { get; set; }

        /// <summary>
        /// For a thermistor: the resistance tolerance.
        /// </summary>
        public double ResistanceTolerance { get; set; }

        /// <summary>
        /// For a thermistor: the B value tolerance, in percent.
        /// </summary>
        public double BValueTolerance { get; set; }

        /// <summary>
        /// The accuracy as shown to the user, e.g. "±0.5%FS", "-1~1℃"; empty while nothing is set.
        /// </summary>
        public override string ToString()
        {
            if (Type == TemperatureAccuracyType.ACalLevel)
                return Level == null ? string.Empty : Level.LevelName;
            if (Type == TemperatureAccuracyType.Custom)
                return CustomTolerance == null ? string.Empty : CustomTolerance.ToString();
            if (double.IsNaN(Value))
                return string.Empty;
            if (Type == TemperatureAccuracyType.FullSpan)
                return string.Format(CultureInfo.InvariantCulture, "±{0}%FS", Value);
            if (Type == TemperatureAccuracyType.FixedValue)
                return string.Format(CultureInfo.InvariantCulture, "±{0}", Value);
            if (Type == TemperatureAccuracyType.Range || Type == TemperatureAccuracyType.Deadband)
                return string.Format(CultureInfo.InvariantCulture, "{0}~{1}{2}", Value, Value2, RangeUnit);
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The accuracy text that views and certificates show (<see cref="ToString"/>).
        /// </summary>
        public string BindingAccuracy
        {
            get { return ToString(); }
        }
    }
}
