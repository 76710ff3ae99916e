/*
 * Holds signal isolator and converter test results. The constructor sets Type to
 * SignalIsolatorConverter, matching the locator attribute, and SourceDataResult carries the
 * per-set-point results. FullError and ZeroError add two nullable doubles to the shared loop
 * fields.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    [TestDataModelLocator(TestDataModel.SignalIsolatorConverter)]
    public class SignalIsolatorConverterTestData : LoopTestData
    {
        public SignalIsolatorConverterTestData()
        {
            Type = TestDataModel.SignalIsolatorConverter;
        }

        /// <summary>
        /// Starts null; callers must assign a list before adding results to it.
        /// </summary>
        private List<SignalIsolatorConverterSetPointResult> _SourceDataResult;

        public List<SignalIsolatorConverterSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }

        /// <summary>
        /// Stored as assigned, like ZeroError, with nothing here computing or checking either
        /// value.
        /// </summary>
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
