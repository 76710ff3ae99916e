/*
 * Backs a dialog that shows a given set of UUTs and lets the user pick from them. The constructor
 * copies the supplied sequence into UUTList, numbers the items from 1 for display and wires four
 * commands. Each grid selection change rebuilds UUTSelectedItems from the grid's current
 * selection, while OK is enabled only once UUTSelectedItem is set. OK and Cancel both request
 * closing, passing true or false, and closing the window disposes the view model and lets the
 * close go ahead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public class SelectUUTFromUUTListViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition through the Import attribute, so it stays null until a
        /// container composes this object.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        /// <summary>
        /// Serves as OKCommand's can-execute predicate, so OK is available only while
        /// UUTSelectedItem is non-null.
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                return UUTSelectedItem != null;
            }
        }

        private ObservableCollection<UUT> _UUTList;
        public ObservableCollection<UUT> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, () => UUTList); }
        }

        private UUT _UUTSelectedItem;
        public UUT UUTSelectedItem
        {
            get { return _UUTSelectedItem; }
            set { SetPropertyValue(ref _UUTSelectedItem, value, () => UUTSelectedItem); }
        }        

        private ObservableCollection<UUT> _UUTSelectedItems;
        public ObservableCollection<UUT> UUTSelectedItems
        {
            get { return _UUTSelectedItems; }
            // Assigns the field directly without SetPropertyValue, unlike the other properties.
            set { _UUTSelectedItems = value; }
        }        

        private bool _IsSingleSelect = true;
        public bool IsSingleSelect
        {
            get
            {
                return _IsSingleSelect;
            }
            set
            {
                SetPropertyValue(ref _IsSingleSelect, value, () => IsSingleSelect);                
            }
        }

        public SelectUUTFromUUTListViewModel(IEnumerable<UUT> uuts)
            : base()
        {
            if (uuts == null)
            {
                throw new ArgumentNullException("uuts");
            }

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERUUTSEARCH");
            this.UUTList = new ObservableCollection<UUT>(uuts);
            // Set SequenceNumber for List view Numbering
            int index = 1;
            foreach (var item in this.UUTList)
                (item).SequenceNumber = index++;

            OKCommand = new DelegateCommand(OK, () => CanConfirm);
            CancelCommand = new DelegateCommand(Cancel);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
        }

        private void OK()
        {            
            // True marks a confirmed close, as opposed to the false that Cancel passes.
            RaiseCloseRequest(true);
        }

        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            // A fresh collection is built on every event instead of applying added or removed
            // items, so it mirrors the grid's whole current selection. The event source must be a
            // DataGrid.
            this.UUTSelectedItems = new ObservableCollection<UUT>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                this.UUTSelectedItems.Add((UUT)(e.Source as DataGrid).SelectedItems[i]);
            }
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        protected virtual void OnClosingWindow(CancelEventArgs e)
        {
            Dispose();
            // False lets the window finish closing after Dispose has run.
            e.Cancel = false;
        }
    }
}
