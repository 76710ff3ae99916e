/*
 * Lists gauge connector types; only Other, Radial and Axial carry Description attributes holding
 * localization keys.
 */
using System.ComponentModel;

namespace Cal2.MetrologyBase
{
    public enum GaugeConnectorsType
    {
        [Description("LANG_AUTOMATICCOLLECTION_GAUGECONNECTORSTYPEOTHER")]
        Other = 0,
        [Description("LANG_AUTOMATICCOLLECTION_GAUGECONNECTORSTYPERADIAL")]
        Radial = 1,
        [Description("LANG_AUTOMATICCOLLECTION_GAUGECONNECTORSTYPEAXIAL")]
        Axial = 2,
        Unknow = 3,
        AG3 = 4,
    }
}
