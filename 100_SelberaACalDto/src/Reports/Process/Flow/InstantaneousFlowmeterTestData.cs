/*
 * Holds instantaneous flowmeter test results. The constructor sets Type to the same TestDataModel
 * value that the locator attribute names, and SourceDataResult carries the set-point results typed
 * for this flowmeter kind.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    [TestDataModelLocator(TestDataModel.InstantaneousFlowmeter)]
    public class InstantaneousFlowmeterTestData : FlowTestData
    {
        public InstantaneousFlowmeterTestData()
        {
            Type = TestDataModel.InstantaneousFlowmeter;
        }

        /// <summary>
        /// Starts null; callers must assign a list before adding results to it.
        /// </summary>
        private List<InstantaneousFlowmeterSetPointResult> _SourceDataResult;

        public List<InstantaneousFlowmeterSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }
    }
}
