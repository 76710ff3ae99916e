/*
 * Holds one measuring position's readings at a set point for GBT9452_2012 test data and derives
 * that position's uniformity error. The error is the signed deviation of the reading farthest from
 * the set point. It is rounded to the unit-under-test's digits and checked against the tolerance
 * held by the test data. The owning set-point result calls CaculateResult on each position and
 * then compares these per-position errors.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public class GBT9452_2012PositionPointData : PositionPointDataBase
    {

        public GBT9452_2012PositionPointData(TempFieldCalibrationPointInfo point, ConceptualFieldModelTestPointInfo positionPoint, TestDataBase testData)
            : base(point, positionPoint, testData)
        {  
            // The uniformity item starts checked and in calibration, so it exists before any
            // result is computed. InitializeItems repeats this when the property is null.
            TestItemOfUniformity = new TestResultItemWithError("Uniformity")
            {
                IsCheck = true,
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
            };
        }
        TestResultItemWithError _TestItemOfUniformity;
        public TestResultItemWithError TestItemOfUniformity
        {
            get { return _TestItemOfUniformity; }
            set
            {
                SetPropertyValue<TestResultItemWithError>(ref _TestItemOfUniformity, value, () => TestItemOfUniformity);
            }
        }

        public override void CaculateResult()
        {

            // TestData must be a GBT9452_2012_TestData. Any other type leaves this null, and the
            // next line throws.
            GBT9452_2012_TestData testDataGBT9452 = TestData as GBT9452_2012_TestData;
            TestItemOfUniformity.Tolerance = testDataGBT9452.TestItemOfUniformity.Tolerance;

            // Datas must hold at least one reading, because Max and Min throw on an empty
            // sequence.
            var values = Datas.Select(t => t.Value);            
            var maxError = values.Max() - CalibrationPoint.SetPoint;
            var minError = values.Min() - CalibrationPoint.SetPoint;
            // Keeps whichever extreme lies farther from the set point, and a tie keeps the
            // max-side error. Example: set point 100 with readings 98.5 and 101.2 gives 1.2 and
            // -1.5, so Error is -1.5.
            if (Math.Abs(maxError) >= Math.Abs(minError))
                TestItemOfUniformity.Error = maxError;
            else
                TestItemOfUniformity.Error = minError;


            TestItemOfUniformity.ErrorStr = DecimalDigitsRound.Round(TestItemOfUniformity.Error, testDataGBT9452.UUTDecimalDigits);
            TestItemOfUniformity.IsPassed();

        }
        public override void ClearResult()
        {
            // Resets only the position's summary statistics to NaN. The uniformity item keeps its
            // last values.
            Max = Min = Average = Double.NaN;
        }


        public void InitializeItems()
        {
            // Creates the uniformity item only when it is missing, so an existing item and its
            // results stay as they are.
            if (TestItemOfUniformity == null)
                TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                };
        }
    }
}
