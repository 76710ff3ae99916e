/*
 * Keeps a fixed, in-memory table that pairs each Copilot instrument classification ID with an ACal
 * indicator type, and answers lookups in either direction. The static constructor fills
 * DutClassifies once, before the class is first used. It pairs IDs with Services.TaskType values
 * or with plain type-name strings. TryGetById matches on ID, and TryGetByACalIndicatorType matches
 * on the wrapped ACal indicator type. Both search DutClassifies before StandardClassifies and
 * return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MimeZo.Copilot.Messages
{
    /// <summary>
    /// 仪器（指示器）类别 Copilot 及 ACal 的对照关系
    /// </summary>
    public class CopilotInstrumentClassify
    {
        /// <summary>
        /// Static field initializers run before this body, so DutClassifies already holds an empty
        /// list when entries are added here. The order of adding is the search order both lookups
        /// use.
        /// </summary>
        static CopilotInstrumentClassify()
        {
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_001", Services.TaskType.Pressure_DialPressureGauge));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_002", Services.TaskType.Pressure_ElectricContactDialPressureGauge));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_003", Services.TaskType.Pressure_PreciseDialPressureGauge));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_004", Services.TaskType.Pressure_DigitalPressureGauge));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_005", Services.TaskType.Pressure_PressureTransmitter));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_006", Services.TaskType.Pressure_PressureSwitch));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_pressure_018", Services.TaskType.Pressure_PressureRegulator));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_001", Services.TaskType.Temperature_NobleMetalTC));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_002", Services.TaskType.Temperature_CheapMetalTC));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_003", Services.TaskType.Temperature_RTD));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_007", Services.TaskType.Temperarure_Indicator));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_008", Services.TaskType.Temperarure_Transmitter));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_009", Services.TaskType.Temperarure_Switches));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_010", Services.TaskType.Temperarure_GlassLiquidThermometer));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_011", Services.TaskType.Temperarure_PressureFilledThermometer));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_012", Services.TaskType.Temperarure_BimetalThermometer));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_013", Services.TaskType.Temperarure_DigitalThermometer));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_temperature_015", Services.TaskType.Temperarure_TransformerWindingThermometer));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_humidity_001", Services.TaskType.Humidity_Digital));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_humidity_002", Services.TaskType.Humidity_Mechanical));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_humidity_003", Services.TaskType.Humidity_Transmitter));

            // These entries give the constructor a type-name string rather than a TaskType value,
            // and they still go into DutClassifies like the entries above.
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_pressure_1001", "IPressureGauge"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_temperature_2001", "IPlatinumThermalResistance"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_temperature_2002", "ICVDSensor"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_temperature_2003", "ISThermocouple"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_temperature_2004", "IBThermocouple"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_temperature_2005", "ITemperatureGauge"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_electrical_3001", "IMultimeter"));
            DutClassifies.Add(new CopilotInstrumentClassify("pid_stand_flag_humidity_4001", "IDewpointMeter"));
        }

        /// <summary>
        /// 仪器类型列表
        /// </summary>
        public static List<CopilotInstrumentClassify> DutClassifies = new List<CopilotInstrumentClassify>();

        /// <summary>
        /// Both lookups search this list only after DutClassifies. Nothing in this class adds to
        /// it, so any DutClassifies entry with the same ID or type shadows an entry here.
        /// </summary>
        public static List<CopilotInstrumentClassify> StandardClassifies = new List<CopilotInstrumentClassify>();

        /// <summary>
        /// 通过仪器ID获取仪器类型
        /// </summary>
        /// <param name="instrumentClassifyId">仪器ID</param>
        /// <param name="classify">仪器类型</param>
        public static bool TryGetById(string instrumentClassifyId, out CopilotInstrumentClassify classify)
        {
            // An out parameter must be assigned before the method returns, and null also serves as
            // the not-found marker that the following steps test.
            classify = null;


            if (classify == null)
            {
                // IDs are compared with ordinal, case-sensitive equality, so "PID_PRESSURE_001"
                // finds nothing. If IDs are duplicated, the entry added earliest wins.
                classify = DutClassifies.FirstOrDefault(c => c.ID == instrumentClassifyId);
            }
            if (classify == null)
            {
                // Reached only when no DUT entry matched, so a DUT entry takes precedence over a
                // standard entry with the same ID.
                classify = StandardClassifies.FirstOrDefault(c => c.ID == instrumentClassifyId);
            }

            // True exactly when either list produced an entry; on false, classify stays null.
            if (classify != null)
                return true;

            return false;

        }

        /// <summary>
        /// 通过 ACal 的仪器类型获取 Copilot 的仪器类型
        /// </summary>
        public static bool TryGetByACalIndicatorType<T>(T acalIndicatorType, out CopilotInstrumentClassify classify)
        {
            classify = null;


            if (classify == null)
            {
                // The `is T` test keeps only entries whose indicator type is a T, and
                // Object.Equals then compares by value. A boxed TaskType therefore matches an
                // equal enum value, and strings compare by content. With T = object, every
                // non-null indicator type passes the type test.
                classify = DutClassifies.FirstOrDefault(c => c.ACalIndicator.IndicatorType is T && Object.Equals(c.ACalIndicator.IndicatorType, acalIndicatorType));
            }
            if (classify == null)
            {
                // Same match rule against the standard list, consulted only after the DUT list
                // finds nothing.
                classify = StandardClassifies.FirstOrDefault(c => c.ACalIndicator.IndicatorType is T && Object.Equals(c.ACalIndicator.IndicatorType, acalIndicatorType));
            }

            if (classify != null)
                return true;

            return false;

        }

        /// <summary>
        /// 分类ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 在 ACal 中对应的指示器信息
        /// </summary>
        public Models.ACalIndicator ACalIndicator { get; set; }

        #region ctor
        /// <summary>
        /// Each instance wraps the given type (a TaskType value or a type-name string in the static
        /// table) in a new ACalIndicator. The lookups compare against it through
        /// ACalIndicator.IndicatorType.
        /// </summary>
        public CopilotInstrumentClassify(string id, object acalIndicatorType)
        {
            this.ID = id;
            this.ACalIndicator = new Models.ACalIndicator(acalIndicatorType);
        }
        #endregion
    }
}
