using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;


namespace Cal2.MetrologyBase.Humiditys
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 濕度性質的物理量的範圍.
    /// </summary>
    [Serializable()]
    public class HumidityRange : PhysicalQuantityRange
    {
        /// <summary>
        /// This shared instance is returned for every Empty request.
        /// </summary>
        static HumidityRange _Empty = new HumidityRange(double.NaN, double.NaN);

        /// <summary>
        /// HumidityRange Empty 物件.
        /// </summary>
        public static HumidityRange Empty
        {
            get
            {
                return _Empty;
            }
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        public HumidityRange()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">濕度下限.</param>
        /// <param name="up">濕度上限.</param>
        public HumidityRange(double down, double up)
        {
            // These bounds use the RH unit.
            this.Lower = new Humidity(down);
            this.Upper = new Humidity(up);
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        /// <param name="unit">物理量單位.</param>
        public HumidityRange(double down, double up, Unit unit)
        {
            this.Lower = new Humidity(down, unit);
            this.Upper = new Humidity(up, unit);
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">濕度.</param>
        /// <param name="up">濕度上限.</param>
        public HumidityRange(Humidity down, Humidity up)
        {
            // Only the values are copied, and the bounds take the RH unit.
            this.Lower = new Humidity(down.Value);
            this.Upper = new Humidity(up.Value);
        }


        /// <summary>
        /// 比對一個範圍是否涵蓋指定的值.
        /// </summary>
        /// <param name="p">指定濕度.</param>
        /// <returns>true 若範圍涵蓋指定的物理量.</returns>
        public bool? Contains_Span(PhysicalQuantity p)
        {
            if (this.IsEmpty())
                return null;

            if (p == null || p.IsEmpty())
                return false;

            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// PhysicalQuantityRange 物件所使用的單位集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Humidity.UnitCollectionInstance; }
        }

        /// <summary>
        /// 建立一個指定 Lowet Bound 的 PhysicalQuantity 物件.
        /// </summary>
        /// <param name="lowerValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            // The unit argument is not used here. The quantity is created in RH.
            return new Humidity(lowerValue);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            // Only the values are carried over, so the new range uses RH.
            return new HumidityRange(lower.Value, upper.Value);
        }

        /// <summary>
        /// 由小(Lower)至大(Upper)格式化濕度範圍.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (this.IsEmpty())
                return string.Empty;

            // The separator is the full-width "～". The other overload uses ASCII "~".
            return string.Format("({0}～{1}){2}", this.Lower.Value, this.Upper.Value, this.Lower.Unit);
        }

        /// <summary>
        /// 由小(Lower)至大(Upper)格式化濕度範圍.
        /// </summary>
        /// <param name="format">格式代碼, 參考 Double.ToString 的格式代碼.</param>
        /// <param name="provider">提供格式化數值時有關文化特性的資訊.</param>
        /// <returns>由小(Lower)至大(Upper)格式化的濕度範圍.</returns>
        public override string ToString(string format, IFormatProvider provider)
        {
            if (this.IsEmpty())
                return string.Empty;

            return string.Format("({0}~{1}){2}",
                this.Lower.Value.ToString(format, provider),
                this.Upper.Value.ToString(format, provider),
                this.Lower.Unit);
        }
    }
}
