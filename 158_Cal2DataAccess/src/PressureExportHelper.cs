/*
 * Translates between calibration configuration file names such as JJG52-2013.xml and export data
 * names such as JJG52_2013_ExportData, in both directions, using two static lookup tables. Each
 * conversion method returns the mapped name when its table has the key and otherwise returns the
 * input unchanged, so callers always get a usable string rather than an error.
 */
using System;
using System.Collections.Generic;

namespace Cal2.DataAccess
{
    public class PressureExportHelper
    {
        /// <summary>
        /// Keyed by configuration file name, with an export data name as each value. Lookups use
        /// the default ordinal, case-sensitive comparer, so jjg52-2013.xml does not match.
        /// </summary>
        static Dictionary<string, string> XMLConfigMapToExportDic = new Dictionary<string, string>()
        {
            { "JJG52-2013.xml","JJG52_2013_ExportData"  },
            { "JJG49-2013.xml","JJG49_2013_ExportData"  },
            { "JJG875-2005.xml","JJG875_2005_ExportData"  },
            { "JJG875-2019.xml","JJG875_2019_ExportData"  },
            { "JJG882-2004.xml","JJG882_2004_ExportData"  },
            { "JJG882-2019.xml","JJG882_2019_ExportData"  },
            { "JJG544-2011.xml","JJG544_2011_ExportData"  },
            { "JJG860-2015.xml", "JJG860_2015_ExportData" },
            { "JJG1107-2015.xml","JJG1107_2015_ExportData"  },
            { "JJG270-2008.xml","JJG270_2008_ExportData"    },
            { "JJF1328-2011.xml","JJF1328_2011_ExportData"  },
            { "JJG193-2007.xml","JJG193_2017_ExportData"    },
            { "JJG23-1989.xml","JJG23_1989_ExportData"      },
            { "ISO17025-DialPressureGauge.xml","ISO17025_DialPressureGauge_ExportData"  },
            { "ISO17025-DigitalPressureGauge.xml","ISO17025_DigitalPressureGauge_ExportData"  },
            { "ISO17025-IPConverter.xml","ISO17025_IPConverter_ExportData"  },
            { "ISO17025-PressureSwitch.xml","ISO17025_PressureSwitch_ExportData"  },
            { "ISO17025-PressureTransmitter.xml","ISO17025_PressureTransmitter_ExportData"  },
            { "ISO17025-PressureSensor.xml","ISO17025_PressureSensor_ExportData"  },
        };

        /// <summary>
        /// Reverse table for ConvertExportToXMLConfig, kept by hand. A pair added to one table
        /// needs its matching pair here for a round trip to return the starting name.
        /// </summary>
        static Dictionary<string, string> ExportMapToXMLConfigDic = new Dictionary<string, string>()
        {
            { "JJG52_2013_ExportData" , "JJG52-2013.xml" },
            { "JJG49_2013_ExportData" , "JJG49-2013.xml" },
            { "JJG875_2005_ExportData" , "JJG875-2005.xml" },
            { "JJG875_2019_ExportData" , "JJG875-2019.xml" },
            { "JJG882_2004_ExportData" , "JJG882-2004.xml" },
            { "JJG882_2019_ExportData","JJG882-2019.xml" },
            { "JJG544_2011_ExportData","JJG544-2011.xml" },
            { "JJG860_2015_ExportData", "JJG860-2015.xml" },
            { "JJG1107_2015_ExportData","JJG1107-2015.xml" },
            { "JJG270_2008_ExportData","JJG270-2008.xml" },
            { "JJF1328_2011_ExportData","JJF1328-2011.xml" },
            { "JJG193_2017_ExportData","JJG193-2007.xml" },
            { "JJG23_1989_ExportData","JJG23-1989.xml" },
            { "ISO17025_DialPressureGauge_ExportData","ISO17025-DialPressureGauge.xml" },
            { "ISO17025_DigitalPressureGauge_ExportData","ISO17025-DigitalPressureGauge.xml" },
            { "ISO17025_IPConverter_ExportData","ISO17025-IPConverter.xml" },
            { "ISO17025_PressureSwitch_ExportData","ISO17025-PressureSwitch.xml" },
            { "ISO17025_PressureTransmitter_ExportData","ISO17025-PressureTransmitter.xml" },
            { "ISO17025_PressureSensor_ExportData","ISO17025-PressureSensor.xml" },
        };

        /// <summary>
        /// Maps a configuration file name to its export data name. For example, JJG49-2013.xml
        /// gives JJG49_2013_ExportData, while an unlisted name such as Custom.xml comes back as
        /// Custom.xml.
        /// </summary>
        public static string ConvertXMLConfigToExport(string key)
        {
            try
            {
                string value = string.Empty;
                // A miss sets value to null through the out parameter, so this fallback to key is
                // what keeps the result non-null for a non-null input.
                if (!XMLConfigMapToExportDic.TryGetValue(key, out value))
                {                    
                    value = key;
                }
                return value;
            }
            catch (Exception)
            {
                // Reached for a null key, because Dictionary.TryGetValue throws
                // ArgumentNullException on null, so null is returned.
                return key;
            }
        }

        /// <summary>
        /// Inverse of ConvertXMLConfigToExport with the same fallback.
        /// ISO17025_IPConverter_ExportData gives ISO17025-IPConverter.xml, and any unlisted name is
        /// returned as given.
        /// </summary>
        public static string ConvertExportToXMLConfig(string key)
        {
            try
            {
                string value = string.Empty;
                if (!ExportMapToXMLConfigDic.TryGetValue(key, out value))
                {
                    value = key;
                }
                return value;
            }
            catch (Exception)
            {
                return key;
            }
        }
    }
}
