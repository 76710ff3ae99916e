/*
 * Computes the GBT9452_2012 uniformity result for one calibration set point from the per-position
 * errors of GBT9452_2012PositionPointData. The constructor adds one position entry per temperature
 * point of the conceptual field model, but only when the point collects temperature data; humidity
 * points get no entries. InitializeItems must run before Caculate, because the constructor does
 * not create TestItemOfUniformity and Caculate dereferences it. Caculate fills each position,
 * validates, lets each position compute its own error, then keeps the error farthest from zero.
 * ClearResultData undoes this.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public class GBT9452_2012SetPointFinalResult : SpaceTemperatureFieldSetPointFinalResultBase
    {
        public GBT9452_2012SetPointFinalResult(CalibrationPointInfo point, TestDataBase testdata)
            : base(point, testdata)
        {
            // point, testdata and the profile must be of these derived types. A mismatch leaves a
            // null here, and a later member access throws.
            TempFieldCalibrationPointInfo calPoint = point as TempFieldCalibrationPointInfo;
            GBT9452_2012_TestData testDataGBT9452 = testdata as GBT9452_2012_TestData;
            TempFieldCalibrationProfile profile = testDataGBT9452.Profile as TempFieldCalibrationProfile;

            // The center tags are copied from the profile here; nothing in this class reads them.
            TemperatureCenterPointTag = profile.TemperatureCenterPoint;
            HumidityCenterPointTag = profile.HumidityCenterPoint;

            var temperaturePoints = (profile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig).TemperaturePoints;
            if (calPoint.IsCollectTemperatureData)
            {
                IsCollectTemperatureData = true;
                foreach (ConceptualFieldModelTestPointInfo temperaturePoint in temperaturePoints)
                {
                    TemperaturePositionPointDatas.Add(
                        new GBT9452_2012PositionPointData(calPoint, temperaturePoint, testdata)
                        {
                            DataDigits = testdata.UUTDecimalDigits
                        });
                }
            }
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
       
        /// <summary>
        /// Null means no result yet. Caculate sets it from the uniformity check, and
        /// ClearResultData resets it.
        /// </summary>
        bool? _Passed;
        public bool? Passed
        {
            get { return _Passed; }
            set
            {
                SetPropertyValue<bool?>(ref _Passed, value, "Passed");
            }
        }
        bool _IsShowResult;
        public bool IsShowResult
        {
            get
            {
                return _IsShowResult;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsShowResult, value, "IsShowResult");
            }
        }
        public override void ClearResultData()
        {
            if (TestItemOfUniformity != null)
                TestItemOfUniformity.ClearResult();
            foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
            {
                positiondata.ClearResult();
            }
            foreach (PositionPointDataBase positiondata in HumidityPositionPointDatas)
            {
                positiondata.ClearResult();
            }
            // Clearing hides the result again and returns Passed to its no-result state.
            IsShowResult = false;
            Passed = null;
        }
        public override bool Caculate()
        {            
            GBT9452_2012_TestData testDataGBT9452 = TestData as GBT9452_2012_TestData;
            var uutinfo = TestData.UUTInfo;
            ThermalTreatmentFurnaceInfo furnace = uutinfo as ThermalTreatmentFurnaceInfo;
            // Only a thermal treatment furnace is handled as the unit under test. For any other
            // type the method returns false without touching the results.
            if (furnace == null) return false;
            Temperature setPoint = new Temperature(CalibrationSetPoint.SetPoint, TemperatureUnit.Parse(CalibrationSetPoint.Unit));
         
            
            // The set point checks against the tolerance held on the test data's own uniformity
            // item.
            TestItemOfUniformity.Tolerance = testDataGBT9452.TestItemOfUniformity.Tolerance;
            
            
            // Position Caculate runs before the validity check. If IsValidData fails, the method
            // returns false before any uniformity result is written, so the earlier results stay.
            foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
            {
                positiondata.Caculate();
            }       

            if (!IsValidData())
                return false;

            foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
            {
                positiondata.CaculateResult();
            }
            // Every temperature position must be a GBT9452_2012PositionPointData, as the
            // constructor creates them, and at least one must exist, because Max and Min throw on
            // an empty list.
            var errors = TemperaturePositionPointDatas.Select(t => (t as GBT9452_2012PositionPointData).TestItemOfUniformity.Error).ToList();
            var maxError = errors.Max();
            var minError = errors.Min();            
            // Applies the per-position rule across positions: the error of largest magnitude wins,
            // and a tie keeps the max. Example: errors 0.8, -1.1 and 0.5 give max 0.8 and min
            // -1.1, so the set point's error is -1.1.
            if (Math.Abs(maxError) >= Math.Abs(minError))
                TestItemOfUniformity.Error = maxError;
            else
                TestItemOfUniformity.Error = minError;


            TestItemOfUniformity.ErrorStr = DecimalDigitsRound.Round(TestItemOfUniformity.Error, testDataGBT9452.UUTDecimalDigits);
            // The result of IsPassed becomes Passed. IsShowResult is set only on this successful
            // path and is cleared by ClearResultData.
            Passed = TestItemOfUniformity.IsPassed();
            IsShowResult = true;
            return true;
        }


        public override void InitializeItems()
        {
            if (TestItemOfUniformity == null)
                TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                };


            // Each position's uniformity item is also created if missing, so the per-position
            // CaculateResult calls in Caculate have an item to write to.
            foreach (PositionPointDataBase positiondata in TemperaturePositionPointDatas)
            {
                (positiondata as GBT9452_2012PositionPointData).InitializeItems();
            }
        }

    

    }
}
