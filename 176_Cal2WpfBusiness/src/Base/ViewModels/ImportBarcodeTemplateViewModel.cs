/*
 * Lets the user choose a printer type and a barcode encoding, browse for one template file and
 * import it as a barcode document record. Initialize fills both lists and picks defaults. Setting
 * the printer type shows or hides the barcode list and refreshes the extensions that OpenFolder
 * puts in the file dialog filter. Setting a barcode type builds the expected template file name
 * from both selections. OK turns the current selections into database fields, hands them to
 * TemplateTypeHelper.ImportTemplateFiles and asks the view to close.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Util;
using System.Windows.Forms;
using System.Diagnostics;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class ImportBarcodeTemplateViewModel : ImportUserTemplateBaseViewModel
    {
        private ObservableCollection<TemplateTypeListItem> _PrinterMakerTypes;
        private TemplateTypeListItem _SelectedPrinterMakerType;

        private ObservableCollection<TemplateTypeListItem> _BarcodeTypes;
        private TemplateTypeListItem _SelectedBarcodeType;

        /// <summary>
        /// Extensions for the selected printer. This is an empty list while no concrete printer is
        /// chosen; otherwise it comes from the matching printer tag. OpenFolder puts "*" before
        /// each one and joins them with ";", so {".a", ".b"} becomes "*.a;*.b".
        /// </summary>
        private List<string> _SelectedPrinterMakerTypeTemplateFileFilterExtensions;


        /// <summary>
        /// Bound to OpenACalLabelPlusDesigner, which starts the external designer or brings its
        /// running window to the front.
        /// </summary>
        public IDelegateCommand OpenACalLabelPlusDesignerCommand { get; private set; }

        /// <summary>
        /// For copy data when Select printer is All and barcode is All, so if user change printer Markert type, we will copy old data.
        /// </summary>
        private ObservableCollection<TemplateTypeListItem> _BarcodeTypesBackup { get; set; }

        private const string _AllTypesFileExtension = ".*";


        public ImportBarcodeTemplateViewModel()
        {
            this.OpenACalLabelPlusDesignerCommand = new DelegateCommand(OpenACalLabelPlusDesigner);
        }

        private bool _IsShowACalLabelPlusOptions = false;
        

        #region Attributes
        public ObservableCollection<TemplateTypeListItem> PrinterMakerTypes
        {
            get
            {
                return _PrinterMakerTypes;
            }
            set
            {
                this.SetPropertyValue(ref _PrinterMakerTypes, value, () => PrinterMakerTypes);
            }
        }

        public TemplateTypeListItem SelectedPrinterMakerType
        {
            get
            {
                return this._SelectedPrinterMakerType;
            }
            set
            {
                // The dependent updates below run only when the value actually changes.
                if (this.SetPropertyValue(ref _SelectedPrinterMakerType, value, () => SelectedPrinterMakerType))
                {
                    // A missing, Empty or All printer hides the barcode list (ShowBarcodeType
                    // becomes false), resets the barcode to Empty and clears the extensions, so
                    // the dialog offers only All Files.
                    if (SelectedPrinterMakerType == null || SelectedPrinterMakerType == TemplateTypeListItem.Empty || SelectedPrinterMakerType == TemplateTypeListItem.All)
                    {
                        this.BarcodeTypes = null;

                        this.SelectedBarcodeType = TemplateTypeListItem.Empty;

                        _SelectedPrinterMakerTypeTemplateFileFilterExtensions = new List<string>();
                    }
                    else
                    {
                        // Brings back the full barcode list kept in _BarcodeTypesBackup. During
                        // Initialize this runs before the backup is built, so BarcodeTypes stays
                        // null here until Initialize assigns it.
                        this.BarcodeTypes = _BarcodeTypesBackup;

                        // Picks the first barcode only after an earlier reset to Empty, so
                        // switching between two concrete printers keeps the current barcode
                        // choice.
                        if (SelectedBarcodeType == TemplateTypeListItem.Empty)
                        {
                            this.SelectedBarcodeType = BarcodeTypes.FirstOrDefault();
                        }

                        // Resolves the list item back to its printer tag through
                        // TypeRelationValue. If no tag matches, the previous extension list stays
                        // in place.
                        TemplateTagPrinterModel printer = TemplateTagManager.FitTagForDBFields<TemplateTagPrinterModel>(SelectedPrinterMakerType.TypeRelationValue);
                        if (printer != null)
                        {
                            _SelectedPrinterMakerTypeTemplateFileFilterExtensions = printer.ValidTemplateExtensions;
                        }

                    }
                }
            }
        }

        public bool IsShowACalLabelPlusOptions
        {
            get
            {
                return this._IsShowACalLabelPlusOptions;
            }
            set
            {
                this.SetPropertyValue(ref _IsShowACalLabelPlusOptions, value, () => IsShowACalLabelPlusOptions);
            }
        }



        public bool ShowBarcodeType
        {
            get
            {
                // Computed from BarcodeTypes; the BarcodeTypes setter raises the change for it.
                return BarcodeTypes != null;
            }
        }

        public ObservableCollection<TemplateTypeListItem> BarcodeTypes
        {
            get
            {
                return _BarcodeTypes;
            }
            set
            {
                if (this.SetPropertyValue(ref _BarcodeTypes, value, () => BarcodeTypes))
                {
                    this.RaisePropertyChanged(() => ShowBarcodeType);
                }
            }
        }

        public TemplateTypeListItem SelectedBarcodeType
        {
            get
            {
                return this._SelectedBarcodeType;
            }
            set
            {
                if (this.SetPropertyValue(ref _SelectedBarcodeType, value, () => SelectedBarcodeType))
                {
                    // Only a concrete barcode updates ValidTemplateFileName. Resetting to Empty
                    // keeps the last name.
                    if (SelectedBarcodeType != null && SelectedBarcodeType != TemplateTypeListItem.Empty && SelectedBarcodeType != TemplateTypeListItem.All)
                    {
                        // The printer's ValidTemplateFileName is the format pattern and the
                        // barcode's value fills {0}; for example "P_{0}" with "Q" gives "P_Q". A
                        // printer must already be selected here.
                        string validTemplateFileName = string.Format(SelectedPrinterMakerType.ValidTemplateFileName, SelectedBarcodeType.ValidTemplateFileName);
                        this.ValidTemplateFileName = validTemplateFileName;
                    }
                }
            }
        }
        #endregion

        public override void Initialize(IEnumerable<TemplateTypeTreeviewNode> userTemplateTypeNodeList)
        {
            List<TemplateTagPrinterModel> printerTags = TemplateTagPrinterModel.Tags.ToList();

            // Tag3 is used both as the value compared when picking the default below and as the
            // value later resolved back to the printer tag.
            this.PrinterMakerTypes = this.GenerateTemplateTypeItems<TemplateTagPrinterModel>(printerTags,

                t => t.NameString,
                t => t.Tag3,
                t => t.Tag3,
                t => t.ValidTemplateFileName,
                false, false);

            // Prefers the printer whose Tag3 matches the active maker instance's type. If no match
            // is found, the fallback below takes the first item.
            if (MakerProvider.MakerInstance != null && MakerProvider.MakerInstance.MakerType != null)
            {
                var printerMakerType = MakerProvider.MakerInstance.MakerType.TypeID;
                var usingPrinterMakerType = TemplateTagManager.FitTagForDBFields<TemplateTagPrinterModel>(printerMakerType);
                if (usingPrinterMakerType != null)

                {
                    this.SelectedPrinterMakerType = this.PrinterMakerTypes.FirstOrDefault(t => t.DBValue == usingPrinterMakerType.Tag3);
                }
            }
            if (this.SelectedPrinterMakerType == null)
            {
                this.SelectedPrinterMakerType = this.PrinterMakerTypes.FirstOrDefault();
            }



            List<TemplateTagSubType> barcodeTags = TemplateTagSubType.BarcodeTags.ToList();

            // Built after the printer is selected and kept as the backup that the printer setter
            // restores each time a concrete printer is chosen.
            this._BarcodeTypesBackup = this.GenerateTemplateTypeItems<TemplateTagSubType>(barcodeTags,
                  t => t.NameString,
                 t => t.Encoding,
                 t => t.Encoding,
                t => t.ValidTemplateFileName,
                false, false);

            this.BarcodeTypes = this._BarcodeTypesBackup;
            // Choosing the first barcode also composes ValidTemplateFileName through the setter.
            this.SelectedBarcodeType = this.BarcodeTypes.FirstOrDefault();

        }
        private void OpenACalLabelPlusDesigner()
        {
            // If a process named LabelDesigner is running, the first one's main window is focused;
            // otherwise the executable is started by its bare file name.
            Process[] processes = Process.GetProcessesByName("LabelDesigner");
            if (processes == null || processes.Length == 0)
            {
                Process.Start("LabelDesigner.exe");
            }
            else
            {
                Process p = processes[0];
                Cal2.Util.WindowHelper.SetForegroundWindow(p.MainWindowHandle);
            }
        }

        protected override void OpenFolder()
        {
            // With a printer, the filter becomes "Name Template(*.a;*.b)|*.a;*.b|All
            // Files(*.*)|*.*". Without one, only the All Files pair is used.
            StringBuilder filter = new StringBuilder();


            string defaultExt = null;

            if (SelectedPrinterMakerType != null)
            {
                string filePathName = SelectedPrinterMakerType.NameString + " Template";
                string filePathNameExt = string.Join(";", this._SelectedPrinterMakerTypeTemplateFileFilterExtensions.Select(e => "*" + e));

                string filePathNameFilter = filePathName + "(" + filePathNameExt + ")|" + filePathNameExt;
                filter.Append(filePathNameFilter);
                filter.Append("|");

                // The joined extension pattern also becomes the dialog's default extension; "*.*"
                // is used when no printer is selected.
                defaultExt = filePathNameExt;
            }


            string nameExt = "*.*";
            string nameFilter = "All Files(" + nameExt + ")|" + nameExt;
            filter.Append(nameFilter);




            if (defaultExt == null)
            {
                defaultExt = nameExt;
            }
            

            


            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = filter.ToString();
            dialog.DefaultExt = defaultExt;
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.Multiselect = false;

            // Only a confirmed choice replaces UserTemplateFilePath; cancelling keeps the previous
            // path.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.UserTemplateFilePath = dialog.FileName;
            }
        }
        protected override void OK()
        {
            List<ImportTemplateFileInfo> importFileInfos = new List<ImportTemplateFileInfo>();

            // Without a concrete barcode the list stays empty, and an empty list is passed to the
            // import.
            if (SelectedBarcodeType != null && SelectedBarcodeType != TemplateTypeListItem.Empty)
            {
                DocumentDataView DBValue = new DocumentDataView();
                DBValue.FileType = TemplateTagCategory.Barcode.FileType;
                DBValue.Tag = TemplateTagCulture.Current.Tag;
                // Tag2 must be set before the owner lookup, which matches the tree node by
                // FileType, Tag2 and Tag3.
                DBValue.Tag2 = "UNKNOWN";
                DBValue.Tag3 = SelectedPrinterMakerType.DBValue;
                DBValue.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(DBValue.FileType, DBValue.Tag2, DBValue.Tag3);
                DBValue.Encoding = SelectedBarcodeType.DBValue;

                ImportTemplateFileInfo fileInfo = new ImportTemplateFileInfo();
                fileInfo.FullFilePath = this.UserTemplateFilePath;
                fileInfo.DBFields = DBValue;
                importFileInfos.Add(fileInfo);
            }

            // The dialog closes with a true result after the import call, whatever it returns.
            this.ImportSuccessfulFiles = TemplateTypeHelper.ImportTemplateFiles(importFileInfos);


            this.RaiseCloseRequest(true);
        }
    }
}
