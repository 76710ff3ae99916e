using ProtoBuf;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// 公司名
    /// </summary>
    public enum CompanyName
    {
        /// <summary>
        /// Unknow is member 0, so a CompanyName field that was never assigned, or an integer 0 cast
        /// to this type, reads as Unknow rather than as a real brand.
        /// </summary>
        Unknow,
        /// <summary>
        /// Values are implicit by position (Unknow 0, then 1, then 2), so inserting or reordering
        /// members changes which brand any saved number maps to.
        /// </summary>
        ConST,
        Telveria
    }

    /// <summary>
    /// 程序界面功能模板类型
    /// </summary>
    public enum UIFunctionType
    {
        /// <summary>
        /// 仪表检查
        /// </summary>
        DMM,
        /// <summary>
        /// 录入单号
        /// </summary>
        REC,
        /// <summary>
        /// Data acquisition (the TAU).
        /// </summary>
        DAQ,
        /// <summary>
        /// Smart sensor connection (the TAU).
        /// </summary>
        SmartConnect,
    }

    /// <summary>
    /// 程序内置系统主题
    /// </summary>
    public enum SystemThemeModel
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow,
        /// <summary>
        /// 暗色模式
        /// </summary>
        Dark,
        /// <summary>
        /// 明亮模式
        /// </summary>
        Light
    }

    /// <summary>
    /// 屏幕亮度调节
    /// </summary>
    public enum BrightnessType
    {
        /// <summary>
        /// 百分比模式
        /// </summary>
        Percentage,
        /// <summary>
        /// 值模式
        /// </summary>
        Value
    }

    /// <summary>
    /// 文件写入类型
    /// </summary>
    public enum FileWriteType
    {
        /// <summary>
        /// 在文件后面追加内容
        /// </summary>
        APPend,
        /// <summary>
        /// 如果文件已经存在，则清除掉原来的工作表
        /// 重头开始构造写入的内容
        /// </summary>
        TRUNcate
    }

}
