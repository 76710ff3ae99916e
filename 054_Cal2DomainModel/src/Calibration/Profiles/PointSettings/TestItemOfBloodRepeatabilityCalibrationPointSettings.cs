/*
 * Holds the set point values for a blood pressure repeatability test item, each as a number and as
 * display text bound to the view. Each numeric setter rewrites its text twin. AssignmentData goes
 * the other way: it parses every text field through RefreshDataFormBinding and writes back only
 * those that parse. A view edits the text properties and then calls AssignmentData to commit them
 * to the numbers.
 */
using System;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.Profiles.PointSettings
{
    /// <summary>
    /// 血压重复性校验点设置
    /// </summary>
    [Serializable]
    public class TestItemOfBloodRepeatabilityCalibrationPointSettings : TestItemCalibrationPointSettings
    {
    
        /// <summary>
        /// 收缩压
        /// </summary>
        private double _SystolicPressure;

        /// <summary>
        /// 收缩压
        /// </summary>
        public double SystolicPressure
        {
            get { return _SystolicPressure; }
            set
            {
                // The text is rewritten after every assignment, including one with an unchanged
                // value, because the mirror step runs regardless of what SetPropertyValue did.
                this.SetPropertyValue(ref this._SystolicPressure, value, () => this.SystolicPressure);

                // NaN is shown as empty text. Any other value becomes its current-culture ToString
                // form, so 120 gives "120".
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

        /// <summary>
        /// 舒张压
        /// </summary>
        private double _DiastolicPressure;

        /// <summary>
        /// 舒张压
        /// </summary>
        public double DiastolicPressure
        {
            get { return _DiastolicPressure; }
            set
            {
                this.SetPropertyValue(ref this._DiastolicPressure, value, () => this.DiastolicPressure);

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

        /// <summary>
        /// 脉率
        /// </summary>
        private double _PulseRate;

        /// <summary>
        /// 脉率
        /// </summary>
        public double PulseRate
        {
            get { return _PulseRate; }
            set
            {
                this.SetPropertyValue(ref this._PulseRate, value, () => this.PulseRate);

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
        /// Defaults to 0.7, matched by the "0.7" text default, so both agree before any edit. The
        /// other three values start at 0 with null text, so AssignmentData leaves them at 0 until
        /// text is entered.
        /// </summary>
        private double _PulseVolume = 0.7;

        /// <summary>
        /// 脉搏压
        /// </summary>
        public double PulseVolume
        {
            get { return _PulseVolume; }
            set
            {
                this.SetPropertyValue(ref this._PulseVolume, value, () => this.PulseVolume);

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
        /// 收缩压的与显示绑定
        /// </summary>
        public string BindingSystolicPressure
        {
            get { return _BindingSystolicPressure; }
            set
            {
                SetPropertyValue(ref this._BindingSystolicPressure, value, () => this.BindingSystolicPressure);
            }
        }

        /// <summary>
        /// 收缩压的与显示绑定
        /// </summary>
        private string _BindingSystolicPressure;

        /// <summary>
        /// 舒张压的与显示绑定
        /// </summary>
        public string BindingDiastolicPressure
        {
            get { return _BindingDiastolicPressure; }
            set
            {
                SetPropertyValue(ref this._BindingDiastolicPressure, value, () => this.BindingDiastolicPressure);
            }
        }

        /// <summary>
        /// 舒张压的与显示绑定
        /// </summary>
        private string _BindingDiastolicPressure;

        /// <summary>
        /// 脉率的与显示绑定
        /// </summary>
        public string BindingPulseRate
        {
            get { return _BindingPulseRate; }
            set
            {
                SetPropertyValue(ref this._BindingPulseRate, value, () => this.BindingPulseRate);
            }
        }

        /// <summary>
        /// 脉率的与显示绑定
        /// </summary>
        private string _BindingPulseRate;

        /// <summary>
        /// 脉搏压的与显示绑定
        /// </summary>
        public string BindingPulseVolume
        {
            get { return _BindingPulseVolume; }
            set
            {
                SetPropertyValue(ref this._BindingPulseVolume, value, () => this.BindingPulseVolume);
            }
        }

        /// <summary>
        /// 脉搏压的与显示绑定
        /// </summary>
        private string _BindingPulseVolume = "0.7";

        /// <summary>
        /// 将输入赋值到数值属性上
        /// </summary>
        public void AssignmentData()
        {
            double systolicPressure;

            // Text that fails to parse, including null or empty text, leaves both the number and
            // the typed text as they are. Text that parses is rounded and passed through the
            // setter, which rewrites the text, so "120.50" comes back as "120.5".
            if (TestItemOfBloodRepeatabilityCalibrationPointSettings.RefreshDataFormBinding(this.BindingSystolicPressure, out systolicPressure))
            {
                this.SystolicPressure = systolicPressure;
            }

            double diastolicPressure;

            if (TestItemOfBloodRepeatabilityCalibrationPointSettings.RefreshDataFormBinding(this.BindingDiastolicPressure, out diastolicPressure))
            {
                this.DiastolicPressure = diastolicPressure;
            }

            double pulseRate;

            if (TestItemOfBloodRepeatabilityCalibrationPointSettings.RefreshDataFormBinding(this.BindingPulseRate, out pulseRate))
            {
                this.PulseRate = pulseRate;
            }

            double pulseVolume;

            // Each field is handled on its own, so one bad entry does not stop the others from
            // being committed.
            if (TestItemOfBloodRepeatabilityCalibrationPointSettings.RefreshDataFormBinding(this.BindingPulseVolume, out pulseVolume))
            {
                this.PulseVolume = pulseVolume;
            }
        }

        /// <summary>
        /// Parses with double.TryParse in the current culture, then rounds to digits decimals using
        /// Math.Round's default to-even midpoint rule. "1.123456789" gives 1.1234568. On failure it
        /// returns false and value is 0. A digits value outside 0 to 15 makes Math.Round throw.
        /// </summary>
        public static bool RefreshDataFormBinding(string bindingValue, out double value, int digits = 7)
        {
            if (double.TryParse(bindingValue, out value))
            {
                value = Math.Round(value, digits);
                return true;
            }
            else
                return false;
        }
    }
}
