/*
 * Converts temperature process gauge instruments and their calibration profiles between the domain
 * model (UUTBaseInfo, ProcessCalibrationProfile) and the DTO types, in both directions. The
 * abstract base first runs the inherited UUT conversion and then copies full-scale accuracy and
 * resolution. Its static profile helpers copy the input signal range and, for every profile except
 * switch profiles, the cycles and set points. The circuit detector converter creates the concrete
 * objects and calls the base conversion before filling detector fields through
 * DataConvertorHelper. Its profile overrides reuse the static helpers, then copy channel, CJC and
 * round-trip settings.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.TemperatureProcess;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.TemperatureProcess;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.TemperatureProcess
{
    public abstract class TemperatureProcessGaugeDtoConverter : UUTDtoConverter
    {
        /// <summary>
        /// The as-casts yield null on a type mismatch, so callers must pass a
        /// Pro_TemperatureGaugeInfoBase and a TemperatureProcessGaugeBase, or the assignments below
        /// throw. The base call runs first so shared UUT fields are set before the gauge fields.
        /// </summary>
        protected override void Convert(UUTBaseInfo acalIns, Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            base.Convert(acalIns, dtoIns);
            var target = dtoIns as TemperatureProcessGaugeBase;
            var source = acalIns as Pro_TemperatureGaugeInfoBase;
            // The domain keeps accuracy as a bare full-scale number, and here it is wrapped in a
            // FullSpanAccuracy DTO.
            target.Accuracy = new FullSpanAccuracy(source.FullScaleAccuracy);
            target.Resolution = source.Resolution;
        }

        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns, UUTBaseInfo acalIns)
        {
            base.Convert(dtoIns, acalIns);
            var source = dtoIns as TemperatureProcessGaugeBase;
            var target = acalIns as Pro_TemperatureGaugeInfoBase;
            // Only Accuracy.Value is read back, so any accuracy DTO whose Value converts to double
            // is accepted. A null Accuracy throws here.
            target.FullScaleAccuracy = System.Convert.ToDouble(source.Accuracy.Value);
            target.Resolution = source.Resolution;
        }

        /// <summary>
        /// If InputSignalUnit is null, nothing is written, and the range, cycles and set points
        /// keep whatever dtoProfile already held.
        /// </summary>
        public static void ConvertProfile(ProcessCalibrationProfile acalProfile, TemperatureProcessInstrumentTestProfile dtoProfile)
        {
            if (acalProfile.InputSignalUnit != null)
            {
                var unit = Selbera.ACal.Dto.Unit.Parse(acalProfile.InputSignalUnit);
                dtoProfile.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalProfile.InputSignalLRV, acalProfile.InputSignalURV, unit);

                // Switch profiles carry only the range, with no cycles or set points.
                if (!(acalProfile is Pro_TemperatureSwitchCalibrationProfile))
                {
                    dtoProfile.Cycles = acalProfile.Cycles;
                    dtoProfile.SetPoints = new List<double>();
                    // All is used as a loop: the lambda always returns true, so every point is
                    // visited in order. For example, points with set points 0, 50 and 100 give
                    // SetPoints [0, 50, 100].
                    acalProfile.Points.All(t => {
                        dtoProfile.SetPoints.Add(t.SetPoint);
                        return true;
                    });
                }
            }
        }

        /// <summary>
        /// Range must be non-null, since its bounds and unit are read unconditionally before any
        /// type check.
        /// </summary>
        public static void ConvertProfile(TemperatureProcessInstrumentTestProfile dtoProfile, ProcessCalibrationProfile acalProfile)
        {
            acalProfile.InputSignalLRV = dtoProfile.Range.LowerValue;
            acalProfile.InputSignalURV = dtoProfile.Range.UpperValue;
            acalProfile.InputSignalUnit = dtoProfile.Range.Unit.Display;
            if (!(dtoProfile is Process_TemperatureSwitchTestProfile))
            {
                acalProfile.Cycles = dtoProfile.Cycles;
                int pointindex = 1;
                // Points is replaced only when there are set points; a null or empty list leaves
                // the existing acalProfile.Points untouched.
                if (dtoProfile.SetPoints != null && dtoProfile.SetPoints.Count > 0)
                {
                    acalProfile.Points = new ObservableCollection<CalibrationPointInfo>();

                    dtoProfile.SetPoints.All(t => {
                        // Sequence numbers start at 1. SetPoints [0, 50, 100] become points
                        // numbered 1, 2 and 3, each tagged with the range unit's display text.
                        var point = new CalibrationPointInfo(t) { SequenceNumber = pointindex++ };
                        point.Unit = dtoProfile.Range.Unit.Display;
                        acalProfile.Points.Add(point);
                        return true;
                    });
                }
            }
        }
    }

    /// <summary>
    /// The attribute pairs the domain UUT type constant with the DTO instrument type that this
    /// converter handles.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR, Selbera.ACal.Dto.Instruments.InstrumentType.Process_CircuitDetector)]
    public class Process_CircuitDetectorDtoConverter : TemperatureProcessGaugeDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            var acalIns = uutInfo as Pro_CircuitDetectorInfo;
            var dtoIns = new Selbera.ACal.Dto.Instruments.TemperatureProcess.Process_CircuitDetector();
            base.Convert(acalIns, dtoIns);
            // The domain input unit's Display text is parsed into a DTO unit. The reverse
            // direction parses the DTO unit's Value instead.
            dtoIns.InputRange = new Selbera.ACal.Dto.PhysicalQuantityRange(acalIns.InputSignalLRV, acalIns.InputSignalURV, Selbera.ACal.Dto.Unit.Parse(acalIns.InputSignalUnit.Display));
            dtoIns.Graduation = DataConvertorHelper.Instance.ConvertSensorGraduation(acalIns.InputSignalType);
            dtoIns.CircuitCycle = acalIns.CircuitCycle;
            dtoIns.BaseErrorCalType = DataConvertorHelper.Instance.ConvertBaseErrorCalType(acalIns.BaseErrorCalType);
            return dtoIns;
        }

        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoIns)
        {
            var source = dtoIns as Selbera.ACal.Dto.Instruments.TemperatureProcess.Process_CircuitDetector;
            var acalIns = new Pro_CircuitDetectorInfo();
            base.Convert(source, acalIns);
            // Classification and type come from constants, so every result is marked as a
            // temperature process circuit detector whatever the DTO says.
            acalIns.UUTClassification = UUTTypeHelper.GetUUTClassification(Cal2.Wpf.ModuleBase.UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            acalIns.UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR);
            acalIns.InputSignalLRV = source.InputRange.LowerValue;
            acalIns.InputSignalURV = source.InputRange.UpperValue;
            acalIns.InputSignalUnit = Selbera.Domain.Unit.Parse(source.InputRange.Unit.Value);
            acalIns.InputSignalType = DataConvertorHelper.Instance.ConvertSensorGraduation(source.Graduation);
            acalIns.CircuitCycle = source.CircuitCycle;
            acalIns.BaseErrorCalType = DataConvertorHelper.Instance.ConvertBaseErrorCalType(source.BaseErrorCalType);
            return acalIns;
        }

        /// <summary>
        /// Null gives null. Any other profile must be a Pro_CircuitDetectorCalibrationProfile,
        /// because a failed cast makes the shared helper dereference null.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
            {
                return null;
            }
            var source = dutProfile as Pro_CircuitDetectorCalibrationProfile;
            var target = new Process_CircuitDetectorTestProfile();
            // The shared helper fills the range, cycles and set points before the
            // detector-specific channel and CJC fields are copied.
            TemperatureProcessGaugeDtoConverter.ConvertProfile(source, target);
            target.ChannelsCount = source.ChannelsCount;
            target.CJCModeType = DataConvertorHelper.Instance.ConvertCJCModeType(source.CJCModeSelected);
            target.CJCValue = source.CJCValue;
            target.ChannelCorrectionValues = DataConvertorHelper.Instance.ConvertChannelCorrectionValues(source.ChannelCorrections);
            target.IsRoundTrip = source.IsRoundTrip;
            return target;
        }

        /// <summary>
        /// This mirrors the method above. The DTO must be a Process_CircuitDetectorTestProfile with
        /// a non-null Range.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase _dtoProfile)
        {
            if (_dtoProfile == null)
            {
                return null;
            }
            var source = _dtoProfile as Process_CircuitDetectorTestProfile;
            var target = new Pro_CircuitDetectorCalibrationProfile();
            TemperatureProcessGaugeDtoConverter.ConvertProfile(source, target);
            target.ChannelsCount = source.ChannelsCount;
            target.CJCModeSelected = DataConvertorHelper.Instance.ConvertCJCModeType(source.CJCModeType);
            target.CJCValue = source.CJCValue;
            target.ChannelCorrections = DataConvertorHelper.Instance.ConvertChannelCorrectionValues(source.ChannelCorrectionValues);
            target.IsRoundTrip = source.IsRoundTrip;
            return target;
        }
    }
}
