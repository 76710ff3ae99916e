/*
 * Holds the data-acquisition settings of a temperature test solution as a bindable view model: how
 * many readings to take and retry, how to filter them and handle outliers, the acquisition rate,
 * and the settling and current-reversal delays. Every setter goes through SetPropertyValue for
 * change notification. Two getters, OutliersProcessingType and OutliersProcessingFixedValue,
 * repair their backing fields on read. Serialize produces a Base64 string of the binary-serialized
 * object, relying on the Serializable attribute.
 */
using System;
using Selbera.Domain.Thermology;
using Cal2.Util;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度方案-数据采集配置
    /// </summary>
    [Serializable]
    public class SolutionDataCollectProfile : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// 校准数据，参考值、修正值等的采集次数
        /// </summary>
        private byte _DataCollectTimes = 5;
        /// <summary>
        /// 数据采集失败后重新采集的次数
        /// </summary>
        private byte _RetryDataCollectTimes = 3;
        /// <summary>
        /// 是否启用数据采集失败后重新采集的次数
        /// </summary>
        private bool _EnableRetryDataCollect;
        /// <summary>
        /// 是否启用软件滤波
        /// </summary>
        private bool _EnableSoftFilter;
        /// <summary>
        /// 是否对采集数据启用过滤处理
        /// </summary>
        private bool _EnableOutliersProcessing = true;
        /// <summary>
        /// 获取或设置数据过滤方式（是取多次采集采集的平均值，还是中位值）
        /// </summary>
        private DataCollectorFilteringMethod _FilteringMethod = DataCollectorFilteringMethod.Median;
        /// <summary>
        /// 丢弃极值的组数
        /// </summary>
        private int _LeaveOutExtremums = 1;
        /// <summary>
        /// 异常值处理方式（数据范围比较大时，适合采用固定值，不然，数据极大增加数据的采集时间）
        /// </summary>
        private DataCollectorOutliersProcessingTypes _OutliersProcessingType = DataCollectorOutliersProcessingTypes.MultipleTolerance;
        /// <summary>
        /// 异常值处理方式为固定值时的数值
        /// </summary>
        private Temperature _OutliersProcessingFixedValue;
        /// <summary>
        /// 异常值处理方式为倍数时的倍数值
        /// </summary>
        private double _OutliersProcessingMultipleValue = 3;
        /// <summary>
        /// 每秒采集的次数
        /// </summary>
        private DataAcquisitionRate _Rate = DataAcquisitionRate.Unknown;
        /// <summary>
        /// 布控器通道读数稳定延时，单位ms
        /// </summary>
        private ushort _ChannelReadingDealy = 3000;
        /// <summary>
        /// 换向延时，单位 ms; 单位ms;缺省为0
        /// </summary>
        private ushort _DelayOfReversingCurrent = 0;
        /// <summary>
        /// 3线制铂电阻链接电流换向延时时间，单位 ms
        /// </summary>
        private ushort _ChangeConnectionDelayOfWire3RTD = 2000;
        /// <summary>
        /// 当前链接的布控器是否是3号机架（支持四通道4线制连接）
        /// </summary>
        private bool? _EnableCurrentCommutationOfWire3RTD;
        /// <summary>
        /// 是否启用铂电阻大电流模式
        /// </summary>
        private bool _EnableRTDLargeGear = false;



        /// <summary>
        /// 校准数据，参考值、修正值等的采集次数
        /// </summary>
        public byte DataCollectTimes
        {
            // As a byte the count is limited to 0–255; it starts at 5.
            get { return _DataCollectTimes; }
            set { SetPropertyValue(ref _DataCollectTimes, value, "DataCollectTimes"); }
        }
        /// <summary>
        /// 数据采集失败后重新采集的次数
        /// </summary>
        public byte RetryDataCollectTimes
        {
            // Starts at 3 and is also capped at 255 by its byte type.
            get { return _RetryDataCollectTimes; }
            set { SetPropertyValue(ref _RetryDataCollectTimes, value, "RetryDataCollectTimes"); }
        }
        /// <summary>
        /// 是否启用数据采集失败后重新采集的次数
        /// </summary>
        public bool EnableRetryDataCollect
        {
            // Retry starts off, even though RetryDataCollectTimes has a nonzero default.
            get { return _EnableRetryDataCollect; }
            set { SetPropertyValue(ref _EnableRetryDataCollect, value, "EnableRetryDataCollect"); }
        }

        /// <summary>
        /// 是否启用软件滤波
        /// </summary>
        public bool EnableSoftFilter
        {
            get { return _EnableSoftFilter; }
            set { SetPropertyValue(ref _EnableSoftFilter, value, "EnableSoftFilter"); }
        }

        /// <summary>
        /// 获取或设置是否对采集数据启用过滤处理
        /// </summary>
        public bool EnableOutliersProcessing
        {
            // Outlier processing starts on.
            get { return _EnableOutliersProcessing; }
            set { SetPropertyValue(ref _EnableOutliersProcessing, value, "EnableOutliersProcessing"); }
        }

        /// <summary>
        /// 数据过滤方式（是取多次采集采集的平均值，还是中位值）
        /// </summary>
        public DataCollectorFilteringMethod FilteringMethod
        {
            get { return _FilteringMethod; }
            set
            {
                // IsAverageFilteringMethod is raised after every set, even when the value did not
                // change, so anything bound to the derived flag re-reads it.
                SetPropertyValue(ref _FilteringMethod, value, "FilteringMethod");
                RaisePropertyChanged("IsAverageFilteringMethod");
            }
        }

        /// <summary>
        /// 获取过滤方式是否是平均值
        /// </summary>
        public bool IsAverageFilteringMethod
        {
            // True only for Average; the default Median gives false.
            get { return FilteringMethod == DataCollectorFilteringMethod.Average; }
        }

        /// <summary>
        /// 丢弃极值的组数
        /// </summary>
        public int LeaveOutExtremums
        {
            // Starts at 1; the int is not range-checked here.
            get { return _LeaveOutExtremums; }
            set { SetPropertyValue(ref _LeaveOutExtremums, value, "LeaveOutExtremums"); }
        }

        /// <summary>
        /// 异常值处理方式（数据范围比较大时，适合采用固定值，不然，数据极大增加数据的采集时间）
        /// </summary>
        public DataCollectorOutliersProcessingTypes OutliersProcessingType
        {
            // Any stored type whose ID differs from MultipleTolerance is replaced by
            // MultipleTolerance, so reads always return MultipleTolerance; setting another type
            // raises a notification, but the next read writes the field back without one.
            get
            {
                //设置默认值为容差倍数
                if (_OutliersProcessingType.ID != DataCollectorOutliersProcessingTypes.MultipleTolerance.ID)
                {
                    _OutliersProcessingType = DataCollectorOutliersProcessingTypes.MultipleTolerance;
                }

                return _OutliersProcessingType;
            }
            set { SetPropertyValue(ref _OutliersProcessingType, value, "OutliersProcessingType"); }
        }

        /// <summary>
        /// 异常值处理方式为固定值时的数值
        /// </summary>
        public Temperature OutliersProcessingFixedValue
        {
            get
            {
                // The field has no initializer, so the first read after construction, or after
                // null is set, creates 0.5 °C and keeps it; reads therefore never return null.
                if (_OutliersProcessingFixedValue == null) _OutliersProcessingFixedValue = new Temperature(0.5, Selbera.Domain.Thermology.TemperatureUnit.C);
                return _OutliersProcessingFixedValue;
            }
            set { SetPropertyValue(ref _OutliersProcessingFixedValue, value, () => OutliersProcessingFixedValue); }
        }

        /// <summary>
        /// 异常值处理方式为倍数时的倍数值
        /// </summary>
        public double OutliersProcessingMultipleValue
        {
            // Starts at 3.
            get { return _OutliersProcessingMultipleValue; }
            set { SetPropertyValue(ref _OutliersProcessingMultipleValue, value, "OutliersProcessingMultipleValue"); }
        }

        /// <summary>
        /// 每秒采集的次数
        /// </summary>
        public DataAcquisitionRate Rate
        {
            // Starts as Unknown.
            get { return _Rate; }
            set { SetPropertyValue(ref _Rate, value, "Rate"); }
        }
        /// <summary>
        /// 布控器通道读数稳定延时，单位ms
        /// </summary>
        public ushort ChannelReadingDealy
        {
            // A ushort in milliseconds tops out at 65535 ms, about 65.5 s; the default is 3000.
            get { return _ChannelReadingDealy; }
            set { SetPropertyValue(ref _ChannelReadingDealy, value, "ChannelReadingDealy"); }
        }


        /// <summary>
        /// 换向延时，单位 ms;缺省为0
        /// </summary>
        public ushort DelayOfReversingCurrent
        {
            // Starts at 0, so no reversal wait is configured by default.
            get { return _DelayOfReversingCurrent; }
            set { SetPropertyValue(ref _DelayOfReversingCurrent, value, "DelayOfReversingCurrent"); }
        }

        /// <summary>
        /// 3线制铂电阻链接电流换向延时时间，单位 ms
        /// </summary>
        public ushort ChangeConnectionDelayOfWire3RTD
        {
            // Starts at 2000 ms and shares the 65535 ms ushort limit.
            get { return _ChangeConnectionDelayOfWire3RTD; }
            set { SetPropertyValue(ref _ChangeConnectionDelayOfWire3RTD, value, "ChangeConnectionDelayOfWire3RTD"); }
        }

        /// <summary>
        /// 当前链接的布控器是否是3号机架（支持四通道4线制连接）
        /// </summary>
        public bool? EnableCurrentCommutationOfWire3RTD
        {
            // Starts as null, which stays distinct from false until a value is set.
            get { return _EnableCurrentCommutationOfWire3RTD; }
            set { SetPropertyValue(ref _EnableCurrentCommutationOfWire3RTD, value, () => EnableCurrentCommutationOfWire3RTD); }
        }

        /// <summary>
        /// 启用铂电阻大电流模式
        /// </summary>
        public bool EnableRTDLargeGear
        {
            // Starts false.
            get { return _EnableRTDLargeGear; }
            set { SetPropertyValue(ref _EnableRTDLargeGear, value, () => EnableRTDLargeGear); }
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
    }


}
