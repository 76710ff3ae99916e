/*
 * Models a calibration block whose payload class depends on its CalibrationType byte. It is used
 * for every calibration parameter slot in the address tables.
 */
using System;
using Selbera.Comm.Devices.CustomAttribute;
using Selbera.Comm.Devices.Common;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 参考端校准信息
    /// </summary>
    public class ProbeCalibrationBlock : ADataBlock
    {
        /// <summary>
        /// BlockType stays unset because this class serves many slots; GetDataBlock assigns it.
        /// </summary>
        public ProbeCalibrationBlock()
        {
            Identification = 0x4344;
            BlockVersion = 1;
            DataCheckType = 1;
        }
        /// <summary>
        /// 是否启用：1：启用;2:禁用
        /// </summary>
        [SimpleBlock(4,1)]
        public byte IsEnabled
        { get; set; }
        /// <summary>
        /// 校准类型0=未知，1=线性，2=ITS90；3=CVD；4=点校准；5=VolPoint;6=参考端；
        /// </summary>
        [SimpleBlock(5,1)]
        public byte CalibrationType
        { get; set; }
        /// <summary>
        /// 校准数据
        /// </summary>
        [VariableClassBlock(6, "GetCalibrationType")]
        public ACalibration CalibrationData
        { get; set; }
        /// <summary>
        /// 返回校准类型
        /// </summary>
        /// <returns></returns>
        private Type GetCalibrationType()
        {
            Type result = null;
            // Reads CalibrationType, so that byte must already hold the stored value; its order
            // index 5 comes before the payload's 6. The attribute names this private method by
            // string, so renaming the method breaks that link.
            switch (CalibrationType)
            {
                case 1:
                    result = typeof(LinearCalibrationData);
                    break;
                // Types 4 and 5 share PointCalibrationData.
                case 4:
                case 5:
                    result = typeof(PointCalibrationData);
                    break;
                case 2:
                    result = typeof(ITS90CalibrationData);
                    break;
                case 3:
                    result = typeof(CVDCalibrationData);
                    break;
                case 6:
                    result = typeof(ReferenceJointCalibrationData);
                    break;
            }
            // Null for 0 and for any value above 6.
            return result;
        }
    }
}
