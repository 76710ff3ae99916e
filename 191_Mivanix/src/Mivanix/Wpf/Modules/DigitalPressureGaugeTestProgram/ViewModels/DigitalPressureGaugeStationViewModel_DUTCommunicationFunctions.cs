/*
 * Handlers for the station's DUT communication commands. Changing the DUT model recreates the
 * panel's working gauge instance on a background thread and saves the station's model as JSON in
 * the station INI file. The configuration command stops live reading on every station and shows a
 * dialog. On confirm, it applies the edited configs to each station's panel and rebuilds all
 * instances; on cancel, it reinitializes the reading devices. Connect only recreates this
 * station's instance.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Newtonsoft.Json;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels {
	public partial class DigitalPressureGaugeStationViewModel : PressureTestProgramStationViewModel {

		#region - Communication Properties -

		public IDelegateCommand CommDUTModelChangedCommand { private set; get; }
		public IDelegateCommand DUTCommunicationConfigCommand { private set; get; }
		public IDelegateCommand DUTCommunicationConnectCommand { private set; get; }

		public bool CanConfigCommunication {
			// Re-evaluated each time the command checks whether it can execute.
			get { return !TestProgramViewModel.IsCalibratingStatus(); }
		}
		#endregion

		void CommDUTModelChanged() {
			// Does nothing while the flag is cleared or the panel is not a digital pressure gauge
			// panel.
			if (IsTriggerModelChangedEvent && UUTPanel is DigitalPressureGaugeTestPanelViewModelBase pressureGaugeTestPanel) {
				// Instance creation runs on a background thread, so saving the settings below does
				// not wait for it, and the thread does not keep the process alive.
				Thread thread = new Thread(() => {
					pressureGaugeTestPanel.CreateWorkingDigitalPressureGaugeInstance();
				});
				thread.IsBackground = true;
				thread.Start();

				try {
					// Creates the settings collection on first use.
					if (DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs == null) DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs = new ObservableCollection<DigitalPressureGaugeCommunicationConfig>();
					// The entry for this station is found by name and updated, or added if
					// missing. The whole collection is then serialized and written to the
					// ConfigInfo key of the StationCommunicableConfig section.
					if (DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == Name) != null) {
						DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == Name).CommunicationDUTModel = (UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel;
						var configs = JsonConvert.SerializeObject(DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs);
						INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", configs);
					} else {
						DigitalPressureGaugeCommunicationConfig newConfig = new DigitalPressureGaugeCommunicationConfig() {
							StationName = Name,
							CommunicationDUTModel = (UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel
						};
						DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs.Add(newConfig);
						var configs = JsonConvert.SerializeObject(DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs);
						INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", configs);
					}
				} catch (Exception ex) {
					// Errors are logged and not rethrown.
					Cal2Logger.Instance.Exception(ex);
				}
			}
		}

		protected void DUTCommunicationConfig() {
			try {
				// Live reading is closed on all stations in parallel before the dialog opens. Each
				// station's failure is logged on its own, so one failure does not stop the others.
				TestProgramViewModel.TestProgramStations.AsParallel().ForAll((station) => {
					try {
						(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CloseReadUUTLiveData();
					} catch (Exception ex) {
						Cal2Logger.Instance.Exception(ex);
					}
				});

				// The dialog receives the current configs, the allowed DUT models and the pressure
				// station information.
				DigitalPressureGaugeCommunicationConfigViewModel viewmodel = new DigitalPressureGaugeCommunicationConfigViewModel(DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs,
					DigitalPressureGaugeStationSetting.Instance.ScopeOfCommunicableDUTModels, TestProgramViewModel.TestConfiguration.PressureStationInfomation);
				bool? flag = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_DigitalPressureGaugeDUTCommunicationConfigView", viewmodel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
				if (flag.HasValue && flag.Value) {
					// Stations with no config in the dialog result get a null config and the
					// unknown device model. The flag is cleared around these assignments so that
					// CommDUTModelChanged does nothing for this station meanwhile.
					foreach (var station in TestProgramViewModel.TestProgramStations) {
						(station as DigitalPressureGaugeStationViewModel).IsTriggerModelChangedEvent = false;
						var config = viewmodel.StationConfigList.FirstOrDefault((c) => { return c.StationName == station.Name; });
						if (config != null) {
							(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).DUTCommunicationConfig = config;
							(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel = config.CommunicationDUTModel;
						} else {
							(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).DUTCommunicationConfig = null;
							(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
						}
						(station as DigitalPressureGaugeStationViewModel).IsTriggerModelChangedEvent = true;
					}
					// The settings are replaced with a copy of the dialog's list. This method does
					// not write them to the INI file.
					DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs = new ObservableCollection<DigitalPressureGaugeCommunicationConfig>(viewmodel.StationConfigList);

					// Instances are recreated one station after another on a single background
					// thread, after every flag has been restored.
					Thread thread = new Thread(() => {
						foreach (var station in TestProgramViewModel.TestProgramStations) {
							(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CreateWorkingDigitalPressureGaugeInstance();
						}
					});
					thread.IsBackground = true;
					thread.Start();
				} else {
					// On cancel, reading devices are reinitialized in parallel to restore the live
					// reading closed above.
					TestProgramViewModel.TestProgramStations.AsParallel().ForAll((station) => {
						try {
							(station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).InitializeUUTReadingDevice();
						} catch (Exception ex) {
							Cal2Logger.Instance.Exception(ex);
						}
					});
				}
			} catch (Exception ex) {
				// Any failure in the overall flow is logged and not rethrown.
				Cal2Logger.Instance.Exception(ex);
			}
		}
		private void DUTCommunicationConnect() {
			// Does nothing unless the panel is a digital pressure gauge panel. Otherwise it only
			// recreates the instance on a background thread.
			var pressureGaugeTestPanel = UUTPanel as DigitalPressureGaugeTestPanelViewModelBase;
			if (pressureGaugeTestPanel != null) {
				Thread thread = new Thread(() => {
					pressureGaugeTestPanel.CreateWorkingDigitalPressureGaugeInstance();
				});
				thread.IsBackground = true;
				thread.Start();
			}
		}
	}
}
