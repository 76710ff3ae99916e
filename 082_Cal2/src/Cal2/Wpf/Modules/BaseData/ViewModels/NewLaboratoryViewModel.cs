/*
 * Backs the create/edit laboratory dialog, covering the lab record, which users belong to it, and
 * its electronic seal images. The constructor loads all users and ticks those linked to the lab in
 * the system settings store under "LabUserRelationship". For an existing lab it also reads the
 * default seal and the verification, test and calibration seals into ESeal. The Browse and Delete
 * commands change those pictures in memory and keep the matching IsShow...Clear flags in step.
 * Save writes the lab first and, only if that succeeds, rewrites the user links and seal entries
 * through one SystemSetDAO that is saved at the end.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Cal2.Util;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    [ExportViewModel("Cal2Module_NewLaboratory")]
    public class NewLaboratoryViewModel : ViewModel
    {

        /// <summary>
        /// 确定
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        public IDelegateCommand MouseDownCommand { get; private set; }

        /// <summary>
        /// Bound to the user list's selection change. Like MouseDownCommand, it flips the checked
        /// state of SelectedUserItem.
        /// </summary>
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set 
            {
                _title = value;
                SetPropertyValue(ref _title, value, ()=>Title);
                
            }
        }


        private CalibrationLabInfo _LabInfo;

        public CalibrationLabInfo LabInfo
        {
            get { return _LabInfo; }
            set { SetPropertyValue(ref _LabInfo, value, ()=>LabInfo); }
        }


        /// <summary>
        /// True when the constructor received null; Save uses it to decide whether to set
        /// CreateDate.
        /// </summary>
        private bool _IsNew;

        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, ()=>IsNew); }
        }

        private bool _IsWaitingForDataName;

        public bool IsWaitingForDataName
        {
            get { return _IsWaitingForDataName; }
            set { SetPropertyValue(ref _IsWaitingForDataName, value, ()=>IsWaitingForDataName); }
        }


        private string _NameBorderBrushColor = "LightGray";
        public string NameBorderBrushColor
        {
            get
            {
                return _NameBorderBrushColor;
            }
            set
            {
                SetPropertyValue(ref _NameBorderBrushColor, value, ()=>NameBorderBrushColor);
            }
        }


        private ObservableCollection<User> _AllUsersList;

        public ObservableCollection<User> AllUsersList
        {
            get { return _AllUsersList; }
            set { SetPropertyValue(ref _AllUsersList, value, ()=>AllUsersList); }
        }


        private User _SelectedUserItem;

        public User SelectedUserItem
        {
            get { return _SelectedUserItem; }
            set { SetPropertyValue(ref _SelectedUserItem, value, ()=>SelectedUserItem); }
        }

        /// <summary>
        /// 文件浏览
        /// </summary>
        public IDelegateCommand BrowseDefaultSealCommand { get; private set; }

        /// <summary>
        /// 删除文件
        /// </summary>
        public IDelegateCommand DeleteDefaultSealCommand { get; private set; }

        /// <summary>
        /// 文件浏览
        /// </summary>
        public IDelegateCommand BrowseVerificationSealCommand { get; private set; }

        /// <summary>
        /// 删除文件
        /// </summary>
        public IDelegateCommand DeleteVerificationSealCommand { get; private set; }
        /// <summary>
        /// 文件浏览
        /// </summary>
        public IDelegateCommand BrowseTestSealCommand { get; private set; }

        /// <summary>
        /// 删除文件
        /// </summary>
        public IDelegateCommand DeleteTestSealCommand { get; private set; }
        /// <summary>
        /// 文件浏览
        /// </summary>
        public IDelegateCommand BrowseCalibrationSealCommand { get; private set; }

        /// <summary>
        /// 删除文件
        /// </summary>
        public IDelegateCommand DeleteCalibrationSealCommand { get; private set; }

        /// <summary>
        /// Read by OKCommand's can-execute lambda, so saving is allowed only while the lab has a
        /// non-empty name.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return !string.IsNullOrEmpty(LabInfo.Name);
            }
        }

        private ESealInfo _ESeal;

        public ESealInfo ESeal
        {
            get { return _ESeal; }
            set
            {
                // Assigning a new seal set also refreshes the four clear-button flags from its
                // pictures. The value must not be null, because each picture property is read from
                // it.
                SetPropertyValue(ref _ESeal, value, () => ESeal);
                IsShowDefaultPicClear = value.ESealPicture != null;
                IsShowVerificationClear = value.VerificationSealPicture != null;
                IsShowTestClear = value.TestSealPicture != null;
                IsShowCalibrationClear = value.CalibrationSealPicture != null;
            } }


        private bool _IsShowDefaultPicClear = false;
        public bool IsShowDefaultPicClear
        {
            get { return _IsShowDefaultPicClear; }
            set { SetPropertyValue(ref _IsShowDefaultPicClear, value, () => IsShowDefaultPicClear); }
        }
        private bool _IsShowVerificationClear = false;
        public bool IsShowVerificationClear
        {
            get { return _IsShowVerificationClear; }
            set { SetPropertyValue(ref _IsShowVerificationClear, value, () => IsShowVerificationClear); }
        }
        private bool _IsShowTestClear = false;
        public bool IsShowTestClear
        {
            get { return _IsShowTestClear; }
            set { SetPropertyValue(ref _IsShowTestClear, value, () => IsShowTestClear); }
        }
        private bool _IsShowCalibrationClear = false;
        public bool IsShowCalibrationClear
        {
            get { return _IsShowCalibrationClear; }
            set { SetPropertyValue(ref _IsShowCalibrationClear, value, () => IsShowCalibrationClear); }
        }


        private bool _IsEnableESealByType;
        /// <summary>
        /// 启用按业务类型区分的电子章
        /// </summary>
        public bool IsEnableESealByType
        {
            get { return _IsEnableESealByType; }
            set { SetPropertyValue(ref _IsEnableESealByType, value, "IsEnableESealByType"); }
        }
        private bool _IsShowVeriESeal;

        public bool IsShowVeriESeal
        {
            get { return _IsShowVeriESeal; }
            set { SetPropertyValue(ref _IsShowVeriESeal, value, "IsShowVeriESeal"); }
        }
        private bool _IsShowTestESeal;

        public bool IsShowTestESeal
        {
            get { return _IsShowTestESeal; }
            set { SetPropertyValue(ref _IsShowTestESeal, value, "IsShowTestESeal"); }
        }
        private bool _IsShowCaliESeal;

        public bool IsShowCaliESeal
        {
            get { return _IsShowCaliESeal; }
            set { SetPropertyValue(ref _IsShowCaliESeal, value, "IsShowCaliESeal"); }
        }

        public NewLaboratoryViewModel(CalibrationLabInfo lab)
        {
            OKCommand = new DelegateCommand(Save, () => CanSave);
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);
            SelectionChangedCommand = new DelegateCommand(SelectionChanged);
            BrowseDefaultSealCommand = new DelegateCommand(BrowseDefaultSeal);
            DeleteDefaultSealCommand = new DelegateCommand(DeleteDefaultSeal);
            BrowseVerificationSealCommand = new DelegateCommand(BrowseVerificationSeal);
            DeleteVerificationSealCommand = new DelegateCommand(DeleteVerificationSeal);
            BrowseTestSealCommand = new DelegateCommand(BrowseTestSeal);
            DeleteTestSealCommand = new DelegateCommand(DeleteTestSeal);
            BrowseCalibrationSealCommand = new DelegateCommand(BrowseCalibrationSeal);
            DeleteCalibrationSealCommand = new DelegateCommand(DeleteCalibrationSeal);
            
            // A null lab means create mode. IsNew is captured before the null is replaced by a
            // fresh CalibrationLabInfo.
            IsNew = (lab == null);
            if (lab == null)
            {
                lab = new CalibrationLabInfo();
            }
            LabInfo = lab;
            AllUsersList = UserDAO.GetData(); 
            var systemDao = new SystemSetDAO();
            // Fetches the stored lab-user links for this lab. Each entry's Value holds a user ID
            // as text, which matches what Save writes.
            var usersList = systemDao.GetValue("", "LabUserRelationship", LabInfo.NewLabID);
            // ESeal is assigned empty first so the pictures below can be filled into it. Those
            // assignments bypass the ESeal setter, which is why the clear flags are recomputed
            // afterwards.
            ESeal = new DomainModel.ESealInfo();
            if (!string.IsNullOrEmpty(LabInfo.NewLabID))//为新增时不需
            {
                // The by-type switch and all four pictures come from the same settings store,
                // looked up by the lab ID.
                ESeal.ESealPicture = ESealHelper.GetSealBitmapImage(systemDao, lab.NewLabID);
                ESeal.IsEnableBusinessTypeSeal = ESealHelper.IsEnableSealByBusinessType(systemDao, lab.NewLabID);
                ESeal.VerificationSealPicture = ESealHelper.GetSealBitmapImageByBusinessType(systemDao, lab.NewLabID, BusinessType.Verification);
                ESeal.TestSealPicture = ESealHelper.GetSealBitmapImageByBusinessType(systemDao, lab.NewLabID, BusinessType.Test);
                ESeal.CalibrationSealPicture = ESealHelper.GetSealBitmapImageByBusinessType(systemDao, lab.NewLabID, BusinessType.Calibration);
            }
            IsShowDefaultPicClear = ESeal.ESealPicture != null;
            IsShowVerificationClear = ESeal.VerificationSealPicture != null;
            IsShowTestClear = ESeal.TestSealPicture != null;
            IsShowCalibrationClear = ESeal.CalibrationSealPicture != null;

            // The by-type seal option is switched on only when the product's company setting
            // equals one specific CompanyName value.
            IsEnableESealByType = ACalProductInfo.Company == CompanyName.PelleVoMeasure;
            // Whether the verification, test and calibration seal sections are shown follows the
            // global profile display settings.
            IsShowVeriESeal = GlobalParam.Instance.ProfileParameterDisplay.IsShowVerification;
            IsShowTestESeal = GlobalParam.Instance.ProfileParameterDisplay.IsShowTest;
            IsShowCaliESeal = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalibration;

            // For every stored link, scans all users and ticks those whose NewUserID as text
            // equals the link value. A link whose user is not in the list ticks nothing.
            if (usersList != null)
            {
                foreach (var item in usersList)
                {
                    for (int i = 0; i < AllUsersList.Count; i++)
                    {
                        if (item.Value == AllUsersList[i].NewUserID.ToString())
                        {
                            AllUsersList[i].IsChecked = true;
                        }
                    }
                }
            }
        }

        private void Save()
        {
            try
            {
                LabInfo.IsDelete = false;
                // CreateDate is set only when creating; UpdateDate and Operator are refreshed on
                // every save.
                if (IsNew)
                    LabInfo.CreateDate = DateTime.Now;
                LabInfo.UpdateDate = DateTime.Now;


                var App = Application.Current as IApp;
                LabInfo.Operator = App.LoginUser;

                var isOK = LaboratoryDAO.Update(LabInfo);//保存实验室
                // If the lab row is not stored, a warning is shown and the method returns before
                // any user link or seal is written, and the dialog stays open.
                if (!isOK)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED"));
                    return;
                }

                //保存所选用户
                using (var sysDao = new SystemSetDAO())
                {
                    // The user links are replaced, not merged. All existing links of this lab are
                    // deleted, then one entry per checked user is written with the user name, the
                    // lab ID and the user ID as text. With no user checked, the lab ends up with
                    // no links.
                    var users = AllUsersList.Where(t => t.IsChecked);
                    if (users != null)
                    {
                        var userlist = users.ToList();
                        sysDao.Delete("", "LabUserRelationship", LabInfo.NewLabID); //删除之前的关系
                        foreach (var item in userlist)
                        {
                            sysDao.SetValue("", "LabUserRelationship", item.UserName, LabInfo.NewLabID, item.NewUserID.ToString());
                        }
                    }
                    //保存电子印章
                    if (ESeal != null)
                    {
                        // Stores the by-business-type switch. Then each of the four seal slots
                        // follows the picture held in ESeal: a non-null picture is stored and a
                        // null one deletes the stored seal, so a picture cleared in the dialog is
                        // removed on save.
                        ESealHelper.SetEnableSealByBusinessType(sysDao, LabInfo.NewLabID, ESeal.IsEnableBusinessTypeSeal);
                        //默认印章
                        if (ESeal.ESealPicture != null)
                            ESealHelper.SetSeal(sysDao,LabInfo.NewLabID, ESeal.ESealPicture);
                        else
                            ESealHelper.DeleteSeal(sysDao, LabInfo.NewLabID);
                        //检定
                        if (ESeal.VerificationSealPicture != null)
                            ESealHelper.SetSealByBusinessType(sysDao, LabInfo.NewLabID, BusinessType.Verification, ESeal.VerificationSealPicture);
                        else
                            ESealHelper.DeleteSealByBusinessType(sysDao, LabInfo.NewLabID, BusinessType.Verification);
                        //测试
                        if (ESeal.TestSealPicture != null)
                            ESealHelper.SetSealByBusinessType(sysDao, LabInfo.NewLabID, BusinessType.Test, ESeal.TestSealPicture);
                        else
                            ESealHelper.DeleteSealByBusinessType(sysDao, LabInfo.NewLabID, BusinessType.Test);
                        //校准
                        if (ESeal.CalibrationSealPicture != null)
                            ESealHelper.SetSealByBusinessType(sysDao, LabInfo.NewLabID, BusinessType.Calibration, ESeal.CalibrationSealPicture);
                        else
                            ESealHelper.DeleteSealByBusinessType(sysDao, LabInfo.NewLabID, BusinessType.Calibration);
                    }
                    // Called once, after all link and seal changes above were made through this
                    // single DAO instance.
                    var issysOK = sysDao.Save();
                }
                // The dialog closes as successful once the laboratory is saved; the links save
                // returns false when nothing changed, so only an exception there keeps it open.
                this.RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the links save, is handed to the shared
                // handler and the dialog is not closed.
                ExceptionHelper.HandleException(ex);
            }
            
        }

        /// <summary>
        /// Toggles rather than sets, so firing again on the same selected user unticks it. With
        /// nothing selected it does nothing.
        /// </summary>
        public void SelectionChanged()
        {
            if (SelectedUserItem != null)
            {
                //先检查是否已经存在，如果存在则从选中列表中删除，如果不存在则添加
                SelectedUserItem.IsChecked = !SelectedUserItem.IsChecked;
            }
        }

        /// <summary>
        /// Does the same toggle on a mouse press, then marks the routed event handled so WPF stops
        /// passing it to further handlers.
        /// </summary>
        public void MouseDown(MouseButtonEventArgs e)
        {
            if (SelectedUserItem != null)
            {
                //先检查是否已经存在，如果存在则从选中列表中删除，如果不存在则添加
                SelectedUserItem.IsChecked = !SelectedUserItem.IsChecked;
            }
            e.Handled = true;
        }

        #region ESEAL

        /// <summary>
        /// The flag is recomputed from the actual picture after browsing. A cancelled dialog or a
        /// rejected file therefore leaves it reflecting whichever picture was already there.
        /// </summary>
        private void BrowseDefaultSeal()
        {
            BrowseSealPicture(SetDefaultSealPicture);
            IsShowDefaultPicClear = ESeal.ESealPicture != null;
        }
        private void DeleteDefaultSeal()
        {
            // Clearing only drops the picture in memory; the stored seal is deleted when Save
            // finds this slot null.
            ESeal.ESealPicture = null;
            IsShowDefaultPicClear = ESeal.ESealPicture != null;
        }
        private void BrowseVerificationSeal()
        {
            BrowseSealPicture(SetVerificationSealPicture);
            IsShowVerificationClear = ESeal.VerificationSealPicture != null;
        }
        private void DeleteVerificationSeal()
        {
            ESeal.VerificationSealPicture = null;
            IsShowVerificationClear = ESeal.VerificationSealPicture != null;
        }
        private void BrowseTestSeal()
        {
            BrowseSealPicture(SetTestSealPicture);
            IsShowTestClear = ESeal.TestSealPicture != null;
        }
        private void DeleteTestSeal()
        {
            ESeal.TestSealPicture = null;
            IsShowTestClear = ESeal.TestSealPicture != null;
        }
        private void BrowseCalibrationSeal()
        {
            BrowseSealPicture(SetCalibrationSealPicture);
            IsShowCalibrationClear = ESeal.CalibrationSealPicture != null;
        }
        private void DeleteCalibrationSeal()
        {
            ESeal.CalibrationSealPicture = null;
            IsShowCalibrationClear = ESeal.CalibrationSealPicture != null;
        }

        /// <summary>
        /// These four setters are passed to BrowseSealPicture so one browse routine can fill any
        /// seal slot.
        /// </summary>
        private void SetDefaultSealPicture(BitmapImage image)
        {
            ESeal.ESealPicture = image;
        }

        private void SetVerificationSealPicture(BitmapImage image)
        {
            ESeal.VerificationSealPicture = image;
        }

        private void SetTestSealPicture(BitmapImage image)
        {
            ESeal.TestSealPicture = image;
        }

        private void SetCalibrationSealPicture(BitmapImage image)
        {
            ESeal.CalibrationSealPicture = image;
        }

        /// <summary>
        /// Lets the user pick a PNG file and, if it is small enough, reads its bytes, converts them
        /// to a BitmapImage and hands it to the given setter. Cancelling the dialog changes
        /// nothing.
        /// </summary>
        private void BrowseSealPicture(Action<BitmapImage> setPictureAction)
        {
            var open = new OpenFileDialog { Filter = "png|*.png" };
            var result = open.ShowDialog();
            if (result.HasValue && result.Value)
            {
                var file = new FileInfo(open.FileName);
                // Uses integer division down to whole megabytes. A 2,000,000-byte file gives 1 and
                // is accepted, while 2,097,152 bytes gives 2 and is rejected, so anything under 2
                // MiB passes.
                if (file.Length / 1024 / 1024 > 1)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_ESIGNATURETOOBIG"));
                }
                else
                {
                    using (var fileStream = System.IO.File.OpenRead(open.FileName))
                    {
                        // The buffer is sized from the stream length and filled before the bytes
                        // are converted to an image.
                        var resource = new byte[fileStream.Length];
                        fileStream.Read(resource, 0, resource.Length);//读取印章图片
                        setPictureAction(BitmapImageHelper.Bytes2BitmapImage(resource));
                    }
                }
            }
        }
        #endregion
    }

}
