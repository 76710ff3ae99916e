/*
 * Station view model for one digital pressure gauge test station. It fills in defaults for the
 * unit under test and a list of candidate resolutions, builds calibration profiles, and copies the
 * pressure sensor type between UUT records. It also binds a scanned gauge to the station's test
 * panel. A scan opens a selection dialog; the chosen device is released from any other station
 * that holds the same device, converted into a UUT, and attached to this panel as its working
 * gauge. The constructor wires three communication commands whose handlers are in the other
 * partial file, and that file uses the IsTriggerModelChangedEvent flag and StationConfigFilePath
 * declared here.
 */
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.JJG875_2019_ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Cal2.Wpf.Modules.UUT.Entities;
using Selbera.Comm.Devices;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Core;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;
using Cal2.Device.Base;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels {
	using UUT = Cal2.DomainModel.UUT;

	public partial class DigitalPressureGaugeStationViewModel : PressureTestProgramStationViewModel {

		#region - Constructor -

		/// <summary>
		/// Chains to the full constructor with no auto reader.
		/// </summary>
		public DigitalPressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram) : this(pressureTestProgram, null) {
		}

		/// <summary>
		/// While this is false, CommDUTModelChanged does nothing. DUTCommunicationConfig clears it
		/// while it sets panel models for every station, so those changes do not restart device
		/// instances or rewrite the config file one station at a time.
		/// </summary>
		public bool IsTriggerModelChangedEvent = true;

		public DigitalPressureGaugeStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
			: base(pressureTestProgram, autoReader) {
			AccuracyGradeCN = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;

			// Candidate resolutions, ordered coarsest first. InitializeUUTDefaultValue takes the
			// first entry (1), and OnRangeTextChanged picks an entry by comparing decimal places.
			ResolutionList = new List<Double>() {
				1, 0.1, 0.01, 0.001, 0.0001,0.00001
			};

			//Communication DUT functions
			CommDUTModelChangedCommand = new DelegateCommand(CommDUTModelChanged);
			// The configuration command is enabled only while the test program is not calibrating.
			DUTCommunicationConfigCommand = new DelegateCommand(DUTCommunicationConfig, () => CanConfigCommunication);
			DUTCommunicationConnectCommand = new DelegateCommand(DUTCommunicationConnect);
		}
		#endregion

		#region - Properties -

		/// <summary>
		/// The file name is appended directly to the configured folder path, with no separator
		/// added.
		/// </summary>
		public String StationConfigFilePath => Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalPressureGaugeStationConfig.ini";

		private List<Double> _ResolutionList;
		public List<Double> ResolutionList {
			get { return _ResolutionList; }
			set { SetPropertyValue(ref _ResolutionList, value); }
		}

		#endregion

		#region - Models operations -

		protected override void InitializeUUTDefaultValue(UUT uut) {
			base.InitializeUUTDefaultValue(uut);
			// Defaults the resolution to the first list entry (1) only when the UUT has none. An
			// existing resolution is kept.
			if (uut?.Resolution == null) uut.Resolution = ResolutionList?.FirstOrDefault();
		}

		/// <summary>
		/// Wraps the base profile in a digital pressure gauge profile. When the base returns null,
		/// the new profile gets fresh defaults: an empty range, symmetric point division, a set
		/// point count from global parameters, 2 negative points and 1 cycle. In both cases its
		/// test items are then initialized from the test configuration and the UUT.
		/// </summary>
		protected override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase CreateCalibrationProfile(UUT uut, Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile) {
			CalibrationProfileBase calProfile = base.CreateCalibrationProfile(uut, profile);
			// The cast with as yields null if CreateProfile returns something other than a
			// pressure profile, and that null is what the method returns.
			var result = DigitalPressureGaugeCalibrationProfile.CreateProfile(calProfile, TestProgramViewModel.TestConfiguration) as PressureCalibrationProfile;
			DigitalPressureGaugeCalibrationProfile dpgProfile = result as DigitalPressureGaugeCalibrationProfile;
			if (dpgProfile != null) {
				if (calProfile == null) {
					dpgProfile.Range = PressureRange.Empty;
					dpgProfile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
					dpgProfile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
					dpgProfile.NegativeSetPointNumber = 2;
					dpgProfile.Cycles = 1;
				}
				dpgProfile.InitializeTestItems(TestProgramViewModel.TestConfiguration, UUTBaseInfo.CreateInstance(uut));
			}
			return result;
		}

		protected override void ReplaceHiddenFields(UUT queryUUT) {
			base.ReplaceHiddenFields(queryUUT);
            // Besides the base hidden fields, the sensor type is always taken from the queried
            // UUT.
            UUT.PressureSensorType = queryUUT.PressureSensorType;
        }

        /// <summary>
        /// The sensor type is copied only when copyOtherInfo is set. When checkDutInfo is set, an
        /// Unknow sensor type is not copied; otherwise any value is copied. The base update runs
        /// after this, so it sees the new sensor type.
        /// </summary>
        public override void UpdateUUTInfo(UUT uut, Boolean checkDutInfo, Boolean copyOtherInfo, Boolean isAutoGenerateModel = true, Boolean isVerifyFieldAllowCopy = false) {
			if (uut != null) {
				if (checkDutInfo) {
					if (copyOtherInfo) {
                        if (uut.PressureSensorType != PressureSensorType.Unknow) {
							this.UUT.PressureSensorType = uut.PressureSensorType;
							
						}
					}
				} else {
					if (copyOtherInfo) {
						UUT.PressureSensorType = uut.PressureSensorType;
					}
				}
			}
			base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
		}

		/// <summary>
		/// A differing sensor type counts as a feature change, in addition to whatever the base
		/// checks.
		/// </summary>
		protected override Boolean IsUUTFeatureChanged(PressureTestProgramStationViewModel station, UUT newUUT) {
			return base.IsUUTFeatureChanged(station, newUUT)
				|| station.UUT.PressureSensorType != this.UUT.PressureSensorType;
		}

		#endregion Models operations

		#region - Scan Feature -
		/// <summary>
		/// Infers the resolution from the raw auto-reader text. The first ResolutionList entry
		/// whose formatted text has the same GetPointPlaces count as the reading becomes the UUT
		/// resolution. A negative count, or no matching entry, leaves the resolution unchanged.
		/// </summary>
		protected override void OnRangeTextChanged() {
			if (!String.IsNullOrEmpty(AutoReader?.OriginalReadingValue) && UUT != null) {
				int pointLength = DataConverter.GetPointPlaces(AutoReader.OriginalReadingValue);
				if (pointLength >= 0) {
					var resultResolution = ResolutionList.Where(t => DataConverter.GetPointPlaces(DataConverter.DoubleToICString(t)) == pointLength);
					if (resultResolution != null && resultResolution.Count() > 0) {
						UUT.Resolution = resultResolution.FirstOrDefault();
						RaisePropertyChanged("UUT");
					}
				}
			}
			// The base handling runs after the resolution is set.
			base.OnRangeTextChanged();

			// Once the range is valid but no profile data exists yet, the UUT panel is rebuilt.
			if (this.UUT.IsValialRange() && this.UUT.CalProfileData == null) {
				UpdateUUTPanel(null, true, true);
			}
		}

		protected override void ScanUUT() {
			ScanDigitalPressureGaugeViewModel viewmodel = new ScanDigitalPressureGaugeViewModel(TestProgramViewModel.UsingSolutionDevices, TestProgramViewModel.TestConfiguration.Configuration, false) {
				IsSingleSelect = true,
				IsShowSelectStation = false,
				IsStationMode = true
			};
			// Previous field-replacement info is cleared before the dialog opens.
			ClearDutInfoFieldReplaceInfos();
			bool? flag = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_ScanDigitalPressureGaugeView", viewmodel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
			// Only a confirmed dialog with a selected device changes the station.
			if (flag.HasValue && flag.Value && viewmodel.SelectedScanedDevice != null) {
				String mac = String.Empty;
				// For Zigbee, the MAC is the key in the wireless device's address list at the same
				// position as the selected device in the scanned list. This relies on both lists
				// being in the same order.
				if (viewmodel.SelectedScanedDevice.CommConfig.CommunicationMode == CommunicationMode.ZIGBEE) {
					var index = viewmodel.ScanedDeviceList.IndexOf(viewmodel.SelectedScanedDevice);
					mac = (viewmodel.SelectedScanedDevice.DeviceInfo.CommInstance.DeviceCommInstance as DPGW_Wireless).DeviceAddressList.Keys.ElementAt(index);
				}
				SetScanUUTToStation(viewmodel.SelectedScanedDevice, mac);
			}
		}

		/// <summary>
		/// Detaches the working gauge from whichever of the three panel types this station uses.
		/// Each type is checked separately.
		/// </summary>
		protected override void CloseScanUUTDevice() {
			//工作设备清空
			if (UUTPanel is DigitalPressureGaugeTestPanelViewModel dpgPanel) {
				dpgPanel.WorkingDigitalPressureGauge = null;
			}
			if (UUTPanel is JJG875_2019_DigitalPressureGaugeTestPanelViewModel jjg875_2019_dpgPanel) {
				jjg875_2019_dpgPanel.WorkingDigitalPressureGauge = null;
			}
			if (UUTPanel is ISO17025_DigitalPressureGaugeTestPanelViewModel iso17025_dpgPanel) {
				iso17025_dpgPanel.WorkingDigitalPressureGauge = null;
			}

		}
		#endregion Scan Feature


		#region - DUT Communication -

		#endregion

		#region clear info
		public override void ClearDataWhenFieldHidden() {
			// In DUT association mode, no fields are cleared.
			if (DUTAssociationMode) return;

			// The numbered fields are cleared when they are hidden or their global setting is not
			// in use. The fields below are cleared on visibility alone.
			if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing) {
				UUT.ConsignationNo = String.Empty;
			}
			if (!DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing) {
				UUT.SampleNo = string.Empty;
			}
			if (!DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing) {
				UUT.DUTNo = string.Empty;
			}
			if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing) {
				UUT.ReserveNoOne = string.Empty;
			}
			if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing) {
				UUT.ReserveNoTwo = string.Empty;
			}
			if (!DUTFiledSetting.Instance.CustomerVisibility) {
				// Both the free-text customer and the customer object are cleared.
				UUT.CustomerText = string.Empty;
				UUT.Customer = null;
			}
			if (!DUTFiledSetting.Instance.DUTNameVisibility) {
				UUT.Name = string.Empty;
			}
			if (!DUTFiledSetting.Instance.ManufacturerVisibility) {
				UUT.ManufacturerName = string.Empty;
			}
			if (!DUTFiledSetting.Instance.DUTModelVisibility) {
				UUT.Model = string.Empty;
			}
			if (!DUTFiledSetting.Instance.CalFeeVisibility) {
				UUT.CalFee = string.Empty;
			}
			if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility) {
				UUT.InstallLocation = string.Empty;
			}
			if (!DUTFiledSetting.Instance.DUTInstallModeVisibility) {
				UUT.InstallMode = string.Empty;
			}
			if (!DUTFiledSetting.Instance.ConnectionTypeVisibility) {
				UUT.ConnectionType = string.Empty;
			}
			if (!DUTFiledSetting.Instance.OtherInformationVisibility) {
				UUT.OtherInformation = string.Empty;
			}
		}
		#endregion

		//扫码设备给UUT的信息
		public bool SetScanUUTToStation(DigitalPressureGaugeScanedDevice scanedDevice, string mac) {
			// Returns true only when the panel and program types match one of the two pairs below.
			// Null scan info, a type mismatch or any exception returns false.
			try {
				//扫码内容转换
				DigitalPressureGaugeInfo dpgInfo = scanedDevice?.UUTInfo as DigitalPressureGaugeInfo;
				if (dpgInfo != null) {
					// The base panel pair is checked first, and a match returns before the
					// ISO17025 check runs.
					if (UUTPanel is DigitalPressureGaugeTestPanelViewModelBase dpgPanel && TestProgramViewModel is DigitalPressureGaugeTestProgramViewModelBase dpgVM) {
						//同一台设备在其他档位下不可用
						foreach (var station in TestProgramViewModel.TestProgramStations) {
							if (station.Name != Name && station.UUTPanel is DigitalPressureGaugeTestPanelViewModelBase dpgTeststation) {
								// Any other station already holding the same device loses its
								// working gauge, so one device is never attached to two stations.
								if (dpgVM.IsSameDevice(dpgTeststation, scanedDevice)) {
									dpgTeststation.WorkingDigitalPressureGauge = null;
								}
							}
						}
						// The scanned info is converted to a UUT and cloned before the query field
						// settings are applied to it.
						UUT uut = dpgInfo.ConvertToUUT().Clone();
						//应用查询信息
						ApplyQueryDutInfo(uut, TestProgramViewModel.GetQueryFieldSettings(), false);
						UUTFeatureInfoChanged(true);

						// The device info is assigned first, because the communication config is
						// then set through the panel's property.
						dpgPanel.WorkingDigitalPressureGauge = scanedDevice.DeviceInfo;
						dpgPanel.WorkingDigitalPressureGauge.CurrentCommunicationConfig = scanedDevice.CommConfig;
						dpgPanel.address = scanedDevice.DeviceInfo.CommInstance.DeviceAddress;
						// The MAC is written only when non-empty, so for non-Zigbee devices the
						// panel keeps its previous MAC.
						if (!String.IsNullOrEmpty(mac)) {
							dpgPanel.MAC = mac;
						}
						dpgPanel.IsUserCalibrationSupported = scanedDevice.IsSupportUserCalibration;
						dpgPanel.IsSupportsDirectWriteDataCalibration = scanedDevice.IsSupportDirectWriteCalibrationData;

						return true;
					}
					// The same steps for the ISO17025 panel and program pair.
					if (UUTPanel is ISO17025_DigitalPressureGaugeTestPanelViewModel iso17025_dpgPanel && TestProgramViewModel is ISO17025_GeneralTestProgramViewModel iso17025_dpgVM) {
						//同一台设备在其他档位下不可用
						foreach (var station in TestProgramViewModel.TestProgramStations) {
							if (station.Name != Name && station.UUTPanel is ISO17025_DigitalPressureGaugeTestPanelViewModel iso17025_dpgTeststation) {
								if (iso17025_dpgVM.IsSameDevice(iso17025_dpgTeststation, scanedDevice)) {
									iso17025_dpgTeststation.WorkingDigitalPressureGauge = null;
								}
							}
						}
						UUT uut = dpgInfo.ConvertToUUT().Clone();
						//应用查询信息
						ApplyQueryDutInfo(uut, TestProgramViewModel.GetQueryFieldSettings(), false);
						UUTFeatureInfoChanged(true);

						iso17025_dpgPanel.WorkingDigitalPressureGauge = scanedDevice.DeviceInfo;
						iso17025_dpgPanel.WorkingDigitalPressureGauge.CurrentCommunicationConfig = scanedDevice.CommConfig;
						iso17025_dpgPanel.address = scanedDevice.DeviceInfo.CommInstance.DeviceAddress;
						if (!String.IsNullOrEmpty(mac)) {
							iso17025_dpgPanel.MAC = mac;
						}
						iso17025_dpgPanel.IsUserCalibrationSupported = scanedDevice.IsSupportUserCalibration;
						iso17025_dpgPanel.IsSupportsDirectWriteDataCalibration = scanedDevice.IsSupportDirectWriteCalibrationData;

						return true;
					}
				}
			} catch { }
			// Reached on any failure or when no type pair matched.
			return false;
		}

	}
}
