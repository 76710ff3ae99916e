/*
 * Holds volume-totalizer test results. The constructor sets Type to FlowVolumeTotalizer, matching
 * the locator attribute, and SourceDataResult carries the set-point results that include pulse
 * values.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    [TestDataModelLocator(TestDataModel.FlowVolumeTotalizer)]
    public class VolumeTotalizersSingleTestData : FlowTestData
    {
        public VolumeTotalizersSingleTestData()
        {
            Type = TestDataModel.FlowVolumeTotalizer;
        }

        /// <summary>
        /// Starts null; callers must assign a list before adding results to it.
        /// </summary>
        private List<VolumeTotalizersSetPointResult> _SourceDataResult;

        public List<VolumeTotalizersSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }
    }
}
