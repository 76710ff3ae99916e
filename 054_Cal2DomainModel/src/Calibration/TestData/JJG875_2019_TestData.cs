using System;
using System.Linq;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Utils.TestData;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Test data of a digital pressure gauge verified after JJG875-2019. Its callers run the same
    /// flow and read the same items and members as the 2005 rule set (see
    /// TransformTestDataProvider.JJG875_2019_TransformTestData), so it takes them from JJG875_2005_TestData.
    /// </summary>
    [Serializable]
    public class JJG875_2019_TestData : JJG875_2005_TestData
    {
        public JJG875_2019_TestData()
        {
        }

        public JJG875_2019_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
        }

        /// <summary>
        /// The indication errors read at the stability points (rising and falling, this time) all
        /// lie within the reading tolerance. False while there are no stability points.
        /// </summary>
        public bool IsReadingErrorOfStabilityPass
        {
            get
            {
                return this.StabilitySetPointDataList != null && this.StabilitySetPointDataList.Count > 0
                    && this.StabilitySetPointDataList.All(spData => Math.Abs(spData.AscReadingError) <= spData.ToleranceOfReading
                        && Math.Abs(spData.DescReadingError) <= spData.ToleranceOfReading);
            }
        }

        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        /// <summary>
        /// Applies the numeric-symbol setting to the maximum reading error strings, as the sibling
        /// test data (JJG001_2015_TestData) does.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }

                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorPercentStr);
                }

                return _MaxReadingErrorSymbolHandler;
            }
            set { SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => this.MaxReadingErrorSymbolHandler); }
        }

        /// <summary>
        /// 应用数值符号的设置处理
        /// Re-applies the numeric-symbol setting to the displayed values (run when the display
        /// options of the setting change).
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            if (this.MaxReadingErrorSymbolHandler.CanProcess())
            {
                this.MaxReadingErrorSymbolHandler.Process();
            }
        }
    }
}
