/*
 * Translates between integer indication IDs and unit names in both directions. GetTaskUnit turns
 * an ID into a name, mostly by calling ToString on a unit member from the domain namespaces.
 * GetUnitIndex matches a name string back to an ID. The two methods build their strings
 * independently, so only the "Flow" pair is spelled the same way in both directions by this code
 * alone. For any other unit, a round trip holds only if the unit's ToString text equals the
 * literal that GetUnitIndex matches.
 */
using System;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Data.DPC
{
    public static class IDToTaskUnitConverter
    {
        /// <summary>
        /// Each case compares the raw int with an IndicationID value cast to int, so only those
        /// exact values produce a name.
        /// </summary>
        public static string GetTaskUnit(int index)
        {
            // Starting empty means an index that matches no case returns String.Empty rather than
            // throwing; callers can test for that.
            string strUnit = String.Empty;
            switch (index)
            {
                case (int)IndicationID.UnitPa:
                    strUnit = PressureUnit.Pa.ToString();
                    break;
                case (int)IndicationID.UnitKPa:
                    strUnit = PressureUnit.kPa.ToString();
                    break;
                case (int)IndicationID.UnitMPa:
                    strUnit = PressureUnit.MPa.ToString();
                    break;
                case (int)IndicationID.UnitPsi:
                    strUnit = PressureUnit.psi.ToString();
                    break;
                case (int)IndicationID.UnitBar:
                    strUnit = PressureUnit.bar.ToString();
                    break;
                case (int)IndicationID.UnitMbar:
                    strUnit = PressureUnit.mbar.ToString();
                    break;
                case (int)IndicationID.UnitInHg:
                    strUnit = PressureUnit.inHg.ToString();
                    break;
                case (int)IndicationID.UnitmmHg:
                    strUnit = PressureUnit.mmHg.ToString();
                    break;
                case (int)IndicationID.UnitInH2O:
                    strUnit = PressureUnit.inH2O.ToString();
                    break;
                case (int)IndicationID.UnitmmH2O:
                    strUnit = PressureUnit.mmH2O.ToString();
                    break;
                case (int)IndicationID.UnitKgCm2:
                    strUnit = PressureUnit.kg_cm2.ToString();
                    break;
                case (int)IndicationID.TemperatureUnitK:
                    strUnit = TemperatureUnit.K.ToString();
                    break;
                case (int)IndicationID.TemperatureUnitC:
                    strUnit = TemperatureUnit.C.ToString();
                    break;
                case (int)IndicationID.TemperatureUnitF:
                    strUnit = TemperatureUnit.F.ToString();
                    break;
                case (int)IndicationID.FrequencyUnitHz:
                    strUnit = FrequencyUnit.Hz.ToString();
                    break;
                case (int)IndicationID.ResistanceUnitOhm:
                    strUnit = ResistanceUnit.Ohm.ToString();
                    break;
                case (int)IndicationID.CurrentUnitmA:
                    strUnit = CurrentUnit.mA.ToString();
                    break;
                case (int)IndicationID.VoltageUnitV:
                    strUnit = VoltageUnit.V.ToString();
                    break;
                case (int)IndicationID.VoltageUnitmV:
                    strUnit = VoltageUnit.mV.ToString();
                    break;
                // Flow has no unit type here, so a literal is returned instead. GetUnitIndex
                // matches that same "Flow" text back to FlowUnit.
                case (int)IndicationID.FlowUnit:
                    strUnit = "Flow";
                    break;
                // Unmatched indexes leave strUnit unchanged, so an unknown index such as -1
                // returns "".
                default:
                    break;
            }
            return strUnit;
        }

        /// <summary>
        /// Matching is exact and case-sensitive string comparison; only the spellings listed below
        /// are recognized.
        /// </summary>
        public static int GetUnitIndex(string unitName)
        {
            // Pa doubles as the fallback: an unknown, empty or null name (a null string switch
            // goes to default) returns the same index as "Pa", so the caller cannot tell them
            // apart.
            int iIndex = (int)IndicationID.UnitPa;
            switch (unitName)
            {
                case "Pa":
                    iIndex = (int)IndicationID.UnitPa;
                    break;
                // Two spellings are accepted for this index; "KPA" or "kpa" still fall through to
                // the Pa default.
                case "kPa":
                case "KPa":
                    iIndex = (int)IndicationID.UnitKPa;
                    break;
                case "MPa":
                // Both "MPa" and "mPa" give the MPa index.
                case "mPa":
                    iIndex = (int)IndicationID.UnitMPa;
                    break;
                case "psi":
                    iIndex = (int)IndicationID.UnitPsi;
                    break;
                case "bar":
                    iIndex = (int)IndicationID.UnitBar;
                    break;
                case "mbar":
                    iIndex = (int)IndicationID.UnitMbar;
                    break;
                case "inHg":
                    iIndex = (int)IndicationID.UnitInHg;
                    break;
                case "mmHg":
                    iIndex = (int)IndicationID.UnitmmHg;
                    break;
                case "inH2O":
                    iIndex = (int)IndicationID.UnitInH2O;
                    break;
                case "mmH2O":
                    iIndex = (int)IndicationID.UnitmmH2O;
                    break;
                // Only the "kgf/cm2" form is matched here; other spellings of this unit return the
                // Pa default.
                case "kgf/cm2":
                    iIndex = (int)IndicationID.UnitKgCm2;
                    break;
                case "K":
                    iIndex = (int)IndicationID.TemperatureUnitK;
                    break;
                // The degree sign must be present and match exactly; a plain "C" or "F" returns
                // the Pa default, not a temperature index.
                case "°C":
                    iIndex = (int)IndicationID.TemperatureUnitC;
                    break;
                case "°F":
                    iIndex = (int)IndicationID.TemperatureUnitF;
                    break;
                case "Hz":
                    iIndex = (int)IndicationID.FrequencyUnitHz;
                    break;
                //电阻
                case "Ohm":
                    iIndex = (int)IndicationID.ResistanceUnitOhm;
                    break;
                //电流
                case "mA":
                    iIndex = (int)IndicationID.CurrentUnitmA;
                    break;
                //电压
                case "V":
                    iIndex = (int)IndicationID.VoltageUnitV;
                    break;
                case "mV":
                    iIndex = (int)IndicationID.VoltageUnitmV;
                    break;
                //流量
                case "Flow":
                    iIndex = (int)IndicationID.FlowUnit;
                    break;
                // No change here, so the Pa value set before the switch is returned.
                default:
                    break;
            }
            return iIndex;
        }
    }
}
