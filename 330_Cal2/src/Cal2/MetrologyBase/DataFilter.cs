/*
 * Collects raw samples and reduces them to one value, either the median or a mean after dropping
 * extremes, as the DataCollectorFilteringMethod chooses. Capacity only drives IsFull; Add and
 * AddRange keep accepting samples past it.
 */
namespace Cal2.MetrologyBase
{
    using System.Collections.Generic;
    using System.Linq;

    public class DataFilter
    {
        public bool IsFull
        {
            get { return _value.Count >= _capacity; }
        }
        private int _capacity;
        private int _leaveOutExtremums;
        private DataCollectorFilteringMethod _filteringMethod;
        private List<double> _value = new List<double>();
        /// <summary>
        /// leaveOutExtremums is how many of the lowest and of the highest samples the mean branch
        /// drops; the two-argument overload passes 1.
        /// </summary>
        public DataFilter(int capacity, DataCollectorFilteringMethod filteringMethod,int leaveOutExtremums)
        {
            if (capacity < 2) capacity = 2;
            _capacity = capacity;
            _filteringMethod = filteringMethod;
            _leaveOutExtremums = leaveOutExtremums;
        }

        public DataFilter(int capacity, DataCollectorFilteringMethod filteringMethod):this(capacity,filteringMethod,1)
        {
        }

        public void Add(double value)
        {
            _value.Add(value);
        }

        public void AddRange(double[] list)
        {
            _value.AddRange(list);
        }

        public double GetValue()
        {
            // Returns NaN when there are no samples. Sorting and trimming alter the stored list,
            // so a second call works on already-trimmed data.
            if (_value.Count == 0) return double.NaN;
            _value.Sort();
            if (_filteringMethod == DataCollectorFilteringMethod.Median)
            {
                // Even counts take the upper middle: 1,2,3,4 gives 3.
                return _value[_value.Count / 2];
            }
            else
            {
                try
                {
                    // With a setting of 1 and samples 5,1,3,9,2, the sorted list 1,2,3,5,9 loses 1
                    // and 9, and 2,3,5 average to about 3.33. With fewer than 2n+1 samples but at
                    // least 3, one sample is dropped from each end instead.
                    if (_leaveOutExtremums > 0 && _value.Count >= _leaveOutExtremums*2+1)
                    {
                        _value.RemoveRange(0, _leaveOutExtremums);
                        _value.RemoveRange(_value.Count - _leaveOutExtremums, _leaveOutExtremums);
                    }
                    else if (_value.Count >= 3)
                    {
                        _value.RemoveAt(0);
                        _value.RemoveAt(_value.Count - 1);
                    }
                }
                catch
                {
                }
                return _value.Average();
            }
        }
    }
}
