/*
 * Defines two bindable holders of NTC thermistor conversion settings, both deriving from
 * SimpleViewModel. Every property setter goes through SetPropertyValue with a lambda naming the
 * property, so each change passes through the view-model base's change handling.
 * NTCCoefficientParams holds the model flags, a reference temperature and resistance, a Beta
 * value, and an observable list of index/coefficient pairs. CoefficientCalculator holds the flags,
 * a polynomial order and the reference pair, and Copy produces a separate duplicate of it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.Temperatures.Conversions.NTC
{
    [Serializable]
    public class NTCCoefficientParams : SimpleViewModel
    {
        bool _IsPolynomial;
        bool _IsSteinhartHart;
        /// <summary>
        /// Starts as an empty list rather than null. Each entry pairs an int key with a double
        /// coefficient.
        /// </summary>
        ObservableCollection<KeyValuePair<int, double>> _Parameters = new ObservableCollection<KeyValuePair<int, double>>();

        double _Tn;
        double _Rn;
        double _Beta;

        public NTCCoefficientParams()
        {

        }

        /// <summary>
        /// Nothing here keeps the two flags exclusive; both can be true or both false.
        /// </summary>
        public NTCCoefficientParams(bool isPolynomial, bool isSteinhartHart)
        {
            this.IsPolynomial = isPolynomial;
            this.IsSteinhartHart = isSteinhartHart;
        }

        public bool IsPolynomial
        {
            get { return _IsPolynomial; }
            set { this.SetPropertyValue(ref _IsPolynomial, value, () => IsPolynomial); }
        }

        public bool IsSteinhartHart
        {
            get { return _IsSteinhartHart; }
            set { this.SetPropertyValue(ref _IsSteinhartHart, value, () => IsSteinhartHart); }
        }

        public ObservableCollection<KeyValuePair<int, double>> Parameters
        {
            get { return _Parameters; }
            // Setting this replaces the whole list object, so code holding the old reference keeps
            // seeing the old list.
            set { this.SetPropertyValue(ref _Parameters, value, () => Parameters); }
        }

        public double Tn
        {
            get { return _Tn; }
            set { this.SetPropertyValue(ref _Tn, value, () => Tn); }
        }

        public double Rn
        {
            get { return _Rn; }
            set { this.SetPropertyValue(ref _Rn, value, () => Rn); }
        }

        public double Beta
        {
            get { return _Beta; }
            set { SetPropertyValue(ref _Beta, value, () => Beta); }
        }
    }

    [Serializable()]
    public class CoefficientCalculator : SimpleViewModel
    {
        bool _IsPolynomial;
        bool _IsSteinhartHart;

        /// <summary>
        /// Stored as given; no range check is made on the order.
        /// </summary>
        int _PolynomialOrder;

        double _Rn;
        double _Tn;

        public bool IsPolynomial
        {
            get { return _IsPolynomial; }
            set { SetPropertyValue(ref _IsPolynomial, value, () => IsPolynomial); }
        }

        public bool IsSteinhartHart
        {
            get { return _IsSteinhartHart; }
            set { SetPropertyValue(ref _IsSteinhartHart, value, () => IsSteinhartHart); }
        }

        public int PolynomialOrder
        {
            get { return _PolynomialOrder; }
            set { SetPropertyValue(ref _PolynomialOrder, value, () => PolynomialOrder); }
        }

        public double Rn
        {
            get { return _Rn; }
            set { SetPropertyValue(ref _Rn, value, () => Rn); }
        }

        public double Tn
        {
            get { return _Tn; }
            set { SetPropertyValue(ref _Tn, value, () => Tn); }
        }

        public CoefficientCalculator Copy()
        {
            // Values are copied through the setters. All copied members are value types, so the
            // new object shares no state with this one.
            CoefficientCalculator newOne = new CoefficientCalculator();
            newOne.IsPolynomial = this.IsPolynomial;
            newOne.IsSteinhartHart = this.IsSteinhartHart;
            newOne.PolynomialOrder = this.PolynomialOrder;
            newOne.Rn = this.Rn;
            newOne.Tn = this.Tn;

            return newOne;
        }
    }
}
