/*
 * Partial view-model logic for a process test program: it checks the calibration profile, sizes
 * the per-device panels to the window, adds devices picked in queue dialogs, and handles barcode
 * scans. A scan arrives as a mediator message and is processed on the dispatcher. It is first
 * tried as a station selection, then routed to a user-plugin lookup or a database lookup. Each
 * route then looks the code up either as a device number or as a consignation number. Panel width
 * is recomputed whenever the panel collection, the window size or the automatic mode changes,
 * because all three inputs feed the same width formula.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// calibration profile,传入的值可能是null.也有可能是 Cal2校验不通过的。
        /// UI收到信息只能提示，并且不锁定功能
        /// </summary>
        public virtual bool IsValidCalibrationProfile()
        {

            // An empty or missing panel list makes the profile invalid. The error box is shown
            // through DispatcherInvoke so that this check can be called from a non-UI thread.
            if (UUTTestPanels == null
                || UUTTestPanels.Count == 0)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                });
                return false;
            }

            // The fixed-compensation rule only applies when the working check source's
            // communication object implements this interface. Other sources skip straight to the
            // success result.
            if (this.WorkingCheckSource.CommInstance is INotSupportFixCompensationGreaterThan0)
            {
                ProcessCalibrationProfile pcp = this.CalibrationProfile as ProcessCalibrationProfile;
                // A profile that is not a process profile makes the cast give null, and the CJC
                // check is skipped rather than failing.
                if (pcp != null)
                {
                    // Rejects only the combination of fixed CJC mode with a value above zero. For
                    // example, Fixed with 0 passes, and Fixed with 0.5 shows the error and returns
                    // false.
                    if (pcp.CJCModeSelected.CJCModeType == CJCMode.CJCMode_Fixed.CJCModeType && pcp.CJCValue > 0)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_FF_NOTSUPPORTFIXCOMPENSATIONGREATERTHAN0");
                        });
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 判断与带过来的profile相比有无点值的变化。
        /// </summary>
        protected virtual bool IsProfileChangeHasInfluenceToData(ProcessCalibrationProfile profile)
        {
            // A null profile is treated as "no change". The result is true only when the current
            // profile's set-point list differs from the given profile's points.
            if (profile == null) return false;
            return !this.CalibrationProfile.IsSetPointsListEqual(profile.Points);
        }

        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            // The panel width formula reserves different margins for automatic and manual mode, so
            // the widths are recomputed right after the value is stored.
            set
            {
                SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
                this.SetUUTPanelWidth();
            }
        }
        
        /// <summary>
        /// 根据设备数量和界面显示的大小，来调整每个单个设备显示面板的大小
        /// </summary>
        public void SetUUTPanelWidth()
        {
            // Used as the starting width for station layouts. In the non-station branch it is
            // replaced by the computed share before use.
            int miniWidth = 300;

            if (!this.IsSupportStation)
            {
                // With zero panels nothing is computed, which also avoids dividing by the panel
                // count.
                if (UUTTestPanels.Count > 0)
                {
                    if (IsAutomatic)
                    {
                        // Automatic mode reserves 380 pixels, using integer division. For example,
                        // WindowWidth 1302 with 4 panels gives (1302-380)/4 = 230, and each panel
                        // gets 220 after the 10-pixel gap.
                        miniWidth = (this.WindowWidth - 380) / UUTTestPanels.Count;
                    }
                    else
                        miniWidth = (this.WindowWidth - 22) / UUTTestPanels.Count;

                    foreach (var item in UUTTestPanels)
                    {
                        item.PanelWidth = miniWidth - 10;
                        // Without stations every panel gets the same computed width, so the shrink
                        // button is hidden on all of them.
                        item.IsShowShrinkUUTTestPanelButton = false;
                    }
                }
            }
            else
            {
                // In station mode the layout is delegated by StationLayoutMethod. A layout value
                // other than Horizontal or Vertical leaves the widths unchanged.
                if (TestProgramStations?.Count > 0)
                {
                    if (this.TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal)
                    {
                        this.SetUUTPanelWithInStationHorizontalLayout(miniWidth);
                    }
                    else if (this.TestConfiguration.StationLayoutMethod == LayoutMethod.Vertical)
                    {
                        this.SetUUTPanelWithInStationVerticalLayout(miniWidth);
                    }
                }
            }

        }

        private void ShowPendingUUTWindow()
        {
            try
            {
                // The queue dialog is filtered by the test configuration's device type.
                var uutTestQueueWindowViewModel = new UUTTestQueueWindowViewModel(this.TestConfiguration.UUTType);

                var res = ModuleManager.Instance.ShowView(_uiVisualizer,
                    "Cal2UI_TestProgram_UUTTestQueueView",
                    uutTestQueueWindowViewModel,
                    this.View,
                    MyWindow);
                // ShowView returns a nullable result. Only an explicit true (confirmed) adds the
                // selected devices, while false or null (cancelled or closed) does nothing.
                if (res != null && res == true)
                {
                    ProcessAddingUUTList(uutTestQueueWindowViewModel.SelectedTodoUUTList);
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening the dialog or adding devices is passed to the shared
                // exception handler instead of propagating to the command caller.
                ExceptionHelper.HandleException(ex);
            }
        }
        private void AddUUTTestQueue()
        {
            //using show view ,and using _uiVisualizer 
            var selectDeviceBoxViewModel = new BaseData.ViewModels.AddUUTTestQueueViewModel(this.TestConfiguration.UUTType,true)
            {
                IsShowAddUUTTestQueue = this.IsShowAddUUTTestQueue
            };
            // Opens the add-queue dialog owned by this view's window and adds its selection only
            // on an explicit true result.
            var res = ModuleManager.Instance.ShowView(_uiVisualizer,
                "Cal2UI_TestProgram_AddUUTTestQueueView",
                selectDeviceBoxViewModel,
                this.View,MyWindow);
            if (res != null && res == true)
            {
                ProcessAddingUUTList(selectDeviceBoxViewModel.SelectedTodoUUTList);
            }
        }

        /// <summary>
        /// Converts database device records into base-info objects before the overload that builds
        /// panels.
        /// </summary>
        protected void ProcessAddingUUTList(ObservableCollection<UUT> uutList)
        {
            var toAddList = new ObservableCollection<UUTBaseInfo>();
            foreach (var item in uutList)
            {
                // Devices without an ID get a new GUID written onto the passed-in UUT object
                // itself. Later checks compare panels by UUTID, so an empty ID would not be usable
                // for matching.
                if (string.IsNullOrEmpty(item.UUTID))
                {
                    item.UUTID = Cal2Guid.NewGuid();
                }
                UUTBaseInfo t = UUTBaseInfo.CreateInstance(item);
                // Records for which CreateInstance returns null are silently left out of the added
                // set.
                if (t != null)
                    toAddList.Add(t);
            }
            this.ProcessAddingUUTList(toAddList);
        }
        /// <summary>
        /// from other ui to add uut
        /// </summary>
        protected virtual void ProcessAddingUUTList(ObservableCollection<UUTBaseInfo> uutInfoList)
        {
            // The profile's accuracy types and the two "not supported" lists are passed to the
            // report method at the end. The report only appears when noSupportUUT has entries.
            var profileAccuracyTypes = this.TestConfiguration.Configuration.GetAccuracyTypeList();
            var noSupportUUT = new List<ProcessGaugeInfo>();
            var noSupportAccuracyTypes = new List<AccuracyType>();

            foreach (var item in uutInfoList)
            {

                // A device that already has a panel is skipped, so adding the same selection twice
                // creates no duplicate panels.
                if (this.IsExistUUTTestPanel(item))
                    continue;
                var uutPanel = this.CreateUUTTestPanel(item);
                UUTTestPanels.Add(uutPanel);

            }

            this.ShowCannotAddingUUTList(profileAccuracyTypes, noSupportAccuracyTypes, noSupportUUT);
        }



        protected void ShowCannotAddingUUTList(List<AccuracyType> profileAccuracyTypes,
            List<AccuracyType> noSupportAccuracyTypes,
            List<ProcessGaugeInfo> noSupportUUT)
        {
            // Nothing is shown unless at least one device was rejected. The accuracy-type lists
            // alone never trigger the message.
            if (noSupportUUT.Count > 0
                )
            {
                // Each list is reduced to display text: accuracy types by Description and devices
                // by FactoryNo. Each list is then joined with commas for the message body.
                var profileAccuracyTypeList = new List<string>();
                foreach (var accuracy in profileAccuracyTypes)
                {
                    profileAccuracyTypeList.Add(accuracy.Description);
                }

                var cannotMatchAccuracyTypeList = new List<string>();
                foreach (var accuracy in noSupportAccuracyTypes)
                {
                    cannotMatchAccuracyTypeList.Add(accuracy.Description);
                }

                var cannotAddingDutList = new List<string>();
                foreach (var uut in noSupportUUT)
                {
                    cannotAddingDutList.Add(uut.FactoryNo);
                }
                // The message body is laid out as a header line, then the current profile name,
                // supported types, unsupported types and rejected factory numbers, each followed
                // by a blank line.
                var sb = new StringBuilder();
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTPROGRAM_UUTACCURACYTYPE_PROFILE_NOTMATCH"));
                sb.AppendLine();

                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CURRENTCALBRATIONPROFILE"));
                sb.Append(":   ");
                sb.AppendLine(this.TestConfiguration.Configuration.Name);
                sb.AppendLine();

                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SUPPORTACCURACYTYPETITLE"));
                sb.Append("   ");
                sb.AppendLine(string.Join(",", profileAccuracyTypeList.ToArray()));
                sb.AppendLine();

                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOSUPPORTACCURACYTYPETITLE"));
                sb.Append("   ");
                sb.AppendLine(string.Join(",", cannotMatchAccuracyTypeList.ToArray()));
                sb.AppendLine();

                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOSUPPORTUUTTITLE"));
                sb.Append("   ");
                sb.AppendLine(string.Join(",", cannotAddingDutList.ToArray()));
                sb.AppendLine();

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLETOADDTHEUUT_TO_TESTPROGRAM"), sb.ToString());
            }
        }

        /// <summary>
        /// Any add, remove or reset of panels renumbers the panel names, recomputes the widths for
        /// the new count, and refreshes the two prompt properties that depend on whether panels
        /// exist.
        /// </summary>
        protected virtual void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.AutoRenameUUTPanel();
            this.SetUUTPanelWidth();

            this.RaisePropertyChanged("IsPromptAddUUT");
            this.RaisePropertyChanged(() => IsPromptStartCalibration);
        }

        void OnWindowSizeChanged(SizeChangedEventArgs e)
        {
            // Size events bubbling up from child elements are ignored. Only the window's own
            // resize updates the stored size.
            if (!(e.Source is Window)) return;

            // The width is truncated to int before the integer panel-width division. The height is
            // only assigned when its truncated value differs.
            this.WindowWidth = (int)e.NewSize.Width;
            if (this.WindowHeight != (int)e.NewSize.Height)
            {
                this.WindowHeight = (int)e.NewSize.Height;
            }
            
            // Both the device panels and the auto-reader panels depend on WindowWidth, so both are
            // resized after it changes.
            this.SetUUTPanelWidth();
            this.SetAutoReaderPanelWidth();
        }

        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // The scan message is handled asynchronously on the UI dispatcher, because the
            // handlers update panels and show message boxes.
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    // Scans are ignored when this view is not the active module, or while the
                    // process controller is running, so a scan cannot change devices during a
                    // test.
                    if (this.View != ModuleManager.Instance.CurrentModuleActivatedViewKey) return;
                    if (this.ProcessControllerRunState) return;

                    BarCodeData value = barCodeMsg.Message as BarCodeData;
                    // Only scans classified as device data are handled. The configuration's device
                    // type is stamped onto the data before any lookup uses it.
                    if (value.ScannerDataType != ScannerDataType.UUT) return;
                    value.ScannerUUTType = this.TestConfiguration.UUTType;

                    // A scan used up as a station selection, or rejected because no station is
                    // selected, stops here and is never looked up as a device.
                    if (this.SearchStation(value))
                    {
                        return;
                    }

                    // The user-plugin setting decides whether the code is resolved through the
                    // plugin or through the local database handler.
                    if (UserPluginProfile.EnabledBarcodeQuery)
                    {
                        this.UserPluginBarcodeHandler(value);
                    }
                    else
                    {
                        this.DefaultBarcodeHandler(value);
                    }

                }
                catch (Exception ex)
                {
                    // Any exception in the handlers is caught inside the dispatcher callback, so
                    // one bad scan does not break later scans.
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

        /// <summary>
        /// Returns true when the scan has been fully handled in station terms. Returns false to let
        /// the caller treat the code as device or consignation data.
        /// </summary>
        private bool SearchStation(BarCodeData barCode)
        {
            // Station handling only applies in station mode outside the traditional model, with a
            // scanner enabled, and with no Sender on the scan (it did not come from an
            // auto-reader).
            if (!this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
            {
                if (ScannerProvider.ScannerInstance.ScannerType != ScannerType.UnEnable && barCode.Sender == null)
                {
                    // Codes that start with the station prefix select a station. The match is on
                    // the exact BarcodeContent, and the first matching station is taken.
                    if (!string.IsNullOrEmpty(barCode.Data) && barCode.Data.StartsWith(this._StationBarcodePref))
                    {
                        var searchedStation = this.TestProgramStations.FirstOrDefault(t => t.BarcodeContent == barCode.Data);
                        // Marks only the stations named like the match as the scanner's current
                        // station and clears the flag on every other station. When nothing
                        // matched, every station is cleared.
                        for (var i = 0; i < this.TestProgramStations.Count; i++)
                        {
                            if (searchedStation != null && this.TestProgramStations[i].Name == searchedStation.Name)
                            {
                                this.TestProgramStations[i].IsScannerWorkingAtCurrentStation = true;
                                if (GlobalParam.Instance.EnabledScannedPromptSound)
                                {
                                    // An empty custom name or a literal "?" announces the generic
                                    // prompt. Otherwise the station's broadcast name is inserted
                                    // into the spoken text.
                                    if (string.IsNullOrEmpty(searchedStation.StationCustomName) || searchedStation.StationCustomName == "?")
                                        ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CUSTOM_NAME_EMPTY"), true,100,1);
                                    else
                                        ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_SELECTED"), searchedStation.StationVoiceBroadcastName), true, 100, 1); 
                                }
                            }
                            else
                            {
                                this.TestProgramStations[i].IsScannerWorkingAtCurrentStation = false;
                            }
                        }

                        // An unknown station code is reported by voice (when enabled) and by a
                        // 3-second countdown warning, and it still counts as handled.
                        if (searchedStation == null)
                        {
                            if (GlobalParam.Instance.EnabledScannedPromptSound)
                                ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NOT_EXISIT"),true,100,1);
                            ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), $"{LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NOT_EXISIT")}", 3);
                        }
                        return true;
                    }

                    // A non-station code with no station currently selected cannot be assigned
                    // anywhere. The user is prompted to scan a station first, and the code is
                    // consumed.
                    if (this.TestProgramStations.All(station => !station.IsScannerWorkingAtCurrentStation))
                    {
                        if (GlobalParam.Instance.EnabledScannedPromptSound)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NO_SELECTED"), true, 100, 1);
                        }
                        ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), $"{LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_NO_SELECTED")}", 3);
                        return true;
                    }
                }

            }

            return false;
        }

        private void UserPluginBarcodeHandler(BarCodeData value)
        {
            // 	传统模式 || 非压力  || StationScannerDataType.DUTNumber ，用UUT条码查询，反之则用委托单号查询
            bool investigateByDutNumber = this.TestConfiguration.UsingTraditionalModel || !this.IsSupportStation || GlobalParam.Instance.StationScannerDataType == StationScannerDataType.DUTNumber;
            if (investigateByDutNumber)
            {
                this.UserPluginUUTBarcodeHandler(value);
            }
            else
            {
                this.UserPluginConsignationNoBarcodeHandler(value);
            }
        }

        private void UserPluginUUTBarcodeHandler(BarCodeData value)
        {
            // The plugin resolves the barcode for the configured device type. A null result and an
            // unsuccessful result are handled the same way.
            var res = UserPluginHelper.GetUUTByBarcode(this.TestConfiguration.UUTType, value);
            if (res == null || !res.IsSuccess)
            {
                if (GlobalParam.Instance.EnabledScannedPromptSound && !this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CODE_SEARCH_ERROR"),true,100,1);
                // The plugin's own error text is shown when it provides one. Otherwise a generic
                // search-error text is shown in a 3-second countdown box.
                if (res != null && !string.IsNullOrEmpty(res.ErrorMsg))
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USERPLUGIN_TITLE") + ":" + System.Environment.NewLine + res.ErrorMsg, 3);
                else
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_CODE_SEARCH_ERROR"), 3);
            }
            else if (res.UUTList == null || res.UUTList.Count == 0)
            {
                if (GlobalParam.Instance.EnabledScannedPromptSound && !this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"),true,100,1);
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), 3);
            }
            else
            {
                // Only the first device returned by the plugin is used.
                UUT u = res.UUTList[0];
                // A device with type ID 0 adopts the profile's current device type, so it passes
                // the type check that follows.
                if (u.UUTTypeID == 0)
                {
                    u.CurrentUUTType = this.TestConfiguration.Configuration.CurrentUUTType;
                }
                
                // A device of another type is refused with an error, and nothing is added or
                // updated.
                if (u.CurrentUUTType != this.TestConfiguration.Configuration.CurrentUUTType)
                {
                    ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                    return;
                }

                // Finds the matching local device record by the plugin's unique-number list, then
                // fills the plugin device from it.
                UUT ut = UUTDAO.GetUserUUTByUniqueNumberType(res.UniqueNoList, u);
                this.InitialUserUUTByACalUUT(u, ut);

                AutoReaderViewModel autoReader = null;
                // With recognizers in use, the scan must map to an auto-reader. With no Sender, a
                // reader without a device is taken; otherwise the reader owning the sending
                // communication instance is taken. If no reader is found, the scan is dropped.
                if (this.IsRecognizer)
                {
                    if (value.Sender == null)
                    {
                        autoReader = this.QueryNullUUTAutoReader();
                    }
                    else
                    {
                        autoReader = this.QueryAutoReaderByXmasCommInstance(value.Sender);
                    }
                    if (autoReader == null)
                    {
                        return;
                    }
                }

                // Traditional or non-station mode works with device panels. Station mode instead
                // writes the device into a station.
                if (this.TestConfiguration.UsingTraditionalModel || !this.IsSupportStation)
                {
                    AutoReaderViewModel oldReader = null;
                    foreach (var item in UUTTestPanels)
                    {
                        //找到UUT
                        if (item.UUTInfo.UUTID.Equals(u.UUTID))
                        {
                            // Without recognizers, a device that already has a panel is only
                            // reported as present.
                            if (!this.IsRecognizer)
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                                return;
                            }
                            oldReader = this.QueryAutoReaderByUUTPanel(item);
                            // A manual scan (no Sender) of a device already bound to a reader is
                            // left alone.
                            if (value.Sender == null && oldReader != null)
                            {
                                return;
                            }
                            //相等，表示 条码枪，和UUT 是用一个读码器，那就不需要将两者联合取消。
                            if (oldReader == autoReader)
                            {
                                oldReader = null;
                            }
                        }
                    }

                    if (this.IsRecognizer && oldReader != null)
                    {
                        // The device is already on another reader, so the panels of the two
                        // readers are swapped instead of adding a second panel.
                        this.ReplaceAutoReaderUUTPanel(autoReader, oldReader, true);
                    }
                    else
                    {
                        // A new panel is added from the plugin device. In recognizer mode the
                        // reader's previous panel is then removed. If that removal fails, the
                        // reader is not updated with the new device info.
                        this.AddUUT(res.UUTList[0]);
                        if (this.IsRecognizer)
                        {
                            if(!this.RemoveAutoReaderCurrentUUTPanel(autoReader))
                            {
                                return;
                            }
                            this.SetAutoReaderUUTInfo(autoReader,true);
                        }
                    }
                }
                else
                {
                    ProcessTestProgramStationViewModel s = null;

                    // A scan from a recognizer goes to the station bound to that reader. Otherwise
                    // it goes to the first station that a prior station scan selected.
                    if (this.IsRecognizer && value.Sender != null)
                    {
                        s = this.TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                    }
                    else if (this.TestProgramStations != null && this.TestProgramStations.Count > 0)
                    {
                        s = this.TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                    }

                    if (s != null)
                    {
                        s.GetUserPluginDutExtendFields(u);  // 拿到试压设备的用户扩展字段
                        // Extended fields are fetched before the device info is written. The panel
                        // is refreshed and the record state is checked afterwards, and that check
                        // reports its outcome through result.
                        s.UpdateUUTInfo(u, true, true, true);
                        s.UpdateUUTPanel();
                        bool result;
                        s.ProcessUUTRecordState(GlobalParam.Instance.EnabledScannedPromptSound, out result);

                        // A unique field that matches another station is announced by voice when
                        // sound prompts are enabled.
                        if (s.IsUniqueFieldOfStationSameAsOther && GlobalParam.Instance.EnabledScannedPromptSound)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_FIELDS_DUPLICATE_ENTRY"), s.StationVoiceBroadcastName), true, 100, 1);
                        }

                        // On a clean update with no duplicate and no negative result, the station
                        // selection is released, so the next device scan needs a new station scan.
                        // The success sound then plays only if its file exists.
                        if (!s.IsUniqueFieldOfStationSameAsOther && !result)
                        {
                            s.IsScannerWorkingAtCurrentStation = false;
                            if (GlobalParam.Instance.EnabledScannedPromptSound)
                            {
                                DispatcherBeginInvoke(() =>
                                {
                                    if (File.Exists(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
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

        private void DefaultBarcodeHandler(BarCodeData value)
        {
            // Same split as the plugin path. Device-number lookups use the database, and the other
            // case stores the code as a consignation number.
            bool investigateByDutNumber = this.TestConfiguration.UsingTraditionalModel || !this.IsSupportStation || GlobalParam.Instance.StationScannerDataType == StationScannerDataType.DUTNumber;
            if (investigateByDutNumber)
            {
                this.DefaultUUTBarcodeHandler(value);
            }
            else
            {
                this.DefaultConsignationNoBarcodeHandler(value);
            }
        }

        private void DefaultUUTBarcodeHandler(BarCodeData value)
        {
            // Looks the scan up in the local database. An empty or null result is reported with a
            // 3-second countdown, and with voice in station mode.
            var uutCollection = UUTDAO.GetUUTByBarcodeData(value);
            if (uutCollection == null || uutCollection.Count == 0)
            {
                if (GlobalParam.Instance.EnabledScannedPromptSound && !this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
                    ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"),true,100,1);
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE2"), 3);
            }
            else
            {
                // Only the first matching device is used. Its type ID must equal the
                // configuration's device type, or the scan is refused with a warning.
                var t = uutCollection[0];

                if (t.UUTTypeID != this.TestConfiguration.UUTType.UUTTypeID)
                {
                    if (GlobalParam.Instance.EnabledScannedPromptSound && !this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
                        ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_UUT_TYPE_MISMATCHED"),true,100,1);
                    ACalMessageBox.ShowWarningAndErrorWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"), 3);
                    return;
                }
                // Hands the device to SetUUT with the scan's Sender, so it can decide which panel
                // or reader receives it, along with the sound-prompt setting.
                this.SetUUT(value.Sender, t, GlobalParam.Instance.EnabledScannedPromptSound,true);
            }
        }

        private void DefaultConsignationNoBarcodeHandler(BarCodeData value)
        {
            // Consignation numbers are only meaningful for stations. In any other mode the scan is
            // ignored.
            if (!this.TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
            {
                ProcessTestProgramStationViewModel s = null;
                // Same station choice as the plugin path: the reader's station for recognizer
                // scans, otherwise the station selected by a previous station scan. An unknown
                // reader drops the scan.
                if (this.IsRecognizer && value.Sender != null)
                {
                    AutoReaderViewModel autoReader = this.QueryAutoReaderByXmasCommInstance(value.Sender);
                    if (autoReader == null)
                    {
                        return;
                    }
                    s = this.TestProgramStations.FirstOrDefault(t => t.AutoReader == autoReader);
                }
                else if (this.TestProgramStations != null && this.TestProgramStations.Count > 0)
                {
                    s = this.TestProgramStations.FirstOrDefault(t => t.IsScannerWorkingAtCurrentStation);
                }

                if (s != null)
                {
                    // The raw barcode text is stored as the station device's consignation number,
                    // with no lookup. The station is then deselected, so each consignation scan
                    // needs a fresh station scan.
                    s.UUT.ConsignationNo = value.Data;
                    s.IsScannerWorkingAtCurrentStation = false;
                    if (GlobalParam.Instance.EnabledScannedPromptSound)
                    {
                        DispatcherBeginInvoke(() =>
                       {
                           if (File.Exists(Cal2FileSystem.Instance.PressureStationScanQrCodeSuccessSoundFile))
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
