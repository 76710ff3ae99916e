/*
 * Lists every temperature-field probe solution and lets the user add, edit or delete one through a
 * shared dialog. Every change that the dialog or the data layer reports as successful is followed
 * by a full reload. The reload puts the ordering on the list and chooses the selection: the first
 * item by default, or the item just edited. Edit and Delete can only run while a solution is
 * selected.
 */
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.DataAccess.DataClass;
using Cal2.Util;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    [ExportViewModel("Cal2_TempFieldProbeGroupManagerViewModel")]
    public class TempFieldProbeGroupManagerViewModel : ViewModel
    {
        public IDelegateCommand FormLoadCommand { get; private set; }

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Used as the can-execute check of EditCommand. DeleteCommand uses the matching CanDelete
        /// check.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return SelectedSolution != null;
            }
        }

        public bool CanDelete
        {
            get
            {
                return SelectedSolution != null;
            }
        }

        private ObservableCollection<TempFieldProbeSolution> _ProbeSolutionsList;
        public ObservableCollection<TempFieldProbeSolution> ProbeSolutionsList
        {
            get
            {
                return _ProbeSolutionsList;
            }

            set
            {
                SetPropertyValue(ref this._ProbeSolutionsList, value, "ProbeSolutionsList");
            }
        }

        private TempFieldProbeSolution _SelectedSolution;
        public TempFieldProbeSolution SelectedSolution
        {
            get
            {
                return _SelectedSolution;
            }

            set
            {
                SetPropertyValue(ref this._SelectedSolution, value, "SelectedSolution");
            }
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;


        /// <summary>
        /// Set only through the second constructor, and false otherwise.
        /// </summary>
        public bool IsSelectCalParameterView
        {
            get
            {
                return _IsSelectCalParameterView;
            }
            set
            {
                SetPropertyValue(ref this._IsSelectCalParameterView, value, "IsSelectCalParameterView");
            }
        }

        private bool _IsSelectCalParameterView = false;
        public TempFieldProbeGroupManagerViewModel()
        {

            FormLoadCommand = new DelegateCommand(FormLoad);
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit, () => this.CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => this.CanDelete);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            OKCommand = new DelegateCommand(OK);
        }

        /// <summary>
        /// Runs the parameterless constructor first, so all commands exist before the flag is set.
        /// </summary>
        public TempFieldProbeGroupManagerViewModel(bool isSelectCalParameterView)
            : this()
        {
            this.IsSelectCalParameterView = isSelectCalParameterView;
        }

        /// <summary>
        /// The initial load selects the first solution.
        /// </summary>
        private void FormLoad()
        {
            this.Refresh("");
        }


        private void Refresh()
        {
            Refresh("");
        }

        public void OK()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Reloads all solutions. An empty parameterID selects the first one; otherwise it selects
        /// the solution with that ID. If that ID is not in the reloaded list, the selection becomes
        /// null.
        /// </summary>
        private void Refresh(string parameterID)
        {

            ProbeSolutionsList = TempFieldProbeSolutionDAO.GetALLTempFieldProbeSolutions();
            if (ProbeSolutionsList != null && ProbeSolutionsList.Count > 0)
            {
                // Applies the sequencing service to the freshly loaded list before anything is
                // selected from it.
                Cal2.Core.Services.SequencingService.SetCollectionSequence<TempFieldProbeSolution>(ProbeSolutionsList);
                if (string.IsNullOrEmpty(parameterID))
                    SelectedSolution = this.ProbeSolutionsList.FirstOrDefault();
                else
                    SelectedSolution = this.ProbeSolutionsList.FirstOrDefault(t => t.ID == parameterID);
            }
            else
            {
                // A null or empty result clears the selection, so CanEdit and CanDelete report
                // false.
                SelectedSolution = null;
            }
        }

        private void New()
        {
            try
            {
                // A null argument gives the dialog a new, blank solution. On OK the list reloads
                // and the first item is selected.
                NewTempFieldProbeSolutionViewModel newMfrViewModel = new NewTempFieldProbeSolutionViewModel(null);

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_NewTempFieldProbeSolutionView",
                     newMfrViewModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                Wpf.ModuleBase.ExceptionHelper.HandleException(ex);

            }
        }

        private void Edit()
        {
            try
            {
                // Gives the dialog a serialized clone of the selection. Changes made in the dialog
                // do not reach the list item unless the list is reloaded.
                TempFieldProbeSolution item = Cal2.Util.CloneHelper.CloneSerialiableObject<TempFieldProbeSolution>(SelectedSolution);
                NewTempFieldProbeSolutionViewModel newMfrViewModel = new NewTempFieldProbeSolutionViewModel(item);

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_NewTempFieldProbeSolutionView",
                     newMfrViewModel, MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    // Reselects the edited solution by the ID held in the dialog's view model, so
                    // the selection stays on it after the reload.
                    Refresh(newMfrViewModel.ProbeSolution.ID);
                }
            }
            catch (Exception ex)
            {
                Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes ends the call without deleting.
                if (Wpf.ModuleBase.ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE")
                    != System.Windows.MessageBoxResult.Yes)
                    return;

                // The list reloads only when the data layer reports success. The selection then
                // moves to the first remaining solution, or to null if none remain.
                bool result = TempFieldProbeSolutionDAO.Delete(SelectedSolution.ID);
                if (result)
                {
                    Refresh("");
                }

            }
            catch (Exception ex)
            {
                Wpf.ModuleBase.ExceptionHelper.HandleException(ex);

            }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Same filter as ManageProbeViewModel.DoubleClick: double clicks on the scroll area or
            // a column header are marked handled and do not open the editor.
            if ((e.MouseDevice.DirectlyOver is ScrollViewer) || (e.MouseDevice.DirectlyOver is DataGridColumnHeader))
            {
                e.Handled = true;
                return;
            }

            if (this.SelectedSolution != null)
            {
                Edit();
                e.Handled = true;
            }
        }

    }
}
