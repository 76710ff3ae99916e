/*
 * Stores the measurement uncertainty at one temperature set point. It holds the set point, the
 * uncertainty, a coverage factor K with a default of 2, the calculator profile as raw bytes, and a
 * sequence number for ordering. UncertaintyString builds display text from the uncertainty and K.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    [Serializable]
    public class TemperatureMeasuringUncertaintySetPoint : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Default coverage factor, used until K is assigned.
        /// </summary>
        double _K = 2d;
        Temperature _SetPoint;
        /// <summary>
        /// SetPoint
        /// </summary>
        public Temperature SetPoint
        {
            get
            {
                return _SetPoint;
            }
            set
            {
                SetPropertyValue(ref _SetPoint, value, () => SetPoint); 
            }
        }
        Temperature _Uncertainty;
        /// <summary>
        /// Uncertainty
        /// </summary>
        public Temperature Uncertainty
        {
            get
            {
                return this._Uncertainty;
            }
            set
            {
                SetPropertyValue(ref _Uncertainty, value, () => this.Uncertainty);
            }
        }

        /// <summary>
        /// 覆盖因子
        /// </summary>
        public double K
        {
            get { return _K; }
            set
            {
                SetPropertyValue(ref _K, value, () => K);                
            }
        }

        /// <summary>
        /// Stored and returned exactly as given; nothing in this class reads its contents.
        /// </summary>
        byte[] _CalculatorProfile;
        /// <summary>
        /// UncertaintyCalculatorProfile
        /// </summary>
        public byte[] CalculatorProfile
        {
            get
            {
                return _CalculatorProfile;
            }
            set
            {
                SetPropertyValue(ref _CalculatorProfile, value, () => CalculatorProfile); 
            }
        }
        /// <summary>
        /// The sequence number is excluded from serialization, so it is 0 after deserialization
        /// until it is set again.
        /// </summary>
        [NonSerialized]
        int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);                
            }
        }

        /// <summary>
        /// Computed on each read, so it always reflects the current Uncertainty and K. For example,
        /// with K at 2 the text is "U=", then the uncertainty's text, then ",K=2". A null
        /// Uncertainty gives an empty string, and K is formatted with the current culture.
        /// </summary>
        public string UncertaintyString
        {
            get
            {
                if (this.Uncertainty != null)
                    return string.Format("U={0},K={1}", Uncertainty.ToString(), K);
                else
                    return "";
            }
        }
    }
}
