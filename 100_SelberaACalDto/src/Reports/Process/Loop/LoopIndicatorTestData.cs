/*
 * Holds loop-indicator test results. The constructor sets Type to LoopIndicator, matching the
 * locator attribute, and SourceDataResult carries the per-set-point results. FullError and
 * ZeroError add two nullable doubles to the shared loop fields, and nothing here computes them.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    [TestDataModelLocator(TestDataModel.LoopIndicator)]
    public class LoopIndicatorTestData : LoopTestData
    {
        public LoopIndicatorTestData()
        {
            Type = TestDataModel.LoopIndicator;
        }

        /// <summary>
        /// Starts null until a list is assigned.
        /// </summary>
        private List<LoopIndicatorSetPointResult> _SourceDataResult;

        public List<LoopIndicatorSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }

        private Double? _FullError;

        private Double? _ZeroError;

        public Double? FullError
        {
            get { return _FullError; }
            set { _FullError = value; }
        }

        public Double? ZeroError
        {
            get { return _ZeroError; }
            set { _ZeroError = value; }
        }
    }
}
