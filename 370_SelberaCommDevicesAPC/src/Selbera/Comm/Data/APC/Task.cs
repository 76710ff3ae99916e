using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// A task stored in the APC pressure calibrator: what instrument it tests and how, and the as-found and
    /// as-left readings taken. The fields follow the ConST 811 task record that
    /// <c>Cal2.DomainModel.TestConfiguration.ConST811Task.Task</c> decodes (the APC is sold as the 811).
    /// </summary>
    public class Task
    {
        [NonSerialized]
        private List<double> _calibrationPointValue = new List<double>();

        /// <summary>
        /// Gets or sets the kind of instrument the task tests.
        /// </summary>
        public PressureGaugeType TaskingType { get; set; }

        /// <summary>
        /// Gets or sets the name of the task (16 single-byte characters at most on the calibrator).
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// Gets or sets the pressure type of the instrument.
        /// </summary>
        public PressureType PressureType { get; set; }

        /// <summary>
        /// Gets or sets the lower value of the output range.
        /// </summary>
        public double OutputingLow { get; set; }

        /// <summary>
        /// Gets or sets the upper value of the output range.
        /// </summary>
        public double OutputingHigh { get; set; }

        /// <summary>
        /// Gets or sets the unit of the output range as the calibrator names it.
        /// </summary>
        public string OutputingUnit { get; set; }

        /// <summary>
        /// Gets or sets the lower value of the input range.
        /// </summary>
        public double InputingLow { get; set; }

        /// <summary>
        /// Gets or sets the upper value of the input range.
        /// </summary>
        public double InputingHigh { get; set; }

        /// <summary>
        /// Gets or sets the unit of the input range as the calibrator names it.
        /// </summary>
        public string InputingUnit { get; set; }

        /// <summary>
        /// Gets or sets the accuracy item the task checks.
        /// </summary>
        public int CheckedVeracityItem { get; set; }

        /// <summary>
        /// Gets or sets the permitted error as a share of the range.
        /// </summary>
        public double RangeErrorValue { get; set; }

        /// <summary>
        /// Gets or sets the permitted error as a share of the reading.
        /// </summary>
        public double ReadErrorValue { get; set; }

        /// <summary>
        /// Gets or sets the share of the range (percent) below which the range error applies.
        /// </summary>
        public double FSPercent { get; set; }

        /// <summary>
        /// Gets or sets the number of test points.
        /// </summary>
        public int CalibrationPointNum { get; set; }

        /// <summary>
        /// Gets or sets the test points, in the unit of the input range (never null).
        /// </summary>
        public List<double> CalibrationPointValue
        {
            get { return _calibrationPointValue; }
            set { _calibrationPointValue = value ?? new List<double>(); }
        }

        /// <summary>
        /// Gets or sets the number of cycles the task asks for.
        /// </summary>
        public int Cycles { get; set; }

        /// <summary>
        /// Gets or sets the resolution of the instrument.
        /// </summary>
        public double Resolution { get; set; }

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
        /// Gets or sets the transfer function of a transmitter.
        /// </summary>
        public TransferFunction XmittransferFuncion { get; set; }

        /// <summary>
        /// Gets or sets whether the transmitter is read over HART.
        /// </summary>
        public bool IsHARTXmit { get; set; }

        /// <summary>
        /// Gets or sets which HART value of the transmitter is read.
        /// </summary>
        public HartProcessItem HARTXmitVType { get; set; }

        /// <summary>
        /// Gets or sets the HART tag of the transmitter.
        /// </summary>
        public string HARTXmitTag { get; set; }

        /// <summary>
        /// Gets or sets the trip direction of a pressure switch (a <see cref="PressureSwitchTripType"/> code).
        /// </summary>
        public int TripType { get; set; }

        /// <summary>
        /// Gets or sets the permitted error of the switch point.
        /// </summary>
        public double STTolerance { get; set; }

        /// <summary>
        /// Gets or sets the switch point.
        /// </summary>
        public double STSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the least permitted dead band of the switch.
        /// </summary>
        public double STDeadbandMin { get; set; }

        /// <summary>
        /// Gets or sets the greatest permitted dead band of the switch.
        /// </summary>
        public double STDeadbandMax { get; set; }

        /// <summary>
        /// Gets or sets which tests have been run (a <see cref="TestDataType"/> code).
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets when the as-found test was run.
        /// </summary>
        public DateTime AsFoundTime { get; set; }

        /// <summary>
        /// Gets or sets when the as-left test was run.
        /// </summary>
        public DateTime AsLeftTime { get; set; }

        /// <summary>
        /// Gets or sets the ambient temperature of the as-found test.
        /// </summary>
        public float AsFoundTemperature { get; set; }

        /// <summary>
        /// Gets or sets the ambient temperature of the as-left test.
        /// </summary>
        public float AsLeftTemperature { get; set; }

        /// <summary>
        /// Gets or sets the ambient humidity of the as-found test.
        /// </summary>
        public float AsFoundHumidity { get; set; }

        /// <summary>
        /// Gets or sets the ambient humidity of the as-left test.
        /// </summary>
        public float AsLeftHumidity { get; set; }

        /// <summary>
        /// Gets or sets the decimal places of the electrical readings of the as-found test.
        /// </summary>
        public int AsFoundCouloMBitNum { get; set; }

        /// <summary>
        /// Gets or sets the decimal places of the electrical readings of the as-left test.
        /// </summary>
        public int AsLeftCouloMBitNum { get; set; }

        /// <summary>
        /// Gets or sets the decimal places of the standard readings of the as-found test.
        /// </summary>
        public int AsFoundStandardBit { get; set; }

        /// <summary>
        /// Gets or sets the decimal places of the standard readings of the as-left test.
        /// </summary>
        public int AsLeftStandardBit { get; set; }

        /// <summary>
        /// Gets or sets how the points were run in the as-found test (a <see cref="TaskProcessMode"/> code).
        /// </summary>
        public int AsFoundProcessMode { get; set; }

        /// <summary>
        /// Gets or sets how the points were run in the as-left test (a <see cref="TaskProcessMode"/> code).
        /// </summary>
        public int AsLeftProcessMode { get; set; }

        /// <summary>
        /// Gets or sets the number of cycles run in the as-found test.
        /// </summary>
        public int AsFoundCycles { get; set; }

        /// <summary>
        /// Gets or sets the number of cycles run in the as-left test.
        /// </summary>
        public int AsLeftCycles { get; set; }

        /// <summary>
        /// Gets or sets the readings of the first as-found cycle, one per point.
        /// </summary>
        public List<ProcessCalibrationData> AsFoundCalDataCycleOne { get; set; } = new List<ProcessCalibrationData>();

        /// <summary>
        /// Gets or sets the readings of the second as-found cycle, one per point.
        /// </summary>
        public List<ProcessCalibrationData> AsFoundCalDataCycleTwo { get; set; } = new List<ProcessCalibrationData>();

        /// <summary>
        /// Gets or sets the readings of the third as-found cycle, one per point.
        /// </summary>
        public List<ProcessCalibrationData> AsFoundCalDataCycleThree { get; set; } = new List<ProcessCalibrationData>();

        /// <summary>
        /// Gets or sets the readings of the first as-left cycle, one per point.
        /// </summary>
        public List<ProcessCalibrationData> AsLeftCalDataCycleOne { get; set; } = new List<ProcessCalibrationData>();

        /// <summary>
        /// Gets or sets the readings of the second as-left cycle, one per point.
        /// </summary>
        public List<ProcessCalibrationData> AsLeftCalDataCycleTwo { get; set; } = new List<ProcessCalibrationData>();

        /// <summary>
        /// Gets or sets the readings of the third as-left cycle, one per point.
        /// </summary>
        public List<ProcessCalibrationData> AsLeftCalDataCycleThree { get; set; } = new List<ProcessCalibrationData>();

        /// <summary>
        /// Gets or sets the switch readings of the as-found test, one per cycle.
        /// </summary>
        public List<PressureSwitchCalibrationData> AsFoundPressureSwitchCalData { get; set; } = new List<PressureSwitchCalibrationData>();

        /// <summary>
        /// Gets or sets the switch readings of the as-left test, one per cycle.
        /// </summary>
        public List<PressureSwitchCalibrationData> AsLeftPressureSwitchCalData { get; set; } = new List<PressureSwitchCalibrationData>();

        /// <summary>
        /// Gets the unit of the input range for a firmware version. The unit tables of the firmware
        /// versions are not in the code base, so this is the unit the task carries.
        /// </summary>
        public string GetInputingUnit(iVersion version)
        {
            return InputingUnit;
        }

        /// <summary>
        /// Gets the unit of the output range for a firmware version. The unit tables of the firmware
        /// versions are not in the code base, so this is the unit the task carries.
        /// </summary>
        public string GetOutputingUnit(iVersion version)
        {
            return OutputingUnit;
        }
    }
}
