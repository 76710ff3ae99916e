/*
 * Holds the state of a dialog that creates or edits a user calibration specification, and writes
 * it back through UUTProfileDAO. The constructor sets the mode from the profile's ID and loads the
 * classifications. For a new profile it defaults the selections; for an existing one it copies the
 * profile's fields into bindable properties. OK is enabled once a name is entered and runs Save,
 * which writes the properties back onto the same Profile object, stamps dates and operator, and
 * asks the view to close only when the DAO reports success.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UserCalSpecifications.ViewModels
{
    /// <summary>
    /// View model of the dialog that creates a user calibration specification or edits one. A user
    /// specification is a UUT profile that is not a system profile (the list shows the profiles
    /// with IsSystem false); whether it is new follows from whether the profile has an ID.
    /// </summary>
    public class NewUserCalSpecificationViewModel : ViewModel
    {
        /// <summary>
        /// A new specification, enabled.
        /// </summary>
        public NewUserCalSpecificationViewModel()
            : this(new UUTConfiguration() { IsEnable = true })
        {
        }

        public NewUserCalSpecificationViewModel(UUTConfiguration profile)
        {
            // A null or empty ID means a new profile. Any other value means edit mode, and Save
            // then leaves the class and type IDs untouched.
            IsNew = string.IsNullOrEmpty(profile.ID);
            Profile = profile;
            // Loaded before any selection is set, so a new profile can default to the first entry.
            // An empty list leaves both selections null.
            UUTClassifications = new ObservableCollection<UUTClassification>(UUTTypeHelper.LoadUUTClassifications());
            if (IsNew)
            {
                IsEnable = true;
                // Going through the property setter also sets SelectedUUTType to the first type of
                // that classification, when it has one.
                if (UUTClassifications.Count > 0)
                    SelectedUUTClassification = UUTClassifications[0];
            }
            else
            {
                ProfileName = profile.Name;
                Description = profile.Description;
                IsEnable = profile.IsEnable;
                // Order matters here. Assigning the classification runs its setter, which picks
                // that classification's first type; the next line then overwrites it with the
                // saved type. Swapping the two lines would leave the first type selected instead
                // of the saved one.
                SelectedUUTClassification = profile.CurrentUUTClassification;
                SelectedUUTType = profile.CurrentUUTType;
            }

            // A null or empty name disables OK. A name of only spaces still passes.
            OKCommand = new DelegateCommand(Save, () => !string.IsNullOrEmpty(ProfileName));
            // The title key is chosen by mode, so the same dialog shows either a create title or
            // an edit title.
            Title = LanguageHelper.Instance.GetString(IsNew ? "LANG_MODULE_UUTPROFILE_NEWUUTPROFILE" : "LANG_MODULE_UUTPROFILE_EDITUUTPROFILE");
        }

        public IDelegateCommand OKCommand { get; private set; }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => this.Title); }
        }
        private string _Title;

        /// <summary>
        /// This is the object passed in, not a copy. Save changes it in place before calling the
        /// DAO, so the caller's object carries the edits even when saving fails.
        /// </summary>
        public UUTConfiguration Profile { get; private set; }

        public bool IsNew { get; private set; }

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

        public ObservableCollection<UUTClassification> UUTClassifications { get; private set; }

        /// <summary>
        /// Choosing a classification picks the first type of its list.
        /// </summary>
        public UUTClassification SelectedUUTClassification
        {
            get { return _SelectedUUTClassification; }
            set
            {
                // The type is reset only when SetPropertyValue reports a change and the new
                // classification has at least one type. Setting null, or a classification whose
                // type list is null or empty, keeps the previous type.
                if (SetPropertyValue(ref _SelectedUUTClassification, value, () => this.SelectedUUTClassification)
                    && value != null && value.UUTTypeList != null && value.UUTTypeList.Count > 0)
                {
                    SelectedUUTType = value.UUTTypeList[0];
                }
            }
        }
        private UUTClassification _SelectedUUTClassification;

        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, () => this.SelectedUUTType); }
        }
        private UUTType _SelectedUUTType;

        /// <summary>
        /// Saves the specification as a user profile and closes the dialog with true; class and
        /// type are written only for a new one.
        /// </summary>
        private void Save()
        {
            try
            {
                if (IsNew)
                {
                    // CreateDate is written only for a new profile, so an edited profile keeps its
                    // original creation time.
                    Profile.CreateDate = DateTime.Now;
                    // A null selection leaves the existing ID on the profile as it was.
                    if (SelectedUUTClassification != null)
                        Profile.UUTClassID = SelectedUUTClassification.ClassID;
                    if (SelectedUUTType != null)
                        Profile.UUTTypeID = SelectedUUTType.UUTTypeID;
                }
                Profile.Name = ProfileName;
                Profile.Description = Description;
                Profile.IsEnable = IsEnable;
                // This is always false here, so anything saved from this dialog becomes a user
                // profile, even a system profile opened for editing.
                Profile.IsSystem = false;
                Profile.UpdateDate = DateTime.Now;
                // The operator is set only when the running application implements IApp. Otherwise
                // the profile keeps its previous Operator.
                IApp app = Application.Current as IApp;
                if (app != null)
                    Profile.Operator = app.LoginUser;

                // On a false return the dialog stays open with no message, though Profile has
                // already been changed in memory.
                if (UUTProfileDAO.Save(Profile))
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the DAO or from reading LoginUser are routed here instead of
                // closing the dialog.
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
