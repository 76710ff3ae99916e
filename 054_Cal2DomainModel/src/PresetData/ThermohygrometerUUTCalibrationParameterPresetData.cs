/*
 * Holds five preset thermohygrometer calibration parameter sets keyed by configuration item ID and
 * hands them out through GetPresetData. The static dictionary initializer calls each private
 * builder once, when the type is first used, so every ID maps to one shared
 * ThermohygrometerCalibrationParameter object that all callers receive. The builders differ in
 * which fields they assign and in the values. Each sets TemperatureUnit to Celsius and
 * EnableTemperatureControl to false.
 */
using System.Collections.Generic;

namespace Cal2.DomainModel.PresetData
{
    public class ThermohygrometerUUTCalibrationParameterPresetData
    {
        /// <summary>
        /// Keys must be unique: the collection initializer calls Add, so a repeated key throws
        /// during type initialization, and every later use of the class then fails.
        /// </summary>
        private static readonly Dictionary<string, Calibration.TCalSettings.ThermohygrometerCalibrationParameter> _PresetData = new Dictionary<string, Calibration.TCalSettings.ThermohygrometerCalibrationParameter>
        {
            {"094FF20FBAC14CC68BDC3AEB09A5D7C4",DigitalThermometer()},
            {"2BDE44332C304D9EAACE2EE494417626",MechanicalThermometer()},
            {"93063D70A3DE473692058F5CE4C4BE65",TransmitterThermometer()},
            {"39C91F25AF094040B7FAB461A09710E1",HumiditySensor()},
            {"AD8A1833CF1E4F218017EEA5C1D052FC",DewpointMeter()}

        };

        /// <summary>
        /// Returns the stored instance itself, so edits by one caller are seen by all later
        /// callers. Unknown IDs yield null, and a null ID throws ArgumentNullException from the
        /// dictionary lookup.
        /// </summary>
        public static Calibration.TCalSettings.ThermohygrometerCalibrationParameter GetPresetData(string id)
        {
            return _PresetData.ContainsKey(id) ? _PresetData[id] : null;
        }

        /// <summary>
        /// Assigns exactly the same values as TransmitterThermometer. Each builder still creates
        /// its own object, so changing one preset does not change the other.
        /// </summary>
        private static Calibration.TCalSettings.ThermohygrometerCalibrationParameter DigitalThermometer()
        {
            Calibration.TCalSettings.ThermohygrometerCalibrationParameter param = new Calibration.TCalSettings.ThermohygrometerCalibrationParameter
            {
                TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C,
                HeatPreservationTime = 10,	//稳定时间为10
                Cycles = 1,					//检定周期为1
                CollectInterval = 120,		//采集间隔为120
                ReadingTimes = 3,				//读取次数为3
                TemperatureControlDeviation = 0.2,      //温度控制偏差为0.2
                HumidityControlDeviation = 1,       //湿度控制偏差为1
                TemperatureFluctuation = 0.2,       //温度波动度为0.2
                TemperatureFluctuationTime = 1,     //温度波动度时间为1
                HumidityFluctuation = 1,        //湿度波动度为1
                HumidityFluctuationTime = 1,        //湿度波动度时间为1

                EnableTemperatureControl = false    //启‘用温度点控制’
            };
            return param;

        }

        /// <summary>
        /// Compared with the digital preset: HeatPreservationTime is 30 instead of 10, Cycles is 3,
        /// CollectInterval is 300 instead of 120, ReadingTimes is 2 instead of 3, and
        /// HumidityFluctuation is 0.8 instead of 1.
        /// </summary>
        private static Calibration.TCalSettings.ThermohygrometerCalibrationParameter MechanicalThermometer()
        {
            Calibration.TCalSettings.ThermohygrometerCalibrationParameter param = new Calibration.TCalSettings.ThermohygrometerCalibrationParameter
            {
                TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C,
                HeatPreservationTime = 30,	//稳定时间为30
                Cycles = 3,					//检定周期为3
                CollectInterval = 300,		//采集间隔为300
                ReadingTimes = 2,				//读取次数为2
                TemperatureControlDeviation = 0.2,      //温度控制偏差为0.2
                HumidityControlDeviation = 1,       //湿度控制偏差为1
                TemperatureFluctuation = 0.2,       //温度波动度为0.2
                TemperatureFluctuationTime = 1,     //温度波动度时间为1
                HumidityFluctuation = 0.8,        //湿度波动度为0.8
                HumidityFluctuationTime = 1,        //湿度波动度时间为1

                EnableTemperatureControl = false    //启‘用温度点控制’
            };
            return param;

        }

        private static Calibration.TCalSettings.ThermohygrometerCalibrationParameter TransmitterThermometer()
        {
            Calibration.TCalSettings.ThermohygrometerCalibrationParameter param = new Calibration.TCalSettings.ThermohygrometerCalibrationParameter
            {
                TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C,
                HeatPreservationTime = 10,	//稳定时间为10
                Cycles = 1,					//检定周期为1
                CollectInterval = 120,		//采集间隔为120
                ReadingTimes = 3,				//读取次数为3
                TemperatureControlDeviation = 0.2,      //温度控制偏差为0.2
                HumidityControlDeviation = 1,       //湿度控制偏差为1
                TemperatureFluctuation = 0.2,       //温度波动度为0.2
                TemperatureFluctuationTime = 1,     //温度波动度时间为1
                HumidityFluctuation = 1,        //湿度波动度为1
                HumidityFluctuationTime = 1,        //湿度波动度时间为1

                EnableTemperatureControl = false    //启‘用温度点控制’
            };
            return param;
        }

        /// <summary>
        /// The only preset that assigns ReferenceTemperatureSetpoint (20); the others leave it at
        /// the type's default. It also has HeatPreservationTime 0, the shortest CollectInterval
        /// (30) and the largest HumidityFluctuation (1.5).
        /// </summary>
        private static Calibration.TCalSettings.ThermohygrometerCalibrationParameter HumiditySensor()
        {
            Calibration.TCalSettings.ThermohygrometerCalibrationParameter param = new Calibration.TCalSettings.ThermohygrometerCalibrationParameter
            {
                TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C,
                HeatPreservationTime = 0,	//稳定时间为0
                Cycles = 1,					//检定周期为1
                CollectInterval = 30,		//采集间隔为30
                ReadingTimes = 3,				//读取次数为3
                TemperatureControlDeviation = 0.2,      //温度控制偏差为0.2
                HumidityControlDeviation = 1,       //湿度控制偏差为1
                TemperatureFluctuation = 0.2,       //温度波动度为0.2
                TemperatureFluctuationTime = 1,     //温度波动度时间为1
                HumidityFluctuation = 1.5,        //湿度波动度为1.5
                HumidityFluctuationTime = 1,        //湿度波动度时间为1

                EnableTemperatureControl = false,   //启‘用温度点控制’
                ReferenceTemperatureSetpoint = 20  //参考温度设定点
            };
            return param;
        }

        /// <summary>
        /// Assigns no humidity fields, so HumidityControlDeviation, HumidityFluctuation and
        /// HumidityFluctuationTime keep whatever the parameter type initializes them to, as does
        /// ReferenceTemperatureSetpoint. It has the most readings (6), the largest
        /// TemperatureControlDeviation (2.0) and the smallest TemperatureFluctuation (0.1). Its
        /// TemperatureFluctuationTime is 30, where the other presets use 1.
        /// </summary>
        private static Calibration.TCalSettings.ThermohygrometerCalibrationParameter DewpointMeter()
        {
            Calibration.TCalSettings.ThermohygrometerCalibrationParameter param = new Calibration.TCalSettings.ThermohygrometerCalibrationParameter
            {
                TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C,
                Cycles = 1,					//检定周期为1
                HeatPreservationTime = 0,	//稳定时间为0
                CollectInterval = 120,		//采集间隔为120
                ReadingTimes = 6,				//读取次数为6
                TemperatureControlDeviation = 2.0,      //温度控制偏差为2.0                
                TemperatureFluctuation = 0.1,       //温度波动度为0.1                             
                TemperatureFluctuationTime = 30,     //温度波动度时间为30
                EnableTemperatureControl = false    //启‘用温度点控制’
            };
            return param;
        }


    }
}
