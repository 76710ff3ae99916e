using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum TemperatureCalibrationItemType : byte
    {
        None = 0,

        Indicator = 1,
        Switch = 2,
        ElectricContact = 3,
        ThermalSimulation = 4,

        /// <summary>
        /// 恒温槽
        /// </summary>
        ThermostaticBath = 5,
        /// <summary>
        /// 校准炉
        /// </summary>
        CalibrationFurnace = 6,
        /// <summary>
        /// 寄生电势
        /// </summary>
        ParasiticPotential = 7,
        /// <summary>
        /// 通道采集差
        /// </summary>
        ChannelCollectDifference = 8,
        /// <summary>
        /// 远传信号
        /// </summary>
        TeletransmissionSignal = 9
    }
}
