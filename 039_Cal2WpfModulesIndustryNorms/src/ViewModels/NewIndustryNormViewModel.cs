/*
 * Backs the dialog that creates or edits one IndustryNorm. The constructor treats an empty NormID
 * as a new norm and fills defaults; otherwise it copies the norm's fields into separate bindable
 * properties, so typing does not touch the entity before Save. Save writes those properties back,
 * stamps the dates and the logged-in user, and persists the norm through IndustryNormDAO. It
 * closes the dialog with true only on success, and the caller reloads only on that true. OK is
 * enabled only while both Code and Name are non-empty.
 */
using System;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Modules.IndustryNorms.ViewModels
{
    public class NewIndustryNormViewModel : ViewModel
    {
        #region Commands

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand SelectDeviceCommand { get; private set; }
        public IDelegateCommand BrowseCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the caller's own instance, so Save changes the object the caller holds, not a
        /// copy.
        /// </summary>
        private IndustryNorm _IndustryNorm;
        public IndustryNorm IndustryNorm
        {
            get { return _IndustryNorm; }
            set { SetPropertyValue(ref _IndustryNorm, value, "IndustryNorm"); }
        }

        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { SetPropertyValue(ref _Code, value, "Code"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        private string _Issuer;
        public string Issuer
        {
            get { return _Issuer; }
            set { SetPropertyValue(ref _Issuer, value, "Issuer"); }
        }
        private DateTime _ReleaseDate;
        public DateTime ReleaseDate
        {
            get { return _ReleaseDate; }
            set { SetPropertyValue(ref _ReleaseDate, value, "ReleaseDate"); }
        }

        private DateTime _ImplementationDate;
        public DateTime ImplementationDate
        {
            get { return _ImplementationDate; }
            set { SetPropertyValue(ref _ImplementationDate, value, "ImplementationDate"); }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, "Description"); }
        }

        private string _ResxName;
        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, "ResxName"); }
        }


        private bool _IsEnable;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, "IsEnable"); }
        }

        private bool _IsObsolete;
        public bool IsObsolete
        {
            get { return _IsObsolete; }
            set { SetPropertyValue(ref _IsObsolete, value, "IsObsolete"); }
        }


        private bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }

        /// <summary>
        /// Both Code and Name must be non-null and non-empty; for example, Code "A1" with Name ""
        /// gives false and disables OK.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (String.IsNullOrEmpty(Code) || String.IsNullOrEmpty(Name))
                {
                    return false;
                }
                return true;
            }
        }

        #endregion

        #region Construactor
        public NewIndustryNormViewModel(IndustryNorm industryNorm)
        {
            // A null or empty NormID marks a norm not yet stored; any other value switches to edit
            // mode.
            IsNew = String.IsNullOrEmpty(industryNorm.NormID) ? true : false;
            IndustryNorm = industryNorm;
            if (IsNew)
            {
                IsEnable = true;
                IsObsolete = false;
                // Both dates default to the moment the dialog opens. Code and Name stay null, so
                // OK stays disabled until both are entered.
                ReleaseDate = DateTime.Now;
                ImplementationDate = DateTime.Now;
            }
            else
            {
                // The entity's values are copied into the dialog properties; editing these leaves
                // the entity unchanged until Save.
                Code = industryNorm.Code;
                Name = industryNorm.Name;
                ReleaseDate = industryNorm.ReleaseDate;
                ImplementationDate = industryNorm.ImplementationDate;
                Issuer = industryNorm.Issuer;
                IsEnable = industryNorm.IsEnable;
                IsObsolete = industryNorm.IsObsolete;
                Description = industryNorm.Description;
                ResxName = industryNorm.ResxName;
            }

            // CanSave is the can-execute check, so OK follows the Code and Name rule.
            OKCommand = new DelegateCommand(Save, () => CanSave);
            BrowseCommand = new DelegateCommand(Browse);
            SelectDeviceCommand = new DelegateCommand(SelectDevice);
            if (IsNew)
            {
                // The title comes from a localized resource key chosen by the new or edit mode.
                Title = LanguageHelper.Instance.GetString("LANG_DOMAIN_INDUSTRYNORM_NEWINDUSTRYNORM");
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("LANG_DOMAIN_INDUSTRYNORM_EDITINDUSTRYNORM");
            }
        }
        #endregion

        #region Methods

        private void Save()
        {
            try
            {
                // CreateDate is stamped only for a new norm; UpdateDate and Operator are refreshed
                // on every save.
                if (IsNew) IndustryNorm.CreateDate = DateTime.Now;
                IndustryNorm.Code = Code;
                IndustryNorm.Name = Name;
                IndustryNorm.ReleaseDate = ReleaseDate;
                IndustryNorm.ImplementationDate = ImplementationDate;
                IndustryNorm.Issuer = Issuer;
                IndustryNorm.Description = Description;
                IndustryNorm.IsEnable = IsEnable;
                IndustryNorm.IsObsolete = IsObsolete;
                IndustryNorm.UpdateDate = DateTime.Now;
                // If the running application is not an IApp, the cast gives null, the next line
                // throws, and the catch below handles it with the dialog still open.
                IApp currentApp = Application.Current as IApp;
                IndustryNorm.Operator = currentApp.LoginUser;
                IndustryNorm.ResxName = ResxName;
                // The entity fields are already overwritten at this point. If Save returns false
                // the dialog stays open, but the caller's object keeps the new values.
                if (IndustryNormDAO.Save(IndustryNorm))
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Browse()
        {

        }

        private void SelectDevice()
        {

        }
        #endregion

    }
}
