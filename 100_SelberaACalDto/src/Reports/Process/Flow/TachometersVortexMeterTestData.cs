/*
 * Holds tachometer and vortex meter test results. The constructor sets Type to the same
 * TestDataModel value that the locator attribute names, and SourceDataResult carries the set-point
 * results typed for this meter kind.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    [TestDataModelLocator(TestDataModel.TachometersVortexMeter)]
    public class TachometersVortexMeterTestData : FlowTestData
    {
        public TachometersVortexMeterTestData()
        {
            Type = TestDataModel.TachometersVortexMeter;
        }

        /// <summary>
        /// Starts null; callers must assign a list before adding results to it.
        /// </summary>
        private List<TachometersVortexMeterSetPointResult> _SourceDataResult;

        public List<TachometersVortexMeterSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }
    }
}
