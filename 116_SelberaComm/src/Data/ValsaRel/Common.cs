/*
 * Two mutable holders for device readings. HartFunctionValue pairs a transmitter value with a
 * calibration value. SwitchTriggerValue pairs a pressure with an open/close state and a trigger
 * flag. Each Empty property builds its result from the Empty values of its parts.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.ValsaRel
{
    public class HartFunctionValue
    {
        private ValueAndUnit _Transmitter;
        private ValueAndUnit _Calibration;
        public HartFunctionValue(ValueAndUnit transmitter, ValueAndUnit calibration)
        {
            _Transmitter = transmitter;
            _Calibration = calibration;
        }

        public ValueAndUnit Transmitter
        {
            get { return _Transmitter; }
            set { _Transmitter = value; }
        }

        public ValueAndUnit Calibration
        {
            get { return _Calibration; }
            set { _Calibration = value; }
        }

        /// <summary>
        /// A new instance is built on every read, so setting properties on one result leaves every
        /// other Empty result untouched.
        /// </summary>
        public static HartFunctionValue Empty
        {
            get
            {
                return new HartFunctionValue(ValueAndUnit.Empty, ValueAndUnit.Empty);
            }
        }
    }
    public class SwitchTriggerValue
    {
        private Pressure _PressureValue;
        private OpenCloseState _SwitchState;
        private bool _IsTrigger;
        public SwitchTriggerValue(Pressure pressureValue, OpenCloseState switchState, bool isTrigger)
        {
            _PressureValue = pressureValue;
            _SwitchState = switchState;
            _IsTrigger = isTrigger;
        }

        public Pressure PressureValue
        {
            get { return _PressureValue; }
            set { _PressureValue = value; }
        }

        public OpenCloseState SwitchState
        {
            get { return _SwitchState; }
            set { _SwitchState = value; }
        }

        public bool IsTrigger
        {
            get { return _IsTrigger; }
            set { _IsTrigger = value; }
        }

        /// <summary>
        /// The trigger flag starts as false, alongside the Empty pressure and switch state.
        /// </summary>
        public static SwitchTriggerValue Empty
        {
            get
            {
                return new SwitchTriggerValue(Pressure.Empty, OpenCloseState.Empty, false);
            }
        }

    }
}
