/*
 * Backs a dialog that configures the boards of a parallel collector device for one UUT type and
 * links UUT test panels to board channels. The constructor either reuses a board list it is given
 * or starts a background STA thread that reads the boards from the device and merges them with
 * per-board settings stored as base64 binary in SystemSet storage. Each board gets six channels
 * and a list of UUT panels it can measure, and is added to BoardList through the dispatcher;
 * checked boards also go into EnabledBoardList. The selection-change commands fill board defaults
 * and share measure types between boards, and the channel handler keeps each panel on at most one
 * channel. Save stores the checked boards, links the panels to their channels, hands all boards to
 * the device's working list and closes the dialog.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces; 

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// The board list built here is shared with the device: Save and TestBoardParameter both copy
    /// every entry of BoardList into the device's WorkingBoardParameterInfoList.
    /// </summary>
    public class ParallelCollectorBoardSettingsViewModel : ViewModel
    {
        #region Properties

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand DUTTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand MeasureTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand BoardIsCheckedCommand { get; private set; }

        public IDelegateCommand WriteParameterCommand { get; private set; }

        public IDelegateCommand TestBoardParameterCommand { get; private set; }

        public IDelegateCommand ReConfigBoardParameterCommand { get; private set; }

        public IDelegateCommand HelpCommand { get; private set; }

        public IDelegateCommand ViewDiagramCommand { get; private set; }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// Never set directly in this class; the setters of IsReadingBoardInfo and
        /// IsConfirmingChannel recompute it from both flags.
        /// </summary>
        private bool _IsWaitingStatus = false;
        public bool IsWaitingStatus
        {
            get { return _IsWaitingStatus; }
            set
            {
                SetPropertyValue(ref _IsWaitingStatus, value, "IsWaitingStatus");
            }
        }

        private bool _IsReadingBoardInfo = false;
        public bool IsReadingBoardInfo
        {
            get { return _IsReadingBoardInfo; }
            set
            {
                SetPropertyValue(ref _IsReadingBoardInfo, value, "IsReadingBoardInfo");
                // Derived from both flags so the busy state lasts until both jobs end, e.g.
                // reading = false while confirming = true still gives true.
                IsWaitingStatus = _IsReadingBoardInfo || _IsConfirmingChannel;
            }
        }

        private bool _IsConfirmingChannel = false;
        public bool IsConfirmingChannel
        {
            get { return _IsConfirmingChannel; }
            set
            {
                SetPropertyValue(ref _IsConfirmingChannel, value, "IsConfirmingChannel");
                IsWaitingStatus = _IsReadingBoardInfo || _IsConfirmingChannel;
            }
        }

        /// <summary>
        /// Holds every board the device reported, for positions 1 to 7, whether checked or not.
        /// </summary>
        private ObservableCollection<ParallelCollectorBoardParameterViewModel> _BoardList;
        public ObservableCollection<ParallelCollectorBoardParameterViewModel> BoardList
        {
            get { return _BoardList; }
            set
            {
                SetPropertyValue(ref _BoardList, value, "BoardList");
            }
        }

        /// <summary>
        /// Only the boards with IsChecked set. It is rebuilt in the constructor and by
        /// BoardIsChecked, and is not refreshed when a flag changes in any other way.
        /// </summary>
        private ObservableCollection<ParallelCollectorBoardParameterViewModel> _EnabledBoardList;
        public ObservableCollection<ParallelCollectorBoardParameterViewModel> EnabledBoardList
        {
            get { return _EnabledBoardList; }
            set
            {
                SetPropertyValue(ref _EnabledBoardList, value, "EnabledBoardList");
            }
        }

        /// <summary>
        /// The board that the two selection-change commands act on; both return early while it is
        /// null.
        /// </summary>
        private ParallelCollectorBoardParameterViewModel _SelectedBoardInfo;
        public ParallelCollectorBoardParameterViewModel SelectedBoardInfo
        {
            get { return _SelectedBoardInfo; }
            set
            {
                SetPropertyValue(ref _SelectedBoardInfo, value, "SelectedBoardInfo");
            }
        }

        private ParallelCollectorBoardParameterViewModel _EnabledBoardListSelectedItem;
        public ParallelCollectorBoardParameterViewModel EnabledBoardListSelectedItem
        {
            get { return _EnabledBoardListSelectedItem; }
            set
            {
                SetPropertyValue(ref _EnabledBoardListSelectedItem, value, "EnabledBoardListSelectedItem");
            }
        }


        private ObservableCollection<ParallelCollectorDUTType> _DUTTypeList;
        public ObservableCollection<ParallelCollectorDUTType> DUTTypeList
        {
            get { return _DUTTypeList; }
            set
            {
                SetPropertyValue(ref _DUTTypeList, value, "DUTTypeList");
            }
        }

        /// <summary>
        /// Its UUTTypeID is the key under which Save deletes and writes the stored board settings.
        /// </summary>
        private UUTType currDUTType;

        /// <summary>
        /// Built on first use in DUTTypeSelectionChanged and then kept for the life of the view
        /// model.
        /// </summary>
        public ObservableCollection<ParallelCollectorBoardParameterInfo> _DefaultBoardParameters;

        /// <summary>
        /// Panels that boards may be linked to. The constructor keeps only those with IsTDAPDevice
        /// false.
        /// </summary>
        private ObservableCollection<UUTTestPanelViewModelBase> _UUTInfoList;
        public ObservableCollection<UUTTestPanelViewModelBase> UUTInfoList
        {
            get { return _UUTInfoList; }
            set
            {
                SetPropertyValue(ref _UUTInfoList, value, "UUTInfoList");
            }
        }

        /// <summary>
        /// Every board operation casts this to IParallelCollector, so the device passed in must
        /// implement that interface.
        /// </summary>
        private ISolutionDevice _ParallelComInstance;
        public ISolutionDevice ParallelComInstance
        {
            get { return _ParallelComInstance; }
            set { _ParallelComInstance = value; }
        }
        #endregion
        /// <summary>
        /// Filled by composition after construction, so it is only available to later command calls
        /// such as ViewDiagram, not inside the constructor.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        #region Constructor
        /// <summary>
        /// A non-null boardParameterList is used as the same instance and is not reread from the
        /// device; a null one starts the asynchronous device read.
        /// </summary>
        public ParallelCollectorBoardSettingsViewModel(ISolutionDevice parallelCollector, UUTType uutType,
            ObservableCollection<UUTTestPanelViewModelBase> uutInfoList, ObservableCollection<ParallelCollectorBoardParameterViewModel> boardParameterList)
        {
            BoardIsCheckedCommand = new DelegateCommand<RoutedEventArgs>(BoardIsChecked);
            DUTTypeSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(DUTTypeSelectionChanged);
            MeasureTypeSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(MeasureTypeSelectionChanged);

            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);

            WriteParameterCommand = new DelegateCommand(WriteParameter);
            TestBoardParameterCommand = new DelegateCommand(TestBoardParameter);
            ReConfigBoardParameterCommand = new DelegateCommand(ReConfigBoardParameter);
            HelpCommand = new DelegateCommand(Help);
            ViewDiagramCommand = new DelegateCommand(ViewDiagram);

            ParallelComInstance = parallelCollector;

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PARALLELCOLLECTOR_SETTINGS");
            // Limits the DUT types offered to those available for this UUT type.
            DUTTypeList = new ObservableCollection<ParallelCollectorDUTType>(ParallelCollectorDUTType.GetAvailableTypes(uutType.UUTTypeID));
            currDUTType = uutType;
            _UUTInfoList = new ObservableCollection<UUTTestPanelViewModelBase>(uutInfoList.Where(t => t.IsTDAPDevice == false));
            ObservableCollection<UUTTestPanelViewModelBase> tempList = new ObservableCollection<UUTTestPanelViewModelBase>(uutInfoList);
            tempList.Insert(0, null);
            if (boardParameterList != null)
            {
                // The given list becomes BoardList itself, so edits in the dialog change the
                // caller's objects even if the dialog is cancelled.
                BoardList = boardParameterList;
                for (int i = 0; i < boardParameterList.Count; i++)
                {
                    var boardItem = BoardList[i];
                    // Rebuilds each board's DUT choices against the current panel list, since
                    // panels may have changed since the list was built.
                    SetBoardDUTInfoList(boardItem, _UUTInfoList);
                }
                EnabledBoardList = new ObservableCollection<ParallelCollectorBoardParameterViewModel>(BoardList.Where(t => t.IsChecked));
            }
            else
            {
                // The device read runs on a background thread so the dialog can open while boards
                // load; IsBackground lets the process exit without waiting for it.
                var thread = new Thread(() =>
                {
                    try
                    {
                        IsReadingBoardInfo = true;
                        // Both collections are created on the UI thread, and all later adds also
                        // go through the dispatcher, because the collections are bound to the
                        // view.
                        DispatcherInvoke(() =>
                        {
                            BoardList = new ObservableCollection<ParallelCollectorBoardParameterViewModel>();
                            EnabledBoardList = new ObservableCollection<ParallelCollectorBoardParameterViewModel>();
                        });
                        // The device returns one entry per board it has; an empty or null result
                        // leaves both lists empty.
                        var ret = (ParallelComInstance as IParallelCollector).GetAllBoardParameterInfo();
                        if (ret != null && ret.Count > 0)
                        {
                            using (var systemSetDAO = new SystemSetDAO(TestConfigurationGlobal.ClientID,
                                "ParallelCollectorBoardSettings", uutType.UUTTypeID.ToString()))
                            {

                                // Checks fixed positions 1 to 7; boardIndex + 1 is both the device
                                // position and the key of the stored setting.
                                for (int boardIndex = 0; boardIndex < 7; boardIndex++)
                                {
                                    ParallelCollectorBoardParameterViewModel boardParameterInfo = null;
                                    var systemSetStart = systemSetDAO.GetValue(TestConfigurationGlobal.ClientID,
                                        "ParallelCollectorBoardSettings",
                                        uutType.UUTTypeID.ToString(), (boardIndex + 1).ToString());
                                    // A missing or empty stored value means the board is built
                                    // fresh from device data in the else branch.
                                    if (systemSetStart != null && !string.IsNullOrEmpty(systemSetStart.Value))
                                    {
                                        var boardparameterInfo =
                                            SerializerFactory.BinaryDeserialize(typeof(ParallelCollectorBoardParameterViewModel),
                                                Convert.FromBase64String(systemSetStart.Value))
                                                as ParallelCollectorBoardParameterViewModel;
                                        if (boardparameterInfo != null)
                                        {
                                            // DUTType and SupplyType are swapped for the objects
                                            // that Parse returns for the stored IDs, rather than
                                            // keeping the deserialized copies.
                                            if (boardparameterInfo.DUTType != null) boardparameterInfo.DUTType = Device.Base.ParallelCollectorDUTType.Parse(boardparameterInfo.DUTType.ID);
                                            if (boardparameterInfo.SupplyType != null) boardparameterInfo.SupplyType = ParallelCollectorSupplyType.Parse(boardparameterInfo.SupplyType.ID);
                                            boardParameterInfo = boardparameterInfo;
                                        }

                                    }
                                    if (boardParameterInfo != null)
                                    {
                                        try
                                        {
                                            // Position and serial number always come from the
                                            // device. If the device has no board at this position,
                                            // First throws, the outer catch continues, and the
                                            // stored setting is dropped for this session.
                                            boardParameterInfo.Positioin =
                                                   ret.Where(t => t.Positioin == boardIndex + 1).AsEnumerable().First().Positioin;
                                            boardParameterInfo.SerialNumber =
                                                ret.Where(t => t.Positioin == boardIndex + 1).AsEnumerable().First().SerialNumber;
                                            try
                                            {
                                                // Re-resolves the stored measure type from the
                                                // board's own list by ID. If no match is found, or
                                                // MeasureType is null, the empty catch keeps the
                                                // deserialized value.
                                                boardParameterInfo.MeasureType =
                                                    boardParameterInfo.DUTMeasureTypeList.Where(t => t.ID == boardParameterInfo.MeasureType.ID).First();
                                            }
                                            catch { }
                                            // The first eligible panel's power supply overrides
                                            // the stored SupplyValue only when the board's DUT
                                            // type accepts that supply range.
                                            var uutPanel = _UUTInfoList.FirstOrDefault();
                                            if (uutPanel != null)
                                            {
                                                var supply = uutPanel.GetPowerSupplyConfiguration();
                                                if (boardParameterInfo.DUTType != null &&
                                                    boardParameterInfo.DUTType.IsSupplyRangeContains(supply))
                                                {
                                                    boardParameterInfo.SupplyValue = supply.Value;
                                                }
                                            }
                                        }
                                        catch { continue; }


                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Board with no stored setting: it takes its position,
                                            // serial number and display index from the device
                                            // entry and starts with SupplyValue 0. It is skipped
                                            // if the device has no board at this position.
                                            boardParameterInfo = new ParallelCollectorBoardParameterViewModel();
                                            boardParameterInfo.Positioin = ret.Where(t => t.Positioin == boardIndex + 1).AsEnumerable().First().Positioin;
                                            boardParameterInfo.SerialNumber = ret.Where(t => t.Positioin == boardIndex + 1).AsEnumerable().First().SerialNumber;
                                            boardParameterInfo.DisplayIndex = boardIndex + 1;
                                            boardParameterInfo.SupplyValue = 0;

                                        }
                                        catch { continue; }

                                    }

                                    // Channels are always rebuilt, six per board at positions 1 to
                                    // 6, so stored channel assignments are never restored. Each
                                    // one subscribes to the handler that stops a panel from
                                    // sitting on two channels.
                                    boardParameterInfo.ChannelInfoList = new List<ParallelCollectorChannelParameterInfo>();
                                    for (int channelIndex = 0; channelIndex < 6; channelIndex++)
                                    {
                                        var channelInfo = new ParallelCollectorChannelParameterViewModel() { Positioin = channelIndex + 1, DisplayIndex = channelIndex + 1, BoardInfo = boardParameterInfo };
                                        channelInfo.OnChannelDUTInfoChanged += new OnChannelDUTInfoChangedDelegate(channelInfo_OnChannelDUTInfoChanged);
                                        boardParameterInfo.ChannelInfoList.Add(channelInfo);
                                    }
                                    SetBoardDUTInfoList(boardParameterInfo, _UUTInfoList);
                                    DispatcherInvoke(() => BoardList.Add(boardParameterInfo));
                                    // Only boards whose IsChecked flag was restored from storage
                                    // start in EnabledBoardList; freshly built boards start
                                    // unchecked unless their constructor sets the flag.
                                    if (boardParameterInfo.IsChecked)
                                    {
                                        DispatcherInvoke(() => EnabledBoardList.Add(boardParameterInfo));
                                    }
                                    continue;

                                }

                            }

                        }
                    }
                    catch { }
                    finally { IsReadingBoardInfo = false; }
                })
                {
                    IsBackground = true
                };
                // The worker runs in a single-threaded apartment.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }

        }
        #endregion

        /// <summary>
        /// Shares the selected board's measure type with every other board of the same DUT type.
        /// For example, if boards 1 and 4 both use the same DUT type, changing board 1 sets board 4
        /// as well.
        /// </summary>
        public void MeasureTypeSelectionChanged(SelectionChangedEventArgs args)
        {
            args.Handled = true;
            if (SelectedBoardInfo == null) return;
            var check = args.Source as ComboBox;
            if (check == null || check.SelectedItem == null) return;
            // The combo box item is only checked to be a measure type. The value copied below is
            // SelectedBoardInfo.MeasureType, which the binding has already updated.
            var type = check.SelectedItem as ParallelCollectorDUTMeasureType;
            if (type == null) return;
            foreach (var item in BoardList)
            {
                // Boards are matched by Positioin, so the selected board itself is skipped.
                if (item.Positioin != SelectedBoardInfo.Positioin)
                {
                    if (item.DUTType != null && item.DUTMeasureTypeList != null)
                    {
                        if (item.DUTType.ID == SelectedBoardInfo.DUTType.ID)
                            item.MeasureType = SelectedBoardInfo.MeasureType;
                    }
                }
            }
          
        }
        public void ViewDiagram()
        {
            // Shows the wiring diagram for the DUT types offered to this UUT type; the dialog
            // result is not used.
            var updateTestPointViewModel = new ParallelConnectedDiagramViewModel(DUTTypeList);
            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.TestProgramBase.Views.ParallelConnectedDiagramView",
                updateTestPointViewModel, null);
        }
        public void Help()
        {
            try
            {
                // Opens a PDF manual in the program's document folder with the shell's default
                // handler. A missing file does nothing, and a failure to start shows the exception
                // text.
                string file = Path.Combine(Cal2FileSystem.Instance.ACalDocumentPath, "Parallel Collector Manual.pdf");
                if (File.Exists(file))
                {
                    Process.Start(file);
                }
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowInfo("Waring", "Fail to open file!" + "\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a background STA thread and marks IsConfirmingChannel while it works. It sends
        /// each enabled board's parameters to the device and shows the read-back value of each
        /// channel in its MeasureValue.
        /// </summary>
        public void TestBoardParameter()
        {
            var thread = new Thread(() =>
             {
                 IsConfirmingChannel = true;
                 // The device keyboard is locked for the whole check, with a 500 ms pause before
                 // the first command.
                 ParallelComInstance.LockKeyboard(true);
                 Thread.Sleep(500);
                 (ParallelComInstance as IParallelCollector).WorkingBoardParameterInfoList =
                        new List<ParallelCollectorBoardParameterInfo>();
                 // Before testing, the device's working list is replaced with all boards, checked
                 // or not, just as Save does.
                 BoardList.ToList().ForEach(t =>
                     (ParallelComInstance as IParallelCollector).
                         WorkingBoardParameterInfoList.Add(t));

                 foreach (var item in EnabledBoardList)
                 {
                     try
                     {
                         // Every channel of the board is enabled before its parameters are sent,
                         // so all six channels get read back.
                         item.ChannelInfoList.ForEach(t => t.Enable = true);
                         var send = (ParallelComInstance as IParallelCollector).SetBoardParameterInfo(item);
                         // Waits 1500 ms after each send so the board has time to settle before
                         // GetBoardInfo reads it. Each board therefore adds about 1.5 s to the
                         // check.
                         Thread.Sleep(1500);
                         if (send)
                         {
                             var newBoardInfo = new ParallelCollectorBoardInfo();
                             newBoardInfo = (ParallelComInstance as IParallelCollector).GetBoardInfo(item.Positioin);
                             // For switch boards, a channel value within 0.001 of zero shows the
                             // localized OFF text and anything else shows ON; e.g. 0.0004 gives
                             // OFF and 1.0 gives ON.
                             if (item.MeasureType == ParallelCollectorDUTMeasureType.Type_Switch)
                             {
                                 item.ChannelInfoList.ForEach(t => (t as ParallelCollectorChannelParameterViewModel).
                                     MeasureValue = Math.Abs(newBoardInfo.
                                     ChannelInfoList.AsEnumerable().Where(p => p.Positioin == t.Positioin).First().Value - 0) < 0.001
                                     ? LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_OFF")
                                     : LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_ON")
                                     );

                             }
                             else
                                 item.ChannelInfoList.ForEach(t => (t as ParallelCollectorChannelParameterViewModel).
                                      MeasureValue = Math.Round(newBoardInfo.
                                      ChannelInfoList.AsEnumerable().Where(p => p.Positioin == t.Positioin).First().Value, 5).ToString()
                                  );
                         }
                     }
                     catch { }
                 }

                 // Pauses 500 ms, then unlocks the keyboard and clears the flag, which also ends
                 // IsWaitingStatus unless a board read is still running.
                 Thread.Sleep(500);
                 ParallelComInstance.LockKeyboard(false);
                 IsConfirmingChannel = false;
             })
            {
                IsBackground = true
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Clears the panel link and the shown measurement of every channel on the enabled boards
        /// so they can be assigned again. Unchecked boards keep their channels, and a failure on
        /// one board skips only that board.
        /// </summary>
        public void ReConfigBoardParameter()
        {


            foreach (var item in EnabledBoardList)
            {
                try
                {
                    foreach (var dta in item.ChannelInfoList)
                    {
                        (dta as ParallelCollectorChannelParameterViewModel).DUTInfo = null;
                        (dta as ParallelCollectorChannelParameterViewModel).MeasureValue = string.Empty;
                    }
                }
                catch { }
            }

        }
        /// <summary>
        /// Reads board info, measure items and board parameters from the device, both for position
        /// 1 and for all boards. It then writes a measure item with code 0x01 to position 1.
        /// </summary>
        public void WriteParameter()
        {
            var ret = (ParallelComInstance as IParallelCollector).GetBoardInfo(1);
            var rets = (ParallelComInstance as IParallelCollector).GetAllBoardInfo();
            var boardMea = (ParallelComInstance as IParallelCollector).GetMeasureItem(1);
            var boardMeas = (ParallelComInstance as IParallelCollector).GetAllMeasureItem();

            var boardParameterInfo = (ParallelComInstance as IParallelCollector).GetBoardParameterInfo(1);

            var boardParameterInfos = (ParallelComInstance as IParallelCollector).GetAllBoardParameterInfo();
            var parameter = new ParallelCollectorMeasureItem();
            parameter.Position = 1;
            parameter.MeasureItem = 0x01;
            (ParallelComInstance as IParallelCollector).SetMeasureItem(parameter);
        }

        /// <summary>
        /// Builds the list of UUT panels a board can be linked to: those whose output signal type
        /// the board's DUT type supports.
        /// </summary>
        public void SetBoardDUTInfoList(ParallelCollectorBoardParameterViewModel boardParameterInfo, ObservableCollection<UUTTestPanelViewModelBase> uutPanelList)
        {
            // Clearing first means the list is always rebuilt from scratch, starting with one null
            // entry.
            boardParameterInfo.DUTInfoList = null;
            if (boardParameterInfo.DUTInfoList == null)
            {
                boardParameterInfo.DUTInfoList = new ObservableCollection<UUTTestPanelViewModelBase>();
                boardParameterInfo.DUTInfoList.Add(null);
            }
            // Removes entries not in uutPanelList, walking backward so removals do not shift
            // unvisited indexes. The leading null therefore survives only if uutPanelList itself
            // contains null.
            for (int i = boardParameterInfo.DUTInfoList.Count - 1; i >= 0; i--)
            {
                var uutInfo = boardParameterInfo.DUTInfoList[i];
                if (!uutPanelList.Contains(uutInfo))
                {
                    boardParameterInfo.DUTInfoList.Remove(uutInfo);
                }

            }
            foreach (var uutPanel in uutPanelList)
            {
                // A board with no DUT type gets no panels, so its list ends up empty.
                if (boardParameterInfo.DUTType == null)
                {
                    continue;
                }
                if (!boardParameterInfo.DUTInfoList.Contains(uutPanel))
                {
                    if (boardParameterInfo.DUTType.IsSupportOutputSignal(uutPanel.GetOutputSignalType()))
                    {
                        boardParameterInfo.DUTInfoList.Add(uutPanel);
                    }
                }
            }
        }


        #region Commands
        /// <summary>
        /// Clears every panel's board and channel link, replaces all stored settings for this UUT
        /// type with the checked boards, and links each assigned panel to its board and channel.
        /// When storage saves, it publishes BoardList to the device and closes with true.
        /// </summary>
        private void Save()
        {
            if (_UUTInfoList != null)
            {
                foreach (var item in _UUTInfoList)
                {
                    item.SelectedParallelCollectorBoardParameterInfo = null;
                    item.SelectedParallelCollectorChannelParameterInfo = null;
                }
            }

            using (SystemSetDAO systemSetDAO = new SystemSetDAO(TestConfigurationGlobal.ClientID,
                "ParallelCollectorBoardSettings", currDUTType.UUTTypeID.ToString()))
            {
                // Removes all stored boards for this UUT type first, so a board that is now
                // unchecked no longer has a stored setting.
                systemSetDAO.Delete(TestConfigurationGlobal.ClientID, "ParallelCollectorBoardSettings", currDUTType.UUTTypeID.ToString());
                foreach (var item in BoardList)
                {
                    if (item.IsChecked)
                    {
                        using (MemoryStream ms = SerializerFactory.BinarySerialize(item))
                        {
                            // An empty serialization returns before systemSetDAO.Save, so nothing
                            // is committed and the dialog stays open.
                            if (ms == null || ms.Length == 0)
                                return;
                            else
                                systemSetDAO.SetValue(TestConfigurationGlobal.ClientID,
                                    "ParallelCollectorBoardSettings", item.Positioin.ToString(), currDUTType.UUTTypeID.ToString(),
                                   Convert.ToBase64String(ms.GetBuffer()));
                        }
                        // Panels are relinked only for checked boards, so panels assigned to
                        // unchecked boards stay unlinked after the reset above.
                        foreach (var channelInfo in item.ChannelInfoList)
                        {
                            var ci = channelInfo as ParallelCollectorChannelParameterViewModel;
                            if (ci != null && ci.DUTInfo != null)
                            {
                                ci.DUTInfo.SelectedParallelCollectorBoardParameterInfo = item;
                                ci.DUTInfo.SelectedParallelCollectorChannelParameterInfo = channelInfo;
                            }
                        }

                    }
                }
                // The device's working list and closing the dialog both depend on the store
                // succeeding; a failed save leaves the dialog open with the panel links already
                // changed.
                if (systemSetDAO.Save())
                {
                    (ParallelComInstance as IParallelCollector).WorkingBoardParameterInfoList =
                        new List<ParallelCollectorBoardParameterInfo>();
                    BoardList.ToList().ForEach(t =>
                        (ParallelComInstance as IParallelCollector).
                            WorkingBoardParameterInfoList.Add(t));

                    RaiseCloseRequest(true);
                }
            }
        }
        /// <summary>
        /// Closes with false and writes nothing to storage or to the device.
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Rebuilds EnabledBoardList from each board's IsChecked flag. It does nothing while no
        /// board is selected.
        /// </summary>
        private void BoardIsChecked(RoutedEventArgs args)
        {
            if (SelectedBoardInfo == null)
                return;
            EnabledBoardList = new ObservableCollection<ParallelCollectorBoardParameterViewModel>(BoardList.Where(t => t.IsChecked));
        }

        /// <summary>
        /// Applies the default measure type, supply type and supply value for the chosen DUT type
        /// to the selected board, then rebuilds that board's panel choices. For example, picking
        /// CurrentPressureTransmitter gives Type_30mA with Voltage supply at 24.
        /// </summary>
        private void DUTTypeSelectionChanged(SelectionChangedEventArgs args)
        {
            args.Handled = true;
            if (SelectedBoardInfo == null)
                return;
            var comboBox = args.Source as ComboBox;
            if (comboBox == null || comboBox.SelectedItem == null) return;
            var dutType = comboBox.SelectedItem as ParallelCollectorDUTType;
            if (dutType == null) return;
            // One default per DUT type. DUT types without an entry leave the board unchanged,
            // because the lookup below returns null.
            if (_DefaultBoardParameters == null)
            {
                _DefaultBoardParameters = new ObservableCollection<ParallelCollectorBoardParameterInfo>
                {
                    new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.ConstantCurrentPressureSensorCore,
                        MeasureType = ParallelCollectorDUTMeasureType.Type_300mV,
                        SupplyType = ParallelCollectorSupplyType.Current,
                        SupplyValue = 4
                    },
                    new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.ConstantVoltagePressureSensorCore,
                        MeasureType = ParallelCollectorDUTMeasureType.Type_300mV,
                        SupplyType = ParallelCollectorSupplyType.Voltage,
                        SupplyValue =  24
                    },
                    new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.MVVPressureTransmitter,
                        MeasureType =ParallelCollectorDUTMeasureType.Type_300mV,
                        SupplyType = ParallelCollectorSupplyType.Voltage,
                        SupplyValue = 24
                    },
                    new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.CurrentPressureTransmitter,
                        MeasureType =ParallelCollectorDUTMeasureType.Type_30mA,
                        SupplyType = ParallelCollectorSupplyType.Voltage,
                        SupplyValue = 24
                    },
                     new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.VoltagePressureTransmitter,
                        MeasureType =ParallelCollectorDUTMeasureType.Type_12V_Transmitter,
                        SupplyType = ParallelCollectorSupplyType.Voltage,
                        SupplyValue = 24
                    },
                    new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.FrequencyPressureTransmitter,
                        MeasureType =ParallelCollectorDUTMeasureType.Type_Hz,
                        SupplyType = ParallelCollectorSupplyType.Voltage,
                        SupplyValue = 0
                    },
                    new ParallelCollectorBoardParameterInfo
                    {
                        DUTType = ParallelCollectorDUTType.Switch,
                        MeasureType =ParallelCollectorDUTMeasureType.Type_Switch,
                        SupplyType = ParallelCollectorSupplyType.Voltage,
                        SupplyValue = 0
                    },
                    new ParallelCollectorBoardParameterInfo()
                    {
                        DUTType= ParallelCollectorDUTType.Custom_Temperature_PT100,
                        MeasureType = ParallelCollectorDUTMeasureType.Type_Temperature_PT100,
                        SupplyType = ParallelCollectorSupplyType.Current,
                        SupplyValue=1
                    },
                    new ParallelCollectorBoardParameterInfo()
                    {
                        DUTType= ParallelCollectorDUTType.Custom_Resistance,
                        MeasureType = ParallelCollectorDUTMeasureType.Type_Resistance,
                        SupplyType = ParallelCollectorSupplyType.Current,
                        SupplyValue=1
                    }

                };

            }
            // Defaults are matched by DUT type ID, not by reference.
            var defaultValue = _DefaultBoardParameters.FirstOrDefault(t => t.DUTType.ID == dutType.ID);
            if (defaultValue == null) return;
            // A supply type equal to Unknown forces SupplyValue to 0; otherwise the default's
            // value is copied.
            if (defaultValue.SupplyType.ID == ParallelCollectorSupplyType.Unknown.ID)
            {
                SelectedBoardInfo.SupplyValue = 0;
            }
            else
            {
                SelectedBoardInfo.SupplyValue = defaultValue.SupplyValue;
            }
            SelectedBoardInfo.SupplyType = defaultValue.SupplyType;
            SelectedBoardInfo.MeasureType = defaultValue.MeasureType;
            // Uses the board's DUTType, which the binding has already set to the chosen item, to
            // filter the panel choices.
            SetBoardDUTInfoList(SelectedBoardInfo, _UUTInfoList);
        }

        /// <summary>
        /// Keeps each UUT panel on at most one channel. When a panel is picked for a channel, every
        /// other channel on the enabled boards that holds it is cleared, along with the panel's
        /// board and channel link. For example, moving a panel from board 1 channel 2 to board 3
        /// channel 5 clears board 1 channel 2. Clearing a channel passes null, which returns early.
        /// </summary>
        private void channelInfo_OnChannelDUTInfoChanged(ParallelCollectorChannelParameterViewModel selectedChannelParameter,
        UUTTestPanelViewModelBase uutPanel)
        {
            if (uutPanel == null)
                return;
            // Only enabled boards are searched, so a duplicate on an unchecked board is left
            // alone.
            for (int i = 0; i < EnabledBoardList.Count; i++)
            {
                for (int j = 0; j < EnabledBoardList[i].ChannelInfoList.Count; j++)
                {
                    var channelInfo = EnabledBoardList[i].ChannelInfoList[j] as ParallelCollectorChannelParameterViewModel;
                    // The reference check spares the channel that has just been assigned.
                    if (channelInfo.DUTInfo == uutPanel && channelInfo != selectedChannelParameter)
                    {
                        channelInfo.DUTInfo.SelectedParallelCollectorBoardParameterInfo = null;
                        channelInfo.DUTInfo.SelectedParallelCollectorChannelParameterInfo = null;
                        channelInfo.DUTInfo = null;
                    }
                }

            }
        }
        #endregion
    }
}
