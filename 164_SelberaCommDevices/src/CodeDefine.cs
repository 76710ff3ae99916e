using System;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// These are 16-bit function codes sent to the probe. Get and set pairs usually take adjacent
    /// values, for example 0x0004 and 0x0005. Code_ReportTaskStatus and Code_ReportRecordState
    /// share the value 0x0066, so a switch over these constants cannot list both as separate cases.
    /// </summary>
    public static class CodeDefine
    {
        #region 探头功能码
        /// <summary>
        /// 获取探头型号信息
        /// </summary>
        public const UInt16 Code_GetDeviceModel = 0x0002;
        /// <summary>
        /// 设置探头型号信息
        /// </summary>
        public const UInt16 Code_SetDeviceModel = 0x0003;
        /// <summary>
        /// 获取探头序列号
        /// </summary>
        public const UInt16 Code_GetDeviceSN = 0x0004;
        /// <summary>
        /// 设置探头序列号
        /// </summary>
        public const UInt16 Code_SetDeviceSN = 0x0005;
        /// <summary>
        /// 获取探头固件版本号
        /// </summary>
        public const UInt16 Code_GetDeviceFirmwareVersion = 0x0006;
        /// <summary>
        /// 获取探头硬件版本号
        /// </summary>
        public const UInt16 Code_GetDeviceHardwareVerion = 0x0008;
        /// <summary>
        /// 获取探头用户场所标志号
        /// </summary>
        public const UInt16 Code_GetDeviceTag = 0x000a;
        /// <summary>
        /// 设置探头场所标志号
        /// </summary>
        public const UInt16 Code_SetDeviceTag = 0x000b;
        /// <summary>
        /// 读取探头生产日期
        /// </summary>
        public const UInt16 Code_GetDeviceManufacturingDate = 0x000E;
        /// <summary>
        /// 设置探头生产日期
        /// </summary>
        public const UInt16 Code_SetDeviceManufacturingDate = 0x000f;
        /// <summary>
        /// 读取探头出厂日期
        /// </summary>
        public const UInt16 Code_GetDeviceExFactoryDate = 0x0010;
        /// <summary>
        /// 设置探头出厂日期
        /// </summary>
        public const UInt16 Code_SetDeviceExFactoryDate = 0x0011;

        /// <summary>
        /// 读取探头数码管类型
        /// </summary>
        public const UInt16 Code_ReadDeviceScreenType = 0x0080;
        /// <summary>
        /// 设置探头数码管类型
        /// </summary>
        public const UInt16 Code_SetDeviceScreenType = 0x0081;

        /// <summary>
        /// 设置通讯参数
        /// </summary>
        public const UInt16 Code_SetCommunicationParam = 0x0021;
        /// <summary>
        /// 通讯设为高速模式
        /// </summary>
        public const UInt16 Code_SetHighPerformance = 0x0022;
        /// <summary>
        /// 读取Zigbee参数
        /// </summary>
        public const UInt16 Code_ReadZigbeeParameter = 0x0027;
        /// <summary>
        /// 设置Zigbee参数
        /// </summary>
        public const UInt16 Code_SetZigbeeParameter = 0x0028;
        /// <summary>
        /// 获取探头探头状态
        /// </summary>
        public const UInt16 Code_GetDeviceState = 0x0030;
        /// <summary>
        /// 报告探头状态
        /// </summary>
        public const UInt16 Code_ReportDeviceState = 0x0034;

        /// <summary>
        /// 读取探头时钟
        /// </summary>
        public const UInt16 Code_GetDeviceTime = 0x0031;

        /// <summary>
        /// 同步探头时钟
        /// </summary>
        public const UInt16 Code_SyncTime = 0x0032;

        /// <summary>
        /// 读取探头运行时间
        /// </summary>
        public const UInt16 Code_GetDeviceMainInfo = 0x0033;

        /// <summary>
        /// 格式化文件系统
        /// </summary>
        public const UInt16 Code_FormatExternalFlash = 0x0035;

        /// <summary>
        /// 软件复位
        /// </summary>
        public const UInt16 Code_SoftRestart = 0x0036;

        /// <summary>
        /// 获取最近异常情况
        /// </summary>
        public const UInt16 Code_GetExceptionCode = 0x0037;

        /// <summary>
        /// 休眠指令
        /// </summary>
        public const UInt16 Code_SleepInstruction = 0x0038;

        /// <summary>
        /// 获取在线探头情况
        /// </summary>
        public const UInt16 Code_GetOnlineProbe = 0x0040;

        /// <summary>
        /// 读取探头分区数据
        /// </summary>
        public const UInt16 Code_GetProbePartitionData = 0x004A;

        /// <summary>
        /// 设置探头分区数据
        /// </summary>
        public const UInt16 Code_SetProbePartitionData = 0x004B;

        /// <summary>
        /// 读取探头电信号校准信息
        /// </summary>
        public const UInt16 Code_ReadElectricalCalibrationInfo = 0x004C;

        /// <summary>
        /// 设置探头电信号校准信息
        /// </summary>
        public const UInt16 Code_SetElectricalCalibrationInfo = 0x004D;

        /// <summary>
        /// 获取探头检测参数
        /// </summary>
        public const UInt16 Code_GetMeasurementParameters = 0x0050;

        /// <summary>
        /// 下载探头检测参数
        /// </summary>
        public const UInt16 Code_SetMeasurementParameters = 0x0051;

        /// <summary>
        /// 获取通道状态
        /// </summary>
        public const UInt16 Code_GetChannelData = 0x0052;

        #region 记录任务相关功能码
        /// <summary>
        /// 启动新建任务下载配置文件
        /// </summary>
        public const UInt16 Code_DownLoadRecordConfig = 0x0060;

        /// <summary>
        /// 获取探头配置文件
        /// </summary>
        public const UInt16 Code_GetRecordConfig = 0x0061;

        /// <summary>
        /// 设置探头自校准信息
        /// </summary>
        public const UInt16 Code_SetCalibrationInfo = 0x0062;

        /// <summary>
        /// 获取探头自校准信息
        /// </summary>
        public const UInt16 Code_GetRecordCalibrationInfo = 0x0063;

        /// <summary>
        /// 启动记录任务
        /// </summary>
        public const UInt16 Code_StartRecord = 0x0064;

        /// <summary>
        /// 停止记录任务
        /// </summary>
        public const UInt16 Code_StopRecord = 0x0065;

        /// <summary>
        /// 获取探头状态
        /// </summary>
        public const UInt16 Code_ReportTaskStatus = 0x0066;

        /// <summary>
        /// 同步探头记录数据
        /// </summary>
        public const UInt16 Code_SyncTaskData = 0x0067;

        /// <summary>
        /// 读取探头附加状态
        /// </summary>
        public const UInt16 Code_GetTaskInfo = 0x0068;

        /// <summary>
        /// 读取探头记录文件列表
        /// </summary>
        public const UInt16 Code_GetDataFileList = 0x006B;
        /// <summary>
        /// 读取探头数据管理器记录数
        /// </summary>
        public const UInt16 Code_GetDataManagerRecordNum = 0x006C;
        /// <summary>
        /// 读取探头数据管理器记录名
        /// </summary>
        public const UInt16 Code_GetRecordDataList = 0x006D;
        /// <summary>
        /// 读取探头记录详细信息
        /// </summary>
        public const UInt16 Code_GetRecordDetailData = 0x006E;
        /// <summary>
        /// 删除探头记录详细信息
        /// </summary>
        public const UInt16 Code_DeleteRecord = 0x006F;

        /// <summary>
        /// 探头汇报记录任务状态
        /// </summary>
        public const UInt16 Code_ReportRecordState = 0x0066;

        /// <summary>
        /// 读取探头本地记录配置文件
        /// </summary>
        public const UInt16 Code_ReadLocalRecordConfig = 0x0070;

        /// <summary>
        /// 设置探头本地记录配置文件
        /// </summary>
        public const UInt16 Code_SetLocalRecordConfig = 0x0071;
        #endregion

        #endregion
    }
}
