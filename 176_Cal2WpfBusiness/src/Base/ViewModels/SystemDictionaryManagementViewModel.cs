/*
 * Maintains the system dictionary entries of one category, optionally tied to one UUT type, with
 * search, add, edit, delete, duplicate cleanup and, for the manufacturer category, export and
 * import. SystemDics is the master list read from SystemDictionaryDAO, and ResultSystemDics is the
 * filtered list the grid shows; a search rebuilds the filtered list from the master list. A new
 * entry is placed only in the filtered list and joins the master list when its cell edit ends and
 * it is saved. The constructor, Delete and a successful import reload the master list from
 * storage, and Cancel first deletes entries whose trimmed values repeat.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Extensions;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPinyin;

namespace Cal2.Wpf.Business.Base.ViewModels {
    public class SystemDictionaryManagementViewModel : ViewModel {
        #region fields
        /// <summary>
        /// Optional; passed unchanged to every DAO read and batch add and set on each new entry.
        /// </summary>
        private int? _UUTTypeID;
        /// <summary>
        /// The category's type name, used as the key for reads and for new entries; _Description is
        /// used only in the title and the export file name.
        /// </summary>
        private string _Category;
        private string _Description;
        private ObservableCollection<SystemDictionary> _SystemDics;
        private ObservableCollection<SystemDictionary> _ResultSystemDics;
        private SystemDictionary _SelectedSystemDic;
        private ObservableCollection<SystemDictionary> _SelectedSystemDics;
        private string _SearchText;
        private string _Title;
        /// <summary>
        /// Captured by DictionaryLoaded; Add, SetFocus and SetIsEditing use it, so they depend on
        /// the grid having loaded.
        /// </summary>
        private DataGrid _DictionaryDataGrid;
        private bool _NeedRefresh = false;
        private bool _IsShowExport = false;
        private bool _IsShowImport = false;
        private bool _IsOpenImportMenu = false;
        #endregion

        #region commands
        public IDelegateCommand DicitonaryLoadedCommand { get; private set; }

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand UpdateDicitonaryCommand { get; private set; }

        public IDelegateCommand SearchTextChangedCommand { get; private set; }

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand ExportCommand { get; private set; }

        public IDelegateCommand ImportCommand { get; private set; }

        public IDelegateCommand OpenImportMenuCommand { get; private set; }
        #endregion

        #region properties
        public ObservableCollection<SystemDictionary> SystemDics { get { return _SystemDics; } set { SetPropertyValue(ref _SystemDics, value, () => SystemDics); } }

        public ObservableCollection<SystemDictionary> ResultSystemDics { get { return _ResultSystemDics; } set { SetPropertyValue(ref _ResultSystemDics, value, () => ResultSystemDics); } }

        public SystemDictionary SelectedSystemDic { get { return _SelectedSystemDic; } set { SetPropertyValue(ref _SelectedSystemDic, value, () => SelectedSystemDic); } }

        public ObservableCollection<SystemDictionary> SelectedSystemDics { get { return _SelectedSystemDics; } set { SetPropertyValue(ref _SelectedSystemDics, value, () => SelectedSystemDics); } }

        public bool HasSelected { get { return SelectedSystemDics != null && SelectedSystemDics.Count > 0; } }

        public string SearchText { get { return _SearchText; } set { SetPropertyValue(ref _SearchText, value, () => SearchText); } }

        public string Title { get { return _Title; } set { SetPropertyValue(ref _Title, value, () => Title); } }

        public bool IsShowExport { get { return _IsShowExport; } set { SetPropertyValue(ref _IsShowExport, value, "IsShowExport"); } }

        public bool IsShowImport { get { return _IsShowImport; } set { SetPropertyValue(ref _IsShowImport, value, "IsShowImport"); } }

        public bool IsOpenImportMenu { get { return _IsOpenImportMenu; } set { SetPropertyValue(ref _IsOpenImportMenu, value, "IsOpenImportMenu"); } }

        /// <summary>
        /// The null-conditional yields false both when the master list is null and when it is
        /// empty, which disables ExportCommand.
        /// </summary>
        public bool CanExport { get { return SystemDics?.Count > 0; } }
        #endregion

        #region ctors
        public SystemDictionaryManagementViewModel(DictionaryCategory category, int? uutTypeID = null) {
            DicitonaryLoadedCommand = new DelegateCommand<RoutedEventArgs>(DictionaryLoaded);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            UpdateDicitonaryCommand = new DelegateCommand<DataGridCellEditEndingEventArgs>(Update);
            SearchTextChangedCommand = new DelegateCommand<TextChangedEventArgs>(SearchTextChanged);
            AddCommand = new DelegateCommand(Add);
            DeleteCommand = new DelegateCommand(Delete, () => HasSelected);
            CancelCommand = new DelegateCommand(Cancel);
            ExportCommand = new DelegateCommand(Export, () => CanExport);
            // The bool parameter selects the source: true downloads the online list, false opens a
            // local text file.
            ImportCommand = new DelegateCommand<bool>(Import);
            OpenImportMenuCommand = new DelegateCommand(OpenImportMenu);
            this._UUTTypeID = uutTypeID;
            this._Category = category.TypeName;
            this._Description = category.Description;
            // Title is the localized module name followed by a hyphen and the category
            // description.
            Title = LanguageHelper.Instance.GetString("MODULE_SYSTEM_DICTIONARY_MANAGEMENT") + "-" + category.Description;
            // IsShowExport and IsShowImport are true only for the manufacturer category.
            IsShowExport = IsShowImport = category == DictionaryCategory.Manufacturer;
            Initial();
        }
        #endregion

        #region methods
        private void Initial() {
            SystemDics = SystemDictionaryDAO.GetSystemDictionary(_Category, _UUTTypeID);
            // The filtered list starts as a copy of the master list, so both hold the same entry
            // objects.
            ResultSystemDics = new ObservableCollection<SystemDictionary>(SystemDics);
        }

        private void DictionaryLoaded(RoutedEventArgs e) {
            _DictionaryDataGrid = e.OriginalSource as DataGrid;
        }

        private void Add() {
            // Any edit on the current row is ended first; SetIsEditing saves it through Update if
            // its cell was still editing.
            if (SelectedSystemDic != null) {
                SetIsEditing(SelectedSystemDic, false);
            }
            _DictionaryDataGrid.CommitEdit();
            // Selection is cleared so the grid does not keep the previous row selected alongside
            // the new one.
            _DictionaryDataGrid.SelectedItem = null;
            _DictionaryDataGrid.SelectedCells.Clear();
            SystemDictionary systemDic = new SystemDictionary() { Category = _Category, UUTTypeID = _UUTTypeID, Value = String.Empty };
            // The new entry goes at the top of the filtered list only and is created without an
            // ID; Update adds it to the master list when its edit ends.
            ResultSystemDics.Insert(0, systemDic);
            SelectedSystemDic = systemDic;
            SetFocus(systemDic);
        }

        /// <summary>
        /// Called both by the cell edit ending command and by SetIsEditing with a null argument, so
        /// the event args are never read; it works on SelectedSystemDic, which must be the row just
        /// edited.
        /// </summary>
        private void Update(DataGridCellEditEndingEventArgs e) {
            // An empty ID marks an entry not yet in the master list, so it is added there before
            // saving.
            if (String.IsNullOrEmpty(SelectedSystemDic.ID)) {
                SystemDics.Add(SelectedSystemDic);
            }
            // The trimmed value is what gets stored, which Cancel and Import then compare against.
            SelectedSystemDic.Value = SelectedSystemDic.Value.Trim();
            SystemDictionaryDAO.Save(SelectedSystemDic);
        }

        private void SearchTextChanged(TextChangedEventArgs e) {
            // The filtered list is replaced rather than changed, so the grid gets a new collection
            // on every text change.
            ResultSystemDics = new ObservableCollection<SystemDictionary>();
            if (String.IsNullOrEmpty(SearchText)) {
                ResultSystemDics = new ObservableCollection<SystemDictionary>(SystemDics);
            } else {
                foreach (var item in SystemDics) {
                    // Matches are tried in order: the value itself, then its full pinyin with
                    // spaces removed, then its pinyin initials; the first hit adds the entry once
                    // and moves on. The first two checks are case-sensitive, while the initials
                    // are lowercased first, so only lowercase search text can match them.
                    if (item.Value.Contains(SearchText)) {
                        ResultSystemDics.Add(item);
                        continue;
                    }
                    //增加拼音支持
                    if (Pinyin.GetPinyin(item.Value).Replace(" ", String.Empty).Contains(SearchText)) {
                        ResultSystemDics.Add(item);
                        continue;
                    }
                    //依然没找到，考虑使用首字母匹配
                    if (Pinyin.GetInitials(item.Value).ToLower().Contains(SearchText)) {
                        ResultSystemDics.Add(item);
                    }
                }
            }
        }

        private void SelectionChanged(SelectionChangedEventArgs e) {
            SelectedSystemDics = new ObservableCollection<SystemDictionary>();
            var selectedItems = (e.Source as DataGrid).SelectedItems;
            if (selectedItems != null && selectedItems.Count > 0) {
                // Entries are copied in the grid's selection order, not in list order.
                foreach (SystemDictionary item in selectedItems) {
                    SelectedSystemDics.Add(item);
                }
            }
        }

        private void Delete() {
            // Unsaved rows have no ID and are only removed from the view. Afterwards the master
            // list is reloaded from storage, and ResultSystemDics is remapped onto the reloaded entries.
            SystemDictionaryDAO.Delete(SelectedSystemDics.Where(t => !String.IsNullOrEmpty(t.ID)).Select(t => t.ID).ToList());
            foreach (var item in SelectedSystemDics) {
                ResultSystemDics.Remove(item);
            }
            SelectedSystemDic = null;
            SystemDics = SystemDictionaryDAO.GetSystemDictionary(_Category, _UUTTypeID);
            // Entries whose ID is no longer found after the reload become null in the lookup and
            // are dropped, while entries without an ID are kept as they are.
            ResultSystemDics = new ObservableCollection<SystemDictionary>(ResultSystemDics.Select(r => String.IsNullOrEmpty(r.ID) ? r : SystemDics.FirstOrDefault(s => s.ID == r.ID)).Where(r => r != null));
        }

        private void SetFocus(SystemDictionary dic) {
            int rowIndex = _DictionaryDataGrid.Items.IndexOf(dic);
            if (rowIndex >= 0) {
                int coulmnIndex = 0;
                // Only the first column's cell receives focus.
                DataGridCell cell = _DictionaryDataGrid.GetCell(rowIndex, coulmnIndex);
                if (cell != null) {
                    cell.Focus();
                }
            }
        }

        private void SetIsEditing(SystemDictionary dic, bool isEditing) {
            int rowIndex = _DictionaryDataGrid.Items.IndexOf(dic);
            if (rowIndex >= 0) {
                int coulmnIndex = 0;
                DataGridCell cell = _DictionaryDataGrid.GetCell(rowIndex, coulmnIndex);
                if (cell != null) {
                    // A cell still in edit mode is saved through Update before its edit state
                    // changes, so Add does not lose a pending edit.
                    if (cell.IsEditing) {
                        Update(null);
                    }
                    cell.IsEditing = isEditing;
                }
            }
        }

        /// <summary>
        /// Before closing, removes master-list entries whose trimmed value repeats one seen
        /// earlier, keeping the first occurrence and deleting the later ones from storage; for
        /// example, values "A", " A " and "B" keep "A" and "B" and delete the ID of " A ".
        /// </summary>
        private void Cancel() {
            Dictionary<string, SystemDictionary> values = new Dictionary<string, SystemDictionary>();
            List<string> deleteD = new List<string>();
            for (int i = 0; i < SystemDics.Count; i++) {
                if (!values.Keys.Contains(SystemDics[i].Value.Trim())) {
                    values.Add(SystemDics[i].Value.Trim(), SystemDics[i]);
                } else {
                    deleteD.Add(SystemDics[i].ID);
                    SystemDics.Remove(SystemDics[i]);
                    // Stepping i back after the removal makes the loop examine the entry that
                    // shifted into the freed index.
                    i--;
                    continue;
                }
            }
            if (deleteD.Count > 0) {
                SystemDictionaryDAO.Delete(deleteD);
            }
            // Cancel always closes with false; the duplicate cleanup is the only write it makes.
            RaiseCloseRequest(false);
        }

        private void Export() {
            try {
                System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog();
                // The suggested name is the category description plus a yyMMdd stamp of the
                // current date, with a .txt extension.
                saveFile.FileName = string.Format("{0}_{1:yyMMdd}.txt", this._Description, DateTime.Now);
                saveFile.Filter = "Text documents (.txt)|*.txt";
                if (saveFile.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    // Writes every master-list value, one per line, regardless of what the current
                    // search filter shows.
                    string txt = string.Join(Environment.NewLine, SystemDics.Select(t => t.Value));
                    System.IO.File.WriteAllText(saveFile.FileName, txt);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
            } catch (Exception ex) {
                // Errors from the dialog or the write are logged and shown instead of propagating.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Adds new values from a text file or a downloaded JSON list in one batch, then reloads.
        /// Each line is trimmed and blank lines are skipped. A value is also dropped if a
        /// master-list entry already has exactly that value or it appeared earlier in the import.
        /// For example, the lines "A", " A ", "" and "B", with "B" already stored, import only "A".
        /// </summary>
        private void Import(bool isFromServices = false) {
            bool isSuccess = false;
            string errorMessage = string.Empty;
            string jsonTempFilePath = string.Empty;
            string[] lineArray = null;
            try {
                List<string> importValues = new List<string>();
                //判断是否是从服务器获取
                if (isFromServices) {
                    // The online list is downloaded from a fixed address into a file in the temp
                    // folder, which the finally block deletes afterwards.
                    jsonTempFilePath = System.IO.Path.Combine(Cal2FileSystem.Instance.TempsPath, $"SystemDictionaryFile.json");
                    WebClient webClient = new WebClient();
                    webClient.DownloadFile("https://www.vendor.example/downloads/801/scanner/ocr_standard.json", jsonTempFilePath);
                    if (System.IO.File.Exists(jsonTempFilePath)) {
                        JObject jsonData = JObject.Parse(System.IO.File.ReadAllText(jsonTempFilePath));
                        // Each element of the "manufacturers" array becomes one line, with any
                        // surrounding double quotes trimmed from its text.
                        lineArray = jsonData["manufacturers"].Children().Select(t => t.ToString().Trim(new char[] { '\"' })).ToArray();
                    }
                } else {
                    System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    openFileDialog.Filter = "Text documents|*.txt";
                    openFileDialog.Title = LanguageHelper.Instance.GetString("LANG_BUTTON_IMPORT");
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        if (System.IO.File.Exists(openFileDialog.FileName)) {
                            lineArray = System.IO.File.ReadAllLines(openFileDialog.FileName);
                        }
                    } else {
                        // Closing the file dialog without choosing a file ends the import without
                        // any message.
                        return;
                    }
                }
                if (lineArray != null && lineArray.Length != 0) {
                    foreach (var line in lineArray) {
                        string tmpLine = line.Trim();
                        if (!String.IsNullOrEmpty(tmpLine)) {
                            if (SystemDics.FirstOrDefault(t => t.Value == tmpLine) == null && !importValues.Contains(tmpLine)) {
                                importValues.Add(tmpLine);
                            }
                        }
                    }
                }
                if (importValues.Count > 0) {
                    isSuccess = SystemDictionaryDAO.BatchAdd(importValues, _Category, _UUTTypeID);
                } else {
                    // Finding nothing new still counts as success, so the list is reloaded and the
                    // completion message shown without a DAO call.
                    isSuccess = true;
                }
            } catch (Exception ex) {
                Cal2Logger.Instance.Exception(ex);
                errorMessage = ex.Message;
            }  finally {
                //是否是从服务器获取数据
                if (isFromServices && System.IO.File.Exists(jsonTempFilePath)) {
                    //清理下载的文件
                    try {
                        // A failure to delete the temporary file is ignored so it cannot replace
                        // the import's own result.
                        System.IO.File.Delete(jsonTempFilePath);
                    } catch {
                    }
                }
            }
            if (isSuccess) {
                // Initial rebuilds the filtered list from the reloaded master list, so any search
                // filter shown before is no longer applied.
                Initial();
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_IMPORTCOMPLETE"));
            } else {
                // The failure message is the localized default, followed on a new line by the
                // exception's message when there is one.
                string defaultErrorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_FAILURE");
                if (!String.IsNullOrEmpty(errorMessage)) {
                    errorMessage = defaultErrorMessage + Environment.NewLine + errorMessage;
                } else {
                    errorMessage = defaultErrorMessage;
                }
                ACalMessageBox.ShowError(errorMessage);
            }
        }

        private void OpenImportMenu() {
            // ConST builds go straight to a local file import. Other builds toggle the menu that
            // offers the online list.
            if (ACalProductInfo.Company == CompanyName.ConST)
            {
                IsOpenImportMenu = false;
                Import();
            }
            else
            {
                IsOpenImportMenu = !IsOpenImportMenu;
            }
        }
        #endregion
    }
}
