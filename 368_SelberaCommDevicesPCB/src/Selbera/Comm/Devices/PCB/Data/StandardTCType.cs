using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The kind of a standard thermocouple's data.
    /// </summary>
    public enum StandardTCType
    {
        /// <summary>
        /// The range168 1064.
        /// </summary>
        TheRange168_1064,
        /// <summary>
        /// The range505 1064.
        /// </summary>
        TheRange505_1064,
        /// <summary>
        /// 某热电偶偶丝不匹配.
        /// </summary>
        某热电偶偶丝不匹配,
        /// <summary>
        /// 某经复核合格的热电偶丝1套.
        /// </summary>
        某经复核合格的热电偶丝1套
    }
}
