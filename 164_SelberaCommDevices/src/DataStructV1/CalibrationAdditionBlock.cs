/*
 * Models the addition block stored after each calibration block: four 16-byte arrays, a channel
 * index and two dates. Together they total 73 bytes, within the 80-byte addition slots.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 数值校准参数附加参数
    /// </summary>
    public class CalibrationAdditionBlock : ADataBlock
    {
        public CalibrationAdditionBlock()
        {
            // BlockType is not set here, because one class serves every calibration addition slot.
            // GetDataBlock or the caller must assign it before encoding.
            Identification = 0x4341;
            BlockVersion = 1;
            // 0 here, while the other block classes shown use 1.
            DataCheckType = 0;
        }
        [SimpleArrayBlock(4, 16, 16)]
        public byte[] GUID
        { get; set; }
        [SimpleArrayBlock(5, 16, 16)]
        public byte[] CalibrationSN
        { get; set; }
        [SimpleArrayBlock(6, 16, 16)]
        public byte[] Operator
        { get; set; }
        [SimpleArrayBlock(7, 16, 16)]
        public byte[] DeviceSN
        { get; set; }
        [SimpleBlock(8, 1)]
        public byte ChannelIndex
        { get; set; }
        [ClassBlock(9, 4)]
        public Selbera.Comm.Devices.Common.DSDate DSDate
        { get; set; }
        [ClassBlock(10, 4)]
        public Selbera.Comm.Devices.Common.DSDate ExpiryDate
        { get; set; }
    }
}
