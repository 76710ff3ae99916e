/*
 * Describes a wired RTD probe. It adds a wire type, derives IsWireTwo from it, formats the
 * inherited range as text, and supplies an RTD converter keyed by the graduation type's UUTTypeID.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Temperatures;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 有线的RTD探头, 测温用
    /// 针形探头
    /// </summary>
    [Serializable]
    public class WiredRTDProbeTechnicalIndicator : SensorProbeTechnicalIndicator
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IWiredRTDProbe";

        /// <summary>
        /// Starts as Wire4, so IsWireTwo is false until a caller selects Wire2.
        /// </summary>
        private RTDWireType _WireType = RTDWireType.Wire4;

        public override bool IsWireTwo
        {
            get
            {
                return this.WireType == RTDWireType.Wire2;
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


        /// <summary>
        /// 量程的描述字符串
        /// </summary>
        public override string RangeString
        {
            get
            {
                string value = string.Empty;
                // Same rule as the base: a null or empty range gives empty text.
                if (Range != null && !Range.IsEmpty())
                {
                    value = this.Range.ToString();
                }
                return value;
            }
        }

        public override TSensorConverterBase GetConverter()
        {
            // Reads GraduationType.UUTTypeID with no null check, so GraduationType must be set
            // before this call or a NullReferenceException follows.
            return TSensorConverterHelper.GetRTDConversion(this.GraduationType.UUTTypeID);
        }        
    }
}
