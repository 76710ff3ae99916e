/*
 * Holds the dialog state for editing a list of corrections, where each entry has a value range, a
 * correction value, K and an uncertainty. New and Edit open a single-correction dialog through the
 * imported IUIVisualizer and fold the accepted result back into Corrections. Electric-type results
 * are inserted or replaced as they are. Any other result goes through AddNewCorrection, which
 * trims or splits existing ranges in a convertible unit so that none of them overlaps the new one.
 * Delete removes the rows gathered by CorrectionSelectionChanged, and OK closes the dialog with a
 * true result.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.Util;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Selbera.Domain;
using PhysicalQuantityRange = Cal2.MetrologyBase.PhysicalQuantityRange;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// Type is expected to be set through the two-argument constructor before New or Edit run,
    /// since both read Type.ID.
    /// </summary>
    public class NewCustomCorrectionViewModel : ViewModel
    {

        #region Field
        /// <summary>
        /// The list shown and edited by the dialog; the constructor never leaves it null.
        /// </summary>
        private ObservableCollection<CorrectionBase> _Corrections;
        /// <summary>
        /// Single current row; Edit and the can-execute checks of Edit and Delete depend on it.
        /// </summary>
        private CorrectionBase _SelectedCorrection;
        /// <summary>
        /// Rows selected in the grid, rebuilt on every selection change; while it is still null,
        /// Delete falls back to SelectedCorrection alone.
        /// </summary>
        private ObservableCollection<CorrectionBase> _SelectedCorrections;
        /// <summary>
        /// Correction type whose ID is handed to the single-correction dialog in New and Edit.
        /// </summary>
        private CorrectionType _Type;
        #endregion

        #region Commands
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleClickCommand { get; private set; }

        public IDelegateCommand CorrectionSelectionChangedCommand { get; private set; }
        #endregion

        #region Properties
        public ObservableCollection<CorrectionBase> Corrections
        {
            get { return _Corrections; }
            set { SetPropertyValue(ref _Corrections, value, () => Corrections); }
        }
        public CorrectionBase SelectedCorrection
        {
            get 
            { 
                return _SelectedCorrection;
            }
            set 
            { 
                SetPropertyValue(ref _SelectedCorrection, value, "SelectedCorrection");
            }
        }

        public ObservableCollection<CorrectionBase> SelectedCorrections
        {
            get
            {
                return _SelectedCorrections;
            }
            set
            {
                SetPropertyValue(ref _SelectedCorrections, value, "SelectedCorrections");
            }
        }

        /// <summary>
        /// Enables Edit and Delete only while a row is selected.
        /// </summary>
        public bool CanEditTolerance
        {
            get
            {
                return SelectedCorrection != null;
            }
        }

        public bool CanSave
        {
            get
            {
                return Corrections != null;
            }
        }

        public CorrectionType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, "Type"); }
        }
        #endregion

        #region Constructor
        [Import]
        IUIVisualizer _uiVisualizer=null;

        /// <summary>
        /// Wires each command, with Edit and Delete gated by CanEditTolerance and OK by CanSave,
        /// then takes the given collection; a null collection becomes an empty one and a non-empty
        /// one starts with its first row selected.
        /// </summary>
        public NewCustomCorrectionViewModel(ObservableCollection<CorrectionBase> correction)
        {
            OKCommand = new DelegateCommand(OK,()=>CanSave);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit, () => CanEditTolerance);
            DeleteCommand = new DelegateCommand(Delete, () => CanEditTolerance);
            DoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            CorrectionSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(CorrectionSelectionChanged);
            Corrections = correction;

            if (Corrections == null)
                Corrections = new ObservableCollection<CorrectionBase>();
            else
                if(Corrections.Count>0)
                    SelectedCorrection = Corrections[0];
        }

        /// <summary>
        /// Same as the single-argument form, then records the correction type used by New and Edit.
        /// </summary>
        public NewCustomCorrectionViewModel(ObservableCollection<CorrectionBase> correction, CorrectionType type)
            : this(correction)
        {
            this.Type = type;
        }
        #endregion

        #region Command Action
        private void New()
        {
            // Opens the dialog with no existing instance; only a true result changes the list. A
            // non-electric result is merged, after which the first row is selected because the
            // merge may have split ranges and reordered entries. Exceptions, including those from
            // the dialog, go to ExceptionHelper.
            try
            {
                var vm = new NewCorrectionViewModel(null, Type.ID);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Correction_View", vm);
                if (ret.HasValue && ret.Value)
                {
                    if (vm.CorrectionInstance.Type.IsElectric() )
                    {
                        Corrections.Add(vm.CorrectionInstance);
                        SelectedCorrection = vm.CorrectionInstance;
                    }
                    else
                    {

                        AddNewCorrection(vm.CorrectionInstance);
                        SelectedCorrection = Corrections[0];
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Edit()
        {
            try
            {
                // The dialog works on a serialization clone, so cancelling leaves the row in the
                // list untouched.
                CorrectionBase clone = CloneHelper.CloneSerialiableObject(SelectedCorrection);
                var vm = new NewCorrectionViewModel(clone,Type.ID);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Correction_View", vm);
                if (ret.HasValue && ret.Value)
                {
                    if (vm.CorrectionInstance.Type.IsElectric() )
                    {
                        // Electric corrections replace the original at the same index, keeping the
                        // row position.
                        int index = Corrections.IndexOf(SelectedCorrection);
                        Corrections[index] = vm.CorrectionInstance;
                        SelectedCorrection = vm.CorrectionInstance;
                    }
                    else
                    {
                        // Other corrections are taken out first so the old range does not take
                        // part in the merge, then the edited one is merged back in like a new
                        // entry and reselected.
                        int index = Corrections.IndexOf(SelectedCorrection);
                        Corrections.RemoveAt(index);
                        AddNewCorrection(vm.CorrectionInstance);
                        SelectedCorrection = vm.CorrectionInstance;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                {
                    // SelectedCorrections holds every grid-selected row once a selection change
                    // has fired; before that only the single SelectedCorrection is removed.
                    if (SelectedCorrections != null)
                    {
                        foreach (CorrectionBase item in SelectedCorrections)
                        {
                            Corrections.Remove(item);
                        }
                    }
                    else
                    {
                        if (SelectedCorrection != null)
                        {
                            Corrections.Remove(SelectedCorrection);
                        }
                    }

                    // Reselects the first remaining row because the removed row may have been the
                    // selected one; an emptied list keeps the old SelectedCorrection.
                    if (Corrections.Count > 0)
                        SelectedCorrection = Corrections[0];
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 软件下界面中双击触发修改温度范围相关信息的响应函数
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double clicks landing on the scroll area or a column header are marked handled and
            // ignored, so only clicks on rows open the editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            // The event is marked handled only when an edit was opened.
            if (SelectedCorrection != null)
            {
                Edit();
                e.Handled = true;
            }
        }

        private void OK()
        {
            // The list has already been changed by the other commands; OK only ends the dialog
            // with a true result.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 添加修正值
        /// </summary>
        /// <param name="newCorrection"></param>
        private void AddNewCorrection(CorrectionBase newCorrection)
        {
            // Collects, and takes out of Corrections, every existing correction whose unit
            // UnitConverter reports as convertible to the new correction's unit; only these take
            // part in the overlap merge.
            List<CorrectionBase> corrections = new List<CorrectionBase>();
            // 添加与新修正值量块相同的修正
            if (Corrections != null)
            {
                for (int i = 0; i < Corrections.Count; i++)
                {
                    if (UnitConverter.HasBridge(Corrections[i].Range.Unit, newCorrection.Range.Unit))
                    {
                        corrections.Add(Corrections[i]);
                        Corrections.Remove(Corrections[i]);
                        // Steps back one index because Remove shifted the following entries left;
                        // without it the entry right after each removed one would be skipped.
                        i--;
                    }
                }
            }
            else
            {
                // With no list yet, the new correction becomes the only entry.
                Corrections = new  ObservableCollection<CorrectionBase>();
            }
            // 添加新修正值
            AddSingleUnitCorrection(newCorrection, corrections);
            // Appends the merged group after the unrelated corrections, so entries with a
            // convertible unit end up together at the end, ordered by Lower.
            foreach (CorrectionBase correction in corrections)
            {
                Corrections.Add(correction);
            }
        }

        /// <summary>
        /// 添加新修正值
        /// </summary>
        /// <param name="newCorrection"></param>
        /// <param name="corrections"></param>
        private void AddSingleUnitCorrection(CorrectionBase newCorrection, List<CorrectionBase> corrections)
        {
            // Set when one existing range strictly contains the new one; that range is then split
            // around the new one instead of being dropped.
            bool oversection = false;
            // otherList keeps ranges that do not touch the new range; they are set aside and added
            // back unchanged at the end.
            ObservableCollection<CorrectionBase> otherList = new ObservableCollection<CorrectionBase>();
            ObservableCollection<CorrectionBase> overlapList = new ObservableCollection<CorrectionBase>();
            for (int i = 0; i < corrections.Count; i++)
            {
                // A range ending at or before the new lower bound, or starting at or after its
                // upper bound, does not overlap; sharing only an end point counts as no overlap.
                if (corrections[i].Range.Upper <= newCorrection.Range.Lower || corrections[i].Range.Lower >= newCorrection.Range.Upper)
                {
                    otherList.Add(corrections[i]);
                }
            }
            for (int i = 0; i < otherList.Count; i++)
            {
                if (corrections.Contains(otherList[i]))
                    corrections.Remove(otherList[i]);
            }
            for (int i = 0; i < corrections.Count; i++)
            {
                // Looks for the first range that strictly contains the new one, for example
                // existing 0 to 100 around new 20 to 50.
                if (newCorrection.Range.Lower > corrections[i].Range.Lower && newCorrection.Range.Upper < corrections[i].Range.Upper)
                {
                    overlapList.Add(corrections[i]);
                    oversection = true;
                    break;
                }
            }
            if (oversection == false)
            {
                for (int i = 0; i < corrections.Count; i++)
                {
                    // Without such a range, every range lying inside the new one or equal to it is
                    // dropped, since the new correction covers it entirely.
                    if (newCorrection.Range.Lower <= corrections[i].Range.Lower && newCorrection.Range.Upper >= corrections[i].Range.Upper)
                    {
                        overlapList.Add(corrections[i]);
                    }
                }
                for (int i = 0; i < overlapList.Count; i++)
                {
                    corrections.Remove(overlapList[i]);
                }
            }
            // What remains overlaps the new range only in part, or contains it.
            if (corrections.Count == 0)
            {
                corrections.Add(newCorrection);
            }
            else if (corrections.Count == 1)
            {
                // Existing range starts at or after the new lower bound and reaches past its upper
                // bound: its lower bound moves to the new upper bound, converted into its own
                // unit, so existing 30 to 100 with new 20 to 50 becomes 50 to 100.
                if (corrections[0].Range.Lower >= newCorrection.Range.Lower && corrections[0].Range.Upper > newCorrection.Range.Upper)
                {
                    corrections.Add(newCorrection);
                    corrections[0].Range.Lower.Value = UnitConverter.Transfer(newCorrection.Range.Upper.Value, newCorrection.Range.Unit, corrections[0].Range.Unit);
                }
                else if (corrections[0].Range.Upper <= newCorrection.Range.Upper && corrections[0].Range.Lower < newCorrection.Range.Lower)
                {
                    // Existing range starts before the new one and ends at or before its upper
                    // bound: its upper bound is cut back to the new lower bound, so existing 0 to
                    // 40 with new 20 to 50 becomes 0 to 20.
                    corrections[0].Range.Upper.Value = UnitConverter.Transfer(newCorrection.Range.Lower.Value, newCorrection.Range.Unit, corrections[0].Range.Unit);
                    corrections.Add(newCorrection);
                }
                else if (corrections[0].Range.Lower < newCorrection.Range.Lower && corrections[0].Range.Upper > newCorrection.Range.Upper)
                {
                    // Existing range strictly contains the new one: it keeps its part up to the
                    // new lower bound, and a copy with the same ID, type, correction value, K and
                    // uncertainty covers the new upper bound to the old upper bound saved in temp.
                    // For 0 to 100 and new 20 to 50 this gives 0 to 20, 20 to 50 and 50 to 100.
                    double temp = corrections[0].Range.Upper.Value;
                    corrections[0].Range.Upper.Value = UnitConverter.Transfer(newCorrection.Range.Lower.Value, newCorrection.Range.Unit, corrections[0].Range.Unit);
                    corrections.Add(newCorrection);
                    PhysicalQuantityRange range = PhysicalQuantityRange.CreateRightInstance(UnitConverter.Transfer(newCorrection.Range.Upper.Value, newCorrection.Range.Unit, corrections[0].Range.Unit)
                        , temp, corrections[0].Range.Unit.Display);
                    CorrectionBase col1 = new CorrectionBase(corrections[0].CorrectionID
                        , corrections[0].Type
                        , range
                        , corrections[0].CorrectionValue
                        , corrections[0].K
                        , corrections[0].Uncertainty
                        );
                    corrections.Add(col1);
                }
            }
            else
            {
                // Two or more partial overlaps are treated as left and right neighbours: the first
                // entry is cut back to the new lower bound and the second starts again at the new
                // upper bound. With 0 to 50, 50 to 100 and new 30 to 70 this gives 0 to 30, 30 to
                // 70 and 70 to 100.
                corrections[0].Range.Upper.Value = UnitConverter.Transfer(newCorrection.Range.Lower.Value, newCorrection.Range.Unit, corrections[0].Range.Unit);
                corrections.Add(newCorrection);
                // Index 1 still refers to the second existing entry because Add appended the new
                // correction at the end.
                corrections[1].Range.Lower.Value = UnitConverter.Transfer(newCorrection.Range.Upper.Value, newCorrection.Range.Unit, corrections[1].Range.Unit);
            }
            // Puts the untouched, non-overlapping ranges back.
            for (int i = 0; i < otherList.Count; i++)
            {
                corrections.Add(otherList[i]);
            }
            // Sorts by the numeric Lower value, then clears and refills the same list so that the
            // caller's list object ends up in that order.
            var query = corrections.OrderBy(t => t.Range.Lower.Value).ToList();
            corrections.Clear();
            foreach (CorrectionBase q in query)
            {
                corrections.Add(q);
            }
        }

        /// <summary>
        /// 修正值选项改变
        /// </summary>
        /// <param name="e"></param>
        private void CorrectionSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Replaces SelectedCorrections with the DataGrid's current SelectedItems on each
            // change, so it mirrors the multi-selection that Delete removes.
            SelectedCorrections = new ObservableCollection<CorrectionBase>();
            System.Windows.Controls.DataGrid dg = e.Source as System.Windows.Controls.DataGrid;
            for (int i = 0; i < dg.SelectedItems.Count; i++)
            {
                CorrectionBase temp = (CorrectionBase)dg.SelectedItems[i];
                SelectedCorrections.Add(temp);
            }
        } 
        #endregion
    }
}
