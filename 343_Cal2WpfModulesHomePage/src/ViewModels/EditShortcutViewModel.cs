/*
 * Backs the dialog that edits one home-page shortcut. The constructor takes the shortcut, fills
 * the device-type, test-solution and configuration lists from it, and preselects the entries the
 * shortcut already points to. Choosing another device type through SelectedUUTType reloads the
 * solution and configuration lists and resets the shortcut name from that type's resource string.
 * Nothing is written back to the Shortcut object until OK runs Update and then raises a close
 * request with true; Cancel closes with false and leaves the shortcut as it was. InitAddShortcut
 * and InitEditShortcut set the dialog title, and InitEditShortcut also puts the stored title back
 * into ShortcutName, which loading may already have overwritten.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.HomePage.ShortCut;
using Cal2.Wpf.Business.Base;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using Cal2.DataAccess.Config;
using Cal2.Core.Services;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess;
using System.Windows;

namespace Cal2.Wpf.Modules.HomePage.ViewModels
{
    [ExportViewModel("Cal2ModulesHomePageShortcut")]
    public class EditShortcutViewModel : ModuleViewModel
    {
        #region 属性

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        private string _ShortcutName;
        public string ShortcutName
        {
            get { return _ShortcutName; }
            set
            {
                SetPropertyValue(ref _ShortcutName, value, () => ShortcutName);
            }
        }

        /// <summary>
        /// True only when the edited shortcut is of type CalDUT; Load sets it once.
        /// </summary>
        private bool _ShowTestSolution;
        public bool ShowTestSolution
        {
            get { return _ShowTestSolution; }
            set
            {
                SetPropertyValue(ref _ShowTestSolution, value, () => ShowTestSolution);
            }
        }

        /// <summary>
        /// Set in the constructor from the runtime type of the shortcut passed in, and not changed
        /// afterwards.
        /// </summary>
        private bool _IsThermohygrometerCalShortcut;
        public bool IsThermohygrometerCalShortcut
        {
            get { return _IsThermohygrometerCalShortcut; }
            set
            {
                SetPropertyValue(ref _IsThermohygrometerCalShortcut, value, () => IsThermohygrometerCalShortcut);
            }
        }
 
        private List<UUTClassification> _UUTClassificationList;
        public List<UUTClassification> UUTClassificationList
        {
            get { return _UUTClassificationList; }
            set { SetPropertyValue(ref _UUTClassificationList, value, "UUTClassificationList"); }
        }

        private ObservableCollection<UUTType> _UUTTypeList;
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList); }
        }

        private UUTType _SelectedUUTType;
        /// <summary>
        /// A non-null value reloads TestSolutionList and ConfigurationList for that type and
        /// replaces ShortcutName with the type's localized name, so a name typed earlier is lost;
        /// null is only stored.
        /// </summary>
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType);
                if (value != null)
                {
                    InitTestSolutionAndConfiguration(value);

                    ShortcutName = GetShorcutName();
                }
            }
        }

        private ObservableCollection<SubscribedTestSolutionDataView> _TestSolutionList;
        public ObservableCollection<SubscribedTestSolutionDataView> TestSolutionList
        {
            get { return _TestSolutionList; }
            set { SetPropertyValue(ref _TestSolutionList, value, () => TestSolutionList); }
        }

        private SubscribedTestSolutionDataView _SelectedTestSolution;
        public SubscribedTestSolutionDataView SelectedTestSolution
        {
            get { return _SelectedTestSolution; }
            set { SetPropertyValue(ref _SelectedTestSolution, value, () => SelectedTestSolution); }

        }

        private ObservableCollection<UUTConfiguration> _ConfigurationList;
        public ObservableCollection<UUTConfiguration> ConfigurationList
        {
            get { return _ConfigurationList; }
            set { SetPropertyValue(ref _ConfigurationList, value, () => ConfigurationList); }
        }

        private UUTConfiguration _SelectedConfiguration;
        public UUTConfiguration SelectedConfiguration
        {
            get { return _SelectedConfiguration; }
            set
            {
                SetPropertyValue(ref _SelectedConfiguration, value, () => SelectedConfiguration);
            }
        }

        private Shortcut _Shortcut;
        /// <summary>
        /// The shortcut under edit is changed only by Update, so the view-model properties act as a
        /// draft until OK.
        /// </summary>
        public Shortcut Shortcut
        {
            get { return _Shortcut; }
            set
            {
                SetPropertyValue(ref _Shortcut, value, () => Shortcut);

            }
        }

        #endregion 属性

        #region 方法
        /// <summary>
        /// 初始化编辑快捷方式
        /// </summary>
        public void InitEditShortcut()
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_EDIT");
            // Restores the stored title, because during construction the SelectedUUTType setter
            // may already have set ShortcutName from the selected device type.
            ShortcutName = Shortcut.Title;

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitAddShortcut(ShortcutType type)
        {
            // Picks the localized title key by shortcut type; for example, CreatRecord reads
            // LANG_MODULE_MYSHORTCUT_ADD_CREATERECOR, and every other value gets the generic add
            // title.
            switch (type)
            {
                case ShortcutType.CalDUT:
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD_CALDUT");
                    break;
                case ShortcutType.CreatRecord:
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD_CREATERECOR");
                    break;
                default:
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_MYSHORTCUT_ADD");
                    break;
            }
        }
        /// <summary>
        /// 获取快捷方式名称
        /// </summary>
        private string GetShorcutName()
        {
            // ResxName is used as a resource key for LanguageHelper; the only caller is the
            // SelectedUUTType setter, after it has checked that the value is non-null.
            return LanguageHelper.Instance.GetString(SelectedUUTType.ResxName);
        }

        #region UI命令

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public EditShortcutViewModel(Shortcut shortcut)
        {
            // The flag comes from the concrete type of the argument and is set before Shortcut is
            // assigned and before Load runs.
            if (shortcut is ThermohygrometerCalShortcut)
            {
                IsThermohygrometerCalShortcut = true;
            }
            Shortcut = shortcut;
            OKCommand = new DelegateCommand(() => Ok());
            CancelCommand = new DelegateCommand(() => Cancel());
            // Load needs Shortcut already assigned; with a null shortcut it returns at once and
            // every list stays null.
            Load();
        }

        public string View
        {
            // Returns a name string in the same form as the one given to ExportUIVisualizer on
            // ShortcutManagementView.
            get { return "Cal2_Wpf_Modules_HomePageViews_EditShortcutView"; }
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void Load()
        {
            if (Shortcut == null)
            {
                return;

            }
            //加载UUT类型列表
            InitDUTTypeList(Shortcut);

            //加载试验方案配置列表
            InitTestSolutionAndConfiguration(this.Shortcut.DUTType);

            // By this point InitTestSolutionAndConfiguration may have run twice: once through the
            // SelectedUUTType setter inside InitDUTTypeList, and once on Shortcut.DUTType just
            // above. The second run sets the lists that remain.
            if (this.Shortcut.ShortcutType == ShortcutType.CalDUT)
            {
                ShowTestSolution = true;
            }
            else
            {
                ShowTestSolution = false;
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void Ok()
        {
            // Update must come first so that the shortcut already holds the edited values when the
            // close request reports true.
            Update();
            RaiseCloseRequest(true);            
        }

        /// <summary>
        /// 不做任何操作的关闭窗体
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 更新快捷方式
        /// </summary>
        private void Update()
        {
            // Title and DUTType are written for every shortcut type; the test solution goes only
            // to pressure and thermohygrometer shortcuts, and the configuration only to pressure
            // ones.
            Shortcut.Title = ShortcutName;
            Shortcut.DUTType = SelectedUUTType;
            if(Shortcut is PressureCalShortcut)
            {
                (Shortcut as PressureCalShortcut).TestSolution = SelectedTestSolution;
                (Shortcut as PressureCalShortcut).DUTConfiguration = this.SelectedConfiguration;
            }
            if (Shortcut is ThermohygrometerCalShortcut)
            {
                (Shortcut as ThermohygrometerCalShortcut).TestSolution = SelectedTestSolution;
            }
        }  

        #endregion
        /// <summary>
        /// 初始化UUT类型列表
        /// </summary>
        private void InitDUTTypeList(Shortcut shortcut)
        {
            // A fresh, empty list replaces any earlier one, so on the early return below the type
            // picker offers nothing.
            UUTTypeList = new ObservableCollection<UUTType>();

            //根据ClassID显示相应的温度或压力 类Shortcut
            UUTClassification uutClass = UUTTypeHelper.GetUUTClassification(shortcut.DUTType.ClassID);

            // When the classification is missing or its ClassID is 200, 300 or 500, the type list
            // stays empty. The shortcut's own type is then stored through the backing field, so
            // the setter's reload and renaming do not run and no change is notified.
            if (uutClass == null || uutClass.ClassID == 200 || uutClass.ClassID == 300 || uutClass.ClassID == 500)
            {
                _SelectedUUTType = shortcut.DUTType;
                return;
            }
            foreach (UUTType uutType in uutClass.UUTTypeList)
            {
                UUTTypeList.Add(uutType);
            } 
            if (UUTTypeList != null)
            {
                 // If the shortcut's DUTTypeID matches no entry, the selection becomes null and
                 // the setter skips loading. The first entry is used only when the shortcut has no
                 // DUTType.
                 if(shortcut.DUTType != null)
                   SelectedUUTType = UUTTypeList.Where(t => t.UUTTypeID == Shortcut.DUTTypeID).FirstOrDefault();
                 else
                  SelectedUUTType =  UUTTypeList.FirstOrDefault();
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitTestSolutionAndConfiguration(UUTType uutType)
        {
            // Only Load can pass null here, since the setter checks for it; a null type leaves all
            // three lists as they were.
            if (uutType == null)
            {
                return;
            }

            // ClassID 200 takes the temperature query, which also needs a temperature (0 °C here)
            // and the configurable device list; every other class uses the general query.
            if (uutType.ClassID == 200)
            {
                //load温度类试验方案列表
                this.TestSolutionList = TestSolutionAuthorityHelper.GetUserTemperatureTestSolutionDataViewsByUUTType(TestConfigurationGlobal.ClientID, uutType.ClassID, uutType, new Temperature(0, Unit.Parse("°C")), TestConfigurationGlobal.GetAllConfigurableDeviceList());

            }
            else
            {
                //load类试验方案列表(除温度外)
                TestSolutionList = TestSolutionAuthorityHelper.GetUserTestSolutionDataViewsByUUTType(TestConfigurationGlobal.ClientID, uutType.ClassID, uutType);
            }

            // Puts default solutions first, then lab solutions, and keeps the rest in query order,
            // because descending on a bool places true before false and the sort is stable. For
            // example, [lab, default, plain] becomes [default, lab, plain].
            IOrderedEnumerable<SubscribedTestSolutionDataView> testSolutionLists = TestSolutionList.OrderByDescending(s => s.IsDefault).ThenByDescending(t => t.IsLabSolution);
            TestSolutionList = new ObservableCollection<SubscribedTestSolutionDataView>(testSolutionLists);          
            
            // 支持虚拟软序列            
            TestSolutionList = SequencingService.SetCollectionSequence(TestSolutionList);

            if (TestSolutionList != null)
            {
                // Only pressure and thermohygrometer shortcuts get a preselected solution: the one
                // whose SolutionID equals the shortcut's TestSolutionID, otherwise the first in
                // the list.
                if (Shortcut is PressureCalShortcut)
	            {
                    SelectedTestSolution = TestSolutionList.Where(t => t.SolutionID == (Shortcut as PressureCalShortcut).TestSolutionID).FirstOrDefault();
                    if (SelectedTestSolution == null)
                    {
                        SelectedTestSolution = TestSolutionList.FirstOrDefault();
                    }
	            }
                if(Shortcut is ThermohygrometerCalShortcut)
                {
                    SelectedTestSolution = TestSolutionList.Where(t => t.SolutionID == (Shortcut as ThermohygrometerCalShortcut).TestSolutionID).FirstOrDefault();
                    if (SelectedTestSolution == null)
                    {
                        SelectedTestSolution = TestSolutionList.FirstOrDefault();
                    }
                }

            }

            //加载被测件参数配置

            this.ConfigurationList = new ObservableCollection<UUTConfiguration>();


            // One global flag decides the source: either the type's single default profile, or
            // every profile the user has enabled for that type.
            if (GlobalParam.Instance.IsNoSupportMultiIndustryStandard)  //不支持多行业标准 
            {
                this.ConfigurationList.Add(UUTProfileDAO.GetDefaultUUTProfile(uutType));
            }
            else
            {
                List<UUTConfiguration> lists = UUTProfileDAO.GetUserEnableProfiles(uutType);
                lists.ForEach(t =>
                {
                    this.ConfigurationList.Add(t);

                });
            }

            if (this.ConfigurationList != null)
            {
                // Only pressure shortcuts keep a configuration, so only they get one preselected.
                // It is matched by DUTConfigurationID, with the first profile as the fallback.
                if (Shortcut is PressureCalShortcut)
                {
                    this.SelectedConfiguration = this.ConfigurationList.Where(t => t.ID == (Shortcut as PressureCalShortcut).DUTConfigurationID).FirstOrDefault();
                    if (this.SelectedConfiguration == null)
                    {
                        this.SelectedConfiguration = this.ConfigurationList.FirstOrDefault();
                    }
                }
            }

        }
        #endregion

    }
}
