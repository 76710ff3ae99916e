/*
 * Stores one set point's uncertainty as a PhysicalQuantity with a coverage factor K and an
 * identifier. It formats this as expanded text (U with K) or standard text (U divided by K). The
 * Pressure constructor rebuilds the quantity from the pressure's P and SUnit, while the other
 * constructors store the given object as it is. UncertaintyValue is a separate number that neither
 * the constructors nor the text properties touch.
 */
using System;
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    /// <summary>
    /// 设定点不确定度
    /// </summary>
    [Serializable]
    public class SetPointUncertainty : SimpleViewModel
    {
        private PhysicalQuantity _Uncertainty;

        public PhysicalQuantity Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref this._Uncertainty, value, () => this.Uncertainty); }
        }

        private double _UncertaintyValue;

        public double UncertaintyValue
        {
            get { return _UncertaintyValue; }
            set { SetPropertyValue(ref this._UncertaintyValue, value, () => this.UncertaintyValue); }
        }

        public string EUncertaintyString
        {
            get
            {
                // For a double, Equals treats NaN as equal to NaN while == never does, so this
                // test is what keeps a NaN value out of the text; Uncertainty must be set, since
                // it is read without a null check.
                if(!Uncertainty.Value.Equals(double.NaN))
                    return string.Format("U = {0}{1} , K = {2}", Uncertainty.Value, Uncertainty.Unit, K);
                return "";
            }
        }

        public string UncertaintyString
        {
            get 
            {
                // With an uncertainty of 0.5 and K = 2 the text shows u = 0.25 followed by the
                // unit; a K of 0 gives an infinite or NaN figure.
                if (!Uncertainty.Value.Equals(double.NaN))
                    return string.Format("u = {0}{1}", Uncertainty.Value / K, Uncertainty.Unit);
                    return "";
            }
        }

        private double _K;

        public double K
        {
            get { return _K; }
            set { SetPropertyValue(ref this._K, value, () => this.K); }
        }

        private string _UncertaintyID;

        public string UncertaintyID
        {
            get { return _UncertaintyID; }
            set { SetPropertyValue(ref this._UncertaintyID, value, () => this.UncertaintyID); }
        }

        public SetPointUncertainty(Temperature uncertainty, double k, string uncertaintyID)
        {
            Uncertainty = uncertainty;
            this.K = k;
            UncertaintyID = uncertaintyID;
        }

        /// <summary>
        /// uncertaintyID is optional here and in the PhysicalQuantity constructor, defaulting to an
        /// empty string.
        /// </summary>
        public SetPointUncertainty(Pressure uncertainty, double k, string uncertaintyID = "")
        {
            Uncertainty = new PhysicalQuantity(uncertainty.P, uncertainty.SUnit);
            this.K = k;
            UncertaintyID = uncertaintyID;
        }

        public SetPointUncertainty(Humidity uncertainty, double k, string uncertaintyID)
        {
            Uncertainty = uncertainty;
            this.K = k;
            UncertaintyID = uncertaintyID;
        }

        public SetPointUncertainty(PhysicalQuantity uncertainty, double k, string uncertaintyID = "")
        {
            Uncertainty = uncertainty;
            this.K = k;
            UncertaintyID = uncertaintyID;
        }

    }
}
