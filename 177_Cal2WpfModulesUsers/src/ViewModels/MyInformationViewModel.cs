/*
 * Shows the logged-in user's own record and lets them edit it or change their password through
 * dialogs. Loading runs on a background thread that fetches the user for the application's login
 * user, derives a localized gender label, decides whether the change-password button shows, and
 * keeps a property-by-property copy of the loaded user in a private field. After either dialog
 * returns true, the record is reloaded, and a log entry naming the operation is written if system
 * logging is switched on.
 */
using System;
using System.Text;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.Wpf.Modules.Users.Views;
using Cal2.Wpf.Modules.Users.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Threading;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2ModuleUserMyInfoVM")]
    class MyInformationViewModel : ModuleViewModel
    {
        #region Members
        private UserDAO userDAO;
        private User _User;
        /// <summary>
        /// Shallow copy of User made by CloneObject after each load; ChangePassword writes the new
        /// password into it before reloading.
        /// </summary>
        private object user;
        #endregion

        #region ViewModel properties
        public IDelegateCommand RefreshCommand
        {
            get;
            private set;
        }
        public IDelegateCommand EditCommand
        {
            get;
            private set;
        }
        public IDelegateCommand ChangePasswordCommand
        {
            get;
            private set;
        }
        public User User
        {
            get { return _User; }
            set { SetPropertyValue(ref _User, value, "User"); }
        }

        private String _Gender;
        public String Gender
        {
            get { return _Gender; }
            set { SetPropertyValue(ref _Gender, value, "Gender"); }
        }

        #endregion

        #region
        [System.ComponentModel.Composition.Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Constructor
        public MyInformationViewModel()
        {
            RefreshCommand = new DelegateCommand(RefreshInformation);
            EditCommand = new DelegateCommand(Edit);
            ChangePasswordCommand = new DelegateCommand(ChangePassword);

            // Loading starts as soon as the view model is built, and User stays null until the
            // background thread finishes its first load.
            RefreshInformation();
        }
        #endregion

        #region Method
        private void RefreshInformation()
        {
            // Data access and property updates run off the UI thread; IsWaittingStatus is raised
            // for the whole load and cleared in finally even when loading throws.
            Thread thread = new Thread(() =>
            {
                try
                {
                    IsWaittingStatus = true;

                    userDAO = new UserDAO();
                    IApp currentApp = System.Windows.Application.Current as IApp;
                    User = userDAO.GetUser(currentApp.LoginUser);

                    // Any value other than exactly "Female", including null, shows the male label.
                    if (User.Gender == "Female")
                        Gender = LanguageHelper.Instance.GetString("LANG_MODULE_USER_GENDER_FEMALE");
                    else
                        Gender = LanguageHelper.Instance.GetString("LANG_MODULE_USER_GENDER_MALE");

                    // Change password is offered only when the policy allows it and the user isn't
                    // flagged as platform; a null IsPlatform counts as false, so
                    // ForbidChangePassword false with IsPlatform null gives true.
                    IsShowChangePassword = !User.Policy.ForbidChangePassword && !(User.IsPlatform ?? false);

                    user = this.CloneObject(User);
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            thread.IsBackground = true;
            // Culture is applied before Start, so it is in place when the thread looks up the
            // localized gender label.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }
        private void Edit()
        {
            try
            {
                // The dialog receives the same User instance; only a true result triggers reload
                // and logging, while false or null does nothing.
                EditMyInformationViewModel vm = new EditMyInformationViewModel(User);
                vm.Title = LanguageHelper.Instance.GetString("USER_MODULE_USER_EDITMYINFORMATION");

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Users_EditMyInformationView", vm);
                if (result.HasValue && result.Value)
                {
                    this.RefreshInformation();
                    this.AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD");
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }
        private void ChangePassword()
        {
            try
            {
                ChangePasswordViewModel vm = new ChangePasswordViewModel(User);
                vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORD");

                bool? result = _uiVisualizer.ShowDialog("Cal2Module_ChangeUserPassword", vm);

                // On success the password now held by User is copied into the clone, and then
                // everything is reloaded.
                if (result.HasValue && result.Value)
                {
                    ((User)user).Password = User.Password;
                    this.RefreshInformation();
                    this.AddSystemLog("LANG_MODULE_USER_CHANGEPASSWORD");
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowChangePassword;
        public bool IsShowChangePassword
        {
            get { return _IsShowChangePassword; }
            set { SetPropertyValue(ref _IsShowChangePassword, value, "IsShowChangePassword"); }
        }

        /// <summary>
        /// Sets both visibility flags to true; IsShowChangePassword is also assigned during
        /// loading, so whichever runs later decides the value.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowEdit = true;
            IsShowChangePassword = true;
        }

        public void AddSystemLog(string operationTypeResxName)
        {
            // Nothing is written unless system logging is switched on globally.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();

                // Module class and module name use fixed resource keys, only the operation type
                // varies, and both detail fields are empty strings.
                string strModuleClass = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                string strModuleName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_MYINFORMATION");
                string strOperationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string strLogDetail = "";
                string strLogDetail1 = "";

                log = SystemLog.CreateLog(strModuleClass, strModuleName, strOperationType, strLogDetail, strLogDetail1);

                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(log);
            }
        }

        /// <summary>
        /// Builds a new instance of the same runtime type through its parameterless constructor and
        /// copies every public writable property onto it. Values are copied by reference, so
        /// reference-type properties are shared between original and copy, and read-only properties
        /// keep the constructor's defaults.
        /// </summary>
        private object CloneObject(object o)
        {
            Type t = o.GetType();
            System.Reflection.PropertyInfo[] pi = t.GetProperties();

            object p = t.InvokeMember("",
              System.Reflection.BindingFlags.CreateInstance, null, o, null);
            foreach (System.Reflection.PropertyInfo f in pi)
            {
                if (f.CanWrite)
                {
                    object value = f.GetValue(o, null);
                    f.SetValue(p, value, null);
                }
            }
            return p;
        }


        #endregion



    }
}
