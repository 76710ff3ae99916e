/*
 * Backs a dialog that lists the temperature-field probe solutions returned by
 * TempFieldProbeSolutionDAO and lets the user tick several of them. The caller's current picks
 * come in through the constructor. Refurbish then loads the list, re-ticks the items whose IDs
 * match and highlights one row. Mouse commands flip IsSelect on the highlighted row and rebuild
 * SelectedProbeSolutionList through GetSelectedItems, while IsDefault blocks that flipping during
 * Refurbish. New and edit open a second dialog and reload the list once it is confirmed, and Save
 * and Cancel close this dialog with true or false.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.Modules.LabDevices.Views.TempFieldProbe;

using Cal2.Util;
namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    public class ChooseProbeSolutionViewModel : ViewModel
    {
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand MouseDownCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }
        public IDelegateCommand NewProbeSolutionCommand { get; private set; }

        public IDelegateCommand EditProbeSolutionCommand { get; private set; }

        public IDelegateCommand SaveProbeSolutionCommand { get; private set; }

        public IDelegateCommand CancelProbeSolutionCommand { get; private set; }

        private ObservableCollection<TempFieldProbeSolution> _ProbeSolutionList;
        /// <summary>
        /// 探头方案列表
        /// </summary>
        public ObservableCollection<TempFieldProbeSolution> ProbeSolutionList
        {
            get { return _ProbeSolutionList; }
            set { SetPropertyValue(ref _ProbeSolutionList, value, nameof(ProbeSolutionList)); }
        }

        private TempFieldProbeSolution _SelectedProbeSolution;
        /// <summary>
        /// 被选择的探头方案
        /// </summary>
        public TempFieldProbeSolution SelectedProbeSolution
        {
            get { return _SelectedProbeSolution; }
            set { SetPropertyValue(ref _SelectedProbeSolution, value, nameof(SelectedProbeSolution)); }
        }

        /// <summary>
        /// Holds the ticked solutions. Each toggle replaces it with a fresh collection, so bindings
        /// see a new instance rather than changes to items.
        /// </summary>
        private ObservableCollection<TempFieldProbeSolution> _SelectedProbeSolutionList;
        /// <summary>
        /// 被选中的探头方案列表
        /// </summary>
        public ObservableCollection<TempFieldProbeSolution> SelectedProbeSolutionList
        {
            get { return _SelectedProbeSolutionList; }
            set { SetPropertyValue(ref  _SelectedProbeSolutionList, value, nameof(SelectedProbeSolutionList)); }
        }

        /// <summary>
        /// Guard flag: while it is true, SelectionChanged and MouseDown leave IsSelect unchanged.
        /// Refurbish sets it around its own change of SelectedProbeSolution. The setter raises no
        /// change notification.
        /// </summary>
        private bool _IsDefault;
        /// <summary>
        /// 是否本地默认
        /// </summary>
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        /// <summary>
        /// Set by MEF through [Import]. NewProbeSolution and EditProbeSolution show their dialogs
        /// through it, so they depend on composition having run.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 选择面板构造
        /// </summary>
        public ChooseProbeSolutionViewModel(ObservableCollection<TempFieldProbeSolution> selectedProbeSolutions)
        {
            NewProbeSolutionCommand = new DelegateCommand(NewProbeSolution);
            EditProbeSolutionCommand = new DelegateCommand(EditProbeSolution);
            SaveProbeSolutionCommand = new DelegateCommand(Save);
            CancelProbeSolutionCommand = new DelegateCommand(Cancel);
            SelectionChangedCommand = new DelegateCommand<MouseButtonEventArgs>(SelectionChanged);  //解决两个问题，一个点击空白数据出现的问题，一个数据被单击两次的问题
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);  //方案数据，数据网格的鼠标点击事件
            DoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClick);
            // The caller's collection is stored before Refurbish runs, so Refurbish can re-tick
            // those items by ID after it loads fresh objects.
            SelectedProbeSolutionList = selectedProbeSolutions;
            Refurbish();
        }

        /// <summary>
        /// With a highlighted row and IsDefault false, this flips that row's tick and rebuilds the
        /// selection from every ticked row. With no highlighted row, nothing toggles, but the event
        /// is still marked handled.
        /// </summary>
        public void SelectionChanged(MouseButtonEventArgs e)
        {
            if (SelectedProbeSolution != null)
            {
                if (!IsDefault)
                {
                    SelectedProbeSolution.IsSelect = !SelectedProbeSolution.IsSelect;
                    SelectedProbeSolutionList = GetSelectedItems();
                }
            }
            e.Handled = true;   //将这个事件处理完毕，不让它继续传递下去,否则两个鼠标事件一样
        }

        /// <summary>
        /// Same toggle as SelectionChanged, bound to the grid's mouse press. Each handler flips
        /// IsSelect, so a click that reached both would undo itself; marking the event handled
        /// stops that.
        /// </summary>
        public void MouseDown(MouseButtonEventArgs e)
        {
            if (SelectedProbeSolution != null)
            {
                if (!IsDefault)
                {
                    SelectedProbeSolution.IsSelect = !SelectedProbeSolution.IsSelect;
                    SelectedProbeSolutionList = GetSelectedItems();
                }
            }
            e.Handled = true;   //将这个事件处理完毕，不让它继续传递下去,否则两个鼠标事件一样
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void Refurbish()
        {
            // When the list already exists, as on a reload after a dialog, the current ticks are
            // captured first. The reload replaces every object, so their IsSelect flags would
            // otherwise be lost.
            if (ProbeSolutionList != null)
                SelectedProbeSolutionList = GetSelectedItems();

            // If this returns null, the re-ticking is skipped and a blank new solution is
            // highlighted instead.
            ProbeSolutionList = TempFieldProbeSolutionDAO.GetALLTempFieldProbeSolutions();

            if (SelectedProbeSolutionList != null && ProbeSolutionList != null)
            {
                // Re-ticks by ID, not by reference. Example: picks with IDs B and D against a
                // reload of A, B, C, D tick B and D. A picked ID that is missing from the reload
                // is dropped without notice.
                for (int t = 0; t < SelectedProbeSolutionList.Count; t++)
                {
                    for (int s = 0; s < ProbeSolutionList.Count; s++)
                    {
                        if (ProbeSolutionList[s].ID == SelectedProbeSolutionList[t].ID)
                        {
                            ProbeSolutionList[s].IsSelect = true;
                            break;
                        }
                    }
                }
            }

            // IsDefault brackets the assignment below, so a selection command fired by the grid
            // while the highlight moves does not flip a tick.
            IsDefault = true;

            if (ProbeSolutionList != null && ProbeSolutionList.Count > 0)
            {
                // Highlights the reloaded item whose ID matches the first pick. With no picks or
                // no match, FirstOrDefault yields null and no row is highlighted.
                var selectID = (SelectedProbeSolutionList != null && SelectedProbeSolutionList.Count > 0) ? SelectedProbeSolutionList[0].ID : "";
                SelectedProbeSolution = ProbeSolutionList.Where(t =>
                   t.ID == selectID).FirstOrDefault();
            }
            else SelectedProbeSolution = new TempFieldProbeSolution();
            IsDefault = false;

            SequencingService.SetCollectionSequence<TempFieldProbeSolution>(ProbeSolutionList);
        }

        /// <summary>
        /// 新建探头方案
        /// </summary>
        private void NewProbeSolution()
        {
            try
            {
                // Passes null where EditProbeSolution passes an existing solution. Only a true
                // dialog result triggers a reload; false or null leaves the list as it is.
                // Exceptions go to ExceptionHelper.
                NewTempFieldProbeSolutionViewModel vm = new NewTempFieldProbeSolutionViewModel(null);
                var result = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_NewTempFieldProbeSolutionView", vm, MyViewWindow);

                if (result == true)
                {
                    Refurbish();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑选择的探头方案
        /// </summary>
        private void EditProbeSolution()
        {
            try
            {
                // The dialog works on the object CloneHelper returns. After a confirmed dialog the
                // list is reloaded, so the rows shown come from the data access layer and
                // Refurbish carries the current ticks over.
                TempFieldProbeSolution probeSolution = CloneHelper.CloneSerialiableObject<TempFieldProbeSolution>(SelectedProbeSolution);

                NewTempFieldProbeSolutionViewModel vm = new NewTempFieldProbeSolutionViewModel(probeSolution);
                var result = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_NewTempFieldProbeSolutionView", vm, MyViewWindow);

                if (result == true)
                {
                    Refurbish();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 探头方案的双击
        /// </summary>
        private void DoubleClick(MouseButtonEventArgs e)
        {
            // Double-clicks that land on the grid's scroll area or a column header are swallowed
            // without opening the editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer
                || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            if (SelectedProbeSolution != null)
            {
                EditProbeSolution();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 保存更改
        /// </summary>
        private void Save()
        {
            // Closes the dialog with a true result; Cancel closes it with false. Neither touches
            // the ticks, so SelectedProbeSolutionList holds the last toggled state either way.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消更改
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 返回被选择的探头方案
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<TempFieldProbeSolution> GetSelectedItems()
        {
            // Precondition: ProbeSolutionList is not null. Returns a new collection of the ticked
            // items in list order, holding the same instances as the list. An empty list or no
            // ticks gives an empty collection.
            ObservableCollection<TempFieldProbeSolution> items = new ObservableCollection<TempFieldProbeSolution>();
            for (int t = 0; t < ProbeSolutionList.Count; t++)
            {
                if (ProbeSolutionList[t].IsSelect)
                {
                    items.Add(ProbeSolutionList[t]);
                }
            }
            return items;
        }
    }
}
