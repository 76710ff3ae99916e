/*
 * Stores nine polynomial coefficients, A0 through A8, as properties set via SetPropertyValue. It
 * hands out leading slices of them as arrays whose element at index i is coefficient Ai, for
 * polynomials of order eight, six or four.
 */
using System;

namespace Cal2.MetrologyBase.Temperatures 
{
    [Serializable]
    public class PolynomialCoefficient : Windows.Mvvm.SimpleViewModel 
    {
        /// <summary>
        /// The fields are public, so a direct write skips SetPropertyValue and whatever that base
        /// method does for the matching property.
        /// </summary>
        public double _A0;
        public double _A1;
        public double _A2;
        public double _A3;
        public double _A4;
        public double _A5;
        public double _A6;
        public double _A7;
        public double _A8;

        public double A0
        {
            get { return this._A0; }
            // The property name is passed as a string literal rather than the lambda the other
            // classes use. Renaming a property means updating this literal by hand.
            set { this.SetPropertyValue(ref this._A0, value, "A0"); }
        }
        
        public double A1
        {
            get { return this._A1; }
            set { this.SetPropertyValue(ref this._A1, value, "A1"); }
        }
        
        public double A2
        {
            get { return this._A2; }
            set { this.SetPropertyValue(ref this._A2, value, "A2"); }
        }
        
        public double A3
        {
            get { return this._A3; }
            set { this.SetPropertyValue(ref this._A3, value, "A3"); }
        }
        
        public double A4
        {
            get { return this._A4; }
            set { this.SetPropertyValue(ref this._A4, value, "A4"); }
        }
        
        public double A5
        {
            get { return this._A5; }
            set { this.SetPropertyValue(ref this._A5, value, "A5"); }
        }

        public double A6
        {
            get { return this._A6; }
            set { this.SetPropertyValue(ref this._A6, value, "A6"); }
        }
        
        public double A7
        {
            get { return this._A7; }
            set { this.SetPropertyValue(ref this._A7, value, "A7"); }
        }
        
        public double A8
        {
            get { return this._A8; }
            set { this.SetPropertyValue(ref this._A8, value, "A8"); }
        }

        // 获得 八阶多项式 系数
        public double[] GetA8()
        {
            // Builds a new array from the current values on each call, 9 elements here. Editing
            // the array does not change the object.
            return new double[] { A0, A1, A2, A3, A4, A5, A6, A7, A8 };
        }

        // 获得 六阶多项式 系数
        public double[] GetA6()
        {
            // Returns 7 elements, A0 through A6; A7 and A8 are ignored.
            return new double[] { A0, A1, A2, A3, A4, A5, A6 };
        }

        // 获得 四阶多项式 系数
        public double[] GetA4()
        {
            // Returns 5 elements, A0 through A4.
            return new double[] { A0, A1, A2, A3, A4 };
        }
    }
}
