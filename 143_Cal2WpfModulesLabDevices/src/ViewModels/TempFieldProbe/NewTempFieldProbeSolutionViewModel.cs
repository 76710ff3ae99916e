/*
 * Backs a dialog that creates or edits a temperature-field probe solution. The user picks a system
 * device and a data collection box, then fills ten channels, each with an A and a B slot, either
 * with lab probes chosen in a browse dialog or with virtual probes built from the current
 * settings. BoxChannels is the working state. Refresh flattens its occupied slots into ProbeViews,
 * which IsCanSave checks and OK writes into the solution before saving it. The constructor's order
 * matters: selecting the box rebuilds the channels and filters the devices, AnalysisProbeViews
 * puts stored probes back into slots, and InitialVirtualProbeConfig restores the virtual-probe
 * settings last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    [ExportViewModel("Cal2_NewTempFieldProbeGroupViewModel")]
    public class NewTempFieldProbeSolutionViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Filled by composition rather than by either constructor; BrowseLabDevice and
        /// EditProbeCorrectionValue use it to show their dialogs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        private string _Title;
        private TempFieldProbeSolution _ProbeSolution;
        /// <summary>
        /// Ten channel containers built by InitialBoxChannels; each holds an A and a B probe slot,
        /// and ProbeViews is derived from them.
        /// </summary>
        private ObservableCollection<SingelChannelContainerViewModel> _BoxChannels;
        private ObservableCollection<TempFieldProbeView> _ProbeViews;
        private ObservableCollection<ConfigurableDevice> _EnabledSystemConfigurableDevices;
        private ConfigurableDevice _SelectedSystemDevice;
        private ObservableCollection<DataCollectionBox> _BoxTypes;
        private DataCollectionBox _SelectedBoxType;
        private ObservableCollection<ConfigurableDevice> _systemConfigurableDevice;
        private ConfigurableDevice _SelectedConfigurableDevice;
        private bool _IsTemperatureProbe;
        private bool _IsRTDProbe;
        /// <summary>
        /// Starts empty and is cleared and refilled in place by the SelectedBoxType setter, so it
        /// only ever holds devices matching the selected box.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _ConfigurableDevices = new ObservableCollection<ConfigurableDevice>();
        private List<UUTType> _SubUUTTypeList = new List<UUTType>();
        private UUTType _SelectedSubUUTType;
        /// <summary>
        /// A copy of the unit array that SelectedUnit is chosen from; the chosen unit's Display
        /// string is written into temperature virtual probes.
        /// </summary>
        private List<Unit> _TemperatureUnit = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
        private Unit _SelectedUnit;
        private List<RTDWireType> _WireTypeList = RTDWireType.GetRTDWireTypes();
        private RTDWireType _SelectedWireType;
        /// <summary>
        /// Template correction value; every virtual probe gets its own Copy of it, so later edits
        /// here do not reach probes already placed.
        /// </summary>
        private TempFieldProbeCorrectionValue _CorrectionValue;

        /// <summary>
        /// Defaults for humidity virtual probes: input 0 to 100 mapped to output 4 to 20.
        /// InitialVirtualProbe copies them into each probe, and InitialVirtualProbeConfig restores
        /// them from a stored probe.
        /// </summary>
        private double _InputRangeLower = 0;
        private double _InputRangeUpper = 100;
        private double _OutputRangeLower = 4;
        private double _OutputRangeUpper = 20;
        private string _OutputUnit;
        private List<string> _OutputUnitList;

        #region Commands

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand DeleteProbeCommand { get; private set; }

        public IDelegateCommand BrowseLabDeviceCommand { get; private set; }
        public IDelegateCommand FillFoolishModeCommand{ get; private set; }
        public IDelegateCommand EditProbeCorrectionValueCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gates OKCommand: a save needs a solution, at least one probe view and a name that is not
        /// blank, so a name of "   " still returns false.
        /// </summary>
        public bool IsCanSave
        {
            get
            {
                if (ProbeSolution != null && ProbeViews != null && ProbeViews.Count > 0 && !string.IsNullOrWhiteSpace(ProbeSolution.Name)) 
                    return true;
                else
                    return false;
            }
        }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }


        
        public TempFieldProbeSolution ProbeSolution
        {
            get { return _ProbeSolution; }
            set { SetPropertyValue(ref _ProbeSolution, value, "ProbeSolution"); }
        }

        public ObservableCollection<SingelChannelContainerViewModel> BoxChannels
        {
            get { return _BoxChannels; }
            set { SetPropertyValue(ref _BoxChannels, value, "BoxChannels"); }
        }

        public ObservableCollection<TempFieldProbeView> ProbeViews
        {
            get { return  _ProbeViews; }
            set { SetPropertyValue(ref _ProbeViews, value, "ProbeViews"); }
        }

        public ObservableCollection<ConfigurableDevice> EnabledSystemConfigurableDevices
        {
            get { return _EnabledSystemConfigurableDevices; }
            set { SetPropertyValue(ref _EnabledSystemConfigurableDevices, value, "EnabledSystemConfigurableDevices"); }
        }

        public ConfigurableDevice SelectedSystemDevice
        {
            get { return _SelectedSystemDevice; }
            set { SetPropertyValue(ref _SelectedSystemDevice, value, "SelectedSystemDevice"); }
        }

        public ObservableCollection<DataCollectionBox> BoxTypes
        {
            get { return _BoxTypes; }
            set { SetPropertyValue(ref _BoxTypes, value, "BoxTypes"); }
        }

        public DataCollectionBox SelectedBoxType
        {
            get { return _SelectedBoxType; }
            set 
            {
                // The box-specific work below runs only when SetPropertyValue returns true, and
                // only for boxes whose IsT02Box flag is set.
                if (SetPropertyValue(ref _SelectedBoxType, value, "SelectedBoxType"))
                {
                    if (value.IsT02Box)
                    {
                        // Reselecting a box rebuilds all ten channels empty, and Refresh then
                        // replaces ProbeViews with an empty collection, so probes placed for the
                        // previous box are dropped.
                        InitialBoxChannels();
                        Refresh();
                        if (value.ID == DataCollectionBox.ProcessBox.ID)
                        {
                            // Process box: only wired humidity probe devices are offered, the
                            // correction value is in "%RH", and the output unit defaults to the
                            // first entry of OutputUnitList, "V".
                            ConfigurableDevices.Clear();
                            foreach (ConfigurableDevice item in SystemConfigurableDevice)
                            {
                                if (item.DeviceTypeID == DeviceType.WiredHumidityProbe.ID)
                                    ConfigurableDevices.Add(item);
                            }
                            SelectedConfigurableDevice = ConfigurableDevices.FirstOrDefault();
                            CorrectionValue = TempFieldProbeCorrectionValue.GetNewCorrectionValue("%RH");
                            OutputUnit=OutputUnitList.FirstOrDefault();
                        }
                        else if(value.ID== DataCollectionBox.TemperatureBox.ID)
                        {
                            // Temperature box: only wired temperature probe devices are offered,
                            // and the correction value uses the first unit of the same array that
                            // backs TemperatureUnit.
                            ConfigurableDevices.Clear();
                            foreach (ConfigurableDevice item in SystemConfigurableDevice)
                            {
                                if (item.DeviceTypeID == DeviceType.WiredTemperatureProbe.ID || item.DeviceTypeID == DeviceType.WiredTemperatureProbe.ID)
                                    ConfigurableDevices.Add(item);
                            }
                            SelectedConfigurableDevice = ConfigurableDevices.FirstOrDefault();
                            CorrectionValue = TempFieldProbeCorrectionValue.GetNewCorrectionValue(TemperatureUnitCollection.Units.UnitsArrayKCF.FirstOrDefault().Display);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All enabled devices, loaded once in the constructor; both
        /// EnabledSystemConfigurableDevices and ConfigurableDevices are filtered from this
        /// collection.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> SystemConfigurableDevice
        {
            get { return _systemConfigurableDevice; }
            set { SetPropertyValue(ref _systemConfigurableDevice, value, "SystemConfigurableDevice"); }
        }


        public ObservableCollection<ConfigurableDevice> ConfigurableDevices
        {
            get { return _ConfigurableDevices; }
            set { SetPropertyValue(ref _ConfigurableDevices, value, "ConfigurableDevices"); }
        }

        public ConfigurableDevice SelectedConfigurableDevice
        {
            get { return _SelectedConfigurableDevice;}
            set 
            {
                // Choosing a device sets the probe-kind flags and rebuilds the sub-type list. A
                // null value leaves the flags and the list unchanged, and so does an ID matching
                // none of the three fixed IDs.
                if (SetPropertyValue(ref _SelectedConfigurableDevice, value, "SelectedConfigurableDevice"))
                {
                    if (value != null)
                    {
                        IsTemperatureProbe = value.DeviceTypeID == DeviceType.WiredTemperatureProbe.ID;
                        IsRTDProbe = value.ID == "E3F65B387F9C4BB18B5846A3870D5193";

                        if (value.ID == "743E8BE3262545B780B17E054A417358")
                        {
                            // ToList makes a new list, so the AddRange below adds the sub-types of
                            // type 200100 to this copy after those of 200000, without touching the
                            // helper's list.
                            SubUUTTypeList = UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList.ToList();
                            SubUUTTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                            SelectedSubUUTType = SubUUTTypeList.FirstOrDefault();
                        }
                        else if (value.ID == "E3F65B387F9C4BB18B5846A3870D5193")
                        {
                            SubUUTTypeList = UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList.ToList();
                            SelectedSubUUTType = SubUUTTypeList.FirstOrDefault();
                        }
                        else if (value.ID == "CD5530E035D6464EB07084CB23A2DEBD")
                        {
                            // For this device there are no sub-types, so the list is emptied and
                            // the selection cleared.
                            SubUUTTypeList = new List<UUTType>();
                            SelectedSubUUTType = null;
                        }
                    }
                }
            }
        }

        public bool IsTemperatureProbe
        {
            get { return _IsTemperatureProbe; }
            set { SetPropertyValue(ref _IsTemperatureProbe, value, "IsTemperatureProbe"); }
        }

        public bool IsRTDProbe
        {
            get { return _IsRTDProbe; }
            set { SetPropertyValue(ref _IsRTDProbe, value, "IsRTDProbe"); }
        }

        public List<UUTType> SubUUTTypeList
        {
            get { return _SubUUTTypeList; }
            set { SetPropertyValue(ref _SubUUTTypeList, value, "SubUUTTypeList"); }
        }

        public UUTType SelectedSubUUTType
        {
            get { return _SelectedSubUUTType; }
            set { SetPropertyValue(ref _SelectedSubUUTType, value, "SelectedSubUUTType"); }
        }

        public List<Unit> TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { SetPropertyValue(ref _TemperatureUnit, value, "TemperatureUnit"); }
        }

        public Unit SelectedUnit
        {
            get { return _SelectedUnit; }
            set { SetPropertyValue(ref _SelectedUnit, value, "SelectedUnit"); }
        }

        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, "WireTypeList"); }
        }

        public RTDWireType SelectedWireType
        {
            get { return _SelectedWireType; }
            set { SetPropertyValue(ref _SelectedWireType, value, "SelectedWireType"); }
        }

        public TempFieldProbeCorrectionValue CorrectionValue
        {
            get { return _CorrectionValue; }
            set { SetPropertyValue(ref _CorrectionValue, value, "CorrectionValue"); }
        }


        public double InputRangeLower
        {
            get { return _InputRangeLower; }
            set { SetPropertyValue(ref _InputRangeLower, value, "InputRangeLower"); }
        }

        public double InputRangeUpper
        {
            get { return _InputRangeUpper; }
            set { SetPropertyValue(ref _InputRangeUpper, value, "InputRangeUpper"); }
        }

        public double OutputRangeLower
        {
            get { return _OutputRangeLower; }
            set { SetPropertyValue(ref _OutputRangeLower, value, "OutputRangeLower"); }
        }

        public double OutputRangeUpper
        {
            get { return _OutputRangeUpper; }
            set { SetPropertyValue(ref _OutputRangeUpper, value, "OutputRangeUpper"); }
        }

        public string OutputUnit
        {
            get { return _OutputUnit; }
            set { SetPropertyValue(ref _OutputUnit, value, "OutputUnit"); }
        }

        /// <summary>
        /// Created on first read. It holds "V" then "mA", so FirstOrDefault gives "V".
        /// </summary>
        public List<string> OutputUnitList
        {
            get
            {
                if (_OutputUnitList == null)
                    _OutputUnitList = new List<string>() { "V","mA" };
                return _OutputUnitList;
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Copies the selected device's ID and binding name, the box and the current probe views
        /// into the solution. CreateDate is set only for a new solution, while Operator and
        /// UpdateDate are stamped on every save. The dialog closes with true only after the save
        /// call returns. SelectedSystemDevice must be set here, since its members are read.
        /// </summary>
        public void OK()
        {
            ProbeSolution.SupportSystemDeveiceID=SelectedSystemDevice.ID;
            ProbeSolution.SupportDeviceBindingStr = SelectedSystemDevice.BindingDeviceName;
            ProbeSolution.SupportBox = SelectedBoxType;
            ProbeSolution.ProbesList = ProbeViews;

            if (ProbeSolution.IsNew)
            {
                ProbeSolution.CreateDate = DateTime.Now;
            }
            ProbeSolution.Operator = GlobalParam.Instance.LoginUserName;
            ProbeSolution.UpdateDate = DateTime.Now;

            TempFieldProbeSolutionDAO.Save(ProbeSolution);
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes without touching the solution, though probes placed in the channels have already
        /// replaced ProbeViews.
        /// </summary>
        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Clears every channel rather than one probe: it rebuilds ten empty containers, and
        /// Refresh leaves ProbeViews empty.
        /// </summary>
        public void DeleteProbe()
        {
            InitialBoxChannels();
            Refresh();
        }

        /// <summary>
        /// Fills empty slots with virtual probes built from the current settings.
        /// </summary>
        public void FillFoolishMode()
        {
            try
            {
                foreach (SingelChannelContainerViewModel item in BoxChannels)
                {
                    // && binds tighter than ||, so this branch runs for an RTD probe whose wire
                    // type is not Wire2, or for any non-temperature probe. There only the A slot
                    // of enabled channels is filled; otherwise both slots of every channel are
                    // filled.
                    if (SelectedWireType != Cal2.DomainModel.Temperatures.RTDWireType.Wire2
                        && IsRTDProbe || !IsTemperatureProbe)
                    {
                        if (item.SubAProbe == null && item.IsEnabled)
                            item.SubAProbe = InitialVirtualProbe(item.SubAName);
                    }
                    else
                    {
                        if (item.SubAProbe == null)
                            item.SubAProbe = InitialVirtualProbe(item.SubAName);

                        if (item.SubBProbe == null)
                            item.SubBProbe = InitialVirtualProbe(item.SubBName);
                    }
                }
                // An exception from any probe is swallowed, and Refresh is then skipped, so
                // ProbeViews does not show the probes added before the failure.
                Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Lets the user pick lab probes in a dialog and lays them out over the channels.
        /// </summary>
        public void BrowseLabDevice()
        {
            try
            {
                List<string> _DeviceTypeIDList = new List<string>();
                // Limits the dialog to fixed device-type IDs: two for the temperature box, one for
                // the process box, none for any other box.
                if (SelectedBoxType.ID == DataCollectionBox.TemperatureBox.ID)
                    _DeviceTypeIDList = new List<string>() { "743E8BE3262545B780B17E054A417358", "E3F65B387F9C4BB18B5846A3870D5193" };
                else if (SelectedBoxType.ID == DataCollectionBox.ProcessBox.ID)
                    _DeviceTypeIDList = new List<string>() { "CD5530E035D6464EB07084CB23A2DEBD" };

                ObservableCollection<LabDevice> _checkedProbe = new ObservableCollection<LabDevice>();
                // Probes already placed are looked up by ID and passed in as checked; entries with
                // no ID or no matching lab device are skipped.
                if (this.ProbeViews != null && this.ProbeViews.Count > 0)
                {
                    foreach (TempFieldProbeView item in this.ProbeViews)
                    {
                        if (string.IsNullOrEmpty(item.ID))
                            continue; 
                            
                        var labdevice = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(item.ID);
                        if (labdevice != null)
                            _checkedProbe.Add(labdevice);
                    }
                }
                var viewmodel = new ManageProbeViewModel(_checkedProbe, _DeviceTypeIDList);
                var ret = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ManageProbeView", viewmodel, this.MyViewWindow);
                // On cancel the channels stay as they were; on OK they are rebuilt empty and
                // filled only from the new selection.
                if (ret.HasValue && ret.Value)
                {
                    InitialBoxChannels();
                    var selectedProbes = viewmodel.GetSelectedItems();
                    ObservableCollection<LabDevice> stdprobes = new ObservableCollection<LabDevice>();
                    ObservableCollection<LabDevice> twowireprobes = new ObservableCollection<LabDevice>();
                    int index = 0;
                    foreach (var item in selectedProbes)
                    {
                        var technicalIndicatorOfProbe = item.TechnicalIndicatorManager.GetTempFieldProbeIndicator();
                        if (technicalIndicatorOfProbe == null)//如果为空，表示不是有效的探头设备
                            continue;
                        // Two-wire probes are kept apart from the others so that each group can be
                        // laid out on its own below.
                        if (technicalIndicatorOfProbe.IsWireTwo)
                            twowireprobes.Add(item);
                        else	// 3 or 4 wire   it is the same as 3 wire
                            stdprobes.Add(item);
                    }
                    // Each three- or four-wire probe takes the A slot of the next channel. For
                    // example, two of them fill 1A and 2A, and index ends at 2.
                    foreach (var item in stdprobes)
                    {
                        // There are only ten channels, so probes left over once index reaches
                        // BoxChannels.Count are dropped.
                        if (index >= BoxChannels.Count)
                        {
                            break;
                        }
                        if (BoxChannels[index].SubAProbe == null)
                            BoxChannels[index].SubAProbe = new TempFieldProbeView(Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(item.DeviceID), BoxChannels[index].SubAName, SelectedBoxType.ID);
                        ++index;
                    }

                    // Two-wire probes continue from where the standard ones stopped and share a
                    // channel: A first, then B, and index moves on only after B. Continuing the
                    // example, three two-wire probes go to 3A, 3B and 4A.
                    foreach (var item in twowireprobes)
                    {
                        if (index >= BoxChannels.Count)
                        {
                            break;
                        }
                        if (BoxChannels[index].SubAProbe == null)
                        {
                            BoxChannels[index].SubAProbe = new TempFieldProbeView(Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(item.DeviceID), BoxChannels[index].SubAName, SelectedBoxType.ID);
                        }
                        else if (BoxChannels[index].SubBProbe == null)
                        {
                            BoxChannels[index].SubBProbe = new TempFieldProbeView(Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(item.DeviceID), BoxChannels[index].SubBName, SelectedBoxType.ID);
                            ++index;
                        }
                    }
                    Refresh();
                }
                
            }
            catch (Exception ex)
            {
                // Any failure, including one while reading SelectedBoxType, goes to the shared
                // handler rather than escaping the command.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 初始化系统的通道划分
        /// </summary>
        public void InitialBoxChannels()
        {
            BoxChannels = new ObservableCollection<SingelChannelContainerViewModel>();
            for (int i = 0; i < 10; i++)
            {
                BoxChannels.Add(new SingelChannelContainerViewModel(null, null
                                    , SelectedSystemDevice.ID,SelectedBoxType.ID, this));
            }
            SequencingService.SetCollectionSequence(BoxChannels);
        }

        /// <summary>
        /// Builds a probe that is not tied to a lab device, from the current selections.
        /// channelInfo is the slot name it will occupy.
        /// </summary>
        public TempFieldProbeView InitialVirtualProbe(string channelInfo = "")
        {
            TempFieldProbeView tempprobe = new TempFieldProbeView();
            if (IsTemperatureProbe)
            {
                // Temperature case: wire type is the selected RTD wire type, or 2 when the device
                // is not RTD. SelectedUnit and SelectedSubUUTType must both be set, because their
                // members are read.
                tempprobe.CorrectionValue = CorrectionValue.Copy();
                tempprobe.SystemDeviceTypeID = SelectedConfigurableDevice.ID;
                tempprobe.SupportBoxID = SelectedBoxType.ID;
                tempprobe.Unit = IsTemperatureProbe?SelectedUnit.Display:"%RH";
                tempprobe.WireType = IsRTDProbe?SelectedWireType.Value:2;
                tempprobe.ChannelInfo = channelInfo;
                tempprobe.SubTypeID = IsTemperatureProbe ? SelectedSubUUTType.UUTTypeID : -9999;
                tempprobe.IsVirtualProbe = true;
            }
            else
            {
                // Humidity case: the probe is a VirtualHumidityProbeView with unit "%RH" and wire
                // type 4. IsTemperatureProbe is false here, so SubTypeID comes out as -9999. The
                // range fields and output unit are then copied in.
                tempprobe = new VirtualHumidityProbeView();
                tempprobe.CorrectionValue = CorrectionValue.Copy();
                tempprobe.SystemDeviceTypeID = SelectedConfigurableDevice.ID;
                tempprobe.SupportBoxID = SelectedBoxType.ID;
                tempprobe.Unit = "%RH";
                tempprobe.WireType = 4;
                tempprobe.ChannelInfo = channelInfo;
                tempprobe.SubTypeID = IsTemperatureProbe ? SelectedSubUUTType.UUTTypeID : -9999;
                tempprobe.IsVirtualProbe = true;

                (tempprobe as VirtualHumidityProbeView).InputRangeLower = InputRangeLower;
                (tempprobe as VirtualHumidityProbeView).InputRangeUpper = InputRangeUpper;
                (tempprobe as VirtualHumidityProbeView).OutputRangeLower = OutputRangeLower;
                (tempprobe as VirtualHumidityProbeView).OutputRangeUpper = OutputRangeUpper;
                (tempprobe as VirtualHumidityProbeView).OutputUnit = OutputUnit;
            }

            return tempprobe;
        }

        /// <summary>
        /// Puts the stored probe views back into the freshly built channels. It does nothing when
        /// there are no probes, or when the first probe belongs to a box other than the selected
        /// one.
        /// </summary>
        public void AnalysisProbeViews()
        {
            if (ProbeViews == null || ProbeViews.Count == 0)
                return;
            if (ProbeViews.FirstOrDefault().SupportBoxID != SelectedBoxType.ID)
                return;

            try
            { 
                foreach (TempFieldProbeView item in ProbeViews)
                {
                    if (item.IsVirtualProbe)
                    {
                        TempFieldProbeView tempprobe = item.Copy();
                        if (IsTemperatureProbe)
                        {
                            // ChannelInfo is a 1-based channel number followed by the slot letter.
                            // "3A" gives wireAB "A" and channelIndex "3", so the probe goes to
                            // BoxChannels[2].SubAProbe.
                            string wireAB = item.ChannelInfo.LastOrDefault().ToString();
                            string channelIndex = item.ChannelInfo.Remove(item.ChannelInfo.Length - 1, 1);
                            // A probe that is not two-wire occupies the whole channel, so the B
                            // slot is cleared first.
                            if (item.WireType != 2)//非二线探头
                                BoxChannels[Convert.ToInt32(channelIndex) - 1].SubBProbe = null;
                            if (wireAB == "A")
                                BoxChannels[Convert.ToInt32(channelIndex) - 1].SubAProbe = tempprobe;
                            else
                                BoxChannels[Convert.ToInt32(channelIndex) - 1].SubBProbe = tempprobe;
                        }
                        else
                        {
                            // Humidity virtual probes are placed by parsing the whole ChannelInfo
                            // as the number, for example "5" goes to BoxChannels[4].SubAProbe,
                            // always in slot A.
                            BoxChannels[Convert.ToInt32(item.ChannelInfo) - 1].SubAProbe = tempprobe;
                        }

                        continue;
                    }

                    // Real probes without an ID or channel are skipped. The rest are rebuilt from
                    // a fresh lab-device lookup, with the target slot's own name as channel info.
                    if (string.IsNullOrEmpty(item.ID) || string.IsNullOrEmpty(item.ChannelInfo))
                        continue;

                    string wireAB2 = item.ChannelInfo.LastOrDefault().ToString();
                    string channelIndex2 = item.ChannelInfo.Remove(item.ChannelInfo.Length - 1, 1);
                    LabDevice tempLabDevice = LabDeviceDAO.GetLabDeviceByDeviceID(item.ID);

                    if (item.WireType != 2)//非二线探头
                            BoxChannels[Convert.ToInt32(channelIndex2) - 1].SubBProbe = null;

                    if (wireAB2 == "A")
                        BoxChannels[Convert.ToInt32(channelIndex2) - 1].SubAProbe
                            = new TempFieldProbeView(tempLabDevice, BoxChannels[Convert.ToInt32(channelIndex2) - 1].SubAName
                                , item.SupportBoxID);
                    else
                        BoxChannels[Convert.ToInt32(channelIndex2) - 1].SubBProbe
                            = new TempFieldProbeView(tempLabDevice, BoxChannels[Convert.ToInt32(channelIndex2) - 1].SubBName
                                , item.SupportBoxID);
                }
            }
            catch { }

            // A parse or index failure above is swallowed, so probes placed before it stay.
            // Refresh then rebuilds ProbeViews from whatever the channels now hold.
            Refresh();

        }

        /// <summary>
        /// Rebuilds ProbeViews from the channels, A before B in channel order, and assigns a new
        /// collection. With no channels, ProbeViews is left as it is.
        /// </summary>
        public void Refresh()
        {
            if (BoxChannels == null || BoxChannels.Count == 0)
                return;

            var tempcollection = new ObservableCollection<TempFieldProbeView>();
            foreach (SingelChannelContainerViewModel item in BoxChannels)
            {
                if(item.SubAProbe!=null)
                    tempcollection.Add(item.SubAProbe);
                if (item.SubBProbe != null)
                    tempcollection.Add(item.SubBProbe);
            }
            SequencingService.SetCollectionSequence(tempcollection);
            ProbeViews = new ObservableCollection<TempFieldProbeView>(tempcollection);
        }

        /// <summary>
        /// Restores the selectors from the first virtual probe in the solution.
        /// SelectedConfigurableDevice is set first because its setter rebuilds SubUUTTypeList,
        /// which the sub-type lookup then searches. ConfigurableDevices must already have been
        /// filled by the box selection.
        /// </summary>
        public void InitialVirtualProbeConfig(TempFieldProbeSolution probeSolution)
        {
            if (probeSolution != null && probeSolution.ProbesList.Any(t => t.IsVirtualProbe))
            {
                TempFieldProbeView virtualProbe = probeSolution.ProbesList.FirstOrDefault(t => t.IsVirtualProbe);
                SelectedConfigurableDevice = ConfigurableDevices.FirstOrDefault(t => t.ID == virtualProbe.SystemDeviceTypeID);
                SelectedWireType = WireTypeList.FirstOrDefault(t => t.Value == virtualProbe.WireType);
                SelectedUnit = TemperatureUnit.FirstOrDefault(t => t.Display == virtualProbe.Unit);
                SelectedSubUUTType = SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == virtualProbe.SubTypeID);
                CorrectionValue = virtualProbe.CorrectionValue;

                // Only humidity virtual probes carry ranges and an output unit; an output unit
                // missing from OutputUnitList becomes null.
                if (virtualProbe is VirtualHumidityProbeView)
                {
                    VirtualHumidityProbeView probe = virtualProbe as VirtualHumidityProbeView;
                    InputRangeLower = probe.InputRangeLower;
                    InputRangeUpper = probe.InputRangeUpper;
                    OutputRangeLower = probe.OutputRangeLower;
                    OutputRangeUpper = probe.OutputRangeUpper;
                    OutputUnit = OutputUnitList.FirstOrDefault(t => t == probe.OutputUnit);
                }
            }
            else
            {
                // With no solution, or no virtual probe in it, each selector takes the first entry
                // of its list.
                SelectedConfigurableDevice = ConfigurableDevices.FirstOrDefault();
                SelectedWireType = WireTypeList.FirstOrDefault();
                SelectedUnit= TemperatureUnit.FirstOrDefault();
            }

        }
        /// <summary>
        /// Creates the commands, with OK enabled only while IsCanSave holds. It loads the enabled
        /// devices, offers as system devices only those that support the temperature-field test,
        /// and lists the temperature box before the process box, so a new solution defaults to the
        /// temperature box.
        /// </summary>
        private NewTempFieldProbeSolutionViewModel()
        {
            OKCommand = new DelegateCommand(OK, () => { return IsCanSave; });
            CancelCommand = new DelegateCommand(Cancel);
            BrowseLabDeviceCommand = new DelegateCommand(BrowseLabDevice);
            DeleteProbeCommand = new DelegateCommand(DeleteProbe);
            FillFoolishModeCommand = new DelegateCommand(FillFoolishMode);
            EditProbeCorrectionValueCommand = new DelegateCommand(EditProbeCorrectionValue);
            SystemConfigurableDevice = DeviceDAO.GetEnableDevices();
            EnabledSystemConfigurableDevices
                = new ObservableCollection<ConfigurableDevice>(SystemConfigurableDevice.Where(t => { return SystemDeviceIDManager.IsSupportTempFieldTest(t.ID); }));
            BoxTypes = new ObservableCollection<DataCollectionBox>() { DataCollectionBox.TemperatureBox, DataCollectionBox.ProcessBox };

        }

        /// <summary>
        /// The dialog edits a copy, so cancelling leaves CorrectionValue untouched. On OK only the
        /// template is replaced; probes already placed keep their own copies.
        /// </summary>
        public void EditProbeCorrectionValue()
        {
            try
            {
                TempFieldProbeCorrectionValue correction = CorrectionValue.Copy();
                bool isTemperature = SelectedBoxType.ID == DataCollectionBox.TemperatureBox.ID;
                var viewmodel = new ProbeCorrectionEditViewModel(correction, isTemperature);
                var ret = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", viewmodel);

                if (ret.HasValue && ret.Value)
                {
                    CorrectionValue = viewmodel.CorrectionValue;
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Edit mode selects the stored device and box by ID, then loads and lays out the stored
        /// probes. New mode starts empty, with the first device and box. Both modes end by
        /// restoring the virtual-probe settings.
        /// </summary>
        public NewTempFieldProbeSolutionViewModel(TempFieldProbeSolution probeSolution): this()
        {
            if (probeSolution != null)
            {
                SelectedSystemDevice = EnabledSystemConfigurableDevices.FirstOrDefault(t => t.ID == probeSolution.SupportSystemDeveiceID);
                // Selecting the box rebuilds the channels and empties ProbeViews through Refresh,
                // so the stored list has to be assigned after this line, not before.
                SelectedBoxType = BoxTypes.FirstOrDefault(t => t.ID == probeSolution.SupportBoxID);
                ProbeSolution = probeSolution;
                ProbeViews = probeSolution.ProbesList;
                // AnalysisProbeViews replaces ProbeViews with a new collection rebuilt from the
                // channels, so from here on ProbeViews no longer refers to the same collection
                // instance as ProbeSolution.ProbesList.
                AnalysisProbeViews();
                Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_TEMPFIELD_EDITSOLUTION");
            }
            else
            {
                ProbeViews = new ObservableCollection<TempFieldProbeView>();
                SelectedSystemDevice = EnabledSystemConfigurableDevices.FirstOrDefault();
                SelectedBoxType = BoxTypes.FirstOrDefault();
                ProbeSolution = new TempFieldProbeSolution();
                Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_TEMPFIELD_NEWSOLUTION");
            }
            InitialVirtualProbeConfig(probeSolution);
        }

        #endregion

    }
}
