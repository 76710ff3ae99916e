/*
 * Converts between calibrator-side records (sensor infos, instrument categories, tolerance
 * strings, wire types) and ACal domain objects, and deletes test results, instruments and
 * reference sensors on the connected device. ClearData and DeleteData ask the user to confirm,
 * then pick one list by the QueryTestResult, QueryDUT and QueryReferenseSensor flags. They call
 * the matching Delete* method and close ATCdeviceInstance in a finally block. Each delete sends
 * IDs to the device and, only on a correct response, rebuilds the bound ObservableCollection on
 * the dispatcher thread and refreshes that list. The static converters share no state and can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using ATCTemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.IO.USB;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using ACalMessageBox = Cal2.Wpf.ModuleBase.ACalMessageBox;
using ExceptionHelper = Cal2.Wpf.ModuleBase.ExceptionHelper;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Cal2.DomainModel.TestConfiguration;
using System.Data;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business.Base;
using Unit = Selbera.Domain.Unit;
using TemperatureSensorInfo = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 温度传感器方法

        /// <summary>
        /// Builds or updates a LabDevice from a sensor record; isNew reports whether the entity was
        /// created rather than found. The entity is only modified or built here; no save happens
        /// inside the method, and the context is disposed before the device is returned.
        /// </summary>
        public LabDevice SensorInfoToLabDevice(TemperatureSensorInfo sensorInfo, out bool isNew)
        {
            using (Cal2Context db = Cal2Context.CreateInstance(false))
            {
                // The out parameter is assigned first so it has a value on the early null return
                // below.
                isNew = false;

                // ConvertSensorInfo returns null for sensor types other than CVD and SPRT, and
                // such a sensor gives null here.
                ATCTemperatureSensorInfo acalSensorInfo = ConvertSensorInfo(sensorInfo);
                if (acalSensorInfo == null)
                    return null;
                // A stored device may hold either the raw ID string or the ACal GUID form of it,
                // so the lookup below matches on both.
                string atcsSensorGUID = sensorInfo.Id.ToString();
                string atcsSensorIDStr = ATCDataBase.GetACalGUID(sensorInfo.Id);
                LabDevice matchDevice = db.LabDevices.FirstOrDefault(t => t.DeviceID.Equals(atcsSensorGUID) || t.DeviceID.Equals(atcsSensorIDStr));
                if (matchDevice != null)
                {
                    //有实例，更新传感器信息
                    matchDevice.UpdateTemperatureSensorInfo(acalSensorInfo);
                    // A previously soft-deleted device is revived rather than duplicated when the
                    // same sensor is imported again.
                    matchDevice.IsDelete = false;  //还原IsDelete为false
                    matchDevice.UpdateDate = DateTime.Now;
                }
                else
                {
                    //无实例，创建一个新的
                    isNew = true;
                    matchDevice = LabDevice.CreateInstanceFromTemperatureSensorInfo(acalSensorInfo);
                    // New devices always take the ACal GUID form, so later imports find them
                    // through the second match condition.
                    matchDevice.DeviceID = atcsSensorIDStr;         //以ATCS的ID作为device的ID
                }

                // On the update path the returned entity was loaded by a context that is disposed
                // on leaving this block.
                return matchDevice;
            }
        }
        #endregion
        #region 静态方法

        //ACal的UUTType转ATCS的仪器类别
        public static InstrumentCategory GetT01InstrumentCategory(UUTType uutType)
        {
            // Maps an ACal UUT type ID to the device's instrument category; both noble and base
            // metal thermocouple IDs map to the single thermocouple category.
            switch (uutType.UUTTypeID)
            {
                case UUTTypeConstant.T_NOBLE_METAL_TC:
                case UUTTypeConstant.T_CHEAP_METAL_TC:
                    return InstrumentCategory.DSCatThermocouple;
                case UUTTypeConstant.T_RTD:
                    return InstrumentCategory.DSCatRTD;
                case UUTTypeConstant.T_THERMISTOR:
                    return InstrumentCategory.DSCatThermistor;
                case UUTTypeConstant.T_BIMETAL_THERMOMETER:
                    return InstrumentCategory.DSCatThermometerBimetallic;
                case UUTTypeConstant.T_DIGITAL_THERMOMETER:
                    return InstrumentCategory.DSCatThermometerElectronic;
                case UUTTypeConstant.T_TRANSMITTER:
                    return InstrumentCategory.DSCatLoopPowered;
                case UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER:
                    return InstrumentCategory.DSCatThermometerFilledSystem;
                case UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER:
                    return InstrumentCategory.DSCatThermometerLiquidInGlass;
                case UUTTypeConstant.T_SURFACE_THERMOMETER:
                    return InstrumentCategory.DSCatThermometer;
                case UUTTypeConstant.T_SWITCHES:
                    return InstrumentCategory.DSCatMechanicalSwitch;
                case UUTTypeConstant.T_INDICATOR:
                    return InstrumentCategory.DSCatCustom;
                case UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER:
                    return InstrumentCategory.DSCatThermometerTransformer;
            }

            // Any ID not listed, including the generic thermocouple ID that
            // GetACalUUTType(InstrumentCategory) produces, yields DSCatNone.
            return InstrumentCategory.DSCatNone;
        }

        //返回ACal转换类型，NumberType类型的UUTTypeName要处理一下
        public static UUTType GetACalUUTType(DIInstrument dIInstrument)
        {
            // Starts from the category-only mapping and then narrows a generic thermocouple by its
            // TC type.
            UUTType acalUUTType = ATCTaskImportViewModel.GetACalUUTType(dIInstrument.Category);
            if (acalUUTType.UUTTypeID == UUTTypeConstant.T_TC)
            {
                DIInstrumentTC tc = dIInstrument as DIInstrumentTC;
                // Thermocouple types C, G and W are treated as noble metal; every other type goes
                // to base metal.
                List<TCType> noBlemetal = new List<TCType>() { TCType.DSTCTypeC, TCType.DSTCTypeG, TCType.DSTCTypeW };
                // If the instrument is not a DIInstrumentTC, tc is null and the thermocouple still
                // falls to the base metal branch.
                if (tc != null && noBlemetal.Contains(tc.TCType))
                {
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGNOBLEMETALTHERMOCOUPLES");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_NOBLE_METAL_TC;
                }
                else
                {
                    // Both the name and the ID are overwritten, so the generic thermocouple name
                    // from the category mapping never survives this method.
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_CHEAP_METAL_TC;
                }
            }
            return acalUUTType;
        }

        //返回ACal转换类型，NumberType类型的UUTTypeName要处理一下
        public static UUTType GetACalUUTType(InstrumentCategory category)
        {

            // Every result, including the unknown case, is classed as a temperature instrument.
            UUTType acalUUTType = new UUTType() { ClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS };
            switch (category)
            {
                case InstrumentCategory.DSCatThermocouple:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOCOUPLES");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_TC;
                    break;
                case InstrumentCategory.DSCatRTD:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_RTD;
                    break;
                case InstrumentCategory.DSCatThermistor:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_THERMISTOR;
                    break;
                case InstrumentCategory.DSCatThermometerBimetallic:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER;
                    break;
                case InstrumentCategory.DSCatThermometerElectronic:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_THERMOMETER");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER;
                    break;
                case InstrumentCategory.DSCatLoopPowered:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_TRANSMITTER;
                    break;
                case InstrumentCategory.DSCatThermometerFilledSystem:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER;
                    break;
                case InstrumentCategory.DSCatThermometerLiquidInGlass:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIQUID-IN-GLASSTHERMOMETERS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER;
                    break;
                case InstrumentCategory.DSCatThermometer:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SURFACETHERMOMETERS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_SURFACE_THERMOMETER;
                    break;
                case InstrumentCategory.DSCatMechanicalSwitch:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_SWITCHES;
                    break;
                case InstrumentCategory.DSCatCustom:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREINDICATIONCONTROLLER");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_INDICATOR;
                    break;
                case InstrumentCategory.DSCatThermometerTransformer:
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS");
                    acalUUTType.UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER;
                    break;
                // An unmapped category gives UUTTypeID 0 with the localized unknown name instead
                // of throwing.
                default:
                    acalUUTType.UUTTypeID = 0;
                    acalUUTType.Name = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    break;
            }
            return acalUUTType;

        }

        /// <summary>
        /// Deletes every entry of the currently queried list after confirmation; DeleteData does
        /// the same for selected entries only.
        /// </summary>
        private void ClearData()
        {
            try
            {
                // Without a device instance nothing is asked or deleted.
                if (ATCdeviceInstance != null)
                {
                    string title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string message = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE");
                    if (ACalMessageBox.ShowQuestion(title, message) == MessageBoxResult.Yes)
                    {
                        // Only one list is cleared: test results take precedence over instruments,
                        // and instruments over reference sensors.
                        if (QueryTestResult)
                        {
                            DeleteTestResult(true);
                        }
                        else if (QueryDUT)
                        {
                            DeleteDutList(true);
                        }
                        else if (QueryReferenseSensor)
                        {
                            DeleteRefSensorList(true);
                        }
                    };
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
            finally
            {
                // The device is closed after every attempt, including when the user answers No or
                // the delete throws.
                if (ATCdeviceInstance != null)
                {
                    ATCdeviceInstance.Close();
                }
            }
        }

        /// <summary>
        /// Same flow as ClearData but passes false, so only entries with IsSelected set are sent
        /// for deletion.
        /// </summary>
        private void DeleteData()
        {
            try
            {
                if (ATCdeviceInstance != null)
                {
                    // Exceptions from the question box or the delete are handed to
                    // ExceptionHelper, and the device is still closed in finally.
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                    {
                        if (QueryTestResult)
                        {
                            DeleteTestResult(false);
                        }
                        else if (QueryDUT)
                        {
                            DeleteDutList(false);
                        }
                        else if (QueryReferenseSensor)
                        {
                            DeleteRefSensorList(false);
                        }
                    };
                }

            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
            finally
            {
                if (ATCdeviceInstance != null)
                {
                    ATCdeviceInstance.Close();
                }
            }
        }

        /// <summary>
        /// Deletes a given list of records, choosing the device call by the runtime type of the
        /// first item; every item is cast to that same type, and an empty list matches no branch
        /// and does nothing.
        /// </summary>
        private void DeleteTestResult(List<ATCDataBase> datas)
        {
            List<string> idList = new List<string>();
            iResponse rsp = null;
            // For example, a list whose first item is an ATCDutData goes to DeleteInstruments with
            // the DeviceID of each item.
            if (datas.FirstOrDefault() is ATCTestResult)
            {
                idList = datas.Select(t => (t as ATCTestResult).ResultID).ToList();
                // A null or incorrect response leaves the local list untouched.
                rsp = ATCdeviceInstance.DeleteResults(new List<string>(idList).ToArray());
                if (rsp != null && rsp.IsCorrect)
                {
                    // The bound collection is replaced rather than edited, and on the dispatcher
                    // thread, so the UI sees one change notification.
                    this.DispatcherInvoke(
                        () =>
                        {
                            var finalList = TestResults.Where(t => !idList.Contains(t.ResultID));
                            TestResults = new ObservableCollection<ATCTestResult>(finalList);
                        }
                        );
                    RefreshTestResults();
                }
            }
            else if (datas.FirstOrDefault() is ATCDutData)
            {
                idList = datas.Select(t => (t as ATCDutData).DeviceID).ToList();
                rsp = ATCdeviceInstance.DeleteInstruments(new List<string>(idList).ToArray());
                if (rsp != null && rsp.IsCorrect)
                {
                    this.DispatcherInvoke(
                        () =>
                        {
                            var finalList = DutList.Where(t => !idList.Contains(t.DeviceID));
                            DutList = new ObservableCollection<ATCDutData>(finalList);
                        }
                        );
                    RefreshDutData();
                }
            }
            else if (datas.FirstOrDefault() is ATCRefTempSensor)
            {
                idList = datas.Select(t => (t as ATCRefTempSensor).DeviceID).ToList();
                // Reference sensors are deleted with one comma-joined ID string, unlike the array
                // used for results and instruments.
                rsp = ATCdeviceInstance.SensorInfoDelete(string.Join(",", idList));
                if (rsp != null && rsp.IsCorrect)
                {
                    this.DispatcherInvoke(
                        () =>
                        {
                            var finalList = RefTempSensorList.Where(t => !idList.Contains(t.DeviceID));
                            RefTempSensorList = new ObservableCollection<ATCRefTempSensor>(finalList);
                        }
                        );
                    RefreshTemperatureSensorData();
                }
            }
        }

        /// <summary>
        /// Deletes selected results, or all of them when deleteAll is true, and then drops the same
        /// IDs from TestResults.
        /// </summary>
        private void DeleteTestResult(bool deleteAll)
        {
            //取出选中测试结果的ID
            IEnumerable<string> idList;
            if (!deleteAll)
            {
                // idList is a deferred query over TestResults, so it is evaluated when the array
                // is built and again inside the dispatcher filter.
                idList = this.TestResults.Where(t => t.IsSelected).Select(t => t.ResultID);
            }
            else
            {
                idList = this.TestResults.Select(t => t.ResultID);
            }

            //删除选中的测试结果
            iResponse resp = ATCdeviceInstance.DeleteResults(new List<string>(idList).ToArray());
            //清理测试结果,从队列里
            if (resp.IsCorrect)
            {
                // With deleteAll true every ID matches, so the rebuilt collection is empty before
                // RefreshTestResults runs.
                this.DispatcherInvoke(
                   () =>
                   {
                       var finalList = this.TestResults.Where(t => !idList.Contains(t.ResultID));
                       this.TestResults = new ObservableCollection<ATCTestResult>(finalList);
                   }
                   );
                this.RefreshTestResults();
            }
        }

        /// <summary>
        /// Deletes selected instruments, or all of them, by DeviceID and mirrors the removal in
        /// DutList.
        /// </summary>
        private void DeleteDutList(bool deleteAll)
        {
            //取出选中被检设备的ID
            IEnumerable<string> idList;
            if (!deleteAll)
            {
                idList = this.DutList.Where(t => t.IsSelected).Select(t => t.DeviceID);
            }
            else
            {
                idList = this.DutList.Select(t => t.DeviceID);
            }

            //删除选中的被检设备
            iResponse resp = ATCdeviceInstance.DeleteInstruments(new List<string>(idList).ToArray());
            //清理被检设备,从队列里
            if (resp.IsCorrect)
            {
                this.DispatcherInvoke(
               () =>
               {
                   var finalList = this.DutList.Where(t => !idList.Contains(t.DeviceID));
                   this.DutList = new ObservableCollection<ATCDutData>(finalList);
               }
               );
                this.RefreshDutData();
            }
        }

        /// <summary>
        /// Deletes selected reference sensors, or all of them, by DeviceID and mirrors the removal
        /// in RefTempSensorList.
        /// </summary>
        private void DeleteRefSensorList(bool deleteAll)
        {
            //取出选中参考传感器的ID
            IEnumerable<string> idList;
            if (!deleteAll)
            {
                idList = this.RefTempSensorList.Where(t => t.IsSelected).Select(t => t.DeviceID);
            }
            else
            {
                idList = this.RefTempSensorList.Select(t => t.DeviceID);
            }

            //删除选中的参考传感器
            iResponse resp = ATCdeviceInstance.SensorInfoDelete(string.Join(",", idList));
            //清理参考传感器,从队列里
            if (resp.IsCorrect)
            {
                // Local removal happens only after the device reports success, so a failed delete
                // keeps the rows visible.
                this.DispatcherInvoke(
               () =>
               {
                   var finalList = this.RefTempSensorList.Where(t => !idList.Contains(t.DeviceID));
                   this.RefTempSensorList = new ObservableCollection<ATCRefTempSensor>(finalList);
               }
               );
                this.RefreshTemperatureSensorData();
            }
        }

        //ATCSoftVersion="v1.0.0.16"
        //低于welteNixVersion="v1.0.0.16"版本过低，提示。
        public static bool IsVersionTooLow(string versionStr)
        {

            try
            {
                // Minimum required version as four numeric parts, compared most significant part
                // first.
                List<int> welteNixVersion = new List<int>() { 1, 0, 0, 16 };
                string[] stringArray = versionStr.ToUpper().Split('V');
                List<int> ATCSoftVersion = stringArray[1].Split('.').Select(t => int.Parse(t)).ToList();
                // Exactly four parts are compared; fewer parts, a missing 'V' or a non-numeric
                // part throws, is swallowed and yields false.
                for (int i = 0; i < 4; i++)
                {
                    if (ATCSoftVersion[i] > welteNixVersion[i])
                    {
                        // A higher part ends the comparison, e.g. [1,0,1,0] breaks at the third
                        // part and returns false; an equal version also returns false.
                        break;
                    }
                    else if (ATCSoftVersion[i] < welteNixVersion[i])
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CALIBRATORSOFTWAREVERSIONTOOLOW"));
                        return true;
                    }
                }

            }
            catch
            { }
            return false;
        }
        /// <summary>
        /// Marks this assistant as able to query data from the device, which enables
        /// QueryCalibratorData.
        /// </summary>
        public override bool SupportQueryCalibratorData
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Delegates directly to GetCalibratorData.
        /// </summary>
        public override void QueryCalibratorData()
        {
            GetCalibratorData();
        }


        /// <summary>
        /// Fills the UUT's tolerance settings from a device error record: a known calibration level
        /// wins, otherwise the segment strings are parsed into custom, full-span or fixed
        /// tolerances.
        /// </summary>
        public static bool GetToleranceInfo(DITErrorDataInfo dITErrorDataInfo, ref UUT uut)
        {
            bool success = false;
            // The record's Id is looked up as an ACal calibration level ID; a match replaces all
            // string parsing.
            TemperatureUUTCalibrationLevel calibrationLevel = TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(dITErrorDataInfo.Id);
            if (calibrationLevel != null)
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                uut.TemperatureCalibrationLevel = calibrationLevel;
            }
            else
            {
                // Each segment string is read by space-separated tokens: the second token is the
                // error formula and the third is the unit ID.
                string sf = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[1];
                string unitID = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[2];
                uut.TemperatureUnitObject = Unit.Parse(unitID);
                // Several segments, or one formula depending on |t|, need a piecewise custom
                // tolerance; a single constant formula uses a simpler type below.
                if (dITErrorDataInfo.SegmentErrorStrs.Count() > 1 || sf.Contains("|t|"))
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
                    uut.CustomTemperatureTolerance = new CustomTemperatureTolerance();
                    uut.CustomTemperatureTolerance.Tolerances = new ObservableCollection<TemperatureTolerance>();
                    for (int i = 0; i < dITErrorDataInfo.SegmentErrorStrs.Count(); i++)
                    {
                        TemperatureTolerance te = new TemperatureTolerance();
                        // Segment i spans SegmentPoints[i] to SegmentPoints[i+1], so there must be
                        // one more point than segment strings.
                        te.Range = new TemperatureRange(dITErrorDataInfo.SegmentPoints[i], dITErrorDataInfo.SegmentPoints[i + 1], uut.TemperatureUnitObject);
                        te.Type = TemperatureToleranceType.Temperature;
                        te.FormulaType = TemperatureToleranceFormulaType.AbsoluteSymmetric;

                        string Strerror = dITErrorDataInfo.SegmentErrorStrs[i].Split(' ')[1];

                        // Text before '*' holds the constant and the |t| coefficient, e.g.
                        // "(0.3+0.005*|t|)" gives "(0.3+0.005".
                        string sfStrA = Strerror.Split('*')[0];

                        // A formula with no '*' is a plain constant, e.g. "0.5" gives Down "0.5"
                        // and Up "0".
                        if (!Strerror.Contains("*"))
                        {
                            te.DownToleranceFormula = Strerror;
                            te.UpToleranceFormula = "0";
                        }

                        else if (sfStrA.Contains("+"))
                        {
                            // From "(0.3+0.005" the leading '(' is trimmed, giving Down 0.3 (the
                            // constant) and Up 0.005 (the |t| coefficient).
                            te.DownToleranceFormula = DataConverter.ICStringToDouble(sfStrA.Trim('(').Split('+')[0]).ToString();
                            te.UpToleranceFormula = DataConverter.ICStringToDouble(sfStrA.Split('+')[1]).ToString();
                        }
                        else
                        {
                            // A formula like "(0.005*|t|)" has no constant term, so Down is "0"
                            // and Up is 0.005.
                            te.DownToleranceFormula = "0";
                            te.UpToleranceFormula = DataConverter.ICStringToDouble(sfStrA.Trim('(')).ToString();
                        }
                        uut.CustomTemperatureTolerance.Tolerances.Add(te);
                    }
                    // The custom tolerance list is also serialized into ToleranceCustomData.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
                else
                {
                    // A single full-span formula such as "0.5%FS" gives 0.5 from the text before
                    // '%'.
                    if (sf.Contains("FS"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                        uut.ToleranceFullSpan = DataConverter.ICStringToDouble(sf.Split('%')[0]);
                    }
                    else if (!sf.Contains("|t|"))
                    {
                        // The single non-|t| case reaching here is a constant, stored as a number
                        // in ToleranceFullSpan under the FixedValue type.
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                        uut.ToleranceFullSpan = DataConverter.ICStringToDouble(sf);
                    }
                }
            }
            // success is set unconditionally, so the method returns true whenever it does not
            // throw.
            success = true;
            return success;
        }

        public static RTDWireType WireConvert(Wire wire)
        {
            RTDWireType rtd;
            // Wire4 and Wire3 map directly; every other value, including two-wire, becomes Wire2.
            if (wire == Wire.Wire4)
                rtd = RTDWireType.Wire4;
            else if (wire == Wire.Wire3)
                rtd = RTDWireType.Wire3;
            else
                rtd = RTDWireType.Wire2;
            return rtd;
        }
        /// <summary>
        /// Copies common fields into an ACal sensor info and attaches a CVD or SPRT technical
        /// indicator; any other sensor type returns null and the copied fields are discarded.
        /// </summary>
        public static ATCTemperatureSensorInfo ConvertSensorInfo(TemperatureSensorInfo xmasSensorInfo)
        {
            ATCTemperatureSensorInfo sensorInfo = new ATCTemperatureSensorInfo();

            sensorInfo.DueDate = xmasSensorInfo.NextCalDate;
            sensorInfo.CalDate = xmasSensorInfo.CalibrateDate;
            sensorInfo.SerialNumber = xmasSensorInfo.SN;
            sensorInfo.Name = xmasSensorInfo.Name;
            // The Id is formatted with the "N" specifier, unlike the plain ToString used for
            // matching in SensorInfoToLabDevice.
            sensorInfo.Id = xmasSensorInfo.Id.ToString("N");

            if (xmasSensorInfo is Selbera.Comm.Devices.TCB_P.RTDCVDSensor)
            {
                Selbera.Comm.Devices.TCB_P.RTDCVDSensor cvdSensorInfo = xmasSensorInfo as Selbera.Comm.Devices.TCB_P.RTDCVDSensor;
                RTDTechnicalIndicator tirtd = new RTDTechnicalIndicator();
                tirtd.R0 = cvdSensorInfo.R0;
                tirtd.a = cvdSensorInfo.A;
                tirtd.b = cvdSensorInfo.B;
                tirtd.c = cvdSensorInfo.C;

                // The range comes from the sensor's TMin and TMax in the unit parsed from
                // TemperatureUnitId.
                tirtd.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                // InterfaceID stores the interface's type name, here "ICVDSensor"; the SPRT branch
                // stores "IPlatinumThermalResistance".
                tirtd.InterfaceID = typeof(ICVDSensor).Name;

                sensorInfo.TechnicalIndicator = tirtd;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.TCB_P.SPRTSensor)
            {
                Selbera.Comm.Devices.TCB_P.SPRTSensor sprtSensorInfo = xmasSensorInfo as Selbera.Comm.Devices.TCB_P.SPRTSensor;
                SPRTTechnicalIndicator techSPIRTd = new SPRTTechnicalIndicator();

                techSPIRTd.Rtp = sprtSensorInfo.Rtp;
                techSPIRTd.a = sprtSensorInfo.a;
                techSPIRTd.b = sprtSensorInfo.b;
                techSPIRTd.c = sprtSensorInfo.c;
                techSPIRTd.a4 = sprtSensorInfo.a4;
                techSPIRTd.b4 = sprtSensorInfo.b4;

                techSPIRTd.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                techSPIRTd.InterfaceID = typeof(IPlatinumThermalResistance).Name;

                sensorInfo.TechnicalIndicator = techSPIRTd;
            }
            else
            {
                return null;
            }

            // Both branches that reach this line have set TechnicalIndicator; the IsReadOnly flag
            // is copied into IsSmartSensor.
            sensorInfo.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
            return sensorInfo;
        }

        #endregion
    }
}
