/*
 * Lets the user view, add, edit, delete and barcode-print communication lines (network or serial).
 * The lines are held in a list of their own, separate from the caller's collection. New and Edit
 * open an edit panel, and Add or Cancel close it. While the panel is open, the selection cannot
 * change, so the panel keeps working on one line. Add and Delete finish by calling Refresh, which
 * re-sorts the list by line number. Confirm and Exit close the view with true or false, leaving
 * the caller to decide whether to keep the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.Device.Base.Communications;
using Cal2.Device.Communications;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestSolutions.Views;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    using Scanner = Cal2.MetrologyBase.Scanner;
    using Localization = Cal2.Wpf.ModuleBase.Localization;
    public class CommunicationLineManagementViewModel : ViewModel
    {
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private ObservableCollection<CommunicationLine> _CommunicationLineList;
        /// <summary>
        /// During New this holds a line that is not yet in the list; during Edit it is the listed
        /// line itself.
        /// </summary>
        private CommunicationLine _SelectedCommunicationLine;
        private bool _IsShowLineBarCodeFunction;
        private bool _IsOpenedEditView;
        /// <summary>
        /// True when the panel edits an existing line and false when it creates one; Add uses it to
        /// decide whether to append.
        /// </summary>
        private bool _IsEditOperator;
        private string _EditViewTitleContent;
        private bool _IsShowLANSettings;

        private List<string> _SerialPortList;
        private List<int> _BaudrateList;
        private List<int> _DataBitsList;
        private List<StopBits> _StopBitsList;
        private List<Parity> _ParityList;

        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand PrintQRCodeCommand { get; private set; }

        public string View { get { return "Cal2UI_TestSolutions_CommunicationLineManagementView"; } }

        public ObservableCollection<CommunicationMode> CommunicationModeList { get { return _CommunicationModeList; } set { SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList); } }
        public ObservableCollection<CommunicationLine> CommunicationLineList { get { return _CommunicationLineList; } set { SetPropertyValue(ref _CommunicationLineList, value, () => CommunicationLineList); } }
        public CommunicationLine SelectedCommunicationLine
        {
            get { return _SelectedCommunicationLine; }
            set
            {
                // While the edit panel is open, list clicks are ignored so the line being edited
                // cannot be swapped. Any code that must change the selection has to do so before
                // the panel opens, as New does.
                if (IsOpenedEditView) return;
                SetPropertyValue(ref _SelectedCommunicationLine, value, () => SelectedCommunicationLine);
            }
        }
        public bool IsShowLineBarCodeFunction { get { return _IsShowLineBarCodeFunction; } set { SetPropertyValue(ref _IsShowLineBarCodeFunction, value, () => IsShowLineBarCodeFunction); } }
        public bool IsOpenedEditView { get { return _IsOpenedEditView; } set { SetPropertyValue(ref _IsOpenedEditView, value, () => IsOpenedEditView); } }
        public bool IsEditOperator { get { return _IsEditOperator; } set { SetPropertyValue(ref _IsEditOperator, value, () => IsEditOperator); } }
        public string EditViewTitleContent { get { return _EditViewTitleContent; } set { SetPropertyValue(ref _EditViewTitleContent, value, () => EditViewTitleContent); } }
        public bool IsShowLANSettings { get { return _IsShowLANSettings; } set { SetPropertyValue(ref _IsShowLANSettings, value, () => IsShowLANSettings); } }
        public bool CanDelete { get { return SelectedCommunicationLine != null; } }

        public List<string> SerialPortList { get { return _SerialPortList; } set { SetPropertyValue(ref _SerialPortList, value, () => SerialPortList); } }
        public List<int> BaudrateList { get { return _BaudrateList; } set { SetPropertyValue(ref _BaudrateList, value, () => BaudrateList); } }
        public List<int> DataBitsList { get { return _DataBitsList; } set { SetPropertyValue(ref _DataBitsList, value, () => DataBitsList); } }
        public List<StopBits> StopBitsList { get { return _StopBitsList; } set { SetPropertyValue(ref _StopBitsList, value, () => StopBitsList); } }
        public List<Parity> ParityList { get { return _ParityList; } set { SetPropertyValue(ref _ParityList, value, () => ParityList); } }

        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        public CommunicationLineManagementViewModel()
        {
            ConfirmCommand = new DelegateCommand(Confirm);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit);
            AddCommand = new DelegateCommand(Add);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            CancelCommand = new DelegateCommand(Cancel);
            ExitCommand = new DelegateCommand(Exit);
            PrintQRCodeCommand = new DelegateCommand<object>(PrintQRCode);

            // Loaded and new lines have their CommMode replaced with the instance from this list
            // that has the same ID, so a bound selector finds the identical object. A mode with no
            // matching ID becomes null.
            CommunicationModeList = new ObservableCollection<CommunicationMode> { CommunicationMode.Network, CommunicationMode.SerialPort };
            // Barcode printing is offered only when the maker type is valid and the product
            // enables barcodes.
            IsShowLineBarCodeFunction = MakerProvider.MakerInstance.MakerType.IsValid() && ACalProductInfo.EnableBarcodeFunction;

            BaudrateList = new List<int>() { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
            // Port names are read once here, so a port attached later appears only in a newly
            // created view model.
            SerialPortList = SerialPort.GetPortNames().ToList();
            DataBitsList = new List<int>() { 5, 6, 7, 8 };
            StopBitsList = new List<StopBits>() { StopBits.One, StopBits.Two, StopBits.OnePointFive };
            ParityList = new List<Parity>() { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        }

        public CommunicationLineManagementViewModel(ObservableCollection<CommunicationLine> commLines)
            : this()
        {
            // A null or empty input gives an empty list and no selection.
            if (commLines == null || commLines.Count == 0)
                CommunicationLineList = new ObservableCollection<CommunicationLine>();
            else
            {
                // The new collection holds the same line objects, so editing a line also changes
                // the caller's object, even though adding and removing lines does not.
                CommunicationLineList = new ObservableCollection<CommunicationLine>(commLines);
                CommunicationLineList.ToList().ForEach(t =>
                {
                    t.CommMode = CommunicationModeList.FirstOrDefault(c => c.ID == t.CommMode.ID);
                });
                SelectedCommunicationLine = CommunicationLineList?.FirstOrDefault();
            }
        }

        /// <summary>
        /// A copy of the selected line serves as a template; with nothing selected, a checked
        /// network line is used instead.
        /// </summary>
        private void New()
        {
            if (SelectedCommunicationLine != null)
                SelectedCommunicationLine = SelectedCommunicationLine.Clone();
            else
                SelectedCommunicationLine = new CommunicationLine() { CommMode = CommunicationMode.Network, IsChecked = true };

            SelectedCommunicationLine.CommMode = CommunicationModeList.FirstOrDefault(c => c.ID == SelectedCommunicationLine.CommMode.ID);
            SelectedCommunicationLine.No = CommunicationLineList.Count == 0 ? 1 : CommunicationLineList.LastOrDefault().No + 1;
            EditViewTitleContent = Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_NEW").ToUpper();
            IsOpenedEditView = true;
            IsEditOperator = false;
        }

        /// <summary>
        /// The selected line is edited in place with no copy taken, so Cancel only closes the panel
        /// and restores nothing.
        /// </summary>
        private void Edit()
        {
            if (IsOpenedEditView) return;
            EditViewTitleContent = Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_EDIT").ToUpper();
            IsOpenedEditView = true;
            IsEditOperator = true;
        }

        private void Add()
        {
            // Only new lines are appended. An edited line is already in the list and just needs
            // re-sorting.
            if (!IsEditOperator)
            {
                // The number may have been changed in the panel, so it is checked again here. On a
                // clash the message names the number, and the panel stays open for correction.
                if (CommunicationLineList.Any(t => t.No == SelectedCommunicationLine.No))
                {
                    ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN"), string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_REPEATED_ADD_COMMLINE"), SelectedCommunicationLine.No));
                    return;
                }
                CommunicationLineList.Add(SelectedCommunicationLine);
            }

            // Refresh runs while the panel is still open, so the selection it tries to restore
            // takes effect only if nothing was selected.
            Refresh();
            IsOpenedEditView = false;
        }

        private void Cancel()
        {
            IsOpenedEditView = false;
        }

        private void Delete()
        {
            if (SelectedCommunicationLine == null) return;
            // Nothing is removed unless the user answers Yes.
            var res = ACalMessageBox.ShowQuestion(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA"));
            if (res == MessageBoxResult.Yes)
            {
                int? index = CommunicationLineList?.IndexOf(SelectedCommunicationLine);
                // IndexOf gives -1 if the line is no longer in the list, and in that case nothing
                // is removed.
                if (index.HasValue && index.Value != -1)
                    CommunicationLineList.RemoveAt(index.Value);
                // Refresh rebuilds the list after removal and selects the first line only if the
                // selection has become null.
                Refresh();
            }
        }

        private void Confirm()
        {
            // Closing with true tells the caller to accept the edited list; Exit closes with
            // false.
            this.RaiseCloseRequest(true);
        }

        private void Exit()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// The parameter's text is parsed as a boolean: "True" prints every checked line, and
        /// "False" prints only the selected line. Any other text does nothing.
        /// </summary>
        private void PrintQRCode(object obj)
        {
            bool b = bool.TryParse(obj.ToString(), out bool changeAll);
            if (b)
            {
                // With no maker or an offline printer, only a tip is shown and nothing is printed.
                if (MakerProvider.MakerInstance.Maker == null || !MakerProvider.MakerInstance.Online())
                {
                    ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_PRINTER_OFFLINE_INFO"));
                }
                else
                {
                    // The panel is closed before printing.
                    IsOpenedEditView = false;
                    List<Dictionary<string, string>> keyValueList = new List<Dictionary<string, string>>();
                    if (changeAll)
                    {
                        foreach (var item in CommunicationLineList)
                        {
                            // Unchecked lines are skipped. If none are checked, an empty data list
                            // is still sent to Print.
                            if (!item.IsChecked) continue;
                            keyValueList.Add(GetKeyValuePairs(item));
                        }
                    }
                    else
                    {
                        keyValueList.Add(GetKeyValuePairs(SelectedCommunicationLine));
                    }
                    // The data type is set both on the shared maker instance and on the print data
                    // itself.
                    MakerProvider.MakerInstance.DataType = Scanner.ScannerDataType.CommLine;
                    BarCodePrintData data = new BarCodePrintData();
                    data.DataType = Scanner.ScannerDataType.CommLine;
                    data.MakerType = MakerProvider.MakerInstance.MakerType;
                    data.BarcodeData = new List<Dictionary<string, string>>();
                    data.BarcodeData.AddRange(keyValueList);
                    MakerProvider.MakerInstance.Maker.Print(data);
                }
            }
        }

        private Dictionary<string, string> GetKeyValuePairs(CommunicationLine line)
        {
            var barcodeText = $"{Scanner.ScannerDataType.CommLine.TypeID}/{0}/{line.No}";
            var bartxt = line.DisplayName;
            return new Dictionary<string, string>()
            {
                {"BarcodeData",barcodeText },
                { "TextData",bartxt },
            };
        }

        private void Refresh()
        {
            // A new sorted collection replaces the old one, raising a property change so bound
            // views pick up the new order. Because Add and Delete change the current collection
            // before calling this, their changes carry over.
            CommunicationLineList = new ObservableCollection<CommunicationLine>(CommunicationLineList.OrderBy(t => t.No)).SetCollectionSequence();
            // Each line's Refsh is called after sorting, so it runs on the final order.
            CommunicationLineList.ForEach(t => t.Refsh());
            if (SelectedCommunicationLine == null)
                SelectedCommunicationLine = CommunicationLineList.FirstOrDefault();
        }
    }
}
