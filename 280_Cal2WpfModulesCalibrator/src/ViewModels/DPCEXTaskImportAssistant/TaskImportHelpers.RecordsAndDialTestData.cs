/*
 * Builds calibration records for several instrument kinds from a scanned DPCEX task and up to two
 * result sets, as-found and as-left. Each device method fills the record's UUTInfo and UUT through
 * a type-specific helper. It then sets up the record's common or configuration fields and builds
 * AsFoundData and AsLeftData from whichever result set is non-null, always as-found first and
 * as-left second, on the same record. The dial pressure gauge builder copies date and environment
 * onto the record, builds a pressure profile from the run's set points, and turns each cycle's up
 * and down readings into paired set-point entries appended to the test data's SourcePressureData.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Cal2.DataAccess.Config;
using Selbera.Comm.Devices.DPCEX;

using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// 初始化温度开关校准记录
        /// </summary>
        private CalibrationRecord Initialize_TemperatureSwitch(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            // The helper receives uut by reference and may replace it; SetCalInterval below reads
            // whatever it returns, so the UUT helper call must come first.
            UUT uut = null;
            TemperatureSwitchInfo uutInfo = new TemperatureSwitchInfo();
            calibrationRecord.UUTInfo = Initialize_TemperatureSwitchUUT(scanedTask, ref uutInfo, ref uut);

            SetCalInterval(calibrationRecord,uut);
            
            // The default profile is looked up by the UUTType the helper just wrote, so this line
            // depends on UUTInfo being set already. Each of the next two calls gets its own
            // one-item collection, but both wrap the same configuration object.
            // CalibrationItemConfig is copied only after both have run.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            Cal2.DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // Only the first norm supplies the record's code and name; every norm, including that
            // first one, is copied into a fresh serializable list. When IndustryNorms is null or
            // empty, the code, name and list keep whatever values the record already held.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm _norm = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(_norm);
                }
            }
            // An as-left set wins the Verifier over as-found. JJGCalibrationMode is set true only
            // when as-left exists and false only when neither set exists. With as-found alone it
            // is left as it was.
            if (asLeftResultInfo != null)
            {
                calibrationRecord.JJGCalibrationMode = true;
                calibrationRecord.CalibrationInfo.Verifier = asLeftResultInfo.ResultInfo.userMsg.Name;
            }
            else if (asFoundResultInfo != null)
            {
                calibrationRecord.CalibrationInfo.Verifier = asFoundResultInfo.ResultInfo.userMsg.Name;
            }
            else
            {
                calibrationRecord.JJGCalibrationMode = false;
            }
            
            // Both data sets are built against the same record object. Any record fields the
            // test-data builder writes are therefore last written by the as-left call when both
            // sets are present.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_TemperatureSwitchTestData(scanedTask, asFoundResultInfo,calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_TemperatureSwitchTestData(scanedTask, asLeftResultInfo,calibrationRecord);
            }
            // A record that already carries a record number keeps it; SetRecordNo is only reached
            // for a null or empty number.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                SetRecordNo(calibrationRecord);
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 初始化回路指示器校准记录
        /// </summary>
        private CalibrationRecord Initialize_LoopIndicator(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            LOOPIndicatorsGaugeInfo uuiInfo = new LOOPIndicatorsGaugeInfo();
            // The loop and flow methods below share one shape: the UUT helper fills UUTInfo and
            // uut, Initialize_CommonCalibrationInfo receives the record, both result sets and that
            // uut, and an empty TestProgramConfiguration with a base profile is attached before
            // any test data is built.
            calibrationRecord.UUTInfo = Initialize_LoopIndicatorUUT(scanedTask, ref uuiInfo, ref uut);
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            // A new configuration replaces whatever the record held. If the common-info call above
            // sets anything on TestConfiguration, it is discarded here.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_LoopIndicatorTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopIndicatorTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 初始化回路信号隔离转换器校准记录
        /// </summary>
        private CalibrationRecord Initialize_LoopConvertors(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            LOOPSignalIsolatorConvertersGaugeInfo del = new LOOPSignalIsolatorConvertersGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_LoopConvertorsUUT(scanedTask, ref del, ref uut);
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_LoopConvertorsTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopConvertorsTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 初始化回路传感器变送器校准记录
        /// </summary>
        private CalibrationRecord Initialize_LoopTransmitters(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            LOOPSensorsTransmittersGaugeInfo ltrsi = new LOOPSensorsTransmittersGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_LoopTransmittersUUT(scanedTask, ref ltrsi, ref uut);
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_LoopTransmittersTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopTransmittersTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 初始化回路限位开关报警器校准记录
        /// </summary>
        private CalibrationRecord Initialize_LoopSwitches(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            LOOPLimitSwitchesAlarmsGaugeInfo llsa = new LOOPLimitSwitchesAlarmsGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_LoopSwitchesUUT(scanedTask, ref llsa, ref uut);
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_LoopSwitchesTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_LoopSwitchesTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 初始化差压流量计校准记录
        /// </summary>
        private CalibrationRecord Initialize_FlowDelta(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            FLOWDeltaPressureFlowmetersGaugeInfo fdpfmsubinfo = new FLOWDeltaPressureFlowmetersGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_FlowDeltaUUT(scanedTask, ref fdpfmsubinfo, ref uut);
           
            // Here the common-info call runs before the fresh TestProgramConfiguration is
            // attached, as in the loop methods.
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowDeltaTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowDeltaTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        private CalibrationRecord Initialize_FlowInstant(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            FLOWInstantaneousFlowmetersGaugeInfo fifmsubinfo = new FLOWInstantaneousFlowmetersGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_FlowInstantUUT(scanedTask, ref fifmsubinfo, ref uut);
            // Unlike the other loop and flow methods, the empty configuration is attached before
            // Initialize_CommonCalibrationInfo. Anything that call writes to TestConfiguration is
            // therefore kept rather than overwritten.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowInstantTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowInstantTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        private CalibrationRecord Initialize_FlowVT(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            FLOWVolumeTotalizersGaugeInfo fvtsi = new FLOWVolumeTotalizersGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_FlowVTUUT(scanedTask, ref fvtsi, ref uut);
            
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowVTTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowVTTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }
      private CalibrationRecord Initialize_FlowTV(ScanedTask scanedTask, ref CalibrationRecord calibrationRecord, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            UUT uut = null;
            FLOWTachometersVortexMetersGaugeInfo ftvmsubinfo = new FLOWTachometersVortexMetersGaugeInfo();
            calibrationRecord.UUTInfo = Initialize_FlowTVUUT(scanedTask, ref ftvmsubinfo, ref uut); 
            // Same ordering as Initialize_FlowInstant: the configuration is created first, then
            // the common calibration info is filled.
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            Initialize_CommonCalibrationInfo(calibrationRecord, asFoundResultInfo, asLeftResultInfo, uut);
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowTVTestData(scanedTask, asFoundResultInfo, calibrationRecord);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowTVTestData(scanedTask, asLeftResultInfo, calibrationRecord);
            }
            return calibrationRecord;
        }

        /// <summary>
        /// 初始化数据校准界面
        /// </summary>
        internal DialPressureGauge_TestData Initialize_DialPressureGaugeTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            {

                // DateTime.Parse throws FormatException if the device date string cannot be parsed
                // under the current culture. This method is called once per result set on the same
                // record, so with both sets present the as-left date, temperature and humidity are
                // the ones that remain.
                calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
                // The received date is cleared rather than taken from the result. Temperature and
                // humidity are stored as text, and the unit is fixed to the Celsius display string
                // whatever the device reports.
                calibrationRecord.CalibrationInfo.ReceivedDate = null;
                calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
                calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
                calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

                PressureCalibrationProfile profile = new PressureCalibrationProfile();

                // The `as` cast yields null when UUTInfo is not a DialPressureGaugeInfo, and
                // reading Range from it then throws NullReferenceException. The UUT info must be a
                // dial pressure gauge before this method runs.
                profile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                profile.IsTapping = false;

                // calibrationNum is truncated to int and becomes both the profile's point count
                // and the loop bound. runInfo.Lists must hold at least that many values, or
                // indexing throws.
                profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
                profile.Points = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

                // Profile points take their set point from Lists[i] rounded to 7 decimals by
                // RoundDouble45 and are numbered from 1. For example, three set points give
                // sequence numbers 1, 2 and 3.
                for (int i = 0; i < profile.SetPointNumber; i++)
                {
                    var pointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[i],7));
                    pointInfo.SequenceNumber = i + 1;
                    profile.Points.Add(pointInfo);

                }
                // loopNum gives the number of measurement cycles. The profile is stored on the
                // record before testData is built, so the record and testData share this same
                // profile object.
                profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
                calibrationRecord.TestConfiguration.Profile = profile;

                // Accuracy comes from the global dial gauge setting, not from the scanned task.
                var testData = new DialPressureGauge_TestData((calibrationRecord.UUTInfo) as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                var testUPData = new ObservableCollection<DialPressureGaugeSetPointData>();
                var testDownData = new ObservableCollection<DialPressureGaugeSetPointData>();
                int Loops = (int)resultData.ResultInfo.runInfo.loopNum;
                int SetPoints = (int)resultData.ResultInfo.runInfo.calibrationNum;
                // Each cycle rebuilds its own up and down lists and appends them to
                // SourcePressureData, so entries accumulate across cycles in cycle order. With
                // Loops of 0, SourcePressureData receives nothing from this loop. Datas must hold
                // at least Loops entries.
                for (int i = 0; i < Loops; i++)
                {
                    // The lists are reset per cycle so that the appends after the inner loop add
                    // only this cycle's readings.
                    testUPData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    testDownData = new ObservableCollection<DialPressureGaugeSetPointData>();

                    for (int j = 0; j < SetPoints; j++)
                    {
                        var point = new CalibrationPointInfo();
                        point.SequenceNumber = j + 1;
                        // The unit symbol is derived from the instrument input-range unit through
                        // Unit.Parse and UnitConversion, so an unparseable unit text fails here.
                        // This symbol is recomputed for every point.
                        point.Unit = UnitConversion(Unit.Parse(scanedTask.Instrument.inputRange.Unit)).Symbol;
                        // The same Lists values as the profile points are rounded twice to 7
                        // decimals: Math.Round first, then RoundDouble45. The result matches the
                        // profile's set points.
                        point.SetPoint =
                             Math.Round(resultData.ResultInfo.runInfo.Lists[j], 7);
                        point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                        // The up and down entries share one CalibrationPointInfo instance, so a
                        // change to the point through one entry is seen by the other.
                        var UPData = new DialPressureGaugeSetPointData(testData, point);
                        var DownData = new DialPressureGaugeSetPointData(testData, point);

                        UPData.SequenceNumber = j + 1;
                        // Down entries are numbered after the ups in reverse order. With SetPoints
                        // = 5, the ups get 1 to 5 and the downs get 10 for j = 0 down to 6 for j =
                        // 4. The last set point is then the first down reading.
                        DownData.SequenceNumber = 2 * SetPoints - j;

                        UPData.CycleIndex = i + 1;
                        DownData.CycleIndex = i + 1;

                        UPData.DataDigits = scanedTask.Instrument.inputRange.Decimals;
                        DownData.DataDigits = scanedTask.Instrument.inputRange.Decimals;

                        UPData.CalibrationPoint = point;
                        DownData.CalibrationPoint = point;

                        //标准压力
                        if (resultData.ResultInfo.runInfo.Mode == LoopMode.Outbound)
                        {
                            // In Outbound mode only the up reading is read. The down entry copies
                            // that same Input and Output, so both entries of a pair carry
                            // identical values. Tapped and not-tapped UUT values are both taken
                            // from the one Output reading.
                            var temp = resultData.ResultInfo.Datas[i].Ups[j];
                            //UP
                            UPData.RefValue = (double)temp.Input;
                            UPData.RefValueString = DecimalDigitsRound.Round45(UPData.RefValue, testData.ReferenceDecimalDigits);
                            //Down
                            DownData.RefValue = (double)temp.Input;
                            DownData.RefValueString = DecimalDigitsRound.Round45(DownData.RefValue, testData.ReferenceDecimalDigits);
                            //UP
                            UPData.NotTappedUUTValue = (double)temp.Output;
                            UPData.NotTappedUUTValueString = DecimalDigitsRound.Round45(UPData.NotTappedUUTValue, testData.UUTDecimalDigits);
                            //Down
                            DownData.NotTappedUUTValue = (double)temp.Output;
                            DownData.NotTappedUUTValueString = DecimalDigitsRound.Round45(DownData.NotTappedUUTValue, testData.UUTDecimalDigits);
                            //UP
                            UPData.TappedUUTValue = (double)temp.Output;
                            UPData.TappedUUTValueString = DecimalDigitsRound.Round45(UPData.TappedUUTValue, testData.UUTDecimalDigits);
                            //Down
                            DownData.TappedUUTValue = (double)temp.Output;
                            DownData.TappedUUTValueString = DecimalDigitsRound.Round45(DownData.TappedUUTValue, testData.UUTDecimalDigits);
                        }
                        else
                        {
                            // Otherwise each up reading is paired with a down reading at the same
                            // set point. Downs is read from its far end.
                            var temp = resultData.ResultInfo.Datas[i].Ups[j];
                            // Downs is indexed in reverse: with SetPoints = 5, j = 0 reads
                            // Downs[4] and j = 4 reads Downs[0]. Both Ups and Downs must hold
                            // SetPoints readings per cycle.
                            var temp1 = resultData.ResultInfo.Datas[i].Downs[SetPoints - j - 1];
                            //UP
                            UPData.RefValue = (double)temp.Input;
                            UPData.RefValueString = DecimalDigitsRound.Round45(UPData.RefValue, testData.ReferenceDecimalDigits);
                            //Down
                            DownData.RefValue = (double)temp1.Input;
                            DownData.RefValueString = DecimalDigitsRound.Round45(DownData.RefValue, testData.ReferenceDecimalDigits);
                            //UP
                            UPData.NotTappedUUTValue = (double)temp.Output;
                            UPData.NotTappedUUTValueString = DecimalDigitsRound.Round45(UPData.NotTappedUUTValue, testData.UUTDecimalDigits);
                            //Down
                            DownData.NotTappedUUTValue = (double)temp1.Output;
                            DownData.NotTappedUUTValueString = DecimalDigitsRound.Round45(DownData.NotTappedUUTValue, testData.UUTDecimalDigits);
                            //UP
                            UPData.TappedUUTValue = (double)temp.Output;
                            UPData.TappedUUTValueString = DecimalDigitsRound.Round45(UPData.TappedUUTValue, testData.UUTDecimalDigits);
                            //Down
                            DownData.TappedUUTValue = (double)temp1.Output;
                            DownData.TappedUUTValueString = DecimalDigitsRound.Round45(DownData.TappedUUTValue, testData.UUTDecimalDigits);

                        }
                        // Both lists are filled in ascending set-point order (j = 0 first). The
                        // down list is reversed only when it is appended below.
                        testUPData.Add(UPData);
                        testDownData.Add(DownData);
                    }
                    // Only Outbound runs under an ISO17025 standard are stored one-way, with the
                    // up entries alone. Outbound runs under any other standard fall to the
                    // symmetric branch and keep the duplicated down entries. The division method
                    // is reassigned every cycle, but always to the same value, because neither
                    // test changes inside the loop.
                    if (resultData.ResultInfo.runInfo.Mode == LoopMode.Outbound && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    {
                        testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int k = 0; k < testUPData.Count; k++)
                        {
                            testData.SourcePressureData.Add(testUPData[k]);
                        }
                    }
                    else
                    {
                        // Symmetric storage appends this cycle's ups and then its downs, so every
                        // cycle adds 2 × SetPoints entries.
                        testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        for (int k = 0; k < testUPData.Count; k++)
                        {
                            testData.SourcePressureData.Add(testUPData[k]);
                        }
                        // Walking the down list backwards appends j = SetPoints−1 first. With
                        // SetPoints = 5, that gives sequence numbers 6, 7, 8, 9, 10 directly after
                        // the ups' 1 to 5.
                        for (int k = testDownData.Count - 1; k > -1; k--)
                        {
                            testData.SourcePressureData.Add(testDownData[k]);
                        }
                    }
                }

                // The record itself is only partly filled by this method: date, environment and
                // profile. The caller is expected to assign the returned test data to AsFoundData
                // or AsLeftData.
                return testData;
            }

        }

    }
}
