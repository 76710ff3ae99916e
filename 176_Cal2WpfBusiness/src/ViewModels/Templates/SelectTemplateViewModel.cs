/*
 * Lets the user pick one document template from a list, or skips the dialog when the global
 * selection mode says so. The constructor numbers the templates from 1 and decides visibility from
 * GlobalParam.Instance.SelectCertificateTemplateMode. It then preselects the first default
 * template, or else the first one. The static ShowDialog builds the view model and shows the view
 * on the application dispatcher only when needed. It returns the selection when the dialog result
 * is true or when the dialog was skipped.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Business.ViewModels.Templates
{
    class SelectTemplateViewModel : ModuleViewModel
    {
        #region
        public IDelegateCommand OKCommand { get; private set; }
        #endregion

        #region Propertys
        /// <summary>
        /// Stays true for Unknown or unlisted modes, because InitializeNeedToShowView leaves it
        /// unchanged then.
        /// </summary>
        public bool NeedToShowView { get; private set; } = true;

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        private ObservableCollection<DocumentDataView> _TemplateList;
        public ObservableCollection<DocumentDataView> TemplateList
        {
            get { return _TemplateList; }
            set { SetPropertyValue(ref _TemplateList, value, () => TemplateList); }
        }

        private DocumentDataView _SelectedDocumentDataView;
        public DocumentDataView SelectedDocumentDataView
        {
            get { return _SelectedDocumentDataView; }
            set { SetPropertyValue(ref _SelectedDocumentDataView, value, () => SelectedDocumentDataView); }
        }

        public ExcelOperationType OperationType { get; set; }
        #endregion
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Writes SequenceNumber onto each passed template object and enumerates userTemplateInfos
        /// once; a null argument throws in the foreach.
        /// </summary>
        public SelectTemplateViewModel(IEnumerable<DocumentDataView> userTemplateInfos)
        {
            OKCommand = new DelegateCommand(OK, CanOK);

            TemplateList = new ObservableCollection<DocumentDataView>();
            OperationType = ExcelOperationType.Print;

            var sequenceNumber = 1;
            foreach (var template in userTemplateInfos)
            {
                template.SequenceNumber = sequenceNumber;
                TemplateList.Add(template);
                sequenceNumber++;
            }
            
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_SELECTTEMPLATE");
            // Must run after TemplateList is filled, because Intelligent mode counts its items.
            InitializeNeedToShowView();
            // IsDefault is nullable and null counts as not default; an empty list leaves the
            // selection null, so CanOK stays false.
            SelectedDocumentDataView = TemplateList.FirstOrDefault(t => (t.IsDefault ?? false))
                ?? TemplateList.FirstOrDefault();
        }

        private void InitializeNeedToShowView()
        {
            var selectCertificateTemplateMode = GlobalParam.Instance.SelectCertificateTemplateMode;
            switch (selectCertificateTemplateMode)
            {
                case SelectTemplateMode.Intelligent:
                    // Shows the dialog only when there is a choice: with 2 templates it is shown,
                    // with 1 or 0 it is skipped.
                    NeedToShowView = TemplateList?.Count > 1 ? true : false;
                    break;
                case SelectTemplateMode.Multitemplate:
                    NeedToShowView = true;
                    break;
                case SelectTemplateMode.Singletemplate:
                    NeedToShowView = false;
                    break;
                // Unknown falls through to default and keeps the initial value true.
                case SelectTemplateMode.Unknown:

                default:
                    break;
            }
        }

        private bool CanOK()
        {
            return TemplateList != null && TemplateList.Count > 0 && SelectedDocumentDataView != null;
        }

        private void OK()
        {
            // Closing with true makes the dialog result true, so ShowDialog returns the current
            // selection.
            this.RaiseCloseRequest(true);
        }

        public static bool ShowDialog(IUIVisualizer uiVisualizer,
            object owner,
            IEnumerable<DocumentDataView> userTemplateInfos,
            out DocumentDataView selectTemplate)
        {
            bool? dialogResult = false;
            selectTemplate = null;

            var viewModel = new SelectTemplateViewModel(userTemplateInfos);

            if (viewModel.NeedToShowView)
            {
                // Invoke blocks until the modal dialog closes, so dialogResult is set before it is
                // read below.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    dialogResult = uiVisualizer.ShowDialog("Cal2ModuleSelectTemplateView", viewModel, owner);
                }));
            }
            else
            {
                // A skipped dialog counts as accepted and returns the preselected template; with
                // an empty list that is null, yet the method still returns true.
                dialogResult = true;
            }

            // Both null and false mean the selection was cancelled.
            if (dialogResult.HasValue && dialogResult.Value == true)
            {
                selectTemplate = viewModel.SelectedDocumentDataView;
                return true;
            }

            return false;
        }

    }
}
