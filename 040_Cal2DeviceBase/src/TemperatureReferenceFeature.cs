/*
 * A [Flags] set of temperature reference features. Each member except None and the two aliases
 * owns a single bit, so several features can be combined in one value. Resistance and Thermometer
 * reuse the bits of GeneralTemperatureSensor and TemperatureGauge, so setting either alias sets
 * the same bit as its partner.
 */
using System;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 温度源的参考特性
    /// </summary>
    [Flags]
    public enum TemperatureReferenceFeature
    {
        /// <summary>
        /// With no bits set, HasFlag(None) is true for every value, so test None only by comparing
        /// for equality with zero.
        /// </summary>
        None = 0,
        /// <summary>
        /// Combine features with | and test them with &amp;. For example, GeneralTemperatureSensor
        /// | TemperatureGauge is 0x09, and 0x09 &amp; 0x08 is non-zero, so the value has
        /// TemperatureGauge.
        /// </summary>
        GeneralTemperatureSensor = 0x01,
        /// <summary>
        /// 0x02 is skipped here and given to Electrical further down, so every bit up to 0x400000
        /// has exactly one owner.
        /// </summary>
        ExternalReferenceTemperatureSensor = 0x04,
        /// <summary>
        /// Single bit 0x08; 0x10 and the bits above it belong to the members declared below.
        /// </summary>
        TemperatureGauge = 0x08,
        /// <summary>Same as <see cref="GeneralTemperatureSensor"/>.</summary>
        Resistance = GeneralTemperatureSensor,
        /// <summary>Same as <see cref="TemperatureGauge"/>.</summary>
        Thermometer = TemperatureGauge,
        /// <summary>An electrical reference (a calibrator, no sensor).</summary>
        Electrical = 0x02,
        /// <summary>A resistance thermometer reference.</summary>
        RTD = 0x10,
        /// <summary>A resistance thermometer reference read through an external source.</summary>
        RTDExternalSource = 0x20,
        /// <summary>A standard thermocouple reference (STS).</summary>
        STS = 0x40,
        /// <summary>A standard thermocouple reference (STC).</summary>
        STC = 0x80,
        /// <summary>The reference is a furnace.</summary>
        Furnace = 0x100,
        /// <summary>The reference is a fluid bath.</summary>
        Fluid = 0x200,
        /// <summary>The reference is a dry block.</summary>
        Block = 0x400,
        /// <summary>With the internal ice box as cold junction.</summary>
        InternalIceBox = 0x800,
        /// <summary>With an external ice box as cold junction.</summary>
        ExternalIceBox = 0x1000,
        /// <summary>The reference value is read in real time.</summary>
        Realtime = 0x2000,
        /// <summary>The reference is read from an indicator.</summary>
        Indicator = 0x4000,
        /// <summary>A calibration point with a simple reference.</summary>
        Simple = 0x8000,
        /// <summary>A calibration point calibrated by comparison.</summary>
        Comparison = 0x10000,
        /// <summary>The reference supports inner cold-junction compensation; the next free flag.</summary>
        SupportInnerCJC = 0x20000,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        TAU = 0x40000,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        TAU_869 = 0x80000,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        SPRTCoefs = 0x100000,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        EReference = 0x200000,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        USERSETTING = 0x400000,
    }
}
