/*
 * Lists UUT configuration profiles, shows the details of the selected one, and lets the user
 * create, edit or delete profiles. RefreshUUTProfile loads all profiles from UUTProfileDAO on a
 * background thread, sorts them by SequenceNumber, and builds a view on the UI thread that groups
 * them by classification name. Changing the selection fetches that profile again by ID to fill the
 * detail properties. New and Edit open the same dialog through the imported IUIVisualizer, while
 * Delete sets IsDelete and saves through UUTProfileDAO.Update. Each of the three reloads the whole
 * list after a confirmed dialog or a successful update.
 */
using System;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using System.Threading;
using Cal2.DataAccess.Config;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Data;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel;
using System.ComponentModel.Composition;


namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    /// <summary>
    /// Exported through ExportViewModel under this name.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2ModuleUUTProfilesViewModelVM")]
    public class UUTProfilesViewModel : ModuleViewModel
    {
        /// <summary>
        /// Replaced as a whole on each refresh rather than changed in place, so bindings are
        /// notified through the setter.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        private UUTConfiguration _SelectedUUTConfiguration;

        /// <summary>
        /// Built on the UI thread over the sorted list; the grid binds to this grouped view rather
        /// than to the raw list.
        /// </summary>
        private ListCollectionView _GroupedUUTConfigurationList;

        /// <summary>
        /// These four detail fields come from a fresh DAO fetch of the selected profile, not from
        /// the list item itself.
        /// </summary>
        private ObservableCollection<IndustryNorm> _IndustryNormList;
        private DataProcessorDefinition _SelectedDataProcessorDefinition;
        private TestProgramDefinition _SelectedTestProgramDefinition;
        private String _SelectedDescription;

        #region Commands

        /// <summary>
        /// Refresh Command
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// New UUTProfile Command
        /// </summary>
        public IDelegateCommand NewCommand { get; private set; }

        /// <summary>
        /// Edit UUTProfile Command
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }

        /// <summary>
        /// Delete UUTProfile Command
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// DoubleEdit UUTProfile Command
        /// </summary>
        public IDelegateCommand DoubleEditCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// The available UUTConfiguration
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList"); }
        }

        /// <summary>
        /// The current selected UUTConfiguration
        /// </summary>
        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            set
            {
                // The detail reload below runs only when SetPropertyValue reports a change, so
                // setting the same item again does no DAO call.
                if (SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"))
                {
                    try
                    {
                        if (value != null)
                        {
                            // Fetched again by ID so that the details, including the industry
                            // norms, come from the DAO. If this returns null, the detail
                            // properties keep the values of the previous selection.
                            UUTConfiguration uut = UUTProfileDAO.GetUUTProfile(value.ID);
                            if (uut != null)
                            {
                                IndustryNormList = new ObservableCollection<IndustryNorm>(uut.IndustryNorms);
                                SelectedDataProcessorDefinition = uut.DataProcessorDefinition;
                                SelectedTestProgramDefinition = uut.TestProgramDefinition;
                                SelectedDescription = uut.Description;
                            }
                        }
                        else
                        {
                            // A null selection clears the details, with the description set to an
                            // empty string rather than null.
                            IndustryNormList = null;
                            SelectedDataProcessorDefinition = null;
                            SelectedTestProgramDefinition = null;
                            SelectedDescription = "";
                        }

                    }
                    catch
                    {
                        // Any exception while loading details is swallowed and the detail panel is
                        // cleared in the same way as for a null selection.
                        IndustryNormList = null;
                        SelectedDataProcessorDefinition = null;
                        SelectedTestProgramDefinition = null;
                        SelectedDescription = "";
                    }
                }
            }
        }

        /// <summary>
        /// Used to group the UUTConfigurations by classification
        /// </summary>
        public ListCollectionView GroupedUUTConfigurationList
        {
            get { return _GroupedUUTConfigurationList; }
            set { SetPropertyValue(ref _GroupedUUTConfigurationList, value, "GroupedUUTConfigurationList"); }
        }



        /// <summary>
        /// The available industry norms of current selected uut config
        /// </summary>
        public ObservableCollection<IndustryNorm> IndustryNormList
        {
            get { return _IndustryNormList; }
            set { SetPropertyValue(ref _IndustryNormList, value, "IndustryNormList"); }
        }

        /// <summary>
        /// DataProcessorDefinition of current selected uut config
        /// </summary>
        public DataProcessorDefinition SelectedDataProcessorDefinition
        {
            get { return _SelectedDataProcessorDefinition; }
            set { SetPropertyValue(ref _SelectedDataProcessorDefinition, value, "SelectedDataProcessorDefinition"); }
        }

        /// <summary>
        /// TestProgramDefinition of current selected uut config
        /// </summary>
        public TestProgramDefinition SelectedTestProgramDefinition
        {
            get { return _SelectedTestProgramDefinition; }
            set { SetPropertyValue(ref _SelectedTestProgramDefinition, value, "SelectedTestProgramDefinition"); }
        }

        /// <summary>
        /// Description of current selected uut config
        /// </summary>
        public string SelectedDescription
        {
            get { return _SelectedDescription; }
            set { SetPropertyValue(ref _SelectedDescription, value, "SelectedDescription"); }
        }


        #endregion

        /// <summary>
        /// Filled in by composition through Import; New and Edit use it to show the profile dialog
        /// by view name.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #region Constructors and methods

        public UUTProfilesViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            // Edit and Delete are enabled whenever the list holds at least one profile; CanEdit
            // does not look at the selection.
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanEdit);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            // Starts the first background load as soon as the view model is constructed.
            Refresh();
        }

        public bool CanEdit
        {
            get { return UUTConfigurationList != null && UUTConfigurationList.Count > 0; }
        }

        /// <summary>
        /// Refresh the UUT profiles
        /// </summary>
        public void Refresh()
        {
            RefreshUUTProfile();
        }
        /// <summary>
        /// Refresh the UUT profiles
        /// </summary>
        public void RefreshUUTProfile()
        {
            // All loading runs off the UI thread, with IsWaittingStatus true for the whole
            // duration.
            Thread theThread = new Thread(new ThreadStart(delegate()
            {
                try
                {
                    this.IsWaittingStatus = true;
                    UUTConfigurationList = UUTProfileDAO.GetAllSystemDefinitionProfiles();
                    // Called before the SequenceNumber sort below, so any sequence values it sets
                    // are used by that ordering.
                    SequencingService.SetCollectionSequence(UUTConfigurationList);
                    // The first item is picked in DAO order, before sorting, and the selection
                    // setter runs its DAO fetch here on the worker thread. The selected item may
                    // therefore not be the first in sorted order.
                    if (UUTConfigurationList != null && UUTConfigurationList.Count > 0) SelectedUUTConfiguration = UUTConfigurationList[0];
                    // Creates a new collection holding the same objects, so the selection still
                    // refers to an item in the list. For example, sequence numbers 3, 1, 2 come
                    // out in the order 1, 2, 3.
                    UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.OrderBy(t => t.SequenceNumber).ToList());
                    // Dispatcher.Invoke blocks the worker until the view is built on the UI
                    // thread, so the finally block runs only after the view exists.
                    Application.Current.Dispatcher.Invoke(new Action(delegate()
                    {
                        GroupedUUTConfigurationList = new ListCollectionView(UUTConfigurationList);
                        // Position -1 leaves the view with no current item.
                        GroupedUUTConfigurationList.MoveCurrentToPosition(-1);
                        // Groups by the nested property path, so profiles whose classifications
                        // share the same Name fall into one group.
                        GroupedUUTConfigurationList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
                    }));
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    // Clears the wait flag whether loading succeeded or threw.
                    this.IsWaittingStatus = false;
                }
            }));
            // As a background thread, it does not keep the process alive when the application
            // exits.
            theThread.IsBackground = true;
            // The culture is applied before Start so that localized text created on the worker
            // matches the UI language.
            LanguageHelper.Instance.SetNonUIThreadCulture(theThread);
            theThread.Start();
        }

        private void New()
        {
            try
            {
                // New profiles start enabled; the object is handed to the dialog, which fills it
                // in.
                UUTConfiguration iUUTConfiguration = new UUTConfiguration() { IsEnable = true };

                NewUUTProfileViewModel viewModel = new NewUUTProfileViewModel(iUUTConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewUUTProfileView", viewModel);
                // Only a true result triggers a reload; false or null is treated as a cancel and
                // leaves the list as it is.
                if (result.HasValue && result.Value)
                {
                    RefreshUUTProfile();
                }
            }
            catch (Exception ex) { ExceptionHelper.HandleException(ex); }

        }

        private void Edit()
        {
            try
            {
                // The dialog edits a freshly loaded copy rather than the list item, so changes
                // appear only after the reload that follows a true result.
                UUTConfiguration iUUTConfiguration = UUTProfileDAO.GetUUTProfile(SelectedUUTConfiguration.ID);

                NewUUTProfileViewModel viewModel = new NewUUTProfileViewModel(iUUTConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewUUTProfileView", viewModel);
                if (result.HasValue && result.Value)
                {
                    RefreshUUTProfile();
                }
            }
            catch (Exception ex) { ExceptionHelper.HandleException(ex); }
        }

        private void Delete()
        {

            try
            {
                // Any answer other than Yes ends the deletion with nothing changed.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes) return;
                // Soft delete: the flag is set on the in-memory list item and then saved. If
                // Update returns false, there is no reload and the item keeps the flag.
                SelectedUUTConfiguration.IsDelete = true;
                if (UUTProfileDAO.Update(SelectedUUTConfiguration))
                    RefreshUUTProfile();
            }
            catch (Exception ex) { ExceptionHelper.HandleException(ex); }
        }

        /// <summary>
        /// Double click to Config
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or a column header are marked handled without
            // opening the editor.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            // With no selection the event is left unhandled.
            if (SelectedUUTConfiguration != null)
            {
                this.Edit();
                e.Handled = true;
            }
        }
        #endregion

        #region Implement ModuleViewModel property

        private bool _IsShowNew;
        private bool _IsShowEdit;
        private bool _IsShowDelete;
        public bool IsShowNew { get { return _IsShowNew; } set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); } }
        public bool IsShowEdit { get { return _IsShowEdit; } set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); } }
        public bool IsShowDelete { get { return _IsShowDelete; } set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); } }

        /// <summary>
        /// Shows all three actions unconditionally; no permission check is made here.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }
        #endregion
    }
}
