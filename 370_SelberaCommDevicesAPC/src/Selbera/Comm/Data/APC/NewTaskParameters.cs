using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The settings of a task to be written to the APC (<see cref="Selbera.Comm.Devices.APCBase.AddTask"/>).
    /// The codes are those of the calibrator (for example the pressure form: absolute 0, gauge 1,
    /// differential 2).
    /// </summary>
    public class NewTaskParameters
    {
        /// <summary>
        /// Gets or sets the kind of instrument (the code of <see cref="TaksType"/>).
        /// </summary>
        public int TaskingType { get; set; }

        /// <summary>
        /// Gets or sets the name of the task (single-byte characters only).
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// Gets or sets the pressure form: absolute 0, gauge 1, differential 2.
        /// </summary>
        public int PForm { get; set; }

        /// <summary>
        /// Gets or sets the output type.
        /// </summary>
        public int OutputingType { get; set; }

        /// <summary>
        /// Gets or sets the lower value of the output range.
        /// </summary>
        public double OutputingLow { get; set; }

        /// <summary>
        /// Gets or sets the upper value of the output range.
        /// </summary>
        public double OutputingHigh { get; set; }

        /// <summary>
        /// Gets or sets the index of the output unit in the calibrator's unit list.
        /// </summary>
        public int OutputingUnitIndex { get; set; }

        /// <summary>
        /// Gets or sets the input type.
        /// </summary>
        public int InputingType { get; set; }

        /// <summary>
        /// Gets or sets the lower value of the input range.
        /// </summary>
        public double InputingLow { get; set; }

        /// <summary>
        /// Gets or sets the upper value of the input range.
        /// </summary>
        public double InputingHigh { get; set; }

        /// <summary>
        /// Gets or sets the index of the input unit in the calibrator's unit list.
        /// </summary>
        public int InputingUnitIndex { get; set; }

        /// <summary>
        /// Gets or sets the accuracy item the task checks.
        /// </summary>
        public int CheckedVeracityItem { get; set; }

        /// <summary>
        /// Gets or sets which error (range or reading) is checked.
        /// </summary>
        public int RDErrorItem { get; set; }

        /// <summary>
        /// Gets or sets the permitted error as a share of the range.
        /// </summary>
        public float RangeErrorValue { get; set; }

        /// <summary>
        /// Gets or sets the permitted error as a share of the reading.
        /// </summary>
        public float ReadErrorValue { get; set; }

        /// <summary>
        /// Gets or sets the share of the range (percent) below which the range error applies.
        /// </summary>
        public float FSPercent { get; set; }

        /// <summary>
        /// Gets or sets the number of test points.
        /// </summary>
        public int CalibrationPointNum { get; set; }

        /// <summary>
        /// Gets or sets the test points.
        /// </summary>
        public List<double> CalibrationPointValue { get; set; } = new List<double>();

        /// <summary>
        /// Gets or sets the number of cycles.
        /// </summary>
        public int Cycles { get; set; }

        /// <summary>
        /// Gets or sets the resolution of the instrument.
        /// </summary>
        public float Resolution { get; set; }

        /// <summary>
        /// Gets or sets the number of decimal places of the instrument.
        /// </summary>
        public int ResolutionBit { get; set; }

        /// <summary>
        /// Gets or sets whether the gauge is tapped before each reading.
        /// </summary>
        public bool IsTapped { get; set; }

        /// <summary>
        /// Gets or sets the output signal of a transmitter.
        /// </summary>
        public int Signal { get; set; }

        /// <summary>
        /// Gets or sets the transfer function of a transmitter (linear 0, square root 1).
        /// </summary>
        public int XmittransferFuncion { get; set; }

        /// <summary>
        /// Gets or sets whether the transmitter is read over HART.
        /// </summary>
        public bool IsHARTXmit { get; set; }

        /// <summary>
        /// Gets or sets which HART value is read (PV 0, AO 1, percent 2, loop current 3).
        /// </summary>
        public int HARTXmitVType { get; set; }

        /// <summary>
        /// Gets or sets the trip direction of a pressure switch (high 0, low 1).
        /// </summary>
        public int STActionType { get; set; }

        /// <summary>
        /// Gets or sets the switch point.
        /// </summary>
        public double STSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the permitted error of the switch point.
        /// </summary>
        public double STTolerance { get; set; }

        /// <summary>
        /// Gets or sets the least permitted dead band.
        /// </summary>
        public double STDeadbandMin { get; set; }

        /// <summary>
        /// Gets or sets the greatest permitted dead band.
        /// </summary>
        public double STDeadbandMax { get; set; }
    }
}
