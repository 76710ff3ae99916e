/*
 * Holds one switch action record, an ID, a SwitchStatus and an action pressure text, as a view
 * model that reports changes. ActionPressureValue reads the number back out of that text on each
 * access.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.Electricity
{
    /// <summary>
    /// 开关动作值
    /// </summary>
    public class SwitchActionValue : SimpleViewModel
    {
        private int _ID;

        private SwitchStatus _Status;

        private string _ActionPressure;

        /// <summary>
        /// The constructor writes the fields directly, so no change notifications are raised for
        /// the initial values.
        /// </summary>
        public SwitchActionValue(int id, SwitchStatus status, string pressure)
        {
            _ID = id;
            _Status = status;
            _ActionPressure = pressure;
        }

        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {

                base.SetPropertyValue(ref _ID, value, "ID");

            }
        }

        public SwitchStatus Status
        {
            get
            {
                return _Status;
            }
            set
            {

                base.SetPropertyValue(ref _Status, value, "Status");

            }
        }

        /// <summary>
        /// 动作压力，格式为"数值 单位"
        /// </summary>
        public string ActionPressure
        {
            get
            {
                return _ActionPressure;
            }
            set
            {

                base.SetPropertyValue(ref _ActionPressure, value, "ActionPressure");

            }
        }

        /// <summary>
        /// 动作压力的数值部分，无法解析时为空
        /// </summary>
        public double? ActionPressureValue
        {
            get
            {
                // ActionPressure must not be null here, because Split is called on it directly.
                string[] parts = ActionPressure.Split(' ');
                // The text must split on single spaces into exactly two parts: "1.5 MPa" passes,
                // while "1.5" or "1.5  MPa" with two spaces does not and gives null.
                if (parts.Length != 2)
                {
                    return null;
                }
                double value;
                // TryParse uses the current culture, so the decimal separator in the text must
                // match it; "abc MPa" gives null.
                if (double.TryParse(parts[0], out value))
                {
                    return value;
                }
                return null;
            }
        }
    }
}
