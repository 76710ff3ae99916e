/*
 * Manages the atmospheric pressure sensor's calibration settings, chiefly an editable list of
 * accuracies. AccuracyList is the full list the user picks from, and CustomAccuracyList holds only
 * user-added values; the add and remove methods change both together. NewAccuracy opens or closes
 * an entry panel, AddAccuracy checks the typed value and puts it into the full list in sorted
 * order, and RemoveAccuracy refuses any value found in the global system accuracy list. The Can
 * properties decide when removing or adding makes sense.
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
        public IDelegateCommand AtmosphericPressureSensorNewAccuracyCommand { get; private set; }
        public IDelegateCommand AtmosphericPressureSensorRemoveAccuracyCommand { get; private set; }
        public IDelegateCommand AtmosphericPressureSensorAddAccuracyCommand { get; private set; }

        /// <summary>
        /// set property
        /// </summary>
        public string AtmosphericPressureSensorOfCertificate
        {
            get { return _AtmosphericPressureSensorOfCertificate; }
            set { SetPropertyValue(ref _AtmosphericPressureSensorOfCertificate, value, () => AtmosphericPressureSensorOfCertificate); }
        }
        public int AtmosphericPressureSensorSetPointNumber
        {
            get { return _AtmosphericPressureSensorSetPointNumber; }
            set { SetPropertyValue(ref _AtmosphericPressureSensorSetPointNumber, value, () => AtmosphericPressureSensorSetPointNumber); }
        }
        public ObservableCollection<double> AtmosphericPressureSensorAccuracyList
        {
            get { return _AtmosphericPressureSensorAccuracyList; }
            set { SetPropertyValue(ref _AtmosphericPressureSensorAccuracyList, value, "AtmosphericPressureSensorAccuracyList"); }
        }
        /// <summary>
        /// Only values the user added; it may be null until the first successful add creates it.
        /// </summary>
        public ObservableCollection<double> AtmosphericPressureSensorCustomAccuracyList
        {
            get { return _AtmosphericPressureSensorCustomAccuracyList; }
            set { SetPropertyValue(ref _AtmosphericPressureSensorCustomAccuracyList, value, "AtmosphericPressureSensorCustomAccuracyList"); }
        }
        /// <summary>
        /// The accuracy picked in the view; RemoveAccuracy sets it to NaN once the list is empty.
        /// </summary>
        public double AtmosphericPressureSensorSelectedAccuracy
        {
            get { return _AtmosphericPressureSensorSelectedAccuracy; }
            set { SetPropertyValue(ref _AtmosphericPressureSensorSelectedAccuracy, value, "AtmosphericPressureSensorSelectedAccuracy"); }
        }
        /// <summary>
        /// Value typed into the entry panel; while it is null, CanAdd is false.
        /// </summary>
        public double? AtmosphericPressureSensorNewAccuracyValue
        {
            get { return _AtmosphericPressureSensorNewAccuracyValue; }
            set { SetPropertyValue(ref _AtmosphericPressureSensorNewAccuracyValue, value, "AtmosphericPressureSensorNewAccuracyValue"); }
        }
        /// <summary>
        /// NewAccuracy toggles this, and a successful add collapses it again.
        /// </summary>
        public Visibility IsNewAtmosphericPressureSensorAccuracyVisible
        {
            get { return _IsNewAtmosphericPressureSensorAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewAtmosphericPressureSensorAccuracyVisible, value, "IsNewAtmosphericPressureSensorAccuracyVisible"); }
        }

        /// <summary>
        /// set CanExecute
        /// </summary>
        private bool CanDeleteAtmosphericPressureSensorAccuracy { get { return AtmosphericPressureSensorSelectedAccuracy > 0; } }
        /// <summary>
        /// CanDelete above treats NaN as not positive, so an emptied list turns removal off; CanAdd
        /// only asks for a value and leaves the duplicate and sign checks to AddAccuracy.
        /// </summary>
        private bool CanAddAtmosphericPressureSensorAccuracy { get { return AtmosphericPressureSensorNewAccuracyValue != null; } }

        /// <summary>
        /// set method
        /// </summary>
        public void AtmosphericPressureSensorNewAccuracy()
        {
            // Any state other than Visible, Hidden included, opens the panel.
            if (IsNewAtmosphericPressureSensorAccuracyVisible == Visibility.Visible)
                IsNewAtmosphericPressureSensorAccuracyVisible = Visibility.Collapsed;
            else
                IsNewAtmosphericPressureSensorAccuracyVisible = Visibility.Visible;
        }
        public void AtmosphericPressureSensorRemoveAccuracy()
        {
            // System accuracies come from the global parameters and may not be deleted; the lookup
            // uses exact double equality.
            if (GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.SystemAccuracyList.Contains(AtmosphericPressureSensorSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }

            // Removing from both lists keeps them in step; a value missing from the custom list
            // leaves that list unchanged.
            AtmosphericPressureSensorCustomAccuracyList.Remove(AtmosphericPressureSensorSelectedAccuracy);
            AtmosphericPressureSensorAccuracyList.Remove(AtmosphericPressureSensorSelectedAccuracy);
            // Selection falls back to the first remaining entry, e.g. removing 0.05 from [0.02,
            // 0.05, 0.1] selects 0.02; an empty list gives NaN.
            AtmosphericPressureSensorSelectedAccuracy = (AtmosphericPressureSensorAccuracyList.Count < 1) ? double.NaN : AtmosphericPressureSensorAccuracyList[0];
        }
        public void AtmosphericPressureSensorAddAccuracy()
        {
            // The cast throws when no value was typed, so this needs CanAdd to hold; duplicates
            // are caught before the sign check, so an existing value gets the "exists" warning.
            if (AtmosphericPressureSensorAccuracyList.Contains((double)AtmosphericPressureSensorNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }

            // Zero and negative values are refused.
            if (AtmosphericPressureSensorNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }

            // Create the custom list on first use so the Add below has a target.
            if (AtmosphericPressureSensorCustomAccuracyList == null)
            {
                AtmosphericPressureSensorCustomAccuracyList = new ObservableCollection<double>();
            }

            AtmosphericPressureSensorCustomAccuracyList.Add((double)AtmosphericPressureSensorNewAccuracyValue);
            AtmosphericPressureSensorAccuracyList.Add((double)AtmosphericPressureSensorNewAccuracyValue);
            // Appending 0.05 to [0.02, 0.1] gives [0.02, 0.1, 0.05], sorted here to [0.02, 0.05,
            // 0.1]; putting the sorted copy in as a new collection through the setter gives the
            // view the new order, while the custom list keeps insertion order.
            var list = AtmosphericPressureSensorAccuracyList.ToList();
            list.Sort();
            AtmosphericPressureSensorAccuracyList = new ObservableCollection<double>(list);
            // Set after the replacement so the selected value is found in the collection now
            // bound.
            AtmosphericPressureSensorSelectedAccuracy = (double)AtmosphericPressureSensorNewAccuracyValue;

            // The panel closes only on success; each warning path returns with it still open so
            // the entry can be corrected.
            IsNewAtmosphericPressureSensorAccuracyVisible = Visibility.Collapsed;
        }
    }
}
