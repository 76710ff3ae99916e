/*
 * Temperature gauge indicator with no members of its own beyond the base; the constructor stores
 * its XmlNodeID, ITemperatureGauge, in the inherited InterfaceID.
 */
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Xml.Serialization;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 温度仪表指标
    /// </summary>
    [Serializable]
    public class TGaugeTechnicalIndicator : TTechnicalIndicatorBase
    {
        public const string XmlNodeID = "ITemperatureGauge";

        public TGaugeTechnicalIndicator()
        {
            InterfaceID = XmlNodeID;
        }
    }
}
