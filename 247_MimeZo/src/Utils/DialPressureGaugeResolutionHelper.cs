/*
 * Holds a single lazily created lookup table for dial pressure gauges. Each row pairs a
 * range-limit mantissa (1, 1.6, 2.4, 2.5, 4 or 6) and an accuracy level with a map from integer
 * keys to integer values. GetAllResolutionConnectBySpace finds a row by exact match.
 * GetDefaultResolutionDictionary first reduces an arbitrary range limit to a mantissa and a power
 * of ten, snaps the level and the range limit to the nearest values present in the table, reduces
 * the snapped limit again, and uses that mantissa and level for the exact lookup. The two
 * GetDefaultResolution methods read the first entry of that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MimeZo.Utils
{
    /// <summary>
    /// 扇型表盘压力表分辨力查找辅助
    /// </summary>
    public class DialPressureGaugeResolutionHelper
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static DialPressureGaugeResolutionHelper _Instance;
        /// <summary>
        /// 静态实例
        /// </summary>
        public static DialPressureGaugeResolutionHelper Instance
        {
            get
            {
                if (_Instance == null) _Instance = new DialPressureGaugeResolutionHelper();
                return _Instance;
            }
        }

        /// <summary>
        /// A single table row. RangeMax is a mantissa without its power of ten, and each BarDic key
        /// is an integer that is labelled with a "Φ" prefix further down.
        /// </summary>
        private class ResolutionClass
        {
            public ResolutionClass(double rangeMax, double accuracyLevel)
            {
                RangeMax = rangeMax;
                AccuracyLevel = accuracyLevel;
            }
            public double RangeMax { get; set; }
            public double AccuracyLevel { get; set; }
            public Dictionary<int, int> BarDic { get; set; }
        }

        /// <summary>
        /// 分辨力配合列表
        /// </summary>
        private List<ResolutionClass> ResolutionList { get; set; }

        private DialPressureGaugeResolutionHelper()
        {
            // Row order matters: the lookup takes the first matching row, and ties in the
            // nearest-level search go to whichever level appears first here. Rows with mantissa
            // 2.4 exist only for levels 4 to 1.
            ResolutionList = new List<ResolutionClass>
            {
                new ResolutionClass(1,4) { BarDic = new Dictionary<int, int>{ { 40,20 },{ 60,20 } } },
                new ResolutionClass(1,2.5) { BarDic = new Dictionary<int, int>{ { 40,20 },{ 60,20 },{ 100,50 },{ 150,50 },{ 200,50 },{ 250,50 } } },
                new ResolutionClass(1,1.6) { BarDic = new Dictionary<int, int>{ { 100,50 },{ 150,50 },{ 200,50 },{ 250,50 } } },
                new ResolutionClass(1,1) { BarDic = new Dictionary<int, int>{ { 100,50 },{ 150,50 },{ 200,50 },{ 250,50 } } },
                new ResolutionClass(1,0.6) { BarDic = new Dictionary<int, int>{ { 100,100 },{ 150,100 },{ 200,100 },{ 250,100 } } },
                new ResolutionClass(1,0.4) { BarDic = new Dictionary<int, int>{ { 150,200 },{ 200,200 },{ 250,200 } } },
                new ResolutionClass(1,0.25) { BarDic = new Dictionary<int, int>{ { 150,200 },{ 200,200 },{ 250,200 } } },
                new ResolutionClass(1,0.16) { BarDic = new Dictionary<int, int>{ { 250,500 } } },
                new ResolutionClass(1,0.1) { BarDic = new Dictionary<int, int>{ { 250,500 } } },
                new ResolutionClass(1.6,4) { BarDic = new Dictionary<int, int>{ { 40,32 },{ 60,32 } } },
                new ResolutionClass(1.6,2.5) { BarDic = new Dictionary<int, int>{ { 40,32 },{ 60,32 },{ 100,80 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(1.6,1.6) { BarDic = new Dictionary<int, int>{ { 100,32 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(1.6,1) { BarDic = new Dictionary<int, int>{ { 100,80 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(1.6,0.6) { BarDic = new Dictionary<int, int>{ { 100,80 },{ 150,160 },{ 200,160 },{ 250,160 } } },
                new ResolutionClass(1.6,0.4) { BarDic = new Dictionary<int, int>{ { 150,160 },{ 200,160 },{ 250,160 } } },
                new ResolutionClass(1.6,0.25) { BarDic = new Dictionary<int, int>{ { 150,320 },{ 200,320 },{ 250,320 } } },
                new ResolutionClass(1.6,0.16) { BarDic = new Dictionary<int, int>{ { 250,800 } } },
                new ResolutionClass(1.6,0.1) { BarDic = new Dictionary<int, int>{ { 250,800 } } },
                new ResolutionClass(2.5,4) { BarDic = new Dictionary<int, int>{ { 40,25 },{ 60,25 } } },
                new ResolutionClass(2.5,2.5) { BarDic = new Dictionary<int, int>{ { 40,25 },{ 60,25 },{ 100,50 },{ 150,50 },{ 200,50 },{ 250,50 } } },
                new ResolutionClass(2.5,1.6) { BarDic = new Dictionary<int, int>{ { 100,50 },{ 150,50 },{ 200,50 },{ 250,50 } } },
                new ResolutionClass(2.5,1) { BarDic = new Dictionary<int, int>{ { 100,50 },{ 150,50 },{ 200,50 },{ 250,50 } } },
                new ResolutionClass(2.5,0.6) { BarDic = new Dictionary<int, int>{ { 100,125 },{ 150,125 },{ 200,125 },{ 250,125 } } },
                new ResolutionClass(2.5,0.4) { BarDic = new Dictionary<int, int>{ { 150,125 },{ 200,125 },{ 250,125 } } },
                new ResolutionClass(2.5,0.25) { BarDic = new Dictionary<int, int>{ { 150,250 },{ 200,250 },{ 250,250 } } },
                new ResolutionClass(2.5,0.16) { BarDic = new Dictionary<int, int>{ { 250,500 } } },
                new ResolutionClass(2.5,0.1) { BarDic = new Dictionary<int, int>{ { 250,500 } } },
                new ResolutionClass(2.4,4) { BarDic = new Dictionary<int, int>{ { 40,24 },{ 60,24 } } },
                new ResolutionClass(2.4,2.5) { BarDic = new Dictionary<int, int>{ { 40,24 },{ 60,24 },{ 100,48 },{ 150,48 },{ 200,48 },{ 250,48 } } },
                new ResolutionClass(2.4,1.6) { BarDic = new Dictionary<int, int>{ { 100,48 },{ 150,48 },{ 200,48 },{ 250,48 } } },
                new ResolutionClass(2.4,1) { BarDic = new Dictionary<int, int>{ { 100,48 },{ 150,48 },{ 200,48 },{ 250,48 } } },
                new ResolutionClass(4,4) { BarDic = new Dictionary<int, int>{ { 40,20 },{ 60,20 } } },
                new ResolutionClass(4,2.5) { BarDic = new Dictionary<int, int>{ { 40,20 },{ 60,20 },{ 100,40 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(4,1.6) { BarDic = new Dictionary<int, int>{ { 100,40 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(4,1) { BarDic = new Dictionary<int, int>{ { 100,80 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(4,0.6) { BarDic = new Dictionary<int, int>{ { 100,80 },{ 150,80 },{ 200,80 },{ 250,80 } } },
                new ResolutionClass(4,0.4) { BarDic = new Dictionary<int, int>{ { 150,200 },{ 200,200 },{ 250,200 } } },
                new ResolutionClass(4,0.25) { BarDic = new Dictionary<int, int>{ { 150,200 },{ 200,200 },{ 250,200 } } },
                new ResolutionClass(4,0.16) { BarDic = new Dictionary<int, int>{{ 250, 400 } } },
                new ResolutionClass(4, 0.1) { BarDic = new Dictionary<int, int> { { 250, 400 } } },
                new ResolutionClass(6, 4) { BarDic = new Dictionary<int, int> { { 40, 30 }, { 60, 30 } } },
                new ResolutionClass(6, 2.5) { BarDic = new Dictionary<int, int> { { 40, 30 }, { 60, 30 }, { 100, 30 }, { 150, 60 }, { 200, 60 }, { 250, 60 } } },
                new ResolutionClass(6, 1.6) { BarDic = new Dictionary<int, int> { { 100, 30 }, { 150, 60 }, { 200, 60 }, { 250, 60 } } },
                new ResolutionClass(6, 1) { BarDic = new Dictionary<int, int> { { 100, 60 }, { 150, 60 }, { 200, 60 }, { 250, 60 } } },
                new ResolutionClass(6, 0.6) { BarDic = new Dictionary<int, int> { { 100, 120 }, { 150, 120 }, { 200, 120 }, { 250, 120 } } },
                new ResolutionClass(6, 0.4) { BarDic = new Dictionary<int, int> { { 150, 120 }, { 200, 120 }, { 250, 120 } } },
                new ResolutionClass(6, 0.25) { BarDic = new Dictionary<int, int> { { 150, 300 }, { 200, 300 }, { 250, 300 } } },
                new ResolutionClass(6, 0.16) { BarDic = new Dictionary<int, int> { { 250, 600 } } },
                new ResolutionClass(6, 0.1) { BarDic = new Dictionary<int, int> { { 250, 600 } } },
            };
        }

        /// <summary>
        /// 获取与指定范围上限和准确度等级搭配的所有分辨力
        /// </summary>
        /// <param name="rangeMax">范围上限</param>
        /// <param name="level">准确度等级</param>
        /// <returns></returns>
        public Dictionary<int,int> GetAllResolutionConnectBySpace(double rangeMax,double level)
        {
            // Matching uses exact double equality, so a mantissa such as 1.6 has to equal the
            // literal 1.6. The stored dictionary itself is returned, so changes made by a caller
            // alter the table. When no row matches, a new empty dictionary is returned.
            var s = ResolutionList.Where(t => t.RangeMax == rangeMax && t.AccuracyLevel == level).FirstOrDefault();
            if(s!=null)
                return s.BarDic;
            else
                return new Dictionary<int, int>();            
        }

        /// <summary>
        /// 根据范围上限和准确度等级获取默认的分辨力
        /// </summary>
        /// <param name="rangeMax"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public string GetDefaultResolutionStrByRangeMaxAndAccuracy(double rangeMax, double level)
        {
            // The number is formatted with the current culture, so a missing entry becomes that
            // culture's NaN text.
            return GetDefaultResolutionByRangeMaxAndAccuracy(rangeMax, level).ToString();
        }

        /// <summary>
        /// 根据范围上限和准确度等级获取默认的分辨力
        /// </summary>
        /// <param name="rangeMax"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public double GetDefaultResolutionByRangeMaxAndAccuracy(double rangeMax, double level)
        {
            var dic = GetDefaultResolutionDictionary(rangeMax, level);
            // Takes the value of the first entry, or returns NaN if the dictionary is null or
            // empty.
            if (dic != null && dic.Count > 0) return dic.FirstOrDefault().Value;
            return Double.NaN;
        }

        /// <summary>
        /// 根据范围上限和准确度等级获取默认的分辨力
        /// </summary>
        /// <param name="rangeMax"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public Dictionary<string, double> GetDefaultResolutionDictionary(double rangeMax, double level)
        {
            // The steps are: normalise rangeMax, snap the level, build candidate range limits at
            // the matching scale, pick the nearest candidate, normalise it again and look up the
            // row. A level not in the table is replaced by the closest one, with ties going to the
            // first level in table order; for example, 3 becomes 2.5, and 0.5 becomes 0.6 because
            // 0.6 is listed before 0.4. For levels below 1, mantissa 2.4 is dropped from the
            // candidates.
            var reDic = new Dictionary<string, double>();

            // 添加小数点
            double startPoint = rangeMax;
            // Splits rangeMax into a mantissa in [1,10) and a power of ten. For example, 25
            // becomes 2.5 with exponent 1, and 0.16 becomes 1.6 with exponent -1.
            double exponent = 0;
            while (startPoint >= 10)
            {
                startPoint /= 10;
                exponent++;
            }

            while (Math.Abs(startPoint) < 1)
            {
                // Zero cannot be scaled into [1,10), so the loop stops and zero keeps exponent 0.
                if (startPoint == 0) break;
                else
                {
                    startPoint *= 10;
                    exponent--;
                }
            }

            // 如果level不在范围，取范围表内距离level最近的
            if (!ResolutionList.Select(t => t.AccuracyLevel).Contains(level))
                level = ResolutionList.Select(t => t.AccuracyLevel).OrderBy(x => Math.Abs(x - level)).First();

            // 获取表格中的范围上限值
            var rangeMaxList = ResolutionList.Select(t => t.RangeMax).Distinct().ToList();
            // 去掉2.4
            if (level < 1) rangeMaxList.Remove(2.4);
            // 修改范围上限对应的小数点位置
            var pow = Math.Pow(10, exponent);
            // The distinct mantissas are copied and then rebuilt at the input's scale. Multiplying
            // in decimal keeps a product such as 1.6 × 0.1 at 0.16 instead of picking up binary
            // rounding error.
            var list = new List<double>(rangeMaxList);
            rangeMaxList.Clear();
            rangeMaxList.AddRange(list.Select(t => (double)((decimal)t * (decimal)pow)));
            // A second set ten times larger is added so a limit near the next decade can also be
            // chosen. For example, with 30 the candidates are 10, 16, 25, 24, 40, 60, 100, 160,
            // 250, 240, 400 and 600, and the nearest is 25.
            rangeMaxList.AddRange(list.Select(t => (double)((decimal)t * (decimal)pow) * 10));

            // 取最近范围上限
            rangeMax = rangeMaxList.OrderBy(x => Math.Abs(x - rangeMax)).First();

            // 添加小数点
            double startPoint1 = rangeMax;
            // The snapped limit is normalised again with the same two loops, so 25 gives the
            // mantissa 2.5 that is used for the row lookup.
            double exponent1 = 0;
            while (startPoint1 >= 10)
            {
                startPoint1 /= 10;
                exponent1++;
            }

            while (Math.Abs(startPoint1) < 1)
            {
                if (startPoint1 == 0) break;
                else
                {
                    startPoint1 *= 10;
                    exponent1--;
                }
            }

            // An exact lookup on the snapped mantissa and level. If no row has this pair, the
            // result is an empty dictionary.
            var dicPoint = GetAllResolutionConnectBySpace(startPoint1, level);
            foreach (var value in dicPoint.Values.Distinct())
            {
                var diameterLabels = dicPoint.Where(t => t.Value == value).OrderBy(t=>t.Key).Select(t => "Φ" + t.Key.ToString());
            }

            return reDic;
        }

    }
}
