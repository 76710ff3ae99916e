using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.Temperatures.Conversions.RTD
{
    /// <summary>
    /// CVD Coefficient 參數集合, 範例:
    /// 當 T >= 0
    /// R = Ro * (1 + AT + BT^2)
    /// 
    /// 當 T &lt; 0
    /// R = Ro * (1 + AT + BT^2 + C(T - 10) T^3).
    /// </summary>
    public class CVDCoefficientParams : SimpleViewModel
    {
        /// <summary>
        /// NaN marks a coefficient that has not been entered yet, so it is distinguishable from a
        /// real 0.
        /// </summary>
        double _ParamA = double.NaN;
        double _ParamB = double.NaN;
        double _ParamC = double.NaN;
        double _R0 = double.NaN;
        /// <summary>
        /// Defaults to true, so the negative-range term (C) is included unless the caller turns it
        /// off.
        /// </summary>
        bool _IsWithNegative = true;

        public CVDCoefficientParams()
        {
        }

        public CVDCoefficientParams(bool isWithNegative)
        {
            this.IsWithNegative = isWithNegative;
        }

        /// <summary>
        /// 常數 A.
        /// </summary>
        public double ParamA
        {
            get { return _ParamA; }
            set { SetPropertyValue(ref _ParamA, value, () => ParamA); }
        }

        /// <summary>
        /// 常數 B.
        /// </summary>
        public double ParamB
        {
            get { return _ParamB; }
            set { SetPropertyValue(ref _ParamB, value, () => ParamB); }
        }

        /// <summary>
        /// 常數 C.
        /// </summary>
        public double ParamC
        {
            get { return _ParamC; }
            set { SetPropertyValue(ref _ParamC, value, () => ParamC); }
        }

        /// <summary>
        /// R0 當 T == 0 時的電阻值.
        /// </summary>
        public double R0
        {
            get { return _R0; }
            set { SetPropertyValue(ref _R0, value, () => R0); }
        }

        /// <summary>
        /// 涵蓋 -200～0度C ?
        /// </summary>
        public bool IsWithNegative
        {
            get { return _IsWithNegative; }
            set { SetPropertyValue(ref _IsWithNegative, value, () => IsWithNegative); }
        }
    }
}
