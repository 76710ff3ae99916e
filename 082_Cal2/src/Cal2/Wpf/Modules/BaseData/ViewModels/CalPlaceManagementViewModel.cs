/*
 * Edits the CalPlaceListString setting. The constructor loads the stored settings through
 * GlobalParamDAO and copies GlobalParam.Instance.CalPlaceListString into a bindable property. Save
 * writes the edited text back to GlobalParam, persists it and requests the dialog close with true.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    [ExportViewModel("Cal2_CalPlaceManagementViewModel")]
    public class CalPlaceManagementViewModel : ViewModel
    {
        #region Properties

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                SetPropertyValue(ref _title, value, () => Title);
            }
        }

        private string _CalPlaceListString;
        public string CalPlaceListString
        {
            get { return _CalPlaceListString; }
            set
            {
                SetPropertyValue(ref _CalPlaceListString, value, () => CalPlaceListString);
            }
        }

        public IDelegateCommand OKCommand { get; private set; }
        #endregion

        #region Constructor

        public CalPlaceManagementViewModel()
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_LABORATORY_CALPLACELISTMANAGEMENT");
            OKCommand = new DelegateCommand(Save);
            // Must run before the copy below, or the property would take whatever GlobalParam held
            // before loading.
            GlobalParamDAO.LoadCalPlaceSetting();
            CalPlaceListString=GlobalParam.Instance.CalPlaceListString;
        }

        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            try
            {
                // SaveCalPlaceSetting takes no argument, so the edited text reaches it only
                // through this assignment to GlobalParam.Instance.
                GlobalParam.Instance.CalPlaceListString = CalPlaceListString;
                GlobalParamDAO.SaveCalPlaceSetting();
                
                // Reached only if saving did not throw; on an exception the dialog stays open
                // after ExceptionHelper handles it.
                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
