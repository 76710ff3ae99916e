/*
 * Reacts to changes in the UUT test panel collection and to window resizing, and routes scanned
 * barcodes to the handler that fits the current mode. BarCode receives a mediator message and does
 * its work in a callback passed to DispatcherBeginInvoke. That callback checks the program state,
 * lets SearchStation take station barcodes, and then picks the platform handler, the user plugin
 * handler or the default handler. UserPluginUUTBarcodeHandler queries the plugin for a UUT and
 * then either adds it as a test panel (traditional or no-station mode) or applies it to the
 * station chosen earlier. Two pieces of state tie these together: the isExecuttingCodeQuery flag
 * drops new scans while a query runs, and each station's IsScannerWorkingAtCurrentStation flag
 * marks which station a station barcode selected for the scans that follow.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Collections.Specialized;
using System.Windows.Threading;
using SystemMessageType = System.Collections.Specialized.NotifyCollectionChangedAction;
using System.Linq;
using System.Linq.Expressions;
using Cal2.Core;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.UserPlugs;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Cal2.MetrologyBase.Scanner;
using System.Windows.Controls.Primitives;
using GlobalParam = Cal2.DomainModel.TestConfiguration.GlobalParam;
using Exception = System.Exception;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Pressure Office Test Program View Model
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// UUT Test Panel Elements Collection Changed Event Call Method
        /// </summary>
        protected virtual void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Auto Rename UUT Panels Title
            AutoRenameUUTPanel();

            // Bind, Remove Multimeter Depend Event
            SetUUTMultimeters();

            // Set UUT Panel Width
            SetUUTPanelWidth();

            // Wait Prompt Support
            this.RaisePropertyChanged("IsPromptAddUUT");
            // Raised after panels are added or removed so that bindings on these prompt properties
            // read them again.
            this.RaisePropertyChanged(() => this.IsPromptStartCalibration);

            // Panels entering the collection get On_DUTTestPanel_IsConfirmUUTValuePropertyChanged
            // attached, and panels leaving it get it detached, so removed panels no longer call
            // back into this view model.
            switch (e.Action)
            {
                case SystemMessageType.Add:
                    foreach (object item in e.NewItems)
                    {
                        UUTTestPanelViewModelBase uut = (UUTTestPanelViewModelBase)item;
                        uut.IsConfirmUUTValuePropertyChanged += new RoutedPropertyChangedEventHandler<bool>(On_DUTTestPanel_IsConfirmUUTValuePropertyChanged);
                    }
                    break;
                case SystemMessageType.Remove:
                    foreach (object item in e.OldItems)
                    {
                        UUTTestPanelViewModelBase uut = (UUTTestPanelViewModelBase)item;
                        // A new delegate instance still detaches the handler added earlier,
                        // because delegate equality compares the target and the method, not the
                        // delegate instance.
                        uut.IsConfirmUUTValuePropertyChanged -= new RoutedPropertyChangedEventHandler<bool>(On_DUTTestPanel_IsConfirmUUTValuePropertyChanged);
                    }
                    break;
                case SystemMessageType.Replace:

                    // Old items are detached before new items are attached, so a panel that
                    // appears in both lists ends up subscribed.
                    foreach (object item in e.OldItems)
                    {
                        UUTTestPanelViewModelBase uut = (UUTTestPanelViewModelBase)item;
                        uut.IsConfirmUUTValuePropertyChanged -= new RoutedPropertyChangedEventHandler<bool>(On_DUTTestPanel_IsConfirmUUTValuePropertyChanged);
                    }

                    foreach (object item in e.NewItems)
                    {
                        UUTTestPanelViewModelBase uut = (UUTTestPanelViewModelBase)item;

                        uut.IsConfirmUUTValuePropertyChanged += new RoutedPropertyChangedEventHandler<bool>(On_DUTTestPanel_IsConfirmUUTValuePropertyChanged);
                    }
                    break;
                // A move only reorders the panels; membership is unchanged, so no subscription
                // needs to change.
                case SystemMessageType.Move:
                    break;
                // A Reset event carries no NewItems list, so the handler reads the sender
                // collection and attaches to every panel it now holds; a sender of any other type
                // gives null and nothing is attached.
                case SystemMessageType.Reset:
                    ObservableCollection<UUTTestPanelViewModelBase> uuts = sender as ObservableCollection<UUTTestPanelViewModelBase>;
                    if (uuts != null)
                    {
                        foreach (UUTTestPanelViewModelBase item in uuts)
                        {
                            item.IsConfirmUUTValuePropertyChanged += new RoutedPropertyChangedEventHandler<bool>(On_DUTTestPanel_IsConfirmUUTValuePropertyChanged);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only size changes whose source is a Window are acted on; any other source yields null
        /// from the as cast and is ignored.
        /// </summary>
        private void OnWindowSizeChanged(SizeChangedEventArgs e)
        {
            var window = e.Source as Window;
            if (window != null)
            {
                // The cast truncates, so a width of 1023.7 is stored as 1023. Height is assigned
                // only when the truncated value differs, so its setter is not called when only the
                // width changed.
                WindowWidth = (int)e.NewSize.Width;
                if (WindowHeight != (int)e.NewSize.Height)
                {
                    WindowHeight = (int)e.NewSize.Height;
                }
                // Panel widths are recomputed after both dimensions are stored, so they use the
                // new window size.
                SetUUTPanelWidth();
                SetAutoReaderPanelWidth();
            }
        }

        #region Barcode Support

        /// <summary>
        /// If the program being calibrated, then do not the barcode
        /// If the program is not currently open, then do not the barcode
        /// </summary>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(Cal2.Wpf.ModuleBase.Messaging.BarCodeMessage barCodeMsg)
        {
            // The flag is read on the calling thread but set inside the queued callback. A scan
            // that arrives while an earlier callback is still running is dropped here.
            if (isExecuttingCodeQuery) return;

            // BarCode returns after handing over this callback. The finally block clears the flag
            // on every path, including the early returns and any exception that HandleException
            // receives.
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    Cal2Logger.Instance.Debug("BarCode(BarCodeMessage barCodeMsg)");

                    isExecuttingCodeQuery = true;
                    // If the program being calibrated, then do not the barcode
                    if (IsCalibratingStatus() || !IsInTestProgrameWindows())
                    {
                        return;
                    }

                    if (PressureControllerRunState) return;

                    // Only scans tagged as UUT data go on; scans with any other ScannerDataType
                    // are ignored.
                    BarCodeData value = barCodeMsg.Message as BarCodeData;
                    if (value.ScannerDataType != ScannerDataType.UUT) return;

                    // When SearchStation returns true, the barcode was consumed as a station
                    // selection, or it was rejected because no station is selected, and it must
                    // not be queried as a UUT.
                    if (SearchStation(value)) return;

                    // The scan is stamped with the program's UUT type before any handler sees it.
                    value.ScannerUUTType = TestConfiguration.UUTType;

                    // Handler priority: the XCal platform comes first, then the user plugin if its
                    // profile enables barcode queries, and DefaultBarcodeHandler otherwise.
                    if (IsXCal)
                    {
                        PlatformBarcodeHandler(value);
                    }
                    else
                    {
                        if (Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledBarcodeQuery)
                        {
                            UserPluginBarcodeHandler(value);
                        }
                        else
                        {
                            DefaultBarcodeHandler(value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    isExecuttingCodeQuery = false;
                }
            });
        }

        /// <summary>
        /// Selects the station addressed by a station barcode
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns>True when the barcode was handled as a station barcode</returns>
        private bool SearchStation(BarCodeData barCode)
        {
            // Station handling applies only in station mode: not the traditional model, stations
            // supported, and the scanner enabled. The barcode must also have a null Sender, which
            // filters out serial-port events. In every other case the method returns false and the
            // caller treats the code as a UUT barcode.
            if (!TestConfiguration.UsingTraditionalModel
                && IsSupportStation
                  && Cal2.DataAccess.ScannerProvider.ScannerInstance.ScannerType != Cal2.DomainModel.ScannerType.UnEnable
                && barCode.Sender == null)//Filter Serial port event
            {
                // The station prefix marks a station barcode, and the station is then found by an
                // exact match on BarcodeContent.
                if (!String.IsNullOrEmpty(barCode.Data) && barCode.Data.StartsWith(_StationBarcodePref))
                {
                    PressureTestProgramStationViewModel station =
                        TestProgramStations.FirstOrDefault(t => t.BarcodeContent == barCode.Data);

                    // Exactly the matched station (compared by Name) is flagged and every other
                    // station is cleared. With stations A, B and C, scanning B's code leaves only
                    // B true. An unknown code leaves all three false.
                    for (int i = 0; i < TestProgramStations.Count; i++)
                    {
                        if (station != null && TestProgramStations[i].Name == station.Name)
                        {
                            TestProgramStations[i].IsScannerWorkingAtCurrentStation = true;

                            if (GlobalParam.Instance.EnabledScannedPromptSound)
                            {
                                // Under a Gen2 recognizer, a custom name of "?" is announced the
                                // same way as an empty name.
                                if (string.IsNullOrEmpty(station.StationCustomName) || (IsGen2Recognizer && station.StationCustomName == "?")) //当Station没有设置CustomName时，播报：当前识别枪的自定义号为空
                                {
                                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CUSTOM_NAME_EMPTY"), true, 100, 1);
                                }
                                else
                                {
                                    ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_SELECTED"), station.StationVoiceBroadcastName), true, 100, 1);
                                }
                            }
                        }
                        else
                        {
                            TestProgramStations[i].IsScannerWorkingAtCurrentStation = false;
                        }
                    }

                    // An unknown station code has already cleared every flag. The warning is
                    // spoken if sound is enabled and shown with a countdown of 3. The method still
                    // returns true, so the code is never looked up as a UUT.
                    if (station == null)
                    {
                        if (GlobalParam.Instance.EnabledScannedPromptSound) ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NOT_EXISIT"), true, 100, 1);
                        ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NOT_EXISIT"), 3);
                    }
                    return true;
                }
                else
                {
                    // A non-station barcode is consumed with a warning only when no station is
                    // selected. If a station is selected, the method falls through to return
                    // false, and the code is queried as a UUT for that station.
                    if (TestProgramStations.All(station => !station.IsScannerWorkingAtCurrentStation))
                    {
                        if (GlobalParam.Instance.EnabledScannedPromptSound)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NO_SELECTED"), true, 100, 1);
                        }
                        ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NO_SELECTED"), 3);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// User plugin barcode query
        /// </summary>
        /// <param name="value"></param>
        private void UserPluginBarcodeHandler(BarCodeData value)
        {
            // DUT-number mode is true in the traditional model or without station support. In
            // station mode it is true only when the global StationScannerDataType is DUTNumber;
            // otherwise the scan is looked up by consignation number.
            var IsUueNumModel = !(!TestConfiguration.UsingTraditionalModel && IsSupportStation) || GlobalParam.Instance.StationScannerDataType == StationScannerDataType.DUTNumber;
            if (IsUueNumModel)
            {
                UserPluginUUTBarcodeHandler(value); //  查询dut的条码
            }
            else
            {
                UserPluginConsignationNoBarcodeHandler(value); //  查询安装条码
            }
        }

        /// <summary>
        /// PlatformBarcodeHandler
        /// </summary>
        /// <param name="value"></param>
        private void PlatformBarcodeHandler(BarCodeData value)
        {
            // This uses the same mode test as UserPluginBarcodeHandler; only DUT-number mode
            // reaches PlatformnUUTBarcodeHandler.
            var IsUueNumModel = !(!TestConfiguration.UsingTraditionalModel && IsSupportStation) || GlobalParam.Instance.StationScannerDataType == StationScannerDataType.DUTNumber;
            if (IsUueNumModel)
            {
                // ACal Platform
                PlatformnUUTBarcodeHandler(value);
            }
            else
            {
              
            }
        }

        /// <summary>
        /// UserPluginUUTBarcodeHandler
        /// </summary>
        /// <param name="value"></param>
        private void UserPluginUUTBarcodeHandler(BarCodeData value)
        {
            AutoReaderViewModel autoReader;

            // The plugin result has three outcomes: a failure or null response, a success with no
            // UUTs, or a success whose first UUT is used.
            UUTResponseMsg queryResult = UserPluginHelper.GetUUTByBarcode(TestConfiguration.UUTType, value);
            // On failure in station mode, the target station is marked as having no query result
            // before the message is shown.
            if (queryResult == null || !queryResult.IsSuccess)
            {
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    PressureTestProgramStationViewModel station = null;
                    // The target station is chosen this way: under Gen2 with a Sender, it is the
                    // station whose AutoReader is the reader mapped from that sender; otherwise it
                    // is the station flagged by the last station scan. If neither exists, no
                    // station is marked.
                    if (IsGen2Recognizer && value.Sender != null)//gen2 test program status switch
                    {
                        AutoReaderViewModel rader = QueryAutoReaderByXmasCommInstance(value.Sender);
                        if (rader != null) station = TestProgramStations?.FirstOrDefault(t => t.AutoReader == rader);
                    }
                    else if (TestProgramStations != null && TestProgramStations.Count > 0)
                    {
                        station = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }
                    station?.ApplyQueryDutInfoNoResult(GetQueryFieldSettings());
                }
                if (GlobalParam.Instance.EnabledScannedPromptSound && !TestConfiguration.UsingTraditionalModel && IsSupportStation) ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CODE_SEARCH_ERROR"), true, 100, 1);

                // The plugin's own error text is shown under the plugin title when it has one;
                // otherwise a generic search-error message is shown.
                if (queryResult != null && !string.IsNullOrEmpty(queryResult.ErrorMsg))
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USERPLUGIN_TITLE") + ":" + System.Environment.NewLine + queryResult.ErrorMsg, 3);
                else
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CODE_SEARCH_ERROR"), 3);

            }
            else if (queryResult.UUTList == null || queryResult.UUTList.Count == 0)
            {
                // A successful query with an empty UUT list marks the station the same way as a
                // failure, but reports that the code was not found.
                if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
                {
                    PressureTestProgramStationViewModel station = null;
                    if (IsGen2Recognizer && value.Sender != null)//gen2 test program status switch
                    {
                        AutoReaderViewModel rader = QueryAutoReaderByXmasCommInstance(value.Sender);
                        if (rader != null) station = TestProgramStations?.FirstOrDefault(t => t.AutoReader == rader);
                    }
                    else if (TestProgramStations != null && TestProgramStations.Count > 0)
                    {
                        station = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }
                    station?.ApplyQueryDutInfoNoResult(GetQueryFieldSettings());
                }
                if (GlobalParam.Instance.EnabledScannedPromptSound && !TestConfiguration.UsingTraditionalModel && IsSupportStation) ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), true, 100, 1);
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), 3);

            }
            else
            {
                // Only the first UUT in the list is used; any others are ignored.
                UUT uut = queryResult.UUTList[0];
                // A UUTTypeID of 0 is treated as untyped, and the UUT takes the program's current
                // type so that the check below passes.
                if (uut.UUTTypeID == 0)
                {
                    uut.CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType;
                }
                if (uut.CurrentUUTType != TestConfiguration.Configuration.CurrentUUTType)
                {
                    ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                    return;
                }
                // The user-side UUT record is looked up from the plugin's unique numbers and
                // merged into the plugin UUT.
                var userUUT = UUTDAO.GetUserUUTByUniqueNumberType(queryResult.UniqueNoList, uut);
                InitialUserUUTByACalUUT(uut, userUUT);

                autoReader = null; //Gen1 Stand recognition gun is empty
                // Under Gen2, a scan without a Sender goes to the reader from
                // QueryNullUUTAutoReader, and a scan with a Sender goes to the reader tied to that
                // sender. If no reader is found, the scan is dropped without a message.
                if (IsGen2Recognizer)
                {
                    if (value.Sender == null)
                    {
                        autoReader = QueryNullUUTAutoReader();
                    }
                    else
                    {
                        autoReader = QueryAutoReaderByXmasCommInstance(value.Sender);
                    }

                    if (autoReader == null)
                    {
                        return;
                    }
                }

                // Panel mode: the UUT is shown as a test panel rather than applied to a station.
                if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)//no support station
                {
                    AutoReaderViewModel tagReader = null;
                    // Existing panels are checked for the same UUTID. Gen1 rejects the duplicate
                    // with a message, while Gen2 remembers the reader currently showing that
                    // panel.
                    foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
                    {
                        if (item.UUTInfo.UUTID.Equals(uut.UUTID))
                        {
                            if (!IsGen2Recognizer)
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                                return;
                            }

                            tagReader = QueryAutoReaderByUUTPanel(item);

                            //The recognition of the current gun is empty and the entry point that satisfies the device recognition gun is active
                            if (value.Sender == null && tagReader != null)
                            {
                                return;
                            }

                            // If the panel already belongs to the scanning reader, tagReader is
                            // cleared, so the add branch below runs instead of a move.
                            if (tagReader == autoReader)
                            {
                                tagReader = null;
                            }
                        }
                    }

                    // If the UUT is shown under a different reader, its panel is passed to
                    // ReplaceAutoReaderUUTPanel with the scanning reader instead of adding a new
                    // panel.
                    if (IsGen2Recognizer && tagReader != null)
                    {
                        ReplaceAutoReaderUUTPanel(autoReader, tagReader, true);
                    }
                    else
                    {
                        AddUUT(queryResult.UUTList[0]);
                        if (IsGen2Recognizer)
                        {
                            //Remve the Reder previous UUTPanel
                            if (!RemoveAutoReaderCurrentUUTPanel(autoReader))
                                return;

                            SetAutoReaderUUTInfo(autoReader, true);
                        }
                    }

                }
                else
                {
                    // Station mode picks the target station by the same rule as the failure path,
                    // except that Gen2 uses the reader already resolved above.
                    PressureTestProgramStationViewModel stationVM = null;
                    if (IsGen2Recognizer && value.Sender != null)//gen2 test program status switch
                    {
                        stationVM = TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                    }
                    else if (TestProgramStations != null && TestProgramStations.Count > 0)
                    {
                        stationVM = TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }
                    if (stationVM != null)
                    {
                        //获取自定义字段的值
                        stationVM.GetUserPluginDutExtendFields(uut);
                     
                        // The UUT is applied with the query field settings. ProcessUUTRecordState
                        // then reports through its out parameter whether a command still has to be
                        // sent.
                        stationVM.ApplyQueryDutInfo(uut, GetQueryFieldSettings(), false);
                        bool isNeedSendCommand;
                        stationVM.ProcessUUTRecordState(GlobalParam.Instance.EnabledScannedPromptSound, out isNeedSendCommand);
                        // If a unique field matches another station's, the duplicate is announced
                        // by voice when sound is enabled.
                        if (stationVM.IsUniqueFieldOfStationSameAsOther && GlobalParam.Instance.EnabledScannedPromptSound)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY"), stationVM.StationVoiceBroadcastName), true, 100, 1);
                        }
                        // A clean scan that needs no command clears the station's flag, so the
                        // next non-station barcode needs a fresh station scan; SearchStation warns
                        // if none is selected. The success sound is queued through the dispatcher
                        // and plays only if its file exists.
                        if (!stationVM.IsUniqueFieldOfStationSameAsOther && !isNeedSendCommand)
                        {
                            stationVM.IsScannerWorkingAtCurrentStation = false;
                            if (GlobalParam.Instance.EnabledScannedPromptSound)
                            {
                                DispatcherBeginInvoke(() =>
                                {
                                    if (System.IO.File.Exists(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
                                    {
                                        AudioHelper.PlayMusic(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile);
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }

        #endregion Barcode Support
    }
}
