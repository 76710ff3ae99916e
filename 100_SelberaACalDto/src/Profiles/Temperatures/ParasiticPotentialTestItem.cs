/*
 * Parasitic-potential temperature item holding an electrical tolerance, set points,
 * acquisition-board channels and three timing settings; its constructor sets Type to
 * ParasiticPotential. The timing settings are shorts, so each lies between -32768 and 32767, and
 * nothing here rejects zero or negative values.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.ParasiticPotential)]
    public class ParasiticPotentialTestItem : TemperatureTestItem
    {
        public ParasiticPotentialTestItem()
        {
            Type = TemperatureCalibrationItemType.ParasiticPotential;
        }

        /// <summary>
        /// 电气允差
        /// </summary>
        public PhysicalQuantity ElectricalTolerance { get; set; }

        /// <summary>
        /// 短线后等待时间(min)
        /// </summary>
        public short WaitMinutesAfterShortConnection { get; set; }

        /// <summary>
        /// Reuses GeneralTemperatureTestPoint and, through BoxsInfo, DataAcquisitionBoardInfo from
        /// the channel-difference file; both lists start null.
        /// </summary>
        public List<GeneralTemperatureTestPoint> SetPoints { get; set; }

        /// <summary>
        /// 通道信息
        /// </summary>
        public List<DataAcquisitionBoardInfo> BoxsInfo { get; set; }

        /// <summary>
        /// 通道停留时间(s)
        /// </summary>
        public short ChannelDwellTime { get; set; }

        /// <summary>
        /// 断路等待时间(分钟)
        /// </summary>
        public short WaitMinutesAfterOutage { get; set; }
    }
}
