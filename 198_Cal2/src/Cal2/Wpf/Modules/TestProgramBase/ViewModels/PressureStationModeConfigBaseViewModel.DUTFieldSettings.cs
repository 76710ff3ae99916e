/*
 * Handles the per-field settings of the pressure-station configuration view model. For each DUT
 * field it reads a visibility flag and a copy flag from an INI file, where a value in the station
 * section takes precedence over one in the common section. It then builds StationFieldConfig
 * objects and, on save, writes them back to the station section together with the global number
 * settings stored through SystemSetDAO. LoadDUTFiledSettings works field by field in three steps:
 * ReadDutFieldVisibility, then HideOptionFieldWhenListEmpty for the four option-list fields, then
 * the copy flag. After that it forces required number fields visible and calls the
 * SetGlobalDUTFiledSetting hook. The same part also holds the barcode-setting lookups, the
 * station-info dialog and the uniqueness-check multi-select list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.ViewModels;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public partial class PressureStationModeConfigBaseViewModel : ViewModel
    {
        /// <summary>
        /// Command handler for choosing a scan-result module; a parameter of any other type,
        /// including null, leaves CurrentScanResultModule unchanged.
        /// </summary>
        private void OnScanResultModuleChange(object param)
        {
            if (param is ScannerSoftModuleType)
            {
                CurrentScanResultModule = (ScannerSoftModuleType)param;
            }
        }

        /// <summary>
        /// Looks up the stored barcode setting matching barCodeSet and writes the stored record's
        /// NewID back into the caller's object through ref. When no record is found, it clears
        /// NewID and returns defaultDataSubType; otherwise the stored Value text is parsed into a
        /// ScannerDataSubType.
        /// </summary>
        private ScannerDataSubType GetBarCodeSetting_Content(ref SystemSet barCodeSet, ScannerDataSubType defaultDataSubType)
        {
            ScannerDataSubType result;
            SystemSet Result = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (Result == null)
            {
                // Clearing NewID here means barCodeSet never carries an id from an earlier lookup
                // when no stored record exists.
                barCodeSet.NewID = null;
                result = defaultDataSubType;
            }
            else
            {
                barCodeSet.NewID = Result.NewID;
                result = ScannerDataSubType.Parse(Result.Value);
            }
            return result;
        }

        /// <summary>
        /// Same lookup pattern as GetBarCodeSetting_Content, but yields the stored value as a bool;
        /// a missing record means false and a cleared NewID.
        /// </summary>
        private bool GetBarCodeSetting_IsSimpleQRContent(ref SystemSet barCodeSet)
        {
            bool result;
            SystemSet Result = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (Result == null)
            {
                barCodeSet.NewID = null;
                result = false;
            }
            else
            {
                barCodeSet.NewID = Result.NewID;
                result = Result.GetBoolValue();
            }
            return result;
        }

        /// <summary>
        /// Opens the station-info dialog on the current station list and applies its results only
        /// when the dialog returns true; a null or false result discards every edit made in the
        /// dialog.
        /// </summary>
        private void PressureStationInfoConfig()
        {
            PressureStationInfoSettingViewModel PressureStationInfoSettingVM = new PressureStationInfoSettingViewModel(this.PressureStationInfomation);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_PressureStationInfoSettingView", PressureStationInfoSettingVM, this.MyViewWindow);
            if (result != null && result.Value)
            {
                this.PressureStationInfomation = PressureStationInfoSettingVM.StationList;
                // Counts only enabled stations; for example, 4 stations with 3 marked IsEnable
                // give StationNumber 3.
                this.StationNumber = PressureStationInfoSettingVM.StationList.Where(station => station.IsEnable).ToList().Count;
                // OR-ing keeps the flag true once any dialog session reported a change, even if a
                // later session reports none.
                this.IsGeneralStationInfoChanged = this.IsGeneralStationInfoChanged || PressureStationInfoSettingVM.StationListChanged;
            }
        }

        /// <summary>
        /// Empty virtual hook; in this class DUT communication configuration does nothing unless a
        /// subclass overrides it.
        /// </summary>
        public virtual void DUTCommunicationConfig()
        {
        }

        /// <summary>
        /// Builds the multi-select list for the UUT uniqueness check from every number field that
        /// GlobalParam marks as in use, preselected with the value saved under
        /// Common/UUTUniquenessCheckSelectNO in the settings file.
        /// </summary>
        private void LoadUUTUniquenessCheckType()
        {
            // Reset first, so a missing or empty INI value gives an empty selection instead of
            // keeping the previous one.
            this.UUTUniquenessCheckSelectNO = string.Empty;
            string msResult = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Common", "UUTUniquenessCheckSelectNO");
            if (!string.IsNullOrEmpty(msResult))
            {
                this.UUTUniquenessCheckSelectNO = msResult;
            }
            // Each tuple carries the setting's Name twice and null as its third item; items are
            // added in a fixed order: factory, sample, consignation, DUT, reserve one, reserve
            // two.
            List<Tuple<string, string, object>> itemsCollection = new List<Tuple<string, string, object>>();
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
            {
                itemsCollection.Add(new Tuple<string, string, object>(GlobalParam.Instance.FactoryNoSetting.Name, GlobalParam.Instance.FactoryNoSetting.Name, null));
            }
            if (GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                itemsCollection.Add(new Tuple<string, string, object>(GlobalParam.Instance.SampleNoSetting.Name, GlobalParam.Instance.SampleNoSetting.Name, null));
            }
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                itemsCollection.Add(new Tuple<string, string, object>(GlobalParam.Instance.ConsignationNoSetting.Name, GlobalParam.Instance.ConsignationNoSetting.Name, null));
            }
            if (GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                itemsCollection.Add(new Tuple<string, string, object>(GlobalParam.Instance.DUTNoSetting.Name, GlobalParam.Instance.DUTNoSetting.Name, null));
            }
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                itemsCollection.Add(new Tuple<string, string, object>(GlobalParam.Instance.ReserveNoOneSetting.Name, GlobalParam.Instance.ReserveNoOneSetting.Name, null));
            }
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                itemsCollection.Add(new Tuple<string, string, object>(GlobalParam.Instance.ReserveNoTwoSetting.Name, GlobalParam.Instance.ReserveNoTwoSetting.Name, null));
            }
            // The saved selection string is passed unchanged; names that no longer match an added
            // item are left to MultiSelectComboBoxViewModel.
            this.UUTUniquenessCheckComboBoxViewModel = new MultiSelectComboBoxViewModel(itemsCollection, this.UUTUniquenessCheckSelectNO);
        }
        /// <summary>
        /// Reads the visibility flag of a DUT field, preferring the station setting over the common setting.
        /// </summary>
        /// <param name="fieldName">visibilititer key</param>
        /// <param name="visibleByDefault">if comman setting is visible, and no station setting visibility key，application the comman setting</param>
        /// <returns> setting visibility value</returns>
        private bool ReadDutFieldVisibility(string fieldName, bool visibleByDefault = true)
        {
            // Both sections are read for the same key, so that a station-specific value can
            // override the shared common value.
            string stationValue = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, fieldName);
            string commonValue = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, fieldName);
            // Station value wins when it is non-empty; the common value is used only when the
            // station value is empty and the common value is not. For example, station empty and
            // common "0" gives "0", while station "1" and common "0" gives "1". When both are
            // empty, the empty station value is kept.
            string effectiveValue = !string.IsNullOrEmpty(stationValue) || string.IsNullOrEmpty(commonValue)
                ? stationValue
                : commonValue;

            // With visibleByDefault true, only an exact "0" hides the field, so an empty or
            // unexpected value such as "2" shows it. With false, only an exact "1" shows it; for
            // example, an empty effective value with default false gives hidden.
            return visibleByDefault ? effectiveValue != "0" : effectiveValue == "1";
        }

        /// <summary>
        /// 当字段为”安装地点“,”安装方式“，”连接类型“，”其他信息“时，
        /// 需要判断对应的下拉列表是否存在选项，如果没有选项的话，该字段应该自动隐藏
        /// </summary>
        /// <param name="visibilityKey">被验证的字段，同DUT_FILED_STATION_SETTING_SECTION对应的选项的key</param>
        /// <param name="isVisible"> ReadDutFieldVisibility 读出来的可见置位</param>
        /// <returns></returns>
        private bool HideOptionFieldWhenListEmpty(string visibilityKey, bool isVisible)
        {
            // A field already hidden stays hidden without reading the INI file or any list.
            if (!isVisible) return false;
            string stationValue = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, visibilityKey);
            string commonValue = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_SETTING_SECTION, visibilityKey);
            // Repeats the precedence test of ReadDutFieldVisibility. When the flag came from the
            // station section, or from neither section, isVisible is returned unchanged. Only when
            // the common section supplied the value are the option lists checked.
            if (!string.IsNullOrEmpty(stationValue) || string.IsNullOrEmpty(commonValue)) return isVisible;
            switch (visibilityKey)
            {
                case "DUTInstallLocationVisibility":
                    ObservableCollection<string> installLocationList;
                    // The list comes back through an out parameter; a null list falls through to
                    // the break and the method returns false, and an empty list also returns
                    // false.
                    UUTDAO.GetInstallLocationList(out installLocationList);
                    if (installLocationList != null)
                    {
                        return installLocationList.Count > 0;
                    }
                    break;
                case "DUTInstallModeVisibility":
                    ObservableCollection<string> installModeList;
                    UUTDAO.GetInstallModeList(out installModeList);
                    if (installModeList != null)
                    {
                        return installModeList.Count > 0;
                    }
                    break;
                case "ConnectionTypeVisibility":
                    ObservableCollection<string> connectionTypeList = UUTDAO.GetConnectionTypeList();
                    if (connectionTypeList != null)
                    {
                        return connectionTypeList.Count > 0;
                    }
                    break;
                case "OtherInformationVisibility":
                    ObservableCollection<string> otherInformationList = UUTDAO.GetOtherInformationList();
                    if (otherInformationList != null)
                    {
                        return otherInformationList.Count > 0;
                    }
                    break;
                // Keys without an option list keep the visibility they were given.
                default:
                    return isVisible;
            }
            // Reached only when the matching option list came back null.
            return false;
        }

        /// <summary>
        /// Builds every field's StationFieldConfig from the INI file. A field's copy flag is true
        /// only when the field is visible and its station-section Copy key is not exactly "0". Copy
        /// keys are read only from the station section, so a missing key means copy is on.
        /// Consignation, sample and both reserve numbers also need their GlobalParam setting in use
        /// to be copied.
        /// </summary>
        protected virtual void LoadDUTFiledSettings()
        {
            // Fields read with a default of true are shown unless their key is "0"; the cal fee,
            // install location, install mode, connection type and other-information fields use
            // false and stay hidden unless their key is "1".
            bool isVisible_DUTCategory = this.ReadDutFieldVisibility("DUTCategoryVisibility", true);
            this.DUTCategoryFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_DUTCategory,
                IsCopy = isVisible_DUTCategory && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTCategoryCopy") != "0"
            };
            bool isVisible_DUTName = this.ReadDutFieldVisibility("DUTNameVisibility", true);
            this.DUTNameFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_DUTName,
                IsCopy = isVisible_DUTName && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNameCopy") != "0"
            };
            bool isVisible_Customer = this.ReadDutFieldVisibility("CustomerVisibility", true);
            this.CustomerFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_Customer,
                IsCopy = isVisible_Customer && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CustomerCopy") != "0"
            };
            bool isVisible_ConsignationNo = this.ReadDutFieldVisibility("ConsignationNoVisibility", true);
            this.ConsignationNoFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_ConsignationNo,
                IsCopy = isVisible_ConsignationNo && GlobalParam.Instance.ConsignationNoSetting.IsUsing && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConsignationNoCopy") != "0"
            };
            bool isVisible_DUTModel = this.ReadDutFieldVisibility("DUTModelVisibility", true);
            this.DUTModelFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_DUTModel,
                IsCopy = isVisible_DUTModel && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTModelCopy") != "0"
            };

            // The factory number has no visibility key read here; it starts visible, and only its
            // copy flag comes from the INI file.
            this.FactoryNoFieldConfig = new StationFieldConfig
            {
                IsVisible = true,
                IsCopy = INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "FactoryNoCopy") != "0"
            };
            bool isVisible_Manufacturer = this.ReadDutFieldVisibility("ManufacturerVisibility", true);
            this.ManufacturerFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_Manufacturer,
                IsCopy = isVisible_Manufacturer && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ManufacturerCopy") != "0"
            };
            // The service condition field is shown only when IsConSTSoftware is true; otherwise
            // the short-circuit skips the INI read and the copy flag is false too.
            bool isVisible_ServiceCondition = this.IsConSTSoftware && this.ReadDutFieldVisibility("ServiceConditionVisibility", true);
            this.ServiceConditionFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_ServiceCondition,
                IsCopy = isVisible_ServiceCondition && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ServiceConditionCopy") != "0"
            };

            bool isVisible_CalFee = this.ReadDutFieldVisibility("CalFeeVisibility", false);
            this.CalFeeFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_CalFee,
                IsCopy = isVisible_CalFee && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CalFeeCopy") != "0"
            };
            bool isVisible_DUTInstallLocation = this.ReadDutFieldVisibility("DUTInstallLocationVisibility", false);
            // The option-list check runs after the INI read, so a field whose common-section flag
            // turns it on is still hidden when its list has no entries.
            isVisible_DUTInstallLocation = HideOptionFieldWhenListEmpty("DUTInstallLocationVisibility", isVisible_DUTInstallLocation);
            this.DUTInstallLocationFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_DUTInstallLocation,
                IsCopy = isVisible_DUTInstallLocation && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallLocationCopy") != "0"
            };
            bool isVisible_DUTInstallMode = this.ReadDutFieldVisibility("DUTInstallModeVisibility", false);
            isVisible_DUTInstallMode = HideOptionFieldWhenListEmpty("DUTInstallModeVisibility", isVisible_DUTInstallMode);
            this.DUTInstallModeFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_DUTInstallMode,
                IsCopy = isVisible_DUTInstallMode && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallModeCopy") != "0"
            };
            bool isVisible_ConnectionType = this.ReadDutFieldVisibility("ConnectionTypeVisibility", false);
            isVisible_ConnectionType = HideOptionFieldWhenListEmpty("ConnectionTypeVisibility", isVisible_ConnectionType);
            this.ConnectionTypeFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_ConnectionType,
                IsCopy = isVisible_ConnectionType && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConnectionTypeCopy") != "0"
            };
            bool isVisible_OtherInformation = this.ReadDutFieldVisibility("OtherInformationVisibility", false);
            isVisible_OtherInformation = HideOptionFieldWhenListEmpty("OtherInformationVisibility", isVisible_OtherInformation);
            this.OtherInformationFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_OtherInformation,
                IsCopy = isVisible_OtherInformation && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "OtherInformationCopy") != "0"
            };
            bool isVisible_ReserveNoOne = this.ReadDutFieldVisibility("ReserveNoOneVisibility", true);
            this.ReserveNoOneFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_ReserveNoOne,
                IsCopy = isVisible_ReserveNoOne && GlobalParam.Instance.ReserveNoOneSetting.IsUsing && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoOneCopy") != "0"
            };
            bool isVisible_ReserveNoTwo = this.ReadDutFieldVisibility("ReserveNoTwoVisibility", true);
            this.ReserveNoTwoFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_ReserveNoTwo,
                IsCopy = isVisible_ReserveNoTwo && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoTwoCopy") != "0"
            };
            bool isVisible_SampleNo = this.ReadDutFieldVisibility("SampleNoVisibility", true);
            this.SampleNoFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_SampleNo,
                IsCopy = isVisible_SampleNo && GlobalParam.Instance.SampleNoSetting.IsUsing && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "SampleNoCopy") != "0"
            };
            bool isVisible_DUTNo = this.ReadDutFieldVisibility("DUTNoVisibility", true);
            this.DUTNoFieldConfig = new StationFieldConfig
            {
                IsVisible = isVisible_DUTNo,
                IsCopy = isVisible_DUTNo && INIFile.ReadINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNoCopy") != "0"
            };
            // These overrides run after the copy flags were computed and do not recompute them. A
            // field hidden by the INI file but forced visible here keeps IsCopy false; for
            // example, DUTNoVisibility "0" with the DUT number in use and necessary gives visible
            // with IsCopy false. The factory number needs only IsUsing, while the other numbers
            // need both IsUsing and IsNecessary.
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing) this.FactoryNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsNecessary) this.SampleNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsNecessary) this.ConsignationNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary) this.DUTNoFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary) this.ReserveNoOneFieldConfig.IsVisible = true;
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary) this.ReserveNoTwoFieldConfig.IsVisible = true;
            // The hook runs last, so overriding classes see the final field configs.
            this.SetGlobalDUTFiledSetting();
        }

        /// <summary>
        /// Writes each non-null field config to the station section only, as "1" or "0", then saves
        /// the six global number settings through SystemSetDAO. Because saved station values are
        /// non-empty, on the next load they override the common section. They also make
        /// HideOptionFieldWhenListEmpty skip its list check for those fields. Returns true when
        /// every step completes and false when an exception was caught.
        /// </summary>
        protected virtual bool SaveDUTFieldProfile()
        {
            try
            {
                if (this.DUTCategoryFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTCategoryVisibility", this.DUTCategoryFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTCategoryCopy", this.DUTCategoryFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.DUTNameFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNameVisibility", this.DUTNameFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNameCopy", this.DUTNameFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.CustomerFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CustomerVisibility", this.CustomerFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CustomerCopy", this.CustomerFieldConfig.IsCopy ? "1" : "0");
                }

                if (this.ConsignationNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConsignationNoVisibility", this.ConsignationNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConsignationNoCopy", this.ConsignationNoFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.DUTModelFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTModelVisibility", this.DUTModelFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTModelCopy", this.DUTModelFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.FactoryNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "FactoryNoVisibility", this.FactoryNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "FactoryNoCopy", this.FactoryNoFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.ManufacturerFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ManufacturerVisibility", this.ManufacturerFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ManufacturerCopy", this.ManufacturerFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.ServiceConditionFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ServiceConditionVisibility", this.ServiceConditionFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ServiceConditionCopy", this.ServiceConditionFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.CalFeeFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CalFeeVisibility", this.CalFeeFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "CalFeeCopy", this.CalFeeFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.DUTInstallLocationFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallLocationVisibility", this.DUTInstallLocationFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallLocationCopy", this.DUTInstallLocationFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.DUTInstallModeFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallModeVisibility", this.DUTInstallModeFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTInstallModeCopy", this.DUTInstallModeFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.ConnectionTypeFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConnectionTypeVisibility", this.ConnectionTypeFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ConnectionTypeCopy", this.ConnectionTypeFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.OtherInformationFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "OtherInformationVisibility", this.OtherInformationFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "OtherInformationCopy", this.OtherInformationFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.ReserveNoOneFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoOneVisibility", this.ReserveNoOneFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoOneCopy", this.ReserveNoOneFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.ReserveNoTwoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoTwoVisibility", this.ReserveNoTwoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "ReserveNoTwoCopy", this.ReserveNoTwoFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.SampleNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "SampleNoVisibility", this.SampleNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "SampleNoCopy", this.SampleNoFieldConfig.IsCopy ? "1" : "0");
                }
                if (this.DUTNoFieldConfig != null)
                {
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNoVisibility", this.DUTNoFieldConfig.IsVisible ? "1" : "0");
                    INIFile.WriteINIValue(DUT_FILED_SETTINGS_CONFIG_FILE_PATH, DUT_FILED_STATION_SETTING_SECTION, "DUTNoCopy", this.DUTNoFieldConfig.IsCopy ? "1" : "0");
                }
                // The hook is called after the INI writes and before the number settings are
                // stored.
                this.SetGlobalDUTFiledSetting();
                SystemSetDAO systemSetDAO = new SystemSetDAO(string.Empty, "CalSettings");
                List<NumberSetting> numberColl = new List<NumberSetting>()
                {
                    GlobalParam.Instance.ConsignationNoSetting,
                    GlobalParam.Instance.FactoryNoSetting,
                    GlobalParam.Instance.SampleNoSetting,
                    GlobalParam.Instance.ReserveNoOneSetting,
                    GlobalParam.Instance.ReserveNoTwoSetting,
                    GlobalParam.Instance.DUTNoSetting
                };
                // Each setting is stored as six keys formed from its DBName plus a fixed suffix,
                // in the "Global" scope; booleans are written as "1" or "0" and Rename is written
                // as its raw text.
                foreach (NumberSetting numberSetting in numberColl)
                {
                    if (numberSetting != null)
                    {
                        systemSetDAO.SetValue(string.Empty, "CalSettings", numberSetting.DBName + "IsUsing", "Global", numberSetting.IsUsing ? "1" : "0");
                        systemSetDAO.SetValue(string.Empty, "CalSettings", numberSetting.DBName + "IsNecessary", "Global", numberSetting.IsNecessary ? "1" : "0");
                        systemSetDAO.SetValue(string.Empty, "CalSettings", numberSetting.DBName + "IsRename", "Global", numberSetting.IsRename ? "1" : "0");
                        systemSetDAO.SetValue(string.Empty, "CalSettings", numberSetting.DBName + "Rename", "Global", numberSetting.Rename);
                        systemSetDAO.SetValue(string.Empty, "CalSettings", numberSetting.DBName + "IsMajor", "Global", numberSetting.IsMajor ? "1" : "0");
                        systemSetDAO.SetValue(string.Empty, "CalSettings", numberSetting.DBName + "IsUnique", "Global", numberSetting.IsUnique ? "1" : "0");
                    }
                    else
                    {
                        // A null entry only shows a message; the loop continues, Save still runs
                        // and the method still returns true.
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NUMBERSAVEFAILED"));
                    }
                }
                // Save is called once, after every entry has been set.
                systemSetDAO.Save();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the INI writes, the DAO or the message box ends here with
                // false; nothing in this method undoes values written before the failure.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Empty virtual hook, called at the end of LoadDUTFiledSettings and during
        /// SaveDUTFieldProfile, for subclasses that apply the field configs elsewhere.
        /// </summary>
        protected virtual void SetGlobalDUTFiledSetting()
        {
        }
    }
}
