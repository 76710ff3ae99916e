/*
 * Copies mechanical JJG205-2005 thermohygrometer test data between the domain calibration record
 * and the report DTO, in both directions. The record-to-report method walks the as-found and
 * as-left data and rebuilds each as a DTO: indication, hysteresis and repeatability groups, each
 * split into temperature-only and temperature-plus-humidity set points. It then converts the
 * profile and finally calls report.Calculate. The report-to-record method mirrors that walk to
 * rebuild domain test data and puts each into the record's as-found or as-left slot. It then
 * sequences the six point collections, initialises binding and calculates. Both methods copy the
 * same nested shape, so a field added to one direction needs matching code in the other.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Reports;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Reports.Thermohygrometers;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.TestConfiguration;
using ACalAPIService.DtoConverters.Instruments;
using System.Linq;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Selbera.Domain;

namespace ACalAPIService.DtoConverters.TestRecords.Thermohygrometers
{
    /// <summary>
    /// The TestRecordConvert attribute ties this converter to the
    /// Thermohygrometer_Mechanical_JJG205_2005 specification type. Both ConvertTestDatas overloads
    /// of the base converter are overridden: record-to-report takes the record first, and
    /// report-to-record takes the report first.
    /// </summary>
    [TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Thermohygrometer_Mechanical_JJG205_2005)]
    public class JJG205_2005_TestRecordDtoConverter : TestRecordDtoConverter
    {
        /// <summary>
        /// Builds report.TestDataList from the record's as-found and as-left data, then lets the
        /// report compute its results. Every DTO list is created here, so a group with no points
        /// reaches the report as an empty list rather than null.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any list the report already held, so calling this twice does not duplicate
            // entries.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // Order matters: as-found is handled before as-left, so when both exist the as-found
            // profile is the one copied to report.DUTInfo.TestProfile further down. Either slot
            // may be null, and the loop skips it.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> testDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            // One profile converter is created before the loop and reused for both test data
            // objects.
            UUTDtoConverter testItemConverter = UUTDtoConverter.CreateConverter(600020, true);
            // The foreach casts each entry to the JJG205_2005 domain type, so both slots must hold
            // that type or be null; a null passes the cast and is skipped below.
            foreach (Cal2.DomainModel.Calibration.TestData.Thermohygrometer.JJG205_2005_TestData acalTestData in testDataList)
            {
                // A record that has only as-found or only as-left data produces a single DTO
                // entry; with neither, TestDataList stays empty but report.Calculate still runs.
                if (acalTestData == null)
                {
                    continue;
                }
                Selbera.ACal.Dto.Reports.Thermohygrometers.JJG205_2005_TestData data = new Selbera.ACal.Dto.Reports.Thermohygrometers.JJG205_2005_TestData();
                DigitalThermohygrometerInfo info = acalTestData.UUTInfo as DigitalThermohygrometerInfo;
                // The display-digit counts for the device and the reference are copied unchanged,
                // as is the ID. The report-to-record method copies them back field for field.
                data.ID = acalTestData.ID;
                data.RefHumidityDigits = acalTestData.RefHumidityDigits;
                data.RefTemperatureDigits = acalTestData.RefTemperatureDigits;
                data.TemperatureDigits = acalTestData.TemperatureDigits;
                data.HumidityDigits = acalTestData.HumidityDigits;
                // Both units are carried as their Value and re-parsed into the DTO unit type. On
                // the way back only the temperature unit is parsed; humidity is fixed to RH.
                data.HumidityUnit = Selbera.ACal.Dto.Unit.Parse(acalTestData.HumidityUnit.Value);
                data.TemperatureUnit = Selbera.ACal.Dto.Unit.Parse(acalTestData.TemperatureUnit.Value);
                // All three test items and their temperature and humidity lists are allocated
                // before any point is copied, because the loops below only Add to these lists.
                data.TestItemOfIndication = new IndicationTestItemBase();
                data.TestItemOfIndication.TemperatureSetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData>();
                data.TestItemOfIndication.HumiditySetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData>();
                data.TestItemOfHysteresis = new HysteresisTestItemBase();
                data.TestItemOfHysteresis.TemperatureSetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData>();
                data.TestItemOfHysteresis.HumiditySetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData>();
                data.TestItemOfRepeatability = new RepeatabilityTestItemBase();
                data.TestItemOfRepeatability.HumiditySetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData>();
                data.TestItemOfRepeatability.TemperatureSetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData>();
                // Temperature indication points carry only temperature values. The correction,
                // device readings and standard readings each copy TemperatureValue alone, and
                // HumiditySetPoint is left unset.
                foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData ip in acalTestData.TestItemOfIndication.TemperatureSetPointDatas)
                {
                    Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData indicat = new Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData();
                    indicat.IndicationPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    // Points from the temperature lists are tagged Temperature, and points from
                    // the humidity lists TemperatureAndHumidity. Going back, this group becomes
                    // TemperaturePoint through its list, not through this tag.
                    indicat.IndicationPoint.PointType = ThermohygrometerCalibrationPointType.Temperature;
                    indicat.IndicationPoint.TemperatureSetPoint = ip.IndicationPoint.SetPoint;
                    // ToList gives the DTO its own list of collection times, so adding to it does
                    // not touch the domain collection.
                    indicat.IndicationPoint.DataCollectionTimes = ip.IndicationPoint.DataCollectionTimes.ToList();
                    indicat.IndicationPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    indicat.IndicationPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    indicat.IndicationPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    // The domain correction holds a value object, and its Value is unwrapped into
                    // the DTO's plain field.
                    indicat.IndicationPoint.StandardCorrectionValue.TemperatureValue = ip.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value;
                    // Each device reading becomes a new DTO value, keeping its order. For example,
                    // three readings of 20.1, 20.2 and 20.0 become three DTO entries in that
                    // order.
                    foreach (ThermohygrometerSetointValue sp in ip.IndicationPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        indicat.IndicationPoint.UUTReadingValues.Add(data_sp);
                    }
                    // Standard readings are copied the same way, again temperature only for this
                    // group.
                    foreach (ThermohygrometerSetointValue sp in ip.IndicationPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        indicat.IndicationPoint.StandardReadingValues.Add(data_sp);
                    }
                    data.TestItemOfIndication.TemperatureSetPointDatas.Add(indicat);
                }
                // Humidity indication points keep both set points, the humidity one and the
                // temperature one (SetPoint). Corrections and readings copy both TemperatureValue
                // and HumidityValue.
                foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData ip in acalTestData.TestItemOfIndication.HumiditySetPointDatas)
                {
                    Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData indicat = new Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData();
                    indicat.IndicationPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    // TemperatureAndHumidity marks these as combined points, even though they come
                    // from the humidity list.
                    indicat.IndicationPoint.PointType = ThermohygrometerCalibrationPointType.TemperatureAndHumidity;
                    indicat.IndicationPoint.HumiditySetPoint = ip.IndicationPoint.HumiditySetPoint;
                    indicat.IndicationPoint.TemperatureSetPoint = ip.IndicationPoint.SetPoint;
                    indicat.IndicationPoint.DataCollectionTimes = ip.IndicationPoint.DataCollectionTimes.ToList();
                    indicat.IndicationPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    indicat.IndicationPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    indicat.IndicationPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    indicat.IndicationPoint.StandardCorrectionValue.TemperatureValue = ip.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value;
                    // The humidity correction is copied in addition to the temperature correction,
                    // unlike the temperature-only group above.
                    indicat.IndicationPoint.StandardCorrectionValue.HumidityValue = ip.IndicationPoint.StandardCorrectionValue.HumidityValue.Value;
                    foreach (ThermohygrometerSetointValue sp in ip.IndicationPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        data_sp.HumidityValue = sp.HumidityValue.Value;
                        indicat.IndicationPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.IndicationPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        data_sp.HumidityValue = sp.HumidityValue.Value;
                        // Dew point is copied only for standard readings in the humidity
                        // indication group, and only when the domain value is present; otherwise
                        // the DTO field keeps its default. No other group copies dew point.
                        if (sp.DewPointTemperature != null)
                            data_sp.DewPointTemperature = sp.DewPointTemperature.Value;
                        indicat.IndicationPoint.StandardReadingValues.Add(data_sp);
                    }
                    data.TestItemOfIndication.HumiditySetPointDatas.Add(indicat);
                }
                // Each hysteresis point has an ascending and a descending reading. Both are
                // rebuilt with their own set point, collection times and temperature correction
                // before their readings are copied.
                foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData ip in acalTestData.TestItemOfHysteresis.TemperatureSetPointDatas)
                {
                    Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData hysteresis = new Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData();
                    hysteresis.AscPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    hysteresis.AscPoint.PointType = ThermohygrometerCalibrationPointType.Temperature;
                    hysteresis.AscPoint.TemperatureSetPoint = ip.AscPoint.SetPoint;
                    hysteresis.AscPoint.DataCollectionTimes = ip.AscPoint.DataCollectionTimes.ToList();
                    hysteresis.AscPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.AscPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.AscPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    hysteresis.AscPoint.StandardCorrectionValue.TemperatureValue = ip.AscPoint.StandardCorrectionValue.TemperatureValue.Value;
                    // The descending side copies its own SetPoint here. The report-to-record
                    // method builds both sides from the ascending set point, so a different
                    // descending value is not carried back.
                    hysteresis.DescPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    hysteresis.DescPoint.PointType = ThermohygrometerCalibrationPointType.Temperature;
                    hysteresis.DescPoint.TemperatureSetPoint = ip.DescPoint.SetPoint;
                    hysteresis.DescPoint.DataCollectionTimes = ip.DescPoint.DataCollectionTimes.ToList();
                    hysteresis.DescPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.DescPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.DescPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    hysteresis.DescPoint.StandardCorrectionValue.TemperatureValue = ip.DescPoint.StandardCorrectionValue.TemperatureValue.Value;
                    // Four reading loops run, for ascending and descending sides and for device
                    // and standard readings, all temperature only in this group.
                    foreach (ThermohygrometerSetointValue sp in ip.AscPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        hysteresis.AscPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.AscPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        hysteresis.AscPoint.StandardReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.DescPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        hysteresis.DescPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.DescPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        hysteresis.DescPoint.StandardReadingValues.Add(data_sp);
                    }
                    data.TestItemOfHysteresis.TemperatureSetPointDatas.Add(hysteresis);
                }
                // Same layout as the temperature hysteresis group, but each side also carries
                // HumiditySetPoint, a humidity correction and humidity readings. Dew point is not
                // copied here.
                foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData ip in acalTestData.TestItemOfHysteresis.HumiditySetPointDatas)
                {
                    Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData hysteresis = new Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData();
                    hysteresis.AscPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    hysteresis.AscPoint.PointType = ThermohygrometerCalibrationPointType.TemperatureAndHumidity;
                    hysteresis.AscPoint.HumiditySetPoint = ip.AscPoint.HumiditySetPoint;
                    hysteresis.AscPoint.TemperatureSetPoint = ip.AscPoint.SetPoint;
                    hysteresis.AscPoint.DataCollectionTimes = ip.AscPoint.DataCollectionTimes.ToList();
                    hysteresis.AscPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.AscPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.AscPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    hysteresis.AscPoint.StandardCorrectionValue.TemperatureValue = ip.AscPoint.StandardCorrectionValue.TemperatureValue.Value;
                    hysteresis.AscPoint.StandardCorrectionValue.HumidityValue = ip.AscPoint.StandardCorrectionValue.HumidityValue.Value;
                    hysteresis.DescPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    hysteresis.DescPoint.PointType = ThermohygrometerCalibrationPointType.TemperatureAndHumidity;
                    hysteresis.DescPoint.HumiditySetPoint = ip.DescPoint.HumiditySetPoint;
                    hysteresis.DescPoint.TemperatureSetPoint = ip.DescPoint.SetPoint;
                    hysteresis.DescPoint.DataCollectionTimes = ip.DescPoint.DataCollectionTimes.ToList();
                    hysteresis.DescPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.DescPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    hysteresis.DescPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    hysteresis.DescPoint.StandardCorrectionValue.TemperatureValue = ip.DescPoint.StandardCorrectionValue.TemperatureValue.Value;
                    hysteresis.DescPoint.StandardCorrectionValue.HumidityValue = ip.DescPoint.StandardCorrectionValue.HumidityValue.Value;
                    // Ascending device readings keep both temperature and humidity, in their
                    // original order.
                    foreach (ThermohygrometerSetointValue sp in ip.AscPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        data_sp.HumidityValue = sp.HumidityValue.Value;
                        hysteresis.AscPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.AscPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        data_sp.HumidityValue = sp.HumidityValue.Value;
                        hysteresis.AscPoint.StandardReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.DescPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        data_sp.HumidityValue = sp.HumidityValue.Value;
                        hysteresis.DescPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetointValue sp in ip.DescPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                        data_sp.TemperatureValue = sp.TemperatureValue.Value;
                        data_sp.HumidityValue = sp.HumidityValue.Value;
                        hysteresis.DescPoint.StandardReadingValues.Add(data_sp);
                    }
                    data.TestItemOfHysteresis.HumiditySetPointDatas.Add(hysteresis);
                }
                // A repeatability point is a list of repeated cycles at one set point. Each cycle
                // is converted as its own set-point DTO inside RepeatabilityPoints, keeping cycle
                // order.
                foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData ip in acalTestData.TestItemOfRepeatability.TemperatureSetPointDatas)
                {
                    Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData repeatabilit = new Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData();
                    repeatabilit.RepeatabilityPoints = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData>();
                    // Every cycle in this group is tagged Temperature and carries only temperature
                    // correction and readings.
                    foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData spoint in ip.RepeatabilityPoints)
                    {
                        Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData p = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                        p.PointType = ThermohygrometerCalibrationPointType.Temperature;
                        p.TemperatureSetPoint = spoint.SetPoint;
                        p.DataCollectionTimes = spoint.DataCollectionTimes.ToList();
                        p.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                        p.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                        p.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                        p.StandardCorrectionValue.TemperatureValue = spoint.StandardCorrectionValue.TemperatureValue.Value;

                        foreach (ThermohygrometerSetointValue sp in spoint.UUTReadingValues)
                        {
                            ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                            data_sp.TemperatureValue = sp.TemperatureValue.Value;
                            p.UUTReadingValues.Add(data_sp);
                        }
                        foreach (ThermohygrometerSetointValue sp in spoint.StandardReadingValues)
                        {
                            ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                            data_sp.TemperatureValue = sp.TemperatureValue.Value;
                            p.StandardReadingValues.Add(data_sp);
                        }
                        repeatabilit.RepeatabilityPoints.Add(p);
                    }
                    data.TestItemOfRepeatability.TemperatureSetPointDatas.Add(repeatabilit);
                }
                // Humidity repeatability cycles also carry HumiditySetPoint, a humidity correction
                // and humidity readings on each cycle.
                foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData ip in acalTestData.TestItemOfRepeatability.HumiditySetPointDatas)
                {
                    Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData repeatabilit = new Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData();
                    repeatabilit.RepeatabilityPoints = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData>();
                    foreach (Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData spoint in ip.RepeatabilityPoints)
                    {
                        Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData p = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                        // Cycles here are tagged TemperatureAndHumidity, matching the humidity
                        // indication and hysteresis groups.
                        p.PointType = ThermohygrometerCalibrationPointType.TemperatureAndHumidity;
                        p.HumiditySetPoint = spoint.HumiditySetPoint;
                        p.TemperatureSetPoint = spoint.SetPoint;
                        p.DataCollectionTimes = spoint.DataCollectionTimes.ToList();
                        p.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                        p.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                        p.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                        p.StandardCorrectionValue.TemperatureValue = spoint.StandardCorrectionValue.TemperatureValue.Value;
                        p.StandardCorrectionValue.HumidityValue = spoint.StandardCorrectionValue.HumidityValue.Value;

                        foreach (ThermohygrometerSetointValue sp in spoint.UUTReadingValues)
                        {
                            ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                            data_sp.TemperatureValue = sp.TemperatureValue.Value;
                            data_sp.HumidityValue = sp.HumidityValue.Value;
                            p.UUTReadingValues.Add(data_sp);
                        }
                        foreach (ThermohygrometerSetointValue sp in spoint.StandardReadingValues)
                        {
                            ThermohygrometerSetpointValue data_sp = new ThermohygrometerSetpointValue();
                            data_sp.TemperatureValue = sp.TemperatureValue.Value;
                            data_sp.HumidityValue = sp.HumidityValue.Value;
                            p.StandardReadingValues.Add(data_sp);
                        }
                        repeatabilit.RepeatabilityPoints.Add(p);
                    }
                    data.TestItemOfRepeatability.HumiditySetPointDatas.Add(repeatabilit);
                }

                // Only the AsFound data type maps to IsAsLeftData false; any other type is
                // reported as as-left. The report-to-record method reads this flag to pick the
                // record slot.
                if (acalTestData.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                {
                    data.IsAsLeftData = false;
                }
                else
                {
                    data.IsAsLeftData = true;
                }

                // The profile must be a ThermohygrometerCalibrationProfile and the UUT info a
                // ThermohygrometerDUTInfo, since both casts are dereferenced straight away. The
                // measure ranges are written onto the record's own profile object, so the record
                // is changed as a side effect before conversion.
                ThermohygrometerCalibrationProfile profile = acalTestData.Profile as ThermohygrometerCalibrationProfile;
                profile.TemperatureRange = (acalTestData.UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange;
                profile.HumidityRange = (acalTestData.UUTInfo as ThermohygrometerDUTInfo).HumidityMeasureRange;
                // The profile converter built before the loop turns the updated domain profile
                // into the DTO profile attached to this test data.
                data.Profile = testItemConverter.ConvertProfile(profile);
                // The first converted profile fills the DUT's empty test profile; later ones do
                // not replace it. With both slots filled, the as-found profile wins.
                if(report.DUTInfo.TestProfile==null)report.DUTInfo.TestProfile = data.Profile;

                // Entries are added in as-found then as-left order, after null slots are skipped.
                report.TestDataList.Add(data);
            }
            // Runs only after every test data DTO is in place, so the report works from the
            // complete list.
            report.Calculate();
        }

        /// <summary>
        /// Rebuilds domain JJG205_2005 test data from each report entry and stores it on the
        /// record. Each object is fully populated, sequenced, bound and calculated before the next
        /// entry is handled. Nothing here clears AsFoundData or AsLeftData first, so a slot with no
        /// matching entry keeps its earlier value.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            // This creates a different converter than the record-to-report method, with 600010
            // instead of 600020. It is used only to turn DTO profiles back into domain profiles.
            UUTDtoConverter converter = UUTDtoConverter.CreateConverter(600010, true);
            // One UUT info, taken from the report's DUT info, is shared by every test data object
            // built in the loop.
            UUTBaseInfo uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            // Only the calibration items whose ServiceCondition equals the record's UUT service
            // condition are kept. ToList fixes the filtered set once for all entries.
            var strategy = acalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == acalRecord.UUTInfo.ServiceCondition).ToList();
            // Every entry in TestDataList must be the JJG205_2005 DTO type, because the foreach
            // casts each one.
            foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.JJG205_2005_TestData data in report.TestDataList)
            {
                Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile = converter.ConvertProfile(data.Profile);
                // Each test data gets its own ObservableCollection built from the filtered items,
                // so the as-found and as-left objects do not share one collection instance.
                Cal2.DomainModel.Calibration.TestData.Thermohygrometer.JJG205_2005_TestData testData = new Cal2.DomainModel.Calibration.TestData.Thermohygrometer.JJG205_2005_TestData(uutInfo, profile, new ObservableCollection<CalibrationItem>(strategy));

                // The flag picks the slot. If two entries carry the same flag, the later one
                // overwrites the earlier one in that slot.
                if (data.IsAsLeftData)
                {
                    acalRecord.AsLeftData = testData;
                    testData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = testData;
                    testData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                }

                // These scalars mirror the fields copied in the record-to-report method.
                testData.ID = data.ID;
                testData.HumidityDigits = data.HumidityDigits;
                testData.TemperatureDigits = data.TemperatureDigits;
                testData.RefHumidityDigits = data.RefHumidityDigits;
                testData.RefTemperatureDigits = data.RefTemperatureDigits;
                // The humidity unit is always set to RH, whatever the DTO's HumidityUnit holds.
                // Only the temperature unit is parsed from the report.
                testData.HumidityUnit = Selbera.Domain.Thermology.HumidityUnit.RH;
                testData.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.Parse(data.TemperatureUnit.Value);
                // Each test item is constructed with testData, then given fresh empty collections.
                // The loops below fill those collections, and sequencing runs on them at the end.
                testData.TestItemOfIndication = new JJG205_2005_IndictorTestItem(testData);
                testData.TestItemOfIndication.TemperatureSetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData>();
                testData.TestItemOfIndication.HumiditySetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData>();
                testData.TestItemOfHysteresis = new JJG205_2005_HysteresisTestItem(testData);
                testData.TestItemOfHysteresis.TemperatureSetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData>();
                testData.TestItemOfHysteresis.HumiditySetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData>();
                testData.TestItemOfRepeatability = new JJG205_2005_RepeatabilityTestItem(testData);
                testData.TestItemOfRepeatability.TemperatureSetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData>();
                testData.TestItemOfRepeatability.HumiditySetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData>();
                // Temperature indication DTOs become domain points tied to a TemperaturePoint
                // calibration point. That point is built from the set point and the test data's
                // temperature unit.
                foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData ip in data.TestItemOfIndication.TemperatureSetPointDatas)
                {
                    ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(ip.IndicationPoint.TemperatureSetPoint.ToDoubleOrNaN(), testData.TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint);
                    // The point data and its IndicationPoint are built from the same calibration
                    // point object and the same owning test data.
                    Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData pt = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), testData, point);
                    pt.IndicationPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                    // The DTO's collection times are copied into a new ObservableCollection for
                    // the domain side.
                    pt.IndicationPoint.DataCollectionTimes = new ObservableCollection<DateTime>(ip.IndicationPoint.DataCollectionTimes);
                    pt.IndicationPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    pt.IndicationPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    pt.IndicationPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    // The new correction value is written through TemperatureValue.Value, so a
                    // fresh ThermohygrometerSetointValue is expected to come with that member
                    // already created.
                    pt.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value = ip.IndicationPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                    foreach(ThermohygrometerSetpointValue sp in ip.IndicationPoint.UUTReadingValues)
                    {
                        // Each device reading becomes a new domain value with only its temperature
                        // set, in DTO order.
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        pt.IndicationPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetpointValue sp in ip.IndicationPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        pt.IndicationPoint.StandardReadingValues.Add(data_sp);
                    }
                    testData.TestItemOfIndication.TemperatureSetPointDatas.Add(pt);
                }
                // Humidity indication DTOs use a HumidityPoint built from both the temperature and
                // the humidity set points, each with the test data's unit. Humidity is always RH
                // here.
                foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData ip in data.TestItemOfIndication.HumiditySetPointDatas)
                {
                    ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(ip.IndicationPoint.TemperatureSetPoint.ToDoubleOrNaN(), testData.TemperatureUnit, 
                        ip.IndicationPoint.HumiditySetPoint, testData.HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint);
                    Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData pt = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), testData, point);
                    pt.IndicationPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                    pt.IndicationPoint.DataCollectionTimes = new ObservableCollection<DateTime>(ip.IndicationPoint.DataCollectionTimes);
                    pt.IndicationPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    pt.IndicationPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    pt.IndicationPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    pt.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value = ip.IndicationPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                    // The humidity correction is restored together with the temperature
                    // correction.
                    pt.IndicationPoint.StandardCorrectionValue.HumidityValue.Value = ip.IndicationPoint.StandardCorrectionValue.HumidityValue.ToDoubleOrNaN();
                    foreach (ThermohygrometerSetpointValue sp in ip.IndicationPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                        pt.IndicationPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetpointValue sp in ip.IndicationPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                        // Dew point is read for every standard reading in this group, unlike the
                        // record-to-report method, which writes it only when the domain value is
                        // present.
                        data_sp.DewPointTemperature.Value = sp.DewPointTemperature.ToDoubleOrNaN();
                        pt.IndicationPoint.StandardReadingValues.Add(data_sp);
                    }
                    testData.TestItemOfIndication.HumiditySetPointDatas.Add(pt);
                }
                // Temperature hysteresis DTOs rebuild ascending and descending sides with their
                // own times, corrections and readings, temperature only.
                foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData ip in data.TestItemOfHysteresis.TemperatureSetPointDatas)
                {
                    // The calibration point comes from the ascending side's set point alone. The
                    // descending set point in the DTO is never read.
                    ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(ip.AscPoint.TemperatureSetPoint.ToDoubleOrNaN(), testData.TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint);
                    Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData hisPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), testData, point);
                    hisPoint.AscPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                    hisPoint.AscPoint.DataCollectionTimes = new ObservableCollection<DateTime>(ip.AscPoint.DataCollectionTimes);
                    hisPoint.AscPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.AscPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.AscPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    hisPoint.AscPoint.StandardCorrectionValue.TemperatureValue.Value = ip.AscPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                    foreach (ThermohygrometerSetpointValue sp in ip.AscPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        hisPoint.AscPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetpointValue sp in ip.AscPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        hisPoint.AscPoint.StandardReadingValues.Add(data_sp);
                    }
                    // The descending side is built on the same point object as the ascending side,
                    // so both share one set point.
                    hisPoint.DescPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                    hisPoint.DescPoint.DataCollectionTimes = new ObservableCollection<DateTime>(ip.DescPoint.DataCollectionTimes);
                    hisPoint.DescPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.DescPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.DescPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    hisPoint.DescPoint.StandardCorrectionValue.TemperatureValue.Value = ip.DescPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                    foreach (ThermohygrometerSetpointValue sp in ip.DescPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        hisPoint.DescPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetpointValue sp in ip.DescPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        hisPoint.DescPoint.StandardReadingValues.Add(data_sp);
                    }
                    testData.TestItemOfHysteresis.TemperatureSetPointDatas.Add(hisPoint);
                }
                // Humidity hysteresis follows the same pattern, with humidity set point,
                // corrections and readings on both sides; dew point is not restored.
                foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.HysteresisPointData ip in data.TestItemOfHysteresis.HumiditySetPointDatas)
                {
                    // Both set points come from the ascending side; the descending side's DTO set
                    // points are ignored.
                    ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(ip.AscPoint.TemperatureSetPoint.ToDoubleOrNaN(), testData.TemperatureUnit, ip.AscPoint.HumiditySetPoint,
                        testData.HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint);
                    Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData hisPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.HysteresisPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), testData, point);
                    hisPoint.AscPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                    hisPoint.AscPoint.DataCollectionTimes = new ObservableCollection<DateTime>(ip.AscPoint.DataCollectionTimes);
                    hisPoint.AscPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.AscPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.AscPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    hisPoint.AscPoint.StandardCorrectionValue.TemperatureValue.Value = ip.AscPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                    hisPoint.AscPoint.StandardCorrectionValue.HumidityValue.Value = ip.AscPoint.StandardCorrectionValue.HumidityValue.ToDoubleOrNaN();
                    foreach (ThermohygrometerSetpointValue sp in ip.AscPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                        hisPoint.AscPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetpointValue sp in ip.AscPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                        hisPoint.AscPoint.StandardReadingValues.Add(data_sp);
                    }
                    hisPoint.DescPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                    hisPoint.DescPoint.DataCollectionTimes = new ObservableCollection<DateTime>(ip.DescPoint.DataCollectionTimes);
                    hisPoint.DescPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.DescPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    hisPoint.DescPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    hisPoint.DescPoint.StandardCorrectionValue.TemperatureValue.Value = ip.DescPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                    hisPoint.DescPoint.StandardCorrectionValue.HumidityValue.Value = ip.DescPoint.StandardCorrectionValue.HumidityValue.ToDoubleOrNaN();
                    foreach (ThermohygrometerSetpointValue sp in ip.DescPoint.UUTReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                        hisPoint.DescPoint.UUTReadingValues.Add(data_sp);
                    }
                    foreach (ThermohygrometerSetpointValue sp in ip.DescPoint.StandardReadingValues)
                    {
                        ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                        data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                        data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                        hisPoint.DescPoint.StandardReadingValues.Add(data_sp);
                    }
                    testData.TestItemOfHysteresis.HumiditySetPointDatas.Add(hisPoint);
                }
                // Each temperature repeatability DTO becomes one domain repeatability point with
                // one domain set-point entry per cycle.
                foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData ip in data.TestItemOfRepeatability.TemperatureSetPointDatas)
                {
                    // First() takes the set point from the first cycle, so RepeatabilityPoints
                    // must hold at least one entry. An empty list throws
                    // InvalidOperationException, and later cycles' set points are not read.
                    ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(ip.RepeatabilityPoints.First().TemperatureSetPoint.ToDoubleOrNaN(), testData.TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint);
                    Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData rp = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), testData, point);
                    rp.RepeatabilityPoints = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData>();
                    // The cycle counter restarts at zero for each repeatability point.
                    int index = 0;
                    foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData pt in ip.RepeatabilityPoints)
                    {
                        // Every cycle is tied to the same calibration point as its parent; only
                        // times, correction and readings differ per cycle.
                        Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData spData = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                        spData.DataCollectionTimes = new ObservableCollection<DateTime>(pt.DataCollectionTimes);
                        spData.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                        spData.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                        spData.StandardCorrectionValue = new ThermohygrometerSetointValue();
                        spData.StandardCorrectionValue.TemperatureValue.Value = pt.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();

                        foreach (ThermohygrometerSetpointValue sp in pt.UUTReadingValues)
                        {
                            ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                            data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                            spData.UUTReadingValues.Add(data_sp);
                        }
                        foreach (ThermohygrometerSetpointValue sp in pt.StandardReadingValues)
                        {
                            ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                            data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                            spData.StandardReadingValues.Add(data_sp);
                        }
                        // CycleIndex follows DTO list order from zero. For example, three cycles
                        // are numbered 0, 1 and 2, so reordering the DTO list renumbers them.
                        spData.CycleIndex = index;
                        rp.RepeatabilityPoints.Add(spData);
                        index++;
                    }
                    testData.TestItemOfRepeatability.TemperatureSetPointDatas.Add(rp);
                }
                // Humidity repeatability uses the same per-cycle rebuild, plus humidity correction
                // and humidity readings.
                foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.RepeatabilityPointData ip in data.TestItemOfRepeatability.HumiditySetPointDatas)
                {
                    // Both the temperature and humidity set points come from the first cycle only,
                    // so this list must not be empty either.
                    ThermohygroGeneralCalibrationPoint point = new ThermohygroGeneralCalibrationPoint(ip.RepeatabilityPoints.First().TemperatureSetPoint.ToDoubleOrNaN(), testData.TemperatureUnit, ip.RepeatabilityPoints.First().HumiditySetPoint, 
                        testData.HumidityUnit, ThermohygroCalibrationPointType.HumidityPoint);
                    Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData rp = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.RepeatabilityPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), testData, point);
                    rp.RepeatabilityPoints = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData>();
                    int index = 0;
                    foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData pt in ip.RepeatabilityPoints)
                    {
                        Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData spData = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(testData, point);
                        spData.DataCollectionTimes = new ObservableCollection<DateTime>(pt.DataCollectionTimes);
                        spData.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                        spData.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                        spData.StandardCorrectionValue = new ThermohygrometerSetointValue();
                        spData.StandardCorrectionValue.TemperatureValue.Value = pt.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();
                        spData.StandardCorrectionValue.HumidityValue.Value = pt.StandardCorrectionValue.HumidityValue.ToDoubleOrNaN();

                        foreach (ThermohygrometerSetpointValue sp in pt.UUTReadingValues)
                        {
                            ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                            data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                            data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                            spData.UUTReadingValues.Add(data_sp);
                        }
                        foreach (ThermohygrometerSetpointValue sp in pt.StandardReadingValues)
                        {
                            ThermohygrometerSetointValue data_sp = new ThermohygrometerSetointValue();
                            data_sp.TemperatureValue.Value = sp.TemperatureValue.ToDoubleOrNaN();
                            data_sp.HumidityValue.Value = sp.HumidityValue.ToDoubleOrNaN();
                            spData.StandardReadingValues.Add(data_sp);
                        }
                        spData.CycleIndex = index;
                        rp.RepeatabilityPoints.Add(spData);
                        index++;
                    }
                    testData.TestItemOfRepeatability.HumiditySetPointDatas.Add(rp);
                }
                // Runs after all six collections are filled, one call per collection, so every
                // point already added is covered.
                SequencingService.SetCollectionSequence(testData.TestItemOfIndication.HumiditySetPointDatas);
                SequencingService.SetCollectionSequence(testData.TestItemOfIndication.TemperatureSetPointDatas);
                SequencingService.SetCollectionSequence(testData.TestItemOfHysteresis.HumiditySetPointDatas);
                SequencingService.SetCollectionSequence(testData.TestItemOfHysteresis.TemperatureSetPointDatas);
                SequencingService.SetCollectionSequence(testData.TestItemOfRepeatability.HumiditySetPointDatas);
                SequencingService.SetCollectionSequence(testData.TestItemOfRepeatability.TemperatureSetPointDatas);
                // Binding is initialised only after every collection has been assigned and
                // sequenced. Calculate comes last so it works from the fully rebuilt test data.
                testData.InitializeCollectionBinding();
                testData.Calculate();
            }
        }
    }
}
