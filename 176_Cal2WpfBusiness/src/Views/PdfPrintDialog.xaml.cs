/*
 * Dialog for viewing and editing a PrintSettingsBase, which holds the printer, paper, margins,
 * page range and the hide-settings flag, and for confirming those settings or confirming them and
 * printing. The constructor builds the reused WinForms printer and page setup dialogs and a fresh
 * default PrintSettingsBase. ImportPrintSettings can then swap in a clone of settings supplied by
 * the caller. Every edit path updates PrintSettings, rebuilds the cached _PrinterSettingInfos or
 * _PageSettingsInfos rows and shows both lists together in lvPrinterInfo. OK and Print save to
 * PrintSettingsPath when a path is set, add flags to PrintDialogResult and close the window by
 * setting DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.LabelComponent.PrintSettings;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// PdfPrintDialog.xaml 的互動邏輯
    /// </summary>
    public partial class PdfPrintDialog : MetroWindow
    {
        /// <summary>
        /// One name/value row in lvPrinterInfo; ItemName holds a localized label and ItemValue
        /// holds the displayed setting.
        /// </summary>
        private struct PrintSettingItemInfo
        {
            public string ItemName { get; set; }
            public string ItemValue { get; set; }
        }

        #region Public Property
        /// <summary>
        /// The settings under edit. The constructor replaces this with a new instance, Default does
        /// the same, ImportPrintSettings swaps in a clone, and the event handlers change it in
        /// place.
        /// </summary>
        public PrintSettingsBase PrintSettings { get; set; }
        #endregion Public Property

        #region Public Methods

        /// <summary>
        /// Starts at Cancel and is only ever OR-ed with further flags, so a window closed without
        /// OK or Print keeps Cancel. Print adds Save, OK and Print on top of the starting value.
        /// </summary>
        public PrintDialogResult PrintDialogResult { get; set; } = PrintDialogResult.Cancel;

        /// <summary>
        /// True gives edit mode, where OK is shown and Print is hidden; false gives print mode, the
        /// reverse. Cancel stays visible in both modes. The setter writes to the named buttons, so
        /// it can only run after InitializeComponent.
        /// </summary>
        public bool IsEditSettingOrPrinting
        {
            get
            {
                return _IsEditSettingOrPrinting;
            }

            set
            {
                _IsEditSettingOrPrinting = value;

                if (_IsEditSettingOrPrinting)
                {
                    btnOK.Visibility = Visibility.Visible;
                    btnPrint.Visibility = Visibility.Collapsed;
                    btnCancel.Visibility = Visibility.Visible;
                }
                else
                {
                    btnOK.Visibility = Visibility.Collapsed;
                    btnPrint.Visibility = Visibility.Visible;
                    btnCancel.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// System.Drawing margins are stored in hundredths of an inch, so dividing by 100 gives
        /// inches; for example a margin of 75 becomes 0.75.
        /// </summary>
        private const double HUNDREDTH_RATIO = 100; //HUNDREDTHS_OF_INCH_TO_INCH_RATIO, 1/100 Inch

        #endregion

        #region Private Properties

        /// <summary>
        /// Created and configured in InitializePrintDialog and reused on every click of the printer
        /// settings button.
        /// </summary>
        private System.Windows.Forms.PrintDialog printerSetupDialog;

        private System.Windows.Forms.PageSetupDialog pageSetupDialog;

        /// <summary>
        /// Cached display rows. The value is null when the printer settings are missing or invalid,
        /// and RefreshUI_PrinterSettings skips a null list.
        /// </summary>
        private List<PrintSettingItemInfo> _PrinterSettingInfos = null;

        private List<PrintSettingItemInfo> _PageSettingsInfos = null;

        private Boolean _IsEditSettingOrPrinting = false;

        /// <summary>
        /// Stops RdoPrintRangeOption_Checked from writing to PrintSettings while
        /// InitializeComponent is still raising Checked events, before any PrintSettings exists.
        /// </summary>
        private Boolean _IsInitialized = false;
        #endregion Private Properties

        #region Construct
        public PdfPrintDialog()
        {
            this.InitializeComponent();
            // The flag is set before InitializePrintDialog runs, so the radio buttons checked by
            // RefreshUI_PrintRangeOption there do write their option back to PrintSettings.
            _IsInitialized = true;
            this.IsEditSettingOrPrinting = false;
            this.InitializePrintDialog();
        }
        #endregion Construct

        #region Public Methods
        /// <summary>
        /// The caller's PrintSettingsPath is copied onto the current settings first, so even when
        /// Verify fails, a later save still goes to the caller's path. On failure only
        /// IsHidePrintSettings is cleared and the UI is left as it was. On success the window works
        /// on the object returned by Clone, and all three parts of the UI are refreshed from it.
        /// </summary>
        public void ImportPrintSettings(PrintSettingsBase printSettings)
        {
            this.PrintSettings.PrintSettingsPath = printSettings.PrintSettingsPath;

            if (printSettings.Verify() == false)
            {
                this.PrintSettings.IsHidePrintSettings = false;
                return;
            }

            this.PrintSettings = printSettings.Clone() as PrintSettingsBase;

            _PrinterSettingInfos = GetPrinterSettingsInfos(this.PrintSettings);
            _PageSettingsInfos = GetPageSettingsInfos(this.PrintSettings);

            RefreshUI_PrinterSettings(_PrinterSettingInfos, _PageSettingsInfos);
            RefreshUI_PrintRangeOption(this.PrintSettings);
            RefreshUI_HidePrintSettings(this.PrintSettings);
        }
        #endregion Public Methods



        #region Private Methods

        /// <summary>
        /// Configures both WinForms dialogs and then resets PrintSettings to a new default instance
        /// and refreshes every part of the UI. The printer dialog allows no page ranges,
        /// print-to-file or selection, and the page setup dialog offers only paper and margins with
        /// metric units allowed. Because Default also calls this method, any PrintSettingsPath set
        /// by ImportPrintSettings is replaced by whatever a new PrintSettingsBase holds.
        /// </summary>
        private void InitializePrintDialog()
        {
            printerSetupDialog = new System.Windows.Forms.PrintDialog();
            printerSetupDialog.AllowCurrentPage = false;
            printerSetupDialog.AllowPrintToFile = false;
            printerSetupDialog.AllowSelection = false;
            printerSetupDialog.AllowSomePages = false;
            printerSetupDialog.ShowHelp = false;
            printerSetupDialog.ShowNetwork = false;
            printerSetupDialog.UseEXDialog = true;

            pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            pageSetupDialog.AllowMargins = true;
            pageSetupDialog.AllowOrientation = false;
            pageSetupDialog.AllowPaper = true;
            pageSetupDialog.AllowPrinter = false;
            pageSetupDialog.EnableMetric = true;
            pageSetupDialog.ShowHelp = false;
            pageSetupDialog.ShowNetwork = false;

            this.PrintSettings = new PrintSettingsBase();

            _PrinterSettingInfos = GetPrinterSettingsInfos(this.PrintSettings);
            _PageSettingsInfos = GetPageSettingsInfos(this.PrintSettings);

            RefreshUI_PrinterSettings(_PrinterSettingInfos, _PageSettingsInfos);
            RefreshUI_PrintRangeOption(this.PrintSettings);
            RefreshUI_HidePrintSettings(this.PrintSettings);
        }

        #region 連動改變
        /// <summary>
        /// Shared Checked handler for the four page range radio buttons. The sender's identity
        /// selects the option, and an unknown sender falls back to AllPages.
        /// </summary>
        private void RdoPrintRangeOption_Checked(object sender, RoutedEventArgs e)
        {
            if (_IsInitialized == false)
            {
                return;
            }

            if (Object.ReferenceEquals(sender, rdoPageAll))
            {
                this.PrintSettings.PrintRangeOption = PrintRangeOption.AllPages;
            }
            else if (Object.ReferenceEquals(sender, rdoPageOdd))
            {
                this.PrintSettings.PrintRangeOption = PrintRangeOption.OddPages;
            }
            else if (Object.ReferenceEquals(sender, rdoPageEven))
            {
                this.PrintSettings.PrintRangeOption = PrintRangeOption.EvenPages;
            }
            else if (Object.ReferenceEquals(sender, rdoPageNumber))
            {
                this.PrintSettings.PrintRangeOption = PrintRangeOption.SomePages;
            }
            else
            {
                this.PrintSettings.PrintRangeOption = PrintRangeOption.AllPages;
            }
        }

        /// <summary>
        /// Typing a page list selects the "some pages" radio button, whose Checked handler then
        /// sets PrintRangeOption to SomePages.
        /// </summary>
        private void TxtPageNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            rdoPageNumber.IsChecked = true;
        }

        /// <summary>
        /// The text is parsed only when the box loses focus. On success the ranges are stored and
        /// the error text is hidden. On failure the previous SomePages list is kept, and the error
        /// text is shown only when "some pages" is selected; while it is visible, OK and Print do
        /// nothing.
        /// </summary>
        private void TxtPageNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            String pageNumbers = this.txtPageNumber.Text;

            List<PrintPageRange> rangeList = null;
            Boolean isPraseSuccess = PrintPageRange.TryParse(pageNumbers, out rangeList);

            if (isPraseSuccess)
            {
                this.PrintSettings.SomePages = rangeList;
                tbPageNumber.Visibility = Visibility.Collapsed;
            }
            else
            {
                if(rdoPageNumber.IsChecked == true)
                {
                    tbPageNumber.Visibility = Visibility.Visible;
                }
                else
                {
                    tbPageNumber.Visibility = Visibility.Collapsed;
                }
                
            }
        }

        /// <summary>
        /// Copies the nullable IsChecked value into the settings through a direct cast.
        /// </summary>
        private void ChkHidePrintSettings_Checked(object sender, RoutedEventArgs e)
        {
            this.PrintSettings.IsHidePrintSettings = (Boolean)chkHidePrintSettings.IsChecked;
        }
        #endregion 連動改變

        /// <summary>
        /// The printer dialog's result is not checked, so the printer settings and the paper size
        /// of the printer's default page settings are copied back after the dialog closes either
        /// way. Only the printer rows are rebuilt; the page rows are taken from the cached
        /// _PageSettingsInfos.
        /// </summary>
        private void BtnPrinterSettings_Click(object sender, RoutedEventArgs e)
        {
            printerSetupDialog.PrinterSettings = this.PrintSettings.PrinterSettings;
            System.Windows.Forms.DialogResult result = printerSetupDialog.ShowDialog();

            this.PrintSettings.PageSettings.PaperSize = printerSetupDialog.PrinterSettings.DefaultPageSettings.PaperSize;
            this.PrintSettings.PrinterSettings = printerSetupDialog.PrinterSettings;

            _PrinterSettingInfos = GetPrinterSettingsInfos(this.PrintSettings);
            RefreshUI_PrinterSettings(_PrinterSettingInfos, _PageSettingsInfos);
        }

        /// <summary>
        /// The page setup dialog gets a clone of the page's PrinterSettings. Settings are written
        /// back and the page rows rebuilt only when the user presses OK.
        /// </summary>
        private void BtnPageSettings_Click(object sender, RoutedEventArgs e)
        {
            pageSetupDialog.PageSettings = this.PrintSettings.PageSettings;
            pageSetupDialog.PrinterSettings = (System.Drawing.Printing.PrinterSettings)(pageSetupDialog.PageSettings.PrinterSettings.Clone());

            System.Windows.Forms.DialogResult result = pageSetupDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.PrintSettings.PageSettings = pageSetupDialog.PageSettings;

                _PageSettingsInfos = GetPageSettingsInfos(this.PrintSettings);
                RefreshUI_PrinterSettings(_PrinterSettingInfos, _PageSettingsInfos);
            }
        }

        /// <summary>
        /// Discards every edit, including an imported settings path, by rebuilding the default
        /// state.
        /// </summary>
        private void BtnDefault_Click(object sender, RoutedEventArgs e)
        {
            this.InitializePrintDialog();
        }

        /// <summary>
        /// Refuses to close while the page number error text is visible; otherwise it saves, adds
        /// the OK flag and closes the dialog.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (tbPageNumber.Visibility == Visibility.Visible)
            {
                return;
            }

            SaveCertificatePrintSettings();
            PrintDialogResult |= PrintDialogResult.OK;
            this.DialogResult = true;
        }

        /// <summary>
        /// Same as OK, but it also adds the Print flag so the caller can tell the two apart.
        /// </summary>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (tbPageNumber.Visibility == Visibility.Visible)
            {
                return;
            }

            SaveCertificatePrintSettings();
            PrintDialogResult |= PrintDialogResult.OK;
            PrintDialogResult |= PrintDialogResult.Print;
            this.DialogResult = true;
        }

        /// <summary>
        /// Checking a radio button here fires RdoPrintRangeOption_Checked, which writes the same
        /// option back. For SomePages, filling the text box fires TextChanged, which checks the
        /// already selected button again. An unrecognized option changes no radio button, and the
        /// error text keeps its visibility only for SomePages.
        /// </summary>
        private void RefreshUI_PrintRangeOption(PrintSettingsBase printSettings)
        {
            PrintRangeOption printRangeOption = printSettings.PrintRangeOption;

            switch (printRangeOption)
            {
                case PrintRangeOption.AllPages:
                    rdoPageAll.IsChecked = true;
                    break;
                case PrintRangeOption.SomePages:
                    rdoPageNumber.IsChecked = true;
                    txtPageNumber.Text = PrintPageRange.ToString(printSettings.SomePages);
                    break;
                case PrintRangeOption.OddPages:
                    rdoPageOdd.IsChecked = true;
                    break;
                case PrintRangeOption.EvenPages:
                    rdoPageEven.IsChecked = true;
                    break;
                default:
                    break;
            }

            if (printRangeOption != PrintRangeOption.SomePages)
            {
                tbPageNumber.Visibility = Visibility.Collapsed;
            }
        }

        private void RefreshUI_HidePrintSettings(PrintSettingsBase printSettings)
        {
            this.chkHidePrintSettings.IsChecked = printSettings.IsHidePrintSettings;
        }

        /// <summary>
        /// 打印機設置資訊或頁面設置資訊為NULL,顯示一空白列表
        /// </summary>
        /// <param name="printerSettingInfos"></param>
        /// <param name="pageSettingsInfos"></param>
        private void RefreshUI_PrinterSettings(List<PrintSettingItemInfo> printerSettingInfos, List<PrintSettingItemInfo> pageSettingsInfos)
        {
            // A new list is built on every call, with the printer rows first and the page rows
            // after them, and is assigned as ItemsSource.
            List<PrintSettingItemInfo> printinfo = new List<PrintSettingItemInfo>();

            if (printerSettingInfos != null && printerSettingInfos.Count > 0)
            {
                printinfo.AddRange(printerSettingInfos);
            }
            if (pageSettingsInfos != null && pageSettingsInfos.Count > 0)
            {
                printinfo.AddRange(pageSettingsInfos);
            }

            lvPrinterInfo.ItemsSource = printinfo;
        }

        /// <summary>
        /// Returns null when there are no printer settings or when IsValid reports that the printer
        /// name does not match a usable printer. Otherwise it returns four rows: device name,
        /// duplex capability, duplex mode and copy count.
        /// </summary>
        private static List<PrintSettingItemInfo> GetPrinterSettingsInfos(PrintSettingsBase printSettings)
        {
            System.Drawing.Printing.PrinterSettings printerSettings = printSettings.PrinterSettings;

            if (printerSettings == null || printerSettings.IsValid == false)
            {
                return null;
            }

            List<PrintSettingItemInfo> lstPrinterSettingInfo = new List<PrintSettingItemInfo>() 
            { 
                new PrintSettingItemInfo(){ItemName = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENAME"),            ItemValue = printerSettings.PrinterName},
                new PrintSettingItemInfo(){ItemName = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_CANDUPLEX"), ItemValue = BoolToString(printerSettings.CanDuplex)},
                new PrintSettingItemInfo(){ItemName = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_DUPLEX"),    ItemValue = DuplexToString(printerSettings.Duplex)},
                new PrintSettingItemInfo() { ItemName = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_NUMBEROFCOPIES"), ItemValue = printerSettings.Copies.ToString() }
            };

            return lstPrinterSettingInfo;
        }

        /// <summary>
        /// Also requires the page's own PrinterSettings to be present and valid. It returns two
        /// rows: the paper size name and the margins in inches.
        /// </summary>
        private static List<PrintSettingItemInfo> GetPageSettingsInfos(PrintSettingsBase printSettings)
        {
            System.Drawing.Printing.PageSettings pageSettings = printSettings.PageSettings;

            if (pageSettings == null || pageSettings.PrinterSettings == null || pageSettings.PrinterSettings.IsValid == false)
            {
                return null;
            }

            List<PrintSettingItemInfo> lstPageSettingInfo = new List<PrintSettingItemInfo>() 
            { 
                new PrintSettingItemInfo(){ItemName = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_PAPERSIZE"),           ItemValue = pageSettings.PaperSize.PaperName},
                new PrintSettingItemInfo(){ItemName = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_MARGINSININCHES"), ItemValue = HundredthsOfAnInchMarginsToInchString(pageSettings.Margins)}
            };

            return lstPageSettingInfo;
        }
        #endregion Private Methods

        #region Helper Methods

        /// <summary>
        /// Maps the flag to the localized Yes or No string.
        /// </summary>
        private static String BoolToString(Boolean boolValue)
        {
            String boolStringValue = null;

            if (boolValue)
            {
                boolStringValue = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
            }
            else
            {
                boolStringValue = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
            }

            return boolStringValue;
        }

        /// <summary>
        /// Maps each of the four Duplex values to a localized label; any value not listed returns
        /// null.
        /// </summary>
        private static String DuplexToString(System.Drawing.Printing.Duplex duplexValue)
        {
            String strDuplexValue = null;

            switch (duplexValue)
            {
                case System.Drawing.Printing.Duplex.Default:
                    strDuplexValue = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEFAULT");
                    break;
                case System.Drawing.Printing.Duplex.Simplex:
                    strDuplexValue = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_SIMPLEX");
                    break;
                case System.Drawing.Printing.Duplex.Horizontal:
                    strDuplexValue = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_DUPLEXHORIZONTAL");
                    break;
                case System.Drawing.Printing.Duplex.Vertical:
                    strDuplexValue = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_DUPLEXVERTICAL");
                    break;
            }

            return strDuplexValue;
        }

        /// <summary>
        /// Each integer margin is divided by the double ratio, so with Left=100, Right=50, Top=25
        /// and Bottom=0 the output reads "Left=1 Right=0.5 Top=0.25 Bottom=0", using localized
        /// labels and the current culture's decimal separator.
        /// </summary>
        private static String HundredthsOfAnInchMarginsToInchString(System.Drawing.Printing.Margins margins)
        {
            String marginsStringValue = String.Format("{0}={1} {2}={3} {4}={5} {6}={7}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_LEFT"), margins.Left / HUNDREDTH_RATIO, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RIGHT"), margins.Right / HUNDREDTH_RATIO, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TOP"), margins.Top / HUNDREDTH_RATIO, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_BOTTOM"), margins.Bottom / HUNDREDTH_RATIO);
            return marginsStringValue;
        }

#endregion Helper Methods

        #region SavePrintSettings

        /// <summary>
        /// Writes to disk only when a settings path is set, but the Save flag is added either way.
        /// </summary>
        private void SaveCertificatePrintSettings()
        {
            if(string.IsNullOrEmpty(this.PrintSettings.PrintSettingsPath) == false)
            {
                GlobalParamDAO.SavePrintSettings(this.PrintSettings, this.PrintSettings.PrintSettingsPath);
            }

            this.PrintDialogResult |= PrintDialogResult.Save;
        }

        #endregion SavePrintSettings
    }
}
