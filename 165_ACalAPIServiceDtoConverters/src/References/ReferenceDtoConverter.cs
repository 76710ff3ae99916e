/*
 * Converts lab device objects to standard instrument DTOs and back, one at a time or as lists.
 * Each direction copies same-named properties by auto mapping, then sets the asset number and ID
 * by hand and translates the calibration interval unit. Technical indicators go through
 * ReferencePropertyConverter, keyed by interface ID going out and by property Type coming in. The
 * reverse path may instead reuse indicators from a matching database device, and it ends by
 * rebuilding the TechnicalSpecification XML. Each single-item method logs any exception and
 * returns null.
 */
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ACalAPIService.DtoConverters.References
{
    public class ReferenceDtoConverter
    {
        /// <summary>
        /// 转换为DTO对象
        /// </summary>
        public static List<Selbera.ACal.Dto.References.StandardInstrument> GetDtoObjects(IEnumerable<LabDevice> acalReferenceList)
        {
            var instruments = new List<Selbera.ACal.Dto.References.StandardInstrument>();
            if (acalReferenceList != null)
            {
                // All serves as a loop here: the lambda always returns true, so every element is
                // converted. A null list gives an empty result.
                acalReferenceList.All(t =>
                {
                    instruments.Add(GetDtoObject(t));
                    return true;
                });
            }
            return instruments;
        }

        /// <summary>
        /// 转换为DTO对象
        /// </summary>
        public static Selbera.ACal.Dto.References.StandardInstrument GetDtoObject(LabDevice acalReference)
        {
            try
            {
                var dtoReference = new Selbera.ACal.Dto.References.StandardInstrument();
                PropertyAutoMapping.AutoMapping<LabDevice, Selbera.ACal.Dto.References.StandardInstrument>(acalReference, dtoReference);
                dtoReference.AssetNo = acalReference.LabDeviceNo;
                dtoReference.ID = acalReference.DeviceID;
                // The calibration cycle is built only when IsCycleCal has a value.
                // CalIntervalValue.Value then throws if the interval is missing, and the catch
                // turns the whole device into null.
                if (acalReference.IsCycleCal.HasValue)
                {
                    // Starts as Months and changes only for Days, Weeks and Year, so any other
                    // interval type maps to Months.
                    Selbera.ACal.Dto.Data.DateUnit enumVal = Selbera.ACal.Dto.Data.DateUnit.Months;

                    if (acalReference.CalIntervalDateTypeObject == CalibrationIntervalDateType.Days)
                    {
                        enumVal = Selbera.ACal.Dto.Data.DateUnit.Days;
                    }
                    else if (acalReference.CalIntervalDateTypeObject == CalibrationIntervalDateType.Weeks)
                    {
                        enumVal = Selbera.ACal.Dto.Data.DateUnit.Weeks;
                    }
                    else if (acalReference.CalIntervalDateTypeObject == CalibrationIntervalDateType.Year)
                    {
                        enumVal = Selbera.ACal.Dto.Data.DateUnit.Years;
                    }

                    dtoReference.CalCycle = new Selbera.ACal.Dto.Data.TestCycle(acalReference.CalIntervalValue.Value, enumVal, acalReference.IsCycleCal);
                }

                dtoReference.Properties = new List<Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty>();
                foreach (var p in acalReference.TechnicalIndicatorManager.TechnicalIndicators)
                {
                    // Looked up by the indicator's interface ID. Indicators with no registered
                    // converter, or whose conversion returns null, are left out without error.
                    var converter = ACalAPIService.DtoConverters.References.Properties.ReferencePropertyConverter.Create(p.InterfaceID);
                    if (converter != null)
                    {
                        var dtoProp = converter.Convert(p);
                        if (dtoProp != null) dtoReference.Properties.Add(dtoProp);
                    }
                }

                return dtoReference;
            }
            catch (Exception ex)
            {
                // Any exception during mapping is logged and the device converts to null, which
                // GetDtoObjects adds to its list as a null entry.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        public static List<LabDevice> GetLabDeviceList(IEnumerable<Selbera.ACal.Dto.References.StandardInstrument> dtoReferenceList, bool isSave = false, List<LabDevice> dataBasedevices = null)
        {
            var instruments = new List<LabDevice>();

            // Each DTO converts on its own, so a failing one shows up as a null entry rather than
            // stopping the list.
            dtoReferenceList.All(t =>
            {
                instruments.Add(GetLabDevice(t, isSave, dataBasedevices));
                return true;
            });

            return instruments;
        }

        public static LabDevice GetLabDevice(Selbera.ACal.Dto.References.StandardInstrument dtoReference, bool isSave, List<LabDevice> dataBasedevices)
        {
            try
            {
                var acalReference = new LabDevice();
                PropertyAutoMapping.AutoMapping<Selbera.ACal.Dto.References.StandardInstrument, LabDevice>(dtoReference, acalReference);
                acalReference.LabDeviceNo = dtoReference.AssetNo;
                acalReference.DeviceID = dtoReference.ID;
                acalReference.IsDelete = false;
                acalReference.NewCategoryID = "1";
                if (dtoReference.IsCycleCal.HasValue)
                {
                    // The cast drops any fractional part of the cycle value; for example, 2.5
                    // becomes 2. Months, and any unit not listed below, map to the Months interval
                    // type.
                    acalReference.CalIntervalValue = (int)dtoReference.CalCycle.Value;
                    if (dtoReference.CalCycle.Unit == Selbera.ACal.Dto.Data.DateUnit.Days)
                    {
                        acalReference.CalIntervalDateType = CalibrationIntervalDateType.Days.ID;
                    }
                    else if (dtoReference.CalCycle.Unit == Selbera.ACal.Dto.Data.DateUnit.Weeks)
                    {
                        acalReference.CalIntervalDateType = CalibrationIntervalDateType.Weeks.ID;
                    }
                    else if (dtoReference.CalCycle.Unit == Selbera.ACal.Dto.Data.DateUnit.Years)
                    {
                        acalReference.CalIntervalDateType = CalibrationIntervalDateType.Year.ID;
                    }
                    else
                    {
                        acalReference.CalIntervalDateType = CalibrationIntervalDateType.Months.ID;
                    }

                }


                // A fresh list is set first, so the indicators come from only one of the branches
                // below.
                acalReference.TechnicalIndicatorManager.TechnicalIndicators = new List<Cal2.MetrologyBase.TechnicalIndicatorBase>();

                acalReference.Certificate_MeasuringRange = dtoReference.CertificateMeasuringRange;
                acalReference.Certificate_AccuracyClass = dtoReference.CertificateAccuracyClass;

                // With isSave set, indicators come only from the DTO properties, and a null
                // Properties leaves the list empty.
                if (isSave)
                {
                    if (dtoReference.Properties != null)
                    {
                        foreach (var p in dtoReference.Properties)
                        {
                            var converter = ACalAPIService.DtoConverters.References.Properties.ReferencePropertyConverter.Create(p.Type);
                            // Create returns null for a property type with no registered
                            // converter. This call then throws, and the catch returns null for the
                            // whole device.
                            var acalti = converter.Convert(p);
                            if (acalti != null) acalReference.TechnicalIndicatorManager.TechnicalIndicators.Add(acalti);
                        }
                    }
                }
                else
                {
                    if (dtoReference.Properties != null)
                    {
                        foreach (var p in dtoReference.Properties)
                        {
                            var converter = ACalAPIService.DtoConverters.References.Properties.ReferencePropertyConverter.Create(p.Type);
                            var acalti = converter.Convert(p);
                            if (acalti != null) acalReference.TechnicalIndicatorManager.TechnicalIndicators.Add(acalti);
                        }
                    }
                    else
                    {
                        // Without DTO properties, the indicators are taken from the first database
                        // device with the same DeviceID. If there is no list or no match, the
                        // fresh empty list stays.
                        var deviceinfo = dataBasedevices != null ? dataBasedevices.FirstOrDefault(x => x.DeviceID == dtoReference.ID) : default(LabDevice);
                        if (deviceinfo != null && deviceinfo.TechnicalIndicatorManager != null)
                        {
                            acalReference.TechnicalIndicatorManager.TechnicalIndicators = deviceinfo.TechnicalIndicatorManager.TechnicalIndicators;
                        }


                    }

                }
                // Built last so the stored XML reflects whichever indicator list the branches
                // above settled on.
                acalReference.TechnicalSpecification = acalReference.TechnicalIndicatorManager.BuildXml();

                return acalReference;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }

        }
    }
}
