/*
 * Holds sensor and transmitter test results. The constructor sets Type to SensorsTransmitter,
 * matching the locator attribute, and SourceDataResult carries the per-set-point results.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    [TestDataModelLocator(TestDataModel.SensorsTransmitter)]
    public class SensorsTransmitterTestData : LoopTestData
    {
        public SensorsTransmitterTestData()
        {
            Type = TestDataModel.SensorsTransmitter;
        }

        /// <summary>
        /// Starts null; callers must assign a list before adding results to it.
        /// </summary>
        private List<SensorsTransmitterSetPointResult> _SourceDataResult;

        public List<SensorsTransmitterSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }
    }
}
