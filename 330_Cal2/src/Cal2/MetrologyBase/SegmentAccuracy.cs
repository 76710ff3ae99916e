/*
 * Holds the table of a custom accuracy: an ordered list of SegmentAccuracyItem rows. Each row has
 * a percent of range, a percent of reading, a fixed value, range limits and a unit. The
 * constructor creates the list empty, but the setter accepts any list, including null. Equality is
 * by content: two tables are equal when both lists are null, or when they have the same length and
 * the same six fields row by row.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.MetrologyBase
{
    [Serializable]
    public  class SegmentAccuracy
    {
        ObservableCollection<SegmentAccuracyItem> _AccuracyItems;
     
        public SegmentAccuracy()
        {
            _AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
        }

        public ObservableCollection<SegmentAccuracyItem> AccuracyItems
        {
            get { return _AccuracyItems; }
            // Replacing the list, even with null, is allowed. PressureAccuracy.IsValidAccuracy
            // treats a null or empty list as not valid for Custom.
            set {_AccuracyItems=value; }
        }

        /// <summary>
        /// Rows are compared by position, so the same rows in another order are unequal. Example:
        /// lists [a, b] and [a, b] are equal, but [a, b] and [b, a] are not. A null list equals
        /// only another null list.
        /// </summary>
        public static bool operator ==(SegmentAccuracy p1, SegmentAccuracy p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                if (p1.AccuracyItems == null && p2.AccuracyItems == null)
                    return true;
                else if (p1.AccuracyItems != null && p2.AccuracyItems != null)
                {
                    if (p1.AccuracyItems.Count != p2.AccuracyItems.Count)
                        return false;
                    else
                    {
                        for (int i = 0; i < p1.AccuracyItems.Count; i++)
                        {
                            // Each field uses its own != operator, and the first differing field
                            // ends the comparison.
                            if (p1.AccuracyItems[i].PercentRange != p2.AccuracyItems[i].PercentRange ||
                                p1.AccuracyItems[i].PercentReading != p2.AccuracyItems[i].PercentReading ||
                                p1.AccuracyItems[i].FixedValue != p2.AccuracyItems[i].FixedValue ||
                                p1.AccuracyItems[i].RangeMax != p2.AccuracyItems[i].RangeMax ||
                                p1.AccuracyItems[i].RangeMin != p2.AccuracyItems[i].RangeMin ||
                                p1.AccuracyItems[i].Unit != p2.AccuracyItems[i].Unit)
                                return false;
                        }
                        return true;
                    }
                }
                else
                    return false;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The negation of == in every branch, comparing rows by position in the same way.
        /// </summary>
        public static bool operator !=(SegmentAccuracy p1, SegmentAccuracy p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                if (p1.AccuracyItems == null && p2.AccuracyItems == null)
                    return false;
                else if (p1.AccuracyItems != null && p2.AccuracyItems != null)
                {
                    if (p1.AccuracyItems.Count != p2.AccuracyItems.Count)
                        return true;
                    else
                    {
                        for (int i = 0; i < p1.AccuracyItems.Count; i++)
                        {
                            if (p1.AccuracyItems[i].PercentRange != p2.AccuracyItems[i].PercentRange ||
                                p1.AccuracyItems[i].PercentReading != p2.AccuracyItems[i].PercentReading ||
                                p1.AccuracyItems[i].FixedValue != p2.AccuracyItems[i].FixedValue ||
                                p1.AccuracyItems[i].RangeMax != p2.AccuracyItems[i].RangeMax ||
                                p1.AccuracyItems[i].RangeMin != p2.AccuracyItems[i].RangeMin ||
                                p1.AccuracyItems[i].Unit != p2.AccuracyItems[i].Unit)
                                return true;
                        }
                        return false;
                    }
                }
                else
                    return true;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Delegates to ==, so two separate tables with the same rows are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SegmentAccuracy)
            {
                SegmentAccuracy p = (SegmentAccuracy)obj;
                return p == this;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
