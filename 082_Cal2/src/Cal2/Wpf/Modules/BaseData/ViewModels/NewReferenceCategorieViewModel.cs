using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Text;
using System.Windows;
using ServiceProxies = Cal2.ServiceRef;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Terminology;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    /// <summary>
    /// Dialog view model for creating or editing a reference-standard category; a null category
    /// passed in means create.
    /// </summary>
    [ExportViewModel("Cal2Module_NewReferenceCategorie")]
    public class NewReferenceCategorieViewModel : ViewModel
    {
        /// <summary>
        /// OK按钮
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        private string _title;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, ()=>Title);
            }
        }

        private bool _IsNew;

        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, ()=>IsNew); }
        }

        private bool _CanSave;

        /// <summary>
        /// Evaluated on demand from Name, so the OK command's enabled state follows whatever Name
        /// currently holds.
        /// </summary>
        public bool CanSave
        {
            get 
            {
                return !string.IsNullOrEmpty(Name);
            }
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
                SetPropertyValue(ref _NameBorderBrushColor, value, "NameBorderBrushColor");
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, "Name");
                // An empty or null name turns the name box red as a required-field hint; any other
                // text restores the gray border.
                if (_Name != null && _Name != string.Empty)
                {
                    NameBorderBrushColor = "LightGray";
                }
                else
                {
                    NameBorderBrushColor = "Red";
                }
            }
        }

        private ReferenceCategory _ReferenceCategory;

        public ReferenceCategory ReferenceCategory
        {
            get { return _ReferenceCategory; }
            set { SetPropertyValue(ref _ReferenceCategory, value, ()=>ReferenceCategory); }
        }


        public NewReferenceCategorieViewModel(ReferenceCategory referenceCategory)
        {
            // IsNew must be taken before the null argument is replaced, or a new category would be
            // treated as an edit.
            IsNew = (referenceCategory == null);
            if (referenceCategory == null)
            {
                referenceCategory = new ReferenceCategory();
                // A new category starts as included in the schedule; the field is a byte here, so
                // true is stored as 1.
                referenceCategory.IntoSchedule = Convert.ToByte(true);
            }
            
            OKCommand = new DelegateCommand(Save, () => CanSave);

            ReferenceCategory = referenceCategory;
            // Name is copied out of the entity so edits stay in the dialog until Save writes them
            // back.
            Name = referenceCategory.Name;
        }

        private void Save()
        {
            try
            {
                //名称不能重复 
                var byReferenceCategoryName = ReferenceCategoryDAO.GetDataByName(Name);

                // A new name clashes with any existing match; an edited name clashes only if
                // another category has it. One match with the same NewCategoryID is the record
                // itself, so saving without renaming passes.
                if ((IsNew && byReferenceCategoryName.Count >= 1) || (!IsNew && (byReferenceCategoryName.Count > 1 || (byReferenceCategoryName.Count == 1 && byReferenceCategoryName[0].NewCategoryID != ReferenceCategory.NewCategoryID))))
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LAB_MODULE_BASEDATA_PROMPT_NAMEEXISTS"));
                    return;
                }
                // Name is written back only after the duplicate check, so a rejected save leaves
                // the entity unchanged.
                ReferenceCategory.Name = Name;

                ReferenceCategory.IsDelete = false;
                if (IsNew)
                    ReferenceCategory.CreateDate = DateTime.Now;
                ReferenceCategory.UpdateDate = DateTime.Now;
                var App = Application.Current as IApp;
                ReferenceCategory.Operator = App.LoginUser;
                var isOK = ReferenceCategoryDAO.Save(ReferenceCategory);
                // The dialog closes with the result of the save, so a failed save still closes it.
                this.RaiseCloseRequest(isOK);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

    }


}
