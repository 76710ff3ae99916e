/*
 * Dialog with two check boxes backed by the user's settings file: chain printing, and hiding the
 * manual-cut tip. The constructor loads both from the "Brother" section. Callers can use
 * NeedToShowDialog to decide whether the tip should appear. OK writes both choices back to the
 * file and into GlobalParam, then closes the dialog.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.Views
{
    public partial class BrotherLabelPrinterTipsDialog:MetroWindow
    {
        /// <summary>
        /// An unchecked or indeterminate (null) check box reads as false.
        /// </summary>
        public bool IsChainPrint
        {
            get { return chkIsChainPrint.IsChecked.GetValueOrDefault(); }
            set { chkIsChainPrint.IsChecked = value; }
        }

        public bool IsNotShowNextTime
        {
            get { return chkIsNotShowNextTimeNextTime.IsChecked.GetValueOrDefault(); }
            set { chkIsNotShowNextTimeNextTime.IsChecked = value; }
        }

        public BrotherLabelPrinterTipsDialog()
        {
            InitializeComponent();
            string isChainPrint = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsChainPrint");
            // A missing or empty value counts as enabled, so a fresh settings file starts with
            // chain printing on. "1" gives true, and "0" or any other text gives false.
            IsChainPrint = string.IsNullOrEmpty(isChainPrint) || isChainPrint.Equals("1");

            string isHideManualCutTip = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHideManualCutTip");
            // This uses the same default as above, so with no stored value the tip is treated as
            // hidden.
            IsNotShowNextTime = string.IsNullOrEmpty(isHideManualCutTip) || isHideManualCutTip.Equals("1");
        }

        /// <summary>
        /// Returns true only when chain printing is on and the tip is not hidden, so with default
        /// settings it returns false.
        /// </summary>
        public bool NeedToShowDialog()
        {
            return IsChainPrint && !IsNotShowNextTime;
        }
              
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Values are stored as "1" or "0", the form the constructor reads back.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsChainPrint", IsChainPrint ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHideManualCutTip", IsNotShowNextTime ? "1" : "0");

            // GlobalParam is updated as well, so code that reads it sees the new choice without
            // rereading the file.
            GlobalParam.Instance.IsChainPrintLabel = IsChainPrint;
            GlobalParam.Instance.IsHideManualCutTip = IsNotShowNextTime;

            // Setting DialogResult to true closes the modal dialog and reports OK.
            DialogResult = true;
        }
    }
}
