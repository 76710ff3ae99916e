/*
 * Common base for thermometer-type set points. It keeps one UUT reading per calibration cycle,
 * their average, the corrected temperature, its deviation and the tolerance range. Each number is
 * paired with a string formatted to UUTDecimalDigits_T. A calculation pass parses the reading
 * strings in AssignmentData, requires every reading to be a number in ValidData and averages them
 * in CalculateAverage, leaving Corrected_t and Delta_t for subclasses to fill. ClearTestData
 * empties the readings and then calls the virtual ClearResultData, so overrides of that method
 * also run on a full clear.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Domain.Thermology;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public abstract class ThermometerSetPointDataBase : TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// UUT的读数 
        /// </summary>
        private ObservableCollection<SetPointDataValue> _UUTData;
        /// <summary>
        /// UUT的读数的均值
        /// </summary>
        private double _UUTAverage;
        /// <summary>
        /// UUT的读数的均值的字符串
        /// </summary>
        private string _UUTAverageString;
        /// <summary>
        /// 修正之后的测试点温度值
        /// </summary>
        private double _Corrected_t;
        /// <summary>
        /// 修正之后的测试点温度值的字符串
        /// </summary>
        private string _Corrected_tString;
        /// <summary>
        /// 修正之后的点的温度的偏差值
        /// </summary>
        protected double _Delta_t;
        /// <summary>
        /// 修正之后的点的温度的偏差值的字符串
        /// </summary>
        private string _Delta_tString;
        /// <summary>
        /// Fixed to true for every thermometer subclass that does not override it.
        /// </summary>
        public override bool IsUseTemperatureShowRefValue
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// UUT的读数 
        /// </summary>
        public ObservableCollection<SetPointDataValue> UUTData
        {
            get { return _UUTData; }
            set
            {
                SetPropertyValue(ref _UUTData, value, "UUTData");
            }
        }
        /// <summary>
        /// UUT的读数的均值
        /// </summary>
        public double UUTAverage
        {
            get { return _UUTAverage; }
            set
            {
                // Like every numeric setter here, it writes the formatted string before storing
                // the number, which needs TestData to be a TemperatureTestData.
                UUTAverageString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _UUTAverage, value, "UUTAverage");
            }
        }
        /// <summary>
        /// UUT的读数的均值的字符串
        /// </summary>
        public string UUTAverageString
        {
            get { return _UUTAverageString; }
            set
            {
                SetPropertyValue(ref _UUTAverageString, value, "UUTAverageString");
            }
        }

        /// <summary>
        /// 修正之后的点的温度值
        /// </summary>
        public double Corrected_t
        {
            get
            {
                return _Corrected_t;
            }
            set
            {
                Corrected_tString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Corrected_t, value, "Corrected_t");
            }
        }

        /// <summary>
        /// 修正之后的点的温度值字符串
        /// </summary>
        public string Corrected_tString
        {
            get { return _Corrected_tString; }
            set
            {
                SetPropertyValue(ref _Corrected_tString, value, "Corrected_tString");
            }
        }
        /// <summary>
        /// 修正之后的点的温度的偏差值
        /// </summary>
        public virtual double Delta_t
        {
            get
            {
                return _Delta_t;
            }
            // The protected _Delta_t lets subclasses write the value without refreshing
            // Delta_tString.
            set
            {
                Delta_tString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Delta_t, value, "Delta_t");
            }
        }

        /// <summary>
        /// 修正之后的点的温度的偏差值的字符串
        /// </summary>
        public string Delta_tString
        {
            get { return _Delta_tString; }
            set
            {
                SetPropertyValue(ref _Delta_tString, value, "Delta_tString");
            }
        }

        /// <summary>
        /// Created with the instance, so ClearResultData can call ClearValue before any tolerance
        /// has been set.
        /// </summary>
        private ToleranceValue _ToleranceValue = new ToleranceValue();
        /// <summary>
        /// 指示计的示值误差范围
        /// </summary>
        public ToleranceValue ToleranceValue
        {
            get
            {
                return _ToleranceValue;
            }
            set
            {
                SetPropertyValue(ref _ToleranceValue, value, "ToleranceValue");
            }
        }

        public ThermometerSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            // One empty reading is created per cycle in the calibration item profile; with zero
            // cycles the list stays empty and CalculateAverage skips averaging.
            UUTData = new ObservableCollection<SetPointDataValue>();
            for (int ii = 0; ii < CalibrationItemProfile.Cycles; ii++)
            {
                UUTData.Add(new SetPointDataValue());
            }
        }

        #region set point data opertation
        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            ClearResultData();
        }

        /// <summary>
        /// 清除结果数据
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            // The chained assignment runs the setters from right to left, Corrected_t first, and
            // each one refreshes its string.
            UUTAverage = Delta_t = Corrected_t = double.NaN;
            ToleranceValue.ClearValue();
        }

        public override bool ValidData()
        {
            if (base.ValidData() == false)
            {
                return false;
            }
            // Every reading must be a number: once the base checks pass, a single NaN, such as an
            // entry that did not parse, makes the data invalid.
            var uutdata = new System.Collections.Generic.List<double>();
            foreach (var data in this.UUTData)
            {
                uutdata.Add(data.Value);
            }
            return !(PressureDataCalculator.ContainNaN(uutdata));
        }

        public override void AssignmentData()
        {
            base.AssignmentData();
            double value = double.NaN;
            if (UUTData != null)
            {
                foreach (var data in UUTData)
                {
                    // double.TryParse uses the current culture; text that does not parse becomes
                    // NaN rather than keeping the old value.
                    if (double.TryParse(data.BindingString, out value))
                    {
                        data.Value = value;
                    }
                    else
                    {
                        data.Value = double.NaN;
                    }
                }
            }
        }

        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTData != null && UUTData.Count > 0)
            {
                // The mean is rounded to UUTDecimalDigits_T; for example, readings of 100.12,
                // 100.15 and 100.14 average 100.1367, which becomes 100.14 with two digits.
                UUTAverage = DecimalDigitsRound.RoundDouble(UUTData.Average(t => t.Value), (TestData as TemperatureTestData).UUTDecimalDigits_T);
            }
        }

        public override void SetUUTDataDecimalDigits()
        {
            // Without test data there is no digit setting to copy; otherwise each reading receives
            // UUTDecimalDigits_T.
            if (TestData == null)
            {
                return;
            }
            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (var data in UUTData)
                {
                    data.DecimalDigits = (TestData as TemperatureTestData).UUTDecimalDigits_T;
                }
            }
        }
        #endregion
    }
}
