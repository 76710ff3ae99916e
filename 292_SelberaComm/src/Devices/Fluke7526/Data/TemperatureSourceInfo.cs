/*
 * Holds the settings of one temperature source output as a serializable set of independent get/set
 * properties (mode, temperature, electrical quantity, cold-junction choice and sensor subtype),
 * none of which is checked against the others.
 */
using System;
using Selbera.Comm.Data.Fluke7526;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Fluke7526.Data
{
    /// <summary>
    /// 温度源信息类
    /// </summary>
    [Serializable]
    public class TemperatureSourceInfo
    {
        /// <summary>
        /// 温度源输出模式
        /// </summary>
        TemperatureMode _Mode;
        /// <summary>
        /// Defaults to None, the first member of TemperatureMode, on a new instance.
        /// </summary>
        public TemperatureMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        /// <summary>
        /// 温度
        /// </summary>
        Temperature _Temperature;
        public Temperature Temperature
        {
            get { return _Temperature; }
            set { _Temperature = value; }
        }

        /// <summary>
        /// 电学量
        /// </summary>
        PhysicalQuantity _Electric;
        /// <summary>
        /// Setting this does not update Temperature, and setting Temperature does not update this.
        /// </summary>
        public PhysicalQuantity Electric
        {
            get { return _Electric; }
            set { _Electric = value; }
        }

        /// <summary>
        /// 冷端补偿
        /// </summary>
        ColdJunctionCompensation _ColdJunctionCompensation;
        /// <summary>
        /// Defaults to INT, the first enum member, on a new instance.
        /// </summary>
        public ColdJunctionCompensation ColdJunctionCompensation
        {
            get { return _ColdJunctionCompensation; }
            set { _ColdJunctionCompensation = value; }
        }

        /// <summary>
        /// 热电偶/热电阻类型
        /// </summary>
        string _SourceItemSubType;
        /// <summary>
        /// Stored as a plain string rather than as TC_Types or RTD_Types, so any text, including
        /// null, is accepted.
        /// </summary>
        public string SourceItemSubType
        {
            get { return _SourceItemSubType; }
            set { _SourceItemSubType = value; }
        }
    }
}
