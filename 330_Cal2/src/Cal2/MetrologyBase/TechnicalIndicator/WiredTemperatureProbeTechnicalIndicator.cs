/*
 * Describes a wired temperature probe that may be RTD or TC, decided by its graduation type. It
 * overrides GraduationType with its own field and computes IsRTD from it. GetConverter then uses
 * IsRTD to pick between the RTD and TC converters for the same UUTTypeID. IsWireTwo returns false
 * here, whatever WireType holds.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Temperatures;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 有线的温度探头, 测温用
    /// 针形探头
    /// </summary>
    [Serializable]
    public class WiredTemperatureProbeTechnicalIndicator : SensorProbeTechnicalIndicator
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IWiredTemperatureProbe";

        private RTDWireType _WireType = RTDWireType.Wire4;

        public override bool IsWireTwo
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 量程的描述字符串
        /// </summary>
        public override string RangeString
        {
            get
            {
                string value = string.Empty;
                if (Range != null && !Range.IsEmpty())
                {
                    value = this.Range.ToString();
                }
                return value;
            }
        }

        /// <summary>
        /// Separate from the base class's field, which this override's accessors never touch.
        /// </summary>
        private UUTType _GraduationType;

        /// <summary>
        /// 分度类型
        /// </summary>
        public override UUTType GraduationType
        {
            get { return _GraduationType; }
            set
            {
                SetPropertyValue(ref _GraduationType, value, () => GraduationType);
                // IsRTD has no setter and is computed from GraduationType, so its name is
                // signalled here after every graduation change.
                RaisePropertyChanged("IsRTD");
            }
        }

        public bool IsRTD
        {
            get
            {
                // A null graduation type reads as not RTD instead of throwing.
                if (this.GraduationType == null)
                    return false;
                else
                    return SubUUTTypeConstant.IsRTD(this.GraduationType.UUTTypeID);
            }
        }

        /// <summary>
        /// 铂电阻的线制
        /// </summary>
        public RTDWireType WireType
        {
            get { return _WireType; }
            set { SetPropertyValue(ref _WireType, value, () => WireType); }
        }

        //将电学量转换为温度
        public override Temperatures.Conversions.TSensorConverterBase GetConverter()
        {
            // When GraduationType is null, IsRTD is false, so the TC branch runs and reads
            // UUTTypeID from null; set GraduationType first.
            if (IsRTD)
                return Temperatures.Conversions.TSensorConverterHelper.GetRTDConversion(this.GraduationType.UUTTypeID);
            else
                return Temperatures.Conversions.TSensorConverterHelper.GetTCConversion(this.GraduationType.UUTTypeID);
        }
    }
}
