/*
 * Declares GeneralTemperatureTestPoint and DataAcquisitionBoardInfo, which several temperature
 * items reuse, and the channel-difference item itself. That item holds set points, the acquisition
 * boards and their channels, the instrument type used as the analog source, an analog temperature
 * and an electrical tolerance. Its constructor sets Type to ChannelCollectDifference.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    /// <summary>
    /// Shared point type: the furnace, channel-difference, parasitic-potential, indicator,
    /// thermal-simulation and bath items hold lists of it, and TemperatureSwitchTestPoint extends
    /// it, so a change here reaches all of them.
    /// </summary>
    public class GeneralTemperatureTestPoint
    {
        /// <summary>
        /// 测试点温度设定值
        /// </summary>
        public double SetPoint { get; set; }

        /// <summary>
        /// 测试点温度设定值单位
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// 此点是否参与温度场稳定性检定往返过程
        /// </summary>
        public bool IsParticipateInIndexing { get; set; }

        /// <summary>
        /// 是否进行自热影响量计算
        /// </summary>
        public bool IsCalSelfHeatingEffect { get; set; }
    }

    /// <summary>
    /// 数据采集盒
    /// </summary>
    public class DataAcquisitionBoardInfo
    {
        /// <summary>
        /// 数据采集盒名称
        /// </summary>
        public string BoxName { get; set; }

        /// <summary>
        /// 通道数量
        /// </summary>
        public int ChannelCount { get; set; }

        /// <summary>
        /// 通道号
        /// </summary>
        public List<string> ChannelsName { get; set; }
    }

    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.ChannelCollectDifference)]
    public class ChannelCollectDifferenceTestItem : TemperatureTestItem
    {
        public ChannelCollectDifferenceTestItem()
        {
            Type = TemperatureCalibrationItemType.ChannelCollectDifference;
        }

        public List<GeneralTemperatureTestPoint> SetPoints { get; set; }

        /// <summary>
        /// In each DataAcquisitionBoardInfo, ChannelCount and the ChannelsName list are set
        /// independently, and nothing here keeps the count equal to the number of names.
        /// </summary>
        public List<DataAcquisitionBoardInfo> DataAcquisitionBoardInfo { get; set; }

        /// <summary>
        /// 模拟温度计或温度校验仪类型(装备索引: 温度二次表/温度校验仪)
        /// </summary>
        public InstrumentType AnalogTemperatureSensorType { get; set; }

        /// <summary>
        /// 模拟温度
        /// </summary>
        public PhysicalQuantity AnalogTemperature { get; set; }

        /// <summary>
        /// 电气允差
        /// </summary>
        public PhysicalQuantity ElectricalTolerance { get; set; }
    }
}
