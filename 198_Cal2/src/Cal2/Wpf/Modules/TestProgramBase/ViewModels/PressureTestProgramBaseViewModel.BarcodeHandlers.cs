/*
 * Takes scanned barcode data and turns it into an instrument record placed either in the list of
 * UUT test panels (traditional mode) or on a pressure test station. Each handler checks
 * TestConfiguration.UsingTraditionalModel and IsSupportStation to pick the mode, and finds the
 * instrument in a remote platform task query, the local UUT store or past calibration records. It
 * checks the instrument's type against the test configuration before handing it on. When
 * IsGen2Recognizer is set, a scan is tied to an auto reader found from value.Sender, and that
 * reader's panel is replaced or removed before the new info is set. In station mode, a successful
 * scan clears the station's IsScannerWorkingAtCurrentStation flag and may play a success sound on
 * the dispatcher.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Selbera.Comm.Core;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class PressureTestProgramBaseViewModel : Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramViewModelBase
    {
        /// <summary>
        /// Looks up the scanned code through the platform's task query and adds the newest
        /// instrument it returns. The maker's SubDataType decides both which query field carries
        /// value.Data and which UUTInfo field is matched against existing panels. For example, with
        /// FactoryNo, a scan of "A1" sets SerialNum to "A1" and looks for a panel whose FactoryNo
        /// equals "A1".
        /// </summary>
        private void PlatformnUUTBarcodeHandler(BarCodeData value)
        {
            AutoReaderViewModel autoReader;

            Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo currentUUTOfList = null;
            //如果扫描器是数据收发器的模式，从平台查询数据
            MimeZo.Services.Param_Lims_GetTaskByScanCode queryParam = new MimeZo.Services.Param_Lims_GetTaskByScanCode();
            if (Cal2.DataAccess.MakerProvider.MakerInstance.SubDataType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.SampleNo)
            {
                queryParam.ManagementNum = value.Data;
                //判断装置列表中，是否已经存在此样品
                currentUUTOfList = UUTTestPanels?.FirstOrDefault(x => x.UUTInfo.SampleNo.Equals(value.Data))?.UUTInfo;
            }
            else if (Cal2.DataAccess.MakerProvider.MakerInstance.SubDataType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.FactoryNo)
            {
                queryParam.SerialNum = value.Data;
                //判断装置列表中，是否已经存在此仪表
                currentUUTOfList = UUTTestPanels?.FirstOrDefault(x => x.UUTInfo.FactoryNo.Equals(value.Data))?.UUTInfo;
            }
            else if (Cal2.DataAccess.MakerProvider.MakerInstance.SubDataType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.DUTNo)
            {
                queryParam.TaskId = value.Data;
                //判断装置列表中，是否已经存在此仪表
                currentUUTOfList = UUTTestPanels?.FirstOrDefault(x => x.UUTInfo.DUTNo.Equals(value.Data))?.UUTInfo;
            }
            else
            {
                // No other sub type maps to a query field, so the scan is dropped without any
                // message.
                return;
            }

            // The duplicate check runs before the remote call, so a code already shown on a panel
            // never reaches the service.
            if (currentUUTOfList != null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                return;
            }

            //根据服务返回数据，提取、构造UUT，并填充、校验数据
            MimeZo.Services.ILimsApiService limsApi = MimeZo.Dto.Account.LimsPlatform.Default.LimsApiService;
            // The call is made on the caller's thread and its result is used at once. A null
            // result is handled the same way as a non-OK status.
            var result = limsApi.GetTaskByScanCode(queryParam);
            if (result == null || result.Status != MimeZo.Services.LimsResultStatus.OK)
            {
                //是否开启扫描后的提示音
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound && !TestConfiguration.UsingTraditionalModel && IsSupportStation)
                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CODE_SEARCH_ERROR"), true, 100, 1);
                // The server's own message is preferred, prefixed by the plugin title string;
                // without one, the generic search-error text is shown. Both dialogs use the same
                // countdown of 3.
                if (result != null && !string.IsNullOrEmpty(result.Message))
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USERPLUGIN_TITLE") + ":" + System.Environment.NewLine + result.Message, 3);
                else
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CODE_SEARCH_ERROR"), 3);
            }
            else if (result.Duts == null || result.Duts.Count == 0)
            {
                //是否开启扫描后的提示音
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound && !TestConfiguration.UsingTraditionalModel && IsSupportStation)
                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), true, 100, 1);
                // An OK status with no duts is reported separately from a failed query, using the
                // not-found text.
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), 3);
            }
            else
            {
                UUT uutInfo = null;
                try
                {
                    // Only the dut with the latest ReceivedDate is used and any others are
                    // ignored. OrderByDescending is stable, so among equal dates the one listed
                    // first wins.
                    var dut = result.Duts.OrderByDescending(d => d.ReceivedDate).FirstOrDefault();
                    if (dut != null)
                    {
                        var instrument = dut.Instrument;
                        if (instrument != null)
                        {
                            uutInfo = ACalAPIService.DtoConverters.Instruments.UUTDtoConverter.GetUUT(instrument);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A conversion failure is only logged, and the scan ends without a message to
                    // the user.
                    Cal2Logger.Instance.Exception(ex);
                    return;
                }

                // When no dut or instrument was found, uutInfo is null and the left side evaluates
                // to null, so this takes the error branch whenever the configuration has a UUT
                // type set.
                if (uutInfo?.CurrentUUTType != TestConfiguration?.Configuration?.CurrentUUTType)
                {
                    ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                }
                else
                {
                    //此仪表扫码新获取到的，做个临时占位标识，避免与其他仪表发生连动！
                    uutInfo.IsTemporaryUUT = true;

                    // In Gen2 mode a reader must be resolved before anything is added; if it can't
                    // be, the method returns before touching the panel list or stations.
                    autoReader = null;
                    if (IsGen2Recognizer)
                    {
                        if (value.Sender == null)
                        {
                            //设备池PC
                            autoReader = QueryNullUUTAutoReader();
                        }
                        else
                        {
                            //设备池仪器
                            autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                        }

                        //存在多个空仪表面板，无法定位问题
                        if (autoReader == null)
                        {
                            return;
                        }
                    }

                    // The traditional path is used when the traditional model is on or the program
                    // has no station support.
                    if (TestConfiguration.UsingTraditionalModel || (!IsSupportStation))
                    {
                        #region "传统形式"

                        Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut = Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo.CreateInstance(uutInfo);
                        // The UUT is wrapped in a single-item collection so that the shared
                        // list-adding routine handles it.
                        ProcessAddingUUTList(new ObservableCollection<Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo>() { uut });

                        // The new panel is added first, and only then is the reader's old panel
                        // removed and the reader pointed at the new info. If the removal fails,
                        // the method returns before SetAutoReaderUUTInfo, and the newly added
                        // panel remains in the list.
                        if (IsGen2Recognizer)
                        {
                            //移除此自动读码器关联的仪表信息
                            if (!RemoveAutoReaderCurrentUUTPanel(autoReader))
                            {
                                return;
                            }
                            //设置自动读码器对应仪表信息
                            SetAutoReaderUUTInfo(autoReader, true);
                        }
                        #endregion
                    }
                    else
                    {
                        // With a Gen2 sender, the station is the one bound to that reader;
                        // otherwise it is the first station whose scanner flag is set. If no
                        // station matches, the scan ends with no message.
                        PressureTestProgramStationViewModel msvm = null;
                        if (IsGen2Recognizer && value.Sender != null)
                        {
                            msvm = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                        }
                        else if (TestProgramStations != null && TestProgramStations.Count > 0)
                        {
                            msvm = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                        }
                        if (msvm != null)
                        {
                            // Plugin extended fields are loaded into uutInfo before UpdateUUTInfo
                            // copies it into the station, and only after that is the panel
                            // refreshed.
                            msvm.GetUserPluginDutExtendFields(uutInfo);

                            msvm.UpdateUUTInfo(uutInfo, true, true, true, false);
                            msvm.UpdateUUTPanel(null, true, true);

                            bool isStationSNExistedOtherStation;
                            // The out value reports whether this station's serial number is
                            // already on another station. Together with
                            // IsUniqueFieldOfStationSameAsOther, it decides whether scanning at
                            // this station is complete.
                            msvm.ProcessUUTRecordState(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound, out isStationSNExistedOtherStation);
                            if (msvm.IsUniqueFieldOfStationSameAsOther && Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound)
                            {
                                ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY")
                                    , msvm.StationVoiceBroadcastName), true, 100, 1);
                            }

                            // The scanner flag is cleared only when neither duplicate condition
                            // holds. A duplicate therefore leaves the station waiting for another
                            // scan.
                            if (!msvm.IsUniqueFieldOfStationSameAsOther && !isStationSNExistedOtherStation)
                            {
                                msvm.IsScannerWorkingAtCurrentStation = false;

                                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound)
                                {
                                    // The sound is queued on the dispatcher without waiting. The
                                    // file is checked when the sound plays, so a missing sound
                                    // file just means silence.
                                    this.DispatcherBeginInvoke(() =>
                                    {
                                        if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                        {
                                            AudioHelper.PlayMusic(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In station mode, stores the scanned text as the consignation number of the target
        /// station's UUT. In traditional mode the scan is ignored.
        /// </summary>
        private void UserPluginConsignationNoBarcodeHandler(BarCodeData value)
        {
            if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
            {
                //获取工位
                PressureTestProgramStationViewModel msvm = null;
                if (IsGen2Recognizer && value.Sender != null)
                {
                    AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                    // A Gen2 scan from a device that maps to no reader is dropped rather than
                    // falling back to the flagged station.
                    if (autoReader == null)
                    {
                        return;
                    }
                    msvm = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                }
                else if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    msvm = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                }
                if (msvm != null)
                {
                    // Any earlier consignation number on the station's UUT is overwritten.
                    msvm.UUT.ConsignationNo = value.Data;

                    //判断是否开启工序查询
                    if (Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnableSearchOrderInfo)
                    {
                        // When order search is enabled, SearchOrderInfoHandler receives the voice
                        // flag, and this method leaves IsScannerWorkingAtCurrentStation as it is
                        // on that path.
                        msvm.SearchOrderInfoHandler(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound);
                    }
                    else
                    {
                        // Without order search, the consignation number alone completes the scan
                        // for this station.
                        msvm.IsScannerWorkingAtCurrentStation = false;

                        if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound)
                        {
                            this.DispatcherBeginInvoke(() =>
                            {
                                if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                {
                                    AudioHelper.PlayMusic(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses how to read the scan. For example, in station mode with a station data type
        /// other than DUTNumber, isUUTBarcode is false and the text is stored as a consignation
        /// number. In traditional mode, or in station mode with DUTNumber, it is looked up as an
        /// instrument.
        /// </summary>
        private void DefaultBarcodeHandler(BarCodeData value)
        {
            bool isUUTBarcode = !(!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                || Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.StationScannerDataType == Cal2.MetrologyBase.Scanner.StationScannerDataType.DUTNumber;
            if (isUUTBarcode)
            {
                DefaultUUTBarcodeHandler(value);
            }
            else
            {
                DefaultConsignationNoBarcodeHandler(value);
            }
        }

        /// <summary>
        /// Finds the instrument either in the UUT store or from a stored calibration record,
        /// depending on StationScannerResultSource. It then reports that nothing was found, reports
        /// a type mismatch, or passes the first match to SetUUT.
        /// </summary>
        private void DefaultUUTBarcodeHandler(BarCodeData value)
        {
            ObservableCollection<UUT> uuts = new ObservableCollection<UUT>();
            if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.StationScannerResultSource == Cal2.MetrologyBase.Scanner.ScannerSoftModuleType.UUTManagement)
            {
                uuts = Cal2.DataAccess.DataClass.UUTDAO.GetUUTByBarcodeData(value);
            }
            else
            {
                // The caller's BarCodeData is changed in place so that the record lookup treats
                // the text as the maker's calibration-record data type.
                value.ScannerDataType = Cal2.MetrologyBase.Scanner.ScannerDataType.CalibrationRecord;
                value.ScannerDataSubType = Cal2.DataAccess.MakerProvider.MakerInstance.CalibrationRecordDataType;
                var records = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationRecordByBarCodeData(value);
                // Only the first record is used, and only when it carries both UUT info and
                // calibration info.
                if (records != null && records.Count > 0 && records[0] != null && records[0].UUTInfo != null && records[0].CalibrationInfo != null)
                {
                    UUT recordUUT = records[0].UUTInfo.ConvertToUUT();
                    if (recordUUT != null)
                    {
                        recordUUT.IsCycleCal = records[0].CalibrationInfo.IsCycleCal;
                        // The interval value and its date type are narrowed to byte to fit the UUT
                        // fields.
                        recordUUT.CalInterval = (byte)records[0].CalibrationInfo.CalIntervalValue.Value;
                        recordUUT.CalIntervalDateType = (byte)records[0].CalibrationInfo.CalIntervalDateType.Value;
                        // The UUTID is cleared on the record-derived UUT. In SetUUT this means
                        // station mode always passes false to ApplyQueryDutInfo, and traditional
                        // mode matches it only against panels with an empty UUTID.
                        recordUUT.UUTID = string.Empty;
                        uuts.Add(recordUUT);
                    }
                }
            }

            // A null collection from the store is treated the same as an empty one.
            if (uuts == null || uuts.Count == 0)
            {
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    //获取工位
                    PressureTestProgramStationViewModel msvm = null;
                    if (IsGen2Recognizer && value.Sender != null)
                    {
                        AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                        if (autoReader != null)
                        {
                            msvm = TestProgramStations?.FirstOrDefault(t => t.AutoReader == autoReader);
                        }
                    }
                    else if (TestProgramStations != null && TestProgramStations.Count > 0)
                    {
                        msvm = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }
                    // The station is told about the empty result along with the current query
                    // field settings. When no station is found, this step is skipped but the
                    // message below still shows.
                    msvm?.ApplyQueryDutInfoNoResult(GetQueryFieldSettings());
                }

                //是否开启扫描后的提示音
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound && !TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), true, 100, 1);
                }
                // The message box appears in both modes, while the spoken prompt is only used in
                // station mode.
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), 3);
            }
            else
            {
                // When several UUTs match, only the first is used.
                UUT scannedUUT = uuts[0];
                if (scannedUUT.UUTTypeID != TestConfiguration.UUTType.UUTTypeID)
                {
                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound && !TestConfiguration.UsingTraditionalModel && IsSupportStation)
                        ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_TYPE_MISMATCHED"), true, 100, 1);
                    ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_TYPE_MISMATCHED"), 3);
                }
                else
                {
                    // The scan's Sender becomes SetUUT's target, so Gen2 mode resolves the reader
                    // from it. Meter info is always applied on this path.
                    SetUUT(value.Sender, scannedUUT, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound, true);
                }
            }
        }

        /// <summary>
        /// Same as the plugin consignation handler but without order search: once a station is
        /// found, the scan is always marked complete for it.
        /// </summary>
        private void DefaultConsignationNoBarcodeHandler(BarCodeData value)
        {
            if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
            {
                //获取工位
                PressureTestProgramStationViewModel msvm = null;
                if (IsGen2Recognizer && value.Sender != null)
                {
                    AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                    if (autoReader == null)
                    {
                        return;
                    }
                    msvm = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                }
                else if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    msvm = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                }
                if (msvm != null)
                {
                    msvm.UUT.ConsignationNo = value.Data;
                    msvm.IsScannerWorkingAtCurrentStation = false;

                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.EnabledScannedPromptSound)
                    {
                        this.DispatcherBeginInvoke(() =>
                        {
                            if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                            {
                                AudioHelper.PlayMusic(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Places a UUT either as a panel in traditional mode or on a station. A null target in
        /// Gen2 mode means the reader is resolved as the PC one.
        /// </summary>
        private void SetUUT(object targetInstance, UUT uut, bool isVoiceBroadcast, bool setMeterInfo = true)
        {
            AutoReaderViewModel autoReader = null;
            if (IsGen2Recognizer)
            {
                if (targetInstance == null)
                {
                    //设备池PC
                    autoReader = QueryNullUUTAutoReader();
                }
                else
                {
                    //设备池仪器
                    autoReader = QueryAutoReaderByXmasCommInstance(targetInstance);
                }

                if (autoReader == null)
                {
                    // Without a reader, Gen2 mode cannot tell which panel to replace, so nothing
                    // is changed.
                    return;
                }
            }

            if (TestConfiguration.UsingTraditionalModel || (!IsSupportStation))
            {
                AutoReaderViewModel existedAutoReader = null;
                // Every panel is checked, and existedAutoReader keeps the reader of the last panel
                // whose UUTID matches.
                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                {
                    if (panel.UUTInfo.UUTID.Equals(uut.UUTID))
                    {
                        // Without Gen2 recognition, a UUT that is already listed is refused with a
                        // message.
                        if (!IsGen2Recognizer)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                            return;
                        }
                        existedAutoReader = QueryAutoReaderByUUTPanel(panel);
                        // A PC scan (null target) of a UUT that is already bound to a reader is
                        // ignored without a message.
                        if (targetInstance == null && existedAutoReader != null)
                        {
                            return;
                        }
                        // When the matching panel already belongs to the scanning reader, it is
                        // treated as not found. A fresh panel is then created and the reader's
                        // current panel removed, so rescanning the same UUT refreshes it.
                        if (existedAutoReader == autoReader)
                        {
                            existedAutoReader = null;
                        }
                    }
                }

                if (IsGen2Recognizer && existedAutoReader != null)
                {
                    // The existing panel is moved from the other reader to this one instead of
                    // creating a duplicate.
                    ReplaceAutoReaderUUTPanel(autoReader, existedAutoReader, setMeterInfo);
                }
                else
                {
                    Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutBaseInfo = Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo.CreateInstance(uut);
                    // If no base info can be built, the method returns before
                    // InitCalibrationProfile runs.
                    if (uutBaseInfo == null)
                        return;
                    UUTTestPanelViewModelBase uutTestPanel = CreateUUTTestPanel(uutBaseInfo);
                    UUTTestPanels.Add(uutTestPanel);

                    if (IsGen2Recognizer)
                    {
                        //移除此自动读码器关联的仪表信息
                        if (!RemoveAutoReaderCurrentUUTPanel(autoReader))
                        {
                            return;
                        }
                        //设置自动读码器对应仪表信息
                        SetAutoReaderUUTInfo(autoReader, setMeterInfo);
                    }
                }
                // The calibration profile is rebuilt after any add or replace in traditional mode,
                // but not after the early returns above.
                InitCalibrationProfile();
            }
            else
            {
                PressureTestProgramStationViewModel msvm = null;
                if (IsGen2Recognizer && targetInstance != null)
                {
                    msvm = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                }
                else if (TestProgramStations != null && TestProgramStations.Count > 0)
                {
                    msvm = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                }
                if (msvm != null)
                {
                    // The final argument is true only when the station may query the UUT module
                    // and the UUT has an ID. Record-derived UUTs with an emptied UUTID always get
                    // false.
                    if (IsStationCanQueryUUTByUUTModule && !string.IsNullOrEmpty(uut.UUTID))
                    {
                        msvm.ApplyQueryDutInfo(uut, GetQueryFieldSettings(), true);
                    }
                    else
                    {
                        msvm.ApplyQueryDutInfo(uut, GetQueryFieldSettings(), false);
                    }
                    // Customer text is set after the query info has been applied, so it reflects
                    // the new UUT.
                    msvm.SetUUTCustomerText();

                    // A duplicate unique field leaves the scanner flag set, so the station keeps
                    // waiting; only the spoken warning is given.
                    if (msvm.IsUniqueFieldOfStationSameAsOther)
                    {
                        if (isVoiceBroadcast)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY")
                                , msvm.StationVoiceBroadcastName), true, 100, 1);
                        }
                    }
                    else
                    {
                        msvm.IsScannerWorkingAtCurrentStation = false;

                        if (isVoiceBroadcast)
                        {
                            this.DispatcherBeginInvoke(() =>
                            {
                                if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                {
                                    AudioHelper.PlayMusic(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges an app UUT into a plugin UUT of the same type. userUUT must not be null. UUTID,
        /// Resolution, Model and PressureSensorType are always overwritten, and the record is
        /// marked as no longer plugin-only.
        /// </summary>
        private void InitialUserUUTByACalUUT(UUT userUUT, UUT acalUUT)
        {
            // A missing source or a different UUT type leaves userUUT completely unchanged.
            if (acalUUT == null || userUUT.UUTTypeID != acalUUT.UUTTypeID)
                return;

            userUUT.UUTID = acalUUT.UUTID;
            userUUT.IsUserPluinUUT = false;

            // Text fields are filled only when empty. For example, a Remark of "" takes the
            // source's value, while "A" is kept.
            if (string.IsNullOrEmpty(userUUT.WorkMedium))
                userUUT.WorkMedium = acalUUT.WorkMedium;
            if (string.IsNullOrEmpty(userUUT.Uncertainty))
                userUUT.Uncertainty = acalUUT.Uncertainty;
            if (string.IsNullOrEmpty(userUUT.InstallLocation))
                userUUT.InstallLocation = acalUUT.InstallLocation;
            if (string.IsNullOrEmpty(userUUT.InstallMode))
                userUUT.InstallMode = acalUUT.InstallMode;
            if (string.IsNullOrEmpty(userUUT.Remark))
                userUUT.Remark = acalUUT.Remark;
            // Dates are copied only when the plugin UUT has none.
            if (!userUUT.CalDateObject.HasValue)
                userUUT.CalDateObject = acalUUT.CalDateObject;
            if (!userUUT.DueDate.HasValue)
                userUUT.DueDate = acalUUT.DueDate;
            if (!userUUT.ManufactureDate.HasValue)
                userUUT.ManufactureDate = acalUUT.ManufactureDate;

            // The range is copied as a whole group of lower value, upper value and unit, and only
            // when the plugin's range is invalid and the source's is valid. This keeps the three
            // values from mixing between the two records.
            if (!userUUT.IsValialRange() && acalUUT.IsValialRange())
            {
                userUUT.InputSignalLRV = acalUUT.InputSignalLRV;
                userUUT.InputSignalURV = acalUUT.InputSignalURV;
                userUUT.InputSignalUnit = acalUUT.InputSignalUnit;
            }

            // The accuracy settings are likewise replaced as a set, and only when the source's set
            // is valid and the plugin's is not.
            if (!userUUT.IsValialAccuracy() && acalUUT.IsValialAccuracy())
            {
                userUUT.SelectedToleranceType = acalUUT.SelectedToleranceType;
                userUUT.SegmentAccuracy = acalUUT.SegmentAccuracy;
                userUUT.ToleranceFullSpan = acalUUT.ToleranceFullSpan;
                userUUT.ToleranceLevelSelectedItem = acalUUT.ToleranceLevelSelectedItem;
                userUUT.ToleranceReading = acalUUT.ToleranceReading;
                userUUT.ToleranceSpan = acalUUT.ToleranceSpan;
            }
            userUUT.Resolution = acalUUT.Resolution;

            // The output signal type, limits and units move together under the same rule, so the
            // type always matches its units.
            if (!userUUT.IsValidOutputSignal() && acalUUT.IsValidOutputSignal())
            {
                userUUT.OutputSignalTypeID = acalUUT.OutputSignalTypeID;
                userUUT.OutputSignalLRV = acalUUT.OutputSignalLRV;
                userUUT.OutputSignalUnit = acalUUT.OutputSignalUnit;
                userUUT.OutputSignalURV = acalUUT.OutputSignalURV;
                userUUT.OutputSignalUnitString = acalUUT.OutputSignalUnitString;
            }
            userUUT.Model = acalUUT.Model;

            // The service condition ID and its object are copied as a pair whenever the plugin UUT
            // has no ID.
            if (!userUUT.ServiceConditionID.HasValue)
            {
                userUUT.ServiceConditionID = acalUUT.ServiceConditionID;
                userUUT.ServiceCondition = acalUUT.ServiceCondition;
            }
            userUUT.PressureSensorType = acalUUT.PressureSensorType;
        }

        /// <summary>
        /// Shows the webcam scanner window, creating its view model if needed, and brings the
        /// window to the front. It runs on the dispatcher and waits for completion, and does
        /// nothing unless IsShowOpenWebCamScanner is set.
        /// </summary>
        private void OpenWebCamScanner()
        {
            if (IsShowOpenWebCamScanner)
            {
                this.DispatcherInvoke(() =>
                {
                    // The preview view model is kept on the shared scanner instance. Any other
                    // preview type is replaced by a new webcam one, which is then stored for later
                    // calls.
                    WebCamScannerViewModel scannerViewModel = Cal2.DataAccess.ScannerProvider.ScannerInstance.ScannerPreviewViewModel as WebCamScannerViewModel;
                    if (scannerViewModel == null)
                    {
                        scannerViewModel = new WebCamScannerViewModel();
                        Cal2.DataAccess.ScannerProvider.ScannerInstance.ScannerPreviewViewModel = scannerViewModel;
                    }

                    Window scannerWindow = scannerViewModel.MyViewWindow;
                    // A new view model has no window yet; a window that was closed or never
                    // loaded is shown again.
                    if (scannerWindow == null || !scannerWindow.IsLoaded)
                    {
                        _uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", scannerViewModel, true, null);
                        // The window is read again after Show because only the shown view fills
                        // MyViewWindow; the steps below use this fresh reference.
                        scannerWindow = scannerViewModel.MyViewWindow;
                    }

                    // With this view's window as owner, WPF keeps the scanner window above it and
                    // minimizes it along with it.
                    if (scannerWindow.Owner != MyViewWindow)
                    {
                        scannerWindow.Owner = MyViewWindow;
                    }
                    // The window is restored before being activated, since activating a minimized
                    // window does not bring it back to view.
                    if (scannerWindow.WindowState == WindowState.Minimized)
                    {
                        scannerWindow.WindowState = WindowState.Normal;
                    }
                    if (!scannerWindow.IsActive)
                    {
                        scannerWindow.Activate();
                    }
                });
            }
        }
    }
}
