/*
 * Lets the operator edit their own record. The constructor reloads the user from UserDAO by
 * NewUserID, turns Gender into two radio flags and decides whether the clear-signature button is
 * shown. Browse, BrowseESignature and GetElectricSignature load image bytes into User.
 * ClearElectricSignature removes the signature, and AccountBinding runs a plugin binding in the
 * background while IsUpdatingUser blocks saving. Save checks that no other ID holds the user name,
 * writes the record, then rewrites the local logo file and reinitializes UserHelper, and every
 * close goes through RaiseCloseRequest with true, false or the nullable update result.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business;
using System.Windows;
using System.IO;
using Cal2.Windows.Interfaces;
using System.Linq.Expressions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Dongles.Client.Interfaces;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.SpreadSheet;
using Cal2.Wpf.Business.Base.UserPlugin;
using System.IO.Compression;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    /// <summary>
    /// 编辑我的信息界面ViewModel
    /// </summary>
    public class EditMyInformationViewModel : ViewModel
    {
        /// <summary>
        /// Created in the constructor and used both to load the user and to save it back.
        /// </summary>
        private UserDAO userDao;

        private string _title;

        /// <summary>
        /// These mirror User.Gender as two booleans for the view; the setters below decide how a
        /// change writes back into the record.
        /// </summary>
        private bool _IsFemaleChecked;
        private bool _IsMaleChecked;
        private User _User;

        /// <summary>
        /// 保存按钮
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 打开文件按钮
        /// </summary>
        public IDelegateCommand BrowseCommand { get; private set; }
        /// <summary>
        /// 取消按钮
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 浏览电子签名图片
        /// </summary>
        public IDelegateCommand BrowseESignatureCommand { get; private set; }

        /// <summary>
        /// 获取电子签名命令
        /// </summary>
        public IDelegateCommand GetElectricSignatureCommand { get; private set; }
        /// <summary>
        /// 清除电子签名图片
        /// </summary>
        public IDelegateCommand ClearElectricSignatureCommand { get; private set; }

        /// <summary>
        /// 获取电子签名按钮可见性
        /// </summary>
        private Visibility _GetElectricSignatureButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// 是否允许保存当前操作员
        /// </summary>
        public bool CanSave
        {
            // Disabled while the user name is empty or while AccountBinding is still running on
            // its background task.
            get { return !string.IsNullOrEmpty(User.UserName) && !IsUpdatingUser; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, () => Title); }
        }

        /// <summary>
        /// 性别女
        /// </summary>
        public bool IsFemaleChecked
        {
            get { return _IsFemaleChecked; }
            set
            {
                SetPropertyValue(ref _IsFemaleChecked, value, () => IsFemaleChecked);
                // Only a true value writes the gender, so unchecking a flag never clears or
                // changes User.Gender.
                if (_IsFemaleChecked) User.Gender = "Female";
            }
        }
        /// <summary>
        /// 性别男
        /// </summary>
        public bool IsMaleChecked
        {
            get { return _IsMaleChecked; }
            set
            {
                SetPropertyValue(ref _IsMaleChecked, value, () => IsMaleChecked);
                if (_IsMaleChecked) User.Gender = "Male";
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        public User User
        {
            get { return _User; }
            set { SetPropertyValue(ref _User, value, () => User); }
        }

        /// <summary>
        /// 获取电子签名按钮可见性
        /// </summary>
        public Visibility GetElectricSignatureButtonVisibility
        {
            get { return _GetElectricSignatureButtonVisibility; }
            set { SetPropertyValue(ref _GetElectricSignatureButtonVisibility, value, () => GetElectricSignatureButtonVisibility); }
        }

        /// <summary>
        /// 显示清除
        /// </summary>
        private bool _IsShowClear = false;
        /// <summary>
        /// 显示清除
        /// </summary>
        public bool IsShowClear
        {
            get { return _IsShowClear; }
            set { SetPropertyValue(ref _IsShowClear, value, () => IsShowClear); }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="user">操作员</param>
        public EditMyInformationViewModel(User user)
        {
            // Only OK has a can-execute check; every other command can always run.
            this.OKCommand = new DelegateCommand(Save, () => CanSave);
            this.BrowseCommand = new DelegateCommand(Browse);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.BrowseESignatureCommand = new DelegateCommand(BrowseESignature);
            this.GetElectricSignatureCommand = new DelegateCommand(GetElectricSignature);
            this.ClearElectricSignatureCommand = new DelegateCommand(ClearElectricSignature);
            this.AccountBindingCommand = new DelegateCommand(AccountBinding);

            userDao = new UserDAO();
            // The passed user only supplies NewUserID; the record edited here is a fresh load from
            // the data layer, so changes held only on the caller's object do not appear.
            this.User = userDao.GetUserByID(user.NewUserID);
            // Any gender other than "Female", null included, checks the male flag, and its setter
            // then writes "Male" into User.Gender.
            if (User.Gender == "Female") IsFemaleChecked = true; else IsMaleChecked = true;
            // The null-conditional chain yields null when User or Policy is missing, and null ==
            // false is false. So the clear button shows only when a policy exists that allows
            // changing the signature and a signature is present.
            IsShowClear = User?.Policy?.ForbidChangeESignature == false && User.ESignature != null;
            // Account binding is offered only when the plugin profile enables it.
            IsShowAccountBinding = UserPluginProfile.EnabledBindingAccount;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            try
            {
                // An existing name is allowed only when it belongs to this same NewUserID;
                // renaming to a name held by another operator stops here with a warning and leaves
                // the dialog open.
                if (UserDAO.IsExist(User.UserName) && User.NewUserID != userDao.GetUser(User.UserName).NewUserID)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEEXISTS"));
                    return;
                }

                // These fields are set on every save, and BuildPolicyData runs before UpdateUser
                // so whatever it builds goes into the saved record.
                User.IsDelete = false;
                User.UpdateDate = DateTime.Now;
                User.BuildPolicyData();
                bool? result = userDao.UpdateUser(User);
                // Only an explicit true triggers the logo file and helper refresh; false or null
                // still closes the dialog with that value.
                if (result.HasValue && result.Value)
                {
                    try
                    {
                        // FileMode.Create overwrites any existing logo file. A failure here or in
                        // UserHelper.Initialize is only logged, because the database update has
                        // already gone through.
                        using (FileStream fs = new FileStream(Cal2FileSystem.Instance.UserLogoFile, FileMode.Create))
                        {
                            fs.Write(User.LogoOriginalData, 0, User.LogoOriginalData.Length);
                            fs.Flush();
                        }
                        UserHelper.Initialize();
                    }
                    catch (Exception err)
                    {
                        Cal2Logger.Instance.Exception(err);
                    }
                }
                this.RaiseCloseRequest(result);
            }
            catch (Exception err)
            {
                // Exceptions from the name check or the update go to the shared handler, and the
                // dialog stays open.
                ExceptionHelper.HandleException(err);
            }
        }

        /// <summary>
        /// 浏览
        /// </summary>
        private void Browse()
        {
            // No filter is set, so any file can be chosen; its whole content is read into memory
            // and converted by User.GetImage.
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            var result = openFileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                System.IO.FileStream fs = System.IO.File.OpenRead(openFileDialog.FileName); //OpenRead
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();
                fs.Dispose();
                User.LogoPicture = User.GetImage(bytes);
            }
        }

        /// <summary>
        /// 浏览电子签名图片
        /// </summary>
        private void BrowseESignature()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Image Formats (*.jpg;*.png;*.gif;*.bmp)|*.jpg;*.png;*.gif;*.bmp";
            var result = openFileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(openFileDialog.FileName);
                // Integer division counts whole mebibytes, so only files of 2 MiB or more are
                // refused: 1,900,000 bytes gives 1 and passes, 2,097,152 gives 2 and is refused.
                if (fileInfo.Length / (1024 * 1024) > 1)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_ESIGNATURETOOBIG"));
                    return;
                }
                System.IO.FileStream fs = System.IO.File.OpenRead(openFileDialog.FileName); //OpenRead
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();
                fs.Dispose();
                User.ESignaturePicture = User.GetImage(bytes);
                // The extension, dot included, is stored with the picture as its format.
                User.ESignFileFormat = System.IO.Path.GetExtension(openFileDialog.FileName);
            }

            // Recomputed even when the dialog was cancelled, using the same rule as the
            // constructor.
            IsShowClear = User?.Policy?.ForbidChangeESignature == false && User.ESignature != null;
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// 获取电子签名
        /// </summary>
        private void GetElectricSignature()
        {
            // The plugin helper supplies a file path for this user; if no file exists there, the
            // current signature is left as it is.
            string sacnFilePath = UserPluginHelper.GetElectricSignatureFile(User);
            if (File.Exists(sacnFilePath))
            {
                byte[] bytes = File.ReadAllBytes(sacnFilePath);
                // Scanned files go through GetESignatureImage, whereas browsed files use GetImage.
                User.ESignaturePicture = User.GetESignatureImage(bytes);
                User.ESignFileFormat = System.IO.Path.GetExtension(sacnFilePath);
            }

            IsShowClear = User?.Policy?.ForbidChangeESignature == false && User.ESignature != null;
        }

        /// <summary>
        /// 清除电子签名图片
        /// </summary>
        private void ClearElectricSignature()
        {
            User.ESignaturePicture = null;
            User.ESignFileFormat = null;
            // Unlike the other places, this ignores the policy and only checks whether
            // User.ESignature still holds data after the picture is cleared.
            IsShowClear = User.ESignature != null;
        }

        private bool _IsShowAccountBinding = false;

        /// <summary>
        /// 显示账号绑定
        /// </summary>
        public bool IsShowAccountBinding
        {
            get { return _IsShowAccountBinding; }
            set { SetPropertyValue(ref _IsShowAccountBinding, value, () => IsShowAccountBinding); }
        }

        /// <summary>
        /// Set by AccountBinding's background task and read by CanSave; it raises no change
        /// notification of its own.
        /// </summary>
        public bool IsUpdatingUser { get; set; }

        public IDelegateCommand AccountBindingCommand { get; private set; }

        /// <summary>
        /// Returns at once; the binding runs on a thread-pool task that is never awaited.
        /// </summary>
        public void AccountBinding()
        {
            var task = Task.Factory.StartNew(()=>
            {
                IsUpdatingUser = true;
                try
                {
                    // The property is copied to a local because a property cannot be passed by
                    // ref. The result, possibly a different instance, is assigned back through the
                    // setter so the view is notified.
                    User user = User;
                    UserPluginHelper.BindingAccount(ref user);
                    User = user;
                }
                catch (Exception err)
                {
                    Cal2Logger.Instance.Exception(err);
                }
                finally
                {
                    // Cleared in finally so that a failed binding does not leave saving disabled.
                    IsUpdatingUser = false;
                }
            });
        }
    }
}
