/*
 * Describes a wired TC probe: it formats the inherited range as text and returns a TC converter
 * chosen by the graduation type's UUTTypeID.
 */
using System;
using Cal2.MetrologyBase.Electricity;
using Selbera.Domain.Electricity;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    [Serializable]
    public class WiredTCProbeTechnicalIndicator : SensorProbeTechnicalIndicator
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IWiredTCProbe";

        /// <summary>
        /// 量程的描述字符串
        /// </summary>
        public override string RangeString
        {
            get
            {
                string value = string.Empty;
                // A null or empty range gives empty text.
                if (Range != null && !Range.IsEmpty())
                {
                    value = this.Range.ToString();
                }
                return value;
            }
        }        

        public override TSensorConverterBase GetConverter()
        {
            // GraduationType must be set before this call, since its UUTTypeID is read without a
            // null check.
            return TSensorConverterHelper.GetTCConversion(this.GraduationType.UUTTypeID);
        }
    }
}
