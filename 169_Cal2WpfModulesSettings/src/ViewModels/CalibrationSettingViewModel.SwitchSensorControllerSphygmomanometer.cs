/*
 * Holds the bindable accuracy settings for five instrument kinds: pressure switch, pressure
 * sensor, pressure controller, sphygmomanometer and locomotive pressure gauge. Each kind has a
 * full accuracy list, a list of user-added custom values, a selected value, a pending new value
 * and the visibility of its entry box. Every property writes its backing field through
 * SetPropertyValue under its own name, so bound views hear of changes. For the first four kinds,
 * the Add method checks the pending value, appends it to both lists, rebuilds the full list in
 * ascending order and selects it. The Remove method refuses values that GlobalParam lists as
 * system accuracies, then drops the selection from both lists and reselects the first remaining
 * value, or NaN when none remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region Switch Properties
        /// <summary>
        /// All custom accuracy list.
        /// </summary>
        public ObservableCollection<Double> SwitchCustomAccuracyList
        {
            // Holds only the values the user added, kept in the order they were entered;
            // SwitchAddAccuracy creates it on first use if it is null, and SwitchRemoveAccuracy
            // removes from it before touching SwitchAccuracyList.
            get { return _SwitchCustomAccuracyList; }
            set { SetPropertyValue(ref _SwitchCustomAccuracyList, value, "SwitchCustomAccuracyList"); }
        }

        /// <summary>
        /// Selected accuracy in the list of all accuracy.
        /// </summary>
        public Double SwitchSelectedAccuracy
        {
            // NaN here stands for "nothing selected"; SwitchRemoveAccuracy sets it when the full
            // list becomes empty, and CanDeleteSwitchAccuracy reads it.
            get { return _SwitchSelectedAccuracy; }
            set { SetPropertyValue(ref _SwitchSelectedAccuracy, value, "SwitchSelectedAccuracy"); }
        }

        /// <summary>
        /// The new accuracy which user entered.
        /// </summary>
        public Double? SwitchNewAccuracyValue
        {
            // Nullable so an empty entry box can be told apart from an entered number;
            // SwitchAddAccuracy casts it to Double, so it must hold a value before that method
            // runs.
            get { return _SwitchNewAccuracyValue; }
            set { SetPropertyValue(ref _SwitchNewAccuracyValue, value, "SwitchNewAccuracyValue"); }
        }

        /// <summary>
        /// Show or hide the textbox for new accuracy value. 
        /// </summary>
        public Visibility IsNewSwitchAccuracyVisible
        {
            // Toggled by SwitchNewAccuracy and set back to Collapsed after a successful add, so
            // the entry box closes once its value is accepted.
            get { return _IsNewSwitchAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewSwitchAccuracyVisible, value, "IsNewSwitchAccuracyVisible"); }
        }

        /// <summary>
        /// False only while the selection is NaN, which happens after the last entry of
        /// SwitchAccuracyList has been removed.
        /// </summary>
        private bool CanDeleteSwitchAccuracy
        {
            get { return !Double.IsNaN(SwitchSelectedAccuracy); }
        }

        /// <summary>
        /// True as soon as any number is entered, including zero or a negative; the positive-value
        /// check happens later, inside SwitchAddAccuracy.
        /// </summary>
        private bool CanAddSwitchAccuracy
        {
            get { return SwitchNewAccuracyValue != null; }
        }

        /// <summary>
        /// Plain bound flag for the switch settings; no method in this part of the class reads it.
        /// </summary>
        public bool IsControlWorkPressure
        {
            get { return _IsControlWorkPressure; }
            set { SetPropertyValue(ref _IsControlWorkPressure, value, "IsControlWorkPressure"); }
        }

        /// <summary>
        /// Plain bound flag written through SetPropertyValue; no logic here depends on it.
        /// </summary>
        public bool IsOnlyShowOriginalData
        {
            get { return _IsOnlyShowOriginalData; }
            set { SetPropertyValue(ref _IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData"); }
        }

        /// <summary>
        /// Opens or closes the entry box for a new switch accuracy.
        /// </summary>
        public void SwitchNewAccuracy()
        {
            // Anything other than Visible, including Hidden, counts as closed, so the box is shown
            // in that case.
            if (IsNewSwitchAccuracyVisible == Visibility.Visible)
                IsNewSwitchAccuracyVisible = Visibility.Collapsed;
            else
                IsNewSwitchAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Deletes the selected switch accuracy unless it is a built-in system value. For example,
        /// with SwitchAccuracyList [0.1, 0.2] and 0.1 selected and custom, both lists lose 0.1 and
        /// the selection moves to 0.2.
        /// </summary>
        public void SwitchRemoveAccuracy()
        {
            // System accuracies come from the shared GlobalParam singleton and may not be deleted;
            // the check uses exact Double equality, so the selected value must match a system
            // entry bit for bit.
            if (GlobalParam.Instance.PressureSwitch.Accuracy.SystemAccuracyList.Contains(SwitchSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            // Remove drops only the first equal entry and returns false without error when the
            // value is absent, so removing from the custom list is harmless when the value is only
            // in the full list.
            SwitchCustomAccuracyList.Remove(SwitchSelectedAccuracy);
            // The full list is edited in place, not rebuilt, so the remaining entries keep their
            // current sorted order.
            SwitchAccuracyList.Remove(SwitchSelectedAccuracy);
            // Selects the first remaining entry so the selection never points at the deleted
            // value; an empty list yields NaN, which makes CanDeleteSwitchAccuracy false.
            SwitchSelectedAccuracy = SwitchAccuracyList.Count < 1 ? Double.NaN : SwitchAccuracyList[0];
        }

        /// <summary>
        /// Adds the pending value to both switch lists and selects it. For example, with
        /// SwitchAccuracyList [0.1, 0.25, 0.5] and 0.2 entered, the list becomes [0.1, 0.25, 0.5,
        /// 0.2], is sorted to [0.1, 0.2, 0.25, 0.5], and 0.2 becomes the selection.
        /// </summary>
        public void SwitchAddAccuracy()
        {
            // The duplicate check runs first, so a value already in the list is reported as
            // existing even when it is zero or negative; the cast throws InvalidOperationException
            // if no value was entered.
            if (SwitchAccuracyList.Contains((Double)SwitchNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            // A lifted comparison on the nullable value; 0 and every negative number are rejected
            // here and leave both lists unchanged.
            if (SwitchNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            // The custom list may start as null, so it is created on demand before the first
            // append.
            if (SwitchCustomAccuracyList == null)
                SwitchCustomAccuracyList = new ObservableCollection<Double>();

            // The custom list is only appended to and never sorted, so it keeps the order in which
            // values were entered.
            SwitchCustomAccuracyList.Add((Double)SwitchNewAccuracyValue);
            SwitchAccuracyList.Add((Double)SwitchNewAccuracyValue);
            // Copies the full list into a List<Double>, sorts the copy in place in ascending
            // numeric order, and leaves the bound collection untouched until it is replaced.
            var listA = SwitchAccuracyList.ToList();
            listA.Sort();

            // Assigning a new collection, rather than reordering the old one, raises a single
            // change notification for the property and swaps the whole sorted list into the view
            // at once.
            SwitchAccuracyList = new ObservableCollection<Double>(listA);
            // Selection is set after the list is replaced, so the selected value is present in the
            // collection the view now shows.
            SwitchSelectedAccuracy = (Double)SwitchNewAccuracyValue;
            // Closing the box here means a rejected value leaves it open for correction, because
            // the earlier returns skip this line.
            IsNewSwitchAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region Pressure Sensor Properties
        /// <summary>
        /// Handle the new accuracy command from UI.
        /// </summary>
        public IDelegateCommand PressureSensorNewAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the remove accuracy command from UI.
        /// </summary>
        public IDelegateCommand PressureSensorRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the add accuracy command from UI.
        /// </summary>
        public IDelegateCommand PressureSensorAddAccuracyCommand { get; private set; }

        /// <summary>
        /// Free text for the pressure sensor certificate, bound and stored without any checks here.
        /// </summary>
        public string PressureSensorWordsOfCertificate
        {
            get { return _PressureSensorWordsOfCertificate; }
            set { SetPropertyValue(ref _PressureSensorWordsOfCertificate, value, "PressureSensorWordsOfCertificate"); }
        }

        /// <summary>
        /// Bound set-point count paired with one accuracy step; this class does no range checks on
        /// it, so any int, including zero or a negative, is accepted.
        /// </summary>
        public int PressureSensorZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return _PressureSensorZeroPointZeroFiveAccuracySetPointNumber; }
            set
            {
                SetPropertyValue(ref _PressureSensorZeroPointZeroFiveAccuracySetPointNumber, value,
                    "PressureSensorZeroPointZeroFiveAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// Bound set-point count for the second accuracy step, written through SetPropertyValue
        /// without validation.
        /// </summary>
        public int PressureSensorZeroPointOneAccuracySetPointNumber
        {
            get { return _PressureSensorZeroPointOneAccuracySetPointNumber; }
            set
            {
                SetPropertyValue(ref _PressureSensorZeroPointOneAccuracySetPointNumber, value,
                    "PressureSensorZeroPointOneAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// All accuracy list.
        /// </summary>
        public ObservableCollection<Double> PressureSensorAccuracyList
        {
            // Full pressure sensor list of system and custom values; PressureSensorAddAccuracy
            // replaces it with a sorted copy, while PressureSensorRemoveAccuracy edits it in
            // place.
            get { return _PressureSensorAccuracyList; }
            set { SetPropertyValue(ref _PressureSensorAccuracyList, value, "PressureSensorAccuracyList"); }
        }

        /// <summary>
        /// User-added sensor values only; may be null until PressureSensorAddAccuracy first creates
        /// it.
        /// </summary>
        public ObservableCollection<Double> PressureSensorCustomAccuracyList
        {
            get { return _PressureSensorCustomAccuracyList; }
            set { SetPropertyValue(ref _PressureSensorCustomAccuracyList, value, "PressureSensorCustomAccuracyList"); }
        }

        /// <summary>
        /// Selected accuracy in the list of all accuracy.
        /// </summary>
        public Double PressureSensorSelectedAccuracy
        {
            // NaN marks "no selection" and is set when the full sensor list empties.
            get { return _PressureSensorSelectedAccuracy; }
            set { SetPropertyValue(ref _PressureSensorSelectedAccuracy, value, "PressureSensorSelectedAccuracy"); }
        }

        /// <summary>
        /// The new accuracy which user entered.
        /// </summary>
        public Double? PressureSensorNewAccuracyValue
        {
            // Null while nothing is entered; PressureSensorAddAccuracy casts it and needs a value.
            get { return _PressureSensorNewAccuracyValue; }
            set { SetPropertyValue(ref _PressureSensorNewAccuracyValue, value, "PressureSensorNewAccuracyValue"); }
        }

        /// <summary>
        /// Show or hide the textbox for new accuracy value. 
        /// </summary>
        public Visibility IsNewPressureSensorAccuracyVisible
        {
            get { return _IsNewPressureSensorAccuracyVisible; }
            set
            {
                SetPropertyValue(ref _IsNewPressureSensorAccuracyVisible, value, "IsNewPressureSensorAccuracyVisible");
            }
        }

        /// <summary>
        /// False only when the selection is NaN, which happens after the last sensor accuracy has
        /// been removed.
        /// </summary>
        private bool CanDeletePressureSensorAccuracy
        {
            get { return !Double.IsNaN(PressureSensorSelectedAccuracy); }
        }

        /// <summary>
        /// Checks only that a number is present; positivity and duplicates are tested in
        /// PressureSensorAddAccuracy.
        /// </summary>
        private bool CanAddPressureSensorAccuracy
        {
            get { return PressureSensorNewAccuracyValue != null; }
        }

        /// <summary>
        /// Shows the sensor entry box unless it is already Visible, in which case it is collapsed.
        /// </summary>
        public void PressureSensorNewAccuracy()
        {
            if (IsNewPressureSensorAccuracyVisible == Visibility.Visible)
                IsNewPressureSensorAccuracyVisible = Visibility.Collapsed;
            else
                IsNewPressureSensorAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Same flow as SwitchRemoveAccuracy, checked against the pressure sensor system list.
        /// </summary>
        public void PressureSensorRemoveAccuracy()
        {
            // Built-in sensor accuracies from GlobalParam are protected; the warning is shown and
            // both lists are left unchanged.
            if (GlobalParam.Instance.PressureSensor.Accuracy.SystemAccuracyList.Contains(PressureSensorSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            // Removal starts with the custom list; a value missing from it is skipped without
            // error.
            PressureSensorCustomAccuracyList.Remove(PressureSensorSelectedAccuracy);
            PressureSensorAccuracyList.Remove(PressureSensorSelectedAccuracy);
            // Falls back to the first remaining entry, or NaN when the list is empty, so the
            // selection never refers to a removed value.
            PressureSensorSelectedAccuracy = PressureSensorAccuracyList.Count < 1
                ? Double.NaN
                : PressureSensorAccuracyList[0];
        }

        /// <summary>
        /// Same flow as SwitchAddAccuracy: duplicate check, positivity check, append to both lists,
        /// sorted rebuild, select and close the box.
        /// </summary>
        public void PressureSensorAddAccuracy()
        {
            // Exact Double equality decides duplicates; the cast throws if the entry is empty.
            if (PressureSensorAccuracyList.Contains((Double)PressureSensorNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            // Zero and negative values are refused after the duplicate test.
            if (PressureSensorNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            // Lazily creates the sensor custom list the first time a value is added.
            if (PressureSensorCustomAccuracyList == null)
                PressureSensorCustomAccuracyList = new ObservableCollection<Double>();

            // The custom list keeps insertion order; only the full list is sorted.
            PressureSensorCustomAccuracyList.Add((Double)PressureSensorNewAccuracyValue);
            PressureSensorAccuracyList.Add((Double)PressureSensorNewAccuracyValue);
            // Sorts a copy so the bound collection changes only once, when it is replaced below.
            var listA = PressureSensorAccuracyList.ToList();
            listA.Sort();

            // Replacing the collection sends one notification for the new ascending list.
            PressureSensorAccuracyList = new ObservableCollection<Double>(listA);
            PressureSensorSelectedAccuracy = (Double)PressureSensorNewAccuracyValue;
            IsNewPressureSensorAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region Pressure Controller Properties
        /// <summary>
        /// Handle the new accuracy command from UI.
        /// </summary>
        public IDelegateCommand PressureControllerNewAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the remove accuracy command from UI.
        /// </summary>
        public IDelegateCommand PressureControllerRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the add accuracy command from UI.
        /// </summary>
        public IDelegateCommand PressureControllerAddAccuracyCommand { get; private set; }

        /// <summary>
        /// Certificate wording for the pressure controller, stored as entered.
        /// </summary>
        public string PressureControllerWordsOfCertificate
        {
            get { return _PressureControllerWordsOfCertificate; }
            set
            {
                SetPropertyValue(ref _PressureControllerWordsOfCertificate, value, "PressureControllerWordsOfCertificate");
            }
        }

        /// <summary>
        /// Bound set-point count for the controller's first accuracy step; no bounds are enforced
        /// here.
        /// </summary>
        public int PressureControllerZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return _PressureControllerZeroPointZeroFiveAccuracySetPointNumber; }
            set
            {
                SetPropertyValue(ref _PressureControllerZeroPointZeroFiveAccuracySetPointNumber, value,
                    "PressureControllerZeroPointZeroFiveAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// Bound set-point count for the controller's second accuracy step; no bounds are enforced
        /// here.
        /// </summary>
        public int PressureControllerZeroPointOneAccuracySetPointNumber
        {
            get { return _PressureControllerZeroPointOneAccuracySetPointNumber; }
            set
            {
                SetPropertyValue(ref _PressureControllerZeroPointOneAccuracySetPointNumber, value,
                    "PressureControllerZeroPointOneAccuracySetPointNumber");
            }
        }

        /// <summary>
        /// All accuracy list.
        /// </summary>
        public ObservableCollection<Double> PressureControllerAccuracyList
        {
            // Full controller list; kept ascending by PressureControllerAddAccuracy, edited in
            // place on removal.
            get { return _PressureControllerAccuracyList; }
            set { SetPropertyValue(ref _PressureControllerAccuracyList, value, "PressureControllerAccuracyList"); }
        }

        /// <summary>
        /// Controller values the user added, in entry order; null until the first add creates it.
        /// </summary>
        public ObservableCollection<Double> PressureControllerCustomAccuracyList
        {
            get { return _PressureControllerCustomAccuracyList; }
            set
            {
                SetPropertyValue(ref _PressureControllerCustomAccuracyList, value, "PressureControllerCustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected accuracy in the list of all accuracy.
        /// </summary>
        public Double PressureControllerSelectedAccuracy
        {
            get { return _PressureControllerSelectedAccuracy; }
            set
            {
                SetPropertyValue(ref _PressureControllerSelectedAccuracy, value, "PressureControllerSelectedAccuracy");
            }
        }

        /// <summary>
        /// The new accuracy which user entered.
        /// </summary>
        public Double? PressureControllerNewAccuracyValue
        {
            get { return _PressureControllerNewAccuracyValue; }
            set
            {
                SetPropertyValue(ref _PressureControllerNewAccuracyValue, value, "PressureControllerNewAccuracyValue");
            }
        }

        /// <summary>
        /// Show or hide the textbox for new accuracy value. 
        /// </summary>
        public Visibility IsNewPressureControllerAccuracyVisible
        {
            get { return _IsNewPressureControllerAccuracyVisible; }
            set
            {
                SetPropertyValue(ref _IsNewPressureControllerAccuracyVisible, value, "IsNewPressureControllerAccuracyVisible");
            }
        }

        /// <summary>
        /// False only when the selection is NaN, which happens after the last controller accuracy
        /// is removed.
        /// </summary>
        private bool CanDeletePressureControllerAccuracy
        {
            get { return !Double.IsNaN(PressureControllerSelectedAccuracy); }
        }

        private bool CanAddPressureControllerAccuracy
        {
            get { return PressureControllerNewAccuracyValue != null; }
        }

        /// <summary>
        /// Shows or collapses the controller entry box; any non-Visible state, including Hidden,
        /// opens it.
        /// </summary>
        public void PressureControllerNewAccuracy()
        {
            if (IsNewPressureControllerAccuracyVisible == Visibility.Visible)
                IsNewPressureControllerAccuracyVisible = Visibility.Collapsed;
            else
                IsNewPressureControllerAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Same flow as the sensor removal, using the pressure controller system list.
        /// </summary>
        public void PressureControllerRemoveAccuracy()
        {
            // System values from GlobalParam cannot be removed; exact equality is used for the
            // match.
            if (GlobalParam.Instance.PressureController.Accuracy.SystemAccuracyList.Contains(PressureControllerSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            PressureControllerCustomAccuracyList.Remove(PressureControllerSelectedAccuracy);
            PressureControllerAccuracyList.Remove(PressureControllerSelectedAccuracy);
            // Reselects the first entry of the list as it now stands, or NaN when nothing is left.
            PressureControllerSelectedAccuracy = PressureControllerAccuracyList.Count < 1
                ? Double.NaN
                : PressureControllerAccuracyList[0];
        }

        /// <summary>
        /// Same flow as PressureSensorAddAccuracy, applied to the controller lists and entry box.
        /// </summary>
        public void PressureControllerAddAccuracy()
        {
            // Rejects a value already present; throws if no value was entered because of the cast.
            if (PressureControllerAccuracyList.Contains((Double)PressureControllerNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            // Non-positive entries are refused without changing either list.
            if (PressureControllerNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            // The controller custom list is created on first use.
            if (PressureControllerCustomAccuracyList == null)
                PressureControllerCustomAccuracyList = new ObservableCollection<Double>();

            PressureControllerCustomAccuracyList.Add((Double)PressureControllerNewAccuracyValue);
            PressureControllerAccuracyList.Add((Double)PressureControllerNewAccuracyValue);
            var listA = PressureControllerAccuracyList.ToList();
            listA.Sort();

            // The sorted copy replaces the bound collection, and the new value is selected next.
            PressureControllerAccuracyList = new ObservableCollection<Double>(listA);
            PressureControllerSelectedAccuracy = (Double)PressureControllerNewAccuracyValue;
            IsNewPressureControllerAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region Sphygmomanometer Properties
        /// <summary>
        /// Handle the new accuracy command from UI.
        /// </summary>
        public IDelegateCommand SphygmomanometerNewAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the remove accuracy command from UI.
        /// </summary>
        public IDelegateCommand SphygmomanometerRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the add accuracy command from UI.
        /// </summary>
        public IDelegateCommand SphygmomanometerAddAccuracyCommand { get; private set; }

        /// <summary>
        /// Sphygmomanometer certificate wording, bound and stored without checks.
        /// </summary>
        public string SphygmomanometerWordsOfCertificate
        {
            get { return _SphygmomanometerWordsOfCertificate; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerWordsOfCertificate, value, "SphygmomanometerWordsOfCertificate");
            }
        }

        /// <summary>
        /// A single set-point count for the sphygmomanometer, with no accuracy-step split and no
        /// range checks here.
        /// </summary>
        public int SphygmomanometerSetPointNumber
        {
            get { return _SphygmomanometerSetPointNumber; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerSetPointNumber, value,
                    "SphygmomanometerSetPointNumber");
            }
        }

        /// <summary>
        /// A plain List, not an ObservableCollection, so the view is told only when the whole list
        /// is reassigned, not when items are added or removed in place.
        /// </summary>
        public List<Double> SphygmomanometerEstimatedAccuracyList
        {
            get { return _SphygmomanometerEstimatedAccuracyList; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerEstimatedAccuracyList, value, "SphygmomanometerEstimatedAccuracyList");
            }
        }

        /// <summary>
        /// The chosen entry from SphygmomanometerEstimatedAccuracyList; no code here checks that it
        /// belongs to that list.
        /// </summary>
        public Double SphygmomanometerSelectedEstimatedAccuracy
        {
            get { return _SphygmomanometerSelectedEstimatedAccuracy; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerSelectedEstimatedAccuracy, value, "SphygmomanometerSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// All accuracy list.
        /// </summary>
        public ObservableCollection<Double> SphygmomanometerAccuracyList
        {
            // Full sphygmomanometer list; re-sorted on add, edited in place on removal.
            get { return _SphygmomanometerAccuracyList; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerAccuracyList, value, "SphygmomanometerAccuracyList");
            }
        }

        /// <summary>
        /// Sphygmomanometer values the user added; null until SphygmomanometerAddAccuracy first
        /// creates it.
        /// </summary>
        public ObservableCollection<Double> SphygmomanometerCustomAccuracyList
        {
            get { return _SphygmomanometerCustomAccuracyList; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerCustomAccuracyList, value, "SphygmomanometerCustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected accuracy in the list of all accuracy.
        /// </summary>
        public Double SphygmomanometerSelectedAccuracy
        {
            get { return _SphygmomanometerSelectedAccuracy; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerSelectedAccuracy, value, "SphygmomanometerSelectedAccuracy");
            }
        }

        /// <summary>
        /// The new accuracy which user entered.
        /// </summary>
        public Double? SphygmomanometerNewAccuracyValue
        {
            get { return _SphygmomanometerNewAccuracyValue; }
            set
            {
                SetPropertyValue(ref _SphygmomanometerNewAccuracyValue, value, "SphygmomanometerNewAccuracyValue");
            }
        }

        /// <summary>
        /// Show or hide the textbox for new accuracy value. 
        /// </summary>
        public Visibility IsNewSphygmomanometerAccuracyVisible
        {
            get { return _IsNewSphygmomanometerAccuracyVisible; }
            set
            {
                SetPropertyValue(ref _IsNewSphygmomanometerAccuracyVisible, value, "IsNewSphygmomanometerAccuracyVisible");
            }
        }

        /// <summary>
        /// False only while the sphygmomanometer selection is NaN.
        /// </summary>
        private bool CanDeleteSphygmomanometerAccuracy
        {
            get { return !Double.IsNaN(SphygmomanometerSelectedAccuracy); }
        }

        private bool CanAddSphygmomanometerAccuracy
        {
            get { return SphygmomanometerNewAccuracyValue != null; }
        }

        /// <summary>
        /// Shows or collapses the sphygmomanometer entry box.
        /// </summary>
        public void SphygmomanometerNewAccuracy()
        {
            if (IsNewSphygmomanometerAccuracyVisible == Visibility.Visible)
                IsNewSphygmomanometerAccuracyVisible = Visibility.Collapsed;
            else
                IsNewSphygmomanometerAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// Same flow as the other removals, checked against the sphygmomanometer system list.
        /// </summary>
        public void SphygmomanometerRemoveAccuracy()
        {
            // Built-in sphygmomanometer accuracies are kept; only a warning is shown.
            if (GlobalParam.Instance.Sphygmomanometer.Accuracy.SystemAccuracyList.Contains(SphygmomanometerSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }
            SphygmomanometerCustomAccuracyList.Remove(SphygmomanometerSelectedAccuracy);
            SphygmomanometerAccuracyList.Remove(SphygmomanometerSelectedAccuracy);
            // The first remaining entry becomes the selection, or NaN when the list is empty.
            SphygmomanometerSelectedAccuracy = SphygmomanometerAccuracyList.Count < 1
                ? Double.NaN
                : SphygmomanometerAccuracyList[0];
        }

        /// <summary>
        /// Same flow as the other add methods, using the sphygmomanometer lists.
        /// </summary>
        public void SphygmomanometerAddAccuracy()
        {
            // The duplicate check comes first and casts the nullable entry, which must hold a
            // value.
            if (SphygmomanometerAccuracyList.Contains((Double)SphygmomanometerNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            // Zero and negative values are refused here.
            if (SphygmomanometerNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }
            if (SphygmomanometerCustomAccuracyList == null)
                SphygmomanometerCustomAccuracyList = new ObservableCollection<Double>();

            // Appended to the custom list in entry order before the full list is rebuilt.
            SphygmomanometerCustomAccuracyList.Add((Double)SphygmomanometerNewAccuracyValue);
            SphygmomanometerAccuracyList.Add((Double)SphygmomanometerNewAccuracyValue);
            var listA = SphygmomanometerAccuracyList.ToList();
            listA.Sort();

            // The ascending copy replaces the bound list; the new value is then selected and the
            // box closed.
            SphygmomanometerAccuracyList = new ObservableCollection<Double>(listA);
            SphygmomanometerSelectedAccuracy = (Double)SphygmomanometerNewAccuracyValue;
            IsNewSphygmomanometerAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region LocomotivePressureGauge Properties
        /// <summary>
        /// Handle the new accuracy command from UI.
        /// </summary>
        public IDelegateCommand LocomotivePressureGaugeNewAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the remove accuracy command from UI.
        /// </summary>
        public IDelegateCommand LocomotivePressureGaugeRemoveAccuracyCommand { get; private set; }

        /// <summary>
        /// Handle the add accuracy command from UI.
        /// </summary>
        public IDelegateCommand LocomotivePressureGaugeAddAccuracyCommand { get; private set; }

        /// <summary>
        /// Locomotive pressure gauge certificate wording, stored as entered.
        /// </summary>
        public string LocomotivePressureGaugeWordsOfCertificate
        {
            get { return _LocomotivePressureGaugeWordsOfCertificate; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeWordsOfCertificate, value, "LocomotivePressureGaugeWordsOfCertificate");
            }
        }

        /// <summary>
        /// Set-point count for the locomotive gauge, with no validation here.
        /// </summary>
        public int LocomotivePressureGaugeSetPointNumber
        {
            get { return _LocomotivePressureGaugeSetPointNumber; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeSetPointNumber, value,
                    "LocomotivePressureGaugeSetPointNumber");
            }
        }

        /// <summary>
        /// Plain List like the sphygmomanometer one, so only reassigning the whole list notifies
        /// the view.
        /// </summary>
        public List<Double> LocomotivePressureGaugeEstimatedAccuracyList
        {
            get { return _LocomotivePressureGaugeEstimatedAccuracyList; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeEstimatedAccuracyList, value, "LocomotivePressureGaugeEstimatedAccuracyList");
            }
        }

        /// <summary>
        /// The chosen estimated accuracy for the locomotive gauge; not checked against the list.
        /// </summary>
        public Double LocomotivePressureGaugeSelectedEstimatedAccuracy
        {
            get { return _LocomotivePressureGaugeSelectedEstimatedAccuracy; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeSelectedEstimatedAccuracy, value, "LocomotivePressureGaugeSelectedEstimatedAccuracy");
            }
        }

        /// <summary>
        /// All accuracy list.
        /// </summary>
        public ObservableCollection<Double> LocomotivePressureGaugeAccuracyList
        {
            // Full accuracy list for the locomotive gauge, bound to the view.
            get { return _LocomotivePressureGaugeAccuracyList; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeAccuracyList, value, "LocomotivePressureGaugeAccuracyList");
            }
        }

        /// <summary>
        /// User-added locomotive gauge accuracies, held apart from the full list.
        /// </summary>
        public ObservableCollection<Double> LocomotivePressureGaugeCustomAccuracyList
        {
            get { return _LocomotivePressureGaugeCustomAccuracyList; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeCustomAccuracyList, value, "LocomotivePressureGaugeCustomAccuracyList");
            }
        }

        /// <summary>
        /// Selected accuracy in the list of all accuracy.
        /// </summary>
        public Double LocomotivePressureGaugeSelectedAccuracy
        {
            get { return _LocomotivePressureGaugeSelectedAccuracy; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeSelectedAccuracy, value, "LocomotivePressureGaugeSelectedAccuracy");
            }
        }

        /// <summary>
        /// The new accuracy which user entered.
        /// </summary>
        public Double? LocomotivePressureGaugeNewAccuracyValue
        {
            get { return _LocomotivePressureGaugeNewAccuracyValue; }
            set
            {
                SetPropertyValue(ref _LocomotivePressureGaugeNewAccuracyValue, value, "LocomotivePressureGaugeNewAccuracyValue");
            }
        }

        /// <summary>
        /// Show or hide the textbox for new accuracy value. 
        /// </summary>
        public Visibility IsNewLocomotivePressureGaugeAccuracyVisible
        {
            get { return _IsNewLocomotivePressureGaugeAccuracyVisible; }
            set
            {
                SetPropertyValue(ref _IsNewLocomotivePressureGaugeAccuracyVisible, value, "IsNewLocomotivePressureGaugeAccuracyVisible");
            }
        }

        /// <summary>
        /// False only while the locomotive gauge selection is NaN.
        /// </summary>
        private bool CanDeleteLocomotivePressureGaugeAccuracy
        {
            get { return !Double.IsNaN(LocomotivePressureGaugeSelectedAccuracy); }
        }

        /// <summary>
        /// True once any number is entered for the locomotive gauge, whatever its sign.
        /// </summary>
        private bool CanAddLocomotivePressureGaugeAccuracy
        {
            get { return LocomotivePressureGaugeNewAccuracyValue != null; }
        }

        /// <summary>
        /// Toggles the locomotive gauge entry box in the same way as the other NewAccuracy methods.
        /// </summary>
        public void LocomotivePressureGaugeNewAccuracy()
        {
            // Any state other than Visible is treated as closed, so the box is shown.
            if (IsNewLocomotivePressureGaugeAccuracyVisible == Visibility.Visible)
                IsNewLocomotivePressureGaugeAccuracyVisible = Visibility.Collapsed;
            else
                IsNewLocomotivePressureGaugeAccuracyVisible = Visibility.Visible;
        }
        #endregion
    }
}
