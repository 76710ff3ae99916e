/*
 * Turns a numeric unit id into its display symbol, covering temperature, pressure, humidity,
 * percent, current, voltage, resistance and frequency.
 */
using System;

namespace TDAP.Utils
{
    public class UnitHelper
    {
        public static string Convert(int unitid)
        {
            // Ids are grouped by quantity in hex blocks. For example, 0x3E8 to 0x3EA are
            // temperature, 0x46A to 0x475 pressure and 0x4B9 to 0x4BD current, so 0x3E9 (1001)
            // returns ℃.
            switch (unitid)
            {
                case 0x3E8: return "K";
                case 0x3E9: return "℃"; // Unicode > ‘℃’
                case 0x3EA: return "℉"; // Unicode > ‘℉’
                case 0x46A: return "Pa";
                case 0x46C: return "MPa";
                case 0x46D: return "KPa";
                case 0x470: return "hPa";
                case 0x471: return "bar";
                case 0x472: return "mbar";
                case 0x475: return "Psi";
                case 0x55F: return "%RH";
                case 0x53E: return "%";
                case 0x4B9: return "A";
                case 0x4BA: return "kA";
                case 0x4BB: return "mA";
                case 0x4BC: return "μA"; // Unicode > ‘μ(Greek small letter)’
                case 0x4BD: return "nA";
                case 0x4D8: return "V";
                case 0x4D9: return "MV";
                case 0x4DA: return "kV";
                case 0x4DB: return "mV";
                case 0x4DC: return "μV"; // Unicode > ‘μ(Greek small letter)’
                case 0x501: return "Ω"; // Unicode > ‘Ω(Ohm sign,U+2126)’
                case 0x502: return "GΩ"; // Unicode > ‘Ω(Ohm sign,U+2126)’
                case 0x503: return "MΩ"; // Unicode > ‘Ω(Ohm sign,U+2126)’
                case 0x504: return "kΩ"; // Unicode > ‘Ω(Ohm sign,U+2126)’
                case 0x505: return "mΩ"; // Unicode > ‘Ω(Ohm sign,U+2126)’
                case 0x506: return "μΩ"; // Unicode > ‘Ω(Ohm sign,U+2126)’, ‘μ(Greek small letter)’
                case 0x435: return "Hz";
                case 0x436: return "THz";
                case 0x437: return "GHz";
                case 0x438: return "MHz";
                case 0x439: return "kHz";
                // Rates per second and per minute share the frequency block.
                case 0x43A: return "1/s";
                case 0x43B: return "1/min";
                // Any unlisted id, including 0, returns "" rather than throwing, so callers test
                // for "" to catch an unknown id.
                default: return "";
            }
        }
    }
}
