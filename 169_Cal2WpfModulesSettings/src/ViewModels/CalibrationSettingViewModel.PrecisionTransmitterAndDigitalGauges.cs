/*
 * Holds the bindable calibration settings for precision gauges, 300 offset gauges, pressure
 * transmitters, digital pressure gauges and switches, plus the add action for dial accuracies.
 * Each accuracy section follows the same pattern: a full list the user picks from, a custom list
 * of user-added values, a selected value, a nullable new-value input and a Visibility flag for
 * that input. A toggle action shows or hides the input. The add action rejects duplicates and
 * non-positive values, adds the value to both lists, rebuilds the full list sorted, selects the
 * new value and hides the input. The remove action refuses values in that device's global system
 * list and otherwise selects the first remaining value, or NaN when none remain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    /// <summary>
    /// Calibration setting.
    /// </summary>
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        /// <summary>
        /// Add dial accuracy
        /// </summary>
        public void DialAddAccuracy()
        {
            // Requires DialNewAccuracyValue to hold a value, because .Value on an empty nullable
            // throws InvalidOperationException. The duplicate test uses exact double equality
            // against the full list, so entering 0.1 twice is caught.
            if (DialAccuracyList.Contains(DialNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else
            {
                // Only a value that is not a duplicate gets here. Zero and negative values get a
                // warning and change nothing, and the input field stays as it was so the user can
                // correct the entry.
                if (DialNewAccuracyValue <= 0)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                }
                else
                {
                    // The custom list is created on first use, so the first user-defined value can
                    // be added even when none were loaded. The full list gets no such check and
                    // must already exist.
                    if (DialCustomAccuracyList == null)
                        DialCustomAccuracyList = new ObservableCollection<double>();
                    // The value goes into both collections. The custom list keeps only user-added
                    // entries in the order they were added, while the full list is the one the
                    // selection picks from.
                    DialCustomAccuracyList.Add(DialNewAccuracyValue.Value);
                    DialAccuracyList.Add(DialNewAccuracyValue.Value);
                    // Worked example: a full list of 0.05, 0.1, 0.25 plus a new 0.2 is first
                    // appended as 0.05, 0.1, 0.25, 0.2, then sorted ascending to 0.05, 0.1, 0.2,
                    // 0.25.
                    List<double> tmpList = DialAccuracyList.ToList();
                    tmpList.Sort();
                    // The property gets a new collection instance rather than being reordered in
                    // place. Any code still holding the old instance sees the unsorted version and
                    // must read the property again.
                    DialAccuracyList = new ObservableCollection<double>(tmpList);
                    // The selection is assigned after the swap, so it names a value that is
                    // present in the new sorted collection.
                    DialSelectedAccuracy = DialNewAccuracyValue.Value;
                    // The input field is collapsed only after a successful add. Both warning paths
                    // leave its visibility unchanged.
                    IsNewDialAccuracyVisible = Visibility.Collapsed;
                }
            }
        }

        #region Precision Pressure Gauge
        #region Commands
        /// <summary>
        /// New precision accuracy command
        /// </summary>
        public IDelegateCommand PrecisionNewAccuracyCommand
        {
            // The setter is private, so only CalibrationSettingViewModel can assign this command.
            get;
            private set;
        }

        /// <summary>
        /// Remove precision accuracy command
        /// </summary>
        public IDelegateCommand PrecisionRemoveAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Add precision accuracy command
        /// </summary>
        public IDelegateCommand PrecisionAddAccuracyCommand
        {
            get;
            private set;
        }
        #endregion Commands

        /// <summary>
        /// Word of certificate.
        /// </summary>
        public string PrecisionWordsOfCertificate
        {
            get
            {
                return _PrecisionWordsOfCertificate;
            }

            // The property name is passed as a string literal, which the compiler does not check
            // against the property. It must be edited by hand on a rename, unlike the lambda form
            // used by the digital stability and barometer properties.
            set
            {
                SetPropertyValue(ref _PrecisionWordsOfCertificate, value, "PrecisionWordsOfCertificate");
            }
        }

        /// <summary>
        /// Set point number of precision calibration.
        /// </summary>
        public int PrecisionSetPointNumber
        {
            get
            {
                return _PrecisionSetPointNumber;
            }

            // There is no range check, so any int, including zero or a negative count, is stored
            // as given.
            set
            {
                SetPropertyValue(ref _PrecisionSetPointNumber, value, "PrecisionSetPointNumber");
            }
        }

        /// <summary>
        /// Estimated uncertainty of pressure
        /// </summary>
        public List<double> PrecisionEstimatedAccuracyList
        {
            // Unlike the accuracy collections, this is a plain List, which raises no
            // collection-change notifications. Only assigning a whole new list goes through
            // SetPropertyValue.
            get
            {
                return _PrecisionEstimatedAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _PrecisionEstimatedAccuracyList, value, "PrecisionEstimatedAccuracyList");
            }
        }

        /// <summary>
        /// Selected estimated Accuracy
        /// </summary>
        public double PrecisionSelectedEstimatedAccuracy
        {
            get
            {
                return _PrecisionSelectedEstimatedAccuracy;
            }

            // Nothing here checks that the value is a member of PrecisionEstimatedAccuracyList.
            set
            {
                SetPropertyValue(ref _PrecisionSelectedEstimatedAccuracy, value, "PrecisionSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// List of precision accuracy
        /// </summary>
        public ObservableCollection<double> PrecisionAccuracyList
        {
            // PrecisionAddAccuracy replaces this list with a sorted copy on each successful add,
            // and PrecisionRemoveAccuracy edits it in place. It may hold values from the global
            // system list, which the remove action refuses to delete.
            get
            {
                return _PrecisionAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _PrecisionAccuracyList, value, "PrecisionAccuracyList");
            }
        }

        /// <summary>
        /// List of customized accuracy
        /// </summary>
        public ObservableCollection<double> PrecisionCustomAccuracyList
        {
            // Holds only user-added values. It can be null until PrecisionAddAccuracy creates it.
            get
            {
                return _PrecisionCustomAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _PrecisionCustomAccuracyList, value, "PrecisionCustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected precision Accuracy
        /// </summary>
        public double PrecisionSelectedAccuracy
        {
            // PrecisionRemoveAccuracy sets this to double.NaN when the full list becomes empty, so
            // readers must allow for NaN.
            get
            {
                return _PrecisionSelectedAccuracy;
            }

            set
            {
                SetPropertyValue(ref _PrecisionSelectedAccuracy, value, "PrecisionSelectedAccuracy");
            }
        }

        /// <summary>
        /// New precision accuracy value
        /// </summary>
        public double? PrecisionNewAccuracyValue
        {
            // Nullable so that an empty input can be represented. CanAddPrecisionAccuracy is false
            // while it is null, and PrecisionAddAccuracy reads .Value without a null check of its
            // own.
            get
            {
                return _PrecisionNewAccuracyValue;
            }

            set
            {
                SetPropertyValue(ref _PrecisionNewAccuracyValue, value, "PrecisionNewAccuracyValue");
            }
        }
        #endregion Precision Pressure Gauge

        #region 300 offset Pressure Gauge
        #region Commands
        /// <summary>
        /// New 300 offset accuracy command
        /// </summary>
        public IDelegateCommand Precision300NewAccuracyCommand
        {
            // The setter is private, so only this class can assign the 300 offset commands.
            get;
            private set;
        }

        /// <summary>
        /// Remove 300 offset accuracy command
        /// </summary>
        public IDelegateCommand Precision300RemoveAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Add 300 offset accuracy command
        /// </summary>
        public IDelegateCommand Precision300AddAccuracyCommand
        {
            get;
            private set;
        }
        #endregion Commands


        /// <summary>
        /// List of 300 offset accuracy
        /// </summary>
        public ObservableCollection<double> Precision300AccuracyList
        {
            // Kept separate from PrecisionAccuracyList. Removal checks it against
            // GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 rather than Accuracy.
            get
            {
                return _Precision300AccuracyList;
            }

            set
            {
                SetPropertyValue(ref _Precision300AccuracyList, value, "Precision300AccuracyList");
            }
        }

        /// <summary>
        /// List of customized accuracy
        /// </summary>
        public ObservableCollection<double> Precision300CustomAccuracyList
        {
            // Holds only user-added 300 offset values. It is created lazily by
            // Precision300AddAccuracy when null.
            get
            {
                return _Precision300CustomAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _Precision300CustomAccuracyList, value, "Precision300CustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected 300 offset Accuracy
        /// </summary>
        public double Precision300SelectedAccuracy
        {
            // Falls back to double.NaN when Precision300RemoveAccuracy empties the full list.
            get
            {
                return _Precision300SelectedAccuracy;
            }

            set
            {
                SetPropertyValue(ref _Precision300SelectedAccuracy, value, "Precision300SelectedAccuracy");
            }
        }

        /// <summary>
        /// New 300 offset accuracy value
        /// </summary>
        public double? Precision300NewAccuracyValue
        {
            // CanAddPrecision300Accuracy is false while this is null. The add action dereferences
            // it with .Value.
            get
            {
                return _Precision300NewAccuracyValue;
            }

            set
            {
                SetPropertyValue(ref _Precision300NewAccuracyValue, value, "Precision300NewAccuracyValue");
            }
        }
        #endregion 300 offset Pressure Gauge

        #region Precision Model Binding
        /// <summary>
        /// Visibility of Precision new accuracy input field.
        /// </summary>
        public Visibility IsNewPrecisionAccuracyVisible
        {
            get
            {
                return _IsNewPrecisionAccuracyVisible;
            }

            set
            {
                // The actions in this class only ever assign Visible or Collapsed here.
                SetPropertyValue(ref _IsNewPrecisionAccuracyVisible, value, "IsNewPrecisionAccuracyVisible");
            }
        }
        #endregion Precision Model Binding

        #region Precision Model Evaluation
        /// <summary>
        /// Always true, so this check never blocks deletion. The system-accuracy test inside
        /// PrecisionRemoveAccuracy is what protects built-in values.
        /// </summary>
        private bool CanDeletePrecisionAccuracy
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False while the new-value input is empty, which keeps the add from reading .Value on a
        /// null when this flag gates it.
        /// </summary>
        private bool CanAddPrecisionAccuracy
        {
            get
            {
                return PrecisionNewAccuracyValue.HasValue;
            }
        }
        #endregion Precision Model Evaluation

        #region Precision Action
        /// <summary>
        /// Enable or disable accuracy field.
        /// </summary>
        public void PrecisionNewAccuracy()
        {
            // Toggle: Visible becomes Collapsed, and any other state, including Hidden, becomes
            // Visible.
            if (IsNewPrecisionAccuracyVisible == Visibility.Visible)
                IsNewPrecisionAccuracyVisible = Visibility.Collapsed;
            else
                IsNewPrecisionAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Remove precision accuracy
        /// </summary>
        public void PrecisionRemoveAccuracy()
        {
            // Values in the precision gauge's global system accuracy list are protected. Matching
            // uses exact double equality with the current selection.
            if (GlobalParam.Instance.PrecisionPressureGauge.Accuracy.SystemAccuracyList.Contains(PrecisionSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                // The value is removed from the custom list first, then from the full list.
                // ObservableCollection.Remove returns false and changes nothing when the value is
                // absent, and it removes only the first match.
                PrecisionCustomAccuracyList.Remove(PrecisionSelectedAccuracy);
                PrecisionAccuracyList.Remove(PrecisionSelectedAccuracy);
                // Worked example: with a full list of 0.05, 0.1, 0.2 and 0.05 removed, 0.1 becomes
                // selected. Removing the last remaining value leaves NaN as the selection.
                PrecisionSelectedAccuracy = PrecisionAccuracyList.Count < 1 ? double.NaN : PrecisionAccuracyList[0];
            }
        }

        /// <summary>
        /// Add precision accuracy
        /// </summary>
        public void PrecisionAddAccuracy()
        {
            // Same flow as the dial add, but on the precision lists. PrecisionNewAccuracyValue
            // must be non-null here.
            if (PrecisionAccuracyList.Contains(PrecisionNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else
            {
                // This comparison is reached only after the duplicate check, so a duplicate
                // non-positive value gets the "exists" warning rather than the "positive" one.
                if (PrecisionNewAccuracyValue <= 0)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                }
                else
                {
                    // The custom list is created if it is still null, so the first add succeeds
                    // without prior loading.
                    if (PrecisionCustomAccuracyList == null)
                        PrecisionCustomAccuracyList = new ObservableCollection<double>();
                    PrecisionCustomAccuracyList.Add(PrecisionNewAccuracyValue.Value);
                    PrecisionAccuracyList.Add(PrecisionNewAccuracyValue.Value);
                    // The full list is sorted ascending through a temporary List and replaced as a
                    // whole. For example, 0.1, 0.3 plus 0.2 becomes 0.1, 0.2, 0.3.
                    List<double> tmpList = PrecisionAccuracyList.ToList();
                    tmpList.Sort();
                    PrecisionAccuracyList = new ObservableCollection<double>(tmpList);
                    // The new value is selected and the input hidden only after the swap, so the
                    // selection exists in the new list.
                    PrecisionSelectedAccuracy = PrecisionNewAccuracyValue.Value;
                    IsNewPrecisionAccuracyVisible = Visibility.Collapsed;
                }
            }
        }
        #endregion Precision Action

        #region 300 offset Model Binding
        /// <summary>
        /// Visibility of 300 offset new accuracy input field.
        /// </summary>
        public Visibility IsNewPrecision300AccuracyVisible
        {
            get
            {
                return _IsNewPrecision300AccuracyVisible;
            }

            set
            {
                SetPropertyValue(ref _IsNewPrecision300AccuracyVisible, value, "IsNewPrecision300AccuracyVisible");
            }
        }
        #endregion 300 offset Model Binding

        #region 300 offset Model Evaluation
        private bool CanDeletePrecision300Accuracy
        {
            get
            {
                // Always true, so removal of 300 offset values depends only on the system-list
                // test in Precision300RemoveAccuracy.
                return true;
            }
        }

        private bool CanAddPrecision300Accuracy
        {
            get
            {
                // Mirrors CanAddPrecisionAccuracy for the 300 offset input.
                return Precision300NewAccuracyValue.HasValue;
            }
        }
        #endregion 300 offset Model Evaluation

        #region 300 offset Action
        /// <summary>
        /// Enable or disable accuracy field.
        /// </summary>
        public void Precision300NewAccuracy()
        {
            // Flips between Visible and Collapsed, treating any non-Visible state as hidden.
            if (IsNewPrecision300AccuracyVisible == Visibility.Visible)
                IsNewPrecision300AccuracyVisible = Visibility.Collapsed;
            else
                IsNewPrecision300AccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Remove 300 offset accuracy
        /// </summary>
        public void Precision300RemoveAccuracy()
        {
            // Protected values come from Accuracy_300 of the precision gauge settings, not from
            // the plain precision Accuracy list.
            if (GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.SystemAccuracyList.Contains(Precision300SelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                // Both lists are cleaned. Remove on a missing value is a no-op returning false.
                Precision300CustomAccuracyList.Remove(Precision300SelectedAccuracy);
                Precision300AccuracyList.Remove(Precision300SelectedAccuracy);
                // Selects the first remaining value, or NaN when the 300 offset list is now empty.
                Precision300SelectedAccuracy = Precision300AccuracyList.Count < 1 ? double.NaN : Precision300AccuracyList[0];
            }
        }

        /// <summary>
        /// Add 300 offset accuracy
        /// </summary>
        public void Precision300AddAccuracy()
        {
            // Duplicates are tested against the full 300 offset list, which includes system
            // values, not just the custom list.
            if (Precision300AccuracyList.Contains(Precision300NewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else
            {
                // A lifted comparison on the nullable. Zero or negatives show the positivity
                // warning and leave both lists untouched.
                if (Precision300NewAccuracyValue <= 0)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                }
                else
                {
                    // Lazy creation of the 300 offset custom list on first add.
                    if (Precision300CustomAccuracyList == null)
                        Precision300CustomAccuracyList = new ObservableCollection<double>();
                    Precision300CustomAccuracyList.Add(Precision300NewAccuracyValue.Value);
                    Precision300AccuracyList.Add(Precision300NewAccuracyValue.Value);
                    // The list is rebuilt sorted ascending and assigned as a new
                    // ObservableCollection instance.
                    List<double> tmpList = Precision300AccuracyList.ToList();
                    tmpList.Sort();
                    Precision300AccuracyList = new ObservableCollection<double>(tmpList);
                    // The new value is selected in the rebuilt list, and then the input field is
                    // collapsed.
                    Precision300SelectedAccuracy = Precision300NewAccuracyValue.Value;
                    IsNewPrecision300AccuracyVisible = Visibility.Collapsed;
                }
            }
        }
        #endregion 300 offset Action

        #region Transmitter Pressure
        #region Commands
        /// <summary>
        /// New transmitter accuracy command
        /// </summary>
        public IDelegateCommand TransmitterNewAccuracyCommand
        {
            // The setter is private, so only this class assigns the transmitter commands.
            get;
            private set;
        }

        /// <summary>
        /// Remove transmitter accuracy command
        /// </summary>
        public IDelegateCommand TransmitterRemoveAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Add transmitter accuracy command
        /// </summary>
        public IDelegateCommand TransmitterAddAccuracyCommand
        {
            get;
            private set;
        }
        #endregion Commands

        #region Transmitter Model Binding
        /// <summary>
        /// Word of certificate.
        /// </summary>
        public string TransmitterWordsOfCertificate
        {
            get
            {
                return _TransmitterWordsOfCertificate;
            }

            // The name is given as a string, so it must be kept in step with the property name on
            // a rename.
            set
            {
                SetPropertyValue(ref _TransmitterWordsOfCertificate, value, "TransmitterWordsOfCertificate");
            }
        }

        /// <summary>
        /// Set point number of 0.1% accuracy transmitter.
        /// </summary>
        public int TransmitterZeroPointOneAccuracySetPointNumber
        {
            get
            {
                return _TransmitterZeroPointOneAccuracySetPointNumber;
            }

            // Stored without validation. Any int value is accepted.
            set
            {
                SetPropertyValue(ref _TransmitterZeroPointOneAccuracySetPointNumber, value, "TransmitterZeroPointOneAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// Set point number of 0.2% accuracy transmitter.
        /// </summary>
        public int TransmitterZeroPointTwoAccuracySetPointNumber
        {
            get
            {
                return _TransmitterZeroPointTwoAccuracySetPointNumber;
            }

            // Stored without validation, like the 0.1% counterpart above.
            set
            {
                SetPropertyValue(ref _TransmitterZeroPointTwoAccuracySetPointNumber, value, "TransmitterZeroPointTwoAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// List of Transmitter accuracy
        /// </summary>
        public ObservableCollection<double> TransmitterAccuracyList
        {
            // TransmitterAddAccuracy replaces this list with a sorted copy, and
            // TransmitterRemoveAccuracy edits it in place.
            get
            {
                return _TransmitterAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _TransmitterAccuracyList, value, "TransmitterAccuracyList");
            }
        }

        /// <summary>
        /// List of customized accuracy
        /// </summary>
        public ObservableCollection<double> TransmitterCustomAccuracyList
        {
            // Holds only user-added transmitter values. It may be null until the first add creates
            // it.
            get
            {
                return _TransmitterCustomAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _TransmitterCustomAccuracyList, value, "TransmitterCustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected Transmitter Accuracy
        /// </summary>
        public double TransmitterSelectedAccuracy
        {
            // Becomes double.NaN when the last transmitter accuracy is removed.
            get
            {
                return _TransmitterSelectedAccuracy;
            }

            set
            {
                SetPropertyValue(ref _TransmitterSelectedAccuracy, value, "TransmitterSelectedAccuracy");
            }
        }

        /// <summary>
        /// New Transmitter accuracy value
        /// </summary>
        public double? TransmitterNewAccuracyValue
        {
            // Nullable input. CanAddTransmitterAccuracy is false while it is empty.
            get
            {
                return _TransmitterNewAccuracyValue;
            }

            set
            {
                SetPropertyValue(ref _TransmitterNewAccuracyValue, value, "TransmitterNewAccuracyValue");
            }
        }

        /// <summary>
        /// Visibility of Transmitter new accuracy input field.
        /// </summary>
        public Visibility IsNewTransmitterAccuracyVisible
        {
            get
            {
                return _IsNewTransmitterAccuracyVisible;
            }

            set
            {
                // Only Visible and Collapsed are assigned by the transmitter actions.
                SetPropertyValue(ref _IsNewTransmitterAccuracyVisible, value, "IsNewTransmitterAccuracyVisible");
            }
        }
        #endregion Transmitter Model Binding

        #region Transmitter Model Evaluation
        /// <summary>
        /// Always true, so only the system-list guard in TransmitterRemoveAccuracy restricts
        /// removal.
        /// </summary>
        private bool CanDeleteTransmitterAccuracy
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gates adding on the input holding a value, which TransmitterAddAccuracy then reads with
        /// .Value.
        /// </summary>
        private bool CanAddTransmitterAccuracy
        {
            get
            {
                return TransmitterNewAccuracyValue.HasValue;
            }
        }
        #endregion Transmitter Model Evaluation

        #region Transmitter Action
        /// <summary>
        /// Enable or disable accuracy field.
        /// </summary>
        public void TransmitterNewAccuracy()
        {
            // Toggle between Visible and Collapsed; a Hidden state is treated like Collapsed and
            // shown.
            if (IsNewTransmitterAccuracyVisible == Visibility.Visible)
                IsNewTransmitterAccuracyVisible = Visibility.Collapsed;
            else
                IsNewTransmitterAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Remove transmitter accuracy
        /// </summary>
        public void TransmitterRemoveAccuracy()
        {

            // Protected values come from GlobalParam.Instance.PressureTransmitter.Accuracy,
            // matched by exact double equality.
            if (GlobalParam.Instance.PressureTransmitter.Accuracy.SystemAccuracyList.Contains(TransmitterSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                // Removes only the first matching entry from each list. A value missing from
                // either list is simply skipped by Remove.
                TransmitterCustomAccuracyList.Remove(TransmitterSelectedAccuracy);
                TransmitterAccuracyList.Remove(TransmitterSelectedAccuracy);
                // Worked example: with 0.1, 0.2 and 0.1 removed, 0.2 is selected. An empty list
                // yields NaN.
                TransmitterSelectedAccuracy = TransmitterAccuracyList.Count < 1 ? double.NaN : TransmitterAccuracyList[0];
            }
        }

        /// <summary>
        /// Add transmitter accuracy
        /// </summary>
        public void TransmitterAddAccuracy()
        {
            // The duplicate test covers the whole transmitter list, so re-adding a system value is
            // refused.
            if (TransmitterAccuracyList.Contains(TransmitterNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else
            {
                // Runs only for non-duplicates. Values of 0 or less produce the positivity
                // warning.
                if (TransmitterNewAccuracyValue <= 0)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                }
                else
                {
                    // The custom list is created on demand so the first custom transmitter value
                    // can be stored.
                    if (TransmitterCustomAccuracyList == null)
                        TransmitterCustomAccuracyList = new ObservableCollection<double>();
                    TransmitterCustomAccuracyList.Add(TransmitterNewAccuracyValue.Value);
                    TransmitterAccuracyList.Add(TransmitterNewAccuracyValue.Value);
                    // Sorting happens on a copy, and the sorted copy becomes a new collection
                    // instance for the property.
                    List<double> tmpList = TransmitterAccuracyList.ToList();
                    tmpList.Sort();
                    TransmitterAccuracyList = new ObservableCollection<double>(tmpList);
                    // The selection and the hidden input are set after the list swap, matching the
                    // other sections.
                    TransmitterSelectedAccuracy = TransmitterNewAccuracyValue.Value;
                    IsNewTransmitterAccuracyVisible = Visibility.Collapsed;
                }
            }
        }
        #endregion Transmitter Action
        #endregion Transmitter Pressure


        #region Digital Pressure Gauge
        #region Commands
        /// <summary>
        /// New digital accuracy command
        /// </summary>
        public IDelegateCommand DigitalNewAccuracyCommand
        {
            // The setter is private, so only this class assigns the digital commands.
            get;
            private set;
        }

        /// <summary>
        /// Remove digital accuracy command
        /// </summary>
        public IDelegateCommand DigitalRemoveAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Add digital accuracy command
        /// </summary>
        public IDelegateCommand DigitalAddAccuracyCommand
        {
            get;
            private set;
        }
        #endregion Commands

        #region Digital Model Binding
        /// <summary>
        /// Word of certificate.
        /// </summary>
        public string DigitalWordsOfCertificate
        {
            get
            {
                return _DigitalWordsOfCertificate;
            }

            // String-named change call, unlike the lambda form used for the stability method flag
            // below.
            set
            {
                SetPropertyValue(ref _DigitalWordsOfCertificate, value, "DigitalWordsOfCertificate");
            }
        }

        /// <summary>
        /// Set point number of 0.05% accuracy digital pressure device.
        /// </summary>
        public int DigitalZeroPointZeroFiveAccuracySetPointNumber
        {
            get
            {
                return _DigitalZeroPointZeroFiveAccuracySetPointNumber;
            }

            // No validation. Any int set point count is stored.
            set
            {
                SetPropertyValue(ref _DigitalZeroPointZeroFiveAccuracySetPointNumber, value, "DigitalZeroPointZeroFiveAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// Set point number of 0.1% accuracy digital pressure device.
        /// </summary>
        public int DigitalZeroPointOneAccuracySetPointNumber
        {
            get
            {
                return _DigitalZeroPointOneAccuracySetPointNumber;
            }

            // No validation. Any int set point count is stored.
            set
            {
                SetPropertyValue(ref _DigitalZeroPointOneAccuracySetPointNumber, value, "DigitalZeroPointOneAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// Calibration cycles number of 0.05% accuracy digital pressure device.
        /// </summary>
        public int DigitalZeroPointZeroFiveAccuracyCycles
        {
            get
            {
                return _DigitalZeroPointZeroFiveAccuracyCycles;
            }

            // Cycle count stored as given, without range checks.
            set
            {
                SetPropertyValue(ref _DigitalZeroPointZeroFiveAccuracyCycles, value, "DigitalZeroPointZeroFiveAccuracyCycles");
            }
        }

        /// <summary>
        /// Calibration cycles number of 0.1% accuracy digital pressure device.
        /// </summary>
        public int DigitalZeroPointOneAccuracyCycles
        {
            get
            {
                return _DigitalZeroPointOneAccuracyCycles;
            }

            // Cycle count stored as given, without range checks.
            set
            {
                SetPropertyValue(ref _DigitalZeroPointOneAccuracyCycles, value, "DigitalZeroPointOneAccuracyCycles");
            }
        }

        /// <summary>
        /// Is standard test method used while calibrate stability.
        /// </summary>
        public bool DigitalStabliltyIsStandardTestMethod
        {
            get
            {
                return _DigitalStabliltyIsStandardTestMethod;
            }

            // Uses the lambda overload of SetPropertyValue, so a rename is caught by the compiler,
            // unlike the string form.
            set
            {
                SetPropertyValue(ref _DigitalStabliltyIsStandardTestMethod, value, () => DigitalStabliltyIsStandardTestMethod);
            }
        }

        /// <summary>
        /// A plain flag stored through SetPropertyValue with a string name. No logic in this class
        /// reads it.
        /// </summary>
        public bool DigitalIsCheckStabilityBelowZeroPointZeroFive
        {
            get
            {
                return _DigitalIsCheckStabilityBelowZeroPointZeroFive;
            }

            set
            {
                SetPropertyValue(ref _DigitalIsCheckStabilityBelowZeroPointZeroFive, value, "DigitalIsCheckStabilityBelowZeroPointZeroFive");
            }
        }

        /// <summary>
        /// Stability Note for first adjusted.
        /// </summary>
        public string DigitalStabilityNoteFirst
        {
            get
            {
                return _DigitalStabilityNoteFirst;
            }

            // Free text stored as given. A null or empty value is not checked.
            set
            {
                SetPropertyValue(ref _DigitalStabilityNoteFirst, value, "DigitalStabilityNoteFirst");
            }
        }

        /// <summary>
        /// Stability Note after adjusted.
        /// </summary>
        public string DigitalStabilityNoteAdjusted
        {
            get
            {
                return _DigitalStabilityNoteAdjusted;
            }

            // Free text stored as given. A null or empty value is not checked.
            set
            {
                SetPropertyValue(ref _DigitalStabilityNoteAdjusted, value, "DigitalStabilityNoteAdjusted");
            }
        }

        /// <summary>
        /// Enables or disables barometric zero or barometric zero and coefficient in the calibration of a baro-ref digital pressure device
        /// </summary>
        public bool DigitalEnableBarometerCalibrationAndAdjustment
        {
            get
            {
                return _DigitalEnableBarometerCalibrationAndAdjustment;
            }

            // Uses the lambda overload of SetPropertyValue, like
            // DigitalStabliltyIsStandardTestMethod.
            set
            {
                SetPropertyValue(ref _DigitalEnableBarometerCalibrationAndAdjustment, value, () => DigitalEnableBarometerCalibrationAndAdjustment);
            }
        }

        /// <summary>
        /// List of digital accuracy
        /// </summary>
        public ObservableCollection<double> DigitalAccuracyList
        {
            // DigitalAddAccuracy replaces this list with a sorted copy, and DigitalRemoveAccuracy
            // edits it in place.
            get
            {
                return _DigitalAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _DigitalAccuracyList, value, "DigitalAccuracyList");
            }
        }

        /// <summary>
        /// List of customized accuracy
        /// </summary>
        public ObservableCollection<double> DigitalCustomAccuracyList
        {
            // Holds only user-added digital values. It is created lazily on the first add.
            get
            {
                return _DigitalCustomAccuracyList;
            }

            set
            {
                SetPropertyValue(ref _DigitalCustomAccuracyList, value, "DigitalCustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected digital Accuracy
        /// </summary>
        public double DigitalSelectedAccuracy
        {
            // Set to double.NaN when the digital list empties, which CanDeleteDigitalAccuracy then
            // uses to block deletion.
            get
            {
                return _DigitalSelectedAccuracy;
            }

            set
            {
                SetPropertyValue(ref _DigitalSelectedAccuracy, value, "DigitalSelectedAccuracy");
            }
        }

        /// <summary>
        /// New digital accuracy value
        /// </summary>
        public double? DigitalNewAccuracyValue
        {
            // Nullable input read by DigitalAddAccuracy with .Value. CanAddDigitalAccuracy guards
            // the empty case.
            get
            {
                return _DigitalNewAccuracyValue;
            }

            set
            {
                SetPropertyValue(ref _DigitalNewAccuracyValue, value, "DigitalNewAccuracyValue");
            }
        }

        /// <summary>
        /// Visibility of digital new accuracy input field.
        /// </summary>
        public Visibility IsNewDigitalAccuracyVisible
        {
            get
            {
                return _IsNewDigitalAccuracyVisible;
            }

            set
            {
                // Only Visible and Collapsed are assigned by the digital actions.
                SetPropertyValue(ref _IsNewDigitalAccuracyVisible, value, "IsNewDigitalAccuracyVisible");
            }
        }
        #endregion Digital Model Binding

        #region Digital Model Evaluation
        /// <summary>
        /// Unlike the other sections, deletion is blocked while the selection is NaN, which is the
        /// state DigitalRemoveAccuracy leaves after emptying the list.
        /// </summary>
        private bool CanDeleteDigitalAccuracy
        {
            get
            {
                return double.IsNaN(DigitalSelectedAccuracy) == false;
            }
        }

        /// <summary>
        /// False while the digital input is empty, so the add does not reach .Value on a null when
        /// this flag gates it.
        /// </summary>
        private bool CanAddDigitalAccuracy
        {
            get
            {
                return DigitalNewAccuracyValue.HasValue;
            }
        }
        #endregion Digital Model Evaluation

        #region Digital Action
        /// <summary>
        /// Enable or disable accuracy field.
        /// </summary>
        public void DigitalNewAccuracy()
        {
            // Flips the digital input between Visible and Collapsed.
            if (IsNewDigitalAccuracyVisible == Visibility.Visible)
                IsNewDigitalAccuracyVisible = Visibility.Collapsed;
            else
                IsNewDigitalAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Remove digital accuracy
        /// </summary>
        public void DigitalRemoveAccuracy()
        {
            // Protected values come from GlobalParam.Instance.DigitalPressureGauge.Accuracy.
            if (GlobalParam.Instance.DigitalPressureGauge.Accuracy.SystemAccuracyList.Contains(DigitalSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                // Removes the selection from the custom list and then from the full list. A
                // missing value is ignored by Remove.
                DigitalCustomAccuracyList.Remove(DigitalSelectedAccuracy);
                DigitalAccuracyList.Remove(DigitalSelectedAccuracy);
                // Worked example: with 0.05, 0.1 and 0.05 removed, 0.1 is selected. Removing the
                // only value sets NaN, which disables further deletes through
                // CanDeleteDigitalAccuracy.
                DigitalSelectedAccuracy = DigitalAccuracyList.Count < 1 ? double.NaN : DigitalAccuracyList[0];
            }
        }

        /// <summary>
        /// Add digital accuracy
        /// </summary>
        public void DigitalAddAccuracy()
        {
            // Exact-equality duplicate check against the full digital list, which needs
            // DigitalNewAccuracyValue to be non-null.
            if (DigitalAccuracyList.Contains(DigitalNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else
            {
                // Zero or negative input shows the positivity warning and keeps the input visible.
                if (DigitalNewAccuracyValue <= 0)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                }
                else
                {
                    // The digital custom list is created if null before the first insert.
                    if (DigitalCustomAccuracyList == null)
                        DigitalCustomAccuracyList = new ObservableCollection<double>();
                    DigitalCustomAccuracyList.Add(DigitalNewAccuracyValue.Value);
                    DigitalAccuracyList.Add(DigitalNewAccuracyValue.Value);
                    // The list is rebuilt in ascending order. For example, 0.05, 0.2 plus 0.1
                    // becomes 0.05, 0.1, 0.2 in a new collection.
                    List<double> tmpList = DigitalAccuracyList.ToList();
                    tmpList.Sort();
                    DigitalAccuracyList = new ObservableCollection<double>(tmpList);
                    // The new value is selected after the swap, and then the entry field is
                    // collapsed.
                    DigitalSelectedAccuracy = DigitalNewAccuracyValue.Value;
                    IsNewDigitalAccuracyVisible = Visibility.Collapsed;
                }
            }
        }
        #endregion Digital Action
        #endregion Digital

        #region switch accuracy
        #region Commands
        /// <summary>
        /// New switch accuracy command
        /// </summary>
        public IDelegateCommand SwitchNewAccuracyCommand
        {
            // The setter is private, so only this class can assign the switch commands.
            get;
            private set;
        }

        /// <summary>
        /// Remove switch accuracy command
        /// </summary>
        public IDelegateCommand SwitchRemoveAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Add switch accuracy command
        /// </summary>
        public IDelegateCommand SwitchAddAccuracyCommand
        {
            get;
            private set;
        }
        #endregion Commands

        #region Switch Model Binding
        /// <summary>
        /// Word of certificate.
        /// </summary>
        public string SwitchWordsOfCertificate
        {
            get
            {
                return _SwitchWordsOfCertificate;
            }

            // The name is passed as a string literal, so it must be edited by hand if the property
            // is renamed.
            set
            {
                SetPropertyValue(ref _SwitchWordsOfCertificate, value, "SwitchWordsOfCertificate");
            }
        }

        /// <summary>
        /// List of switch accuracy
        /// </summary>
        public ObservableCollection<double> SwitchAccuracyList
        {
            get
            {
                return _SwitchAccuracyList;
            }

            // The whole collection is replaced through SetPropertyValue. Item changes go through
            // the ObservableCollection itself.
            set
            {
                SetPropertyValue(ref _SwitchAccuracyList, value, "SwitchAccuracyList");
            }
        }
        #endregion Swtich Model Binding
        #endregion switch accuracy
    }
}
