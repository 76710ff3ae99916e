/*
 * Indicator made only of free-form text pairs, indicator name to value; the constructor starts
 * with an empty dictionary so entries can be added without a null check.
 */
using System.Collections.Generic;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    public class GeneralTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// KeyValue -> 指标名称 -> 指标值
        /// </summary>
        public Dictionary<string, string> TextIndicators { get; set; }

        public GeneralTechnicalIndicator()
            : base()
        {
            TextIndicators = new Dictionary<string, string>();
        }
    }
}
