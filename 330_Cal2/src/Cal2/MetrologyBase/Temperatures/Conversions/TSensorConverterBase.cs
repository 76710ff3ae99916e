/*
 * Provides the base class for temperature-sensor converters that map a sensor's electrical output
 * to temperature and back. Subclasses supply the two Celsius-based core methods, EtoT(double) and
 * TtoE(double). The base builds on them: unit-aware wrappers, an inverse solver that bisects TtoE
 * over a temperature interval, and a sensitivity estimate from central differences. Failures are
 * reported with the ERROR_VALUE sentinel, which the wrappers turn into Temperature.Empty or pass
 * through unchanged. Descriptive fields such as the electrical and temperature limits and units
 * are plain properties set by the full constructor.
 */
using System;
using Cal2.Core;
using Selbera.Domain;
using Selbera.Domain.Thermology;

using Cal2.MetrologyBase.Temperatures.Conversions.NTC;
using Cal2.MetrologyBase.Temperatures.Conversions.RTD;
using Cal2.MetrologyBase.Temperatures.Conversions.Arguments;
using Cal2.Windows.Mvvm;
using Cal2.Util;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// TSensor 種類類型的轉換運算基底類別.
    /// </summary>
    public abstract class TSensorConverterBase : ICloneable
    {
        /// <summary>
        /// 轉換過程中發生不可預測的情形時,直接回傳此數值.
        /// </summary>
        public const double ERROR_VALUE = -99999d;

        /// <summary>
        /// The default convergence tolerance for the bisection solver, measured as |TtoE(m) - e| in
        /// electrical units.
        /// </summary>
        public const double DEFAULT_PRECISION_LIMIT = 1E-07d;

        private int _TypeID;

        private string _Name;

        private string _OfficalName;

        private double _EMin;

        private double _EMax;

        private Unit _EUnit;

        private double _TMin;

        private double _TMax;

        private Unit _TUnit;

        private bool _IsConvertible;

        private double _PrecisionLimit;

        /// <summary>
        /// Holds subclass-specific settings; GetSensorDefaultArgs supplies a default for it.
        /// </summary>
        private TSensorConversionArgs _UserArgs;

        public DelegateCommand LoseFocusCommand { get; private set; }

        #region Public 屬性區 ------------------------------
        /// <summary>
        /// Sensor 型號 ID.
        /// </summary>
        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        /// <summary>
        /// Sensor 名稱.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Sensor 型號全名.
        /// </summary>
        public string OfficalName
        {
            get { return _OfficalName; }
            set { _OfficalName = value; }
        }

        /// <summary>
        /// 最小 Sensor 電訊號輸出.
        /// </summary>
        public double EMin
        {
            get { return _EMin; }
            set { _EMin = value; }
        }

        /// <summary>
        /// 最大 Sensor 電訊號輸出.
        /// </summary>
        public double EMax
        {
            get { return _EMax; }
            set { _EMax = value; }
        }

        /// <summary>
        /// Sensor 電訊號單位.
        /// </summary>
        public Unit EUnit
        {
            get { return _EUnit; }
            set { _EUnit = value; }
        }

        /// <summary>
        /// Sensor 最低量測溫度.
        /// </summary>
        public double TMin
        {
            get { return _TMin; }
            set { _TMin = value; }
        }

        /// <summary>
        /// Sensor 最高量測溫度.
        /// </summary>        
        public double TMax
        {
            get { return _TMax; }
            set { _TMax = value; }
        }

        /// <summary>
        /// 量測溫度單位.
        /// </summary>        
        public Unit TUnit
        {
            get { return _TUnit; }
            set { _TUnit = value; }
        }

        /// <summary>
        /// Sensor 是否能夠轉換運算?
        /// </summary>        
        public bool IsConvertible
        {
            get { return _IsConvertible; }
            set { _IsConvertible = value; }
        }

        /// <summary>
        /// Sensor 轉換是否需要額外的設定資訊?
        /// </summary>
        public virtual bool IsCustomArgs 
        {
            get{
                // Returns false here; subclasses that need UserArgs override it.
                return false;
            }
        }

        /// <summary>
        /// 每個Sensor的精度
        /// </summary>
        public double PrecisionLimit
        {
            // This is the stopping tolerance the bisection loop compares against.
            get { return _PrecisionLimit; }
            set { _PrecisionLimit = value; }
        }

        /// <summary>
        /// Sensor 轉換時外界設定的變數.
        /// </summary>
        public TSensorConversionArgs UserArgs
        {
            get { return _UserArgs; }
            set { _UserArgs = value; }
        }
        #endregion


        #region Public 建構式區 ------------------------------
        /// <summary>
        /// 建構式: 建立一個預設轉換原件類型.
        /// </summary>
        public TSensorConverterBase()
        {
            LoseFocusCommand = new DelegateCommand(LoseFocus);
        }

        /// <summary>
        /// 建構式: 建立一個預設轉換原件類型.
        /// </summary>
        public TSensorConverterBase(double precisionLimit = DEFAULT_PRECISION_LIMIT)
        {
            LoseFocusCommand = new DelegateCommand(LoseFocus);
            this.PrecisionLimit = precisionLimit;
        }

        /// <summary>
        /// 建構式: 建立一個指定屬性要的轉換原件類型.
        /// </summary>
        /// <param name="sensorTypeID"></param>
        /// <param name="name"></param>
        /// <param name="officalName"></param>
        /// <param name="eMin"></param>
        /// <param name="eMax"></param>
        /// <param name="TMin"></param>
        /// <param name="TMax"></param>
        /// <param name="temperatureUnit"></param>
        /// <param name="electricalUnit"></param>
        /// <param name="IsConvertible"></param>
        /// <param name="precisionLimit">精度容許最大上限</param>
        public TSensorConverterBase(int sensorTypeID,
            String name,
            String officalName,
            double eMin,
            double eMax,
            Unit electricalUnit,
            double tMin,
            double tMax,
            Unit temperatureUnit,
            bool isConvertible,
            double precisionLimit = DEFAULT_PRECISION_LIMIT)
        {
            this.TypeID = sensorTypeID;
            this.Name = name;
            this.OfficalName = officalName;

            this.EMin = eMin;
            this.EMax = eMax;
            this.TMin = tMin;
            this.TMax = tMax;

            this.TUnit = temperatureUnit;
            this.EUnit = electricalUnit;
            this.IsConvertible = isConvertible;
            this.PrecisionLimit = precisionLimit;
        }
        #endregion

        #region Public 方法區 
        private void LoseFocus()
        {
        }

        /// <summary>
        /// 將 Sensor 的電訊號輸出轉換為 Celcius 量測溫度.
        /// </summary>
        /// <param name="e">指定 Sensor 的電訊號輸出.</param>
        /// <returns>量測溫度.</returns>
        public abstract double EtoT(double e);

        /// <summary>
        /// 將 Sensor 的 Celcius 量測溫度換算成電訊號輸出.
        /// </summary>
        /// <param name="t">指定 Sensor 的量測溫度.</param>
        /// <returns>電訊號輸出.</returns>
        public abstract double TtoE(double t);

        /// <summary>
        /// 將 Sensor 的電訊號輸出轉換量測溫度.
        /// 若電訊號輸出不屬於 Sensor 量測範圍之外, 回傳 Temperature.Empty.
        /// </summary>
        /// <param name="e">指定 Sensor 的電訊號輸出.</param>
        /// <returns>量測溫度.</returns>
        public virtual Temperature EtoT(double e, Unit unit)
        {
            // The double overload must return Celsius, because the result is wrapped as a Celsius
            // Temperature before conversion.
            double temp = this.EtoT(e);
            // The sentinel or an infinite result becomes Temperature.Empty instead of a bogus
            // temperature.
            if (temp == ERROR_VALUE ||double.IsNegativeInfinity(temp) || double.IsPositiveInfinity(temp))
                return Temperature.Empty;
            else
                return new Temperature(temp, TemperatureUnit.C).ToUnit(unit);
        }

        /// <summary>
        /// Inverts TtoE on [lrv, urv] by bisection. The out-of-range test assumes TtoE increases
        /// across the interval, and the method returns ERROR_VALUE when e lies outside [TtoE(lrv),
        /// TtoE(urv)].
        /// </summary>
        internal virtual double EtoT(double e, double lrv, double urv)
        {
            // 用 bisection method 求解
            double t = 0;
            int cnt = 0;
            double lo = lrv;
            double up = urv;
            double m = 0;
            double fLo = 0;
            double fUp = 0;
            double fM = 0;

            // The input and both end values are rounded to 7 decimals so that exact hits on an end
            // of the interval can match the equality tests below.
            e = DecimalDigitsRound.RoundDouble(e, 7);
            fLo = TtoE(lo);
            fLo = DecimalDigitsRound.RoundDouble(fLo, 7);
            fUp = TtoE(up);
            fUp = DecimalDigitsRound.RoundDouble(fUp, 7);
            // A value outside the end outputs cannot be bracketed, so the method gives the
            // sentinel without iterating.
            if (e < fLo || e > fUp)
            {
                t = TSensorConverterBase.ERROR_VALUE;
            }
            else if (e == fLo)
            {
                t = lo;
            }
            else if (e == fUp)
            {
                t = up;
            }
            else
            {
                // The first midpoint is evaluated so the loop is skipped entirely when it already
                // meets the tolerance.
                m = (lo + up) / 2;
                fM = TtoE(m) - e;

                // Stops after 101 halvings at most, or once the output at the midpoint is within
                // PrecisionLimit of e.
                while (cnt <= 100 && Math.Abs(fM) > PrecisionLimit && fM != 0)
                {
                    m = (lo + up) / 2;
                    fM = TtoE(m) - e;
                    fLo = TtoE(lo) - e;
                    fUp = TtoE(up) - e;
                    // Opposite signs at lo and m mean the root lies in [lo, m]. Example: lo = 0
                    // and up = 100 give m = 50; if TtoE(50) - e and TtoE(0) - e differ in sign, up
                    // becomes 50, otherwise lo becomes 50.
                    if (fM * fLo < 0)
                    {
                        up = m;
                    }
                    else
                    {
                        lo = m;
                    }
                    cnt++;
                }
                // If the iterations run out, the result is accepted only when the interval has
                // shrunk until its midpoint equals an end (floating-point resolution); otherwise
                // the sentinel is returned.
                if (cnt > 100)
                {
                    m = (lo + up) / 2;

                    if (m == lo || m == up)
                        t = m;
                    else
                        t = TSensorConverterBase.ERROR_VALUE;
                }
                else
                {
                    t = m;
                }
            }

            return t;
        }

        /// <summary>
        /// 將 Sensor 的量測溫度換算成電訊號輸出.
        /// 所有 Sensor 的量測溫度單位都是 Celcius.
        /// 若量測溫度不屬於 Sensor 量測範圍之外, 回傳 -99999.
        /// 運算結果統一輸出單位都是 Celcius.
        /// </summary>
        /// <param name="t">指定 Sensor 的量測溫度.</param>
        /// <returns>電訊號輸出.</returns>
        public virtual double TtoE(Temperature t)
        {
            // 先轉換為 Celcius 量測溫度再作換算運算.
            Temperature tempT = t.ToUnit(TemperatureUnit.C);
            // The value is first converted to Celsius because every TtoE(double) implementation
            // works in Celsius.
            return this.TtoE(tempT.Value);
        }

        #endregion

        #region Public 工具方法區 ------------------------------
        /// <summary>
        /// Estimates the output change per degree with a central difference: (TtoE(t + 1) - TtoE(t
        /// - 1)) / 2. Example: outputs 10 and 14 give 2. If either side returns ERROR_VALUE, the
        /// result is ERROR_VALUE.
        /// </summary>
        public virtual double DC(double t)
        {
            double dT = ERROR_VALUE;
            double tempT1 = 0;
            double tempT2 = 0;

            tempT1 = TtoE(t - 1);
            tempT2 = TtoE(t + 1);
            if (tempT1 != ERROR_VALUE && tempT2 != ERROR_VALUE)
            {
                dT = (tempT2 - tempT1) / 2;
            }
            double mil = 1;
            dT = dT * mil;
            return dT;
        }

        public virtual double DC(Temperature t)
        {
            // The ±1 step is taken in the caller's unit before converting to Celsius. For a
            // Fahrenheit input, the slope is therefore per °F.
            Temperature tempT1 = new Temperature(t.Value + 1, t.Unit).ToUnit(TemperatureUnit.C);
            Temperature tempT2 = new Temperature(t.Value - 1, t.Unit).ToUnit(TemperatureUnit.C);
            double dT = ERROR_VALUE;
            double eTemp = 0;
            double nTemp = 0;
            nTemp = TtoE(tempT1);
            eTemp = TtoE(tempT2);
            // If either side returns ERROR_VALUE, the sentinel is returned instead of a slope.
            if (eTemp != ERROR_VALUE && nTemp != ERROR_VALUE)
            {
                dT = (nTemp - eTemp) / 2;
            }

            double mil = 1;
            dT = dT * mil;
            return dT;
        }

        /// <summary>
        /// 取得指定 Sensor 的預設轉換參數.
        /// </summary>
        /// <returns>轉換參數.</returns>
        public virtual TSensorConversionArgs GetSensorDefaultArgs()
        {
            // Returns null unless a subclass overrides it, so callers must handle a missing
            // default.
            return null;
        }
        
        public object Clone()
        {
            // Copying is handed to CloneHelper.CloneObject.
            return CloneHelper.CloneObject(this);
        }

        #endregion

        public override string ToString()
        {
            // A null or empty Name gives an empty string, never null.
            if (String.IsNullOrEmpty(this.Name))
                return String.Empty;

            return this.Name;
        }
    }
}
