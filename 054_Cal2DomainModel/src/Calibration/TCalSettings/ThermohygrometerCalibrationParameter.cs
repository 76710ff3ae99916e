/*
 * Groups the parameters of a thermohygrometer calibration: temperature unit, hold time, cycle
 * count, collection interval and number of readings, allowed control deviations and fluctuation
 * limits for temperature and humidity, optional thermostat control with its reference setpoint,
 * and how calibration points are divided. Each field starts with a default, and every change goes
 * through SetPropertyValue of SimpleViewModel. No setter checks its value, so zero or negative
 * counts and intervals are stored as given.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Mvvm;
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel.Calibration.TCalSettings
{
    /// <summary>
    /// No field here is marked NonSerialized, so a restored instance keeps its saved values; the
    /// initializers only shape newly created objects.
    /// </summary>
    [Serializable]
    public class ThermohygrometerCalibrationParameter : SimpleViewModel
    {
        /// <summary>
        /// Defaults to Celsius from the Selbera thermology units.
        /// </summary>
        private Unit _TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C;
        public Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { SetPropertyValue(ref _TemperatureUnit, value, "TemperatureUnit"); }
        }

        /// <summary>
        /// The integer settings default to 10 for the hold time, 2 cycles, 120 for the collection
        /// interval and 2 readings.
        /// </summary>
        private int _HeatPreservationTime = 10;
        public int HeatPreservationTime
        {
            get { return _HeatPreservationTime; }
            set { SetPropertyValue(ref _HeatPreservationTime, value, "HeatPreservationTime"); }
        }

        private int _Cycles = 2;
        public int Cycles
        {
            get { return _Cycles; }
            set { SetPropertyValue(ref _Cycles, value, "Cycles"); }
        }

        private int _CollectInterval = 120;
        public int CollectInterval
        {
            get { return _CollectInterval; }
            set { SetPropertyValue(ref _CollectInterval, value, "CollectInterval"); }
        }

        private int _ReadingTimes = 2;
        public int ReadingTimes
        {
            get { return _ReadingTimes; }
            set { SetPropertyValue(ref _ReadingTimes, value, "ReadingTimes"); }
        }

        /// <summary>
        /// Each control-deviation and fluctuation limit defaults to 2, and each of the two
        /// fluctuation time values defaults to 1.
        /// </summary>
        private double _TemperatureControlDeviation = 2;
        public double TemperatureControlDeviation
        {
            get { return _TemperatureControlDeviation; }
            set { SetPropertyValue(ref _TemperatureControlDeviation, value, "TemperatureControlDeviation"); }
        }

        private double _HumidityControlDeviation = 2;
        public double HumidityControlDeviation
        {
            get { return _HumidityControlDeviation; }
            set { SetPropertyValue(ref _HumidityControlDeviation, value, "HumidityControlDeviation"); }
        }

        private double _TemperatureFluctuation = 2;
        public double TemperatureFluctuation
        {
            get { return _TemperatureFluctuation; }
            set { SetPropertyValue(ref _TemperatureFluctuation, value, "TemperatureFluctuation"); }
        }

        private double _TemperatureFluctuationTime = 1;
        public double TemperatureFluctuationTime
        {
            get { return _TemperatureFluctuationTime; }
            set { SetPropertyValue(ref _TemperatureFluctuationTime, value, "TemperatureFluctuationTime"); }
        }

        private double _HumidityFluctuation = 2;
        public double HumidityFluctuation
        {
            get { return _HumidityFluctuation; }
            set { SetPropertyValue(ref _HumidityFluctuation, value, "HumidityFluctuation"); }
        }

        private double _HumidityFluctuationTime = 1;
        public double HumidityFluctuationTime
        {
            get { return _HumidityFluctuationTime; }
            set { SetPropertyValue(ref _HumidityFluctuationTime, value, "HumidityFluctuationTime"); }
        }

        /// <summary>
        /// Off by default, so a newly created parameter set does not use the thermostat until this
        /// is switched on.
        /// </summary>
        private bool _EnableTemperatureControl = false;
        /// <summary>
        /// 是否採用恒溫器控溫系統進行干擾溫度控制
        /// </summary>
        public bool EnableTemperatureControl
        {
            get { return _EnableTemperatureControl; }
            set { SetPropertyValue(ref _EnableTemperatureControl, value, "EnableTemperatureControl"); }
        }

        /// <summary>
        /// Defaults to 20, read in whatever unit TemperatureUnit holds when the setpoint is
        /// applied.
        /// </summary>
        private double _ReferenceTemperatureSetpoint = 20;
        /// <summary>
        /// 在進行單點校正前設定至恒溫器控溫系統的溫度基值(前提為將EnableTemperatureControl設為true)
        /// </summary>
        public double ReferenceTemperatureSetpoint
        {
            get { return _ReferenceTemperatureSetpoint; }
            set { SetPropertyValue(ref _ReferenceTemperatureSetpoint, value, "ReferenceTemperatureSetpoint"); }
        }


        /// <summary>
        /// Defaults to OneWay division of calibration points.
        /// </summary>
        private CalibrationPointDivisionMethod _DivisionMethod = CalibrationPointDivisionMethod.OneWay;

        public CalibrationPointDivisionMethod DivisionMethod
        {
            get { return _DivisionMethod; }
            set { SetPropertyValue(ref _DivisionMethod, value, "DivisionMethod"); }
        }  
    }
}
