using System;
using System.Globalization;
using Selbera.Comm;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using System.Linq;

namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Cal2 能夠吃的電流性質的物理量.
    /// </summary>
    [Serializable()]
    public class Current : PhysicalQuantity
    {
        /// <summary>
        /// Current Empty 物件.
        /// </summary>
        public static Current Empty
        {
            get
            {
                // A new instance is returned on each call.
                return new Current(Double.NaN, Unit.unknown);
            }
        }

        /// <summary>
        /// 所有電流物理量的 Unit 集合.
        /// </summary>
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get
            {
                return CurrentUnitCollection.Units;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public Current()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Current(double value, Unit unit)
        {
            this._value = value;
            // A unit outside the current unit collection becomes Unit.unknown.
            if (UnitCollection.Contains(unit))
                this._unit = unit;
            else
                this._unit = Unit.unknown;
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Current(value, unit);
        }

        /// <summary>
        /// Current 物件所屬的 Unit 集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Current.UnitCollectionInstance; }
        }

        #region Parse & TryParse Method ------------------------------
        /// <summary>
        /// Static Method 將指定的文字轉換為 Current 物件.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        /// <returns>Current 物件.</returns>
        public static Current Parse(string value, string unit)
        {
            return Parse(value, Unit.Parse(unit));
        }

        /// <summary>
        /// Static Method 將指定的文字轉換為 Current 物件.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        /// <returns>Current 物件.</returns>
        public static Current Parse(double value, string unit)
        {
            return new Current(value, Unit.Parse(unit));
        }

        /// <summary>
        /// Static Method 將指定的文字轉換為 Current 物件.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        /// <returns>Current 物件.</returns>
        public static Current Parse(string value, Unit unit)
        {
            double v = double.NaN;

            // A null or empty string gives NaN with the given unit.
            if (String.IsNullOrEmpty(value))
                return new Current(Double.NaN, unit);

            // Parsing uses the invariant culture, so "." is always the decimal separator.
            if (!Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out v))
                v = double.NaN;

            return new Current(v, unit);
        }

        /// <summary>
        /// Static Method 將指定的文字轉換為 Current 物件.
        /// </summary>
        /// <param name="value">數值.</param>
        /// <param name="unit">單位.</param>
        /// <returns>Current 物件.</returns>
        public static Current Parse(double value, Unit unit)
        {
            return new Current(value, unit);
        }

        /// <summary>
        /// 嘗試將指定的數字文字表示轉換為其對應的 Current. 
        /// </summary>
        /// <param name="value">一個包含要轉換的數字的字串.</param>
        /// <param name="unit">一個包含單位字串.</param>
        /// <param name="result">當方法傳回時, 如果轉換成功, 則包含相當於 value中數值的值, 如果轉換失敗, 則為零.</param>
        /// <returns>如果 s 轉換成功, 則為 true, 否則為 false.</returns>
        public static bool TryParse(string value, string unit, out Current result)
        {
            // Returns false whenever the parsed result is empty. result still holds that empty
            // object, not zero.
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }

        /// <summary>
        /// 嘗試將指定的數字文字表示轉換為其對應的 Current. 
        /// </summary>
        /// <param name="value">一個包含要轉換的數字的字串.</param>
        /// <param name="unit">一個包含單位字串.</param>
        /// <param name="result">當方法傳回時, 如果轉換成功, 則包含相當於 value中數值的值, 如果轉換失敗, 則為零.</param>
        /// <returns>如果 s 轉換成功, 則為 true, 否則為 false.</returns>
        public static bool TryParse(double value, string unit, out Current result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }

        /// <summary>
        /// 嘗試將指定的數字文字表示轉換為其對應的 Current. 
        /// </summary>
        /// <param name="value">一個包含要轉換的數字的字串.</param>
        /// <param name="unit">量測單位.</param>
        /// <param name="result">當方法傳回時, 如果轉換成功, 則包含相當於 value中數值的值, 如果轉換失敗, 則為零.</param>
        /// <returns>如果 s 轉換成功, 則為 true, 否則為 false.</returns>
        public static bool TryParse(string value, Unit unit, out Current result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }

        /// <summary>
        /// 嘗試將指定的數字文字表示轉換為其對應的 Current. 
        /// </summary>
        /// <param name="value">一個包含要轉換的數字的字串.</param>
        /// <param name="unit">量測單位.</param>
        /// <param name="result">當方法傳回時, 如果轉換成功, 則包含相當於 value中數值的值, 如果轉換失敗, 則為零.</param>
        /// <returns>如果 s 轉換成功, 則為 true, 否則為 false.</returns>
        public static bool TryParse(double value, Unit unit, out Current result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;

            return true;
        }
        #endregion

        public new Current ToUnit(Unit unit)
        {
            // The cast yields null if the base conversion does not return a Current.
            return base.ToOtherUnit(unit) as Current;
        }
    }
}
