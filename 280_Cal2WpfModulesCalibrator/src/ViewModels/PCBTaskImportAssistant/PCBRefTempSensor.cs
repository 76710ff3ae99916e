/*
 * Represents a reference temperature sensor read from an imported file as a bindable row. It adds
 * sensor type, a smart flag, the calibration date and the interval in days to the PCBDataBase
 * fields. CalIntervalString turns the interval into display text with a localised unit.
 * SensorTypeConverter gives WPF bindings a display name for each sensor type, with the STC and BTC
 * names taken from localised resources.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.PCB.Data;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// 保存标准铂电阻的文件中的数据
    /// </summary>
    public class PCBRefTempSensor : PCBDataBase
    {
        #region 属性

        private SensorType _Type;
        /// <summary>
        /// 获取或设置Type
        /// </summary>
        public SensorType Type
        {
            get { return _Type; }
            set
            {
                SetPropertyValue<SensorType>(ref _Type, value, () => Type);
            }
        }

        private bool _IsSmart;
        /// <summary>
        /// 是否智能
        /// </summary>
        public bool IsSmart
        {
            get { return _IsSmart; }
            set { SetPropertyValue<bool>(ref _IsSmart, value, () => IsSmart); }
        }

        private DateTime _CalDate;
        /// <summary>
        /// 获取或设置校准日期
        /// </summary>
        public DateTime CalDate
        {
            get { return _CalDate; }
            set
            {
                SetPropertyValue<DateTime>(ref _CalDate, value, () => CalDate);
            }
        }

        private int _CalIntervalDays;
        /// <summary>
        /// 获取或设置校准间隔天数
        /// </summary>
        public int CalIntervalDays
        {
            get { return _CalIntervalDays; }
            set
            {
                SetPropertyValue<int>(ref _CalIntervalDays, value, () => CalIntervalDays);
            }
        }

        /// <summary>
        /// 获取校准间隔信息
        /// </summary>
        public string CalIntervalString
        {
            // Has no backing field and is rebuilt from CalIntervalDays on every read. The number
            // is joined directly to the localised day unit with no space, so 365 produces "365"
            // followed by that resource text.
            get { return CalIntervalDays.ToString() + LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_DAYS"); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public override string GetDeviceInfo()
        {
            // Type is formatted by its enum name here, not through SensorTypeConverter, so STC and
            // BTC appear as raw names rather than their localised labels.
            return string.Format("{0} {1} {2}", Type, DeviceName, DeviceNo);
        }
        #endregion
    }



    public class SensorTypeConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed SensorType, because unboxing null or any other type
            // throws. This converter therefore only suits bindings to a SensorType property.
            SensorType type = (SensorType)value;
            if(type== SensorType.SPRT)
            {
                return "SPRT";
            }
            else if(type== SensorType.CVD)
            {
                return "CVD";
            }
            else if(type== SensorType.STC)
            {
                return LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_STC");
            }
            else if(type== SensorType.BTC)
            {
                return LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_BTC");
            }
            // Any value other than the four handled above falls back to its enum name.
            return type.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so any binding that uses this converter must be
            // one-way.
            throw new NotImplementedException();
        }
    }
}
