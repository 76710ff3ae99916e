/*
 * View model for a dialog that assigns each UUT test panel a pressure multiplex switch device
 * index and channel number. The constructor wires the commands and reads panel image keys and the
 * wiring-diagram flag from the program base view model. Refresh passes this instance to the load
 * event's subscribers, then raises the view refresh event and recomputes whether configuration is
 * possible. AutoConfig fills the panels in order, six channels per device, and ResetConfig zeroes
 * every assignment. OK and Cancel only raise a close request with true or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Threading;
using Cal2.Wpf.ModuleBase.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class PressureMultiplexSwitchChannelsSettingViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand AutoConfigCommand { get; private set; }
        public IDelegateCommand ResetConfigCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Subscribers receive this view model; the Refresh command can execute only while this
        /// event has at least one subscriber.
        /// </summary>
        public event Action<PressureMultiplexSwitchChannelsSettingViewModel> RefreshLoadAllPressureMultiplexSwitchsEvent;
        public event Action RefreshViewControlEvent;


        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue<string>(ref _Title, value, "Title"); }
        }

        private ObservableCollection<UUTTestPanelViewModelBase> _UUTPanelList;
        public ObservableCollection<UUTTestPanelViewModelBase> UUTPanelList
        {
            get { return _UUTPanelList; }
            set { SetPropertyValue(ref _UUTPanelList, value, "UUTPanelList"); }
        }

        private bool _IsShowWiringDiagram = true;
        public bool IsShowWiringDiagram
        {
            get { return _IsShowWiringDiagram; }
            set { SetPropertyValue(ref _IsShowWiringDiagram, value, () => IsShowWiringDiagram); }
        }

        private List<ConfigurableDevice> _AllPressureMultiplexSwitchs;
        public List<ConfigurableDevice> AllPressureMultiplexSwitchs
        {
            get { return _AllPressureMultiplexSwitchs; }
            set
            {
                SetPropertyValue(ref _AllPressureMultiplexSwitchs, value, () => AllPressureMultiplexSwitchs);
                // Recomputed whenever the list is replaced, so a null or empty list disables
                // configuration.
                ConfigButtonEnable = (AllPressureMultiplexSwitchs != null && AllPressureMultiplexSwitchs.Count != 0);
            }
        }

        private bool _IsWaittingStatus;
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus); }
        }

        private bool _ConfigButtonEnable;
        public bool ConfigButtonEnable
        {
            get { return _ConfigButtonEnable; }
            set { SetPropertyValue(ref _ConfigButtonEnable, value, () => ConfigButtonEnable); }
        }

        public string RearPanelImageNameKey { get; set; }
        public string FrontPanelImageNameKey { get; set; }

        public PressureMultiplexSwitchChannelsSettingViewModel(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList, PressureTestProgramBaseViewModel programbaseVM)
        {
            this.OKCommand = new DelegateCommand(Save);
            this.RefreshCommand = new DelegateCommand(Refresh, () => this.RefreshLoadAllPressureMultiplexSwitchsEvent != null);
            this.AutoConfigCommand = new DelegateCommand(AutoConfig);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.ResetConfigCommand = new DelegateCommand(ResetConfig);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_BOARDSETTINGS");
            this.UUTPanelList = uutPanelList;
            // The switch list has not been set yet at this point, so this always sets
            // ConfigButtonEnable to false.
            ConfigButtonEnable = (AllPressureMultiplexSwitchs != null && AllPressureMultiplexSwitchs.Count != 0);
            InitFlipView( programbaseVM);
        }
        /// <summary>
        /// Each source value is checked for null separately, so a missing multimeter or test
        /// configuration leaves its image key null, and a null programbaseVM keeps the wiring
        /// diagram shown by default.
        /// </summary>
        private void InitFlipView( PressureTestProgramBaseViewModel programbaseVM)
        {
            if (programbaseVM != null)
            {
                if (programbaseVM.WorkingMultimeter != null)
                    RearPanelImageNameKey = programbaseVM.WorkingMultimeter.ID;
                if (programbaseVM.TestConfiguration != null)
                    FrontPanelImageNameKey = programbaseVM.TestConfiguration.UUTType.UUTTypeID.ToString();
                IsShowWiringDiagram = programbaseVM.EnabledPressureMultiplexSwitch;
            }
        }
        private void Save()
        {
            // Nothing is copied back here: AutoConfig and ResetConfig edit the panel view models
            // in the passed-in collection directly.
            this.RaiseCloseRequest(true);
        }
        private void Refresh()
        {
            // The new thread only queues the work through DispatcherBeginInvoke, so the handlers
            // and property changes below run in that dispatched callback rather than on this
            // thread.
            Thread action = new Thread(new ThreadStart(() =>
            {
                this.DispatcherBeginInvoke(() =>
                {
                    try
                    {
                        IsWaittingStatus = true;
                        RefreshLoadAllPressureMultiplexSwitchsEvent?.Invoke(this);

                        RefreshViewControlEvent?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        // An exception from a handler is passed to ExceptionHelper instead of
                        // escaping the dispatched callback.
                        ExceptionHelper.HandleException(ex);
                    }
                    finally
                    {
                        // This runs even after a failure. The enable flag is recomputed because a
                        // handler may change the list's contents in place, which does not go
                        // through the setter.
                        IsWaittingStatus = false;
                        ConfigButtonEnable = (AllPressureMultiplexSwitchs != null && AllPressureMultiplexSwitchs.Count != 0);
                    }
                });
            }));
            // As a background thread, it does not keep the process alive on shutdown.
            action.IsBackground = true;
            action.Start();
        }
        /// <summary>
        /// For example, with 14 panels and 2 switches, panels 0–5 get device 1 with channels 1–6
        /// and panels 6–11 get device 2 with channels 1–6. At panel 12 the device index becomes 3,
        /// which exceeds the count, so the loop stops and panels 12–13 keep their earlier values.
        /// </summary>
        private void AutoConfig()
        {
            int deviceIndex = 1;
            int channelNum = 1;
            for (int i = 0; i < UUTPanelList.Count; i++)
            {
                // The rollover is checked before assigning, so channel 7 is never written and the
                // next device starts again at channel 1.
                if (channelNum > 6)
                {
                    deviceIndex += 1;
                    channelNum = 1;
                }

                if (deviceIndex <= this.AllPressureMultiplexSwitchs.Count)
                {
                    UUTPanelList[i].DeviceIndex = deviceIndex;
                    UUTPanelList[i].ChannelNum = channelNum++;
                }
                else
                    break;
            }
        }

        private void ResetConfig()
        {
            for (int i = 0; i < UUTPanelList.Count; i++)
            {
                UUTPanelList[i].DeviceIndex = 0;
                UUTPanelList[i].ChannelNum = 0;
            }
        }

        private void Cancel()
        {
            // Edits already made to the panels are not undone here.
            this.RaiseCloseRequest(false);
        }

    }
}
