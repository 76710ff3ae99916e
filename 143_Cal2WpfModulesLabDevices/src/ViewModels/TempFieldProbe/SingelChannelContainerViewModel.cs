/*
 * Models one channel of a temperature field probe solution, with two probe slots, A and B, each
 * holding a TempFieldProbeView. The slot setters enforce a wiring rule: storing a probe in A that
 * is not three-wire clears B, and such a probe offered to B is moved into A instead, so B only
 * ever receives three-wire probes. Every real slot change refreshes the owning solution view model
 * and drops that slot's cached LabDevice, which is reloaded from LabDeviceDAO by probe ID on the
 * next read. The public methods fill or edit slots through modal dialogs or through virtual probes
 * made by the solution.
 */
using System;
using System.Collections.Generic;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    public class SingelChannelContainerViewModel : ViewModel, ISequencedObject
    {
        /// <summary>
        /// Filled by MEF through [Import]; each method here that opens a dialog uses it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private int _sequenceNumber;
        /// <summary>
        /// Excluded from entity mapping. A change also raises notices for SequenceNumberString and
        /// IsEnabled, which are derived from it.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _sequenceNumber; }
            set
            {
                if (this.SetPropertyValue(ref _sequenceNumber, value, "SequenceNumber"))
                {
                    this.RaisePropertyChanged("SequenceNumberString");
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        public string SequenceNumberString
        {
            // Formatted as two digits with zero padding: 3 gives "03", 12 gives "12", and 123
            // keeps all three digits.
            get { return SequenceNumber.ToString(("D2"), CultureInfo.CurrentCulture); }
        }

        public SingelChannelContainerViewModel(TempFieldProbeView subADevice, TempFieldProbeView subBDevice, string supportDeviceID, string supportBoxID, NewTempFieldProbeSolutionViewModel solutionVM)
        {
            SubAProbe = subADevice;
            SubBProbe = subBDevice;
            SupportDeviceID = supportDeviceID;

            SupportBoxID = supportBoxID;
            SolutionViewModel = solutionVM;

            // Any box other than the process box counts as a temperature box, and this decides
            // slot naming and IsEnabled.
            IsTemperatureBox = supportBoxID != DataCollectionBox.ProcessBox.ID;
        }

        /// <summary>
        /// Temperature boxes add a suffix to slot A, so sequence 3 gives "03A", while a process box
        /// leaves it as "03". Slot B always gets the B suffix.
        /// </summary>
        public string SubAName
        {
            get
            {
                if (IsTemperatureBox)
                    return string.Format(CultureInfo.CurrentCulture, "{0}A", SequenceNumberString);
                return SequenceNumberString;
            }
        }
        public string SubBName
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}B", SequenceNumberString);
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Only the first channel of a process box is disabled; every temperature box
                // channel and every later process box channel stays enabled.
                if (!IsTemperatureBox && SequenceNumber == 1)
                    return false;
                return true;
            }
        }

        private bool _IsTemperatureBox;
        public bool IsTemperatureBox
        {
            get { return _IsTemperatureBox; }
            set
            {
                this.SetPropertyValue(ref _IsTemperatureBox, value, "IsTemperatureBox");
            }
        }

        private NewTempFieldProbeSolutionViewModel _SolutionViewModel;
        public NewTempFieldProbeSolutionViewModel SolutionViewModel
        {
            get { return _SolutionViewModel; }
            set
            {
                SetPropertyValue(ref _SolutionViewModel, value, "SolutionViewModel");
            }
        }

        private string _SupportDeviceID;
        public string SupportDeviceID
        {
            get { return _SupportDeviceID; }
            set
            {
                this.SetPropertyValue(ref _SupportDeviceID, value, "SupportDeviceID");
            }
        }

        private string _SupportBoxID;
        public string SupportBoxID
        {
            get { return _SupportBoxID; }
            set
            {
                this.SetPropertyValue(ref _SupportBoxID, value, "SupportBoxID");
            }
        }

        private LabDevice _SubAProbeDevice;
        public LabDevice SubAProbeDevice
        {
            get
            {
                // Lazy cache: the device is loaded from LabDeviceDAO on first read once slot A has
                // a probe with an ID. It stays null without such a probe, and the SubAProbe setter
                // resets it.
                if (_SubAProbeDevice == null)
                {
                    if (SubAProbe != null && !string.IsNullOrEmpty(SubAProbe.ID))
                        _SubAProbeDevice = LabDeviceDAO.GetLabDeviceByDeviceID(SubAProbe.ID);
                }
                return _SubAProbeDevice;
            }
        }

        private TempFieldProbeView _SubAProbe;
        public TempFieldProbeView SubAProbe
        {
            get { return _SubAProbe; }
            set
            {
                // Slot B is emptied before any probe that is not three-wire is stored in A, even
                // if A's value then turns out to be unchanged.
                if (value != null && value.WireType != WireType.ThreeWire)
                {
                    SubBProbe = null;
                }

                // Only an actual change refreshes the solution and drops the cached device; the
                // change notice makes bindings reload that device.
                if (SetPropertyValue(ref _SubAProbe, value, "SubAProbe"))
                {
                    this.SolutionViewModel.Refresh();

                    _SubAProbeDevice = null;
                    RaisePropertyChanged("SubAProbeDevice");
                }
            }
        }

        private LabDevice _SubBProbeDevice;
        public LabDevice SubBProbeDevice
        {
            get
            {
                // Same lazy load as SubAProbeDevice, keyed on slot B's probe ID and reset by the
                // SubBProbe setter.
                if (_SubBProbeDevice == null)
                {
                    if (SubBProbe != null && !string.IsNullOrEmpty(SubBProbe.ID))
                        _SubBProbeDevice = LabDeviceDAO.GetLabDeviceByDeviceID(SubBProbe.ID);
                }
                return _SubBProbeDevice;
            }
        }

        private TempFieldProbeView _SubBProbe;
        public TempFieldProbeView SubBProbe
        {
            get { return _SubBProbe; }
            set
            {
                // A probe that is not three-wire never stays in slot B: B is cleared, and the
                // probe is renamed with SubAName and moved into slot A. For example, in channel 02
                // of a temperature box, such a probe offered to B ends up in A as "02A".
                if (value != null && value.WireType != WireType.ThreeWire)
                {
                    if (SetPropertyValue(ref _SubBProbe, null, "SubBProbe"))
                    {
                        _SubBProbeDevice = null;
                        RaisePropertyChanged("SubBProbeDevice");
                    }
                    value.ChannelInfo = SubAName;
                    SubAProbe = value;
                }
                else
                {
                    // A three-wire probe, or null, is stored in B as given; only a real change
                    // refreshes the solution and clears the cache.
                    if (SetPropertyValue(ref _SubBProbe, value, "SubBProbe"))
                    {
                        this.SolutionViewModel.Refresh();

                        _SubBProbeDevice = null;
                        RaisePropertyChanged("SubBProbeDevice");
                    }
                }
            }
        }

        /// <summary>
        /// Opens the lab device editor on slot A's device, or on a blank device when A is empty or
        /// its ID is not found. The device type list is narrowed by box type: a process box offers
        /// wired humidity probes and a temperature box offers wired temperature probes. On a
        /// confirmed dialog, slot B is cleared and the saved device becomes slot A under SubAName.
        /// </summary>
        public void EditSubAProbe()
        {
            try
            {
                LabDevice d = new LabDevice() { IsDelete = false };
                if (SubAProbe != null)
                {
                    LabDevice a = LabDeviceDAO.GetLabDeviceByDeviceID(SubAProbe.ID);
                    if (a != null)
                        d = a;
                }
                NewLabDeviceViewModelV2 nvm = new NewLabDeviceViewModelV2(d);
                if (SupportBoxID == DataCollectionBox.ProcessBox.ID)
                    nvm.DeviceTypeList = new List<Cal2.Device.Base.DeviceType>() { Cal2.Device.Base.DeviceType.WiredHumidityProbe };
                else if (SupportBoxID == DataCollectionBox.TemperatureBox.ID)
                    nvm.DeviceTypeList = new List<Cal2.Device.Base.DeviceType>() { Cal2.Device.Base.DeviceType.WiredTemperatureProbe };
                // If the box matches neither ID, DeviceTypeList is left as the editor set it, and
                // the first entry of that list is preselected.
                nvm.SelectedDeviceType = nvm.DeviceTypeList.FirstOrDefault();
                nvm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", nvm);
                if (result.HasValue && result.Value)
                {
                    // The device is reloaded by DeviceID from LabDeviceDAO rather than taken from
                    // the dialog's own object.
                    TempFieldProbeView newDevice = new TempFieldProbeView(LabDeviceDAO.GetLabDeviceByDeviceID(nvm.NewLabDevice.DeviceID), SubAName, SupportBoxID);
                    SubBProbe = null;
                    SubAProbe = newDevice;
                }
            }
            catch (Exception e)
            {
                // Failures from the DAO or the dialogs go to the shared handler instead of
                // escaping the caller.
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Same editor flow for slot B, named with SubBName. Because the result goes through the
        /// SubBProbe setter, a saved probe that is not three-wire ends up in slot A.
        /// </summary>
        public void EditSubBProbe()
        {
            try
            {
                LabDevice d = new LabDevice() { IsDelete = false };
                if (SubBProbe != null)
                {
                    LabDevice a = LabDeviceDAO.GetLabDeviceByDeviceID(SubBProbe.ID);
                    d = a;
                }
                NewLabDeviceViewModelV2 nvm = new NewLabDeviceViewModelV2(d);
                if (SupportBoxID == DataCollectionBox.ProcessBox.ID)
                    nvm.DeviceTypeList = new List<Cal2.Device.Base.DeviceType>() { Cal2.Device.Base.DeviceType.WiredHumidityProbe };
                else if (SupportBoxID == DataCollectionBox.TemperatureBox.ID)
                    nvm.DeviceTypeList = new List<Cal2.Device.Base.DeviceType>() { Cal2.Device.Base.DeviceType.WiredTemperatureProbe };
                nvm.SelectedDeviceType = nvm.DeviceTypeList.FirstOrDefault();
                nvm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", nvm);
                if (result.HasValue && result.Value)
                {
                    SubBProbe = new TempFieldProbeView(LabDeviceDAO.GetLabDeviceByDeviceID(nvm.NewLabDevice.DeviceID), SubBName, SupportBoxID);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Lets the user pick an existing device in the probe manager dialog, which is owned by
        /// MyViewWindow. Slot A's current device, if found, is passed in as the initial collection.
        /// The category IDs offered depend on the box type: two for a temperature box, one for a
        /// process box, none otherwise. The chosen device is reloaded by ID and wrapped as slot A's
        /// probe.
        /// </summary>
        public void ImportLabDeviceToA()
        {
            try
            {
                var d = new ObservableCollection<LabDevice>();
                if (SubAProbe != null)
                {
                    LabDevice a = LabDeviceDAO.GetLabDeviceByDeviceID(SubAProbe.ID);
                    if (a != null)
                        d.Add(a);
                }
                List<string> categoryIdList = new List<string>();
                if (SupportBoxID == DataCollectionBox.TemperatureBox.ID)
                    categoryIdList = new List<string>() { "743E8BE3262545B780B17E054A417358", "E3F65B387F9C4BB18B5846A3870D5193" };
                else if (SupportBoxID == DataCollectionBox.ProcessBox.ID)
                    categoryIdList = new List<string>() { "CD5530E035D6464EB07084CB23A2DEBD" };
                ManageProbeViewModel managevm = new ManageProbeViewModel(d, categoryIdList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ManageProbeView", managevm, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    var selectedLabDevice = LabDeviceDAO.GetLabDeviceByDeviceID(managevm.SelectedLabDevice.DeviceID);
                    TempFieldProbeView newDevice = new TempFieldProbeView(selectedLabDevice, SubAName, SupportBoxID);
                    SubAProbe = newDevice;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Slot A gets a virtual probe that the solution view model builds under this channel's A
        /// name.
        /// </summary>
        public void CreateVirtualProbeToA()
        {
            try
            {
                SubAProbe = SolutionViewModel.InitialVirtualProbe(SubAName);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Same pick flow for slot B; the SubBProbe setter moves a chosen probe that is not
        /// three-wire into slot A.
        /// </summary>
        public void ImportLabDeviceToB()
        {
            try
            {
                var d = new ObservableCollection<LabDevice>();
                if (SubBProbe != null)
                {
                    LabDevice a = LabDeviceDAO.GetLabDeviceByDeviceID(SubBProbe.ID);
                    if (a != null)
                        d.Add(a);
                }
                List<string> categoryIdList = new List<string>();
                if (SupportBoxID == DataCollectionBox.TemperatureBox.ID)
                    categoryIdList = new List<string>() { "743E8BE3262545B780B17E054A417358", "E3F65B387F9C4BB18B5846A3870D5193" };
                else if (SupportBoxID == DataCollectionBox.ProcessBox.ID)
                    categoryIdList = new List<string>() { "CD5530E035D6464EB07084CB23A2DEBD" };
                ManageProbeViewModel managevm = new ManageProbeViewModel(d, categoryIdList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ManageProbeView", managevm, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    var selectedLabDevice = LabDeviceDAO.GetLabDeviceByDeviceID(managevm.SelectedLabDevice.DeviceID);
                    TempFieldProbeView newDevice = new TempFieldProbeView(selectedLabDevice, SubBName, SupportBoxID);
                    SubBProbe = newDevice;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// As for slot A, but the result passes the SubBProbe wiring check, so a virtual probe that
        /// is not three-wire is renamed and moved into slot A.
        /// </summary>
        public void CreateVirtualProbeToB()
        {
            try
            {
                SubBProbe = SolutionViewModel.InitialVirtualProbe(SubBName);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Opens the correction editor on the result of CorrectionValue.Copy() rather than on the
        /// probe's own value, and only a true dialog result writes the edited value back. The flag
        /// passed to the editor comes from the solution's selected box type, not from this
        /// channel's SupportBoxID. Slot A must hold a probe; otherwise the call ends in the
        /// exception handler.
        /// </summary>
        public void EditProbeACorrection()
        {
            try
            {
                TempFieldProbeCorrectionValue tmpValue = SubAProbe.CorrectionValue.Copy();
                ProbeCorrectionEditViewModel vm = new ProbeCorrectionEditViewModel(tmpValue, SolutionViewModel.SelectedBoxType.ID == DataCollectionBox.TemperatureBox.ID);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", vm);
                if (ret != null && (bool)ret)
                {
                    SubAProbe.CorrectionValue = vm.CorrectionValue;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Same flow for slot B, which must likewise hold a probe.
        /// </summary>
        public void EditProbeBCorrection()
        {
            try
            {
                TempFieldProbeCorrectionValue tmpValue = SubBProbe.CorrectionValue.Copy();
                ProbeCorrectionEditViewModel vm = new ProbeCorrectionEditViewModel(tmpValue, SolutionViewModel.SelectedBoxType.ID == DataCollectionBox.TemperatureBox.ID);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", vm);
                if (ret != null && (bool)ret)
                {
                    SubBProbe.CorrectionValue = vm.CorrectionValue;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }
    }
}
