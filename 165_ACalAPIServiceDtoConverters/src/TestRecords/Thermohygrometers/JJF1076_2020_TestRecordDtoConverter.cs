/*
 * Converts JJF1076-2020 digital thermohygrometer calibration data in both directions between the
 * domain CalibrationRecord and the report DTO TestReport. The first ConvertTestDatas walks the
 * record's as-found and as-left data. It copies digits, units, temperature points and humidity
 * points into DTO test data, converts each profile through a UUT converter, and then has the
 * report calculate. The second ConvertTestDatas rebuilds domain test data from each DTO entry and
 * places it in the record's as-found or as-left slot according to its IsAsLeftData flag. It then
 * sequences the point collections, initialises bindings and calculates. A field copied in one
 * direction but not the other is lost on a round trip.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Thermohygrometers;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace ACalAPIService.DtoConverters.TestRecords.Thermohygrometers
{
    /// <summary>
    /// The attribute ties this converter to the Thermohygrometer_Digital_JJF1076_2020 specification
    /// type, and both ConvertTestDatas methods override entry points declared on
    /// TestRecordDtoConverter.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Thermohygrometer_Digital_JJF1076_2020)]
    public class JJF1076_2020_TestRecordDtoConverter : TestRecordDtoConverter
    {

        /// <summary>
        /// 转换测试数据
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // The list is replaced rather than appended to, so any entries already on the report
            // are dropped before the as-found and as-left data are added.
            report.TestDataList = new List<TestDataBase>();


            // As-found comes first in this list. When both exist it is converted first, so its
            // profile is the one kept on the report's DUT info further down.
            var testDatas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>()
            {
                acalRecord.AsFoundData, acalRecord.AsLeftData
            };

            // The reverse method creates its converter with the same arguments, so profiles
            // converted here can be converted back there.
            var uutConverter = UUTDtoConverter.CreateConverter(600010, true);

            // The explicit element type in this foreach casts each entry. A null entry passes the
            // cast and is skipped on the next line, but test data of another type throws
            // InvalidCastException.
            foreach (Cal2.DomainModel.Calibration.TestData.Thermohygrometer.JJF1076_2020_TestData testData in testDatas)
            {
                if (testData == null) continue;

                var h5Data = new Selbera.ACal.Dto.Reports.Thermohygrometers.JJF1076_2020_TestData();
                var uutInfo = testData.UUTInfo as DigitalThermohygrometerInfo;

                h5Data.ID = testData.ID;
                h5Data.RefHumidityDigits = testData.RefHumidityDigits;
                h5Data.RefTemperatureDigits = testData.RefTemperatureDigits;
                h5Data.TemperatureDigits = testData.TemperatureDigits;
                h5Data.HumidityDigits = testData.HumidityDigits;
                // Units travel as their Value and are parsed again into the DTO unit type, so a
                // null HumidityUnit or TemperatureUnit throws here.
                h5Data.HumidityUnit = Selbera.ACal.Dto.Unit.Parse(testData.HumidityUnit.Value);
                h5Data.TemperatureUnit = Selbera.ACal.Dto.Unit.Parse(testData.TemperatureUnit.Value);

                #region 示值误差

                h5Data.TestItemOfIndication = new Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationTestItemBase();
                h5Data.TestItemOfIndication.TemperatureSetPointDatas=new List<Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData>();
                h5Data.TestItemOfIndication.HumiditySetPointDatas = new List<Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData>();

                //温度点
                foreach (var indicationSetPointData in testData.TestItemOfIndication.TemperatureSetPointDatas)
                {
                    // Temperature points carry only temperature. UUT readings, standard readings
                    // and the standard correction copy TemperatureValue alone, and their humidity
                    // and dew point stay unset.
                    var sp = new Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData();
                    sp.IndicationPoint=new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    sp.IndicationPoint.HumiditySetPoint = indicationSetPointData.IndicationPoint.HumiditySetPoint;
                    sp.IndicationPoint.TemperatureSetPoint = indicationSetPointData.IndicationPoint.SetPoint;
                    // ToList copies the timestamps into a new list, so the DTO does not hold the
                    // domain collection itself.
                    sp.IndicationPoint.DataCollectionTimes =
                        indicationSetPointData.IndicationPoint.DataCollectionTimes.ToList();
                    sp.IndicationPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();
                    sp.IndicationPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();
                    sp.IndicationPoint.StandardCorrectionValue = new ThermohygrometerSetpointValue();
                    sp.IndicationPoint.StandardCorrectionValue.TemperatureValue =
                        indicationSetPointData.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value;

                    foreach (var setpointValue in indicationSetPointData.IndicationPoint.UUTReadingValues)
                    {
                        var value = new ThermohygrometerSetpointValue();
                        value.TemperatureValue = setpointValue.TemperatureValue.Value;
                        sp.IndicationPoint.UUTReadingValues.Add(value);
                    }

                    foreach (var setpointValue in indicationSetPointData.IndicationPoint.StandardReadingValues)
                    {
                        var value = new ThermohygrometerSetpointValue();
                        value.TemperatureValue = setpointValue.TemperatureValue.Value;
                        sp.IndicationPoint.StandardReadingValues.Add(value);
                    }

                    h5Data.TestItemOfIndication.TemperatureSetPointDatas.Add(sp);
                }

                //湿度点
                foreach (var indicationSetPointData in testData.TestItemOfIndication.HumiditySetPointDatas)
                {
                    // Humidity points copy both temperature and humidity for every reading, and no
                    // StandardCorrectionValue is assigned on this path.
                    var sp = new Selbera.ACal.Dto.Reports.Thermohygrometers.IndicationPointData();
                    sp.IndicationPoint = new Selbera.ACal.Dto.Reports.Thermohygrometers.ThermohygrometerSetPointData();
                    sp.IndicationPoint.HumiditySetPoint = indicationSetPointData.IndicationPoint.HumiditySetPoint;
                    sp.IndicationPoint.TemperatureSetPoint = indicationSetPointData.IndicationPoint.SetPoint;
                    sp.IndicationPoint.DataCollectionTimes =
                        indicationSetPointData.IndicationPoint.DataCollectionTimes.ToList();
                    sp.IndicationPoint.UUTReadingValues = new List<ThermohygrometerSetpointValue>();

                    foreach (var setpointValue in indicationSetPointData.IndicationPoint.UUTReadingValues)
                    {
                        var value = new ThermohygrometerSetpointValue();
                        value.TemperatureValue = setpointValue.TemperatureValue.Value;
                        value.HumidityValue = setpointValue.HumidityValue.Value;
                        sp.IndicationPoint.UUTReadingValues.Add(value);
                    }

                    sp.IndicationPoint.StandardReadingValues = new List<ThermohygrometerSetpointValue>();

                    foreach (var setpointValue in indicationSetPointData.IndicationPoint.StandardReadingValues)
                    {
                        var value = new ThermohygrometerSetpointValue();
                        value.TemperatureValue = setpointValue.TemperatureValue.Value;
                        value.HumidityValue = setpointValue.HumidityValue.Value;

                        // Dew point is copied only when the standard reading has one, so a reading
                        // without it leaves the DTO field at its default.
                        if (setpointValue.DewPointTemperature != null)
                            value.DewPointTemperature = setpointValue.DewPointTemperature.Value;

                        sp.IndicationPoint.StandardReadingValues.Add(value);
                    }

                    h5Data.TestItemOfIndication.HumiditySetPointDatas.Add(sp);
                }


                #endregion


                // Only AsFound maps to false, and every other DataType marks the entry as as-left.
                // This flag decides which record slot the entry returns to in the reverse method.
                if (testData.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                {
                    h5Data.IsAsLeftData = false;
                }
                else
                {
                    h5Data.IsAsLeftData = true;
                }

                // The test data's own profile is modified in place: its temperature and humidity
                // ranges are overwritten with the UUT's measure ranges before conversion, so the
                // converted profile carries them. If either as-cast does not match, it yields null
                // and the assignment throws NullReferenceException.
                var profile = testData.Profile as ThermohygrometerCalibrationProfile;

                profile.TemperatureRange =
                    (testData.UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange;

                profile.HumidityRange =
                    (testData.UUTInfo as ThermohygrometerDUTInfo).HumidityMeasureRange;

                h5Data.Profile = uutConverter.ConvertProfile(profile);

                // Only the first converted profile is stored on the DUT info. For example, with
                // both as-found and as-left present, the as-found profile is kept and the as-left
                // one is only attached to its own entry.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = h5Data.Profile;

                report.TestDataList.Add(h5Data);
            }

           


            #region 计算

            // Calculation runs once, after every test data entry has been added, so it sees the
            // complete list.
            report.Calculate();

            #endregion
        }

        /// <summary>
        /// 转换测试数据
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            // The UUT info is built once from the report's DUT info, and every rebuilt test data
            // entry shares that same object.
            var uutConverter = UUTDtoConverter.CreateConverter(600010, true);
            var uut = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // As in the forward method, the foreach casts each DTO entry, so an entry of another
            // type throws InvalidCastException.
            foreach (Selbera.ACal.Dto.Reports.Thermohygrometers.JJF1076_2020_TestData data in report.TestDataList)
            {
                var thermohygrometerCalibrationProfile = uutConverter.ConvertProfile(data.Profile);

                var h5testdata = new Cal2.DomainModel.Calibration.TestData.Thermohygrometer.JJF1076_2020_TestData(uut, thermohygrometerCalibrationProfile, null);



                // Each entry overwrites its slot, so when two entries share a flag the later one
                // wins. For example, two entries with IsAsLeftData false leave only the second in
                // AsFoundData.
                if (data.IsAsLeftData)
                {
                    acalRecord.AsLeftData = h5testdata;
                    h5testdata.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = h5testdata;
                    h5testdata.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                }

                h5testdata.ID = data.ID;

                h5testdata.HumidityDigits = data.HumidityDigits;
                h5testdata.TemperatureDigits = data.TemperatureDigits;
                h5testdata.RefHumidityDigits = data.RefHumidityDigits;
                h5testdata.RefTemperatureDigits = data.RefTemperatureDigits;
                // The humidity unit is fixed to RH rather than read from the DTO, while the
                // temperature unit is parsed from the DTO unit's value. The humidity calibration
                // points below are built with this RH unit.
                h5testdata.HumidityUnit = HumidityUnit.RH;
                h5testdata.TemperatureUnit =
                    TemperatureUnit.Parse(data.TemperatureUnit.Value);

                #region 示值误差
                // The indication item is created with its owning test data. Both point collections
                // are then set to empty ObservableCollections before the loops fill them.
                h5testdata.TestItemOfIndication = new JJF1076_2020_IndicationTestItem(h5testdata);
                h5testdata.TestItemOfIndication.TemperatureSetPointDatas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData>();
                h5testdata.TestItemOfIndication.HumiditySetPointDatas=new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData>();

                //温度点
                foreach (var setPointData in data.TestItemOfIndication.TemperatureSetPointDatas)
                {
                    // A temperature point is rebuilt from the temperature set point and unit only,
                    // typed TemperaturePoint. The same point object is given to both the
                    // IndicationPointData and its ThermohygrometerSetPointData.
                    var temperaturePoint = new ThermohygroGeneralCalibrationPoint(setPointData.IndicationPoint.TemperatureSetPoint.ToDoubleOrNaN(), h5testdata.TemperatureUnit, ThermohygroCalibrationPointType.TemperaturePoint);

                    var t = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), h5testdata, temperaturePoint);
                    t.IndicationPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(h5testdata, temperaturePoint);
                    t.IndicationPoint.DataCollectionTimes = new ObservableCollection<DateTime>(setPointData.IndicationPoint.DataCollectionTimes);
                    t.IndicationPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    t.IndicationPoint.StandardReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    t.IndicationPoint.StandardCorrectionValue = new ThermohygrometerSetointValue();
                    // Values are written into the Value of objects that a new
                    // ThermohygrometerSetointValue is expected to hold already. Without that,
                    // these assignments throw NullReferenceException.
                    t.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value = setPointData.IndicationPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();

                    foreach (var setpointValue in setPointData.IndicationPoint.UUTReadingValues)
                    {
                        var value = new ThermohygrometerSetointValue();
                        value.TemperatureValue.Value = setpointValue.TemperatureValue.ToDoubleOrNaN();
                        t.IndicationPoint.UUTReadingValues.Add(value);
                    }

                    foreach (var setpointValue in setPointData.IndicationPoint.StandardReadingValues)
                    {
                        var value = new ThermohygrometerSetointValue();
                        value.TemperatureValue.Value = setpointValue.TemperatureValue.ToDoubleOrNaN();
                        t.IndicationPoint.StandardReadingValues.Add(value);
                    }

                    h5testdata.TestItemOfIndication.TemperatureSetPointDatas.Add(t);
                }

                //湿度点
                foreach (var setPointData in data.TestItemOfIndication.HumiditySetPointDatas)
                {
                    // A humidity point combines the temperature set point with the humidity set
                    // point. It uses the parsed temperature unit and the fixed RH humidity unit
                    // and is typed HumidityPoint.
                    var g = new ThermohygroGeneralCalibrationPoint(
                        setPointData.IndicationPoint.TemperatureSetPoint.ToDoubleOrNaN(),
                        h5testdata.TemperatureUnit,
                        setPointData.IndicationPoint.HumiditySetPoint,
                        h5testdata.HumidityUnit,
                        ThermohygroCalibrationPointType.HumidityPoint);

                    var t = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.IndicationPointData(typeof(Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData), h5testdata, g);
                    t.IndicationPoint = new Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer.ThermohygrometerSetPointData(h5testdata, g);
                    t.IndicationPoint.DataCollectionTimes =
                        new ObservableCollection<DateTime>(
                            setPointData.IndicationPoint.DataCollectionTimes);
                    t.IndicationPoint.UUTReadingValues = new ObservableCollection<ThermohygrometerSetointValue>();
                    t.IndicationPoint.StandardReadingValues =
                        new ObservableCollection<ThermohygrometerSetointValue>();
                    t.IndicationPoint.StandardCorrectionValue =
                        new ThermohygrometerSetointValue();

                    // A DTO point without a standard correction keeps the newly constructed
                    // correction value as it is, instead of reading from null.
                    if (setPointData.IndicationPoint.StandardCorrectionValue != null)
                    {
                        t.IndicationPoint.StandardCorrectionValue.TemperatureValue.Value =
                            setPointData.IndicationPoint.StandardCorrectionValue.TemperatureValue.ToDoubleOrNaN();

                        t.IndicationPoint.StandardCorrectionValue.HumidityValue.Value =
                            setPointData.IndicationPoint.StandardCorrectionValue.HumidityValue.ToDoubleOrNaN();
                    }

                    foreach (var setpointValue in setPointData.IndicationPoint.UUTReadingValues)
                    {
                        var value = new ThermohygrometerSetointValue();
                        value.TemperatureValue.Value =
                            setpointValue.TemperatureValue.ToDoubleOrNaN();
                        value.HumidityValue.Value = setpointValue.HumidityValue.ToDoubleOrNaN();

                        t.IndicationPoint.UUTReadingValues.Add(value);
                    }

                    foreach (var setpointValue in setPointData.IndicationPoint.StandardReadingValues)
                    {
                        var value = new ThermohygrometerSetointValue();
                        value.TemperatureValue.Value =
                            setpointValue.TemperatureValue.ToDoubleOrNaN();

                        value.HumidityValue.Value =
                            setpointValue.HumidityValue.ToDoubleOrNaN();

                        value.DewPointTemperature.Value =
                            setpointValue.DewPointTemperature.ToDoubleOrNaN();

                        t.IndicationPoint.StandardReadingValues.Add(value);
                    }

                    h5testdata.TestItemOfIndication.HumiditySetPointDatas.Add(t);
                }

                #endregion


                // Sequencing runs only after both collections are completely filled, so every
                // point is included. Humidity points are sequenced before temperature points.
                SequencingService.SetCollectionSequence(h5testdata.TestItemOfIndication.HumiditySetPointDatas);
                SequencingService.SetCollectionSequence(h5testdata.TestItemOfIndication.TemperatureSetPointDatas);


                // Binding initialisation follows sequencing, and Calculate comes last, so it works
                // on the fully built and bound test data for this entry.
                h5testdata.InitializeCollectionBinding();

                h5testdata.Calculate();
            }
        }
    }
}
