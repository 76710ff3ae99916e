/*
 * Judges a parasitic potential calibration item that holds a single result. The set point with the
 * largest ParasiticPotentialDataMax provides the reported error, and that point's own pass flag
 * decides the status.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJG1089_2003_ParasiticPotentialTestDataItem : TestDataItemBase<ParasiticPotentialSetPointData>
    {
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.ParasiticPotential; }
        }

        public override Type SetPointDataReflectionType
        {
            get { return typeof(ParasiticPotentialSetPointData); }
        }

        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                return new ObservableCollection<TestResultItemBase>
                {
                    TestItemOfParasiticPotential
                };
            }
        }

        private TestResultItemWithError _TestItemOfParasiticPotential;

        public TestResultItemWithError TestItemOfParasiticPotential
        {
            get { return _TestItemOfParasiticPotential; }
            set
            {
                SetPropertyValue(ref _TestItemOfParasiticPotential, value, () => TestItemOfParasiticPotential);
            }
        }

        public JJG1089_2003_ParasiticPotentialTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // Sorts descending and takes the first, so ties go to the earliest point in list
            // order. An empty list gives null.
            var result = SetPointDatas.OrderByDescending(t => t.ParasiticPotentialDataMax).FirstOrDefault();
            if (result != null)
            {
                // With no set points, the error fields keep their previous values and only the
                // status changes, to UnPass.
                TestItemOfParasiticPotential.Error = result.ParasiticPotentialDataMax;
                TestItemOfParasiticPotential.ErrorStr = result.ParasiticPotentialDataMaxString;
            }
            // Only the point with the largest value is checked; the pass flags of the other points
            // are not consulted.
            TestItemOfParasiticPotential.TestItemStatus = result != null && result.IsParasiticPotentialPassed
                ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }
    }
}
