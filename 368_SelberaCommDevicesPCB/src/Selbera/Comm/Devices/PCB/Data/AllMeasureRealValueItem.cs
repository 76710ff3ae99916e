using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The raw values of all channels in diagnosis mode (DIAGnostic:ELECtricity:IDIRead?).
    /// </summary>
    public class AllMeasureRealValueItem
    {
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the ch2 final value.
        /// </summary>
        public double Ch2FinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch2 original value.
        /// </summary>
        public double Ch2OriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch3 final value.
        /// </summary>
        public double Ch3FinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch3 original value.
        /// </summary>
        public double Ch3OriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch4 final value.
        /// </summary>
        public double Ch4FinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch4 original value.
        /// </summary>
        public double Ch4OriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch5 final value.
        /// </summary>
        public double Ch5FinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch5 original value.
        /// </summary>
        public double Ch5OriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch a cool end final value.
        /// </summary>
        public double ChACoolEndFinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch a cool end original value.
        /// </summary>
        public double ChACoolEndOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch b cool end final value.
        /// </summary>
        public double ChBCoolEndFinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch b cool end original value.
        /// </summary>
        public double ChBCoolEndOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 final value.
        /// </summary>
        public double Ch1FinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 original value.
        /// </summary>
        public double Ch1OriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 cool end final value.
        /// </summary>
        public double Ch1CoolEndFinalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 cool end original value.
        /// </summary>
        public double Ch1CoolEndOriginalValue { get; set; }

        /// <summary>
        /// Gets or sets the ch1 sample timestamp value.
        /// </summary>
        public double Ch1SampleTimestampValue { get; set; }

        /// <summary>
        /// Gets or sets the plank tem p.
        /// </summary>
        public double PlankTemP { get; set; }

        /// <summary>
        /// Gets or sets the total24 v.
        /// </summary>
        public double Total24V { get; set; }

        /// <summary>
        /// Gets or sets the ch2 24 v.
        /// </summary>
        public double Ch2_24V { get; set; }

        /// <summary>
        /// Gets or sets the ch3 24 v.
        /// </summary>
        public double Ch3_24V { get; set; }

        /// <summary>
        /// Gets or sets the positive205 v.
        /// </summary>
        public double Positive205V { get; set; }

        /// <summary>
        /// Gets or sets the negative205 v.
        /// </summary>
        public double Negative205V { get; set; }

        /// <summary>
        /// Gets or sets the positive5 v.
        /// </summary>
        public double Positive5V { get; set; }

        /// <summary>
        /// Gets or sets the negative5 v.
        /// </summary>
        public double Negative5V { get; set; }

        /// <summary>
        /// Gets or sets the total508 v.
        /// </summary>
        public double Total508V { get; set; }

        /// <summary>
        /// Gets or sets the fault the board reports.
        /// </summary>
        public ElectricException Exception { get; set; }
    }
}
