/*
 * Backs a dialog for editing the accuracy grades offered for I/P converters, loading the full list
 * and the stored custom grades from GlobalParam.Instance.IPConverters.Accuracy when it is
 * constructed. The user toggles an entry panel, types a grade and adds it, or removes the selected
 * grade. Adding and removing both change the full list and the custom list together and then reset
 * the selection. Grades in the system accuracy list cannot be removed. OK writes only the custom
 * list back to the global settings and closes with true, while Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels
{
    [ExportViewModel("Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramSetDegradeListView")]
    public class IPZSetDegradeListViewModel : ModuleViewModel
    {
        #region 变量
        /// <summary>
        /// Full list of grades shown to the user; each successful add replaces it with a sorted
        /// copy rather than sorting it in place.
        /// </summary>
        private ObservableCollection<double> _IPConverterAccuracyList;
        /// <summary>
        /// The constructor fills this from the stored custom grades, so Save keeps them along with
        /// those added in this session.
        /// </summary>
        private ObservableCollection<double> _IPConverterCustomAccuracyList = new ObservableCollection<double>();
        /// <summary>
        /// Selected grade; NaN means there is nothing to select because the full list was null or
        /// empty.
        /// </summary>
        private double _IPConverterSelectedAccuracy;
        /// <summary>
        /// Nullable so an empty entry box can be told apart from zero; CanAddIPConverterAccuracy
        /// keys off HasValue.
        /// </summary>
        private Nullable<double> _IPConverterNewAccuracyValue;
        private Visibility _IsNewIPConverterAccuracyVisible;

        #endregion
        #region 构造函数
        public IPZSetDegradeListViewModel()
        {
            IPConverterNewAccuracyCommand = new DelegateCommand(IPConverterNewAccuracy);
            IPConverterRemoveAccuracyCommand = new DelegateCommand(
                IPConverterRemoveAccuracy,
                () => this.CanDeleteIPConverterAccuracy);
            IPConverterAddAccuracyCommand = new DelegateCommand(
                IPConverterAddAccuracy,
                () => this.CanAddIPConverterAccuracy);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            IsNewIPConverterAccuracyVisible = Visibility.Collapsed;

            // Add and Remove use this list without a null check, so they expect the global
            // settings to supply one.
            IPConverterAccuracyList = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList;
            var storedCustomList = GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList;
            // With no stored custom list, the empty collection from the field initializer stays,
            // so Add and Save still have a collection.
            if (storedCustomList != null)
                IPConverterCustomAccuracyList = new ObservableCollection<double>(storedCustomList);
            // Selects the first grade, e.g. [0.05, 0.1, 0.25] selects 0.05; a null or empty list
            // gives NaN.
            IPConverterSelectedAccuracy = (IPConverterAccuracyList != null && IPConverterAccuracyList.Count > 0)
                            ? IPConverterAccuracyList[0]
                            : Double.NaN;
        }

        #endregion

        #region 属性
        public ObservableCollection<double> IPConverterAccuracyList
        {
            get { return _IPConverterAccuracyList; }
            set { SetPropertyValue(ref _IPConverterAccuracyList, value, "IPConverterAccuracyList"); }
        }
        public ObservableCollection<double> IPConverterCustomAccuracyList
        {
            get { return _IPConverterCustomAccuracyList; }
            set { SetPropertyValue(ref _IPConverterCustomAccuracyList, value, "IPConverterCustomAccuracyList"); }
        }
        public double IPConverterSelectedAccuracy
        {
            get { return _IPConverterSelectedAccuracy; }
            set { SetPropertyValue(ref _IPConverterSelectedAccuracy, value, "IPConverterSelectedAccuracy"); }
        }
        public Nullable<double> IPConverterNewAccuracyValue
        {
            get { return _IPConverterNewAccuracyValue; }
            set { SetPropertyValue(ref _IPConverterNewAccuracyValue, value, "IPConverterNewAccuracyValue"); }
        }
        public Visibility IsNewIPConverterAccuracyVisible
        {
            get { return _IsNewIPConverterAccuracyVisible; }
            set { SetPropertyValue(ref _IsNewIPConverterAccuracyVisible, value, "IsNewIPConverterAccuracyVisible"); }
        }
        /// <summary>
        /// Always true, so the remove command is never disabled; the system-grade check is done
        /// inside IPConverterRemoveAccuracy.
        /// </summary>
        private bool CanDeleteIPConverterAccuracy
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Add is enabled only once a value is entered, which keeps .Value in
        /// IPConverterAddAccuracy from throwing on an empty nullable.
        /// </summary>
        private bool CanAddIPConverterAccuracy
        {
            get { return this.IPConverterNewAccuracyValue.HasValue; }
        }
        #endregion  

        #region Commands
        public IDelegateCommand IPConverterNewAccuracyCommand { get; private set; }

        public IDelegateCommand IPConverterRemoveAccuracyCommand { get; private set; }

        public IDelegateCommand IPConverterAddAccuracyCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region 方法
        /// <summary>
        /// Any state other than Visible, including Hidden, becomes Visible.
        /// </summary>
        public void IPConverterNewAccuracy()
        {
            if (IsNewIPConverterAccuracyVisible == Visibility.Visible)
                IsNewIPConverterAccuracyVisible = Visibility.Collapsed;
            else
                IsNewIPConverterAccuracyVisible = Visibility.Visible;
        }

        /// <summary>
        /// System grades only raise a warning. Otherwise the value is removed from both lists;
        /// Remove returns false where the value is absent, as for a grade that is not in the custom
        /// list.
        /// </summary>
        public void IPConverterRemoveAccuracy()
        {
            if (GlobalParam.Instance.IPConverters.Accuracy.SystemAccuracyList.Contains(IPConverterSelectedAccuracy))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_CANNOT_DELETE_SYSTEM_ACCURACY"));
            }
            else
            {
                IPConverterCustomAccuracyList.Remove(IPConverterSelectedAccuracy);
                IPConverterAccuracyList.Remove(IPConverterSelectedAccuracy);
                // Falls back to the first remaining grade, e.g. removing 0.25 from [0.05, 0.25]
                // selects 0.05, or to NaN once the list is empty.
                IPConverterSelectedAccuracy = IPConverterAccuracyList.Count < 1
                    ? double.NaN
                    : IPConverterAccuracyList[0];
            }

        }

        /// <summary>
        /// A value already in the list is reported first, so a duplicate that is also zero or
        /// negative gets the duplicate message. Only a new positive value is added.
        /// </summary>
        public void IPConverterAddAccuracy()
        {
            if (IPConverterAccuracyList.Contains(IPConverterNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else if (IPConverterNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
            }
            else
            {
                if (IPConverterCustomAccuracyList == null)
                    IPConverterCustomAccuracyList = new ObservableCollection<double>();
                // The custom list keeps the order of entry; only the full list is sorted.
                IPConverterCustomAccuracyList.Add(IPConverterNewAccuracyValue.Value);
                IPConverterAccuracyList.Add(IPConverterNewAccuracyValue.Value);

                // The value was appended at the end, so [0.05, 0.5] plus 0.25 gives [0.05, 0.5,
                // 0.25], and the sorted copy [0.05, 0.25, 0.5] replaces the collection.
                var newList = IPConverterAccuracyList.ToList<double>();
                newList.Sort();
                IPConverterAccuracyList = new ObservableCollection<double>(newList);
                // Set after the replacement so the selection names an item of the new collection.
                IPConverterSelectedAccuracy = IPConverterNewAccuracyValue.Value;

                // The panel is hidden only on success; after a warning it is left as it was.
                IsNewIPConverterAccuracyVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the custom list is assigned to the global settings; the full list is not written
        /// here.
        /// </summary>
        public virtual void Save()
        {
            GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList = IPConverterCustomAccuracyList;
            this.RaiseCloseRequest(true);
        }

        public virtual void Cancel()
        {
            // Nothing is written to CustomAccuracyList on this path.
            this.RaiseCloseRequest(false);
        }
        #endregion

    }

}
