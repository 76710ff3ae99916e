/*
 * Backs a dialog that creates or edits a UUT profile (UUTConfiguration). The constructor decides
 * between new and edit by checking whether the profile's ID is empty. It then fills the lookup
 * lists and either picks the first entry of each list or copies the profile's stored values and
 * selections into the view-model's properties. The user edits those properties through bindings,
 * and OKCommand runs Save. Save writes them back onto the same Profile object, persists it through
 * UUTProfileDAO and asks the view to close on success. Save mutates the instance passed to the
 * constructor before persisting, so those changes remain on it even when the save fails.
 */
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows;
using Cal2.MetrologyBase;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    public class NewUUTProfileViewModel : ViewModel
    {
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue(ref this._title, value, () => this.Title);
            }
        }
        private string _title;

        public IDelegateCommand OKCommand { get; private set; }        
        public IDelegateCommand SelectDeviceCommand { get; private set; }
        public IDelegateCommand BrowseCommand { get; private set; }

        public UUTConfiguration Profile
        {
            get { return _Profile; }
            set { SetPropertyValue(ref _Profile, value, () => this.Profile); }
        }
        private UUTConfiguration _Profile;
        public string ProfileName
        {
            get { return _ProfileName; }
            set { SetPropertyValue(ref _ProfileName, value, () => this.ProfileName); }
        }
        private string _ProfileName;

        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => this.Description); }
        }
        private string _Description;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => this.IsEnable); }
        }
        private bool _IsEnable;
        public bool IsUserEnable
        {
            get { return _IsUserEnable; }
            set { SetPropertyValue(ref _IsUserEnable, value, () => this.IsUserEnable); }
        }      
        private bool _IsUserEnable;
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, () => this.IsNew); }
        }
        private bool _IsNew;
        /// <summary>
        /// Gates OKCommand: only a null or empty ProfileName disables saving, so a name made only
        /// of spaces still passes.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (string.IsNullOrEmpty(ProfileName))
                {
                    return false;
                }

                return true;
            }
        }
        public ObservableCollection<IndustryStandardType> IndustryStandardTypeList
        {
            get { return _IndustryStandardTypeList; }
            set { SetPropertyValue(ref _IndustryStandardTypeList, value, () => this.IndustryStandardTypeList); }
        }
        private ObservableCollection<IndustryStandardType> _IndustryStandardTypeList;
        public IndustryStandardType SelectedStandardType
        {
            get { return _SelectedStandardType; }
            set { SetPropertyValue(ref _SelectedStandardType, value, () => this.SelectedStandardType); }
        }
        private IndustryStandardType _SelectedStandardType;

        /// <summary>
        /// Holds the norms shown as checkable items. A norm's IsChecked flag, not a separate
        /// selection property, decides whether Save attaches it to the profile.
        /// </summary>
        public ObservableCollection<IndustryNorm> IndustryNormList
        {
            get { return _IndustryNormList; }
            set { SetPropertyValue(ref _IndustryNormList, value, () => this.IndustryNormList); }
        }
        private ObservableCollection<IndustryNorm> _IndustryNormList;

        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value, () => this.BusinessTypeList); }
        }
        private ObservableCollection<BusinessType> _BusinessTypeList;

        public BusinessType SelectedBusinessType
        {
            get { return _SelectedBusinessType; }
            set { SetPropertyValue(ref _SelectedBusinessType, value, () => this.SelectedBusinessType); }
        }
        private BusinessType _SelectedBusinessType;

        public ObservableCollection<TestProgramDefinition> TestProgramDefinitionList
        {
            get { return _TestProgramDefinitionList; }
            set { SetPropertyValue(ref _TestProgramDefinitionList, value, () => this.TestProgramDefinitionList); }
        }
        private ObservableCollection<TestProgramDefinition> _TestProgramDefinitionList;
        public TestProgramDefinition SelectedTestProgramDefinition
        {
            get { return _SelectedTestProgramDefinition; }
            set { SetPropertyValue(ref _SelectedTestProgramDefinition, value, () => this.SelectedTestProgramDefinition); }
        }
        private TestProgramDefinition _SelectedTestProgramDefinition;

        public ObservableCollection<DataProcessorDefinition> DataProcessorDefinitionList
        {
            get { return _DataProcessorDefinitionList; }
            set { SetPropertyValue(ref _DataProcessorDefinitionList, value, () => this.DataProcessorDefinitionList); }
        }
        private ObservableCollection<DataProcessorDefinition> _DataProcessorDefinitionList;
        public DataProcessorDefinition SelectedDataProcessorDefinition
        {
            get { return _SelectedDataProcessorDefinition; }
            set { SetPropertyValue(ref _SelectedDataProcessorDefinition, value, () => this.SelectedDataProcessorDefinition); }
        }
        private DataProcessorDefinition _SelectedDataProcessorDefinition;


        #region UUT类型相关     
        /// <summary>
        /// 设备类型分类
        /// </summary>
        public ObservableCollection<UUTClassification> UUTClassifications
        {
            get { return _UUTClassifications; }
            set { SetPropertyValue(ref _UUTClassifications, value, () => this.UUTClassifications); }
        }
        ObservableCollection<UUTClassification> _UUTClassifications = new ObservableCollection<UUTClassification>();
        /// <summary>
        /// 当前选中的大类型
        /// </summary>
        public UUTClassification SelectedUUTClassification
        {
            get
            {
                return _SelectedUUTClassification;
            }
            set
            {
                // When the classification actually changes, the type is reset to the first type of
                // the new classification. The new value must therefore be non-null and have a
                // non-empty UUTTypeList, or this line throws. Because of this reset, code that
                // restores a saved type must assign SelectedUUTType after the classification, as
                // the edit branch of the constructor does.
                if (SetPropertyValue(ref _SelectedUUTClassification, value, () => this.SelectedUUTClassification))
                {
                    SelectedUUTType = SelectedUUTClassification.UUTTypeList[0];
                }
            }
        }
        private UUTClassification _SelectedUUTClassification;
        /// <summary>
        /// 当前选中的UUT类型
        /// </summary>
        public UUTType SelectedUUTType
        {
            get
            {
                return _SelectedUUTType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedUUTType, value, () => this.SelectedUUTType))
                {

                }
            }
        }
        private UUTType _SelectedUUTType;
        #endregion

        #region For Excel Template        
        /// <summary>
        /// The template file name and config file path are passed through unchanged: they are
        /// loaded from the profile in edit mode and written back on every save.
        /// </summary>
        public string XlsTemplateFileName
        {
            get { return _XlsTemplateFileName; }
            set { SetPropertyValue(ref _XlsTemplateFileName, value, () => this.XlsTemplateFileName); }
        }
        private string _XlsTemplateFileName;
        public string XlsTemplateConfigFile
        {
            get { return _XlsTemplateConfigFile; }
            set { SetPropertyValue(ref _XlsTemplateConfigFile, value, () => this.XlsTemplateConfigFile); }
        }
        private string _XlsTemplateConfigFile;

        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public NewUUTProfileViewModel(UUTConfiguration profile)
        {
            // A null or empty ID marks a profile that has not been stored yet. The flag chooses
            // the list sources, the default selections, the title and which fields Save stamps.
            IsNew = string.IsNullOrEmpty(profile.ID);
            this.Profile = profile;
            this.IndustryStandardTypeList = new ObservableCollection<IndustryStandardType>(IndustryStandardType.GetData());
            this.BusinessTypeList = new ObservableCollection<BusinessType>(BusinessType.GetAllTypes());
            this.UUTClassifications = new ObservableCollection<UUTClassification>(UUTTypeHelper.LoadUUTClassifications());
            
            // New profiles load their lists through the GetEnable calls and default each selection
            // to the first entry. The classification, standard type and business type lists must
            // be non-empty, since they are indexed at 0 without a check. The test program and data
            // processor lists may be null or empty, and then their selection stays null.
            if (IsNew)
            {
                this.DataProcessorDefinitionList = DataProcessorDefinitionDAO.GetEnableDataProcessors();
                this.IndustryNormList = IndustryNormDAO.GetSystemEnableIndustryNorms();
                SequencingService.SetCollectionSequence(this.IndustryNormList);

                this.TestProgramDefinitionList = TestProgramDefiniationDAO.GetEnableTestPrograms();
                this.IsEnable = true;
                this.IsUserEnable = true;
                this.SelectedUUTClassification = UUTClassifications[0];
                this.SelectedUUTType = SelectedUUTClassification.UUTTypeList[0];
                this.SelectedStandardType = IndustryStandardTypeList[0];
                this.SelectedBusinessType = BusinessTypeList[0];
                if (this.TestProgramDefinitionList != null && TestProgramDefinitionList.Count > 0)
                    this.SelectedTestProgramDefinition = TestProgramDefinitionList[0];
                if (this.DataProcessorDefinitionList != null && DataProcessorDefinitionList.Count > 0)
                    this.SelectedDataProcessorDefinition = DataProcessorDefinitionList[0];
            }
            else
            {
                // Edit mode loads its lists through the GetAll calls. It then copies the stored
                // profile into the properties and reselects its classification, type, norms, test
                // program and data processor.
                this.IndustryNormList = IndustryNormDAO.GetAllSystemIndustryNorms();
                SequencingService.SetCollectionSequence(this.IndustryNormList);

                this.DataProcessorDefinitionList = DataProcessorDefinitionDAO.GetAllDataProcessors();
                this.TestProgramDefinitionList = TestProgramDefiniationDAO.GetAllTestPrograms();
                this.SelectedStandardType = IndustryStandardType.Parse(Profile.StandardType.TypeID);
                this.SelectedBusinessType = BusinessType.Parse(profile.BusinessType.TypeID);
                this.ProfileName = Profile.Name;
                this.IsEnable = Profile.IsEnable;
                this.IsUserEnable = Profile.IsUserEnable;
                this.Description = Profile.Description;
                // Order matters here: assigning the classification resets SelectedUUTType to that
                // classification's first type, and the next line then overwrites it with the
                // profile's stored type.
                this.SelectedUUTClassification = Profile.CurrentUUTClassification;
                this.SelectedUUTType = Profile.CurrentUUTType;
                this.XlsTemplateConfigFile = Profile.XlsTemplateConfigFile;
                this.XlsTemplateFileName = Profile.XlsTemplateFileName;

                // Joins the displayed norms with the profile's stored norms on NormID and checks
                // the displayed instances, so Save later collects objects from IndustryNormList. A
                // stored norm with no match in the list is not shown as checked. Example: list
                // norms with IDs 1, 2 and 3 and stored IDs 2 and 5 check only norm 2.
                var normList = from norm in IndustryNormList
                               from normdb in Profile.IndustryNorms
                               where normdb.NormID == norm.NormID
                               select norm;
                foreach (var norm in normList.ToList())
                {
                    norm.IsChecked = true;
                }
                if (Profile.TestProgramDefinition != null)
                {
                    // Matches by ProgramID; if several entries share the ID, FirstOrDefault keeps
                    // the first one in list order.
                    var seltProgDefList = from pro in TestProgramDefinitionList
                                          where pro.ProgramID == Profile.TestProgramDefinition.ProgramID
                                          select pro;
                    // A LINQ query is never null, so this guard never skips anything. The selection
                    // stays null when no listed program has the profile's ProgramID.
                    if (seltProgDefList != null)
                        this.SelectedTestProgramDefinition = seltProgDefList.FirstOrDefault();
                }
                if (Profile.DataProcessorDefinition != null)
                {
                    // Uses the same matching as the test program, but against the data processor
                    // list; no match leaves the selection null.
                    var seltProDataDefList = from pro in DataProcessorDefinitionList
                                             where pro.ProgramID == Profile.DataProcessorDefinition.ProgramID
                                             select pro;
                    if (seltProDataDefList != null)
                        this.SelectedDataProcessorDefinition = seltProDataDefList.FirstOrDefault();
                }
            }
            // OK runs Save only while CanSave holds; Browse and SelectDevice are bound without a
            // CanExecute predicate.
            OKCommand = new DelegateCommand(Save, () => CanSave);
            BrowseCommand = new DelegateCommand(Browse);
            SelectDeviceCommand = new DelegateCommand(SelectDevice);

            if (IsNew)
            {
                // The title is looked up by resource key, and IsNew chooses between the new and
                // edit keys.
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUTPROFILE_NEWUUTPROFILE");
            }
            else
            {
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUTPROFILE_EDITUUTPROFILE");
            }
        }
        private void Save()
        {
            try
            {
                // Creation date and UUT classification/type IDs are stamped only for new profiles.
                // In edit mode the classification and type selections are not written back, so
                // changing them there does not change the stored profile's IDs.
                if (IsNew)
                {
                    Profile.CreateDate = DateTime.Now;
                    Profile.UUTClassID = SelectedUUTClassification.ClassID;
                    Profile.UUTTypeID = SelectedUUTType.UUTTypeID;
                }
                // The remaining fields are copied on every save. SelectedStandardType and
                // SelectedBusinessType must be non-null here, or the dereference throws and is
                // handled by the catch block below.
                Profile.TypeID = SelectedStandardType.TypeID;
                Profile.BusinessTypeID = SelectedBusinessType.TypeID;
                Profile.Description = Description;
                Profile.Name = ProfileName;
                Profile.UpdateDate = DateTime.Now;
                // The operator is taken from the running application, which must implement IApp;
                // otherwise app is null and the next line throws into the catch block.
                IApp app = Application.Current as IApp;
                Profile.Operator = app.LoginUser;
                Profile.IsEnable = this.IsEnable;
                Profile.IsUserEnable = this.IsUserEnable;

                Profile.XlsTemplateFileName = XlsTemplateFileName;
                Profile.XlsTemplateConfigFile = XlsTemplateConfigFile;
                // Every profile saved through this dialog is marked as a system profile, in both
                // new and edit mode.
                Profile.IsSystem = true;

                // A null selection leaves the profile's existing test program and its ID untouched
                // rather than clearing them; the data processor below follows the same rule.
                if (SelectedTestProgramDefinition != null)
                {
                    Profile.TestProgramDefinition = SelectedTestProgramDefinition;
                    Profile.TestProgramID = SelectedTestProgramDefinition.ProgramID; 
                }
                if (SelectedDataProcessorDefinition != null)
                {
                    Profile.DataProcessorDefinition = SelectedDataProcessorDefinition;
                    Profile.DataProcessorID = SelectedDataProcessorDefinition.ProgramID; 
                }
                
                // Replaces the profile's norm collection with exactly the checked norms, in list
                // order. Unchecking all of them leaves the profile with no norms.
                var normList = from norm in IndustryNormList
                               where norm.IsChecked
                               select norm;
                if (normList != null)
                {
                    var selectedNorms = normList.ToList();
                    Profile.IndustryNorms.Clear();
                    for (int i = 0; i < selectedNorms.Count; i++)
                        Profile.IndustryNorms.Add(selectedNorms[i]);
                }
                // The dialog closes with a true result only when the DAO reports success. On false
                // it stays open, with Profile already modified.
                if (UUTProfileDAO.Save(Profile))
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null dereference above, is passed to ExceptionHelper
                // and the dialog stays open.
                ExceptionHelper.HandleException(ex);
            }
        }
        private void Browse()
        {

        }
        private void SelectDevice()
        {

        }
    }
}
