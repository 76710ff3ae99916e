/*
 * Holds the readings for one sampling moment of a thermal-simulation point: the UUT readings in
 * UUTData, plus the reference collections kept by the base class. The constructor seeds one UUT
 * slot and, when RefData is empty, one slot in each reference collection. AssignmentData parses
 * each UUT slot's BindingString into its Value, ValidData rejects the set if any value is NaN, and
 * CalculateAverage fills UUTAverage for the owning point to read. Calculate here returns false;
 * the owner computes the results.
 */
using Cal2.Dongles.Client.Interfaces;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureThermalSimulationSubSetPointDataBase : TemperatureIndicatorSetPointDataBase
    {
        private System.Collections.ObjectModel.ObservableCollection<SetPointDataValue> _UUTData;
        private double _UUTAverage;
        private String _UUTAverageString;
        private double _Delta_t;
        private String _Delta_tString;
        private double _ToleranceValue;
        private String _ToleranceString;


        protected override Calibration.Profiles.Temperature.TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get
            {
                // Always reports the ThermalSimulation item type, whatever the point or test data.
                return Profiles.Temperature.TemperatureCalibrationItemType.ThermalSimulation;
            }
        }



        /// <summary>
        /// 被校温度户内机温度
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SetPointDataValue> UUTData
        {
            get { return _UUTData; }
            set { SetPropertyValue(ref _UUTData, value, () => UUTData); }
        }

        /// <summary>
        /// 被校户内机温度平均值
        /// </summary>
        public double UUTAverage
        {
            get { return _UUTAverage; }
            set
            {
                // The average's string is rounded with the UUT reading digits.
                UUTAverageString = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _UUTAverage, value, () => UUTAverage);
            }
        }

        public String UUTAverageString
        {
            get { return _UUTAverageString; }
            set
            {
                SetPropertyValue(ref _UUTAverageString, value, () => UUTAverageString);
            }
        }

        /// <summary>
        /// 平均参考温度
        /// </summary>
        public double Delta_t
        {
            get { return _Delta_t; }
            set
            {
                // Delta_t and ToleranceValue are formatted with UUTDecimalDigits_T. TestData must
                // be a TemperatureTestData here, because the as-cast result is dereferenced.
                Delta_tString = Util.DecimalDigitsRound.Round(value, (TestData as TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Delta_t, value, () => Delta_t);
            }
        }

        public String Delta_tString
        {
            get { return _Delta_tString; }
            set
            {
                SetPropertyValue(ref _Delta_tString, value, () => Delta_tString);
            }
        }

        /// <summary>
        /// 允许的最大热模拟误差
        /// </summary>
        public double ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                ToleranceString = Util.DecimalDigitsRound.Round(value, (TestData as TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _ToleranceValue, value, () => ToleranceValue);
            }
        }

        /// <summary>
        /// 允许的最大热模拟误差
        /// </summary>
        public String ToleranceString
        {
            get { return _ToleranceString; }
            set
            {
                SetPropertyValue(ref _ToleranceString, value, () => ToleranceString);
            }
        }

        public override Boolean IsUseTemperatureShowRefValue
        {
            // Always true for this type.
            get { return true; }
        }


        public TemperatureThermalSimulationSubSetPointDataBase(Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo point, Calibration.TestData.TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {

            UUTData = new System.Collections.ObjectModel.ObservableCollection<SetPointDataValue>();
            UUTData.Add(new SetPointDataValue());
            // Reference slots are added only when RefData exists and is empty, so slots the base
            // constructor already created are kept. The other three collections are assumed
            // non-null whenever RefData is, and the cold-end slot is built with
            // SetPointDataValue(0) while the others use the default constructor.
            if (RefData != null && RefData.Count < 1)
            {
                RefData.Add(new SetPointDataValue());
                RefElectricityData.Add(new SetPointDataValue());
                CoolEndRefTemperatureData.Add(new SetPointDataValue(0));
                RefTemperatureData.Add(new SetPointDataValue());
            }
            
        }

        public override void ClearTestData()
        {
   
            base.ClearTestData();
            // The UUT values are cleared after the base readings, and then the results are
            // cleared.
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            ClearResultData();
        }

        public override void ClearResultData()
        {
      
            base.ClearResultData();
            // The chained assignment sets ToleranceValue, then Delta_t, then UUTAverage to NaN,
            // each through its setter, so the string twins are reformatted as well.
            UUTAverage = Delta_t = ToleranceValue = double.NaN;
        }

        public override void SetDataDecimalDigits()
        {


            // Digits come from TestData, so nothing changes without it. The base method is not
            // called, and the body matches SetUUTDataDecimalDigits.
            if (TestData == null)
                return;
            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (var d in UUTData)
                {
                    d.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }

        }

        public override bool ValidData()
        {
            // Base validity is checked first; the UUT values are examined only if it passes.
            var t = base.ValidData();
            if (!t)
                return false;

            List<double> value = new List<double>();
            foreach (var d in UUTData)
            {
                value.Add(d.Value);
            }
            // A true result from ContainNaN marks the set invalid, so a single unparsed UUT
            // reading is enough to reject it.
            return !PressureDataCalculator.ContainNaN(value);
        }

        public override void AssignmentData()
        {
            base.AssignmentData();
            double result = double.NaN;
            if (UUTData != null)
            {
                foreach (var d in UUTData)
                {
                    // double.TryParse uses the current culture here. Any text that fails to parse,
                    // including empty text, becomes NaN, which ValidData then rejects.
                    if (double.TryParse(d.BindingString, out result))
                        d.Value = result;
                    else
                        d.Value = double.NaN;
                }
            }

      
        }


        public override void CalculateAverage()
        {
            base.CalculateAverage();
            // With empty UUTData the previous average is kept. One NaN reading makes the average
            // NaN, and with only the seeded slot the average equals that single reading.
            if (UUTData != null && UUTData.Count > 0)
            {
                UUTAverage = UUTData.Average(t => t.Value);
            }
        }

        public override void SetUUTDataDecimalDigits()
        {
            if (TestData == null)
                return;
     

            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (var d in UUTData)
                {
                    d.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }

        }

        public override bool Calculate()
        {
            // Always false; the owning current set point computes the results from this object's
            // averages.
            return false;
        }


    }
}
