/*
 * Describes a temperature field: a device type, a temperature range, and overall, radial and axial
 * uniformity plus fluctuation as Temperature values. RadialUniformity, AxialUniformity and
 * Fluctuation fill themselves with 0 °C on first read, so reading them never yields null. Range
 * and Uniformity have no default and read null until set.
 */
using System;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 温度场类
    /// </summary>
    public class TemperatureFieldTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "ITemperatureField";

        private TemperatureFieldType _DeviceType;

        /// <summary>
        /// 试验设备类型
        /// </summary>
        public TemperatureFieldType DeviceType
        {
            get { return _DeviceType; }
            set { SetPropertyValue(ref _DeviceType, value, () => DeviceType); }
        }

        private TemperatureRange _Range;

        /// <summary>
        /// 温度范围
        /// </summary>
        public TemperatureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }

        /// <summary>
        /// Unlike the three properties below, Uniformity has no lazy default.
        /// </summary>
        private Temperature _Uniformity;

        /// <summary>
        /// 均匀度
        /// </summary>
        public Temperature Uniformity
        {
            get { return _Uniformity; }
            set { SetPropertyValue(ref _Uniformity, value, () => Uniformity); }
        }

        private Temperature _RadialUniformity;

        /// <summary>
        /// 径向均匀度
        /// </summary>
        public Temperature RadialUniformity
        {
            get
            {
                // The getter assigns the field directly, bypassing SetPropertyValue. Assigning
                // null through the setter lasts only until the next read, which recreates 0 °C.
                if (_RadialUniformity == null)
                    _RadialUniformity = new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C);
                return _RadialUniformity;
            }
            set { SetPropertyValue(ref _RadialUniformity, value, () => RadialUniformity); }
        }

        private Temperature _AxialUniformity;

        /// <summary>
        /// 轴向均匀度
        /// </summary>
        public Temperature AxialUniformity
        {
            get
            {
                // Same lazy 0 °C default as RadialUniformity.
                if (_AxialUniformity==null)
                _AxialUniformity = new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C);
                return _AxialUniformity;
            }
            set { SetPropertyValue(ref _AxialUniformity, value, () => AxialUniformity); }
        }

        private Temperature _Fluctuation;

        /// <summary>
        /// 波动度
        /// </summary>
        public Temperature Fluctuation
        {
            get
            {
                // Fluctuation also defaults to 0 °C on first read, so a 0 may mean either never
                // set or a real zero.
                if (_Fluctuation == null)
                    _Fluctuation = new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C);
                return _Fluctuation;
            }
            set { SetPropertyValue(ref _Fluctuation, value, () => Fluctuation); }
        }

    }
}
