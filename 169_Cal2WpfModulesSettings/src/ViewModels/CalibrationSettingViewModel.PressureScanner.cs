/*
 * Manages the pressure scanner's calibration settings: certificate wording, set-point and cycle
 * counts, and an editable accuracy list. PressureScannerAccuracyList is the full list offered for
 * selection, and PressureScannerCustomAccuracyList keeps only the values the user added.
 * NewAccuracy toggles the entry panel, and RemoveAccuracy refuses values found in the global
 * system accuracy list, then takes the value out of both lists. CanDelete here tests only for NaN,
 * unlike the positive-value test on other sensors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel
    {
        /// <summary>
        /// set command
        /// </summary>
        public IDelegateCommand PressureScannerNewAccuracyCommand { get; private set; }
        public IDelegateCommand PressureScannerRemoveAccuracyCommand { get; private set; }
        public IDelegateCommand PressureScannerAddAccuracyCommand { get; private set; }

        /// <summary>
        /// set property
        /// </summary>
        public string PressureScannerWordsOfCertificate
        {
            get { return _PressureScannerWordsOfCertificate; }
            set { SetPropertyValue(ref _PressureScannerWordsOfCertificate, value, "PressureScannerWordsOfCertificate"); }
        }
        /// <summary>
        /// Set-point and cycle counts come in pairs, one pair for each accuracy named in the
        /// property names.
        /// </summary>
        public int PressureScannerZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return _PressureScannerZeroPointZeroFiveAccuracySetPointNumber; }
            set { SetPropertyValue(ref _PressureScannerZeroPointZeroFiveAccuracySetPointNumber, value, "PressureScannerZeroPointZeroFiveAccuracySetPointNumber"); }
        }
        public int PressureScannerZeroPointOneAccuracySetPointNumber
        {
            get { return _PressureScannerZeroPointOneAccuracySetPointNumber; }
            set { SetPropertyValue(ref _PressureScannerZeroPointOneAccuracySetPointNumber, value, "PressureScannerZeroPointOneAccuracySetPointNumber"); }
        }
        public int PressureScannerZeroPointZeroFiveAccuracyCycles
        {
            get { return _PressureScannerZeroPointZeroFiveAccuracyCycles; }
            set { SetPropertyValue(ref _PressureScannerZeroPointZeroFiveAccuracyCycles, value, "PressureScannerZeroPointZeroFiveAccuracyCycles"); }
        }
        public int PressureScannerZeroPointOneAccuracyCycles
        {
            get { return _PressureScannerZeroPointOneAccuracyCycles; }
            set { SetPropertyValue(ref _PressureScannerZeroPointOneAccuracyCycles, value, "PressureScannerZeroPointOneAccuracyCycles"); }
        }
        public ObservableCollection<double> PressureScannerAccuracyList
        {
            get { return _PressureScannerAccuracyList; }
            set { SetPropertyValue(ref _PressureScannerAccuracyList, value, "PressureScannerAccuracyList"); }
        }
        /// <summary>
        /// Only user-added accuracies; kept beside the full list and changed together with it on
        /// removal.
        /// </summary>
        public ObservableCollection<double> PressureScannerCustomAccuracyList
        {
            get { return _PressureScannerCustomAccuracyList; }
            set { SetPropertyValue(ref _PressureScannerCustomAccuracyList, value, "PressureScannerCustomAccuracyList"); }
        }
        /// <summary>
        /// The chosen accuracy; becomes NaN after the last entry is removed.
        /// </summary>
        public double PressureScannerSelectedAccuracy
        {
            get { return _PressureScannerSelectedAccuracy; }
            set { SetPropertyValue(ref _PressureScannerSelectedAccuracy, value, "PressureScannerSelectedAccuracy"); }
        }
        /// <summary>
        /// Value typed into the entry panel; null keeps CanAdd false.
        /// </summary>
        public double? PressureScannerNewAccuracyValue
        {
            get { return _PressureScannerNewAccuracyValue; }
            set { SetPropertyValue(ref _PressureScannerNewAccuracyValue, value, "PressureScannerNewAccuracyValue"); }
        }
        /// <summary>
        /// Toggled by PressureScannerNewAccuracy.
        /// </summary>
        public Visibility IsNewPressureScannerAccuracyVisible
        {
            get { return _IsNewPressureScannerAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewPressureScannerAccuracyVisible, value, "IsNewPressureScannerAccuracyVisible"); }
        }

        /// <summary>
        /// set CanExecute
        /// </summary>
        private bool CanDeletePressureScannerAccuracy { get { return !double.IsNaN(PressureScannerSelectedAccuracy); } }
        /// <summary>
        /// CanDelete above rejects only NaN, so a zero or negative selection still counts as
        /// removable; CanAdd just needs a typed value.
        /// </summary>
        private bool CanAddPressureScannerAccuracy { get { return PressureScannerNewAccuracyValue != null; } }

        /// <summary>
        /// set method
        /// </summary>
        public void PressureScannerNewAccuracy()
        {
            // Any state but Visible, Hidden included, opens the panel.
            if (IsNewPressureScannerAccuracyVisible == Visibility.Visible)
                IsNewPressureScannerAccuracyVisible = Visibility.Collapsed;
            else
                IsNewPressureScannerAccuracyVisible = Visibility.Visible;
        }
        public void PressureScannerRemoveAccuracy()
        {
            // Values in the global system accuracy list are fixed; the match is by exact double
            // equality.
            if (GlobalParam.Instance.PressureScanner.Accuracy.SystemAccuracyList.Contains(PressureScannerSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }

            // Both lists drop the value; if the custom list lacks it, that list is unchanged.
            PressureScannerCustomAccuracyList.Remove(PressureScannerSelectedAccuracy);
            PressureScannerAccuracyList.Remove(PressureScannerSelectedAccuracy);
            // E.g. removing 0.1 from [0.05, 0.1] selects 0.05; an empty list leaves NaN, which
            // turns CanDelete off.
            PressureScannerSelectedAccuracy = (PressureScannerAccuracyList.Count < 1) ? double.NaN : PressureScannerAccuracyList[0];
        }
    }
}
