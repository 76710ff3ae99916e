/*
 * Backs a dialog for editing the pressure-switch accuracy choices. It starts from GlobalParam's
 * accuracy list and a copy of the stored custom list. The user can toggle an entry box, add a
 * positive value that is not already listed, or remove a value that is not a system accuracy. Both
 * lists are edited as the user works, but Save writes only the custom list back to GlobalParam
 * before closing with a true result, and Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels
{
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramSetDegradeListView")]
    public class YLKSetDegradeListViewModel : ModuleViewModel
    {
        /// <summary>
        /// Starts as an empty collection, so adding works even when no custom list is stored.
        /// </summary>
        private ObservableCollection<double> _SwitchCustomAccuracyList = new ObservableCollection<double>();
        private ObservableCollection<double> _SwitchAccuracyList;
        private double _SwitchSelectedAccuracy;
        private double? _SwitchNewAccuracyValue;
        private Visibility _IsNewSwitchAccuracyVisible;


        public YLKSetDegradeListViewModel()
        {
            this.SwitchNewAccuracyCommand = new DelegateCommand(SwitchNewAccuracy);
            // Adding is available only after a value has been entered in the new-accuracy box.
            this.SwitchRemoveAccuracyCommand = new DelegateCommand(SwitchRemoveAccuracy, () => this.CanDeleteSwitchAccuracy);
            this.SwitchAddAccuracyCommand = new DelegateCommand(SwitchAddAccuracy, () => this.CanAddSwitchAccuracy);

            this.OKCommand = new DelegateCommand(Save);
            this.CancelCommand = new DelegateCommand(this.Cancel);

            // The entry box for a new accuracy starts hidden.
            this.IsNewSwitchAccuracyVisible = Visibility.Collapsed;


            this.SwitchAccuracyList = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
            var storedCustomList = GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList;
            if (storedCustomList != null)
                this.SwitchCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // Selects the first accuracy, or NaN when the list is null or empty.
            this.SwitchSelectedAccuracy = (this.SwitchAccuracyList != null && this.SwitchAccuracyList.Count > 0) ? this.SwitchAccuracyList[0] : Double.NaN;
        }

        #region SwitchAccuracy

        public ObservableCollection<double> SwitchAccuracyList
        {
            get
            {
                return _SwitchAccuracyList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<double>>(ref this._SwitchAccuracyList, value, "SwitchAccuracyList");
            }
        }

        public ObservableCollection<double> SwitchCustomAccuracyList
        {
            get
            {
                return _SwitchCustomAccuracyList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<double>>(ref this._SwitchCustomAccuracyList, value, "SwitchCustomAccuracyList");
            }
        }

        public double SwitchSelectedAccuracy
        {
            get
            {
                return _SwitchSelectedAccuracy;
            }
            set
            {
                this.SetPropertyValue<double>(ref this._SwitchSelectedAccuracy, value, "SwitchSelectedAccuracy");
            }
        }

        public double? SwitchNewAccuracyValue
        {
            get
            {
                return _SwitchNewAccuracyValue;
            }
            set
            {
                this.SetPropertyValue<double?>(ref this._SwitchNewAccuracyValue, value, "SwitchNewAccuracyValue");
            }
        }

        public Visibility IsNewSwitchAccuracyVisible
        {
            get
            {
                return _IsNewSwitchAccuracyVisible;
            }
            set
            {
                this.SetPropertyValue<Visibility>(ref this._IsNewSwitchAccuracyVisible, value, "IsNewSwitchAccuracyVisible");
            }
        }

        private bool CanDeleteSwitchAccuracy
        {
            get
            {
                var currentAccuracy = this.SwitchSelectedAccuracy;

                return true;
            }
        }

        private bool CanAddSwitchAccuracy
        {
            get
            {
                return SwitchNewAccuracyValue.HasValue;
            }
        }

        public IDelegateCommand SwitchNewAccuracyCommand { get; private set; }

        public IDelegateCommand SwitchRemoveAccuracyCommand { get; private set; }

        public IDelegateCommand SwitchAddAccuracyCommand { get; private set; }


        /// <summary>
        /// Each call flips the entry box between visible and collapsed.
        /// </summary>
        public void SwitchNewAccuracy()
        {
            if (this.IsNewSwitchAccuracyVisible == Visibility.Visible)
                this.IsNewSwitchAccuracyVisible = Visibility.Collapsed;
            else
                this.IsNewSwitchAccuracyVisible = Visibility.Visible;
        }

        public void SwitchRemoveAccuracy()
        {
            // System accuracies cannot be removed; a custom value is taken out of both lists, and
            // Remove simply returns false for a list that does not contain it.
            if (GlobalParam.Instance.PressureSwitch.Accuracy.SystemAccuracyList.Contains(this.SwitchSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
                return;
            }


            this.SwitchCustomAccuracyList.Remove(this.SwitchSelectedAccuracy);
            this.SwitchAccuracyList.Remove(this.SwitchSelectedAccuracy);

            // Selection moves to the first remaining value, or to NaN when none is left; for
            // example, removing 0.5 from [0.25, 0.5] selects 0.25.
            this.SwitchSelectedAccuracy = (this.SwitchAccuracyList.Count < 1) ? double.NaN : this.SwitchAccuracyList[0];
        }

        /// <summary>
        /// Relies on SwitchNewAccuracyValue having a value, which the add command's predicate
        /// checks. Duplicates are tested before the sign, so a 0 that is already listed shows the
        /// duplicate warning.
        /// </summary>
        public void SwitchAddAccuracy()
        {
            if (this.SwitchAccuracyList.Contains(this.SwitchNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
                return;
            }
            if (this.SwitchNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return;
            }


            // The custom list can be replaced through its public setter, so it is recreated here
            // if it has been set to null.
            if (this.SwitchCustomAccuracyList == null)
                this.SwitchCustomAccuracyList = new ObservableCollection<double>();
            this.SwitchCustomAccuracyList.Add(this.SwitchNewAccuracyValue.Value);

            this.SwitchAccuracyList.Add(this.SwitchNewAccuracyValue.Value);
            // The combined list is replaced by a sorted copy: adding 0.2 to [0.1, 0.5] gives a new
            // collection [0.1, 0.2, 0.5]. The custom list keeps the order in which values were
            // added.
            List<double> tempList = this.SwitchAccuracyList.ToList();
            tempList.Sort();
            this.SwitchAccuracyList = new ObservableCollection<double>(tempList);

            // The new value is selected and the entry box is hidden again, ready for the next
            // addition.
            this.SwitchSelectedAccuracy = this.SwitchNewAccuracyValue.Value;

            this.IsNewSwitchAccuracyVisible = Visibility.Collapsed;
        }

        #endregion

        #region OKCancel

        /// <summary>
        /// Only the custom list is assigned to GlobalParam here; the combined list is not assigned
        /// back.
        /// </summary>
        virtual public void Save()
        {
            GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList = this.SwitchCustomAccuracyList;

            this.RaiseCloseRequest(true);
        }

        virtual public void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        #endregion

    }
}
