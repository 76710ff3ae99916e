using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A digital thermometer.
    /// </summary>
    public class DIInstrumentDigitGauge : DIInstrument
    {
        /// <summary>
        /// Gets or sets the analog accuracy.
        /// </summary>
        public string AnalogAccuracy { get; set; }

        /// <summary>
        /// Gets or sets the analog error data info.
        /// </summary>
        public DITErrorDataInfo AnalogErrorDataInfo { get; set; }

        /// <summary>
        /// Gets or sets the analog output info.
        /// </summary>
        public DIRange AnalogOutputInfo { get; set; }

        /// <summary>
        /// Gets or sets the analog xfer function.
        /// </summary>
        public DIStandardXferFunction AnalogXferFunction { get; set; }

        /// <summary>
        /// Gets or sets the is out enable.
        /// </summary>
        public bool IsOutEnable { get; set; }

        /// <summary>
        /// Gets or sets the scale interval.
        /// </summary>
        public double ScaleInterval { get; set; }
    }
}
