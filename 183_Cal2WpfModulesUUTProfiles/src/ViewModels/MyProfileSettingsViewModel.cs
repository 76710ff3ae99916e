/*
 * Edits the user's per-UUT-type profile settings: which industry-standard profile is the default
 * for each UUT type, which profiles are enabled, and which calibration items apply under each
 * service condition. LoadData pulls enabled profiles and saved settings from the DAOs, marks
 * default profiles, and builds two grouped views for binding. One view holds all profiles; the
 * other holds the JJG or ISO 17025 profiles that have calibration items. The
 * UUTConfigurationSelectedItem and SelectedServiceCondition setters together keep
 * CalibrationItemList filtered for the current pair. Save checks per-type rules, then writes
 * profiles, default settings and calibration item settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.ServiceRef;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Dongles.Client.Interfaces;
using System.Windows.Data;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Windows.Interop;
using Cal2.Wpf.Helpers;
namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    using Environment = System.Environment;
    [ExportViewModel("Cal2ModuleMyProfileSettingsViewVM")]
    public class MyProfileSettingsViewModel : ModuleViewModel
    {
        #region delegatecommand

        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// 重新载入配置
        /// </summary>
        public IDelegateCommand ReloadCommand { get; private set; }

        public IDelegateCommand UUTTypeSelectionChangedCommand { get; private set; }  

        public IDelegateCommand RefreshCommand { get; private set; }

        #endregion

        #region AR1703

        /// <summary>
        /// Each constructor call assigns this, so it points at the latest instance created.
        /// </summary>
        public static MyProfileSettingsViewModel Instance
        {
            get;
            private set;
        }

        private int _TabControlIndex = 0;

        /// <summary>
        /// 显示[默认工作式样设置]界面
        /// UC 调用此界面需要设置其值
        /// </summary>
        public int TabControlIndex
        {
            get { return _TabControlIndex; }
            set
            {
                SetPropertyValue(ref _TabControlIndex, value, () => this.TabControlIndex);
            }
        }
        #endregion

        #region fields
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        private UUTConfiguration _SelectedUUTConfiguration;
        private IndustryStandardProfileViewModel _SelectedIndustryStandardProfile;
        private ListCollectionView _GroupedUUTConfigurationList;
        private ListCollectionView _GroupedJJGUUTConfigurationList;
        private ObservableCollection<UUTConfiguration> _JJGUUTConfigurationList;
        private UUTConfiguration _UUTConfigurationSelectedItem;
        private ObservableCollection<ServiceConditionType> _ServiceConditionList;
        private ServiceConditionType _SelectedServiceCondition;
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        private bool _IsADTMode;
        #endregion

        #region properties
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set
            {
                SetPropertyValue(ref _UUTConfigurationList, value, () => this.UUTConfigurationList);
            }
        }

        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            set
            {
                SetPropertyValue(ref _SelectedUUTConfiguration, value, () => this.SelectedUUTConfiguration);
            }
        }

        public IndustryStandardProfileViewModel SelectedIndustryStandardProfile
        {
            get { return _SelectedIndustryStandardProfile; }
            set
            {
                SetPropertyValue(ref _SelectedIndustryStandardProfile, value, () => this.SelectedIndustryStandardProfile);
            }
        }

        public ListCollectionView GroupedUUTConfigurationList
        {
            get { return _GroupedUUTConfigurationList; }
            set
            {
                if (SetPropertyValue(ref _GroupedUUTConfigurationList, value, () => this.GroupedUUTConfigurationList))
                {
                }
            }
        }

        public ListCollectionView GroupedJJGUUTConfigurationList
        {
            get { return _GroupedJJGUUTConfigurationList; }
            set
            {
                SetPropertyValue(ref _GroupedJJGUUTConfigurationList, value, () => this.GroupedJJGUUTConfigurationList);
            }
        }

        public ObservableCollection<UUTConfiguration> JJGUUTConfigurationList
        {
            get { return _JJGUUTConfigurationList; }
            set
            {
                SetPropertyValue(ref _JJGUUTConfigurationList, value, () => this.JJGUUTConfigurationList);
            }
        }

        public UUTConfiguration UUTConfigurationSelectedItem
        {
            get { return _UUTConfigurationSelectedItem; }
            set
            {
                SetPropertyValue(ref _UUTConfigurationSelectedItem, value, () => this.UUTConfigurationSelectedItem);
                // The list is recomputed only when a service condition is already chosen. With a
                // null item or no condition, the previous CalibrationItemList stays as it is.
                if (value != null && value.CalibrationItemList != null && SelectedServiceCondition != null)
                    CalibrationItemList = new ObservableCollection<CalibrationItem>(value.CalibrationItemList.Where(t => t.ServiceCondition == SelectedServiceCondition));
            }
        }

        public ObservableCollection<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, () => this.ServiceConditionList);
            }
        }

        public ServiceConditionType SelectedServiceCondition
        {
            get { return _SelectedServiceCondition; }
            set
            {
                SetPropertyValue(ref _SelectedServiceCondition, value, () => this.SelectedServiceCondition);
                // Filtering reuses the current item, so changing the condition alone refreshes
                // CalibrationItemList to the items whose ServiceCondition equals the new value.
                if (UUTConfigurationSelectedItem != null && UUTConfigurationSelectedItem.CalibrationItemList != null)
                    CalibrationItemList = new ObservableCollection<CalibrationItem>(UUTConfigurationSelectedItem.CalibrationItemList.Where(t => t.ServiceCondition == value));
            }
        }

        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, () => this.CalibrationItemList);
            }
        }

        public bool IsADTMode
        {
            get { return _IsADTMode; }
            set
            {
                SetPropertyValue(ref _IsADTMode, value, () => this.IsADTMode);
            }
        }
        #endregion

        #region construct
        public MyProfileSettingsViewModel()
            : base()
        {
            // LoadData runs last, after the commands and Instance are set, so the lists are
            // populated when construction returns. RefreshCommand and Refresh call the same
            // LoadData.
            this.SaveCommand = new DelegateCommand(Save);
            this.ReloadCommand = new DelegateCommand(Reload);
            this.UUTTypeSelectionChangedCommand = new DelegateCommand(UUTTypeSelectionChanged);
            this.RefreshCommand = new DelegateCommand(LoadData);
            Instance = this;
            LoadData();
        }
        #endregion

        #region delegatecommand

        /// <summary>
        /// 保存设置
        /// </summary>
        private void Save()
        {

            // 汇总所有分类 
            GlobalParam.Instance.IndustryStandardSettings = new ObservableCollection<IndustryStandardSettings>();
            // These map each UUT type ID to how many of its profiles are default and how many are
            // enabled. The first profile of a type seeds the count with 0 or 1, and later ones add
            // 1 when their flag is set.
            var defaultIndustryStandards = new Dictionary<int, int>();
            var enableIndustryStandards = new Dictionary<int, int>();
            foreach (var uutProfile in UUTConfigurationList)
            {
                if (!defaultIndustryStandards.ContainsKey(uutProfile.UUTTypeID))
                {
                    defaultIndustryStandards.Add(uutProfile.UUTTypeID, uutProfile.IsDefaultProfile ? 1 : 0);
                }
                else
                {
                    if (uutProfile.IsDefaultProfile)
                        defaultIndustryStandards[uutProfile.UUTTypeID] += 1;
                }
                if (!enableIndustryStandards.ContainsKey(uutProfile.UUTTypeID))
                {
                    enableIndustryStandards.Add(uutProfile.UUTTypeID, uutProfile.IsUserEnable ? 1 : 0);
                }
                else
                {
                    if (uutProfile.IsUserEnable)
                        enableIndustryStandards[uutProfile.UUTTypeID] += 1;
                }
            }
            // Becomes true when any type has a default count other than exactly one. Example: type
            // 5 with profiles (default, not default) counts 1 and passes; type 7 with two defaults
            // counts 2 and sets the flag, as would a type with none.
            bool onlyOneDefault = false;
            foreach (var item in defaultIndustryStandards)
            {
                if (item.Value != 1)
                {
                    onlyOneDefault = true;
                    break;
                }
            }
            // Becomes true when some type has no enabled profile at all. Either flag blocks the
            // save.
            bool atleastOneEnable = false;
            foreach (var item in enableIndustryStandards)
            {
                if (item.Value == 0)
                {
                    atleastOneEnable = true;
                    break;
                }
            }
            // When a rule fails, the message lists each failed rule on its own line under a common
            // heading, and no DAO is called.
            if (onlyOneDefault || atleastOneEnable)
            {
                string resultstring = (onlyOneDefault ? LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ONEUUTTYPECORRESPONDONEDEFAULTNORM") + Environment.NewLine : "");
                resultstring += (atleastOneEnable ? LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ONEUUTTYPEENABLEATLEASTONENORM") + Environment.NewLine : "");
                if (resultstring.Length > 0)
                {
                    resultstring = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UNABLETOSAVECONFIGANDBECAUSE") + Environment.NewLine + resultstring;
                }
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            resultstring);

            }
            else
            {

                // A default profile must also be enabled. The first default profile found that is
                // not enabled aborts the save and shows its name, before any database write.
                foreach (var profile in this.UUTConfigurationList)
                {
                    if (profile.IsDefaultProfile)
                    {
                        if (!profile.IsUserEnable)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_YOURSELECT") + profile.Name + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DEFAULTCONFIGISNOTENABLEANDCANNOESAVE"));
                            return;
                        }
                    }
                }
                // Settings are rebuilt from scratch with one entry per default profile, mapping
                // its UUT type ID to the profile ID. The count check above means each type
                // contributes exactly one entry.
                GlobalParam.Instance.IndustryStandardSettings = new ObservableCollection<IndustryStandardSettings>();
                foreach (var profile in this.UUTConfigurationList)
                {
                    if (profile.IsDefaultProfile)
                    {
                        var model = new IndustryStandardSettings
                        {
                            UUTTypeID = profile.UUTTypeID,
                            DefaultIndustryStandardID = profile.ID
                        };
                        GlobalParam.Instance.IndustryStandardSettings.Add(model);
                    }
                }
                // 更新至数据库
                UUTProfileDAO.Update(UUTConfigurationList);
                // Writes the default map just rebuilt in GlobalParam, then the calibration item
                // settings of the profiles in the standard-filtered list. The success message
                // follows all of the writes.
                GlobalParamDAO.SaveIndustryStandardSettings();
                GlobalParamDAO.SaveCalibrationItemsSetting(JJGUUTConfigurationList);
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                                     LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVESUCCESSFULLY"));
                // A log entry is added only when system logging is on globally. It records the
                // module, view and an edit-event text, with the last two fields empty.
                if (GlobalParam.Instance.IsRecordSystemLog)
                {
                    //记录操作
                    SystemLog tempLog = new SystemLog();
                    string strModuleNane = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                    string strViewFormName = LanguageHelper.Instance.GetString("MODULE_MYPROFILESETTINGSVIEW");
                    string strEventDescription = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD");
                    tempLog = SystemLog.CreateLog(strModuleNane, strViewFormName, strEventDescription, "", "");

                    SystemLogDAO sl = new SystemLogDAO();
                    sl.AddLog(tempLog);
                }

            }

        }

        /// <summary>
        /// 重新载入配置
        /// </summary>
        private void Reload()
        {
            // Reloads every list from storage, so unsaved edits in the lists are replaced, and
            // then informs the user.
            LoadData();
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CONFIGHASBEENRELOADED"));
        }

        /// <summary>
        /// Swaps the service-condition list when the selected UUT type changes. Locomotive pressure
        /// gauges get their own list and keep the current condition. Other types get the general
        /// list, and a selected snap-check condition is moved to the first entry, whose setter
        /// refilters CalibrationItemList.
        /// </summary>
        private void UUTTypeSelectionChanged()
        {

            if (UUTConfigurationSelectedItem != null && UUTConfigurationSelectedItem.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                //can not create snap check file.
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType_Locomotive());
            }
            else
            {
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType());
                if (SelectedServiceCondition == ServiceConditionType.SnapCheckCalibration)
                {
                    SelectedServiceCondition = ServiceConditionList.FirstOrDefault();
                }

            }
        }

        #endregion

        #region method

        /// <summary>
        /// Public entry to the same reload as RefreshCommand, without the message that Reload
        /// shows.
        /// </summary>
        public void Refresh()
        {
            LoadData();
        }

        /// <summary>
        /// 搜集数据
        /// </summary>
        private void LoadData()
        {
            // Settings load first because IsDefaultProfile is derived from them further down.
            GlobalParamDAO.LoadIndustryStandardSettings();
            var uutConfigurationList1 = UUTProfileDAO.GetEnableProfiles();
            UUTConfigurationList = new ObservableCollection<UUTConfiguration>();
            // Walks backwards, so UUTConfigurationList holds the enabled profiles in reverse
            // order. Profiles whose CurrentUUTType is null are skipped, which leaves every profile
            // with a UUT type for the sorting below.
            for (int i = uutConfigurationList1.Count - 1; i >= 0; i--)
            {
                if (uutConfigurationList1[i].CurrentUUTType != null)
                {
                    UUTConfigurationList.Add(uutConfigurationList1[i]);
                }
            }
            SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault();
            SequencingService.SetCollectionSequence(UUTConfigurationList);

            foreach (var uutProfile in UUTConfigurationList)
            {
                // A profile counts as default when a loaded setting pairs its UUT type ID with its
                // own ID.
                var industryStandardSetting = GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(t => t.UUTTypeID == uutProfile.UUTTypeID && t.DefaultIndustryStandardID == uutProfile.ID);
                uutProfile.IsDefaultProfile = industryStandardSetting != null;
            }
            // The grouped view wraps a copy sorted by UUTClassID and grouped by classification
            // name. Adding or removing items in UUTConfigurationList does not reach that view,
            // although the profile objects are shared. Position -1 leaves no current row.
            var UUTConfigurationListview = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.OrderBy(t => t.UUTClassID));

            GroupedUUTConfigurationList = new ListCollectionView(UUTConfigurationListview);
            GroupedUUTConfigurationList.MoveCurrentToPosition(-1);
            GroupedUUTConfigurationList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
            // In ADT mode the calibration-item list keeps only ISO 17025 profiles, and otherwise
            // only JJG profiles. JJGUUTConfigurationList holds whichever set applies.
            IsADTMode = ACalProductInfo.Company == CompanyName.ADT;
            if (ACalProductInfo.Company == CompanyName.ADT)
            {
                var iso17025 = MetrologyBase.IndustryStandardType.ISO17025.TypeID;
                JJGUUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.Where(t => t.StandardType.TypeID == iso17025));
            }
            else
            {
                var jjg = MetrologyBase.IndustryStandardType.JJG.TypeID;
                JJGUUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.Where(t => t.StandardType.TypeID == jjg));
            }
            // A non-empty list is sorted by UUT type ID and has its calibration items loaded. The
            // first profile with any calibration item then becomes the selected item. With an
            // empty list, the selected item keeps the value from the previous load.
            if (JJGUUTConfigurationList.Count != 0)
            {
                JJGUUTConfigurationList = new ObservableCollection<UUTConfiguration>(JJGUUTConfigurationList.OrderBy(t => t.CurrentUUTType.UUTTypeID));
                GlobalParamDAO.LoadCalibrationItemsSetting(JJGUUTConfigurationList);
                UUTConfigurationSelectedItem = JJGUUTConfigurationList.FirstOrDefault(t => t.CalibrationItemList != null && t.CalibrationItemList.Count != 0);

            }

            // This is the same choice as UUTTypeSelectionChanged. Picking the first condition
            // afterwards runs its setter, which fills CalibrationItemList for the item selected
            // above.
            if (UUTConfigurationSelectedItem != null && UUTConfigurationSelectedItem.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType_Locomotive());
            }
            else
            {
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType());
            }
            SelectedServiceCondition = ServiceConditionList.FirstOrDefault();
            var groupedJJGUUTConfigurationListview = CollectionViewSource.GetDefaultView(JJGUUTConfigurationList);
            // Clearing first keeps a single group description on the collection's default view.
            groupedJJGUUTConfigurationListview.GroupDescriptions.Clear();
            groupedJJGUUTConfigurationListview.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
            // The bound view is built over a separate list holding only profiles that have
            // calibration items. Profiles without items never appear in it, while the shared
            // objects still reach SaveCalibrationItemsSetting through JJGUUTConfigurationList.
            GroupedJJGUUTConfigurationList = new ListCollectionView(JJGUUTConfigurationList.Where(t => t.CalibrationItemList != null && t.CalibrationItemList.Count > 0).ToList());
            GroupedJJGUUTConfigurationList.MoveCurrentToPosition(-1);
            GroupedJJGUUTConfigurationList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
        }

        #endregion
    }
}
