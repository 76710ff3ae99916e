/*
 * Holds the remaining settings of a temperature test solution as a bindable view model. They cover
 * the temperature field range, device sharing, inner control and display decimals, automatic
 * second control, stability timing, over-temperature protection, controller command bytes and
 * blackbody options. Setters raise change notifications through SetPropertyValue, and
 * AutoSecondControlTemperatureLimitValue restores its 20 °C default whenever it is read as null.
 * IsOverTemperature combines the protection flag and the alarm temperature into one check, and
 * Serialize returns the binary-serialized object as Base64.
 */
using System;
using Cal2.Util;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度方案的其他配置信息
    /// </summary>
    [Serializable]
    public class TemperatureSolutionOtherProfile : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// 温度场范围
        /// </summary>
        private TemperatureRange _TemperatureFieldRange;


        /// <summary>
        /// Device sharing starts enabled, unlike the other plain flags here, which start false.
        /// </summary>
        private bool _EnabledDeviceShareStrategy = true;

        /// <summary>
        /// These nullable settings start as null, which stays distinct from false or 0 until a
        /// value is set.
        /// </summary>
        private bool? _EnabledInnerControlTemperature;
        private int? _InnerTemperatureDisplayDecimals;
        private int? _ExternalTemperatureDisplayDecimals;
        private bool _IsEnableAutoSecondControlTemperature = false;
        private Temperature _AutoSecondControlTemperatureLimitValue = new Temperature(20, Selbera.Domain.Thermology.TemperatureUnit.C);
        /// <summary>
        /// 进入温度稳定判稳前的等待时间(秒) 缺省为30秒
        /// 避免过早进入判稳条件
        /// </summary>
        private double? _WaitingTimeBeforeJudgeReferenceStability = 30;
        /// <summary>
        /// 判断样机稳定的持续时间限值(秒) 缺省30秒内不变的话，就认为整个设备处于了稳定的状态
        /// 通过这个限制在90系列的情况下避免等待设备油槽的情况判稳失败
        /// </summary>
        private double? _JudgeReferenceStabilityDurationTimeLimit = 30;

        /// <summary>
        /// 任务停止后是否继续控温
        /// </summary>
        private bool _IsContinueControlTemperatureAfterTaskStop;

        /// <summary>
        /// 开启超温保护功能
        /// </summary>
        private bool? _EnabledOverTemperatureProtection;

        /// <summary>
        /// 超温保护预警温度
        /// </summary>
        private Temperature _AlarmTemperature = new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C);

        /// <summary>
        /// 发生超温时自动停机(可能会涉及其他设备)
        /// </summary>
        private bool _IsAutoStandbyWhenOverTemperature;


        /// <summary>
        /// 获取或设置温度场范围
        /// </summary>
        public TemperatureRange TemperatureFieldRange
        {
            // The field has no initializer, so the range is null until assigned.
            get { return _TemperatureFieldRange; }
            set { SetPropertyValue(ref _TemperatureFieldRange, value, "TemperatureFieldRange"); }
        }

        /// <summary>
        /// 获取或设置动态是否容器自身开启温度控制
        /// </summary>
        public bool? EnabledInnerControlTemperature
        {
            get { return _EnabledInnerControlTemperature; }
            set { SetPropertyValue(ref _EnabledInnerControlTemperature, value, () => EnabledInnerControlTemperature); }
        }
        /// <summary>
        /// 布控器内部温度显示的小数点位数
        /// </summary>
        public int? InnerTemperatureDisplayDecimals
        {
            get { return _InnerTemperatureDisplayDecimals; }
            set { SetPropertyValue(ref _InnerTemperatureDisplayDecimals, value, () => InnerTemperatureDisplayDecimals); }
        }

        /// <summary>
        /// 布控器外部温度的小数点位数
        /// </summary>
        public int? ExternalTemperatureDisplayDecimals
        {
            get { return _ExternalTemperatureDisplayDecimals; }
            set { SetPropertyValue(ref _ExternalTemperatureDisplayDecimals, value, () => ExternalTemperatureDisplayDecimals); }
        }

        public bool EnabledDeviceShareStrategy
        {
            get { return _EnabledDeviceShareStrategy; }
            set { SetPropertyValue(ref _EnabledDeviceShareStrategy, value, () => EnabledDeviceShareStrategy); }
        }

        public bool IsEnableAutoSecondControlTemperature
        {
            get { return _IsEnableAutoSecondControlTemperature; }
            set { SetPropertyValue(ref _IsEnableAutoSecondControlTemperature, value, () => IsEnableAutoSecondControlTemperature); }
        }
        public Temperature AutoSecondControlTemperatureLimitValue
        {
            get
            {
                // The field starts at 20 °C, and this fallback recreates that value if the field
                // is null, for example after null is assigned.
                if (_AutoSecondControlTemperatureLimitValue == null) _AutoSecondControlTemperatureLimitValue = new Temperature(20, Selbera.Domain.Thermology.TemperatureUnit.C);
                return _AutoSecondControlTemperatureLimitValue;
            }
            set { SetPropertyValue(ref _AutoSecondControlTemperatureLimitValue, value, () => AutoSecondControlTemperatureLimitValue); }
        }

        /// <summary>
        /// 进入温度稳定判稳前的等待时间 (秒) 缺省: 30秒
        /// 避免过早进入判稳条件
        /// </summary>
        public double? WaitingTimeBeforeJudgeReferenceStability
        {
            // This setting and the stability duration below both default to 30 seconds, and null
            // may be assigned and stays null.
            get { return _WaitingTimeBeforeJudgeReferenceStability; }
            set { SetPropertyValue(ref _WaitingTimeBeforeJudgeReferenceStability, value, () => WaitingTimeBeforeJudgeReferenceStability); }
        }
        /// <summary>
        /// 判断样机稳定的持续时间限值 (秒)
        /// 在本时间内不变的话，就认为样机处于了稳定的状态
        /// 通过这个限制在90系列的情况下避免等待设备油槽的情况判稳失败
        /// </summary>
        public double? JudgeReferenceStabilityDurationTimeLimit
        {
            get { return _JudgeReferenceStabilityDurationTimeLimit; }
            set { SetPropertyValue(ref _JudgeReferenceStabilityDurationTimeLimit, value, () => JudgeReferenceStabilityDurationTimeLimit); }
        }

        /// <summary>
        /// 任务停止后是否继续控温
        /// </summary>
        public bool IsContinueControlTemperatureAfterTaskStop
        {
            // Starts false.
            get { return _IsContinueControlTemperatureAfterTaskStop; }
            set { SetPropertyValue(ref _IsContinueControlTemperatureAfterTaskStop, value, () => IsContinueControlTemperatureAfterTaskStop); }
        }

        /// <summary>
        /// 开启超温保护功能
        /// </summary>
        public bool? EnabledOverTemperatureProtection
        {
            // Null and false both make IsOverTemperature return false.
            get { return _EnabledOverTemperatureProtection; }
            set { SetPropertyValue(ref _EnabledOverTemperatureProtection, value, "EnabledOverTemperatureProtection"); }
        }
        /// <summary>
        /// 超温保护预警温度
        /// </summary>
        public Temperature AlarmTemperature
        {
            // Starts at 0 °C.
            get { return _AlarmTemperature; }
            set { SetPropertyValue(ref _AlarmTemperature, value, "AlarmTemperature"); }
        }
        /// <summary>
        /// 发生超温时自动停机(可能会涉及其他设备)
        /// </summary>
        public bool IsAutoStandbyWhenOverTemperature
        {
            get { return _IsAutoStandbyWhenOverTemperature; }
            set { SetPropertyValue(ref _IsAutoStandbyWhenOverTemperature, value, "IsAutoStandbyWhenOverTemperature"); }
        }
        /// <summary>
        /// 温控器命令信息
        /// </summary>
        private byte[] _TemperatureControllerCommandInfo;
        /// <summary>
        /// 是否支持黑体炉
        /// </summary>
        private bool _IsSupportBalcbody = false;
        /// <summary>
        /// 黑体炉是否可用 否则，则锁定黑体炉（不允许使用)
        /// </summary>
        private bool _EnableBlackbody = false;
        /// <summary>
        /// Black body emissivity(发射率 0-1)
        /// </summary>
        private double _BlackbodyEmissivity = 1;

        /// <summary>
        /// 温控器命令信息
        /// </summary>
        public byte[] TemperatureControllerCommandInfo
        {
            get { return _TemperatureControllerCommandInfo; }
            set { SetPropertyValue(ref _TemperatureControllerCommandInfo, value, () => TemperatureControllerCommandInfo); }
        }
        /// <summary>
        /// 是否支持黑体炉
        /// </summary>
        public bool IsSupportBalcbody
        {
            // Blackbody support and EnableBlackbody both start false.
            get { return _IsSupportBalcbody; }
            set { SetPropertyValue(ref _IsSupportBalcbody, value, () => IsSupportBalcbody); }
        }
        /// <summary>
        /// 黑体炉是否可用 否则，则锁定黑体炉（不允许使用)
        /// </summary>
        public bool EnableBlackbody
        {
            get { return _EnableBlackbody; }
            set { SetPropertyValue(ref _EnableBlackbody, value, () => EnableBlackbody); }
        }
        /// <summary>
        /// Black body emissivity(发射率 0-1)
        /// </summary>
        public double BlackbodyEmissivity
        {
            // Starts at 1, the top of the documented 0–1 range.
            get { return _BlackbodyEmissivity; }
            set { SetPropertyValue(ref _BlackbodyEmissivity, value, () => BlackbodyEmissivity); }
        }

        public string Serialize()
        {
            // A null or zero-length serialization result yields an empty string.
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms == null || ms.Length == 0)
                    return "";

                return Convert.ToBase64String(ms.GetBuffer());
            }
        }

        /// <summary>
        /// 判断指定温度是否超温
        /// </summary>
        public bool IsOverTemperature(Temperature t)
        {
            // True only when protection is explicitly true, the alarm temperature is not empty,
            // and t is above it; for example, with protection on and a 150 °C alarm, t = 151 °C
            // gives true but t = 150 °C gives false.
            if (EnabledOverTemperatureProtection.HasValue && EnabledOverTemperatureProtection.Value && !AlarmTemperature.IsEmpty() && t > AlarmTemperature)
            {
                return true;
            }
            return false;
        }
    }
}
