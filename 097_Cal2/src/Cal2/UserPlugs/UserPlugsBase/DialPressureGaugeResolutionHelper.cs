/*
 * Derives dial gauge division values for any full-scale range and accuracy level from a fixed
 * table. Each table row pairs a range mantissa (1, 1.6, 2.4, 2.5, 4 or 6) with an accuracy level
 * and maps dial diameters to division counts. GetDefaultResolutionDictionary scales the range to
 * its power of ten, snaps the level and the range to the nearest tabled values, fetches the row
 * through GetAllResolutionConnectBySpace and divides the range by each count; the other two public
 * methods take the first result. The table is built once in the private constructor and shared
 * through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class DialPressureGaugeResolutionHelper
    {
        #region single pattern
        static DialPressureGaugeResolutionHelper _Instance;
        public static DialPressureGaugeResolutionHelper Instance
        {
            get
            {
                // The instance is created on first read and reused afterwards, so the table is
                // built only once.
                if (_Instance == null)
                    _Instance = new DialPressureGaugeResolutionHelper();
                return _Instance;
            }
        }
        #endregion

        #region private property
        /// <summary>
        /// Rows are found by exact double equality on RangeMax and AccuracyLevel, so lookups must
        /// pass values that compare equal to the literals below.
        /// </summary>
        private List<ResolutionClass> ResolutionList { get; set; }
        #endregion

        #region 构造
        private DialPressureGaugeResolutionHelper()
        {
            // Rows with mantissa 2.4 only list levels from 4 down to 1;
            // GetDefaultResolutionDictionary drops 2.4 for levels under 1, so a range is never
            // snapped to a row that does not exist.
            ResolutionList = new List<ResolutionClass> {
                new ResolutionClass(1,4) {BarDic=new Dictionary<int, int>{{40,20},{60,20}}},
                new ResolutionClass(1,2.5) {BarDic=new Dictionary<int, int>{{40,20},{60,20},{100,50},{150,50},{200,50},{250,50}}},
                new ResolutionClass(1,1.6) {BarDic=new Dictionary<int, int>{{100,50},{150,50},{200,50},{250,50}}},
                new ResolutionClass(1,1) {BarDic=new Dictionary<int, int>{{100,50},{150,50},{200,50},{250,50}}},
                new ResolutionClass(1,0.6) {BarDic=new Dictionary<int, int>{{100,100},{150,100},{200,100},{250,100}}},
                new ResolutionClass(1,0.4) {BarDic=new Dictionary<int, int>{{150,200},{200,200},{250,200}}},
                new ResolutionClass(1,0.25) {BarDic=new Dictionary<int, int>{{150,200},{200,200},{250,200}}},
                new ResolutionClass(1,0.16) {BarDic=new Dictionary<int, int>{{250,500}}},
                new ResolutionClass(1,0.1) {BarDic=new Dictionary<int, int>{{250,500}}},

                new ResolutionClass(1.6,4) {BarDic=new Dictionary<int, int>{{40,32},{60,32}}},
                new ResolutionClass(1.6,2.5) {BarDic=new Dictionary<int, int>{{40,32},{60,32},{100,80},{150,80},{200,80},{250,80}}},
                new ResolutionClass(1.6,1.6) {BarDic=new Dictionary<int, int>{{100,32},{150,80},{200,80},{250,80}}},
                new ResolutionClass(1.6,1) {BarDic=new Dictionary<int, int>{{100,80},{150,80},{200,80},{250,80}}},
                new ResolutionClass(1.6,0.6) {BarDic=new Dictionary<int, int>{{100,80},{150,160},{200,160},{250,160}}},
                new ResolutionClass(1.6,0.4) {BarDic=new Dictionary<int, int>{{150,160},{200,160},{250,160}}},
                new ResolutionClass(1.6,0.25) {BarDic=new Dictionary<int, int>{{150,320},{200,320},{250,320}}},
                new ResolutionClass(1.6,0.16) {BarDic=new Dictionary<int, int>{{250,800}}},
                new ResolutionClass(1.6,0.1) {BarDic=new Dictionary<int, int>{{250,800}}},

                new ResolutionClass(2.5,4) {BarDic=new Dictionary<int, int>{{40,25},{60,25}}},
                new ResolutionClass(2.5,2.5) {BarDic=new Dictionary<int, int>{{40,25},{60,25},{100,50},{150,50},{200,50},{250,50}}},
                new ResolutionClass(2.5,1.6) {BarDic=new Dictionary<int, int>{{100,50},{150,50},{200,50},{250,50}}},
                new ResolutionClass(2.5,1) {BarDic=new Dictionary<int, int>{{100,50},{150,50},{200,50},{250,50}}},
                new ResolutionClass(2.5,0.6) {BarDic=new Dictionary<int, int>{{100,125},{150,125},{200,125},{250,125}}},
                new ResolutionClass(2.5,0.4) {BarDic=new Dictionary<int, int>{{150,125},{200,125},{250,125}}},
                new ResolutionClass(2.5,0.25) {BarDic=new Dictionary<int, int>{{150,250},{200,250},{250,250}}},
                new ResolutionClass(2.5,0.16) {BarDic=new Dictionary<int, int>{{250,500}}},
                new ResolutionClass(2.5,0.1) {BarDic=new Dictionary<int, int>{{250,500}}},

                new ResolutionClass(2.4,4) {BarDic=new Dictionary<int, int>{{40,24},{60,24}}},
                new ResolutionClass(2.4,2.5) {BarDic=new Dictionary<int, int>{{40,24},{60,24},{100,48},{150,48},{200,48},{250,48}}},
                new ResolutionClass(2.4,1.6) {BarDic=new Dictionary<int, int>{{100,48},{150,48},{200,48},{250,48}}},
                new ResolutionClass(2.4,1) {BarDic=new Dictionary<int, int>{{100,48},{150,48},{200,48},{250,48}}},

                new ResolutionClass(4,4) {BarDic=new Dictionary<int, int>{{40,20},{60,20}}},
                new ResolutionClass(4,2.5) {BarDic=new Dictionary<int, int>{{40,20},{60,20},{100,40},{150,80},{200,80},{250,80}}},
                new ResolutionClass(4,1.6) {BarDic=new Dictionary<int, int>{{100,40},{150,80},{200,80},{250,80}}},
                new ResolutionClass(4,1) {BarDic=new Dictionary<int, int>{{100,80},{150,80},{200,80},{250,80}}},
                new ResolutionClass(4,0.6) {BarDic=new Dictionary<int, int>{{100,80},{150,80},{200,80},{250,80}}},
                new ResolutionClass(4,0.4) {BarDic=new Dictionary<int, int>{{150,200},{200,200},{250,200}}},
                new ResolutionClass(4,0.25) {BarDic=new Dictionary<int, int>{{150,200},{200,200},{250,200}}},
                new ResolutionClass(4,0.16) {BarDic=new Dictionary<int, int>{{250,400}}},
                new ResolutionClass(4,0.1) {BarDic=new Dictionary<int, int>{{250,400}}},

                new ResolutionClass(6,4) {BarDic=new Dictionary<int, int>{{40,30},{60,30}}},
                new ResolutionClass(6,2.5) {BarDic=new Dictionary<int, int>{{40,30},{60,30},{100,30},{150,60},{200,60},{250,60}}},
                new ResolutionClass(6,1.6) {BarDic=new Dictionary<int, int>{{100,30},{150,60},{200,60},{250,60}}},
                new ResolutionClass(6,1) {BarDic=new Dictionary<int, int>{{100,60},{150,60},{200,60},{250,60}}},
                new ResolutionClass(6,0.6) {BarDic=new Dictionary<int, int>{{100,120},{150,120},{200,120},{250,120}}},
                new ResolutionClass(6,0.4) {BarDic=new Dictionary<int, int>{{150,120},{200,120},{250,120}}},
                new ResolutionClass(6,0.25) {BarDic=new Dictionary<int, int>{{150,300},{200,300},{250,300}}},
                new ResolutionClass(6,0.16) {BarDic=new Dictionary<int, int>{{250,600}}},
                new ResolutionClass(6,0.1) {BarDic=new Dictionary<int, int>{{250,600}}}
            };
        }
        #endregion

        #region public method
        public Dictionary<int, int> GetAllResolutionConnectBySpace(double rangeMax, double level)
        {
            // A missing row yields a new empty dictionary, never null, so callers can enumerate
            // the result directly.
            ResolutionClass resolutionClass = ResolutionList.Where(t => t.RangeMax == rangeMax && t.AccuracyLevel == level).FirstOrDefault();
            if (resolutionClass != null)
                return resolutionClass.BarDic;
            else
                return new Dictionary<int, int>();
        }

        public string GetDefaultResolutionStrByRangeMaxAndAccuracy(double rangeMax, double level)
        {
            // When no row applies, this is the string form of NaN.
            return GetDefaultResolutionByRangeMaxAndAccuracy(rangeMax, level).ToString();
        }

        public double GetDefaultResolutionByRangeMaxAndAccuracy(double rangeMax, double level)
        {
            var dicResolution = GetDefaultResolutionDictionary(rangeMax, level);
            // Takes the value of whichever entry the dictionary enumerates first; an empty result
            // gives NaN.
            if (dicResolution != null && dicResolution.Count > 0)
                return dicResolution.FirstOrDefault().Value;
            else
                return double.NaN;
        }

        public Dictionary<string, double> GetDefaultResolutionDictionary(double rangeMax, double level)
        {
            //返回的Dictionary中,Key为表盘直径字串,如Φ100/Φ150,Value为分度值
            Dictionary<string, double> dicRet = new Dictionary<string, double>();
            // Only exp is kept from this step: 25 ends with d 2.5 and exp 1, and 0.06 ends with d
            // 6 and exp -2. Zero breaks out with exp 0, and a negative range skips the first loop.
            double d = rangeMax;
            int exp = 0;
            while (d >= 10)
            {
                d = d / 10;
                exp++;
            }
            while (Math.Abs(d) < 1)
            {
                if (d != 0)
                {
                    d = d * 10;
                    exp--;
                }
                else
                    break;
            }
            //若查询不到,则查询最为接近的精度
            if (!ResolutionList.Select(t => t.AccuracyLevel).Contains(level))
                level = ResolutionList.Select(t => t.AccuracyLevel).OrderBy(x => Math.Abs(x - level)).First();

            //所有满足条件范围内的rangeMax
            List<double> rangeMaxList = ResolutionList.Select(t => t.RangeMax).Distinct().ToList();
            if (level < 1.0)
                rangeMaxList.Remove(2.4);

            //量程的数量级
            double pow = Math.Pow(10, exp);
            //将满足条件的量程放大到该数量级及其10倍
            List<double> rangeMaxList2 = new List<double>(rangeMaxList);
            rangeMaxList.Clear();
            // Candidates are each mantissa times 10^exp and times 10^(exp+1); the multiply is done
            // in decimal, so a candidate such as 1.6 × 0.01 comes out as the double nearest 0.016,
            // which the later exact lookup depends on.
            rangeMaxList.AddRange(rangeMaxList2.Select(t => (double)((decimal)t * (decimal)pow)));
            // The times-ten set lets a range just under a power of ten snap upward: 9 with exp 0
            // is nearest to 10, which then normalises to mantissa 1 and exp 1. Ties go to the
            // candidate listed earliest.
            rangeMaxList.AddRange(rangeMaxList2.Select(t => ((double)((decimal)t * (decimal)pow)) * 10));
            //取与rangeMax最接近的那个RangeMax
            rangeMax = rangeMaxList.OrderBy(x => Math.Abs(x - rangeMax)).First();

            //将数值归一到1-10
            exp = 0;
            // The snapped range is split again into a mantissa in [1, 10) and its exponent; the
            // table is keyed by the mantissa.
            while (rangeMax >= 10)
            {
                rangeMax = rangeMax / 10;
                exp++;
            }
            while (Math.Abs(rangeMax) < 1)
            {
                if (rangeMax != 0)
                {
                    rangeMax = rangeMax * 10;
                    exp--;
                }
                else
                    break;
            }

            //得到符合条件的所有分辨率
            Dictionary<int/*直径*/, int/*格数*/> dicResolution = GetAllResolutionConnectBySpace(rangeMax, level);
            // Diameters that share a division count are merged into one key: row (1, 2.5) yields
            // "Φ40/Φ60" for 20 and "Φ100/Φ150/Φ200/Φ250" for 50.
            var resFactory = dicResolution.Values.Distinct();

            foreach (int v in resFactory)
            {
                var resStrQuery = dicResolution.Where(t => t.Value == v).OrderBy(t => t.Key).Select(t => "Φ" + t.Key);
                // The division value is the snapped range over the count: range 25 at level 1.6
                // snaps to 25, row (2.5, 1.6) has count 50, so "Φ100/Φ150/Φ200/Φ250" maps to 0.5,
                // passed with 8 to Util.DecimalDigitsRound.RoundDouble.
                dicRet.Add(string.Join("/", resStrQuery), Util.DecimalDigitsRound.RoundDouble(rangeMax*Math.Pow(10, exp)/v,8));
            }

            return dicRet;
        }

        #endregion

        #region 分辨率类
        /// <summary>
        /// Holds one table row: RangeMax is the range mantissa, AccuracyLevel is the level, and
        /// BarDic maps diameter to division count.
        /// </summary>
        private class ResolutionClass
        {
            public ResolutionClass(double rangeMax,double accuracyLevel)
            {
                RangeMax = rangeMax;
                AccuracyLevel = accuracyLevel;
            }
            public double RangeMax { get; set; }
            public double AccuracyLevel { get; set; }
            public Dictionary<int/*直径*/, int/*格数*/> BarDic { get; set; }
        }
        #endregion
    }
}
