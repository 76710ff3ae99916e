/*
 * Holds a catalogue of glass liquid thermometer types as value records, built once by the static
 * constructor into three static lists that callers read through ObservableCollection copies. Each
 * record keeps a measuring range, division value, immersion depth and tolerances. The GB- and COK-
 * entries also carry calibration points, which the ten-argument constructor splits into one group
 * per tolerance at the tolerance deviation points. The eight-argument constructor builds the
 * general-product entries, which carry a liquid name instead of a code and have no calibration
 * points or groups. Both constructors derive the immersion mode from whether the depth is zero and
 * format the tolerances as strings, so whole numbers gain a trailing .0.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度计类
    /// </summary>
    [System.Serializable()]
    public struct GlassLiquidThermometerType
    {
        #region 字段
        /// <summary>
        /// Sequence number inside its own list. The general and oil lists run from 1 upward without
        /// gaps, but the coking list jumps from 14 to 20, so the ID is not a position in any list.
        /// </summary>
        private int _ID;
		/// <summary>
		/// 类型编号
		/// </summary>
		private string _Number;
		/// <summary>
		/// 计量单位
		/// </summary>
		private string _Unit;
		/// <summary>
		/// 量程下限
		/// </summary>
		private double _LRV;
		/// <summary>
		/// 量程上限
		/// </summary>
		private double _URV;
		/// <summary>
		/// 最小分度值（数显温度计分辨率）
		/// </summary>
		private double _Resolution;
		/// <summary>
		/// 浸没深度
		/// </summary>
		private double _ImmersionDepth;
		/// <summary>
		/// 浸没模式
		/// </summary>
		private ThermometerImmersionMode _ImmersionMode;
		/// <summary>
		/// 感温液体
		/// </summary>
		private string _ThermalFluid;
		/// <summary>
		/// 检定点
		/// </summary>
		private double[] _CalibrationPoints;
		/// <summary>
		/// 按误差点划分的检定点
		/// </summary>
		private double[][] _CalibrationPointsDividedByTol;
		/// <summary>
		/// 按误差点划分的检定点字符串
		/// </summary>
		private string[] _CalibrationPointsDividedByTolString;
		/// <summary>
		/// 误差限
		/// </summary>
		private double[] _Tolerance;
		/// <summary>
		/// 误差限字符串
		/// </summary>
		private string[] _ToleranceString;
		/// <summary>
		/// 误差点
		/// </summary>
		private double[] _ToleranceDeviationPoints;
        /// <summary>
        /// 通用产品温度计
        /// </summary>
        private static List<GlassLiquidThermometerType> _GeneralProductThermometer;
        /// <summary>
        /// 油品分析计量温度计
        /// </summary>
        private static List<GlassLiquidThermometerType> _OilProductThermometer;
        /// <summary>
        /// 焦化原料及制品温度计
        /// </summary>
        private static List<GlassLiquidThermometerType> _CokingProductThermometer;
        #endregion

        #region 属性
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Holds the GB- or COK- code for entries from the ten-argument constructor and the fixed
        /// text General for entries from the eight-argument one.
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
        /// <summary>
        /// Every entry in the three lists passes the Celsius sign, and nothing in this type
        /// converts between units.
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }
        /// <summary>
        /// LRV and URV are stored as given; neither constructor checks that LRV is below URV, or
        /// that calibration points fall between them, and several oil entries, such as GB-20, list
        /// 0 alongside points near their range.
        /// </summary>
        public double LRV
        {
            get { return _LRV; }
            set { _LRV = value; }
        }
        public double URV
        {
            get { return _URV; }
            set { _URV = value; }
        }
        /// <summary>
        /// Filled from the Interval constructor argument; the general list passes values from 0.01
        /// to 5.0.
        /// </summary>
        public double Resolution
        {
            get { return _Resolution; }
            set { _Resolution = value; }
        }
        /// <summary>
        /// A depth of exactly 0 is what makes both constructors choose FullThermometer; any other
        /// value, such as the 50 used in the general list, gives PartialThermometer.
        /// </summary>
        public double ImmersionDepth
        {
            get { return _ImmersionDepth; }
            set { _ImmersionDepth = value; }
        }
        /// <summary>
        /// Setting this or ImmersionDepth after construction does not update the other, because the
        /// link between them is made only inside the constructors.
        /// </summary>
        public ThermometerImmersionMode ImmersionMode
        {
            get { return _ImmersionMode; }
            set { _ImmersionMode = value; }
        }
        /// <summary>
        /// Empty for GB and COK entries; for general entries it holds one of the three localized
        /// liquid names read in the static constructor.
        /// </summary>
        public string ThermalFluid
        {
            get { return _ThermalFluid; }
            set { _ThermalFluid = value; }
        }
        /// <summary>
        /// The splitting step in the ten-argument constructor reads these in order and expects them
        /// ascending; general entries hold an empty array.
        /// </summary>
        public double[] CalibrationPoints
        {
            get { return _CalibrationPoints; }
            set { _CalibrationPoints = value; }
        }
        /// <summary>
        /// One inner array per tolerance, where group k holds the calibration points judged against
        /// Tolerance[k]. General entries have the outer array sized to the tolerance count, but
        /// every element is left null.
        /// </summary>
        public double[][] CalibrationPointsDividedByTol
        {
            get { return _CalibrationPointsDividedByTol; }
            set { _CalibrationPointsDividedByTol = value; }
        }
        /// <summary>
        /// Same grouping as CalibrationPointsDividedByTol with each group joined by comma and
        /// space, for example "-20, 0, 50, 100" and "150" for GB-1. Elements are null for general
        /// entries.
        /// </summary>
        public string[] CalibrationPointsDividedByTolString
        {
            get { return _CalibrationPointsDividedByTolString; }
            set { _CalibrationPointsDividedByTolString = value; }
        }
        /// <summary>
        /// Ordered to match the groups, so it needs at least one more entry than
        /// ToleranceDeviationPoints. Every entry in these lists has exactly one more; GB-31, for
        /// instance, has three tolerances for its two deviation points.
        /// </summary>
        public double[] Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }
        /// <summary>
        /// Text forms of Tolerance built by the constructors: 2 becomes "2.0", while 0.2 stays
        /// "0.2".
        /// </summary>
        public string[] ToleranceString
        {
            get { return _ToleranceString; }
            set { _ToleranceString = value; }
        }
        /// <summary>
        /// Boundaries between tolerance groups, in ascending order, and empty when one tolerance
        /// covers all calibration points. For GB-3, the points 150 and 250 split 0, 100, 200, 300
        /// into {0, 100}, {200} and {300}.
        /// </summary>
        public double[] ToleranceDeviationPoints
        {
            get { return _ToleranceDeviationPoints; }
            set { _ToleranceDeviationPoints = value; }
        }

        /// <summary>
        /// The three static lists are public and settable. The static constructor fills each one
        /// once, and replacing a list later changes what the matching Get method copies from then
        /// on.
        /// </summary>
        public static List<GlassLiquidThermometerType> GeneralProductThermometer
        {
            get { return _GeneralProductThermometer; }
            set { _GeneralProductThermometer = value; }
        }
        
        public static List<GlassLiquidThermometerType> OilProductThermometer
        {
            get { return _OilProductThermometer; }
            set { _OilProductThermometer = value; }
        }
        public static List<GlassLiquidThermometerType> CokingProductThermometer
        {
            get { return _CokingProductThermometer; }
            set { _CokingProductThermometer = value; }
        }
        #endregion

        /// <summary>
        /// Runs once before the type is first used, so the three liquid names are fetched from
        /// LanguageHelper only at that moment. Entries built here keep those strings even if the
        /// language changes later.
        /// </summary>
        static GlassLiquidThermometerType()
        {
            string cglf = LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_ORGANICLIQUID");
            string sggj= LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURYALLOY");
            string ggj= LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURY");
           
            // Eight-argument rows: ID, liquid name, unit, LRV, URV, division value, immersion
            // depth and a single tolerance. Depths written as 00 give full immersion, and 50 gives
            // partial.
            GeneralProductThermometer = new List<GlassLiquidThermometerType>
            {
                #region 
                new GlassLiquidThermometerType(1,cglf,"℃",-100,-60,0.1,00, new double[] { 1}),
				new GlassLiquidThermometerType(2,cglf,"℃",-100,-60,0.2,00, new double[] { 1}),
                new GlassLiquidThermometerType(3,cglf,"℃",-100,-60,0.5,00, new double[] { 1.50}),
				new GlassLiquidThermometerType(4,cglf,"℃",-100,-60,0.5,50, new double[] { 2}),
				new GlassLiquidThermometerType(5,cglf,"℃",-100,-60,1.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(6,cglf,"℃",-100,-60,1.0,50, new double[] { 2.50}),
                new GlassLiquidThermometerType(7,cglf,"℃",-60,-30,0.1,00, new double[] { 0.60}),
				new GlassLiquidThermometerType(8,cglf,"℃",-60,-30,0.2,00, new double[] { 0.80}),
				new GlassLiquidThermometerType(9,cglf,"℃",-60,-30,0.5,00, new double[] { 1.00}),
				new GlassLiquidThermometerType(10,cglf,"℃",-60,-30,0.5,50, new double[] { 1.50}),
				new GlassLiquidThermometerType(11,cglf,"℃",-60,-30,1.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(12,cglf,"℃",-60,-30,1.0,50, new double[] { 2.50}),
				new GlassLiquidThermometerType(13,cglf,"℃",-30, 100,0.1,00, new double[] { 0.40}),
                new GlassLiquidThermometerType(14,cglf,"℃",-30, 100,0.2,00, new double[] { 0.50}),
				new GlassLiquidThermometerType(15,cglf,"℃",-30, 100,0.5,00, new double[] { 0.50}),
				new GlassLiquidThermometerType(16,cglf,"℃",-30, 100,0.5,50, new double[] { 1}),
				new GlassLiquidThermometerType(17,cglf,"℃",-30, 100,1.0,00, new double[] { 1}),
				new GlassLiquidThermometerType(18,cglf,"℃",-30, 100,1.0,50, new double[] { 1.50}),
				new GlassLiquidThermometerType(19,cglf,"℃",-30, 100,2.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(20,cglf,"℃",-30, 100,2.0,50, new double[] { 3}),
				new GlassLiquidThermometerType(21,cglf,"℃",100, 200,1.0,00, new double[] { 1.50}),
				new GlassLiquidThermometerType(22,cglf,"℃",100, 200,1.0,50, new double[] { 2}),
				new GlassLiquidThermometerType(23,cglf,"℃",100, 200,2.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(24,cglf,"℃",100, 200,2.0,50, new double[] { 3}),
				new GlassLiquidThermometerType(25,sggj,"℃",-60,-30,0.1,00, new double[] { 0.30}),
				new GlassLiquidThermometerType(26,sggj,"℃",-60,-30,0.2,00, new double[] { 0.40}),
				new GlassLiquidThermometerType(27,sggj,"℃",-60,-30,0.5,00, new double[] { 1}),
				new GlassLiquidThermometerType(28,sggj,"℃",-60,-30,1.0,00, new double[] { 1}),
				new GlassLiquidThermometerType(29,ggj,"℃",-30, 100,0.1,00, new double[] { 0.20}),
				new GlassLiquidThermometerType(30,ggj,"℃",-30, 100,0.1,50, new double[] { 1}),
				new GlassLiquidThermometerType(31,ggj,"℃",-30, 100,0.2,00, new double[] { 0.30}),
				new GlassLiquidThermometerType(32,ggj,"℃",-30, 100,0.2,50, new double[] { 1}),
				new GlassLiquidThermometerType(33,ggj,"℃",-30, 100,0.5,00, new double[] { 0.50}),
				new GlassLiquidThermometerType(34,ggj,"℃",-30, 100,0.5,50, new double[] { 1}),
				new GlassLiquidThermometerType(35,ggj,"℃",-30, 100,1.0,00, new double[] { 1}),
				new GlassLiquidThermometerType(36,ggj,"℃",-30, 100,1.0,50, new double[] { 1.50}),
				new GlassLiquidThermometerType(37,ggj,"℃",-30, 100,2.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(38,ggj,"℃",-30, 100,2.0,50, new double[] { 3}),
				new GlassLiquidThermometerType(39,ggj,"℃", 0, 100,0.01,00, new double[] { 0.050}),
				new GlassLiquidThermometerType(40,ggj,"℃", 0, 100,0.01,50, new double[] { 0.10}),
				new GlassLiquidThermometerType(41,ggj,"℃", 0, 100,0.02,00, new double[] { 0.080}),
				new GlassLiquidThermometerType(42,ggj,"℃", 0, 100,0.02,50, new double[] { 0.10}),
				new GlassLiquidThermometerType(43,ggj,"℃", 0, 100,0.05,00, new double[] { 0.10}),
				new GlassLiquidThermometerType(44,ggj,"℃", 0, 100,0.05,50, new double[] { 0.15}),
				new GlassLiquidThermometerType(45,ggj,"℃", 100, 150, 0.05,00, new double[] { 0.15}),
				new GlassLiquidThermometerType(46,ggj,"℃", 100, 150, 0.05,50, new double[] { 0.20}),
				new GlassLiquidThermometerType(47,ggj,"℃", 100, 200,0.1,00, new double[] { 0.40}),
				new GlassLiquidThermometerType(48,ggj,"℃", 100, 200,0.2,00, new double[] { 0.40}),
				new GlassLiquidThermometerType(49,ggj,"℃", 100, 200,0.2,50, new double[] { 1.50}),
				new GlassLiquidThermometerType(50,ggj,"℃", 100, 200,0.5,00, new double[] { 1.00}),
				new GlassLiquidThermometerType(51,ggj,"℃", 100, 200,0.5,50, new double[] { 1.50}),
				new GlassLiquidThermometerType(52,ggj,"℃", 100, 200,1.0,00, new double[] { 1.50}),
				new GlassLiquidThermometerType(53,ggj,"℃", 100, 200,2.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(54,ggj,"℃", 100, 200,2.0,50, new double[] { 3}),
				new GlassLiquidThermometerType(55,ggj,"℃", 200, 300,0.1,00, new double[] { 0.60}),
				new GlassLiquidThermometerType(56,ggj,"℃", 200, 300,0.2,00, new double[] { 0.60}),
				new GlassLiquidThermometerType(57,ggj,"℃", 200, 300,0.5,00, new double[] { 1}),
				new GlassLiquidThermometerType(58,ggj,"℃", 200, 300,1.0,00, new double[] { 1.50}),
				new GlassLiquidThermometerType(59,ggj,"℃", 200, 300,2.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(60,ggj,"℃", 200, 300,2.0,50, new double[] { 3}),
				new GlassLiquidThermometerType(61,ggj,"℃", 200, 300,5.0,00, new double[] { 5}),
				new GlassLiquidThermometerType(62,ggj,"℃", 200, 300,5.0,50, new double[] { 7.50}),
				new GlassLiquidThermometerType(63,ggj,"℃", 300, 400,0.2,00, new double[] { 1}),
				new GlassLiquidThermometerType(64,ggj,"℃", 300, 400,0.5,00, new double[] { 1.50}),
				new GlassLiquidThermometerType(65,ggj,"℃", 300, 400,1.0,00, new double[] { 2}),
				new GlassLiquidThermometerType(66,ggj,"℃", 300, 400,2.0,00, new double[] { 4}),
				new GlassLiquidThermometerType(67,ggj,"℃", 300, 400,2.0,50, new double[] { 6}),
				new GlassLiquidThermometerType(68,ggj,"℃", 300, 400,5.0,00, new double[] { 10}),
				new GlassLiquidThermometerType(69,ggj,"℃", 300, 400,5.0,50, new double[] { 12}),
				new GlassLiquidThermometerType(70,ggj,"℃", 400, 500,0.2,00, new double[] { 1.20}),
				new GlassLiquidThermometerType(71,ggj,"℃", 400, 500,0.5,00, new double[] { 2}),
				new GlassLiquidThermometerType(72,ggj,"℃", 400, 500,1.0,00, new double[] { 3}),
				new GlassLiquidThermometerType(73,ggj,"℃", 400, 500,2.0,00, new double[] { 4}),
				new GlassLiquidThermometerType(74,ggj,"℃", 400, 500,2.0,50, new double[] { 6}),
				new GlassLiquidThermometerType(75,ggj,"℃", 400, 500,5.0,00, new double[] { 10}),
				new GlassLiquidThermometerType(76,ggj,"℃", 400, 500,5.0,50, new double[] { 12}),
				new GlassLiquidThermometerType(77,ggj,"℃", 500, 600,2.0,00, new double[] { 6}),
				new GlassLiquidThermometerType(78,ggj,"℃", 500, 600,2.0,50, new double[] { 8}),
				new GlassLiquidThermometerType(79,ggj,"℃", 500, 600,5.0,00, new double[] { 10}),
				new GlassLiquidThermometerType(80,ggj,"℃", 500, 600,5.0,50, new double[] { 15}),
                #endregion
            };

           
            // Ten-argument rows: ID, GB- code, unit, LRV, URV, division value, immersion depth,
            // calibration points, tolerances and deviation points. Each row's ID matches the
            // number in its code, and an empty deviation array keeps all calibration points in one
            // group.
            OilProductThermometer = new List<GlassLiquidThermometerType>
            {
                #region             
                new GlassLiquidThermometerType(1, "GB-1", "℃", -30, 170, 1, 55, new double[] { -20, 0, 50, 100, 150 }, new double[] { 1, 2 }, new double[] { 125 }),
                new GlassLiquidThermometerType(2, "GB-2", "℃", 100, 300, 1, 55, new double[] { 100, 150, 200, 250, 300}, new double[] { 2, 3 }, new double[] { 225 }),
                new GlassLiquidThermometerType(3, "GB-3", "℃", 0, 360, 1, 45, new double[] { 0, 100, 200, 300 }, new double[] { 1, 2, 3 }, new double[] { 150, 250 }),
                new GlassLiquidThermometerType(4, "GB-4", "℃", 0, 360, 1, 45, new double[] { 0, 100, 200, 300 }, new double[] { 1, 2, 3 }, new double[] { 150, 250 }),
                new GlassLiquidThermometerType(5, "GB-5", "℃", -6, 400, 2, 25, new double[] { 0, 100, 200, 300, 370 }, new double[] { 2, 4 }, new double[] { 250 }),
                new GlassLiquidThermometerType(6, "GB-6", "℃", 0, 60, 0.5, 90, new double[] { 0, 20, 40, 50 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(7, "GB-7", "℃", 50, 110, 0.5, 90, new double[] { 50, 80, 100 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(8, "GB-8", "℃", 1, 27, 0.1, 90, new double[] { 20, 25 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(9, "GB-9", "℃", 98, 102, 0.1, 0, new double[] { 100 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(10, "GB-10", "℃", 78, 82, 0.1, 0, new double[] { 80 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(11, "GB-11", "℃", 48, 52, 0.1, 0, new double[] { 50 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(12, "GB-12", "℃", 38, 42, 0.1, 0, new double[] { 40 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(13, "GB-13", "℃", 18, 22, 0.1, 0, new double[] { 20 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(14, "GB-14", "℃", -2, 2, 0.1, 0, new double[] { 0 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(15, "GB-15", "℃", -22, -18, 0.1, 0, new double[] { -20 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(16, "GB-16", "℃", -32, -28, 0.1, 0, new double[] { -30 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(17, "GB-17", "℃", -42, -38, 0.1, 0, new double[] { -40 }, new double[] { 0.4 }, new double[] { }),
                new GlassLiquidThermometerType(18, "GB-18", "℃", -52, -48, 0.1, 0, new double[] { -50 }, new double[] { 0.4 }, new double[] { }),
                new GlassLiquidThermometerType(19, "GB-19", "℃", -62, -58, 0.1, 0, new double[] { -60 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(20, "GB-20", "℃", 58.6, 61.4, 0.05, 0, new double[] { 0, 60, 61 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(21, "GB-21", "℃", 133.6, 136.4, 0.05, 0, new double[] { 0, 135, 136 }, new double[] { 0.15 }, new double[] { }),
                new GlassLiquidThermometerType(22, "GB-22", "℃", -45, -35, 0.1, 0, new double[] { -45, -40, -35 }, new double[] { 0.4 }, new double[] { }),
                new GlassLiquidThermometerType(23, "GB-23", "℃", -35, -25, 0.1, 0, new double[] { -35, -30, -25 }, new double[] { 0.4 }, new double[] { }),
                new GlassLiquidThermometerType(24, "GB-24", "℃", -25, -15, 0.1, 0, new double[] { -25, -20, -15 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(25, "GB-25", "℃", -15, -5, 0.1, 0, new double[] { -15, -10, -5 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(26, "GB-26", "℃", 0, 150, 1, 0, new double[] { 0, 50, 100, 150 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(27, "GB-27", "℃", 100, 250, 1, 0, new double[] { 100, 150, 200, 250 }, new double[] { 2, 3 }, new double[] { 225 }),
                new GlassLiquidThermometerType(28, "GB-28", "℃", -5, 300, 1, 76, new double[] { 0, 50, 100, 150, 200, 250, 300}, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(29, "GB-29", "℃", -5, 400, 1, 76, new double[] { 0, 100, 200, 300, 400 }, new double[] { 1, 1.5 }, new double[] { 350 }),
                new GlassLiquidThermometerType(30, "GB-30", "℃", -30, 60, 1, 150, new double[] { -20, 0, 50 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(31, "GB-31", "℃", -80, 60, 1, 75, new double[] { -60, -40, -20, 0, 50}, new double[] { 3, 2, 1 }, new double[] { -50, 25 }),
                new GlassLiquidThermometerType(32, "GB-32", "℃", -60, 60, 1, 75, new double[] { -50, -40, -20, 0, 50 }, new double[] { 1.5, 1 }, new double[] { 25 }),
                new GlassLiquidThermometerType(33, "GB-33", "℃", 20, 100, 0.5, 0, new double[] { 25, 50, 75, 100 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(34, "GB-34", "℃", 38, 82, 0.1, 79, new double[] { 40, 50, 60, 70, 80 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(35, "GB-35", "℃", 32, 127, 0.2, 79, new double[] { 40, 60, 80, 100, 120 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(36, "GB-36", "℃", -80, 20, 1, 76, new double[] { -70, -35, 0, 20 }, new double[] { 2, 1 }, new double[] { -18 }),
                new GlassLiquidThermometerType(37, "GB-37", "℃", -38, 50, 1, 108, new double[] { -35, 0, 50 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(38, "GB-38", "℃", -80, 20, 0.5, 0, new double[] { -75, -60, -40, 0 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(39, "GB-39", "℃", -37, 2, 0.2, 100, new double[] { -35, -20, 0 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(40, "GB-40", "℃", -54, -15, 0.2, 100, new double[] { -50, -30, -15 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(41, "GB-41", "℃", 4, 6, 0.02, 0, new double[] { 0, 4, 5, 6 }, new double[] { 0.04 }, new double[] { }),
								
                new GlassLiquidThermometerType(42, "GB-42", "℃", 30, 180, 0.5, 0, new double[] { 30, 80, 120, 180 }, new double[] { 0.5, 1 }, new double[] { 100 }),
                new GlassLiquidThermometerType(43, "GB-43", "℃", -38, 30, 0.5, 250, new double[] { -30, 0, 30 }, new double[] { 1, 0.5 }, new double[] { -15 }),
                new GlassLiquidThermometerType(44, "GB-44", "℃", 0, 360, 1, 0, new double[] { 0, 50, 100, 150, 200, 250, 300 }, new double[] { 1, 2, 3 }, new double[] { 75, 225 }),
                new GlassLiquidThermometerType(45, "GB-45", "℃", 0, 360, 1, 0, new double[] { 0, 50, 100, 150, 200, 250, 300 }, new double[] { 1, 2, 3 }, new double[] { 75, 225 }),
                new GlassLiquidThermometerType(46, "GB-46", "℃", -2, 300, 1, 0, new double[] { 0, 50, 100, 150, 200, 250, 300 }, new double[] { 0.5, 1 }, new double[] { 175 }),
                new GlassLiquidThermometerType(47, "GB-47", "℃", -2, 400, 1, 0, new double[] { 0, 100, 200, 300, 370}, new double[] { 1, 0.5 }, new double[] { 335 }),
                new GlassLiquidThermometerType(48, "GB-48", "℃", -20, 102, 0.2, 0, new double[] { -20, -10, 0, 10, 20, 30, 40, 50, 60, 70 }, new double[] { 0.15 }, new double[] { }),
                new GlassLiquidThermometerType(49, "GB-49", "℃", -20, 150, 1, 76, new double[] { -20, 0, 50, 100, 150 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(50, "GB-50", "℃", -50, 5, 0.2, 35, new double[] { -46, -32, -18, 0 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(51, "GB-51", "℃", 95, 155, 0.2, 0, new double[] { 0, 100, 110, 130, 150 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(52, "GB-52", "℃", 155, 170, 0.5, 0, new double[] { 155, 163, 170 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(53, "GB-53", "℃", 100, 115, 0.5, 0, new double[] { 100, 115 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(54, "GB-54", "℃", 34, 42, 0.1, 0, new double[] { 38, 41 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(55, "GB-55", "℃", 40, 70, 0.1, 0, new double[] { 0, 40, 50, 60, 70 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(56, "GB-56", "℃", -1, 105, 0.5, 0, new double[] { 0, 50, 100 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(57, "GB-57", "℃", 80, 100, 0.1, 76, new double[] { 80, 90, 100 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(58, "GB-58", "℃", 72, 126, 0.2, 100, new double[] { 75, 90, 105, 125 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(59, "GB-59", "℃", 98, 152, 0.2, 100, new double[] { 100, 115, 130, 150 }, new double[] { 0.3 }, new double[] { }),
                new GlassLiquidThermometerType(60, "GB-60", "℃", 95, 103, 0.1, 0, new double[] { 99, 102 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(61, "GB-61", "℃", 165, 180, 0.5, 0, new double[] { 165, 170, 180 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(62, "GB-62", "℃", 145, 160, 0.5, 0, new double[] { 145, 150, 160 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(63, "GB-63", "℃", 130, 145, 0.5, 0, new double[] { 130, 135, 145 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(64, "GB-64", "℃", 195, 205, 0.1, 100, new double[] { 195, 205 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(65, "GB-65", "℃", -5, 25, 0.1, 0, new double[] { 0, 10, 20 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(66, "GB-66", "℃", 20, 45, 0.1, 0, new double[] { 20, 30, 40 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(67, "GB-67", "℃", 40, 65, 0.1, 0, new double[] { 40, 50, 60 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(68, "GB-68", "℃", -1, 38, 0.1, 0, new double[] { 0, 10, 20, 30, 35 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(69, "GB-69", "℃", -15, 45, 0.2, 0, new double[] { -15, 0, 15, 30, 45 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(70, "GB-70", "℃", -37, 21, 0.5, 76, new double[] { -35, -18, 0, 20 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(71, "GB-71", "℃", 25, 55, 0.1, 0, new double[] { 0, 25, 35, 45, 55 }, new double[] { 0.1 }, new double[] { }),
                new GlassLiquidThermometerType(72, "GB-72", "℃", -34, 52, 0.5, 0, new double[] { -30, 0, 25, 45 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(73, "GB-73", "℃", -16, 82, 0.5, 0, new double[] { 0, 25, 55, 80 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(74, "GB-74", "℃", 50, 240, 1, 0, new double[] { 50, 100, 200, 240}, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(75, "GB-75", "℃", -38, 42, 0.2, 50, new double[] { -35, -20, 0, 20, 40 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(76, "GB-76", "℃", 25, 105, 0.2, 50, new double[] { 25, 50, 75, 100 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(77, "GB-77", "℃", 90, 170, 0.2, 50, new double[] { 100, 130, 160 }, new double[] { 0.4 }, new double[] { }),
                #endregion
            };

            // Same ten-argument layout with COK codes. IDs jump from 14 to 20, and every row has
            // one tolerance and no deviation points, so each keeps all its calibration points in a
            // single group.
            CokingProductThermometer = new List<GlassLiquidThermometerType>
            {
                #region             
                new GlassLiquidThermometerType(1, "COK1C", "℃", 4, 6, 0.02, 0, new double[] { 0, 4, 5, 6 }, new double[] { 0.04 }, new double[] { }),
                new GlassLiquidThermometerType(2, "COK2C", "℃", 0, 50, 0.1, 0, new double[] { 0, 10, 20, 30, 40, 50 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(3, "COK3C", "℃", 55, 85, 0.1, 0, new double[] { 55, 65, 75, 85 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(4, "COK4C", "℃", 70, 990, 0.1, 0, new double[] { 70, 80, 90 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(5, "COK5C", "℃", 100, 120, 0.1, 0, new double[] { 100, 110, 120 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(6, "COK6C", "℃", 125, 150, 0.1, 0, new double[] { 125, 135, 145 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(7, "COK7C", "℃", 180, 230, 0.1, 0, new double[] { 180, 190, 200, 210, 220, 230 }, new double[] { 0.3 }, new double[] { }),
                new GlassLiquidThermometerType(8, "COK8C", "℃", 250, 300, 0.1, 0, new double[] { 250, 260, 270, 280, 290, 300 }, new double[] { 0.3 }, new double[] { }),
                new GlassLiquidThermometerType(9, "COK9C", "℃", 0, 50, 0.2, 0, new double[] { 0, 20, 30, 40, 50 }, new double[] { 0.3 }, new double[] { }),
                new GlassLiquidThermometerType(10, "COK10C", "℃", 0, 100, 0.2, 95, new double[] { 0, 20, 40, 60, 80, 100 }, new double[] { 0.4 }, new double[] { }),
                new GlassLiquidThermometerType(11, "COK11C", "℃", 40, 150, 0.2, 95, new double[] { 40, 60, 80, 100, 120, 150 }, new double[] { 0.4 }, new double[] { }),
                new GlassLiquidThermometerType(12, "COK12C", "℃", 15, 45, 0.1, 100, new double[] { 15, 25, 35, 45 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(13, "COK13C", "℃", 225, 245, 0.1, 0, new double[] { 225, 235, 245 }, new double[] { 0.2 }, new double[] { }),
                new GlassLiquidThermometerType(14, "COK14C", "℃", 28, 62, 0.2, 0, new double[] { 30, 40, 50, 60 }, new double[] { 0.3 }, new double[] { }),
                new GlassLiquidThermometerType(20, "COK20C", "℃", 0, 100, 0.5, 0, new double[] { 0, 20, 40, 60, 80, 100 }, new double[] { 0.5 }, new double[] { }),
                new GlassLiquidThermometerType(21, "COK21C", "℃", 50, 210, 0.5, 0, new double[] { 50, 70, 90, 110, 130, 150, 170, 190, 210 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(22, "COK22C", "℃", 100, 250, 0.5, 0, new double[] { 100, 120, 140, 160, 180, 200, 220, 250 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(23, "COK23C", "℃", 0, 50, 1, 0, new double[] { 0, 10, 20, 30, 40, 50 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(24, "COK24C", "℃", 0, 250, 1, 0, new double[] { 0, 50, 100, 150, 200, 250 }, new double[] { 1.5 }, new double[] { }),
                new GlassLiquidThermometerType(25, "COK25C", "℃", 100, 370, 1, 0, new double[] { 100, 150, 200, 250, 300, 360 }, new double[] { 2 }, new double[] { }),
                new GlassLiquidThermometerType(26, "COK26C", "℃", 0, 100, 1, 0, new double[] { 0, 20, 40, 60, 80, 100 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(27, "COK27C", "℃", 100, 150, 1, 0, new double[] { 100, 110, 120, 130, 140, 150 }, new double[] { 1 }, new double[] { }),
                new GlassLiquidThermometerType(28, "COK28C", "℃", 0, 360, 1, 0, new double[] { 0, 50, 100, 150, 200, 250, 300 }, new double[] { 2 }, new double[] { }),
                new GlassLiquidThermometerType(29, "COK29C", "℃", 0, 360, 1, 45, new double[] { 0, 50, 100, 150, 200, 250, 300 }, new double[] { 2 }, new double[] { }),
                new GlassLiquidThermometerType(30, "COK30C", "℃", -2, 400, 1, 0, new double[] { 0, 100, 200, 300, 370}, new double[] { 3 }, new double[] { }),
                new GlassLiquidThermometerType(31, "COK31C", "℃", 0, 300, 2, 0, new double[] { 0, 50, 100, 150, 200, 250, 300 }, new double[] { 3 }, new double[] { }),
                #endregion
            };
        }
        /// <summary>
        /// Builds a GB or COK entry. It copies the arguments, derives the immersion mode and
        /// tolerance strings, then splits CalibrationPoints into one group per tolerance.
        /// CalibrationPoints must be ascending and non-empty, deviation points ascending, Tolerance
        /// at least one longer than ToleranceDeviationPoints, and every deviation point must lie
        /// below the last calibration point and not below the first. A null array argument throws
        /// from Count().
        /// </summary>
        public GlassLiquidThermometerType(int ID, string Number, string Unit, double LRV, double URV, double Interval, double ImmersionDepth, double[] CalibrationPoints, double[] Tolerance, double[] ToleranceDeviationPoints)
            : this()
        {
            _ID = ID;
            _Number = Number;
            _Unit = Unit;
            _LRV = LRV;
            _URV = URV;
            _Resolution = Interval;
            _ImmersionDepth = ImmersionDepth;
            // Zero depth means full immersion; any non-zero depth, including a negative one, is
            // treated as partial.
            ThermometerImmersionMode mode = (_ImmersionDepth == 0) ?
                ThermometerImmersionMode.FullThermometer : ThermometerImmersionMode.PartialThermometer;
            _ImmersionMode = mode;
            // The array is kept by reference, so CalibrationPoints shares the caller's array,
            // while the groups built below are separate arrays filled by Array.Copy.
            _CalibrationPoints = CalibrationPoints;
            _Tolerance = Tolerance;
            // Goes through the property setter, which the struct allows here because : this() has
            // already assigned every field.
            ThermalFluid = string.Empty;
            // One string per tolerance, made with double.ToString under the current culture.
            _ToleranceString = new string[_Tolerance.Count()];
            for (int i = 0; i < _Tolerance.Count(); i++)
            {
                _ToleranceString[i] = _Tolerance[i].ToString();
                int value;
                // A string that parses as a whole number gets .0 appended, so 1 becomes "1.0" and
                // 1.5 is left as "1.5".
                if (int.TryParse(_ToleranceString[i], out value)) _ToleranceString[i] += ".0";
            }
            _ToleranceDeviationPoints = ToleranceDeviationPoints;
            // The group arrays are sized by the tolerance count. The code below writes indices 0
            // up to the deviation point count, so a Tolerance that is too short makes the last
            // write throw IndexOutOfRangeException.
            _CalibrationPointsDividedByTol = new double[Tolerance.Count()][];
            _CalibrationPointsDividedByTolString = new string[Tolerance.Count()];
            #region 分割检定点
            // toleranceIndex is the position in CalibrationPoints being tested, index is both the
            // position in ToleranceDeviationPoints and the group being filled, and numSum is the
            // first calibration point of that group.
            int toleranceIndex = 0, index = 0, numSum = 0;
            // Each pass either moves past one calibration point or closes one group. With no
            // deviation points the loop is skipped, and the final step makes a single group of all
            // points.
            while (index < ToleranceDeviationPoints.Count())
            {
                // A calibration point at or below the current deviation point stays in the current
                // group, so a point equal to a boundary of 100 belongs to the lower group. If
                // every remaining point is at or below the boundary, toleranceIndex passes the end
                // and the indexer throws IndexOutOfRangeException.
                if (ToleranceDeviationPoints[index] >= CalibrationPoints[toleranceIndex])
                {
                    toleranceIndex++;
                    continue;
                }
                // Closes group index with the points from numSum up to, but not including,
                // toleranceIndex. A deviation point below the first calibration point gives an
                // empty group here, and DoubleArrayToString then throws on it.
                CalibrationPointsDividedByTol[index] = new double[toleranceIndex - numSum];
                System.Array.Copy(CalibrationPoints, numSum, CalibrationPointsDividedByTol[index], 0, toleranceIndex - numSum);
                // The group text is built at once, so CalibrationPointsDividedByTolString stays
                // index-aligned with the groups and with Tolerance.
                CalibrationPointsDividedByTolString[index] = DoubleArrayToString(CalibrationPointsDividedByTol[index]);
                // The point that ended this group becomes the first of the next, and the scan
                // resumes one past it, so that point is never compared with the next deviation
                // point. For GB-3, the first pass stops at 200 against 150, giving {0, 100}, and
                // the second stops at 300 against 250, giving {200}.
                numSum = toleranceIndex;
                index++;
                toleranceIndex++;
            }
            // After at least one boundary, toleranceIndex minus one equals numSum, the first point
            // of the still open group. With no boundary it resets to 0, so the last group takes
            // every point. For GB-3 the loop ends at 4, so the final group starts at 3 and holds
            // {300}.
            toleranceIndex = (index == 0) ? 0 : toleranceIndex - 1;
            // The final group takes all remaining points and is written at index, which then
            // equals the deviation point count, so it pairs with the last tolerance.
            CalibrationPointsDividedByTol[index] = new double[CalibrationPoints.Count() - toleranceIndex];
            System.Array.Copy(CalibrationPoints, toleranceIndex, CalibrationPointsDividedByTol[index], 0, CalibrationPoints.Count() - toleranceIndex);
            CalibrationPointsDividedByTolString[index] = DoubleArrayToString(CalibrationPointsDividedByTol[index]);
            #endregion
        }

        /// <summary>
        /// Builds a general-product entry from a liquid name and its tolerance. Number is fixed to
        /// General, no splitting is done, and the group arrays are sized to the tolerance count
        /// with null elements. A null Tolerance throws from Count().
        /// </summary>
        public GlassLiquidThermometerType(int ID, string ThermalFluid, string Unit, double LRV, double URV, double Interval, double ImmersionDepth, double[] Tolerance)
            : this()
        {
            _ID = ID;
            // this. is needed because the parameter ThermalFluid hides the property of the same
            // name.
            this.ThermalFluid = ThermalFluid;
            _Unit = Unit;
            _LRV = LRV;
            _URV = URV;
            _Resolution = Interval;
            _ImmersionDepth = ImmersionDepth;
            ThermometerImmersionMode mode = (_ImmersionDepth == 0) ?
                ThermometerImmersionMode.FullThermometer : ThermometerImmersionMode.PartialThermometer;
            _ImmersionMode = mode;
            _Tolerance = Tolerance;
            _Number = "General";
            // Empty arrays rather than null, so code reading CalibrationPoints or
            // ToleranceDeviationPoints of a general entry sees zero length.
            _CalibrationPoints = new double[] { };
            _ToleranceDeviationPoints = new double[] { };
            _ToleranceString = new string[_Tolerance.Count()];
            for (int i = 0; i < _Tolerance.Count(); i++)
            {
                _ToleranceString[i] = _Tolerance[i].ToString();
                int value;
                // Same whole-number rule as the ten-argument constructor, so a tolerance of 2 is
                // shown as "2.0" and 0.05 stays "0.05".
                if (int.TryParse(_ToleranceString[i], out value)) _ToleranceString[i] += ".0";
            }
            _CalibrationPointsDividedByTol = new double[Tolerance.Count()][];
            _CalibrationPointsDividedByTolString = new string[Tolerance.Count()];
        }

        /// <summary>
        /// Joins the values by putting a comma and space before every item and then cutting the
        /// first two characters, so {-20, 0} gives "-20, 0". An empty array leaves an empty string,
        /// and Substring(2) on it throws ArgumentOutOfRangeException.
        /// </summary>
        public string DoubleArrayToString(double[] array)
        {
            string FinalString = "";
            foreach (var item in array)
            {
                FinalString += ", " + item.ToString();
            }
            return FinalString.Substring(2);
        }
        /// <summary>
        /// Each call returns a new collection filled from the current static list, so adding or
        /// removing items leaves the list unchanged. The struct items are copied, but their arrays
        /// are the same objects as those in the list.
        /// </summary>
        public static ObservableCollection<GlassLiquidThermometerType> GetGeneralProductThermometer()
        {
           return new ObservableCollection<GlassLiquidThermometerType>(GeneralProductThermometer);
        }
        /// <summary>
        /// Same copying behaviour as GetGeneralProductThermometer, over the GB list.
        /// </summary>
        public static ObservableCollection<GlassLiquidThermometerType> GetOilProductThermometer()
        {
            return new ObservableCollection<GlassLiquidThermometerType>(OilProductThermometer);
        }
        /// <summary>
        /// Same copying behaviour as GetGeneralProductThermometer, over the COK list.
        /// </summary>
        public static ObservableCollection<GlassLiquidThermometerType> GetCokingProductThermometer()
        {
            return new ObservableCollection<GlassLiquidThermometerType>(CokingProductThermometer);
        }


    }
}
