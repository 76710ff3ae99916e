/*
 * Models a calibration raw-data block holding one point-calibration record, stored in the 256-byte
 * raw-data slots.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 数值校准原始数据
    /// </summary>
    public class CalibrationRawdataBlock : ADataBlock
    {
        /// <summary>
        /// BlockType is left for GetDataBlock to set, since both the factory and user raw-data
        /// slots use this class.
        /// </summary>
        public CalibrationRawdataBlock()
        {
            Identification = 0x434F;
            BlockVersion = 1;
            DataCheckType = 1;
        }
        /// <summary>
        /// 原始数据
        /// </summary>
        [ClassBlock(4)]
        public Selbera.Comm.Devices.Common.PointCalibrationData RawData
        { get; set; }

    }
}
