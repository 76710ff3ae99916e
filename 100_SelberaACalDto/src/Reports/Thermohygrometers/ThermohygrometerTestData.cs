/*
 * Defines the thermohygrometer test data blocks stored in a report's TestDataList. The abstract
 * ThermohygrometerTestData adds display digit counts and units for temperature and humidity to
 * TestDataBase. Each of the two concrete classes names one model in a TestDataModelLocator
 * attribute and writes the same model into Type in its constructor. The mechanical model carries
 * indication, hysteresis, repeatability and appearance items, while the digital model carries only
 * indication, and TestReport.Calculate compares Type when it picks a calculator.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.TestItem;



namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    #region PMC test data class and subclasses for PMC subecification DATA
    #region JJG205-2005
    /// <summary>
    /// The model in this attribute matches the one the constructor writes into Type; keep the two
    /// the same when changing either.
    /// </summary>
    [TestDataModelLocator(TestDataModel.Thermohygrometer_Mechanical_JJG205_2005)]
    public class JJG205_2005_TestData : ThermohygrometerTestData
    {
        /// <summary>
        /// All four test items start null and the constructor does not create them, so they must be
        /// assigned before use.
        /// </summary>
        private IndicationTestItemBase _TestItemOfIndication;

        /// <summary>
        /// 示值
        /// </summary>
        public IndicationTestItemBase TestItemOfIndication
        {
            get
            {
                return _TestItemOfIndication;
            }
            set
            {
                _TestItemOfIndication = value;
            }
        }

        private HysteresisTestItemBase _TestItemOfHysteresis;

        /// <summary>
        /// 迟滞误差
        /// </summary>
        public HysteresisTestItemBase TestItemOfHysteresis
        {
            get
            {
                return _TestItemOfHysteresis;
            }
            set
            {
                _TestItemOfHysteresis = value;
            }
        }
        private RepeatabilityTestItemBase _TestItemOfRepeatability;

        /// <summary>
        /// 重复性
        /// </summary>
        public RepeatabilityTestItemBase TestItemOfRepeatability
        {
            get
            {
                return _TestItemOfRepeatability;
            }
            set
            {
                _TestItemOfRepeatability = value;
            }
        }

        /// <summary>
        /// Appearance is judged yes/no, so it uses the boolean result item instead of point lists.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;

        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                _TestItemOfAppearanceCheck = value;
            }
        }

        /// <summary>
        /// Setting Type here gives every new instance its model before any property is filled in,
        /// so TestReport.Calculate can match it even if Type is never assigned again.
        /// </summary>
        public JJG205_2005_TestData()
        {
            this.Type = TestDataModel.Thermohygrometer_Mechanical_JJG205_2005;
        }
    }
    #endregion
    #region JJF1076-2020
    [TestDataModelLocator(TestDataModel.Thermohygrometer_Digital_JJF1076_2020)]
    public class JJF1076_2020_TestData : ThermohygrometerTestData
    {
        /// <summary>
        /// This is the only test item for this model, and it starts null.
        /// </summary>
        private IndicationTestItemBase _TestItemOfIndication;
        /// <summary>
        /// 示值
        /// </summary>
        public IndicationTestItemBase TestItemOfIndication
        {
            get
            {
                return _TestItemOfIndication;
            }
            set
            {
                _TestItemOfIndication = value;
            }
        }

        /// <summary>
        /// Plays the same role as the mechanical constructor, but with the digital model.
        /// </summary>
        public JJF1076_2020_TestData()
        {
            this.Type = TestDataModel.Thermohygrometer_Digital_JJF1076_2020;
        }
        
    } 
    #endregion
    #endregion
    /// <summary>
    /// Abstract, so a concrete model class is always needed.
    /// </summary>
    public abstract class ThermohygrometerTestData : TestDataBase
    {
        /// <summary>
        /// Digit counts default to 0 and units to their type's default value until assigned. The
        /// Ref pair is kept separate from the pair for the unit under test.
        /// </summary>
        private int _TemperatureDigits;
        private int _RefHumidityDigits;
        private int _RefTemperatureDigits;
        private int _HumidityDigits;
        private Unit _TemperatureUnit;

        private Unit _HumidityUnit;

        public int TemperatureDigits
        {
            get
            {
                return _TemperatureDigits;
            }
            set
            {
                _TemperatureDigits = value;
            }
        }

        public int RefHumidityDigits
        {
            get
            {
                return _RefHumidityDigits;
            }
            set
            {
                _RefHumidityDigits = value;
            }
        }

        public int RefTemperatureDigits
        {
            get
            {
                return _RefTemperatureDigits;
            }
            set
            {
                _RefTemperatureDigits = value;
            }
        }

        public int HumidityDigits
        {
            get
            {
                return _HumidityDigits;
            }
            set
            {
                _HumidityDigits = value;
            }
        }
        public Unit TemperatureUnit
        {
            get
            {
                return _TemperatureUnit;
            }
            set
            {
                _TemperatureUnit = value;
            }
        }

        public Unit HumidityUnit
        {
            get
            {
                return _HumidityUnit;
            }
            set
            {
                _HumidityUnit = value;
            }
        }
    }
}
