/*
 * Keeps a single registry of thermocouple and RTD converters, built once in the static constructor
 * and identified by type IDs offset from 20000000. Thermocouple lookups return the registered
 * object, while RTD lookups return a Clone() of it, on which custom coefficient arguments can then
 * be set. The class also builds PTC and NTC converters on demand and computes reference-sensor
 * temperatures. RTD indicators are routed to the generic CVD entry with the indicator's arguments,
 * any other indicator supplies its own converter, and thermocouples also receive a cold-junction
 * temperature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    public class TSensorConverterHelper
    {
        /// <summary>
        /// Every type ID here is this base plus an offset; for example, Pt100(385) is 20000000 +
        /// 20000 = 20020000 and the CVD entry is 20029999.
        /// </summary>
        private const int subUUTTypeIDStart = 20000000;

        /// <summary>
        /// Populated only in the static constructor and not changed afterwards in this class.
        /// Lookups take the first entry with a matching TypeID, so a repeated ID would hide later
        /// entries; the IDs registered below are all distinct.
        /// </summary>
        private static List<TCConverterBase> tcConversionList;
        private static List<RTDConverterBase> rtdConversionList;

        static TSensorConverterHelper()
        {
            tcConversionList = new List<TCConverterBase>();
            rtdConversionList = new List<RTDConverterBase>();

            #region TC

            // Thermocouple arguments are ID, name, official name, voltage range in mV, temperature
            // range in °C and the convertible flag. The entries are not in ID order (A is added
            // last), which matters only for the order returned by GetAllConversions.
            tcConversionList.Add(new TC_S_Converter(subUUTTypeIDStart + 1, "S", "S", -0.54, 18.76, Selbera.Domain.Electricity.VoltageUnit.mV, -50, 1768.1, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_R_Converter(subUUTTypeIDStart + 2, "R", "R", -0.53, 21.17, Selbera.Domain.Electricity.VoltageUnit.mV, -50, 1768.1, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_B_Converter(subUUTTypeIDStart + 3, "B", "B", -0.01, 13.83, Selbera.Domain.Electricity.VoltageUnit.mV, 0, 1820, Selbera.Domain.Thermology.TemperatureUnit.C, true));

            tcConversionList.Add(new TC_K_Converter(subUUTTypeIDStart + 10001, "K", "K", -8.49, 55.32, Selbera.Domain.Electricity.VoltageUnit.mV, -270, 1372, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_N_Converter(subUUTTypeIDStart + 10002, "N", "N", -5.69, 47.81, Selbera.Domain.Electricity.VoltageUnit.mV, -270, 1300, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_E_Converter(subUUTTypeIDStart + 10003, "E", "E", -12.89, 77.03, Selbera.Domain.Electricity.VoltageUnit.mV, -270, 1000, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_J_Converter(subUUTTypeIDStart + 10004, "J", "J", -10.7, 70.12, Selbera.Domain.Electricity.VoltageUnit.mV, -210, 1200, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_T_Converter(subUUTTypeIDStart + 10005, "T", "T", -8.3, 21.32, Selbera.Domain.Electricity.VoltageUnit.mV, -270, 400, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_C_Converter(subUUTTypeIDStart + 11002, "C", "C", 1, 37.22, Selbera.Domain.Electricity.VoltageUnit.mV, 0, 2315, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_D_Converter(subUUTTypeIDStart + 11003, "D", "D", -1, 39.66, Selbera.Domain.Electricity.VoltageUnit.mV, 0, 2320, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_G_Converter(subUUTTypeIDStart + 11004, "G", "G", -1, 39.0, Selbera.Domain.Electricity.VoltageUnit.mV, 0, 2315, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_L_Converter(subUUTTypeIDStart + 11005, "L", "L", -10.84, 54.0, Selbera.Domain.Electricity.VoltageUnit.mV, -200, 900, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_LR_Converter(subUUTTypeIDStart + 11006, "LR", "LR", -7.76, 35.0, Selbera.Domain.Electricity.VoltageUnit.mV, -200, 600, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_U_Converter(subUUTTypeIDStart + 11007, "U", "U", 9.515, 66.55, Selbera.Domain.Electricity.VoltageUnit.mV, -200, 800, Selbera.Domain.Thermology.TemperatureUnit.C, true));
            tcConversionList.Add(new TC_A_Converter(subUUTTypeIDStart + 11001, "A", "A", -0.01, 33.65, Selbera.Domain.Electricity.VoltageUnit.mV, 0, 2500, Selbera.Domain.Thermology.TemperatureUnit.C, true));

            #endregion

            #region RTD

            #region Pt

            // RTD arguments add R0 after the temperature unit, with the electrical range in ohms;
            // here R0 = 100, with 18.0786 to 390.7737 Ω over −200 to 850 °C.
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 20000, "Pt100(385)", "Pt100(385)", 18.0786, 390.7737, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            rtdConversionList.Add(new RTD_Pt3910_Converter(subUUTTypeIDStart + 20020, "Pt100(3910)", "Pt100(3910)", 18.8213, 395.4168, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            // Pt100(3911) reuses the RTD_Pt3910_Converter class with the same ranges; only its ID
            // and names differ from the entry above.
            rtdConversionList.Add(new RTD_Pt3910_Converter(subUUTTypeIDStart + 20025, "Pt100(3911)", "Pt100(3911)", 18.8213, 395.4168, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            rtdConversionList.Add(new RTD_Pt3916_Converter(subUUTTypeIDStart + 20030, "Pt100(3916)", "Pt100(3916)", 16.705750, 327.340050, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 630, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            rtdConversionList.Add(new RTD_Pt3926_Converter(subUUTTypeIDStart + 20040, "Pt100(3926)", "Pt100(3926)", 16.8049, 395.4613, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));


            // The same Pt3850 class serves every nominal resistance, and the resistance limits
            // scale with R0; for example, Pt10's 1.8088 to 39.0774 Ω is roughly a tenth of Pt100's
            // range.
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21010, "Pt10(385)", "Pt10(385)", 1.8088, 39.0774, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 10, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21015, "Pt25(385)", "Pt25(385)", 4.522, 97.6935, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 25, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21020, "Pt50(385)", "Pt50(385)", 9.044, 195.387, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 50, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21030, "Pt200(385)", "Pt200(385)", 36.176, 781.548, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 200, true));
            rtdConversionList.Add(new RTD_Pt3770_Converter(subUUTTypeIDStart + 21035, "Pt200(3770)", "Pt200(3770)", 169.1799, 848.7099, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -40, 1000, Selbera.Domain.Thermology.TemperatureUnit.C, 200, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21040, "Pt300(385)", "Pt300(385)", 56.8567, 1170.5652, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 300, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21050, "Pt400(385)", "Pt400(385)", 72.352, 1563.096, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 400, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21060, "Pt500(385)", "Pt500(385)", 90.4378, 1953.8687, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 500, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21070, "Pt1000(385)", "Pt1000", 180.8756, 3907.7373, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 1000, true));

            rtdConversionList.Add(new RTD_Pt3750_Converter(subUUTTypeIDStart + 21075, "Pt1000(3750)", "Pt1000(3750)", 729.9899, 3282.66, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -70, 670, Selbera.Domain.Thermology.TemperatureUnit.C, 1000, true));
            rtdConversionList.Add(new RTD_Pt3850_Converter(subUUTTypeIDStart + 21080, "Pt2000(385)", "Pt2000(385)", 379.0446, 7803.7682, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 2000, true));


            #endregion

            #region Cu

            rtdConversionList.Add(new RTD_Cu426_Converter(subUUTTypeIDStart + 22000, "Cu50(426)", "Cu50(426)", 39.026, 82.3497, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -50, 180, Selbera.Domain.Thermology.TemperatureUnit.C, 50, true));
            rtdConversionList.Add(new RTD_Cu428_Converter_94(subUUTTypeIDStart + 22010, "Cu50(428)", "Cu50(428)", 39.026, 82.3497, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -50, 150, Selbera.Domain.Thermology.TemperatureUnit.C, 50, true));
            rtdConversionList.Add(new RTD_Cu428_Converter_94(subUUTTypeIDStart + 22020, "Cu100(428)", "Cu100(428)", 78.052, 164.6993, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -50, 150, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            // Cu10(427) is registered with R0 = 9.035 rather than 10, and its −200 to 260 °C range
            // is wider than that of the other copper entries.
            rtdConversionList.Add(new RTD_Cu427_Converter(subUUTTypeIDStart + 22030, "Cu10(427)", "Cu10(427)", 1.0161, 19.1547, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 260, Selbera.Domain.Thermology.TemperatureUnit.C, 9.035, true));

            #endregion

            #region Ni

            // Ni90 is registered with R0 = 90.38, not 90.
            rtdConversionList.Add(new RTD_Ni90_Converter(subUUTTypeIDStart + 23000, "Ni90", "Ni90", 68.27, 242.7, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -70, 300, Selbera.Domain.Thermology.TemperatureUnit.C, 90.38, true));
            rtdConversionList.Add(new RTD_Ni617_Converter(subUUTTypeIDStart + 23010, "Ni100(617)", "Ni100(617)", 68.9863, 224.0565, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -60, 180, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            rtdConversionList.Add(new RTD_Ni618_Converter(subUUTTypeIDStart + 23020, "Ni100(618)", "Ni100(618)", 51.6749, 300.8433, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -100, 260, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true));
            // Ni120(617) is backed by RTD_Ni672_Converter with R0 = 120, and Ni1000 on the next
            // line by RTD_Ni500_Converter with R0 = 1000, so the registered name, not the class
            // name, identifies the sensor.
            rtdConversionList.Add(new RTD_Ni672_Converter(subUUTTypeIDStart + 23030, "Ni120(617)", "Ni120(617)", 65.9499, 381.7089, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -80, 260, Selbera.Domain.Thermology.TemperatureUnit.C, 120, true));
            rtdConversionList.Add(new RTD_Ni500_Converter(subUUTTypeIDStart + 23040, "Ni1000", "Ni1000", 786.9, 1805.6, Selbera.Domain.Electricity.ResistanceUnit.Ohm, -50, 150, Selbera.Domain.Thermology.TemperatureUnit.C, 1000, true));

            #endregion

            #region CVD

            // The CVD entry takes no R0 and no resistance range. Its ID, base + 29999, is the one
            // GetReferenceSensorConversion uses for every RTD reference indicator.
            rtdConversionList.Add(new CVDEquation(subUUTTypeIDStart + 29999, "CVD", "CVD", Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200.0, 850.0, Selbera.Domain.Thermology.TemperatureUnit.C, true));

            #endregion

            #endregion
        }

        /// <summary>
        /// Returns the registered instance itself, not a copy, so state changed on it is seen by
        /// later callers; returns null when no thermocouple has the ID.
        /// </summary>
        public static TCConverterBase GetTCConversion(int subUUTTypeID)
        {
            return tcConversionList.FirstOrDefault(t => t.TypeID == subUUTTypeID);
        }

        /// <summary>
        /// Returns null for an unknown ID. Otherwise it returns the result of Clone() on the
        /// registered converter, cast with as, which is null if Clone returns something other than
        /// an RTDConverterBase.
        /// </summary>
        public static RTDConverterBase GetRTDConversion(int subUUTTypeID)
        {
            var converter = rtdConversionList.FirstOrDefault(t => t.TypeID == subUUTTypeID);
            if (converter == null) return null;

            converter = converter.Clone() as RTDConverterBase;
            return converter;
        }

        /// <summary>
        /// Performs the same lookup as the one-argument overload. Then, when customArgs is
        /// non-null, it sets UserArgs on the returned converter from
        /// customArgs.ConvertToConversionArgs(); converters such as RTD_Cu428_Converter_2009 and
        /// RTD_Ni617_Converter read their A, B and C from it. A null customArgs leaves UserArgs
        /// untouched.
        /// </summary>
        public static RTDConverterBase GetRTDConversion(int subUUTTypeID, TSensorTechnicalIndicator customArgs)
        {
            var converter = rtdConversionList.FirstOrDefault(t => t.TypeID == subUUTTypeID);
            if (converter == null) return null;

            converter = converter.Clone() as RTDConverterBase;
            if (converter == null) return null;

            if (customArgs != null)
                converter.UserArgs = customArgs.ConvertToConversionArgs();

            return converter;
        }

        /// <summary>
        /// Lists every registered RTD whose IsCustomArgs is true, in registration order, as UUTType
        /// entries with ClassID fixed at 200 and the converter's TypeID and Name.
        /// </summary>
        public static List<UUTType> GetSupportCustomConversionArgsRTDTypeList()
        {

            List<RTDConverterBase> customArgsRtdList = rtdConversionList.Where(t => t.IsCustomArgs).ToList();
            List<UUTType> result = new List<UUTType>();

            for (int i = 0; i < customArgsRtdList.Count; i++)
            {
                result.Add(new UUTType()
                {
                    ClassID = 200,
                    UUTTypeID = customArgsRtdList[i].TypeID,
                    Name = customArgsRtdList[i].Name,
                });
            }

            return result;
        }
        /// <summary>
        /// Builds a new list on each call, with thermocouples first and then RTDs. The elements are
        /// the registered instances themselves, and PTC and NTC converters are not included because
        /// they are never registered.
        /// </summary>
        public static List<TSensorConverterBase> GetAllConversions()
        {
            List<TSensorConverterBase> result = new List<TSensorConverterBase>();
            result.AddRange(tcConversionList);
            result.AddRange(rtdConversionList);
            return result;
        }
        /// <summary>
        /// Creates a new, unregistered PTC converter on each call, with zero electrical and
        /// temperature ranges and a precision of 1e-7, passing Rtn, Tn, Bp and the TtoB function
        /// through unchanged.
        /// </summary>
        public static PTC_Converter GetPTCConversion(double Rtn, double Tn, double Bp, Func<double, double> TtoB)
        {
            return new PTC_Converter(subUUTTypeIDStart + 40010, "PTC", "PTC", 0, 0, Selbera.Domain.Electricity.ResistanceUnit.Ohm, 0, 0, Selbera.Domain.Thermology.TemperatureUnit.C, true, 1e-7, Rtn, Tn, Bp, TtoB);
        }
        public static NTC_Converter GetNTCConversion(double Rtn, double Tn, double Bp, Func<double, double> TtoB)
        {
            return new NTC_Converter(subUUTTypeIDStart + 40020, "NTC", "NTC", 0, 0, Selbera.Domain.Electricity.ResistanceUnit.Ohm, 0, 0, Selbera.Domain.Thermology.TemperatureUnit.C, true, 1e-7, Rtn, Tn, Bp, TtoB);
        }
        /// <summary>
        /// Uses the same type ID, base + 40020, as GetNTCConversion, so the ID alone does not tell
        /// the two NTC models apart.
        /// </summary>
        public static NTC_ConverterBySteinhartHart GetNTCConversionBySteinhartHart(double ParameterA, double ParameterB, double ParameterC)
        {
            return new NTC_ConverterBySteinhartHart(subUUTTypeIDStart + 40020, "NTC", "NTC", 0, 0, Selbera.Domain.Electricity.ResistanceUnit.Ohm, 0, 0, Selbera.Domain.Thermology.TemperatureUnit.C, true, 1e-7, ParameterA, ParameterB, ParameterC);
        }
        /// <summary>
        /// Every RTDTechnicalIndicator goes to the generic CVD entry, whatever its own sensor type,
        /// with the indicator converted into UserArgs; other indicators provide their converter
        /// through GetConverter(). A null ti fails the is test and then throws on
        /// ti.GetConverter().
        /// </summary>
        public static TSensorConverterBase GetReferenceSensorConversion(TSensorTechnicalIndicator ti)
        {
            if (ti is RTDTechnicalIndicator)
            {
                return TSensorConverterHelper.GetRTDConversion(subUUTTypeIDStart + 29999, ti);
            }
            else
            {
                return ti.GetConverter();
            }
        }

        /// <summary>
        /// Convenience overload that assumes a cold junction at 0 °C.
        /// </summary>
        public static Temperature GetReferenceSensorTemperature(TSensorTechnicalIndicator ti, PhysicalQuantity e, Selbera.Domain.Unit targetUnit)
        {
            return GetReferenceSensorTemperature(ti, e, new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C), targetUnit);
        }

        /// <summary>
        /// Thermocouples receive the cold-junction temperature, while RTDs ignore cjcT. Any other
        /// result, including a null converter, which fails both is tests, yields Temperature.Empty.
        /// </summary>
        public static Temperature GetReferenceSensorTemperature(TSensorTechnicalIndicator ti, PhysicalQuantity e, PhysicalQuantity cjcT, Selbera.Domain.Unit targetUnit)
        {
            TSensorConverterBase convertr = GetReferenceSensorConversion(ti);

            if (convertr is TCConverterBase)
            {
                // The cold-junction value is converted to targetUnit before its number is passed,
                // so the converter receives it in the same unit it is asked to return.
                return (convertr as TCConverterBase).EtoT(e.Value, cjcT.ToOtherUnit(targetUnit).Value, targetUnit);
            }
            else if (convertr is RTDConverterBase)
            {
                return convertr.EtoT(e.Value, targetUnit);
            }
            return Temperature.Empty;
        }
    }
}
