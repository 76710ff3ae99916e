using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Gives the accuracy levels of each pressure instrument family, read from the calibration
    /// settings held in <see cref="GlobalParam"/>.
    /// </summary>
    public class DataConfiguration
    {
        /// <summary>
        /// The instrument families whose accuracy levels can be asked for.
        /// </summary>
        public enum UUTTypes
        {
            Precision,
            Precision300,
            Transmitter,
            Digital,
            Switch,
            PressureController,
            Sphygmomanometer,
            Regulator,
            RegulatorWithFlowmeter,
            Flowmeter,
            LocomotivePressureGauge,
            IPConverters,
            DigitalBarometer,
            AtmosphericPressureSensor,
            PressureSensor,
            PressureScanner
        }

        private static DataConfiguration _Instance;

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static DataConfiguration Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new DataConfiguration(); }
                return _Instance;
            }
        }

        /// <summary>
        /// The dial gauge's system accuracy levels extended by its custom ones, in ascending order.
        /// </summary>
        public IEnumerable<double> GetDialExtendedAccuracyLevels()
        {
            return GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
        }

        /// <summary>
        /// The family's system accuracy levels extended by its custom ones, in ascending order.
        /// </summary>
        public IEnumerable<double> GetExtendedAccuracyLevels(UUTTypes uutType)
        {
            return GetAccuracy(uutType).AccuracyList;
        }

        private static AccuracyGradesSetting GetAccuracy(UUTTypes uutType)
        {
            GlobalParam param = GlobalParam.Instance;
            switch (uutType)
            {
                case UUTTypes.Precision: return param.PrecisionPressureGauge.Accuracy;
                case UUTTypes.Precision300: return param.PrecisionPressureGauge.Accuracy_300;
                case UUTTypes.Transmitter: return param.PressureTransmitter.Accuracy;
                case UUTTypes.Digital: return param.DigitalPressureGauge.Accuracy;
                case UUTTypes.Switch: return param.PressureSwitch.Accuracy;
                case UUTTypes.PressureController: return param.PressureController.Accuracy;
                case UUTTypes.Sphygmomanometer: return param.Sphygmomanometer.Accuracy;
                case UUTTypes.Regulator: return param.PressureRegulator.Accuracy;
                case UUTTypes.RegulatorWithFlowmeter: return param.PressureRegulatorWithFlowmeter.Accuracy;
                case UUTTypes.Flowmeter: return param.PressureRegulatorWithFlowmeter.AccuracyFlowmeter;
                case UUTTypes.LocomotivePressureGauge: return param.LocomotivePressureGauge.Accuracy;
                case UUTTypes.IPConverters: return param.IPConverters.Accuracy;
                case UUTTypes.DigitalBarometer: return param.DigitalBarometer.Accuracy;
                case UUTTypes.AtmosphericPressureSensor: return param.AtmosphericPressureSensor.Accuracy;
                case UUTTypes.PressureSensor: return param.PressureSensor.Accuracy;
                default: return param.PressureScanner.Accuracy;
            }
        }
    }
}
