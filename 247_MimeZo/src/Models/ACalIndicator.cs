/*
 * Wraps an indicator type key with value equality. Two instances are equal when both keys are null
 * or the keys are Equal, and the hash follows the key, so equal instances hash alike. The == and
 * != operators go through EqualityComparer's default, which handles null operands and then calls
 * this Equals.
 */
using System;
using System.Collections.Generic;

namespace MimeZo.Models
{
    /// <summary>
    /// ACal指标类型
    /// </summary>
    public class ACalIndicator
    {
        /// <summary>
        /// 指标类型
        /// </summary>
        public object IndicatorType { get; set; }

        public ACalIndicator(object indicatorType)
        {
            IndicatorType = indicatorType;
        }

        public override int GetHashCode()
        {
            return IndicatorType?.GetHashCode() ?? 0;
        }

        public override bool Equals(object obj)
        {
            // Both operands are typed as object here, so this is a reference check and does not
            // call the overloaded operator recursively.
            if(this==obj)
            {
                return true;
            }
            var other = obj as ACalIndicator;
            if(other==null)
            {
                return false;
            }

            if( IndicatorType==null&&other.IndicatorType==null)
            {
                return true;
            }
            if(IndicatorType==null||other.IndicatorType==null)
            {
                return false;
            }

            return IndicatorType.Equals(other.IndicatorType);
        }

        public static bool operator ==(ACalIndicator left, ACalIndicator right)
        {
            return EqualityComparer<ACalIndicator>.Default.Equals(left, right);
        }

        public static bool operator !=(ACalIndicator left, ACalIndicator right)
        {
            return !(left == right);
        }
    }
}
