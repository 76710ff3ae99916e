using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data.ControllerData
{
    /// <summary>
    /// The run data of the controller board.
    /// </summary>
    public class ControllerRunData
    {
        /// <summary>
        /// Gets or sets the ac current.
        /// </summary>
        public float AcCurrent { get; set; }

        /// <summary>
        /// Gets or sets the ac frequency.
        /// </summary>
        public float AcFrequency { get; set; }

        /// <summary>
        /// Gets or sets the ac voltage.
        /// </summary>
        public float AcVoltage { get; set; }

        /// <summary>
        /// Gets or sets the blender cooling fan speed.
        /// </summary>
        public float BlenderCoolingFanSpeed { get; set; }

        /// <summary>
        /// Gets or sets the blender current.
        /// </summary>
        public float BlenderCurrent { get; set; }

        /// <summary>
        /// Gets or sets the blender current speed.
        /// </summary>
        public float BlenderCurrentSpeed { get; set; }

        /// <summary>
        /// Gets or sets the blender target speed.
        /// </summary>
        public float BlenderTargetSpeed { get; set; }

        /// <summary>
        /// Gets or sets the blender valve value.
        /// </summary>
        public float BlenderValveValue { get; set; }

        /// <summary>
        /// Gets or sets the blower speed.
        /// </summary>
        public float BlowerSpeed { get; set; }

        /// <summary>
        /// Gets or sets the blower target speed pwm.
        /// </summary>
        public float BlowerTargetSpeedPwm { get; set; }

        /// <summary>
        /// Gets or sets the board current temperature raw.
        /// </summary>
        public float BoardCurrentTemperatureRaw { get; set; }

        /// <summary>
        /// Gets or sets the board target temperature.
        /// </summary>
        public float BoardTargetTemperature { get; set; }

        /// <summary>
        /// Gets or sets the compressor body temperature.
        /// </summary>
        public float CompressorBodyTemperature { get; set; }

        /// <summary>
        /// Gets or sets the compressor current.
        /// </summary>
        public float CompressorCurrent { get; set; }

        /// <summary>
        /// Gets or sets the compressor current frequency.
        /// </summary>
        public float CompressorCurrentFrequency { get; set; }

        /// <summary>
        /// Gets or sets the compressor error state.
        /// </summary>
        public float CompressorErrorState { get; set; }

        /// <summary>
        /// Gets or sets the compressor in temperature.
        /// </summary>
        public float CompressorInTemperature { get; set; }

        /// <summary>
        /// Gets or sets the compressor out temperature.
        /// </summary>
        public float CompressorOutTemperature { get; set; }

        /// <summary>
        /// Gets or sets the compressor target frequency.
        /// </summary>
        public float CompressorTargetFrequency { get; set; }

        /// <summary>
        /// Gets or sets the control mode.
        /// </summary>
        public byte ControlMode { get; set; }

        /// <summary>
        /// Gets or sets the current slew rate.
        /// </summary>
        public float CurrentSlewRate { get; set; }

        /// <summary>
        /// Gets or sets the dc current.
        /// </summary>
        public float DcCurrent { get; set; }

        /// <summary>
        /// Gets or sets the dc voltage.
        /// </summary>
        public float DcVoltage { get; set; }

        /// <summary>
        /// Gets or sets the ext heating pwm.
        /// </summary>
        public float ExtHeatingPwm { get; set; }

        /// <summary>
        /// Gets or sets the group info.
        /// </summary>
        public byte GroupInfo { get; set; }

        /// <summary>
        /// Gets or sets the int heating pwm.
        /// </summary>
        public float IntHeatingPwm { get; set; }

        /// <summary>
        /// Gets or sets the kcouple temperature.
        /// </summary>
        public float KcoupleTemperature { get; set; }

        /// <summary>
        /// Gets or sets the main fan speed.
        /// </summary>
        public float MainFanSpeed { get; set; }

        /// <summary>
        /// Gets or sets the main fan target speed.
        /// </summary>
        public float MainFanTargetSpeed { get; set; }

        /// <summary>
        /// Gets or sets the measure configuration.
        /// </summary>
        public byte MeasureConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the taget slew rate.
        /// </summary>
        public float TagetSlewRate { get; set; }

        /// <summary>
        /// Gets or sets the tair.
        /// </summary>
        public float Tair { get; set; }

        /// <summary>
        /// Gets or sets the target temperature.
        /// </summary>
        public float TargetTemperature { get; set; }

        /// <summary>
        /// Gets or sets the tex.
        /// </summary>
        public float Tex { get; set; }

        /// <summary>
        /// Gets or sets the tick counter.
        /// </summary>
        public float TickCounter { get; set; }

        /// <summary>
        /// Gets or sets the tint0.
        /// </summary>
        public float Tint0 { get; set; }

        /// <summary>
        /// Gets or sets the tint1.
        /// </summary>
        public float Tint1 { get; set; }

        /// <summary>
        /// Gets or sets the tint2.
        /// </summary>
        public float Tint2 { get; set; }
    }
}
