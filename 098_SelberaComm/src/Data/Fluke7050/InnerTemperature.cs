/*
 * Holds one internal temperature reading together with the standard it is checked against and the
 * allowed deviation. The constructor computes the deviation and the pass verdict once, and the
 * property setters are private, so none of these values change after construction.
 */
using System;
using Selbera.Domain.Thermology;


namespace Selbera.Comm.Data.Fluke7050
{
    [Serializable]
    public struct InnerTemperature
    {
        private Temperature _T;
        private Temperature _Diff_T;
        private bool _isPass;
        private Temperature _STD_T;
        private Temperature _MaxDiff_T;
        public InnerTemperature(Temperature t,Temperature std_T,Temperature maxDiff_T )
        {
            this._T = t;
            this._STD_T = std_T;
            this._MaxDiff_T = maxDiff_T;
            this._Diff_T = t - std_T;
            // Passes only when the deviation's magnitude is strictly below the limit and the
            // deviation is in the limit's unit. A deviation exactly equal to the limit fails.
            this._isPass = Math.Abs(this._Diff_T.Value) < maxDiff_T.Value && this._Diff_T.Unit == maxDiff_T.Unit;
        }
        public Temperature T
        {
            get { return _T; }
            private set { _T = value; }
        }
        public Temperature Diff_T
        {
            get { return _Diff_T; }
            private set { _Diff_T = value; }
        }
        public Temperature STD_T
        {
            get { return _STD_T; }
            private set { _STD_T = value; }
        }
        public Temperature MaxDiff_T
        {
            get { return _MaxDiff_T; }
            private set { _MaxDiff_T = value; }
        }
        public bool IsPass
        {
            get { return _isPass; }
            private set { _isPass = value; }
        }
    }
}
