/*
 * Manages the digital barometer's calibration settings: certificate wording, a set-point count and
 * an editable accuracy list. DigitalBarometerAccuracyList is the full list offered for selection,
 * and DigitalBarometerCustomAccuracyList keeps just the user's additions; adding and removing
 * update both. NewAccuracy toggles the entry panel, AddAccuracy validates the typed value and
 * re-sorts the full list, and RemoveAccuracy blocks values listed as system accuracies in the
 * global parameters. The Can properties hold the conditions for removing and adding.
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
        public IDelegateCommand DigitalBarometerNewAccuracyCommand { get; private set; }
        public IDelegateCommand DigitalBarometerRemoveAccuracyCommand { get; private set; }
        public IDelegateCommand DigitalBarometerAddAccuracyCommand { get; private set; }

        /// <summary>
        /// set property
        /// </summary>
        public string DigitalBarometerWordsOfCertificate
        {
            get { return _DigitalBarometerWordsOfCertificate; }
            set { SetPropertyValue(ref _DigitalBarometerWordsOfCertificate, value, "DigitalBarometerWordsOfCertificate"); }
        }
        public int DigitalBarometerSetPointNumber
        {
            get { return _DigitalBarometerSetPointNumber; }
            set { SetPropertyValue(ref _DigitalBarometerSetPointNumber, value, "DigitalBarometerSetPointNumber"); }
        }
        public ObservableCollection<double> DigitalBarometerAccuracyList
        {
            get { return _DigitalBarometerAccuracyList; }
            set { SetPropertyValue(ref _DigitalBarometerAccuracyList, value, "DigitalBarometerAccuracyList"); }
        }
        /// <summary>
        /// User-added accuracies only; null until the first successful add creates it.
        /// </summary>
        public ObservableCollection<double> DigitalBarometerCustomAccuracyList
        {
            get { return _DigitalBarometerCustomAccuracyList; }
            set { SetPropertyValue(ref _DigitalBarometerCustomAccuracyList, value, "DigitalBarometerCustomAccuracyList"); }
        }
        /// <summary>
        /// Current choice; becomes NaN when a removal leaves the full list empty.
        /// </summary>
        public double DigitalBarometerSelectedAccuracy
        {
            get { return _DigitalBarometerSelectedAccuracy; }
            set { SetPropertyValue(ref _DigitalBarometerSelectedAccuracy, value, "DigitalBarometerSelectedAccuracy"); }
        }
        /// <summary>
        /// Entry-panel value; null keeps CanAdd false.
        /// </summary>
        public double? DigitalBarometerNewAccuracyValue
        {
            get { return _DigitalBarometerNewAccuracyValue; }
            set { SetPropertyValue(ref _DigitalBarometerNewAccuracyValue, value, "DigitalBarometerNewAccuracyValue"); }
        }
        public Visibility IsNewDigitalBarometerAccuracyVisible
        {
            get { return _IsNewDigitalBarometerAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewDigitalBarometerAccuracyVisible, value, "IsNewDigitalBarometerAccuracyVisible"); }
        }
        

        /// <summary>
        /// set CanExecute
        /// </summary>
        private bool CanDeleteDigitalBarometerAccuracy { get { return DigitalBarometerSelectedAccuracy > 0; } }
        /// <summary>
        /// CanDelete above is false for NaN and for zero or negative selections; CanAdd needs only
        /// a typed value, because the range and duplicate checks happen inside AddAccuracy.
        /// </summary>
        private bool CanAddDigitalBarometerAccuracy { get { return DigitalBarometerNewAccuracyValue != null; } }

        /// <summary>
        /// set method
        /// </summary>
        public void DigitalBarometerNewAccuracy()
        {
            // Anything but Visible, Hidden included, counts as closed, so the panel opens.
            if (IsNewDigitalBarometerAccuracyVisible == Visibility.Visible)
                IsNewDigitalBarometerAccuracyVisible = Visibility.Collapsed;
            else
                IsNewDigitalBarometerAccuracyVisible = Visibility.Visible;
        }
        public void DigitalBarometerRemoveAccuracy()
        {
            // Accuracies in the global system list are fixed; the match is by exact double
            // equality.
            if (GlobalParam.Instance.DigitalBarometer.Accuracy.SystemAccuracyList.Contains(DigitalBarometerSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }

            // Both lists lose the value; if the custom list lacks it, that list is left as it was.
            DigitalBarometerCustomAccuracyList.Remove(DigitalBarometerSelectedAccuracy);
            DigitalBarometerAccuracyList.Remove(DigitalBarometerSelectedAccuracy);
            // E.g. removing 0.1 from [0.05, 0.1] selects 0.05; removing the last entry leaves NaN.
            DigitalBarometerSelectedAccuracy = (DigitalBarometerAccuracyList.Count < 1) ? double.NaN : DigitalBarometerAccuracyList[0];
        }
        public void DigitalBarometerAddAccuracy()
        {
            // Casting a null value throws, so this depends on CanAdd; a duplicate is reported
            // before the sign test runs.
            if (DigitalBarometerAccuracyList.Contains((double)DigitalBarometerNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }

            // Rejects zero and negative accuracies.
            if (DigitalBarometerNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }

            // The custom list is created lazily on the first add.
            if (DigitalBarometerCustomAccuracyList == null)
            {
                DigitalBarometerCustomAccuracyList = new ObservableCollection<double>();
            }

            DigitalBarometerCustomAccuracyList.Add((double)DigitalBarometerNewAccuracyValue);
            DigitalBarometerAccuracyList.Add((double)DigitalBarometerNewAccuracyValue);
            // The new value was appended at the end, so [0.05, 0.2] plus 0.1 becomes [0.05, 0.2,
            // 0.1], sorted to [0.05, 0.1, 0.2] and swapped in as a fresh collection through the
            // setter; the custom list is not sorted.
            var list = DigitalBarometerAccuracyList.ToList();
            list.Sort();
            DigitalBarometerAccuracyList = new ObservableCollection<double>(list);
            // Selecting after the swap finds the value in the newly bound collection.
            DigitalBarometerSelectedAccuracy = (double)DigitalBarometerNewAccuracyValue;

            // Only reached on success; warnings leave the panel open.
            IsNewDigitalBarometerAccuracyVisible = Visibility.Collapsed;
        }
    }
}
