/*
 * Handles editing of three lists in the calibration settings: regulator-with-flowmeter accuracies,
 * flowmeter accuracies and medium densities. Each list follows the same flow: a toggle opens or
 * closes an entry panel, an add method validates the input and puts it into both the full list and
 * a custom list, and a remove method refuses system entries and falls back to the first remaining
 * one. The accuracy adds keep the full list sorted, while densities are appended and get the ID
 * after the last entry's. Here the class also names ModuleViewModel as its base.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region
        /// <summary>
        /// Adds the typed accuracy to the regulator-with-flowmeter lists; the cast needs a non-null
        /// value.
        /// </summary>
        public void RegulatorWithFlowmeterAddAccuracy()
        {
            // A duplicate is reported before the sign check is reached.
            if (RegulatorWithFlowmeterAccuracyList.Contains((double)RegulatorWithFlowmeterNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }

            // Zero and negative values are refused.
            if (RegulatorWithFlowmeterNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }

            if (RegulatorWithFlowmeterCustomAccuracyList == null)
            {
                RegulatorWithFlowmeterCustomAccuracyList = new ObservableCollection<double>();
            }

            // The value goes into both lists, and only the full list is then re-sorted.
            RegulatorWithFlowmeterCustomAccuracyList.Add((double)RegulatorWithFlowmeterNewAccuracyValue);
            RegulatorWithFlowmeterAccuracyList.Add((double)RegulatorWithFlowmeterNewAccuracyValue);
            // For example [0.1, 0.5] plus 0.25 becomes [0.1, 0.5, 0.25], then [0.1, 0.25, 0.5],
            // set as a new collection so the view gets the new order.
            var list = RegulatorWithFlowmeterAccuracyList.ToList();
            list.Sort();
            RegulatorWithFlowmeterAccuracyList = new ObservableCollection<double>(list);
            RegulatorWithFlowmeterSelectedAccuracy = (double)RegulatorWithFlowmeterNewAccuracyValue;


            // Closed only on success; warning paths return with the panel still open.
            IsNewRegulatorWithFlowmeterAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region
        /// <summary>
        /// Anything other than Visible, Hidden included, opens the panel.
        /// </summary>
        public void FlowmeterNewAccuracy()
        {
            if (IsNewFlowmeterAccuracyVisible == Visibility.Visible)
                IsNewFlowmeterAccuracyVisible = Visibility.Collapsed;
            else
                IsNewFlowmeterAccuracyVisible = Visibility.Visible;
        }

        public void FlowmeterRemoveAccuracy()
        {
            // Flowmeter system accuracies come from the global regulator-with-flowmeter
            // parameters; the match uses exact double equality.
            if (GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.SystemAccuracyList.Contains(FlowmeterSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }

            // Removes from both lists; a value missing from the custom list leaves it unchanged.
            FlowmeterCustomAccuracyList.Remove(FlowmeterSelectedAccuracy);
            FlowmeterAccuracyList.Remove(FlowmeterSelectedAccuracy);
            // Falls back to the first remaining accuracy, or NaN if none remain.
            FlowmeterSelectedAccuracy = (FlowmeterAccuracyList.Count < 1) ? double.NaN : FlowmeterAccuracyList[0];
        }

        public void FlowmeterAddAccuracy()
        {
            // The cast throws on a null value; duplicates are rejected before the sign check.
            if (FlowmeterAccuracyList.Contains((double)FlowmeterNewAccuracyValue))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }

            // Only positive accuracies are accepted.
            if (FlowmeterNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }

            if (FlowmeterCustomAccuracyList == null)
            {
                FlowmeterCustomAccuracyList = new ObservableCollection<double>();
            }

            FlowmeterCustomAccuracyList.Add((double)FlowmeterNewAccuracyValue);
            FlowmeterAccuracyList.Add((double)FlowmeterNewAccuracyValue);
            // Sort a copy and bind it as a new collection; the custom list keeps insertion order.
            var list = FlowmeterAccuracyList.ToList();
            list.Sort();
            FlowmeterAccuracyList = new ObservableCollection<double>(list);
            // Set after the swap so the selection is found in the new collection.
            FlowmeterSelectedAccuracy = (double)FlowmeterNewAccuracyValue;

            IsNewFlowmeterAccuracyVisible = Visibility.Collapsed;
        }
        #endregion

        #region Flowmeter's Medium Density
        /// <summary>
        /// Same toggle as for accuracies, for the density entry panel.
        /// </summary>
        public void FlowmeterNewDensity()
        {
            if (IsNewFlowmeterDensityVisible == Visibility.Visible)
                IsNewFlowmeterDensityVisible = Visibility.Collapsed;
            else
                IsNewFlowmeterDensityVisible = Visibility.Visible;
        }
        public void FlowmeterRemoveDensity()
        {
            // Densities flagged IsSystem cannot be removed; SelectedMediumDensity must be non-null
            // here.
            if (SelectedMediumDensity.IsSystem)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_DENSITY"));
                return;
            }

            MediumDensityCustomList.Remove(SelectedMediumDensity);
            MediumDensityList.Remove(SelectedMediumDensity);
            // Selects the first remaining density, or null once the list is empty.
            SelectedMediumDensity = (MediumDensityList.Count < 1) ? null : MediumDensityList[0];
        }
        public void FlowmeterAddDensity()
        {
            // Created on first use so the Add below has a target.
            if (MediumDensityCustomList == null)
            {
                MediumDensityCustomList = new ObservableCollection<FlowTransferMediumDensity>();
            }

            // The new density takes the ID after the last entry's; the list always holds the
            // system densities, which cannot be removed, so LastOrDefault is never null here.
            int ID = MediumDensityList.LastOrDefault().ID + 1;
            // The name check uses IsNullOrEmpty, so a name made only of spaces passes.
            if (string.IsNullOrEmpty(FlowmeterNewDensityName))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DENSITY_NAME_NULLERROR"));
                return;
            }
            // Zero is allowed as a density; only a missing or negative value is refused.
            if (FlowmeterNewDensityValue == null || FlowmeterNewDensityValue < 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DENSITY_VALUE_ERROR"));
                return;
            }

            // Built with false as the last argument; the new object is added to both lists.
            FlowTransferMediumDensity tmpFlowTransferMediumDensityObj = new FlowTransferMediumDensity(ID, FlowmeterNewDensityName, (double)FlowmeterNewDensityValue, FlowmeterNewDensityMolecularFormula, false);
            MediumDensityCustomList.Add(tmpFlowTransferMediumDensityObj);
            MediumDensityList.Add(tmpFlowTransferMediumDensityObj);
            // Appended without sorting, so the new density stays last and the next add takes ID +
            // 1 again, e.g. last ID 5 gives 6.
            SelectedMediumDensity = tmpFlowTransferMediumDensityObj;

            IsNewFlowmeterDensityVisible = Visibility.Collapsed;
        }
        #endregion
    }
}
