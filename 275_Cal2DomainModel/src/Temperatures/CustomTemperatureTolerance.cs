/*
 * Keeps a user-defined, ordered list of temperature tolerances and picks the entry that applies to
 * a set point. When the set point lies outside every range, it clamps to the first or last entry.
 * The whole object round-trips through binary serialization: WriteToBuffer produces the bytes and
 * CreateInstance rebuilds an instance from them. Tolerances raises its own change notification
 * only when the collection is replaced; adding items is reported by the collection itself.
 */
using System;
using System.Linq;
using System.IO;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 使用者自己定義的溫度允差
    /// </summary>
    [Serializable]
    public class CustomTemperatureTolerance : SimpleViewModel
    {
        /// <summary>
        /// 溫度允許的集合 
        /// </summary>
        private ObservableCollection<TemperatureTolerance> _Tolerances;
        public ObservableCollection<TemperatureTolerance> Tolerances
        {
            get { return _Tolerances; }
            set { SetPropertyValue(ref _Tolerances, value, () => Tolerances); }
        }


        /// <summary>
        /// 獲得 SetPoint 符合哪一個溫度區間，自動抓取跟溫度相對應的溫度允差
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public TemperatureTolerance GetTemperatureTolerance(Temperature setPoint)
        {
            // A null or empty list yields null rather than an exception, so callers must handle a
            // null result.
            if (Tolerances == null || Tolerances.Count == 0) return null;

            // Only entries of type Temperature take part. The search keeps list order, so where
            // ranges overlap the earliest entry wins.
            var nonFormulas = Tolerances.Where(x => x.Type == TemperatureToleranceType.Temperature).ToList();
            var result = nonFormulas.FirstOrDefault(x => x.Range.Contains(setPoint));

            // Clamping assumes the list is sorted ascending. Example: with ranges 0–100 and
            // 100–200, a set point of −50 returns the first entry and 250 returns the last. A
            // value inside a gap between two non-touching ranges still returns null.
            if (result == null)
            {
                // 如果 setPoint低於最小的TemperatureTolerance MinValue 則回傳 nonFormulas[0]
                // 如果 setPoint大於TemperatureTolerance MaxValue則回傳 nonFormulas[nonFormulas.Count-1]
                if (nonFormulas.Count == 0) return null;

                // (1) SetPoint低於第一個TemperatureTolerance MinValue 則回傳 nonFormulas[0]
                var minTemperatureRange = new TemperatureRange(double.MinValue, nonFormulas[0].Range.Lower.Value, nonFormulas[0].ToleranceUnit);
                if (minTemperatureRange.Contains(setPoint)) return nonFormulas[0];

                // (2) SetPoint大於TemperatureTolerance MaxValue則回傳 nonFormulas[nonFormulas.Count-1]
                var maxTemperatureRange = new TemperatureRange(nonFormulas[nonFormulas.Count - 1].Range.Upper.Value, double.MaxValue, nonFormulas[nonFormulas.Count - 1].ToleranceUnit);
                if (maxTemperatureRange.Contains(setPoint))
                    return nonFormulas[nonFormulas.Count - 1];
            }

            return result;
        }

        /// <summary>
        /// 以byte建立物件
        /// </summary>
        public static CustomTemperatureTolerance CreateInstance(byte[] data)
        {
            CustomTemperatureTolerance tolerance = null;
            // Null data, empty data and a failed deserialization all end in a fresh instance whose
            // Tolerances is null, so this method never returns null.
            if (data != null && data.Length != 0)
            {
                tolerance = SerializerFactory.BinaryDeserialize(typeof(CustomTemperatureTolerance), data) as CustomTemperatureTolerance;
            }
            if (tolerance == null)
            {
                tolerance = new CustomTemperatureTolerance();
            }

            return tolerance;
        }

        /// <summary>
        /// 寫入到Buffer
        /// </summary>
        /// <returns></returns>
        public byte[] WriteToBuffer()
        {
            // Returns null when serialization produced no stream or a zero-length stream.
            using (MemoryStream stream = SerializerFactory.BinarySerialize(this))
            {
                if (stream != null && stream.Length > 0)
                {
                    return stream.GetBuffer();
                }

                return null;
            }
        }

    }
}
