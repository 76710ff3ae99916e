/*
 * Holds the furnace reference data for one set point, on top of what the base class collects. It
 * keeps two series of readings, ElectricityData and CoolEndData, each with one entry per
 * collection time. Calculate runs the base calculation first and then averages each series into
 * ElectricityAverage and CoolEndAverage. The setters of those averages also keep a rounded display
 * string in step with each number.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// TestData.SetPointData 类，用于带回零封炉做参考的结构
    /// </summary>
    [Serializable]
    public class CalibrationFurnaceSetPointRefData : TemperatureFieldTestSetPointRefData
    {
        private ObservableCollection<SetPointDataValue> _ElectricityData;
        private double _ElectricityAverage;
        private string _ElectricityAverageString;

        private ObservableCollection<SetPointDataValue> _CoolEndData;
        private double _CoolEndAverage;
        private string _CoolEndAverageString;

        public CalibrationFurnaceSetPointRefData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes)
            : base(point, testData, collectionTimes)
        {
            // Both collections are pre-filled with one slot per collection time so readings can be
            // written by index. ElectricityData slots use the parameterless value constructor,
            // while CoolEndData slots are built with 0. When collectionTimes is 0, both
            // collections stay empty.
            ElectricityData = new ObservableCollection<SetPointDataValue>();
            CoolEndData = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < collectionTimes; i++)
            {
                ElectricityData.Add(new SetPointDataValue());
                CoolEndData.Add(new SetPointDataValue(0));
            }
        }

        #region Properties
        /// <summary>
        /// 电炉丝电阻信息
        /// </summary>
        public ObservableCollection<SetPointDataValue> ElectricityData
        {
            get
            {
                return _ElectricityData;
            }
            set
            {
                SetPropertyValue(ref _ElectricityData, value, () => ElectricityData);
            }
        }

        public double ElectricityAverage
        {
            get
            {
                return _ElectricityAverage;
            }
            set
            {
                // A NaN average shows as an empty string. Any other value is rounded to
                // DecimalDigits for display.
                if (double.IsNaN(value))
                    ElectricityAverageString = "";
                else
                    ElectricityAverageString = DecimalDigitsRound.Round(value, DecimalDigits);

                // The display string is assigned before the number is stored.
                SetPropertyValue(ref _ElectricityAverage, value, () => ElectricityAverage);
            }
        }

        public string ElectricityAverageString
        {
            get
            {
                return _ElectricityAverageString;

            }
            set
            {
                SetPropertyValue(ref _ElectricityAverageString, value, () => ElectricityAverageString);

            }

        }

        /// <summary>
        /// 冷端温度信息
        /// </summary>
        public ObservableCollection<SetPointDataValue> CoolEndData
        {
            get
            {
                return _CoolEndData;
            }
            set
            {
                SetPropertyValue(ref _CoolEndData, value, () => CoolEndData);
            }
        }


        public double CoolEndAverage
        {
            get
            {
                return _CoolEndAverage;
            }
            set
            {
                // Cold-end values are rounded with DecimalDigits_T, not with the DecimalDigits
                // used for the electricity average.
                if (double.IsNaN(value))
                    CoolEndAverageString = "";
                else
                    CoolEndAverageString = DecimalDigitsRound.Round(value, DecimalDigits_T);

                SetPropertyValue(ref _CoolEndAverage, value, () => CoolEndAverage);
            }
        }

        public string CoolEndAverageString
        {
            get
            {
                return _CoolEndAverageString;
            }
            set
            {
                SetPropertyValue(ref _CoolEndAverageString, value, () => CoolEndAverageString);
            }
        }

        #endregion
        #region method
        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // If the base calculation fails, neither average is touched and the old values and
            // strings remain.
            if (!base.Calculate())
                return false;

            // A single NaN reading makes the whole average NaN, and its string empty. For example,
            // readings 10.0, 10.2 and NaN give NaN rather than 10.1.
            if (ElectricityData != null && ElectricityData.All(t => !double.IsNaN(t.Value)))
                ElectricityAverage = ElectricityData.Average(t => t.Value);
            else
                ElectricityAverage = double.NaN;

            // Unlike the electricity series, a cold-end series with a NaN reading, or a null
            // series, falls back to 0, so its string shows a rounded zero instead of being blank.
            if (CoolEndData != null && CoolEndData.All(t => !double.IsNaN(t.Value)))
                CoolEndAverage = CoolEndData.Average(t => t.Value);
            else
                CoolEndAverage = 0;

            return true;
        }
        #endregion
    }
}
