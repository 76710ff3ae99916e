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
using Cal2.DomainModel.Terminology;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    /// <summary>
    /// Dialog view model for creating or editing a device-under-test category; a null category
    /// passed in means create.
    /// </summary>
    [ExportViewModel("Cal2Module_NewUUTCategorie")]
    public class NewUUTCategorieViewModel : ViewModel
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

        public bool CanSave
        {
            get 
            {
                // Unlike the reference-category dialog, this reads the entity's own Name, which
                // the view edits directly.
                return !string.IsNullOrEmpty(UUTCategory.Name);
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

        private UUTCategory _UUTCategory;

        public UUTCategory UUTCategory
        {
            get { return _UUTCategory; }
            set { SetPropertyValue(ref _UUTCategory, value, ()=>UUTCategory); }
        }


        public NewUUTCategorieViewModel(UUTCategory uutCategory)
        {
            // IsNew must be taken before the null argument is replaced, or a new category would be
            // treated as an edit.
            IsNew = (uutCategory == null);
            if (uutCategory == null)
            {
                uutCategory = new UUTCategory();
                // A new category starts as included in the schedule.
                uutCategory.IntoSchedule = true;
            }
            
            OKCommand = new DelegateCommand(Save, () => CanSave);

            UUTCategory = uutCategory;
        }

        private void Save()
        {
            try
            {
                //名称不能重复 
                var byUUTCategoryName = UUTCategoryDAO.GetDataByName(UUTCategory.Name);

                // A new name clashes with any existing match; an edited name clashes only if
                // another category has it. One match with the same NewCategoryID is the record
                // itself, so saving without renaming passes.
                if ((IsNew && byUUTCategoryName.Count >= 1) || (!IsNew && (byUUTCategoryName.Count > 1 || (byUUTCategoryName.Count == 1 && byUUTCategoryName[0].NewCategoryID != UUTCategory.NewCategoryID))))
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LAB_MODULE_BASEDATA_PROMPT_NAMEEXISTS"));
                    return;
                }

                UUTCategory.IsDelete = false;
                if (IsNew)
                    UUTCategory.CreateDate = DateTime.Now;
                UUTCategory.UpdateDate = DateTime.Now;
                var App = Application.Current as IApp;
                UUTCategory.Operator = App.LoginUser;
                var isOK = UUTCategoryDAO.Save(UUTCategory);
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
