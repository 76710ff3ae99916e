/*
 * Translates between domain values and the short text codes and numeric unit indexes used with a
 * PACE pressure controller. Each method is a stateless switch, so the methods share no state and
 * need no call order. The string parsers do not throw on unknown text: they fall back to a fixed
 * default (Local, CurrentPressure, SlowedVentDesiredLevelActuator or PressureType.None). The codes
 * they accept are the ones the Patterns regexes for operation mode, control mode and pressure type
 * allow.
 */
using System;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.PACE;
using Selbera.Comm.Devices.PACE.Data;

namespace Selbera.Comm.Devices.PACE
{
    public static class ParameterMapping
    {
        /// <summary>
        /// Finds a unit's index by testing it against each PressureUnit value in turn, and the
        /// first matching case wins. Variants of one unit can share an index, so mmHg and mmHg_0C
        /// both give 8. Unmatched units fall through to the default.
        /// </summary>
        public static int PressureUnit2Index(Unit pressureUnit)
        {
            switch (pressureUnit)
            {
                case Unit pressurePa when pressurePa == PressureUnit.Pa:
                    return 1;

                case Unit pressurekPa when pressurekPa == PressureUnit.kPa:
                    return 2;

                case Unit pressureMPa when pressureMPa == PressureUnit.MPa:
                    return 3;

                case Unit pressureMPa when pressureMPa == PressureUnit.mbar:
                    return 4;

                case Unit pressurebar when pressurebar == PressureUnit.bar:
                    return 5;

                case Unit pressurekg_cm2 when pressurekg_cm2 == PressureUnit.kg_cm2:
                    return 6;

                case Unit pressurekg_m2 when pressurekg_m2 == PressureUnit.kg_m2:
                    return 7;

                case Unit pressuremmHg when pressuremmHg == PressureUnit.mmHg || pressuremmHg == PressureUnit.mmHg_0C:
                    return 8;

                case Unit pressurecmHg_0C when pressurecmHg_0C == PressureUnit.cmHg_0C:
                    return 9;

                case Unit pressuremHg_0C when pressuremHg_0C == PressureUnit.mHg_0C:
                    return 10;

                // All five mmH2O variants collapse to index 11, so the index alone no longer shows
                // which reference temperature was given.
                case Unit pressuremmH2O when pressuremmH2O == PressureUnit.mmH2O || pressuremmH2O == PressureUnit.mmH2O_4C || pressuremmH2O == PressureUnit.mmH2O_15C
                    || pressuremmH2O == PressureUnit.mmH2O_20C || pressuremmH2O == PressureUnit.mmH2O_68F:
                    return 11;

                case Unit pressurecmH2O when pressurecmH2O == PressureUnit.cmH2O_4C || pressurecmH2O == PressureUnit.cmH2O_20C || pressurecmH2O == PressureUnit.cmH2O_68F:
                    return 12;

                case Unit pressuremH2O_20C when pressuremH2O_20C == PressureUnit.mH2O_20C:
                    return 13;
                case Unit pressuretorr when pressuretorr == PressureUnit.torr:
                    return 14;
                    
                case Unit pressureatm when pressureatm == PressureUnit.atm:
                    return 15;

                case Unit pressurepsi when pressurepsi == PressureUnit.psi:
                    return 16;

                case Unit pressurelb_ft2 when pressurelb_ft2 == PressureUnit.lb_ft2:
                    return 17;

                case Unit pressureinHg when pressureinHg == PressureUnit.inHg || pressureinHg == PressureUnit.inHg_0C:
                    return 18;

                case Unit pressureinH2O_4C when pressureinH2O_4C == PressureUnit.inH2O_4C:
                    return 19;

                case Unit pressureftH2O when pressureftH2O == PressureUnit.ftH2O_4C:
                    return 20;

                case Unit pressureinH2O_20C when pressureinH2O_20C == PressureUnit.inH2O_20C:
                    return 22;

                case Unit pressureftH2O_20C when pressureftH2O_20C == PressureUnit.ftH2O_20C:
                    return 23;

                case Unit pressurehPa when pressurehPa == PressureUnit.hPa:
                    return 24;

                default:
                    // A unit not matched above, including null (a type pattern never matches
                    // null), recurses once with PressureUnit.kPa. That call hits the kPa case, so
                    // the result is 2.
                    return PressureUnit2Index(PressureUnit.kPa);
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive. Any other text, including null or "loc", yields
        /// Local.
        /// </summary>
        public static OperationMode String2OperationMode(string operationModeString)
        {
            switch (operationModeString)
            {
                case "LOC":
                    return OperationMode.Local;
                case "REM":
                    return OperationMode.Remote;
                default:
                    return OperationMode.Local;
            }
        }

        /// <summary>
        /// D0, D1 and D2 map to the current, target and front panel sources. Unknown or null text
        /// gives CurrentPressure, the same result as D0.
        /// </summary>
        public static PressureDataSource String2PressureDataSource(string pressureDataSourceString)
        {
            switch (pressureDataSourceString)
            {
                case "D0":
                    return PressureDataSource.CurrentPressure;
                case "D1":
                    return PressureDataSource.TargetPressure;
                case "D2":
                    return PressureDataSource.FrontPanelReading;
                default:
                    return PressureDataSource.CurrentPressure;
            }
        }

        /// <summary>
        /// Any value other than the two named ones is sent as C0, the same code as
        /// SlowedVentDesiredLevelActuator.
        /// </summary>
        public static string PressureControlMode2String(PressureControlMode pressureControlMode)
        {
            switch (pressureControlMode)
            {
                case PressureControlMode.SlowedVentDesiredLevelActuator:
                    return "C0";
                case PressureControlMode.BleedForDesiredLevelActuator:
                    return "C1";
                default:
                    return "C0";
            }
        }

        /// <summary>
        /// Unrecognised text gives SlowedVentDesiredLevelActuator, so "C0" and bad input parse
        /// alike.
        /// </summary>
        public static PressureControlMode String2PressureControlMode(string pressureControlModeString)
        {
            switch (pressureControlModeString)
            {
                case "C0":
                    return PressureControlMode.SlowedVentDesiredLevelActuator;
                case "C1":
                    return PressureControlMode.BleedForDesiredLevelActuator;
                default:
                    return PressureControlMode.SlowedVentDesiredLevelActuator;
            }
        }

        public static PressureType String2PressureType(string pressureTypeString)
        {
            // Lowercasing first lets "G", ".G", "A" and ".A" match, which covers the forms
            // Patterns.PressureType allows. A null argument throws here, unlike the other parsers,
            // and any other text returns PressureType.None.
            string d = pressureTypeString.ToLower();
            switch (d)
            {
                case "g":
                case ".g":
                    return PressureType.Gauge;
                case "a":
                case ".a":
                    return PressureType.Absolute;
                default:
                    return PressureType.None;
            }
        }

    }
}
