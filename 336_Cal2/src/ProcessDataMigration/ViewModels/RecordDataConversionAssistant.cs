/*
 * Migrates process calibration records for RTD and TC indicators, switches and transmitters from
 * the older gauge-info and test-data classes into the Pro_ class family, and can save each one
 * through CalibrationDataBAO. DataConverter dispatches on the record's UUT type ID to one of three
 * record converters. Each converter builds new gauge info, copies the common fields, swaps in the
 * default UUT profile and its industry norms, then rebuilds the AsFound and AsLeft data through a
 * matching test-data converter before calling Calculate. All members are static, and the record
 * passed in is modified in place. Exceptions are logged and reported as a false result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;

namespace ProcessDataMigration.ViewModels
{
    /// <summary>
    /// Holds only static members. The one static field is a public mutable list that
    /// GetCalibrationDatas reads on every access, so changing its contents changes which records
    /// are fetched.
    /// </summary>
    public class RecordDataConversionAssistant
    {
        //所有rtd+tcuut
        public static List<long> RTDAndTCUUTTypeList = new List<long>(){                
                300010L, 300030L, 300020L,
                310010L, 310030L, 310020L,};

        /// <summary>
        /// Builds a fresh list on each call by flattening the SubUUTTypeList of the three
        /// temperature UUT types listed below, in that order. The converters search this list for
        /// the gauge's selected input signal type and take the first match, so an ID that appears
        /// under two parents resolves to the entry from the earlier parent.
        /// </summary>
        public static List<UUTType> SignalTypeList()
        {
            List<UUTType> InputSignalTypesList = new List<UUTType>();
            // All is used here only as a loop. Every lambda returns true, so enumeration never
            // stops early, and both the outer and inner passes visit every element.
            new List<int>() { 200000, 200100, 200200 }.All(uutTypeID =>
            {
                UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    InputSignalTypesList.Add(graduationType);
                    return true;
                });
                return true;
            });
            return InputSignalTypesList;
        }

        /// <summary>
        /// Maps the six process RTD and TC type constants to their localized display names; any
        /// other ID yields "/".
        /// </summary>
        public static string GetCurrentTaskTitle(int uutTypeID)
        {
            switch (uutTypeID)
            {
                case UUTTypeConstant.PRO_RTD_INDICATOR:
                    return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_RTDINDICATORSRECORDERS");
                case UUTTypeConstant.PRO_RTD_SWITCH:
                    return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_RTDSWITCHESTHERMOSTATS");
                case UUTTypeConstant.PRO_RTD_TRANSMITTER:
                    return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_RTDTRANSMITTERS");
                case UUTTypeConstant.PRO_TC_INDICATOR:
                    return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TCINDICATORSRECORDERS");
                case UUTTypeConstant.PRO_TC_SWITCH:
                    return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TCSWITCHESTHERMOSTATS");
                case UUTTypeConstant.PRO_TC_TRANSMITTER:
                    return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TCTRANSMITTERS");
                default:
                    return "/";
            }
        }

        /// <summary>
        /// Recomputed on every read: each access asks UUTTypeHelper for the transmitter type and
        /// copies its sub types into a new list. As a result, every lookup in
        /// TransmitterTrypeConverter triggers a new query.
        /// </summary>
        public static List<UUTType> TransmitterTypeList
        {
            get
            {
                return UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER).SubUUTTypeList.ToList();
            }
        }

        /// <summary>
        /// Queries storage each time it is read and fetches every calibration record whose UUT type
        /// ID is in RTDAndTCUUTTypeList. ToList materializes the results before they are returned.
        /// </summary>
        public static List<CalibrationData> GetCalibrationDatas {
            get { return CalibrationDataDAO.GetAllCalibrationDataByUUTTypeID(RTDAndTCUUTTypeList).ToList(); }
        }

        /// <summary>
        /// Record转换方法
        /// </summary>
        public static Boolean DataConverter(CalibrationRecord record, bool canSave = true)
        {
            // Starts as true, so a record whose type matches none of the cases is reported as
            // converted even though nothing is changed or saved.
            bool convertSucceededFlag = true;
            // Dispatch is by the old UUT type ID. The RTD and TC variants of one device kind share
            // a converter, which tells them apart later by the runtime type of UUTInfo.
            switch (record.UUTInfo.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.PRO_RTD_INDICATOR:
                case UUTTypeConstant.PRO_TC_INDICATOR:
                    convertSucceededFlag =  IndicatorDataConverter(record, canSave);
                    break;
                case UUTTypeConstant.PRO_RTD_SWITCH:
                case UUTTypeConstant.PRO_TC_SWITCH:
                    convertSucceededFlag = SwitchDataCovnerter(record, canSave);
                    break;
                case UUTTypeConstant.PRO_RTD_TRANSMITTER:
                case UUTTypeConstant.PRO_TC_TRANSMITTER:
                    convertSucceededFlag = TransmitterDataCovnerter(record, canSave);
                    break;
                default:
                    break;
            }
            return convertSucceededFlag;
        }

        #region Indicator数据转换
        /// <summary>
        /// Indicator转换方法
        /// </summary>
        public static Boolean IndicatorDataConverter(CalibrationRecord record, bool canSave = true)
        {
            // Stays true unless the save returns false or some step throws. With canSave false, a
            // conversion that completes in memory still returns true.
            bool convertSucceededFlag = true;
            try
            {
                #region update record info

                // The record's UUT info is rebuilt rather than edited. Common fields come from the
                // old object viewed as ProcessGaugeInfo; if that cast yields null, the guard in
                // UUTCommonDataConverter leaves the new gauge with its own default values.
                var newUUT = new Pro_TemperatureIndicatorGaugeInfo();
                UUTCommonDataConverter(newUUT, record.UUTInfo as ProcessGaugeInfo);
                // Only the input range, unit and signal type differ between RTD and TC sources. If
                // UUTInfo is neither indicator type, the new gauge keeps just the common fields.
                if (record.UUTInfo is RTDIndicatorGaugeInfo)
                {
                    var rtdUUTInfo = record.UUTInfo as RTDIndicatorGaugeInfo;
                    newUUT.InputSignalLRV = rtdUUTInfo.DownValue;
                    newUUT.InputSignalURV = rtdUUTInfo.UpValue;
                    newUUT.InputSignalUnit = rtdUUTInfo.UnitSelected;
                    // The RTD branch matches the signal list by the selected item's SubUUTType,
                    // while the TC branch below matches by its UUTTypeID. FirstOrDefault leaves
                    // InputSignalType null when no entry in SignalTypeList matches.
                    newUUT.InputSignalType = SignalTypeList().Where(t => t.UUTTypeID == rtdUUTInfo.RTDSignalTypeSeleted.SubUUTType).FirstOrDefault();
                }
                else if (record.UUTInfo is TCIndicatorGaugeInfo)
                {
                    var rtdUUTInfo = record.UUTInfo as TCIndicatorGaugeInfo;
                    newUUT.InputSignalLRV = rtdUUTInfo.DownValue;
                    newUUT.InputSignalURV = rtdUUTInfo.UpValue;
                    newUUT.InputSignalUnit = rtdUUTInfo.UnitSelected;
                    newUUT.InputSignalType = SignalTypeList().Where(t => t.UUTTypeID == rtdUUTInfo.TCSignalTypeSeleted.UUTTypeID).FirstOrDefault();
                }
                record.UUTInfo = newUUT;
                // The default profile is looked up by the new gauge's UUTType, so any
                // configuration the old record carried is replaced rather than converted.
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(newUUT.UUTType);
                var calInfo = record.CalibrationInfo;
                // Norms are rebuilt from the default profile. The list is cleared, each norm is
                // wrapped in SerializableIndustryNorm in profile order, and the first one becomes
                // the selected code and name. When the profile has no norms, the list stays empty,
                // but the previous IndustryNormCode and IndustryNormName are left as they were.
                calInfo.IndustryNormList.Clear();
                if (record.UUTConfiguration.IndustryNorms != null)
                {
                    for (int i = 0; i < record.UUTConfiguration.IndustryNorms.Count; i++)
                    {
                        // ToList is called again on each pass so the norms can be indexed. With
                        // three norms it runs three times, taking elements 0, 1 and 2.
                        var item = new SerializableIndustryNorm(record.UUTConfiguration.IndustryNorms.ToList()[i]);
                        calInfo.IndustryNormList.Add(item);
                    }
                }
                if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
                {
                    calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                    calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
                }
                record.CalibrationInfo = calInfo;

                #endregion

                #region update testdata
                // The old profile is pointed at the new default configuration first because the
                // test-data converter copies UUTConfiguration from the old profile onto the new
                // one. This is how the converted data inherits the configuration. Calculate then
                // recomputes results on the converted object.
                if (record.AsFoundData != null)
                {
                    record.AsFoundData.Profile.UUTConfiguration = record.UUTConfiguration;
                    record.AsFoundData = IndicatorTestDataConverter(record.AsFoundData);
                    record.AsFoundData.Calculate();
                }
                // AsLeft goes through the same three steps. Either set may be null, and a null set
                // is left untouched.
                if (record.AsLeftData != null)
                {
                    record.AsLeftData.Profile.UUTConfiguration = record.UUTConfiguration;
                    record.AsLeftData = IndicatorTestDataConverter(record.AsLeftData);
                    record.AsLeftData.Calculate();
                }
                #endregion

                //save
                if (canSave)
                {
                    // If the save returns false, the record is still converted in memory; the
                    // caller learns of the failure only through the returned flag.
                    if (!CalibrationDataBAO.SaveForProcessMigrationTool(record))
                    {
                        convertSucceededFlag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception skips the remaining steps, so the record may be left partly
                // converted, for example with new UUTInfo but old test data. The exception is
                // logged and the method returns false.
                convertSucceededFlag = false;
                Cal2Logger.Instance.Exception(ex);
            }
            return convertSucceededFlag;

        }

        /// <summary>
        /// Builds new indicator test data from old RTD or TC indicator data. Common fields and
        /// profile fields are copied first; then the input range is taken from the old profile, and
        /// each set point with its cycle points is recreated under the new object. For any other
        /// test-data type, the new profile is never attached and no set points are built, so only
        /// the common fields carry over.
        /// </summary>
        public static Pro_DigitalIndicator_TestData IndicatorTestDataConverter(TestDataBase testData)
        {
            var newTestData = new Pro_DigitalIndicator_TestData();
            TestDataCommonDataConverter(newTestData, testData);
            var newProfile = new Pro_Digital_IndicatorCalibrationProfile();
            // Profile fields are read through ProcessCalibrationProfile. If the old profile is not
            // one, the cast gives null and the guard skips the copy, leaving the new profile's
            // defaults in place.
            ProfileCommonDataConverer(newProfile, testData.Profile as ProcessCalibrationProfile);
            var processData = new ObservableCollection<Pro_SetPointData_Base>();
            if (testData is Process_RTD_Indicator_TestData)
            {
                var oldRTDTestData = testData as Process_RTD_Indicator_TestData;
                var oldProfile = testData.Profile as RTDIndicatorCalibrationProfile;
                newProfile.InputSignalLRV = oldProfile.DownValue;
                newProfile.InputSignalUnit = oldProfile.ValueUnit;
                newProfile.InputSignalURV = oldProfile.UpValue;
                newTestData.Profile = newProfile;
                foreach (var setPointData in oldRTDTestData.SourceProcessData)
                {
                    var newSP = new Pro_DigitalIndicator_SetPointData();
                    newSP.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
                    // Sequence numbers restart at zero for each set point and follow list order,
                    // independent of CycleIndex. For example, a set point whose entries have
                    // cycles 1, 2 and 3 gets sequence numbers 0, 1 and 2.
                    int i = 0;
                    foreach (var singleCPD in setPointData.SetPointDataList)
                    {
                        // Each cycle point is created with the new test data as owner. It copies
                        // the set point, the calibration point, and the ascending and descending
                        // reference and UUT readings unchanged.
                        var newSCP = new Pro_DigitalIndicator_SingleCyclePointData(newTestData);
                        newSCP.CycleIndex = singleCPD.CycleIndex;
                        newSCP.SequenceNumber = i++;
                        newSCP.SetPoint = singleCPD.SetPoint;
                        newSCP.CalibrationPoint = singleCPD.CalibrationPoint;
                        newSCP.AscRefValue = singleCPD.AscRefValue;
                        newSCP.DescRefValue = singleCPD.DescRefValue;
                        newSCP.AscUUTValue = singleCPD.AscUUTValue;
                        newSCP.DescUUTValue = singleCPD.DescUUTValue;
                        newSP.SetPointDataList.Add(newSCP);
                    }
                    newSP.TestData = newTestData;
                    newSP.SetPoint = setPointData.SetPoint;
                    newSP.CalibrationPoint = setPointData.CalibrationPoint;
                    // The reference EMF is computed from the set point by TemperatureToEMF on the
                    // UUT info that the common copy carried over from the old test data, viewed as
                    // Pro_TemperatureGaugeInfoBase. If that cast yields null, the call throws, and
                    // the calling record converter logs the exception and returns false.
                    newSP.UUTRefMEFValue = (testData.UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(setPointData.SetPoint);
                    newSP.UUTRefValue = setPointData.SetPoint;
                    // InitilizeProfile runs once the set point's owner, values and cycle list have
                    // all been assigned.
                    newSP.InitilizeProfile(true);
                    processData.Add(newSP);
                }
                // The new collection replaces the set points outright; old data with no set points
                // yields an empty collection.
                newTestData.SourceProcessData = processData;
            }
            else if (testData is Process_TC_Indicator_TestData)
            {
                // Same rebuild for TC indicator data; only the old test-data and profile types
                // differ from the RTD branch.
                var oldTCTestData = testData as Process_TC_Indicator_TestData;
                var oldProfile = testData.Profile as TCIndicatorCalibrationProfile;
                newProfile.InputSignalLRV = oldProfile.DownValue;
                newProfile.InputSignalUnit = oldProfile.ValueUnit;
                newProfile.InputSignalURV = oldProfile.UpValue;
                newTestData.Profile = newProfile;
                foreach (var setPointData in oldTCTestData.SourceProcessData)
                {
                    var newSP = new Pro_DigitalIndicator_SetPointData();
                    newSP.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
                    int i = 0;
                    foreach (var singleCPD in setPointData.SetPointDataList)
                    {
                        var newSCP = new Pro_DigitalIndicator_SingleCyclePointData(newTestData);
                        newSCP.CycleIndex = singleCPD.CycleIndex;
                        newSCP.SequenceNumber = i++;
                        newSCP.SetPoint = singleCPD.SetPoint;
                        newSCP.CalibrationPoint = singleCPD.CalibrationPoint;
                        newSCP.AscRefValue = singleCPD.AscRefValue;
                        newSCP.DescRefValue = singleCPD.DescRefValue;
                        newSCP.AscUUTValue = singleCPD.AscUUTValue;
                        newSCP.DescUUTValue = singleCPD.DescUUTValue;
                        newSP.SetPointDataList.Add(newSCP);
                    }
                    newSP.TestData = newTestData;
                    newSP.SetPoint = setPointData.SetPoint;
                    newSP.UUTRefValue = setPointData.SetPoint;
                    newSP.CalibrationPoint = setPointData.CalibrationPoint; 
                    newSP.UUTRefMEFValue = (testData.UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(setPointData.SetPoint);
                    newSP.InitilizeProfile(true);
                    processData.Add(newSP);
                }
                newTestData.SourceProcessData = processData;
            }
            return newTestData;
        }
        #endregion

        #region Transmitter数据转换
        /// <summary>
        /// Transmitter counterpart of IndicatorDataConverter. Besides the input range, it carries
        /// the output range and unit, accuracy, transfer function and a mapped transmitter type,
        /// then follows the same sequence: profile, norms, test data, Calculate and optional save.
        /// </summary>
        public static Boolean TransmitterDataCovnerter(CalibrationRecord record, bool canSave = true)
        {
            bool convertSucceededFlag = true;
            try
            {
                #region update CalibrationRecord
                var newUUT = new Pro_TemperatureTransmitterGaugeInfo();
                UUTCommonDataConverter(newUUT, record.UUTInfo as ProcessGaugeInfo);
                if (record.UUTInfo is RTDTransmittersGaugeInfo)
                {
                    var rtdUUTInfo = record.UUTInfo as RTDTransmittersGaugeInfo;
                    newUUT.InputSignalLRV = rtdUUTInfo.DownValue;
                    newUUT.InputSignalURV = rtdUUTInfo.UpValue;
                    newUUT.InputSignalUnit = rtdUUTInfo.UnitSelected;
                    newUUT.OutputSignalLRV = rtdUUTInfo.OutputRangeDown;
                    newUUT.OutputSignalURV = rtdUUTInfo.OutputRangeUp;
                    newUUT.OutputSignalUnit = rtdUUTInfo.TransMitterUnit;
                    // Wire type is set to Wire2 in both branches, whatever the old gauge recorded.
                    newUUT.WireType = RTDWireType.Wire2;
                    newUUT.AccuracyStr = rtdUUTInfo.AccuracyStr;
                    newUUT.FullScaleAccuracy = Convert.ToDouble(rtdUUTInfo.FullScaleAccuracy);
                    // SubUUTType and TransMittersType both come from mapping the old gauge's
                    // UUTType through TransmitterTrypeConverter.
                    newUUT.SubUUTType = TransmitterTrypeConverter(rtdUUTInfo.UUTType);
                    newUUT.TransMittersType = TransmitterTrypeConverter(rtdUUTInfo.UUTType);
                    newUUT.TransferFunction = rtdUUTInfo.TransferFunctionSeletedItem;
                    // As for indicators, RTD matches the selected signal by SubUUTType while TC
                    // matches by UUTTypeID.
                    newUUT.InputSignalType = SignalTypeList().Where(t => t.UUTTypeID == rtdUUTInfo.RTDSignalTypeSeleted.SubUUTType).FirstOrDefault();
                }
                else if (record.UUTInfo is TCTransmittersGaugeInfo)
                {
                    var tcdUUTInfo = record.UUTInfo as TCTransmittersGaugeInfo;
                    newUUT.InputSignalLRV = tcdUUTInfo.DownValue;
                    newUUT.InputSignalURV = tcdUUTInfo.UpValue;
                    newUUT.InputSignalUnit = tcdUUTInfo.UnitSelected;
                    newUUT.OutputSignalLRV = tcdUUTInfo.OutputRangeDown;
                    newUUT.OutputSignalURV = tcdUUTInfo.OutputRangeUp;
                    newUUT.OutputSignalUnit = tcdUUTInfo.TransMitterUnit;
                    newUUT.WireType = RTDWireType.Wire2;
                    newUUT.AccuracyStr = tcdUUTInfo.AccuracyStr;
                    newUUT.FullScaleAccuracy = Convert.ToDouble(tcdUUTInfo.FullScaleAccuracy);
                    newUUT.SubUUTType = TransmitterTrypeConverter(tcdUUTInfo.UUTType);
                    newUUT.TransMittersType = TransmitterTrypeConverter(tcdUUTInfo.UUTType);
                    newUUT.TransferFunction = tcdUUTInfo.TransferFunctionSeletedItem;
                    newUUT.InputSignalType = SignalTypeList().Where(t => t.UUTTypeID == tcdUUTInfo.TCSignalTypeSeleted.UUTTypeID).FirstOrDefault();
                }

                // Keeps SubUUTType equal to TransMittersType whenever a mapped type exists. When
                // TransMittersType is null, SubUUTType keeps the value it already holds.
                if(newUUT.TransMittersType!=null)
                    newUUT.SubUUTType = newUUT.TransMittersType;

                record.UUTInfo = newUUT;
                // As for indicators, the new gauge's UUTType selects the default profile whose
                // norms replace the record's list.
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(newUUT.UUTType);
                var calInfo = record.CalibrationInfo;
                calInfo.IndustryNormList.Clear();
                if (record.UUTConfiguration.IndustryNorms != null)
                {
                    for (int i = 0; i < record.UUTConfiguration.IndustryNorms.Count; i++)
                    {
                        var item = new SerializableIndustryNorm(record.UUTConfiguration.IndustryNorms.ToList()[i]);
                        calInfo.IndustryNormList.Add(item);
                    }
                }
                if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
                {
                    calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                    calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
                }
                record.CalibrationInfo = calInfo;
                #endregion

                #region updatetestdata
                // The old profile gets the default configuration before conversion, so
                // ProfileCommonDataConverer carries it onto the new transmitter profile.
                if (record.AsFoundData != null)
                {
                    record.AsFoundData.Profile.UUTConfiguration = record.UUTConfiguration;
                    record.AsFoundData = TransmitterTestDataConverter(record.AsFoundData);
                    record.AsFoundData.Calculate();
                }
                if (record.AsLeftData != null)
                {
                    record.AsLeftData.Profile.UUTConfiguration = record.UUTConfiguration;
                    record.AsLeftData = TransmitterTestDataConverter(record.AsLeftData);
                    record.AsLeftData.Calculate();
                }
                #endregion


                //save
                if (canSave)
                {
                    // A failed save is reported only through the flag; the in-memory record stays
                    // converted.
                    if (!CalibrationDataBAO.SaveForProcessMigrationTool(record))
                    {
                        convertSucceededFlag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step above end up here, and by then the record may already
                // hold the new UUTInfo.
                convertSucceededFlag = false;
                Cal2Logger.Instance.Exception(ex);
            }
            return convertSucceededFlag;
        }

        /// <summary>
        /// Maps an old RTD or TC transmitter type ID to a sub type of the process transmitter type
        /// by pairs. For example, 30002030 and 31002030 both map to 40002030, and the same pattern
        /// holds for the 10, 20 and 40 endings. The result is null when TransmitterTypeList has no
        /// entry with the target ID.
        /// </summary>
        public static UUTType TransmitterTrypeConverter(UUTType uuttype)
        {
            UUTType type = null;
            switch (uuttype.UUTTypeID)
            {
		        case 30002010:
                case 31002010:
                    type = TransmitterTypeList.Where(t => t.UUTTypeID == 40002010).FirstOrDefault();
                    break;
                case 30002020:
                case 31002020:
                    type = TransmitterTypeList.Where(t => t.UUTTypeID == 40002020).FirstOrDefault();
                    break;
                case 30002030:
                case 31002030:
                    type = TransmitterTypeList.Where(t => t.UUTTypeID == 40002030).FirstOrDefault();
                    break;
                case 30002040:
                case 31002040:
                    type = TransmitterTypeList.Where(t => t.UUTTypeID == 40002040).FirstOrDefault();
                    break;
                default:
                    // IDs not listed fall back to the same target as the first pair.
                    type = TransmitterTypeList.Where(t => t.UUTTypeID == 40002010).FirstOrDefault();
                    break;
            }
            return type;
        }

        /// <summary>
        /// Transmitter version of the indicator test-data rebuild. It uses the same common copy,
        /// input range and per-cycle copy, but display-value checking is turned off and each set
        /// point's reference value comes from the transmitter's standard output function.
        /// </summary>
        public static Pro_Transmitter_TestData TransmitterTestDataConverter(TestDataBase testData)
        {
            var newTestData = new Pro_Transmitter_TestData();
            TestDataCommonDataConverter(newTestData, testData);
            var newProfile = new Pro_TransmittersCalibrationProfile();
            ProfileCommonDataConverer(newProfile, testData.Profile as ProcessCalibrationProfile);
            // Every converted transmitter profile has display-value checking switched off.
            newProfile.IsCheckDisplayValue = false;
            var processData = new ObservableCollection<Pro_SetPointData_Base>();
            if (testData is Process_RTD_Transmitters_TestData)
            {
                var oldRTDTestData = testData as Process_RTD_Transmitters_TestData;
                var oldProfile = testData.Profile as RTDTransmittersCalibrationProfiles;
                newProfile.InputSignalLRV = oldProfile.DownValue;
                newProfile.InputSignalUnit = oldProfile.ValueUnit;
                newProfile.InputSignalURV = oldProfile.UpValue;
                newTestData.Profile = newProfile;
                foreach (var setPointData in oldRTDTestData.SourceProcessData)
                {
                    var newSP = new Pro_Transmitters_SetPointData();
                    newSP.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
                    // Sequence numbers restart at zero for each set point, as in the indicator
                    // converter.
                    int i = 0;
                    foreach (var singleCPD in setPointData.SetPointDataList)
                    {
                        var newSCP = new Pro_Transmitters_SingleCyclePointData(newTestData);
                        newSCP.CycleIndex = singleCPD.CycleIndex;
                        newSCP.SequenceNumber = i++;
                        newSCP.SetPoint = singleCPD.SetPoint;
                        newSCP.CalibrationPoint = singleCPD.CalibrationPoint;
                        newSCP.AscRefValue = singleCPD.AscRefValue;
                        newSCP.DescRefValue = singleCPD.DescRefValue;
                        newSCP.AscUUTValue = singleCPD.AscUUTValue;
                        newSCP.DescUUTValue = singleCPD.DescUUTValue;
                        newSP.SetPointDataList.Add(newSCP);
                    }
                    newSP.TestData = newTestData;
                    newSP.CalibrationPoint = setPointData.CalibrationPoint;
                    newSP.SetPoint = setPointData.SetPoint;
                    // UUTRefMEFValue holds GetStandardOutputValue for the set point, computed on
                    // the UUT info carried over from the old test data and viewed as
                    // Pro_TemperatureTransmitterGaugeInfo. If that cast yields null, the call
                    // throws and the record converter returns false.
                    newSP.UUTRefMEFValue = (testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).GetStandardOutputValue(setPointData.SetPoint);
                    newSP.InitilizeProfile(true);
                    processData.Add(newSP);
                }
                newTestData.SourceProcessData = processData;
            }
            else if (testData is Process_TC_Transmitters_TestData)
            {
                // TC transmitter data follows the same steps as the RTD branch, using its own old
                // types.
                var oldTCTestData = testData as Process_TC_Transmitters_TestData;
                var oldProfile = testData.Profile as TCTransmittersCalibrationProfile;
                newProfile.InputSignalLRV = oldProfile.DownValue;
                newProfile.InputSignalUnit = oldProfile.ValueUnit;
                newProfile.InputSignalURV = oldProfile.UpValue;
                newTestData.Profile = newProfile;
                foreach (var setPointData in oldTCTestData.SourceProcessData)
                {
                    var newSP = new Pro_Transmitters_SetPointData();
                    newSP.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
                    int i = 0;
                    foreach (var singleCPD in setPointData.SetPointDataList)
                    {
                        var newSCP = new Pro_Transmitters_SingleCyclePointData(newTestData);
                        newSCP.CycleIndex = singleCPD.CycleIndex;
                        newSCP.SequenceNumber = i++;
                        newSCP.SetPoint = singleCPD.SetPoint;
                        newSCP.CalibrationPoint = singleCPD.CalibrationPoint;
                        newSCP.AscRefValue = singleCPD.AscRefValue;
                        newSCP.DescRefValue = singleCPD.DescRefValue;
                        newSCP.AscUUTValue = singleCPD.AscUUTValue;
                        newSCP.DescUUTValue = singleCPD.DescUUTValue;
                        newSP.SetPointDataList.Add(newSCP);
                    }
                    newSP.TestData = newTestData;
                    newSP.CalibrationPoint = setPointData.CalibrationPoint;
                    newSP.SetPoint = setPointData.SetPoint;
                    newSP.UUTRefMEFValue = (testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).GetStandardOutputValue(setPointData.SetPoint);
                    newSP.InitilizeProfile(true);
                    processData.Add(newSP);
                }
                newTestData.SourceProcessData = processData;

            }
            return newTestData;
        }

        #endregion

        #region Switch数据转换
        /// <summary>
        /// Switch counterpart of IndicatorDataConverter. Beyond the common fields, only the input
        /// range, unit and signal type are set; then the default profile, norms, test-data
        /// conversion, Calculate and optional save follow in the same order.
        /// </summary>
        public static Boolean SwitchDataCovnerter(CalibrationRecord record, bool canSave = true)
        {
            bool convertSucceededFlag = true;
            try
            {
                #region update CalibrationRecord
                var newUUT = new Pro_TemperatureSwitchGaugeInfo();
                UUTCommonDataConverter(newUUT, record.UUTInfo as ProcessGaugeInfo);
                if (record.UUTInfo is RTDSwitchesGaugeInfo)
                {
                    var rtdUUTInfo = record.UUTInfo as RTDSwitchesGaugeInfo;
                    newUUT.InputSignalLRV = rtdUUTInfo.DownValue;
                    newUUT.InputSignalURV = rtdUUTInfo.UpValue;
                    newUUT.InputSignalUnit = rtdUUTInfo.UnitSelected;
                    newUUT.InputSignalType = SignalTypeList().Where(t => t.UUTTypeID == rtdUUTInfo.RTDSignalTypeSeleted.SubUUTType).FirstOrDefault();
                }
                else if (record.UUTInfo is TCSwitchesGaugeInfo)
                {
                    var rtdUUTInfo = record.UUTInfo as TCSwitchesGaugeInfo;
                    newUUT.InputSignalLRV = rtdUUTInfo.DownValue;
                    newUUT.InputSignalURV = rtdUUTInfo.UpValue;
                    newUUT.InputSignalUnit = rtdUUTInfo.UnitSelected;
                    newUUT.InputSignalType = SignalTypeList().Where(t => t.UUTTypeID == rtdUUTInfo.TCSignalTypeSeleted.UUTTypeID).FirstOrDefault();
                }
                record.UUTInfo = newUUT;
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(newUUT.UUTType);
                var calInfo = record.CalibrationInfo;
                calInfo.IndustryNormList.Clear();
                if (record.UUTConfiguration.IndustryNorms != null)
                {
                    for (int i = 0; i < record.UUTConfiguration.IndustryNorms.Count; i++)
                    {
                        var item = new SerializableIndustryNorm(record.UUTConfiguration.IndustryNorms.ToList()[i]);
                        calInfo.IndustryNormList.Add(item);
                    }
                }
                if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
                {
                    calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                    calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
                }
                record.CalibrationInfo = calInfo;
                #endregion

                #region update testdata
                // The old profile receives the default configuration first, so the switch profile
                // copy carries it across.
                if (record.AsFoundData != null)
                {
                    record.AsFoundData.Profile.UUTConfiguration = record.UUTConfiguration;
                    record.AsFoundData = SwitchTestDataConverter(record.AsFoundData);
                    record.AsFoundData.Calculate(); 
                }
                if (record.AsLeftData != null)
                {
                    record.AsLeftData.Profile.UUTConfiguration = record.UUTConfiguration;
                    record.AsLeftData = SwitchTestDataConverter(record.AsLeftData);
                    record.AsLeftData.Calculate();
                }
                #endregion

                //save
                if (canSave)
                {
                    if (!CalibrationDataBAO.SaveForProcessMigrationTool(record))
                    {
                        convertSucceededFlag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the record possibly half converted, is logged, and turns
                // the result into false.
                convertSucceededFlag = false;
                Cal2Logger.Instance.Exception(ex);
            }
            return convertSucceededFlag;

        }

        /// <summary>
        /// Builds switch test data. The old profile is read as PressureCalibrationProfile, which
        /// selects the switch overload of ProfileCommonDataConverer. Set points go into
        /// SwitchProcessData with set and reset values for each cycle, and each set point's
        /// dead-band limits are looked up in the copied profile points.
        /// </summary>
        public static Pro_TemperatureSwitch_TestData SwitchTestDataConverter(TestDataBase testData)
        {
            var newTestData = new Pro_TemperatureSwitch_TestData();
            TestDataCommonDataConverter(newTestData, testData);
            var newProfile = new Pro_SwitchCalibrationProfile();
            // If the old profile is not a PressureCalibrationProfile, the cast is null and the
            // guard skips the copy, leaving the new profile's defaults in place.
            ProfileCommonDataConverer(newProfile, testData.Profile as PressureCalibrationProfile);
            var processData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
            if (testData is Process_RTD_Switches_TestData)
            {
                var oldRTDTestData = testData as Process_RTD_Switches_TestData;
                var oldProfile = testData.Profile as RTDSwitchesCalibrationProfile;
                // Switch ranges come from the old ProRange fields rather than the DownValue and
                // UpValue used for indicators and transmitters.
                newProfile.InputSignalLRV = oldProfile.ProRangeDown;
                newProfile.InputSignalUnit = oldProfile.ProRangeUnit;
                newProfile.InputSignalURV = oldProfile.ProRangeUp;
                newTestData.Profile = newProfile;
                foreach (var setPointData in oldRTDTestData.SourceProcessData)
                {
                    var newSP = new Pro_TemperatureSwitch_SetPointData();
                    newSP.SetPointDataList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
                    int i = 0;
                    foreach (var singleCPD in setPointData.SetPointDataList)
                    {
                        var newSCP = new Pro_TemperatureSwitch_SingleCyclePointData(newTestData);
                        newSCP.CycleIndex = singleCPD.CycleIndex;
                        newSCP.SequenceNumber = i++;
                        newSCP.SetPoint = singleCPD.SetPoint;
                        // Calibration points are translated by
                        // UUTDataConversionAssistant.SwitchSinglePointConvert, for cycle points
                        // here and for the set point below.
                        newSCP.CalibrationPoint = UUTDataConversionAssistant.SwitchSinglePointConvert( singleCPD.CalibrationPoint );
                        newSCP.SetValue = singleCPD.SetValue;
                        newSCP.ResetValue = singleCPD.ResetValue;
                        newSP.SetPointDataList.Add(newSCP);
                    }
                    newSP.TestData = newTestData;
                    newSP.SetPoint = setPointData.SetPoint;
                    newSP.CalibrationPoint = UUTDataConversionAssistant.SwitchSinglePointConvert( setPointData.CalibrationPoint );
                    // The dead band is found by SetPoint equality in the profile points copied
                    // from the old profile, and the first match counts only if it is a
                    // Pro_SwitchCalibrationPointInfo. Otherwise the defaults apply: a set point of
                    // 100 with no matching point gets MinSwitchingValue 1 and MaxSwitchingValue 2.
                    newSP.MinSwitchingValue = (newProfile.Points.Where(t => t.SetPoint == setPointData.SetPoint).FirstOrDefault() as Pro_SwitchCalibrationPointInfo)?.DeadBandMin ?? 1;
                    newSP.MaxSwitchingValue = (newProfile.Points.Where(t => t.SetPoint == setPointData.SetPoint).FirstOrDefault() as Pro_SwitchCalibrationPointInfo)?.DeadBandMax ?? 2;
                    processData.Add(newSP);
                }
                // Switch set points are stored in SwitchProcessData, not SourceProcessData.
                newTestData.SwitchProcessData = processData;
            }
            else if (testData is Process_TC_Switches_TestData)
            {
                // TC switch data follows the same steps as the RTD branch, using the TC test-data
                // and profile types.
                var oldTCTestData = testData as Process_TC_Switches_TestData;
                var oldProfile = testData.Profile as TCSwitchesCalibrationProfile;
                newProfile.InputSignalLRV = oldProfile.ProRangeDown;
                newProfile.InputSignalUnit = oldProfile.ProRangeUnit;
                newProfile.InputSignalURV = oldProfile.ProRangeUp;
                newTestData.Profile = newProfile;
                foreach (var setPointData in oldTCTestData.SourceProcessData)
                {
                    var newSP = new Pro_TemperatureSwitch_SetPointData();
                    newSP.SetPointDataList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
                    int i = 0;
                    foreach (var singleCPD in setPointData.SetPointDataList)
                    {
                        var newSCP = new Pro_TemperatureSwitch_SingleCyclePointData(newTestData);
                        newSCP.CycleIndex = singleCPD.CycleIndex;
                        newSCP.SequenceNumber = i++;
                        newSCP.SetPoint = singleCPD.SetPoint;
                        newSCP.CalibrationPoint = UUTDataConversionAssistant.SwitchSinglePointConvert(singleCPD.CalibrationPoint);
                        newSCP.SetValue = singleCPD.SetValue;
                        newSCP.ResetValue = singleCPD.ResetValue;
                        newSP.SetPointDataList.Add(newSCP);
                    }
                    newSP.TestData = newTestData;
                    newSP.SetPoint = setPointData.SetPoint;
                    newSP.CalibrationPoint = UUTDataConversionAssistant.SwitchSinglePointConvert(setPointData.CalibrationPoint);
                    newSP.MinSwitchingValue = (newProfile.Points.Where(t => t.SetPoint == setPointData.SetPoint).FirstOrDefault() as Pro_SwitchCalibrationPointInfo)?.DeadBandMin ?? 1;
                    newSP.MaxSwitchingValue = (newProfile.Points.Where(t => t.SetPoint == setPointData.SetPoint).FirstOrDefault() as Pro_SwitchCalibrationPointInfo)?.DeadBandMax ?? 2;
                    processData.Add(newSP);
                }
                newTestData.SwitchProcessData = processData;
            }
            return newTestData;
        }


        #endregion

        #region 公共数据转换方法
        /// <summary>
        /// Copies identification, installation, customer, resolution and accuracy fields from the
        /// old gauge info to the new one. A null argument returns without copying, so a source that
        /// is not a ProcessGaugeInfo leaves the new gauge with only its default values.
        /// </summary>
        public static void UUTCommonDataConverter(Pro_GaugeInfoBase leftUUT, ProcessGaugeInfo rightUUT)
        {
            if (leftUUT == null || rightUUT == null) return;
            leftUUT.UUTName = rightUUT.UUTName;
            leftUUT.Model = rightUUT.Model;
            leftUUT.InstallLocation = rightUUT.InstallLocation;
            leftUUT.InstallMode = rightUUT.InstallMode;
            leftUUT.WorkMeidum = rightUUT.WorkMeidum;
            leftUUT.Manufacturer = rightUUT.Manufacturer;
            leftUUT.ManufactureDate = rightUUT.ManufactureDate;
            leftUUT.FactoryNo = rightUUT.FactoryNo;
            leftUUT.ReserveNoOne = rightUUT.ReserveNoOne;
            leftUUT.ReserveNoTwo = rightUUT.ReserveNoTwo;
            leftUUT.Customer = rightUUT.Customer;
            leftUUT.ConsignationNo = rightUUT.ConsignationNo;
            leftUUT.Remark = rightUUT.Remark;
            leftUUT.SampleNo = rightUUT.SampleNo;
            leftUUT.Resolution = rightUUT.Resolution;
            leftUUT.FullScaleAccuracy = rightUUT.FullScaleAccuracy;

        }

        /// <summary>
        /// Carries shared test-data fields onto the new object, including ID and the UUTInfo value
        /// that the set-point converters later use for EMF or output calculation. A null argument
        /// skips everything.
        /// </summary>
        public static void TestDataCommonDataConverter(TestDataBase leftTestData, TestDataBase rightTestData)
        {
            if (leftTestData == null || rightTestData == null) return;
            leftTestData.AccuracyGrades = rightTestData.AccuracyGrades;
            leftTestData.BusinessType = rightTestData.BusinessType;
            leftTestData.DataType = rightTestData.DataType;
            leftTestData.ID = rightTestData.ID;
            leftTestData.ReferenceAccuracy = rightTestData.ReferenceAccuracy;
            leftTestData.ReferenceDecimalDigits = rightTestData.ReferenceDecimalDigits;
            leftTestData.StartTestDate = rightTestData.StartTestDate;
            leftTestData.TestElapsedTime = rightTestData.TestElapsedTime;
            leftTestData.UUTInfo = rightTestData.UUTInfo;
            leftTestData.UUTDecimalDigits = rightTestData.UUTDecimalDigits;
            leftTestData.TestResult = rightTestData.TestResult;
            leftTestData.ReferenceDecimalDigits = rightTestData.ReferenceDecimalDigits;
        }

        /// <summary>
        /// Copies environment, cycle, save-option, set-point, CJC and collection settings between
        /// process profiles, and forces IsConverselyCalibration to false instead of copying it.
        /// Points, TestProgramPoints and UUTConfiguration are assigned from the old profile; this
        /// is how the default configuration set by the record converter reaches the new profile.
        /// </summary>
        public static void ProfileCommonDataConverer(ProcessCalibrationProfile leftProfile, ProcessCalibrationProfile rightProfile)
        {
            if (leftProfile == null || rightProfile == null) return;
            leftProfile.AtmosphereUnit = rightProfile.AtmosphereUnit;
            leftProfile.AtmosphereValue = rightProfile.AtmosphereValue;
            leftProfile.EnvitonmentTemperatureRange = rightProfile.EnvitonmentTemperatureRange;
            leftProfile.EnvitonmentHumidityRange = rightProfile.EnvitonmentHumidityRange;
            leftProfile.EnvitonmentAtmosphereRange = rightProfile.EnvitonmentAtmosphereRange;
            leftProfile.CalibrationDate = rightProfile.CalibrationDate;
            leftProfile.CalPlace = rightProfile.CalPlace;
            leftProfile.Cycles = rightProfile.Cycles;
            leftProfile.DivisionMethod = rightProfile.DivisionMethod;
            leftProfile.EnableExercise = rightProfile.EnableExercise;
            leftProfile.ExerciseCount = rightProfile.ExerciseCount;
            leftProfile.Humidity = rightProfile.Humidity;
            leftProfile.IsAsFoundAsLeftSaveOption = rightProfile.IsAsFoundAsLeftSaveOption;
            leftProfile.IsAsFoundSaveOption = rightProfile.IsAsFoundSaveOption;
            leftProfile.IsAsLeftSaveOption = rightProfile.IsAsLeftSaveOption;
            leftProfile.IsConverselyCalibration = false;
            leftProfile.MaximunSetPointNumber = rightProfile.MaximunSetPointNumber;
            leftProfile.MinimumSetPointNumber = rightProfile.MinimumSetPointNumber;
            leftProfile.Points = rightProfile.Points;
            leftProfile.SetPointNumber = rightProfile.SetPointNumber;
            leftProfile.Temperature = rightProfile.Temperature;
            leftProfile.TemperatureUnit = rightProfile.TemperatureUnit;
            leftProfile.TestProgramPoints = rightProfile.TestProgramPoints;
            leftProfile.UUTConfiguration = rightProfile.UUTConfiguration;
            leftProfile.Verifier = rightProfile.Verifier;
            leftProfile.WorkMedium = rightProfile.WorkMedium;
            leftProfile.CJCModeList = rightProfile.CJCModeList;
            leftProfile.CJCModeSelected = rightProfile.CJCModeSelected;
            leftProfile.CJCValue = rightProfile.CJCValue;
            leftProfile.CollectionTimes = rightProfile.CollectionTimes;
            leftProfile.CompenstationWire = rightProfile.CompenstationWire;
            leftProfile.DelayCollectionTimes = rightProfile.DelayCollectionTimes;
            leftProfile.InputSignalString = rightProfile.InputSignalString;
            leftProfile.InputSignalType = rightProfile.InputSignalType;
            leftProfile.IsFixed = rightProfile.IsFixed;
            leftProfile.IsShowCollectionTimes = rightProfile.IsShowCollectionTimes;
            leftProfile.IsShowConverselyCal = rightProfile.IsShowConverselyCal;
            leftProfile.IsShowDelayCollectionTimes = rightProfile.IsShowDelayCollectionTimes;
            leftProfile.NegativeSetPointNumber = rightProfile.NegativeSetPointNumber;
            leftProfile.TemperatureDigit = rightProfile.TemperatureDigit;
        }

        /// <summary>
        /// Switch overload used when the old profile is a PressureCalibrationProfile. It copies the
        /// shared subset, mirrors Cycles into SwitchCycle, forces IsConverselyCalibration to false,
        /// and derives SwitchPoints from the old Points through
        /// UUTDataConversionAssistant.SwitchPointsConvert. CJC and collection settings are not
        /// copied here.
        /// </summary>
        public static void ProfileCommonDataConverer(Pro_SwitchCalibrationProfile leftProfile, PressureCalibrationProfile rightProfile)
        {
            if (leftProfile == null || rightProfile == null) return;
            leftProfile.AtmosphereUnit = rightProfile.AtmosphereUnit;
            leftProfile.AtmosphereValue = rightProfile.AtmosphereValue;
            leftProfile.EnvitonmentTemperatureRange = rightProfile.EnvitonmentTemperatureRange;
            leftProfile.EnvitonmentHumidityRange = rightProfile.EnvitonmentHumidityRange;
            leftProfile.EnvitonmentAtmosphereRange = rightProfile.EnvitonmentAtmosphereRange;
            leftProfile.CalibrationDate = rightProfile.CalibrationDate;
            leftProfile.CalPlace = rightProfile.CalPlace;
            leftProfile.Cycles = rightProfile.Cycles;
            leftProfile.SwitchCycle = rightProfile.Cycles;
            leftProfile.DivisionMethod = rightProfile.DivisionMethod;
            leftProfile.EnableExercise = rightProfile.EnableExercise;
            leftProfile.ExerciseCount = rightProfile.ExerciseCount;
            leftProfile.Humidity = rightProfile.Humidity;
            leftProfile.IsAsFoundAsLeftSaveOption = rightProfile.IsAsFoundAsLeftSaveOption;
            leftProfile.IsAsFoundSaveOption = rightProfile.IsAsFoundSaveOption;
            leftProfile.IsAsLeftSaveOption = rightProfile.IsAsLeftSaveOption;
            leftProfile.IsConverselyCalibration = false;
            leftProfile.MaximunSetPointNumber = rightProfile.MaximunSetPointNumber;
            leftProfile.MinimumSetPointNumber = rightProfile.MinimumSetPointNumber;
            leftProfile.Points = rightProfile.Points;
            leftProfile.SwitchPoints = UUTDataConversionAssistant.SwitchPointsConvert(rightProfile.Points);
            leftProfile.SetPointNumber = rightProfile.SetPointNumber;
            leftProfile.Temperature = rightProfile.Temperature;
            leftProfile.TemperatureUnit = rightProfile.TemperatureUnit;
            leftProfile.TestProgramPoints = rightProfile.TestProgramPoints;
            leftProfile.UUTConfiguration = rightProfile.UUTConfiguration;
            leftProfile.Verifier = rightProfile.Verifier;
            leftProfile.WorkMedium = rightProfile.WorkMedium;
        }
        #endregion
    }
}
