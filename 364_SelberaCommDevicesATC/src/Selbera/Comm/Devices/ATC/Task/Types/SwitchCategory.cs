namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The kind of a switch.
    /// </summary>
    public enum SwitchCategory
    {
        /// <summary>
        /// Alarm switch.
        /// </summary>
        AlarmSwitch,
        /// <summary>
        /// Batten type.
        /// </summary>
        BattenType,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Dutrtd.
        /// </summary>
        DUTRTD,
        /// <summary>
        /// Duttc.
        /// </summary>
        DUTTC,
        /// <summary>
        /// Danger switch.
        /// </summary>
        DangerSwitch,
        /// <summary>
        /// Electronic type.
        /// </summary>
        ElectronicType,
        /// <summary>
        /// From uut.
        /// </summary>
        FromUUT,
        /// <summary>
        /// General switch.
        /// </summary>
        GeneralSwitch,
        /// <summary>
        /// Level switch.
        /// </summary>
        LevelSwitch,
        /// <summary>
        /// Materom.
        /// </summary>
        Materom,
        /// <summary>
        /// Mechanical thermostat.
        /// </summary>
        Mechanical_Thermostat,
        /// <summary>
        /// Mutiple hole griping type.
        /// </summary>
        MutipleHoleGripingType,
        /// <summary>
        /// On off.
        /// </summary>
        OnOff,
        /// <summary>
        /// Pressure guage.
        /// </summary>
        PressureGuage,
        /// <summary>
        /// Pulse.
        /// </summary>
        Pulse,
        /// <summary>
        /// Ref rtd.
        /// </summary>
        RefRTD,
        /// <summary>
        /// Ref tc.
        /// </summary>
        RefTC,
        /// <summary>
        /// Relay.
        /// </summary>
        Relay,
        /// <summary>
        /// Sw mode.
        /// </summary>
        SWMode,
        /// <summary>
        /// Signal.
        /// </summary>
        Signal,
        /// <summary>
        /// Switch with capillary type.
        /// </summary>
        SwitchWithCapillaryType,
        /// <summary>
        /// Thermo switch.
        /// </summary>
        ThermoSwitch,
        /// <summary>
        /// Thermostat.
        /// </summary>
        Thermostat,
        /// <summary>
        /// Thermoswitch.
        /// </summary>
        Thermoswitch,
        /// <summary>
        /// Three terminal switch.
        /// </summary>
        Three_Terminal_Switch,
        /// <summary>
        /// To uut.
        /// </summary>
        ToUUT,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage
    }
}
