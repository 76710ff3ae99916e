/*
 * Holds the blowdown settings as a bindable object: whether to vent, whether to produce a TIP
 * value, the current value, a maximum discharge pressure and a cycle count. Every setter goes
 * through SetPropertyValue from SimpleViewModel. Defaults come from the field initializers and the
 * constructor. A deserialization hook restores the maximum pressure default, because
 * deserialization runs neither of them.
 */
namespace Cal2.MetrologyBase
{
    using Windows.Mvvm;
    using System.Runtime.Serialization;
    using Selbera.Domain;

    /// <summary>
    /// 排气量Profile
    /// </summary>
    [System.Serializable]
    public class BlowdownProfile : SimpleViewModel
    {
        #region Fields
        private bool _Enable = true;
        private bool _Tip;
        private double _PressureValue;
        private double _MaxDischargePressure = 2000;
        private int _Cycle;
        #endregion

        #region Properties

        /// <summary>
        /// 是否排气
        /// </summary>
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                SetPropertyValue(ref _Enable, value, () => this.Enable);
            }
        }

        /// <summary>
        /// 生成TIP值
        /// </summary>
        public bool Tip
        {
            get { return _Tip; }
            set
            {
                SetPropertyValue(ref _Tip, value, () => this.Tip);
            }
        }

        /// <summary>
        /// 当前排气值
        /// </summary>
        public double PressureValue
        {
            get { return _PressureValue; }
            set
            {
                SetPropertyValue(ref _PressureValue, value, () => this.PressureValue);
            }
        }

        public double MaxDischargePressure
        {
            get { return _MaxDischargePressure; }
            set
            {
                SetPropertyValue(ref _MaxDischargePressure, value, () => this.MaxDischargePressure);
            }
        }

        /// <summary>
        /// 排气次数
        /// </summary>
        public int Cycle
        {
            get { return _Cycle; }
            set
            {
                SetPropertyValue(ref _Cycle, value, () => this.Cycle);
            }
        }

        #endregion

        /// <summary>
        /// Sets Tip to true and Cycle to 3 on top of the initializers, so a new profile starts with
        /// Enable true, Tip true, PressureValue 0, Cycle 3 and MaxDischargePressure 2000.
        /// </summary>
        public BlowdownProfile()
        {
            this._Tip = true;
            this._PressureValue = 0;
            this._Cycle = 3;
            _MaxDischargePressure = 2000;
        }

        /// <summary>
        /// Runs before the stored field values are applied, so a field the stream leaves unset
        /// reads 2000 rather than 0. No other field gets a default here.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _MaxDischargePressure = 2000;
        }

    }

}
