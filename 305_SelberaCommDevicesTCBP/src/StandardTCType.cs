using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// The kind of a standard thermocouple's data.
    /// </summary>
    public enum StandardTCType
    {
        /// <summary>
        /// Alu.
        /// </summary>
        Alu,
        /// <summary>
        /// Aluminum.
        /// </summary>
        Aluminum,
        /// <summary>
        /// Antimony.
        /// </summary>
        Antimony,
        /// <summary>
        /// Gold platinum.
        /// </summary>
        GoldPlatinum,
        /// <summary>
        /// K分度.
        /// </summary>
        K分度,
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Not available.
        /// </summary>
        NotAvailable,
        /// <summary>
        /// R type.
        /// </summary>
        RType,
        /// <summary>
        /// S.
        /// </summary>
        S,
        /// <summary>
        /// S type.
        /// </summary>
        SType,
        /// <summary>
        /// S分度.
        /// </summary>
        S分度,
        /// <summary>
        /// The range168 1064.
        /// </summary>
        TheRange168_1064,
        /// <summary>
        /// The range505 1064.
        /// </summary>
        TheRange505_1064,
        /// <summary>
        /// Uncertain.
        /// </summary>
        Uncertain,
        /// <summary>
        /// Unknow.
        /// </summary>
        Unknow,
        /// <summary>
        /// 某热电偶偶丝不匹配.
        /// </summary>
        某热电偶偶丝不匹配,
        /// <summary>
        /// 某经复核合格的热电偶丝1套.
        /// </summary>
        某经复核合格的热电偶丝1套,
        /// <summary>
        /// Standard type S or K thermocouple, as the P15 sensor reading (233) names it (the next free value).
        /// </summary>
        Std_S_K
    }
}
