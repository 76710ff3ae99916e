/*
 * A fixed table of eleven named fix points, each with a temperature plus stability, repeatability,
 * self-heating and TC repeat values for SPRT uncertainty. The static constructor builds the table
 * once, ordered from the highest FixPoint to the lowest. MatchFixPointData walks that order to
 * find the entry closest to a given temperature. The constructor is private, so the table entries
 * are the only instances.
 */
using System;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Uncertainty.Helpers
{
    /// <summary>
    /// 不確定度使用的 Fix Point data
    /// </summary>
    [Serializable]
    public class SPRTUncertaintyFixPointData
    {
        private int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private double _FixPoint;

        public double FixPoint
        {
            get { return _FixPoint; }
            set { _FixPoint = value; }
        }
        /// <summary>
        /// 穩定性
        /// </summary>
        private double _Stability;
        public double Stability
        {
            get { return _Stability; }
            set { _Stability = value; }
        }
        /// <summary>
        /// 重複性
        /// </summary>
        private double _RepeatValue;

        public double RepeatValue
        {
            get { return _RepeatValue; }
            set { _RepeatValue = value; }
        }
        /// <summary>
        /// self Heating, 自熱效應
        /// </summary>
        private double _SelfHeating;

        public double SelfHeating
        {
            get { return _SelfHeating; }
            set { _SelfHeating = value; }
        }

        private double _TCRepeat;

        public double TCRepeat
        {
            get { return _TCRepeat; }
            set { _TCRepeat = value; }
        }

        /// <summary>
        /// Must stay sorted by FixPoint in descending order, because MatchFixPointData stops at the
        /// first entry below the temperature and relies on that order.
        /// </summary>
        private static ObservableCollection<SPRTUncertaintyFixPointData> sPRTUncertaintyFixPointDatas;

        static SPRTUncertaintyFixPointData()
        {
            sPRTUncertaintyFixPointDatas = new ObservableCollection<SPRTUncertaintyFixPointData>();
            // IDs run from 0 to 10 in list order, so each ID equals its index.
            sPRTUncertaintyFixPointDatas = new ObservableCollection<SPRTUncertaintyFixPointData>
            {
                new SPRTUncertaintyFixPointData(0, "Ag", 961.78, 24, 6, 0, 2.5),
                new SPRTUncertaintyFixPointData(1, "Al", 660.323, 24, 6, 0, 1.5),
                new SPRTUncertaintyFixPointData(2, "Zn", 419.527, 18, 4, 0, 1.5),
                new SPRTUncertaintyFixPointData(3, "Sn", 231.928, 14, 3.6, 0, 1.5),
                new SPRTUncertaintyFixPointData(4, "In", 156.598, 14, 3.6, 0, 1.5),
                new SPRTUncertaintyFixPointData(5, "H2O", 100, 14, 3.4, 0, 1.5),
                new SPRTUncertaintyFixPointData(6, "Ga", 29.764, 8, 3, 4, 1.5),
                new SPRTUncertaintyFixPointData(7, "Rpt", 0.01, 10, 3, 4, 1.5),
                new SPRTUncertaintyFixPointData(8, "Hg", -38.834, 10, 3, 4, 1.5),
                new SPRTUncertaintyFixPointData(9,"Ar",-189.344, 16, 6, 4, 1.5),
                new SPRTUncertaintyFixPointData(10,"Zero", -273.15, 16, 6, 4, 1.5)
            };
        }

        /// <summary>
        /// tcRepeat defaults to 1.5; the Ag entry is the only one that passes a different value.
        /// </summary>
        private SPRTUncertaintyFixPointData(int ID, string name, double fixPoint, double stability, double repeatValue, double selfHeating, double tcRepeat = 1.5)
        {
            _ID = ID;
            _Name = name;
            _FixPoint = fixPoint;
            Stability = stability;
            RepeatValue = repeatValue;
            SelfHeating = selfHeating;
            TCRepeat = tcRepeat;
        }

        public bool IsEquals(string value)
        {
            // Matches Name case-insensitively by upper-casing both sides; value must not be null.
            string tmp = value.ToUpper();
            return tmp == this.Name.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == this.ID;
        }

        /// <summary>
        /// Only calls the base. Equals is not overridden, so equality stays by reference; use
        /// IsEquals to compare by name or ID.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static SPRTUncertaintyFixPointData MatchFixPointData(double temperature)
        {
            SPRTUncertaintyFixPointData data = null;

            double distance = double.NaN;
            SPRTUncertaintyFixPointData previousData = null;

            // Before each step, distance and previousData describe the entry just above the
            // current one.
            for (int index = 0; index < sPRTUncertaintyFixPointDatas.Count; index++)
            {
                // The first entry below the temperature and the entry before it bracket the
                // temperature. The closer one wins, and a tie goes to the higher entry. Example:
                // 500 lies between Al (distance 160.323) and Zn (distance 80.473), so Zn is
                // returned; at 600, Al wins with 60.323.
                if (temperature > sPRTUncertaintyFixPointDatas[index].FixPoint)
                {
                    // NaN means the temperature is above the first entry, so 1000 returns Ag.
                    if (double.IsNaN(distance) || distance > Math.Abs(sPRTUncertaintyFixPointDatas[index].FixPoint - temperature))
                    {
                        data = sPRTUncertaintyFixPointDatas[index];
                    }
                    else
                    {
                        data = previousData;
                    }
                    break;
                }

                previousData = sPRTUncertaintyFixPointDatas[index];
                distance = Math.Abs(sPRTUncertaintyFixPointDatas[index].FixPoint - temperature);
            }

            // The result is null when the loop never breaks, which happens when the temperature is
            // at or below -273.15. A temperature equal to any other fix point returns that point,
            // since its distance is 0.
            return data;

        }
    }
}
