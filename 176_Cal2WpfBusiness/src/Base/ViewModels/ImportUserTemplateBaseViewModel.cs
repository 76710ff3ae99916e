/*
 * Shared base for template import dialogs. It owns the source file path, the error message and OK
 * gate derived from that path, and the two commands. Subclasses override Initialize to fill their
 * lists, usually with GenerateTemplateTypeItems, OpenFolder to set UserTemplateFilePath, and OK to
 * perform the import. The protected setter on ImportSuccessfulFiles lets a subclass's OK publish
 * the imported documents. The OK command can run only while a file path is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class ImportUserTemplateBaseViewModel : Cal2.Wpf.ModuleBase.ModuleViewModel
    {
        #region Commands
        /// <summary>
        /// 打开文件夹
        /// </summary>
        public IDelegateCommand OpenFolderCommand { get; private set; }

        /// <summary>
        /// 确认, 生成导入项
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        #endregion

        #region Actions

        /// <summary>
        /// A no-op here. Both hooks are bound to the commands in the constructor through virtual
        /// dispatch, so a subclass override is what runs when a command fires.
        /// </summary>
        protected virtual void OpenFolder()
        {
        }

		/// <summary>
		/// 给OK期待操作
		/// </summary>
        protected virtual void OK()
        {
        }
        #endregion

        /// <summary>
        /// Null until a subclass's OK assigns it.
        /// </summary>
        public List<DocumentData> ImportSuccessfulFiles { get; protected set; }

        #region Source Files
        /// <summary>
        /// 用户选择模板的文件
        /// </summary>
        private string _UserTemplateFilePath;
        public string UserTemplateFilePath
        {
            get { return _UserTemplateFilePath; }
            set
            {
                // Re-publishes UserTemplateFileErrorMessage, which is computed from the path, so
                // the bound message and EnableOK follow each change.
                if (SetPropertyValue(ref _UserTemplateFilePath, value, () => UserTemplateFilePath))
                {
                    RaisePropertyChanged(() => UserTemplateFileErrorMessage);
                }
            }
        }


        #region ValidTemplateFileName

        private string _ValidTemplateFileName;
        public virtual string ValidTemplateFileName
        {
            get { return _ValidTemplateFileName; }
            set
            {
                if (SetPropertyValue(ref _ValidTemplateFileName, value, () => ValidTemplateFileName))
                {
                }
            }
        }

        #endregion

        #region UserTemplateFileErrorMessage
        private string _UserTemplateFileErrorMessage;
        public virtual string UserTemplateFileErrorMessage
        {
            get
            {
                // Recomputed on every read rather than stored by a setter. A null or empty path
                // gives the localized prompt to select a template file, and any other path gives
                // an empty string. The field only mirrors the last result.
                string result = string.Empty;

                if (string.IsNullOrEmpty(UserTemplateFilePath))
                {
                    _UserTemplateFileErrorMessage = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_TEMPLATESETTING_SELECTTEMPLATEFILE");
                    result = _UserTemplateFileErrorMessage;
                }
                else
                {
                    result = _UserTemplateFileErrorMessage = string.Empty;
                }

                return result;
            }
        }


        #endregion


        /// <summary>
        /// 模板文件编码格式
        /// </summary>
        public string UserTemplateEncoding { get; set; }


        /// <summary>
        /// True only while the error message is empty, that is, while a non-empty path is set; it
        /// serves as the can-execute check for OKCommand.
        /// </summary>
        public virtual bool EnableOK
        {
            get
            {
                return string.IsNullOrEmpty(UserTemplateFileErrorMessage);
            }
        }
        #endregion

        public ImportUserTemplateBaseViewModel()
        {
            OpenFolderCommand = new DelegateCommand(OpenFolder); 
            OKCommand = new DelegateCommand(OK, () => EnableOK); 
            SelectFileWaterMark = LanguageHelper.Instance.GetString("LANG_MODULE_SELECTFILE");

            // This moves the path from null to empty, which counts as a change and notifies
            // UserTemplateFileErrorMessage, so the prompt shows from the start.
            UserTemplateFilePath = string.Empty;
        }

        #region 初始化界面

        public virtual void Initialize(IEnumerable<TemplateTypeTreeviewNode> userTemplateTypeNodeList)
        {
            
        }

        #endregion



        #region Utilities
        protected ObservableCollection<TemplateTypeListItem> GenerateTemplateTypeItems<T>(IEnumerable<T> itemsDataContext,
            Func<T, string> getNameString,
            Func<T, string> getDBValue,
            Func<T, string> getTypeRelationValue,
            bool insertEmpty,
            bool insertAll = false)
        {
            // Forwards with no template file name selector, so items built through this overload
            // leave ValidTemplateFileName unset.
            return GenerateTemplateTypeItems(itemsDataContext, getNameString, getDBValue, getTypeRelationValue, null, insertEmpty, insertAll);
        }

        protected ObservableCollection<TemplateTypeListItem> GenerateTemplateTypeItems<T>(IEnumerable<T> itemsDataContext,
            Func<T, string> getNameString,
            Func<T, string> getDBValue,
            Func<T, string> getTypeRelationValue,
            Func<T, string> getValidTemplateFileName,
            bool insertEmpty,
            bool insertAll = false)
        {
            // A null source returns null rather than an empty collection; ShowReportType, for one,
            // treats a null list as hidden.
            ObservableCollection<TemplateTypeListItem> items = null;
            if (itemsDataContext != null)
            {
                items = new ObservableCollection<TemplateTypeListItem>();
                // The sentinels come first, Empty before All; for example, two tags with
                // insertEmpty true and insertAll false give Empty, item1, item2.
                if (insertEmpty) items.Add(TemplateTypeListItem.Empty);
                if (insertAll) items.Add(TemplateTypeListItem.All);
                foreach (var item in itemsDataContext)
                {
                    TemplateTypeListItem listItem = null;

                    string name = null;
                    if (getNameString != null) name = getNameString(item);

                    string value = null;
                    if (getDBValue != null) value = getDBValue(item);

                    // If the name or value selector is missing or returns null, listItem stays
                    // null and a null element is still added. The relation and file name selectors
                    // are optional.
                    if (name != null && value != null)
                    {
                        listItem = new TemplateTypeListItem(name, value);
                        if (getTypeRelationValue != null)
                            listItem.TypeRelationValue = getTypeRelationValue(item);

                        if (getValidTemplateFileName != null)
                            listItem.ValidTemplateFileName = getValidTemplateFileName(item);
                    }

                    items.Add(listItem);
                }
            }

            return items;
        }
        #endregion

        private string _SelectFileWaterMark;
        public string SelectFileWaterMark
        {
            get { return _SelectFileWaterMark; }
            set
            {
                SetPropertyValue(ref _SelectFileWaterMark, value, () => SelectFileWaterMark);
            }
        }

    }
}
