using System;
using Selbera.Comm.Common;
using Selbera.Domain;

namespace Selbera.Comm.Data.MPC
{
    /// <summary>
    /// One snapshot of live controller readings. Every field starts at zero, so a value that was
    /// never filled in looks the same as a real zero reading. The pressure values are bare doubles
    /// with no unit attached. The mode, state, fault and range fields are plain integers with no
    /// range check on set.
    /// </summary>
    public class ControllerRunData
    {
        private double pressureValue = 0d;
        public double PressureValue
        {
            get { return pressureValue; }
            set { pressureValue = value; }
        }

        private double intakePressureValue = 0d;
        public double IntakePressureValue
        {
            get { return intakePressureValue; }
            set { intakePressureValue = value; }
        }

        private double vacuumPressureValue = 0d;
        public double VacuumPressureValue
        {
            get { return vacuumPressureValue; }
            set { vacuumPressureValue = value; }
        }

        private int controlMode = 0;
        public int ControlMode
        {
            get { return controlMode; }
            set { controlMode = value; }
        }

        private int pressureState = 0;
        public int PressureState
        {
            get { return pressureState; }
            set { pressureState = value; }
        }

        private int faultCode = 0;
        public int FaultCode
        {
            get { return faultCode; }
            set { faultCode = value; }
        }

        private int zeroState = 0;
        public int ZeroState
        {
            get { return zeroState; }
            set { zeroState = value; }
        }

        private int pressureModuleState = 0;
        public int PressureModuleState
        {
            get { return pressureModuleState; }
            set { pressureModuleState = value; }
        }

        private double innerModuleOriginalValue = 0d;
        public double InnerModuleOriginalValue
        {
            get { return innerModuleOriginalValue; }
            set { innerModuleOriginalValue = value; }
        }

        private int superchargerState = 0;
        public int SuperchargerState
        {
            get { return superchargerState; }
            set { superchargerState = value; }
        }

        private double switchingPressureValue = 0d;
        public double SwitchingPressureValue
        {
            get { return switchingPressureValue; }
            set { switchingPressureValue = value; }
        }

        private int switchState = 0;
        public int SwitchState
        {
            get { return switchState; }
            set { switchState = value; }
        }

        private double atmosValue = 0d;
        public double AtmosValue
        {
            get { return atmosValue; }
            set { atmosValue = value; }
        }

        private double exModuleOrignalValue = 0d;
        public double ExModuleOrignalValue
        {
            get { return exModuleOrignalValue; }
            set { exModuleOrignalValue = value; }
        }

        private int currentRangeInfo = 0;
        public int CurrentRangeInfo
        {
            get { return currentRangeInfo; }
            set { currentRangeInfo = value; }
        }
    

        /// <summary>
        /// The controller's clock (UTC) when the run data was taken.
        /// </summary>
        public DateTime ControllerRunDateTime { get; set; }

        /// <summary>
        /// The same moment in microseconds since 1970-01-01 (UTC), as the controller sent it.
        /// </summary>
        public long MicroSamplingTime { get; set; }

        /// <summary>
        /// True when the controller's task has started up.
        /// </summary>
        public bool StartUp { get; set; }

        /// <summary>
        /// The link the controller takes CPPI commands on.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol { get; set; }

        /// <summary>
        /// The controller's pressure unit.
        /// </summary>
        public Unit PressureUnit { get; set; }

        /// <summary>
        /// The firmware's build version, four hex digits.
        /// </summary>
        public string CompiledVersion { get; set; }

        /// <summary>
        /// How long the controller's job has run, in microseconds.
        /// </summary>
        public ulong JobRunTimeInMicroSeconds { get; set; }

        /// <summary>
        /// Whether the GPS is on.
        /// </summary>
        public EnabledState GPSEnabled { get; set; }

        /// <summary>
        /// The length of the timing pulse.
        /// </summary>
        public TimeSpan PulseDuration { get; set; }

        /// <summary>
        /// Whether the pulse-per-second output is on.
        /// </summary>
        public EnabledState PulsePerSecondEnabled { get; set; }

        /// <summary>
        /// When the firmware was built.
        /// </summary>
        public DateTime CompiledDateTime { get; set; }
    }
}
