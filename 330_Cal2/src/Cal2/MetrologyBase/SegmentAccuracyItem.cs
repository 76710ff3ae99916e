/*
 * Describes the accuracy spec for one segment of a measuring range as a sum of percent of reading,
 * percent of full scale and a fixed value. CompareTo sorts segments by RangeMin.
 */
using System;
using System.Collections.Generic;

namespace Cal2.MetrologyBase
{
	[Serializable]
	public class SegmentAccuracyItem : IComparable
	{
		public SegmentAccuracyItem()
		{
			FixedValue = 0;
		}

		public SegmentAccuracyItem(double rangeMin, double rangeMax, double percentReading,
			double percentRange, double fixedValue)
		{
			RangeMin = rangeMin;
			RangeMax = rangeMax;
			PercentReading = percentReading;
			PercentRange = percentRange;
			
			// A NaN fixed value becomes 0, which drops that term from ToString.
			if (Double.IsNaN(fixedValue))
				fixedValue = 0;
			FixedValue = fixedValue;
		}

		public SegmentAccuracyItem(double rangeMin, double rangeMax, double percentReading,
			double percentRange, double fixedValue, string unit)
		{
			RangeMin = rangeMin;
			RangeMax = rangeMax;
			PercentReading = percentReading;
			PercentRange = percentRange;

			if (Double.IsNaN(fixedValue))
				fixedValue = 0;
			FixedValue = fixedValue;

			Unit = unit;
		}


        public string ModelID { get; set; }

        public double RangeMin { get; set; }

		public double RangeMax { get; set; }

		public double PercentReading { get; set; }

		public double PercentRange { get; set; }

		public double FixedValue { get; set; }

        public string Unit { get; set; }


		public override string ToString()
		{
            KeyValuePair<double, string>[] arry =
						{
							new KeyValuePair<double, string>(PercentReading, "% rdg"),
							new KeyValuePair<double, string>(PercentRange, "% FS"),
							new KeyValuePair<double, string>(FixedValue, " " + Unit)
						};

            List<string> reuslt = new List<string>();
			foreach (KeyValuePair<double, string> info in arry)
			{
				// Zero terms are skipped. For range 0 to 100 kPa with 0.1 % rdg, 0 % FS and a
				// fixed 0.5, the result is "(0～100)kPa : 0.1% rdg + 0.5 kPa". With all three terms
				// zero, the result is empty.
				if (info.Key != 0)
				{
					reuslt.Add(String.Format("{0}{1}", info.Key, info.Value));
				}
			}

			

			if (reuslt.Count > 0)
			{
                return string.Format("({0}～{1}){2} : {3}", RangeMin, RangeMax, this.Unit, string.Join(" + ", reuslt));
			}
			else
			{

				return String.Empty;
			}
		}

		public int CompareTo(object obj)
		{
			SegmentAccuracyItem target = obj as SegmentAccuracyItem;
			// An object that is not a SegmentAccuracyItem compares as equal to this one.
			if (target == null)
				return 0;
			return this.RangeMin.CompareTo(target.RangeMin);
		}

       
	    
	}
}
