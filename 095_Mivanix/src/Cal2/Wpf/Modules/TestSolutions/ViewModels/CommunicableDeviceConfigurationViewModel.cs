/*
 * Backs a dialog for picking which communicable devices under test to use for a chosen UUT type.
 * The type list and initial type come from the constructor. Setting SelectedUUTType replaces
 * CommunicableDUTDeviceList with the devices MeteorologicalDeviceHelper returns for that type, and
 * the constructor then marks those whose PrimaryKey is in the given key list. Select-all and
 * invert flip IsSelected on the listed devices. Confirm and exit close the dialog with true or
 * false, so the caller can tell which one was used.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    /// <summary>
    /// 收发器选择界面的ViewModel
    /// </summary>
    public class CommunicableDeviceConfigurationViewModel : ViewModel
    {
        #region Commands
        public IDelegateCommand ConfirmCommand { get; private set; }

        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand SelectedAllCommand { get; private set; }

        public IDelegateCommand InverseSelectedCommand { get; private set; }

        #endregion

        #region Properties
        public string View 
        { 
            get
            {
                return "Cal2UI_TestSolutions_CommunicableDeviceConfigurationView";
            }
        }

        private ObservableCollection<CommunicableDUTDeviceInfo> _CommunicableDUTDeviceList;
        public ObservableCollection<CommunicableDUTDeviceInfo> CommunicableDUTDeviceList
        {
            get { return _CommunicableDUTDeviceList; }
            set { SetPropertyValue(ref _CommunicableDUTDeviceList, value, () => CommunicableDUTDeviceList); }
        }

        private CommunicableDUTDeviceInfo _SelectedCommunicableDUTDevice;
        public CommunicableDUTDeviceInfo SelectedCommunicableDUTDevice
        {
            get { return _SelectedCommunicableDUTDevice; }
            set { SetPropertyValue(ref _SelectedCommunicableDUTDevice, value, () => SelectedCommunicableDUTDevice); }
        }

        private ObservableCollection<UUTType> _UUTTypeList;
        public ObservableCollection<UUTType> UUTTypeList 
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList); }
        }

        private UUTType _SelectedUUTType;
        public UUTType SelectedUUTType 
        { 
            get{ return _SelectedUUTType; }
            set
            {
                // UUTTypeChanged runs only when SetPropertyValue returns true, and it is what
                // rebuilds the device list for the new type.
                if (SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType))
                {
                    UUTTypeChanged();
                }
            }
        }

        #endregion

        #region Constructors
        public CommunicableDeviceConfigurationViewModel()
        {
            ConfirmCommand = new DelegateCommand(Confirm);
            ExitCommand = new DelegateCommand(Exit);
            SelectedAllCommand = new DelegateCommand(SelectedAll);
            InverseSelectedCommand = new DelegateCommand(InverseSelected);
        }

        /// <summary>
        /// 收发器选择界面的初始化
        /// </summary>
        public CommunicableDeviceConfigurationViewModel(List<string> primaryKeyList, List<UUTType> uutTypes, UUTType selectedUUTType)
            :this()
        {
            // With a null or empty type list nothing is assigned, so UUTTypeList, the selected
            // type and the device list all stay null.
            if (uutTypes != null && uutTypes.Count > 0)
            {
                UUTTypeList = new ObservableCollection<UUTType>(uutTypes);
                // Must come before the preselection below, because this assignment is what fills
                // CommunicableDUTDeviceList through UUTTypeChanged.
                SelectedUUTType = selectedUUTType;
                // The device list is still null here when the type is not one of the three handled
                // in UUTTypeChanged; then no keys are applied. Keys that match no device are
                // ignored.
                if (primaryKeyList != null && CommunicableDUTDeviceList != null)
                {
                    CommunicableDUTDeviceList.ToList().ForEach(t => { if (primaryKeyList.Contains(t.PrimaryKey)) t.IsSelected = true; });
                }
            }
        }
        #endregion

        #region Private Method

        private void SelectedAll()
        {
            if (CommunicableDUTDeviceList == null) return;
            // ToList copies only the references, so setting IsSelected changes the same device
            // objects the view shows.
            CommunicableDUTDeviceList.ToList().ForEach((device) => { device.IsSelected = true; });
        }

        private void InverseSelected()
        {
            if (CommunicableDUTDeviceList == null) return;
            // Each device flips on its own; for example selected, unselected, selected becomes
            // unselected, selected, unselected.
            CommunicableDUTDeviceList.ToList().ForEach(device => { device.IsSelected = !device.IsSelected; });
        }

        private void Confirm()
        {
            RaiseCloseRequest(true);
        }

        private void Exit()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// UUT类型发生变化时触发
        /// </summary>
        private void UUTTypeChanged()
        {
            // A type ID other than these three cases leaves the previous device list, and its
            // selections, in place.
            switch (SelectedUUTType.UUTTypeID)
            {
                case UUTTypeConstant.T_DIGITAL_THERMOMETER:    
                    {
                        CommunicableDUTDeviceList = new ObservableCollection<CommunicableDUTDeviceInfo>(MeteorologicalDeviceHelper.GetDigitalThermometer());
                        break;
                    }
                case UUTTypeConstant.TH_SENSOR:    
                    {
                        CommunicableDUTDeviceList = new ObservableCollection<CommunicableDUTDeviceInfo>(MeteorologicalDeviceHelper.GetHumiditySensor());
                        break;
                    }
                case UUTTypeConstant.TH_DEWPOINTMETER:    
                    {
                        CommunicableDUTDeviceList = new ObservableCollection<CommunicableDUTDeviceInfo>(MeteorologicalDeviceHelper.GetDewPointMeter());
                        break;
                    }
            }
        }
        #endregion
    }
}
