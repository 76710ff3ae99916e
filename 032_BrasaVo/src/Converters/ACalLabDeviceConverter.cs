/*
 * Maps an ACalLabDeviceInfo onto a new LabDevice. Identification, certificate and traceability
 * fields are copied one to one, and the calibration interval is derived from the CalCycle text.
 * The bare catch turns any exception into a null return, including the one raised when reference
 * is null, so callers must check the result for null rather than catch.
 */
using BrasaVo.Common.Models;
using BrasaVo.Converter.TaskPropertyParsers;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
namespace BrasaVo.Converters
{
    public class ACalLabDeviceConverter
    {
        public static LabDevice GetLabDevice(ACalLabDeviceInfo reference)
        {
            LabDevice returnValue;
            try
            {
                returnValue=new LabDevice
                                                    {
                                                        DeviceNo = reference.DeviceNo,
                                                        DeviceName = reference.DeviceName,
                                                        LabDeviceNo = reference.LabDeviceNo,
                                                        Manufacturer = reference.Manufacturer,
                                                        Model = reference.Model,
                                                        ManufactureDate = reference.ManufactureDate,
                                                        Remark = reference.Remark,
                                                       

                                                        CertNo = reference.CertNo,
                                                        CalDate = reference.CalDate,
                                                        DueDate = reference.DueDate,
                                                        ExtendUncertainty = reference.ExtendUncertainty,

                                                        TraceabilityInstitution = reference.TraceabilityInstitution,
                                                        TraceabilityStandard = reference.TraceabilityStandard,

                                                        STDTraceabilityInstitution = reference.STDTraceabilityInstitution,
                                                        STDTraceabilityStandard = reference.STDTraceabilityStandard,

                                                        SocialPubSTDCertNo = reference.SocialPubSTDCertNo,
                                                    };
                // TryParseCalCycle reports success as its return value and hands back the numeric
                // part as a double and the date unit through out parameters.
                string calCycle = reference.CalCycle;
                double temp; CalibrationIntervalDateType dateType;
                var isValid = TaskPropertyParser.TryParseCalCycle(calCycle, out temp, out dateType);
                if (isValid)//标准器的校准周期格式：固定为12 Months。
                {
                    // The int cast truncates toward zero, so a parsed value of 6.5 is stored as 6.
                    returnValue.CalIntervalValue = (int)temp;
                    returnValue.CalIntervalDateTypeObject = dateType;
                }
                else
                {
                    // When parsing reports failure the interval is set to 12 months, so every
                    // device that is returned carries both an interval value and a unit.
                    returnValue.CalIntervalValue = 12;
                    returnValue.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                }

                // These two fields are set after the interval step. If the parser threw, they
                // would be skipped, but the catch then discards the whole object anyway.
                returnValue.Certificate_MeasuringRange = reference.Certificate_MeasuringRange;
                returnValue.Certificate_AccuracyClass = reference.Certificate_AccuracyClass;
            }
            catch { returnValue=null;}
            return returnValue;
        }
    }
}
