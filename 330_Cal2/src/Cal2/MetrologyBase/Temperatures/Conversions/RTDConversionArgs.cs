/*
 * Holds user-supplied conversion settings. The abstract base keeps the temperature range and unit,
 * and RTDConversionArgs adds R0 and the Callendar–Van Dusen coefficients a, b and c. Each property
 * reads and writes its field directly with no checks, so callers must supply consistent values.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    #region helper classes
    
    #region CVD
    /// <summary>
    /// 温度与电阻转换常数设置（定CVD系数）类
    /// </summary>
    public class RTDConversionArgs:TSensorConversionArgs
    {
        #region Fields Implementation
        /// <summary>
        /// The backing fields are public, so writing either the field or its property changes the
        /// same value.
        /// </summary>
        public double _R0;
        /// <summary>
        /// 电阻参数a
        /// </summary>
        public double _a;
        /// <summary>
        /// 电阻参数b
        /// </summary>
        public double _b;
        /// <summary>
        /// 电阻参数c
        /// </summary>
        public double _c;
        #endregion

        #region  Properties Implementation
        /// <summary>
        /// 电阻R0
        /// </summary>
        public double R0
        {
            get { return _R0; }
            set { _R0 = value; }
        }
        /// <summary>
        /// 电阻参数a
        /// </summary>
        public double a
        {
            get { return _a; }
            set { _a = value; }
        }
        /// <summary>
        /// 电阻参数b
        /// </summary>
        public double b
        {
            get { return _b; }
            set { _b = value; }
        }
        /// <summary>
        /// 电阻参数c
        /// </summary>
        public double c
        {
            get { return _c; }
            set { _c = value; }
        }
        #endregion

    }
    #endregion
    #region TSensorConverterArgs
    /// <summary>
    /// 温度与电阻转换常数设置类简历辅助基类
    /// </summary>
    public abstract class TSensorConversionArgs
    {
        #region Members
        private double _TMin;
        private double _TMax;
        private Unit _TUnit;
        public double TMin
        {
            get { return _TMin; }
            set { _TMin = value; }
        }
        public double TMax
        {
            get { return _TMax; }
            set { _TMax = value; }
        }
        public Unit TUnit
        {
            get { return _TUnit; }
            set { _TUnit = value; }
        }
        /// <summary>
        /// The constructor is protected, so only derived settings classes such as RTDConversionArgs
        /// can be created.
        /// </summary>
        protected TSensorConversionArgs()
        {
        }
        #endregion
    }
    #endregion
    #endregion

}
