/*
 * Final result for one set point, gathering the average, difference, reading and hysteresis
 * errors, repeatability and an uncertainty test, each with its tolerance and a nullable pass flag,
 * plus the uncertainty values and model ID. Doubles start as NaN and flags as null, so a new
 * object reads as not computed and not judged.
 */
using System;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class TemperatureDUTSetPointDataFinalResultBase : TemperatureSetPointDataBase
    {
        public double? SetPoint { get; set; } = Double.NaN;


        public double? Average { get; set; } = Double.NaN;
        public double? Difference { get; set; } = Double.NaN;
        public bool? IsDifferencePassed { get; set; }

        public double? ToleranceOfDifference { get; set; } = Double.NaN;

        public double? MaxReadingError { get; set; } = Double.NaN;

        public double? MaxAscReadingError { get; set; } = Double.NaN;
        public double? MaxDesReadingError { get; set; } = Double.NaN;
        public bool? IsReadingErrorPassed { get; set; }

        /// <summary>
        /// Unlike the other tolerances it has no initializer, so it starts null rather than NaN.
        /// </summary>
        public double? ToleranceOfMaxReadingError { get; set; }

        public double? HysteresisError { get; set; } = Double.NaN;
        public bool? IsHysteresisErrorPassed { get; set; }
        public double? ToleranceOfHysteresisError { get; set; } = Double.NaN;
        public double? Repeatability { get; set; } = Double.NaN;
        public double? ToleranceOfRepeatability { get; set; } = Double.NaN;
        public bool? IsRepeatabilityPassed { get; set; }

        public double? CertificateValue { get; set; } = Double.NaN;
        public double? UncertaintyTestError { get; set; } = Double.NaN;
        public double? ToleranceOfUncertaintyTest { get; set; } = Double.NaN;
        public bool? IsUncertaintyTestPassed { get; set; }

        public double? UncertaintyValue { get; set; } = Double.NaN;
        public double? EUncertaintyValue { get; set; } = Double.NaN;
        public string UncertaintyModelID { get; set; }
        /// <summary>
        /// K is the only numeric property here with a finite default, 2.
        /// </summary>
        public double? K { get; set; } = 2;
    }
}
