/*
 * Works out default dial pressure gauge resolutions from a fixed table of full-scale values and
 * accuracy levels. The constructor builds the table once, and the shared instance reuses it.
 * GetDefaultResolutionDictionary moves any full-scale value and accuracy onto the nearest table
 * row, looks that row up with GetAllResolutionConnectBySpace and divides the scaled full scale by
 * each divisor. The two GetDefaultResolution methods reduce that dictionary to a single number or
 * its string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 프로그램 전체에서 활용되고 있는 Dial 압력게이지의 분해능 자동산출.
    /// </summary>
    public class DialPressureGaugeResolutionHelper
    {
        #region Field
        #endregion

        #region Initialize
        /// <summary>
        /// Backing field for the shared instance; it stays null until Instance is first read.
        /// </summary>
        static DialPressureGaugeResolutionHelper _Instance;
        public static DialPressureGaugeResolutionHelper Instance
        {
            // Creates the helper on first access and returns that same object afterwards, so the
            // table is built only once.
            get
            {
                if (_Instance == null)
                    _Instance = new DialPressureGaugeResolutionHelper();

                return _Instance;
            }
        }

        /// <summary>
        /// Each row is keyed by a full-scale mantissa (1, 1.6, 2.4, 2.5, 4 or 6) and an accuracy
        /// level. The 2.4 rows exist only for levels 4, 2.5, 1.6 and 1; the other five mantissas
        /// have all nine levels from 4 down to 0.1.
        /// </summary>
        List<ResolutionClass> ResolutionList { get; set; }

        /// <summary>
        /// BarDic keys are shown with a Φ prefix in GetDefaultResolutionDictionary, and each value
        /// is the divisor applied to the full scale. A row can hold more than one divisor, and keys
        /// that share a divisor become one group.
        /// </summary>
        private DialPressureGaugeResolutionHelper()
        {
            // 기준세우기 : TDS-0008 Dial형 압력계
            ResolutionList = new List<ResolutionClass>()
            {
                new ResolutionClass(1, 4) { BarDic = new Dictionary<Int32, Int32>() { { 40,20 } , { 60,20 }} },
                new ResolutionClass(1, 2.5) { BarDic = new Dictionary<Int32, Int32>() { { 40,20 }, { 60,20 }, { 100,50 }, { 150,50 }, { 200,50 }, { 250,50 }} },
                new ResolutionClass(1, 1.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,50 }, { 150,50 }, { 200,50 }, { 250,50 }} },
                new ResolutionClass(1, 1) { BarDic = new Dictionary<Int32, Int32>() { { 100,50 }, { 150,50 }, { 200,50 }, { 250,50 }} },
                new ResolutionClass(1, 0.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,100 }, { 150,100 }, { 200,100 }, { 250,100 }} },
                new ResolutionClass(1, 0.4) { BarDic = new Dictionary<Int32, Int32>() { { 150,200 }, { 200,200 }, { 250,200 }} },
                new ResolutionClass(1, 0.25) { BarDic = new Dictionary<Int32, Int32>() { { 150,200 }, { 200,200 }, { 250,200 }} },
                new ResolutionClass(1, 0.16) { BarDic = new Dictionary<Int32, Int32>() { { 250,500 } } },
                new ResolutionClass(1, 0.1) { BarDic = new Dictionary<Int32, Int32>() { { 250,500 } } },

                new ResolutionClass(1.6, 4) { BarDic = new Dictionary<Int32, Int32>() { { 40,32 }, { 60,32 }} },
                new ResolutionClass(1.6, 2.5) { BarDic = new Dictionary<Int32, Int32>() { { 40,32 }, { 60,32 }, { 100,80 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(1.6, 1.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,32 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(1.6, 1) { BarDic = new Dictionary<Int32, Int32>() { { 100,80 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(1.6, 0.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,80 }, { 150,160 }, { 200,160 }, { 250,160 }} },
                new ResolutionClass(1.6, 0.4) { BarDic = new Dictionary<Int32, Int32>() { { 150,160 }, { 200,160 }, { 250,160 }} },
                new ResolutionClass(1.6, 0.25) { BarDic = new Dictionary<Int32, Int32>() { { 150,320 }, { 200,320 }, { 250,320 }} },
                new ResolutionClass(1.6, 0.16) { BarDic = new Dictionary<Int32, Int32>() { { 250,800 } } },
                new ResolutionClass(1.6, 0.1) { BarDic = new Dictionary<Int32, Int32>() { { 250,800 } } },

                new ResolutionClass(2.5, 4) { BarDic = new Dictionary<Int32, Int32>() { { 40,25 }, { 60,25 }} },
                new ResolutionClass(2.5, 2.5) { BarDic = new Dictionary<Int32, Int32>() { { 40,25 }, { 60,25 }, { 100,50 }, { 150,50 }, { 200,50 }, { 250,50 }} },
                new ResolutionClass(2.5, 1.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,50 }, { 150,50 }, { 200,50 }, { 250,50 }} },
                new ResolutionClass(2.5, 1) { BarDic = new Dictionary<Int32, Int32>() { { 100,50 }, { 150,50 }, { 200,50 }, { 250,50 }} },
                new ResolutionClass(2.5, 0.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,125 }, { 150,125 }, { 200,125 }, { 250,125 }} },
                new ResolutionClass(2.5, 0.4) { BarDic = new Dictionary<Int32, Int32>() { { 150,125 }, { 200,125 }, { 250,125 }} },
                new ResolutionClass(2.5, 0.25) { BarDic = new Dictionary<Int32, Int32>() { { 150,250 }, { 200,250 }, { 250,250 }} },
                new ResolutionClass(2.5, 0.16) { BarDic = new Dictionary<Int32, Int32>() { { 250,500 } } },
                new ResolutionClass(2.5, 0.1) { BarDic = new Dictionary<Int32, Int32>() { { 250,500 } } },

                new ResolutionClass(2.4, 4) { BarDic = new Dictionary<Int32, Int32>() { { 40,24 }, { 60,24 }} },
                new ResolutionClass(2.4, 2.5) { BarDic = new Dictionary<Int32, Int32>() { { 40,24 }, { 60,24 }, { 100,48 }, { 150,48 }, { 200,48 }, { 250,48 }} },
                new ResolutionClass(2.4, 1.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,48 }, { 150,48 }, { 200,48 }, { 250,48 }} },
                new ResolutionClass(2.4, 1) { BarDic = new Dictionary<Int32, Int32>() { { 100,48 }, { 150,48 }, { 200,48 }, { 250,48 }} },

                new ResolutionClass(4, 4) { BarDic = new Dictionary<Int32, Int32>() { { 40,20 }, { 60,20 }} },
                new ResolutionClass(4, 2.5) { BarDic = new Dictionary<Int32, Int32>() { { 40,20 }, { 60,20 }, { 100,40 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(4, 1.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,40 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(4, 1) { BarDic = new Dictionary<Int32, Int32>() { { 100,80 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(4, 0.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,80 }, { 150,80 }, { 200,80 }, { 250,80 }} },
                new ResolutionClass(4, 0.4) { BarDic = new Dictionary<Int32, Int32>() { { 150,200 }, { 200,200 }, { 250,200 }} },
                new ResolutionClass(4, 0.25) { BarDic = new Dictionary<Int32, Int32>() { { 150,200 }, { 200,200 }, { 250,200 }} },
                new ResolutionClass(4, 0.16) { BarDic = new Dictionary<Int32, Int32>() { { 250,400 } } },
                new ResolutionClass(4, 0.1) { BarDic = new Dictionary<Int32, Int32>() { { 250,400 } } },

                new ResolutionClass(6, 4) { BarDic = new Dictionary<Int32, Int32>() { { 40,30 }, { 60,30 }} },
                new ResolutionClass(6, 2.5) { BarDic = new Dictionary<Int32, Int32>() { { 40,30 }, { 60,30 }, { 100,30 }, { 150,60 }, { 200,60 }, { 250,60 }} },
                new ResolutionClass(6, 1.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,30 }, { 150,60 }, { 200,60 }, { 250,60 }} },
                new ResolutionClass(6, 1) { BarDic = new Dictionary<Int32, Int32>() { { 100,60 }, { 150,60 }, { 200,60 }, { 250,60 }} },
                new ResolutionClass(6, 0.6) { BarDic = new Dictionary<Int32, Int32>() { { 100,120 }, { 150,120 }, { 200,120 }, { 250,120 }} },
                new ResolutionClass(6, 0.4) { BarDic = new Dictionary<Int32, Int32>() { { 150,120 }, { 200,120 }, { 250,120 }} },
                new ResolutionClass(6, 0.25) { BarDic = new Dictionary<Int32, Int32>() { { 150,300 }, { 200,300 }, { 250,300 }} },
                new ResolutionClass(6, 0.16) { BarDic = new Dictionary<Int32, Int32>() { { 250,600 } } },
                new ResolutionClass(6, 0.1) { BarDic = new Dictionary<Int32, Int32>() { { 250,600 } } }
            };
        }
        #endregion

        #region Propertys
        #endregion

        #region Method
        /// <summary>
        /// Needs an exact double match on both rangeMax and level, so callers must pass a mantissa
        /// already in table form. It returns the row's own dictionary rather than a copy, so
        /// changing the result changes the table.
        /// </summary>
        public Dictionary<Int32, Int32> GetAllResolutionConnectBySpace(double rangeMax, double level)
        {
            var temp = ResolutionList.Where(t => (t.RangeMax == rangeMax) && (t.AccuracyLevel == level)).FirstOrDefault();

            // A miss returns a new empty dictionary instead of null, so callers can enumerate the
            // result without a null check.
            if (temp != null)
                return temp.BarDic;
            else
                return new Dictionary<int, int>();
        }

        public string GetDefaultResolutionStrByRangeMaxAndAccuracy(double rangeMax, double level)
        {
            // When no resolution is found this returns the string form of double.NaN.
            return GetDefaultResolutionByRangeMaxAndAccuracy(rangeMax, level).ToString();
        }

        public double GetDefaultResolutionByRangeMaxAndAccuracy(double rangeMax, double level)
        {
            var dic = GetDefaultResolutionDictionary(rangeMax, level);
            // Takes the value of the first entry enumerated. An empty dictionary yields NaN, which
            // callers must test with double.IsNaN because NaN never equals itself.
            if (dic != null && dic.Count > 0)
                return dic.FirstOrDefault().Value;
            else
                return double.NaN;
        }

        /// <summary>
        /// 1.6Mpa, 2.5kgf/cm2, 0.25Bar 과 같이 첫번째 단위는 End Scale 임을 가정.
        /// </summary>
        /// <param name="rangeMax"></param>
        /// <param name="level"></param>
        public Dictionary<string, double> GetDefaultResolutionDictionary(double rangeMax, double level)
        {
            // Each key is a group of Φ sizes joined by "/", and its value is the resolution shared
            // by that group.
            Dictionary<string, double> dic = new Dictionary<string, double>();

            /* 1 ~ 10 사이 값을 기준으로 거슬러 올라가면서 적합성을 체크해 보겠다. 
             *  Ex)   5.2 kPa   =>     2.5 kPa(2.5-40mm),   5.0 kPa(2.5-25mm)
             *        52 Pa     =>     25  Pa,              50-10mm
             *        520 mPa   =>     25  mPa,             50-10mm
             *        but,  52 kPa -> 5.2 Mpa(25), 10.4 Mpa(25), 25 Mpa(12.5)
             */
            var temp = rangeMax;
            double cnt = 0;
            // Splits rangeMax into a mantissa in [1, 10) and a power of ten. For example, 16
            // becomes 1.6 with cnt = 1, and 0.25 becomes 2.5 with cnt = -1.
            while (temp >= 10)
            {
                temp = temp / 10;
                cnt = cnt + 1;
            }
            while (Math.Abs(temp) < 1)
            {
                // A zero input would loop forever when multiplied by 10, so it stops here with
                // temp = 0 and cnt = 0.
                if (temp != 0)
                {
                    temp = temp * 10;
                    cnt = cnt - 1;
                }
                else
                    break;
            }
            // level 존재여부 파악을 위함
            if (ResolutionList.Select(t => t.AccuracyLevel).Contains(level) == false)
            {
                // 2.5 와 같이 급수에 해당하지 않는 정확도를 가까운 급수값으로 대치 (2.4)
                level = ResolutionList.Select(t => t.AccuracyLevel).OrderBy(x => Math.Abs(x - level)).First();
            }

            // GaugeSpaceTable 준수 비트.
            List<double> LimitCandidate = ResolutionList.Select(t => t.RangeMax).Distinct().ToList();
            // By now level has been replaced by the nearest AccuracyLevel in the table, with ties
            // going to the earlier row. The 2.4 mantissa is dropped below level 1 because no 2.4
            // row exists for those levels. For example, rangeMax 2.4 with level 0.4 then snaps to
            // 2.5.
            if (level < 1)
                LimitCandidate.Remove(2.4);

            // Gives the scale factor for the input's decade, for example 10 for an input of 16.
            var TempMap = Math.Pow(10, cnt);

            var TempList = new List<double>(LimitCandidate);
            LimitCandidate.Clear();
            // Multiplies in decimal so that products such as 1.6 × 10^cnt carry no binary rounding
            // noise. If rangeMax is 10^29 or more, the power no longer fits in decimal and the
            // cast throws OverflowException.
            LimitCandidate.AddRange(TempList.Select(t => (double)((decimal)t * (decimal)(TempMap))));
            // Also offers the next decade up, so an input near the top of a decade can round up.
            // For example, 9 snaps to 10 rather than 6, while 8 ties between 6 and 10 and keeps 6
            // because it comes first.
            LimitCandidate.AddRange(TempList.Select(t => (double)((decimal)t * (decimal)(TempMap)) * 10));

            // The snapped value is one of the table mantissas times a power of ten, in the
            // caller's units.
            rangeMax = LimitCandidate.OrderBy(x => Math.Abs(x - rangeMax)).First();

            // 다시 rangeMax 값에 대한 Bar 숫자 확인
            cnt = 0;
            // Rebuilds the mantissa and exponent from the snapped value, because the table lookup
            // matches only the bare mantissa.
            while (rangeMax >= 10)
            {
                rangeMax = rangeMax / 10;
                cnt = cnt + 1;
            }
            while (Math.Abs(rangeMax) < 1)
            {
                if (rangeMax != 0)
                {
                    rangeMax = rangeMax * 10;
                    cnt = cnt - 1;
                }
                else
                    break;
            }

            // The lookup can still come back empty if the rebuilt mantissa is not exactly equal to
            // a table value. In that case the returned dictionary is empty.
            var barList = GetAllResolutionConnectBySpace(rangeMax, level);
            // Makes one entry per distinct divisor. Each Φ size appears under only one divisor, so
            // no two entries share a key and Add does not throw.
            foreach (var barLength in barList.Values.Distinct())
            {
                // Sorts each group's Φ sizes in ascending order so the joined key has a stable
                // form, such as "Φ40/Φ60".
                var groups = barList.Where(t => t.Value == barLength).OrderBy(t => t.Key);

                // Gives the full scale divided by the divisor. For rangeMax 16 and level 1, the
                // (1.6, 1) row yields "Φ100/Φ150/Φ200/Φ250" = 16/80 = 0.2. For rangeMax 1 and
                // level 2.5, it yields "Φ40/Φ60" = 1/20 = 0.05 and "Φ100/Φ150/Φ200/Φ250" = 1/50 =
                // 0.02.
                dic.Add(String.Join("/", groups.Select(t => "Φ" + t.Key)), DecimalDigitsRound.RoundDouble((rangeMax * Math.Pow(10, cnt)) / barLength, 8));
            }

            return dic;
        }
        #endregion

        #region Private 
        /// <summary>
        /// One table row; it is visible only inside the helper and is filled once by the
        /// constructor.
        /// </summary>
        private class ResolutionClass
        {
            public ResolutionClass(double rangeMax, double  accuracyLevel)
            {
                RangeMax = rangeMax;
                AccuracyLevel = accuracyLevel;
            }
            public double RangeMax { get; set; }
            public double AccuracyLevel { get; set; }

            public Dictionary<Int32,Int32> BarDic { get; set; } // Bar Length, Bar Count
        }
        #endregion
    }
}
