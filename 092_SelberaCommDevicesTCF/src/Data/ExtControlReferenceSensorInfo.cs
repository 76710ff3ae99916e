/*
 * Describes the reference thermocouple used for external control: its thermocouple type, its
 * cold-junction compensation type, a cold-junction temperature and a resolution, each stored
 * exactly as assigned.
 */
using Selbera.Domain;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 外控参考热电偶信息
    /// </summary>
    public class ExtControlReferenceSensorInfo
    {
        private TCtype _TCtype;
        /// <summary>
        /// 热电偶类型
        /// </summary> 
        public TCtype TCtype
        {
            get { return _TCtype; }
            set { _TCtype = value; }
        }
        private CJCType _CJCType;
        /// <summary>
        /// 冷端补偿类型
        /// </summary>
        public CJCType CJCType
        {
            get { return _CJCType; }
            set { _CJCType = value; }
        }
        /// <summary>
        /// CJCTemperature and Resolution are undocumented, and nothing here links them to CJCType
        /// or checks their range.
        /// </summary>
        private double _CJCTemperature;

        public double CJCTemperature
        {
            get { return _CJCTemperature; }
            set { _CJCTemperature = value; }
        }
        private int _Resolution;

        public int Resolution
        {
            get { return _Resolution; }
            set { _Resolution = value; }
        } 
    }
}
