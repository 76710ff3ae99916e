/*
 * Backs a dialog that imports one user template file together with a set of tags. The tag tree is
 * built from DocumentTagDAO when the view model is created, and PickedTemplateTags starts empty
 * and is filled from the view. OpenFolder stores the chosen file path. OK sends the path and the
 * picked tags to TemplateTypeHelper as a "TaggedTemplates" document and then asks the host to
 * close the dialog with a true result.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    public class EditUserTemplateInfoViewModel : ModuleViewModel
    {
        #region 字段
        private bool _IsEditUserTemplateInfo;
        private ObservableCollection<DocumentTag> _PickedTemplateTags;
        private ObservableCollection<TemplateTagTreeViewNode> _TemplateTagTreeViewNodes;
        private TemplateTagTreeViewNode _SelectedTagNode;
        private string _UserTemplateFilePath;
        #endregion

        #region 属性
        public IDelegateCommand PreviewCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand OpenFolderCommand { get; private set; }
        public bool IsEditUserTemplateInfo
        {
            get { return _IsEditUserTemplateInfo; }
            set
            {
                this.SetPropertyValue(ref _IsEditUserTemplateInfo, value, () => this.IsEditUserTemplateInfo);
            }
        }
        public ObservableCollection<DocumentTag> PickedTemplateTags
        {
            get { return _PickedTemplateTags; }
            set
            {
                this.SetPropertyValue(ref _PickedTemplateTags, value, () => this.PickedTemplateTags);
            }
        }

        public ObservableCollection<TemplateTagTreeViewNode> TemplateTagTreeViewNodes
        {
            get { return _TemplateTagTreeViewNodes; }
            set
            {
                this.SetPropertyValue(ref _TemplateTagTreeViewNodes, value, () => this.TemplateTagTreeViewNodes);
            }
        }
        /// <summary>
        /// 选择的标签节点
        /// </summary>
        public TemplateTagTreeViewNode SelectedTagNode
        {
            get { return _SelectedTagNode; }
            set
            {
                this.SetPropertyValue(ref _SelectedTagNode, value, () => this.SelectedTagNode);
            }
        }

        public string UserTemplateFilePath
        {
            get { return _UserTemplateFilePath; }
            set
            {
                this.SetPropertyValue(ref _UserTemplateFilePath, value, () => this.UserTemplateFilePath);
            }
        }
        #endregion
        /// <summary>
        /// 构造
        /// </summary>
        public EditUserTemplateInfoViewModel()
            : base()
        {
            // Commands and collections are created before the view binds. The tag tree is loaded
            // once for each dialog instance, and each dialog starts with no picked tags.
            PreviewCommand = new DelegateCommand(Preview);
            OKCommand = new DelegateCommand(OK);
            OpenFolderCommand = new DelegateCommand(OpenFolder);
            TemplateTagTreeViewNodes = DocumentTagDAO.BuildRootTreeNodes();
            PickedTemplateTags = new ObservableCollection<DocumentTag>();
        }
        #region Command
        private void Preview()
        {

        }
        /// <summary>
        /// Imports whatever is in UserTemplateFilePath and PickedTemplateTags at the moment of
        /// confirmation. The path is used as it is, whether it came from OpenFolder or was set
        /// through binding. RaiseCloseRequest(true) runs only after the import call returns, so a
        /// throwing import leaves the dialog open.
        /// </summary>
        private void OK()
        {
            // The record describing the imported file carries only its file type, which marks the
            // import as a tagged template.
            var importTemplateFile = new DocumentDataView{FileType = "TaggedTemplates"};
            var importTemplateFileInfo = new ImportTemplateFileInfo();
            importTemplateFileInfo.FullFilePath = UserTemplateFilePath;
            importTemplateFileInfo.DBFields = importTemplateFile;
            TemplateTypeHelper.ImportTemplateFileWithTags(importTemplateFileInfo, PickedTemplateTags);
            this.RaiseCloseRequest(true);
        }

        private void OpenFolder()
        {
            // The picker has no extension filter and allows a single file. CheckFileExists and
            // CheckPathExists make the dialog refuse names that do not exist on disk.
            var dialog = new OpenFileDialog();
            dialog.Filter = "All Files (*.*)|*.*";
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.Multiselect = false;
            // On cancel the previous path is kept.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                UserTemplateFilePath = dialog.FileName;
            }
        }
        #endregion
    }
}
