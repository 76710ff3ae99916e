/*
 * Holds a calibration parameter struct and a calibration data struct in private fields. The
 * TaskCalInfo and TaskCalData properties read and assign those fields directly, with no checks.
 */
using Telveria.FW.Machine.Base;

namespace Telveria.FW.Machine.IXVOTRA
{
    public struct BRARANIX22XTaskCPPIStruct
    {
        /// <summary>
        /// 校准参数
        /// </summary>
        private ADT22XTaskCPPICalInfoStruct CalInfo;
        /// <summary>
        /// 校准数据
        /// </summary>
        private ADT22XTaskCPPICalDataStruct CalData;

        public ADT22XTaskCPPICalInfoStruct TaskCalInfo
        {
            get
            {
                return CalInfo;
            }
            set
            {
                CalInfo = value;
            }
        }

        public ADT22XTaskCPPICalDataStruct TaskCalData
        {
            get
            {
                return CalData;
            }
            set
            {
                CalData = value;
            }
        }
    }
}
