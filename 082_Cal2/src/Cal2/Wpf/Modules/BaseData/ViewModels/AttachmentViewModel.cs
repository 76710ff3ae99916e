/*
 * Manages the attachments that belong to one owner ID. It loads them through AttachmentDAO and
 * orders them with SequencingService, then exposes commands to add, replace, view, download,
 * annotate and delete them. Uploads and downloads go through FileServiceHelper into a server
 * folder built from GlobalParam.Instance.AttType. After each change the code calls Refresh, which
 * reloads the list and tries to keep the same attachment selected. AttachSelectionChanged mirrors
 * the grid selection into SelectedAttachmentList and IsSelectedOne, and the command enable checks
 * read those values. View and Download share Filepath, DownloadThread and IsDownloaded with
 * Downloadfile, which runs on a background thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cal2.ServiceRef;

using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using WpfApplication = System.Windows.Application;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System.Windows.Forms;
using DataGrid = System.Windows.Controls.DataGrid;
using FileServiceReference = Cal2.ServiceRef.FileServiceReference;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    public class AttachmentViewModel : ViewModel
    {
        /// <summary>
        /// Assigned only through the MEF Import attribute; Remark uses it to show the remark
        /// dialog, so the object must be composed before that command runs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region Properties

        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand ViewCommand { get; private set; }
        public IDelegateCommand DownloadCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand RemarkCommand { get; private set; }
        public IDelegateCommand ReplaceCommand { get; private set; }
        public IDelegateCommand AttachSelectionChangedCommand { get; private set; }
        /// <summary>
        /// Enable checks handed to the DelegateCommands. Delete, Download and Remark need a current
        /// attachment. Replace and View also need IsSelectedOne, because they act on
        /// SelectedAttachment alone.
        /// </summary>
        private bool CanDelete
        {
            get { return SelectedAttachment != null; }
        }
        private bool CanReplace
        {
            get { return SelectedAttachment != null && IsSelectedOne; }
        }
        private bool CanView
        {
            get { return (SelectedAttachment != null && IsSelectedOne); }
        }
        /// <summary>
        /// Starts true to match the constructor, which seeds SelectedAttachmentList with a single
        /// item.
        /// </summary>
        private bool _IsSelectedOne = true;
        private bool CanDownload
        {
            get { return (SelectedAttachment != null); }
        }

        private bool CanRemark
        {
            get { return (SelectedAttachment != null); }
        }
        public bool IsSelectedOne
        {
            get { return _IsSelectedOne; }
            set { SetPropertyValue(ref _IsSelectedOne, value, "IsSelectedOne"); }
        }
        /// <summary>
        /// Key used to load the list from AttachmentDAO, and stamped onto every attachment that Add
        /// creates or Replace updates.
        /// </summary>
        private string OwnerID;

        private string _Type;

        /// <summary>
        /// Names the server-side upload/download folder and the local temp subfolder used by View;
        /// with AttType "Doc" it is "Attachment\Doc".
        /// </summary>
        private string TargetFold;
        private Thread DownloadThread;
        /// <summary>
        /// Volatile because Downloadfile writes it on the worker thread while View polls it on the
        /// UI thread.
        /// </summary>
        volatile bool IsDownloaded;

        private ObservableCollection<Attachment> _AttachmentList;

        public ObservableCollection<Attachment> AttachmentList
        {
            get { return _AttachmentList; }
            set { SetPropertyValue(ref _AttachmentList, value, "AttachmentList"); }
        }

        private Attachment _SelectedAttachment;

        public Attachment SelectedAttachment
        {
            get { return _SelectedAttachment; }
            set { SetPropertyValue(ref _SelectedAttachment, value, "SelectedAttachment"); }
        }

        /// <summary>
        /// The rows that Delete and the multi-row Remark branch act on; it is rebuilt on every grid
        /// selection change and reset to one item by Refresh.
        /// </summary>
        private ObservableCollection<Attachment> _SelectedAttachmentList;

        public ObservableCollection<Attachment> SelectedAttachmentList
        {
            get { return _SelectedAttachmentList; }
            set { SetPropertyValue(ref _SelectedAttachmentList, value, "SelectedAttachmentList"); }
        }

        /// <summary>
        /// Local destination path. View or Download sets it before starting the worker, and
        /// Downloadfile reads it on that thread.
        /// </summary>
        private string filepath;

        public string Filepath
        {
            get { return filepath; }
            set
            {
                filepath = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Attachment List
        /// </summary>
        public AttachmentViewModel(string ownerid)
        {
            OwnerID = ownerid;
            // Fixed once per instance, so all uploads and downloads of this view model use the
            // AttType value current at construction.
            TargetFold = "Attachment\\" + GlobalParam.Instance.AttType;
            AddCommand = new DelegateCommand(this.Add);
            // Commands given a predicate are enabled only while the matching Can* property is
            // true; Add is always enabled.
            ReplaceCommand = new DelegateCommand(this.Replace, () => this.CanReplace);
            ViewCommand = new DelegateCommand(this.View, () => this.CanView);
            DownloadCommand = new DelegateCommand(this.Download, () => this.CanDownload);
            RemarkCommand = new DelegateCommand(this.Remark, () => this.CanRemark);
            DeleteCommand = new DelegateCommand(this.Delete, () => this.CanDelete);
            AttachSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.AttachSelectionChanged);

            // The list is loaded first and then replaced by the sequenced version, so the grid
            // only ever binds to the ordered collection.
            AttachmentList = AttachmentDAO.GetAttachmentListByOwnerID(ownerid);
            AttachmentList = SequencingService.SetCollectionSequence(AttachmentList);
            // Selects the first attachment, or null when the owner has none.
            SelectedAttachment = AttachmentList.FirstOrDefault();
            SelectedAttachmentList = new ObservableCollection<Attachment>() { SelectedAttachment };
        }

        #endregion

        #region Methods

        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            // Selection is restored by ID rather than by object reference, because the list is
            // replaced by whatever the DAO returns.
            string tempSelectedID = SelectedAttachment != null ? SelectedAttachment.ID : "";

            AttachmentList = AttachmentDAO.GetAttachmentListByOwnerID(this.OwnerID);
            AttachmentList = SequencingService.SetCollectionSequence(AttachmentList);

            // Example: if the selected attachment was just deleted, no ID matches and the first
            // remaining item is selected, or null if the list is now empty.
            if (tempSelectedID != string.Empty)
            {
                Attachment target = AttachmentList.Where(t => t.ID == tempSelectedID).FirstOrDefault();
                SelectedAttachment = target != null ? target : AttachmentList.FirstOrDefault();
            }
            else
                SelectedAttachment = AttachmentList.FirstOrDefault();

            // Collapses any multi-row selection back to the single restored item.
            SelectedAttachmentList = new ObservableCollection<Attachment>() { SelectedAttachment };

        }

        /// <summary>
        /// 添加文件附件
        /// </summary>
        private void Add()
        {
            // Several files may be picked at once. Cancel returns before anything is uploaded.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = true;
            dlg.Title = LanguageHelper.Instance.GetString("LANG_MODULE_ATTACHMENTSELECT");
            dlg.ValidateNames = true;
            DialogResult result = dlg.ShowDialog();
            if (result==DialogResult.Cancel)
            {
                return;
            }
            List<Attachment> CurrentList = new List<Attachment>();
            StringBuilder upLoadFileMsg = new StringBuilder();
            // Each file is uploaded on its own. Successes become new records, and failures only
            // add a line to the warning. Example: with three files and one failure, two records
            // are added and the warning names one file.
            foreach (var filepath in dlg.FileNames)
            {
                FileInfo fi = new FileInfo(filepath);
                FileServiceHelper fileServiceHelper = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                FileServiceReference.FileUploadResult FileResult = fileServiceHelper.UploadFile(GlobalParam.Instance.SessionID, filepath, fi.Name, TargetFold);

                if (FileResult.Status == FileServiceReference.CoreServiceResponseStatus.OK)
                {
                    Attachment Attachment = new Attachment();
                    Attachment.ID = Cal2Guid.NewGuid();
                    // The stored name is the part of the server-returned path after the last
                    // backslash, so "a\b\c.pdf" gives "c.pdf". An empty or null path gives an
                    // empty name.
                    Attachment.FileName = string.IsNullOrEmpty(FileResult.FilePath) ? "" : FileResult.FilePath.Substring(FileResult.FilePath.LastIndexOf("\\") + 1);
                    Attachment.Type = GlobalParam.Instance.AttType;
                    Attachment.SubType = GlobalParam.Instance.AttType + LanguageHelper.Instance.GetString(" LANG_MODULE_ATTACHMENTFILE");
                    Attachment.CreateDate = DateTime.Now;
                    IApp mainApp = System.Windows.Application.Current as IApp;
                    Attachment.Operater = mainApp.LoginUser;
                    Attachment.OwnerID = this.OwnerID;
                    Attachment.UpdateDate = DateTime.Now;
                    // Size comes from the local file, not from the upload result.
                    Attachment.Size = FileSysHelper.GetFileSize(fi);
                    CurrentList.Add(Attachment);
                }
                else
                {
                    upLoadFileMsg.Append(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UPLOADFILED"), filepath, FileResult.ErrorMessage));
                }
            }
            // Every successful upload is saved in one call before Refresh, so the reloaded list
            // already shows them when the warning appears.
            AttachmentDAO.Add(CurrentList);
            Refresh();
            if (upLoadFileMsg.Length > 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), upLoadFileMsg.ToString());
            }
        }

        /// <summary>
        /// 替换文件附件
        /// </summary>
        private void Replace()
        {
            try
            {
                string attachmentIdBeforeReplace = SelectedAttachment.ID;
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Multiselect = true;
                dlg.Title = LanguageHelper.Instance.GetString("LANG_MODULE_ATTACHMENTSELECT");
                dlg.ValidateNames = true;
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                // The file picked in the dialog replaces the content of the current record; its
                // ID, Remark and CreateDate are kept.
                string path = dlg.FileName;
                FileInfo fi = new FileInfo(path);
                FileServiceHelper fileServiceHelper = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                FileServiceReference.FileUploadResult FileResult = fileServiceHelper.UploadFile(GlobalParam.Instance.SessionID, path, fi.Name, TargetFold);
                // If the upload fails, the record is left untouched and no message is shown.
                if (FileResult.Status == FileServiceReference.CoreServiceResponseStatus.OK)
                {
                    SelectedAttachment.FileName = string.IsNullOrEmpty(FileResult.FilePath) ? "" : FileResult.FilePath.Substring(FileResult.FilePath.LastIndexOf("\\") + 1);
                    SelectedAttachment.Type = GlobalParam.Instance.AttType;
                    SelectedAttachment.SubType = GlobalParam.Instance.AttType + LanguageHelper.Instance.GetString("LANG_MODULE_ATTACHMENTFILE");
                    IApp mainApp = System.Windows.Application.Current as IApp;
                    SelectedAttachment.Operater = mainApp.LoginUser;
                    SelectedAttachment.OwnerID = this.OwnerID;
                    SelectedAttachment.Size = FileSysHelper.GetFileSize(fi);
                    // The changed fields are written with Update, and Refresh then restores the
                    // selection by the unchanged ID.
                    AttachmentDAO.Update(SelectedAttachment);
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        private void View()
        {
            try
            {
                // Returns early because the View command can also be invoked while nothing is
                // selected.
                if (SelectedAttachment == null)
                {
                    return;
                }
                // Downloaded files are cached under the temp path plus TargetFold, and the
                // directory is created first so the download has somewhere to write.
                string TargetPath = Cal2FileSystem.Instance.TempsPath + TargetFold + "\\";
                if (!Directory.Exists(TargetPath))
                {
                    Directory.CreateDirectory(TargetPath);
                }
                Filepath = System.IO.Path.Combine(TargetPath, SelectedAttachment.FileName);
                // An existing local file with the same name is reused as is; only a missing file
                // triggers a download.
                if (!File.Exists(Filepath))
                {
                    IsDownloaded = false;
                    DownloadThread = new Thread(this.Downloadfile);
                    DownloadThread.IsBackground = true;
                    // Called before Start so the worker begins with the culture that
                    // LanguageHelper assigns.
                    LanguageHelper.Instance.SetNonUIThreadCulture(DownloadThread);
                    DownloadThread.Start();
                }
                else
                {
                    IsDownloaded = true;
                }
                // Blocks the UI thread until the download thread sets IsDownloaded, which it does
                // when the download ends, whether or not it succeeded.
                while (!IsDownloaded)
                {
                    Thread.Sleep(100);
                }
                // Opens the file with its associated program; if the download failed, the file is
                // missing and the resulting exception goes to the catch below.
                System.Diagnostics.Process.Start(Filepath);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Asks for a save location, then starts Downloadfile on a background thread and returns
        /// without waiting for it.
        /// </summary>
        private void Download()
        {
            try
            {
                if (SelectedAttachment == null)
                {
                    return;
                }
                SaveFileDialog dlg1 = new SaveFileDialog();
                dlg1.Title = LanguageHelper.Instance.GetString("LANG_MODULE_SELECTPATH");
                dlg1.ValidateNames = true;
                string extension = System.IO.Path.GetExtension(SelectedAttachment.FileName);
                // The filter is built from the stored extension, so "report.pdf" gives
                // ".pdf|*.pdf", and the stored name is proposed as the default file name.
                dlg1.Filter = System.IO.Path.GetExtension(SelectedAttachment.FileName) + "|*" + System.IO.Path.GetExtension(SelectedAttachment.FileName);
                dlg1.FileName = SelectedAttachment.FileName;
                DialogResult dr = dlg1.ShowDialog();
                if (dr==DialogResult.Cancel)
                {
                    return;
                }
                
                // The chosen path overwrites the shared Filepath that Downloadfile reads when it
                // runs.
                Filepath = dlg1.FileName;
                DownloadThread = new Thread(this.Downloadfile);
                DownloadThread.IsBackground = true;
                LanguageHelper.Instance.SetNonUIThreadCulture(DownloadThread);
                DownloadThread.Start();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private void Remark()
        {
            try
            {
                // With one row selected, the dialog opens pre-filled with the current remark. The
                // record is saved and the list reloaded only when the text changed, so an
                // unchanged remark causes no database write.
                if (IsSelectedOne)
                {
                    string Remark = SelectedAttachment.Remark;
                    AttachmentRemarkEditViewModel vm = new AttachmentRemarkEditViewModel(SelectedAttachment.Remark);
                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_Modules_Attachment_AttachmentRemarkEditView", vm);
                    SelectedAttachment.Remark = vm.Remark;
                    if (Remark != SelectedAttachment.Remark)
                    {
                        AttachmentDAO.Update(SelectedAttachment);
                        Refresh();
                    }

                }
                if (!IsSelectedOne)
                {
                    // With several rows selected, the dialog starts empty. Only a true dialog
                    // result writes the entered remark to every selected row, one Update each.
                    // Refresh runs either way.
                    string Remark = null;
                    AttachmentRemarkEditViewModel vm = new AttachmentRemarkEditViewModel(Remark);
                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_Modules_Attachment_AttachmentRemarkEditView", vm);

                    if (dialogResult == true)
                    {
                        foreach (Attachment attachment in SelectedAttachmentList)
                        {
                            attachment.Remark = vm.Remark;
                            AttachmentDAO.Update(attachment);
                        }
                    }
                    Refresh();

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除文件附件
        /// </summary>
        private void Delete()
        {
            try
            {
                // Deletes every row in SelectedAttachmentList, not only SelectedAttachment, and
                // only after the user answers Yes.
                if (SelectedAttachmentList==null) return;

                    //确定信息是否删除  
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA")) != MessageBoxResult.Yes) return;

                    // The whole selection goes to the DAO in one call, and Refresh then falls back
                    // to the first remaining item.
                    AttachmentDAO.DeleteCollection(SelectedAttachmentList);
                   
                    Refresh();
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        private void Downloadfile()
        {
            try
            {
                // Runs on the worker thread and reads SelectedAttachment and Filepath from shared
                // fields, so the caller must set both before starting the thread.
                FileServiceHelper fileServiceHelper = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                // The server file is located by the stored FileName inside TargetFold and written
                // to the local Filepath.
                FileServiceReference.CoreServiceResponseStatus status = fileServiceHelper.DownLoadFile(GlobalParam.Instance.SessionID, SelectedAttachment.FileName, TargetFold, Filepath);

                if (status == FileServiceReference.CoreServiceResponseStatus.OK)
                {
                    IsDownloaded = true;
                    base.DispatcherBeginInvoke(() => { if (DownloadThread != null) DownloadThread.Abort(); });     
                }
            }
            catch (Exception ex)
            {
                // Exceptions are handled here on the worker thread, because nothing outside it
                // observes them.
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // Set in finally so that a failed status or an exception still ends View's polling
                // loop.
                IsDownloaded = true;
            }
        }

        /// <summary>
        /// 附件列表选中变化触发
        /// </summary>
        /// <param name="e"></param>
        private void AttachSelectionChanged(SelectionChangedEventArgs e)
        {
            // Rebuilt from the DataGrid's SelectedItems on every change, taken from e.Source.
            SelectedAttachmentList = new ObservableCollection<Attachment>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                SelectedAttachmentList.Add((Attachment)(e.Source as DataGrid).SelectedItems[i]);
            }
            // Zero or one selected rows count as a single selection; two or more clear
            // IsSelectedOne. For example, picking three rows disables View and Replace.
            if (SelectedAttachmentList.Count > 1)
            {
                IsSelectedOne = false;
            }
            else
            {
                IsSelectedOne = true;
            }
        }
        #endregion

        
    }
}
