/*
 * Holds the values of a simulated blood pressure point: systolic and diastolic pressure, pulse
 * rate, pulse volume and two variable speeds. Each value is kept twice, as a double and as a text
 * field for editing. Setting a double rewrites its text field. RefreshData goes the other way: it
 * reads each text field through the inherited RefreshDataFormBinding and sets the double whenever
 * that call returns true.
 */
using System;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// 模擬血壓值
    /// </summary>
    [Serializable]
    public class SimulateBloodPressureCalbrationPointInfo : Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo
    {
        double _VariableSpeedDown;
        public double VariableSpeedDown
        {
            get { return _VariableSpeedDown; }
            // Stores the number first, then rewrites BindingVariableSpeedDown, so the text always
            // follows the last number set. NaN becomes an empty string; any other value becomes
            // its ToString form in the current culture, e.g. 12.5 gives "12.5".
            set
            {
                this.SetPropertyValue(ref _VariableSpeedDown, value, () => VariableSpeedDown);
                if (!double.IsNaN(value))
                {
                    this.BindingVariableSpeedDown = value.ToString();
                }
                else
                {
                    this.BindingVariableSpeedDown = string.Empty;
                }
            }
        }

        double _VariableSpeedUp;
        public double VariableSpeedUp
        {
            get { return _VariableSpeedUp; }
            set
            {
                // Same mirroring as VariableSpeedDown, into BindingVariableSpeedUp.
                this.SetPropertyValue(ref _VariableSpeedUp, value, () => VariableSpeedUp);
                if (!double.IsNaN(value))
                {
                    this.BindingVariableSpeedUp = value.ToString();
                }
                else
                {
                    this.BindingVariableSpeedUp = string.Empty;
                }
            }
        }

        double _SystolicPressure;
        public double SystolicPressure
        {
            get { return _SystolicPressure; }
            set
            {
                // The literal matches the property name, so renaming the property means updating
                // this string too.
                this.SetPropertyValue(ref _SystolicPressure, value, "SystolicPressure");
                if (!double.IsNaN(value))
                {
                    this.BindingSystolicPressure = value.ToString();
                }
                else
                {
                    this.BindingSystolicPressure = string.Empty;
                }
            }
        }

        double _DiastolicPressure;
        public double DiastolicPressure
        {
            get { return _DiastolicPressure; }
            set
            {
                this.SetPropertyValue(ref _DiastolicPressure, value, "DiastolicPressure");
                if (!double.IsNaN(value))
                {
                    this.BindingDiastolicPressure = value.ToString();
                }
                else
                {
                    this.BindingDiastolicPressure = string.Empty;
                }
            }
        }

        double _PulseRate;
        public double PulseRate
        {
            get { return _PulseRate; }
            set
            {
                this.SetPropertyValue(ref _PulseRate, value, "PulseRate");
                if (!double.IsNaN(value))
                {
                    this.BindingPulseRate = value.ToString();
                }
                else
                {
                    this.BindingPulseRate = string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts at 0.7, matched by the "0.7" in _BindingPulseVolume, because field initialisers
        /// bypass the setter that would otherwise keep the two in step.
        /// </summary>
        double _PulseVolume=0.7;
        public double PulseVolume
        {
            get { return _PulseVolume; }
            set
            {
                this.SetPropertyValue(ref _PulseVolume, value, () => PulseVolume);
                if (!double.IsNaN(value))
                {
                    this.BindingPulseVolume = value.ToString();
                }
                else
                {
                    this.BindingPulseVolume = string.Empty;
                }
            }
        }

        /// <summary>
        /// Text forms of the six numbers, read back by RefreshData. Writing one does not change its
        /// number until RefreshData runs.
        /// </summary>
        string _BindingVariableSpeedDown;
        public string BindingVariableSpeedDown
        {
            get { return _BindingVariableSpeedDown; }
            set { SetPropertyValue(ref _BindingVariableSpeedDown, value, () => BindingVariableSpeedDown); }
        }

        string _BindingVariableSpeedUp;
        public string BindingVariableSpeedUp
        {
            get { return _BindingVariableSpeedUp; }
            set { SetPropertyValue(ref _BindingVariableSpeedUp, value, () => BindingVariableSpeedUp); }
        }

        string _BindingSystolicPressure;
        public string BindingSystolicPressure
        {
            get { return _BindingSystolicPressure; }
            set { SetPropertyValue(ref _BindingSystolicPressure, value, "BindingSystolicPressure"); }
        }

        string _BindingDiastolicPressure;
        public string BindingDiastolicPressure
        {
            get { return _BindingDiastolicPressure; }
            set { SetPropertyValue(ref _BindingDiastolicPressure, value, "BindingDiastolicPressure"); }
        }

        string _BindingPulseRate;
        public string BindingPulseRate
        {
            get { return _BindingPulseRate; }
            set { SetPropertyValue(ref _BindingPulseRate, value, "BindingPulseRate"); }
        }

        string _BindingPulseVolume = "0.7";
        public string BindingPulseVolume
        {
            get { return _BindingPulseVolume; }
            set { SetPropertyValue(ref _BindingPulseVolume, value, () => BindingPulseVolume); }
        }

        /// <summary>
        /// Leaves every number at 0 except PulseVolume, which is 0.7. Every text field is null
        /// except BindingPulseVolume.
        /// </summary>
        public SimulateBloodPressureCalbrationPointInfo()
            : base()
        {
        }

        /// <summary>
        /// Assigns through the properties so each text field is filled too; the inherited Unit is
        /// set last.
        /// </summary>
        public SimulateBloodPressureCalbrationPointInfo(double systolicPressure, double diastolicPressure, double pulseRate,double pulseVolume, double variableSpeedDown, double variableSpeedUp, string unit)
        {
            SystolicPressure = systolicPressure;
            DiastolicPressure = diastolicPressure;
            PulseRate = pulseRate;
            PulseVolume = pulseVolume;
            VariableSpeedDown = variableSpeedDown;
            VariableSpeedUp = variableSpeedUp;
            Unit = unit;

        }

        /// <summary>
        /// A number changes only when RefreshDataFormBinding returns true for its field; otherwise
        /// it keeps its old value. Setting the number rewrites the text from it, so if "120.50" is
        /// read as 120.5, the field then shows "120.5". The method returns true whatever the fields
        /// hold.
        /// </summary>
        public override bool RefreshData()
        {
            double newValue;
            if (RefreshDataFormBinding(this.BindingSystolicPressure, out newValue, 7))
            {
                this.SystolicPressure = newValue;
            }
            if (RefreshDataFormBinding(this.BindingDiastolicPressure, out newValue, 7))
            {
                this.DiastolicPressure = newValue;
            }
            if (RefreshDataFormBinding(this.BindingPulseRate, out newValue, 7))
            {
                this.PulseRate = newValue;
            }
            if (RefreshDataFormBinding(this.BindingPulseVolume, out newValue, 7))
            {
                this.PulseVolume = newValue;
            }
            if (RefreshDataFormBinding(this.BindingVariableSpeedDown, out newValue, 7))
            {
                this.VariableSpeedDown = newValue;
            }
            if (RefreshDataFormBinding(this.BindingVariableSpeedUp, out newValue, 7))
            {
                this.VariableSpeedUp = newValue;
            }
            return true;
        }
    }
}
