/*
 * Two view models back base-data screens: one lists calibration laboratories and the other lists
 * customers. Each loads its list on a background thread and then, on the UI thread, selects either
 * the record whose ID was passed in or the first row. Add and edit open a dialog through the
 * imported IUIVisualizer. When the dialog returns true, the list is reloaded with the saved
 * record's ID so that record stays selected, and a localized system-log entry is written if
 * logging is switched on. The customer screen also has filter fields, a date range, paging,
 * multi-row delete, and button visibility taken from user authorities.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using System.Linq;

using System.Windows;
using Cal2.Metro;


namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    /// <summary>
    /// Laboratory list screen, registered under the name "Cal2ModuleLaboratory". It offers add,
    /// edit, delete, set-as-default and calibration-place management. Each action that changes data
    /// ends by calling Refresh with an ID, so the grid is reloaded and the affected lab is selected
    /// again.
    /// </summary>
    [ExportViewModel( "Cal2ModuleLaboratory" )]
    public class LaboratoryViewModel : ModuleViewModel
    {
        #region constructor

        /// <summary>
        /// Every command is wired before the first Refresh. Refresh runs on its own thread, so the
        /// constructor returns before LabList is filled.
        /// </summary>
        public LaboratoryViewModel()
        {
            RefreshCommand = new DelegateCommand( Refresh );
            AddCommand = new DelegateCommand( Add );
            EditCommand = new DelegateCommand( Edit );
            DeleteCommand = new DelegateCommand( Delete );
            SetAsDefaultCommand = new DelegateCommand( SetAsDefault);
            CalPlaceManagementCommand = new DelegateCommand( CalPlaceManagement);
            // Double-click is bound with the mouse event arguments. DoubleEdit needs them to
            // ignore clicks on the scroll bar and to mark the event handled.
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>( DoubleEdit );

            Refresh();
        }

        #endregion

        #region property

        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand SetAsDefaultCommand { get; private set; }
        public IDelegateCommand CalPlaceManagementCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }



        /// <summary>
        /// The grid's current row. Edit, Delete, SetAsDefault and the log entries all act on this
        /// single item.
        /// </summary>
        public CalibrationLabInfo SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                SetPropertyValue( ref _SelectedItem, value, "SelectedItem" );
            }
        }

       

        /// <summary>
        /// The whole list is replaced on each Refresh rather than changed in place, so the binding
        /// sees a new collection.
        /// </summary>
        public ObservableCollection<CalibrationLabInfo> LabList
        {
            get
            {
                return _LabList;
            }
            set
            {
                SetPropertyValue( ref _LabList, value, "LabList" );
            }
        }

        #endregion

        #region

        /// <summary>
        /// Supplied by composition after construction. It stays null until the container fills it,
        /// and the dialog actions depend on it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private CalibrationLabInfo _SelectedItem;
        private ObservableCollection<CalibrationLabInfo> _LabList;
        #endregion

        #region method

        /// <summary>
        /// Reloads with no preferred record, so the first lab ends up selected.
        /// </summary>
        public void Refresh()
        {
            Refresh( "" );
        }

        /// <summary>
        /// Loads all labs on a background thread. It orders them through SequencingService and
        /// picks the lab with the given ID, or the first one if no ID is passed. The selection is
        /// made inside DispatcherInvoke so the bound SelectedItem changes on the UI thread.
        /// IsWaittingStatus stays true for the whole load and is cleared in finally, even after an
        /// error.
        /// </summary>
        public void Refresh( string selectedID )
        {
            System.Threading.Thread newThread = new System.Threading.Thread( () =>
                                                                      {
                                                                          try
                                                                          {
                                                                              IsWaittingStatus = true;
                                                                              CalibrationLabInfo selected = null;

                                                                              LabList = LaboratoryDAO.GetData();

                                                                              // The fetched list is passed through
                                                                              // SequencingService, and its result replaces
                                                                              // LabList, so the grid shows that service's order.
                                                                              LabList = SequencingService.SetCollectionSequence( LabList );
                                                                              //A compact project: Laboratory management, the DalreRex header should be removed

                                                                              if ( GlobalParam.IsCustomizedVersion )
                                                                              {
                                                                                  foreach ( CalibrationLabInfo lab in LabList )
                                                                                  {
                                                                                      // Only names that begin with the prefix are changed.
                                                                                      // Replace then removes every occurrence of it from
                                                                                      // the name.
                                                                                      if (lab.Name.StartsWith("DalreRex"))
                                                                                      lab.Name = lab.Name.Replace( "DalreRex", "" );
                                                                                  }
                                                                              }

                                                                              // An empty ID means no preferred record. The
                                                                              // fallback to the first row below then applies.
                                                                              if ( !string.IsNullOrEmpty( selectedID ) )
                                                                              {
                                                                                  selected = LabList.First( t => t.NewLabID == selectedID );
                                                                              }

                                                                              // An empty or null list clears the selection.
                                                                              // Otherwise the matched lab is used, or the first
                                                                              // row if there was no match. With three labs and no
                                                                              // ID, for example, LabList[0] is selected.
                                                                              DispatcherInvoke( () =>
                                                                                  {
                                                                                      if ( LabList == null || LabList.Count == 0 )
                                                                                          SelectedItem = null;
                                                                                      else
                                                                                          SelectedItem = selected == null ? LabList[ 0 ] : selected;
                                                                                  } );
                                                                          }
                                                                          catch ( Exception ex )
                                                                          {
                                                                              // Any failure in loading, ordering or matching ends
                                                                              // up here instead of escaping the worker thread.
                                                                              ExceptionHelper.HandleException( ex );
                                                                          }
                                                                          finally
                                                                          {
                                                                              IsWaittingStatus = false;
                                                                          }
                                                                      } );

                // The worker thread gets the same culture as the UI, so the strings and formats it
                // produces match the chosen language.
                LanguageHelper.Instance.SetNonUIThreadCulture( newThread );
                // As a background thread it does not keep the process alive if the window closes
                // during a load.
                newThread.IsBackground = true;
                newThread.Start();
        }

        /// <summary>
        /// Writes an audit entry only when system logging is switched on. Category, module and
        /// operation are looked up as localized strings. The detail reads "&lt;lab-name label&gt;:
        /// &lt;name&gt;".
        /// </summary>
        private void AddSystemLog( string operationTypeResxName, string laboratoryNameTemp )
        {
            if ( GlobalParam.Instance.IsRecordSystemLog )
            {
                SystemLog systemLog = new SystemLog();
                string className = LanguageHelper.Instance.GetString( "MODULE_CLASS_SETTINGS" );
                string modelName = LanguageHelper.Instance.GetString( "MODULE_CALIBRATIONLABORATORY" );
                string operationType = LanguageHelper.Instance.GetString( operationTypeResxName );
                string recordsDetail = LanguageHelper.Instance.GetString( "MODULE_SYSTEM_SYSTEMLOG_LABORATORYNAME" ) + ":  " + laboratoryNameTemp;

                systemLog = SystemLog.CreateLog( className, modelName, operationType, recordsDetail, "" );
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog( systemLog );
            }
        }

        /// <summary>
        /// Opens the lab dialog with no existing record. On confirmation it reloads with the new
        /// lab's ID so that lab is selected, then logs a "new record" entry.
        /// </summary>
        public void Add()
        {
            try
            {
                NewLaboratoryViewModel model = new NewLaboratoryViewModel( null )
                {
                    Title = LanguageHelper.Instance.GetString( "LANG_MODULE_LABORATORY_NEWLABORATORY" )
                };

                bool? resultTemp = _uiVisualizer.ShowDialog( "Cal2UI_BaseData_NewLaboratoryView", model );
                // A null result (dialog closed without a choice) counts the same as false: nothing
                // is refreshed or logged.
                if ( resultTemp.HasValue && resultTemp.Value )
                {
                    Refresh( model.LabInfo.NewLabID );
                    AddSystemLog( "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", model.LabInfo.Name );
                }
            }
            catch ( Exception ex )
            {
                ExceptionHelper.HandleException( ex );
            }
        }

        /// <summary>
        /// Loads a fresh copy of the selected lab by ID before opening the dialog, so the form
        /// shows stored values rather than the grid row.
        /// </summary>
        public void Edit()
        {
            try
            {
                CalibrationLabInfo labInfo = LaboratoryDAO.GetDataByID(SelectedItem.NewLabID);

                NewLaboratoryViewModel model = new NewLaboratoryViewModel( labInfo )
                {
                    Title = LanguageHelper.Instance.GetString( "LANG_MODULE_LABORATORY_EDITLABORATORY" )
                };

                bool? resultTemp = _uiVisualizer.ShowDialog( "Cal2UI_BaseData_NewLaboratoryView", model );
                if ( resultTemp.HasValue && resultTemp.Value )
                {
                    Refresh( model.LabInfo.NewLabID );
                    AddSystemLog( "MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", model.LabInfo.Name );
                }
            }
            catch ( Exception ex )
            {
                ExceptionHelper.HandleException( ex );
            }
        }

        /// <summary>
        /// Double-click handler for the grid. A click that lands on the ScrollViewer only swallows
        /// the event, so dragging the scroll bar does not open the editor.
        /// </summary>
        public void DoubleEdit( MouseButtonEventArgs e )
        {
            if ( e.MouseDevice.DirectlyOver is ScrollViewer )
            {
                e.Handled = true;
                return;
            }

            // With no selection there is nothing to edit. The event is left unhandled in this
            // case.
            if ( SelectedItem == null )
                return;

            Edit();
            e.Handled = true;
        }

        /// <summary>
        /// Asks for confirmation first. Any answer other than Yes stops here before anything is
        /// removed.
        /// </summary>
        public void Delete()
        {
            try
            {
                if ( ACalMessageBox.ShowQuestion( LanguageHelper.Instance.GetString( "LANG_COMMON_TIP" ),
                LanguageHelper.Instance.GetString( "LANG_MODULE_LABORATORY_DELETEMESSAGE" ) ) != MessageBoxResult.Yes )
                    return;

                SystemSetDAO systemSetDAO=new SystemSetDAO();
                // Links between users and this lab are removed here but saved only once the lab
                // itself is deleted, so a failed lab delete keeps its links.
                systemSetDAO.Delete( "", "LabUserRelationship", SelectedItem.NewLabID.ToString() );


                // The link removal queued above is written with Save only when the lab delete
                // returns true. The list is reloaded either way.
                if ( LaboratoryDAO.Delete( SelectedItem.NewLabID ) )
                    systemSetDAO.Save();
                // The empty ID makes the first remaining lab the selection after the reload.
                Refresh( "" );

                AddSystemLog( "MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", SelectedItem.Name );
            }
            catch ( Exception ex )
            {
                ExceptionHelper.HandleException( ex );
            }
        }

        //Settings the default laboratory
        public void SetAsDefault()
        {
            try
            {
                if ( SelectedItem != null )
                {
                    // Nothing happens when no row is selected.
                    LaboratoryDAO.SetDefault( SelectedItem.NewLabID );
                    Refresh( SelectedItem.NewLabID );
                    AddSystemLog( "LANG_MODULE_LABORATORY_SETASDEFAULT", SelectedItem.Name );
                }
            }
            catch ( Exception ex )
            {
                ExceptionHelper.HandleException( ex );
            }
        }

        //To set the calibration location
        public void CalPlaceManagement()
        {
            CalPlaceManagementViewModel model = new CalPlaceManagementViewModel()
            {
                Title = LanguageHelper.Instance.GetString( "LANG_MODULE_LABORATORY_CALPLACELISTMANAGEMENT" )
            };

            bool? resultTemp = _uiVisualizer.ShowDialog( "Cal2UI_BaseData_CalPlaceManagementView", model );
            if ( resultTemp.HasValue && resultTemp.Value )
            {
                // Line breaks in the place list are turned into two spaces so the whole list fits
                // in a one-line log detail.
                AddSystemLog( "LANG_MODULE_LABORATORY_CALPLACELISTMANAGEMENT", model.CalPlaceListString.Replace("\r\n","  ") );
            }
        }

        #endregion

        #region the method for Authorization




        // set the authorization items
        public bool IsShowNew
        {
            // The IsShow properties are bound to button visibility and are filled by
            // SetAuthoritys.
            get
            {
                return _IsShowNew;
            }
            set
            {
                SetPropertyValue( ref _IsShowNew, value, "IsShowNew" );
            }
        }

        public bool IsShowEdit
        {
            get
            {
                return _IsShowEdit;
            }
            set
            {
                SetPropertyValue( ref _IsShowEdit, value, "IsShowEdit" );
            }
        }

        public bool IsShowDelete
        {
            get
            {
                return _IsShowDelete;
            }
            set
            {
                SetPropertyValue( ref _IsShowDelete, value, "IsShowDelete" );
            }
        }



        public bool IsShowSetDefault
        {
            get
            {
                return _IsShowSetDefault;
            }
            set
            {
                SetPropertyValue( ref _IsShowSetDefault, value, "IsShowSetDefault" );
            }
        }

        public bool IsShowCalPlace
        {
            get
            {
                return _IsShowCalPlace;
            }
            set
            {
                // This setter names the property through an expression instead of a string
                // literal, but it raises the same change notice.
                SetPropertyValue( ref _IsShowCalPlace, value, () => IsShowCalPlace );
            }
        }

        bool _IsShowNew;
        bool _IsShowEdit;
        bool _IsShowDelete;
        bool _IsShowSetDefault;
        /// <summary>
        /// Starts as true, so the place button shows until SetAuthoritys applies the profile
        /// setting.
        /// </summary>
        bool _IsShowCalPlace=true;


        //To set the button permissions
        public override void SetAuthoritys()
        {
            //to support admin user to operator all context.
            IsShowNew = true;
            // The new, edit, delete and default buttons are switched on without checking any
            // authority.
            IsShowEdit = true;
            IsShowDelete = true;
            IsShowSetDefault = true;
            // Only the calibration-place button depends on configuration, read from the display
            // profile.
            IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
        }

        #endregion

    }

/// <summary>
/// Customer list screen, registered under the name "Cal2ModuleCustomer". It searches with the
/// filter fields and a date range, pages results through PagingInfo, and deletes every selected row
/// at once. New, edit, delete and search visibility comes from user authorities.
/// </summary>
[ExportViewModel( "Cal2ModuleCustomer" )]
public class CustomerViewModel : ModuleViewModel
{
    #region constructor

    public CustomerViewModel()
    {
        RefreshCommand = new DelegateCommand( Refresh );
        SearchCommand = new DelegateCommand( Search );
        NewCommand = new DelegateCommand( New );
        EditCommand = new DelegateCommand( Edit );
        DeleteCommand = new DelegateCommand( Delete );
        DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>( DoubleEdit );
        // Toggles the search panel open or closed. It does not run a search.
        OpenSearchFlyoutCommand = new DelegateCommand( () => { this.OpenSearchFlyout = !OpenSearchFlyout; } );
        ResetCommand = new DelegateCommand( Reset );
        CustomerSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>( CustomerSelectionChanged );

        // The paging control's refresh command is set to Search, so changing pages runs the query
        // again with the current filters.
        PagingRefreshCommand = SearchCommand;

        // The date-type choices are loaded before the first search, which reads DateSelectedIndex.
        DateSelectedList = DateTypeHelper.GetDateTypeForCustomer();
        Refresh();
    }

    #endregion

    #region property

    public IDelegateCommand RefreshCommand
    {
        get;
        private set;
    }

    public IDelegateCommand SearchCommand
    {
        get;
        private set;
    }

    public IDelegateCommand NewCommand
    {
        get;
        private set;
    }

    public IDelegateCommand EditCommand
    {
        get;
        private set;
    }

    public IDelegateCommand DoubleEditCommand
    {
        get;
        private set;
    }

    public IDelegateCommand DeleteCommand
    {
        get;
        private set;
    }

    public IDelegateCommand OpenSearchFlyoutCommand
    {
        get;
        private set;
    }
    public IDelegateCommand ResetCommand
    {
        get;
        private set;
    }
    public IDelegateCommand CustomerSelectionChangedCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Replaced as a whole by each search, holding only the rows of the current page.
    /// </summary>
    public ObservableCollection<Customer> CustomerList
    {
        get
        {
            return _CustomerList;
        }
        set
        {
            SetPropertyValue( ref _CustomerList, value, "CustomerList" );
        }
    }

    /// <summary>
    /// The single focused row. Edit and the selection after a search use it, while Delete uses
    /// CustomerSelectedItems.
    /// </summary>
    public Customer CustomerSelectedItem
    {
        get
        {
            return _CustomerSelectedItem;
        }
        set
        {
            SetPropertyValue( ref _CustomerSelectedItem, value, "CustomerSelectedItem" );
        }
    }

    /// <summary>
    /// All highlighted rows. CustomerSelectionChanged rebuilds it, and Delete removes exactly
    /// these.
    /// </summary>
    public ObservableCollection<Customer> CustomerSelectedItems
    {
        get
        {
            return _CustomerSelectedItems;
        }
        set
        {
            SetPropertyValue( ref _CustomerSelectedItems, value, "CustomerSelectedItems" );
        }
    }

    public bool OpenSearchFlyout
    {
        get
        {
            return _OpenSearchFlyout;
        }
        set
        {
            SetPropertyValue( ref _OpenSearchFlyout, value, "OpenSearchFlyout" );
        }
    }

    /// <summary>
    /// The filter fields start as empty strings rather than null, and Reset sets them back to
    /// empty.
    /// </summary>
    public string NameValue
    {
        get
        {
            return _NameValue;
        }
        set
        {
            SetPropertyValue( ref _NameValue, value, "NameValue" );
        }
    }

    public string ContactsValue
    {
        get
        {
            return _ContactsValue;
        }
        set
        {
            SetPropertyValue( ref _ContactsValue, value, "ContactsValue" );
        }
    }

    public string TelephoneValue
    {
        get
        {
            return _TelephoneValue;
        }
        set
        {
            SetPropertyValue( ref _TelephoneValue, value, "TelephoneValue" );
        }
    }

    public string WebsiteValue
    {
        get
        {
            return _WebsiteValue;
        }
        set
        {
            SetPropertyValue( ref _WebsiteValue, value, "WebsiteValue" );
        }
    }

    public string FaxValue
    {
        get
        {
            return _FaxValue;
        }
        set
        {
            SetPropertyValue( ref _FaxValue, value, "FaxValue" );
        }
    }

    public string EmailValue
    {
        get
        {
            return _EmailValue;
        }
        set
        {
            SetPropertyValue( ref _EmailValue, value, "EmailValue" );
        }
    }

    public string OperatorValue
    {
        get
        {
            return _OperatorValue;
        }
        set
        {
            SetPropertyValue( ref _OperatorValue, value, "OperatorValue" );
        }
    }

    public string ZipCodeValue
    {
        get
        {
            return _ZipCodeValue;
        }
        set
        {
            SetPropertyValue( ref _ZipCodeValue, value, "ZipCodeValue" );
        }
    }

    public List<string> DateSelectedList
    {
        get
        {
            return _DateSelectedList;
        }
        set
        {
            SetPropertyValue( ref _DateSelectedList, value, "DateSelectedList" );
        }
    }

    /// <summary>
    /// Index 0 switches the date pickers off and any other index switches them on. The enable flag
    /// is set before the index itself is stored.
    /// </summary>
    public int DateSelectedIndex
    {
        get
        {
            return _DateSelectedIndex;
        }
        set
        {
            if ( value == 0 )
                DatePickerEnable = false;
            else
                DatePickerEnable = true;

            SetPropertyValue( ref _DateSelectedIndex, value, "DateSelectedIndex" );
        }
    }

    public bool DatePickerEnable
    {
        get
        {
            return _DatePickerEnable;
        }
        set
        {
            SetPropertyValue( ref _DatePickerEnable, value, "DatePickerEnable" );
        }
    }

    /// <summary>
    /// Lower end of the date filter. Search uses only its date part.
    /// </summary>
    public DateTime DatePickerLow
    {
        get
        {
            return _DatePickerLow;
        }
        set
        {
            SetPropertyValue( ref _DatePickerLow, value, "DatePickerLow" );
        }
    }

    /// <summary>
    /// Upper end of the date filter. Search moves it to the start of the next day, so the whole
    /// chosen day is included.
    /// </summary>
    public DateTime DatePickerTop
    {
        get
        {
            return _DatePickerTop;
        }
        set
        {
            SetPropertyValue( ref _DatePickerTop, value, "DatePickerTop" );
        }
    }

    /// <summary>
    /// Supplied by composition after construction. New and Edit use it to open the customer dialog.
    /// </summary>
    [Import]
    private IUIVisualizer _uiVisualizer = null;

    private ObservableCollection<Customer> _CustomerList;
    private Customer _CustomerSelectedItem;
    private ObservableCollection<Customer> _CustomerSelectedItems;
    private bool _OpenSearchFlyout;
    private string _NameValue = string.Empty;
    private string _ContactsValue = string.Empty;
    private string _TelephoneValue = string.Empty;
    private string _WebsiteValue = string.Empty;
    private string _FaxValue = string.Empty;
    private string _EmailValue = string.Empty;
    private string _OperatorValue = string.Empty;
    private string _ZipCodeValue = string.Empty;
    private List<string> _DateSelectedList;
    private int _DateSelectedIndex;
    private bool _DatePickerEnable;
    private DateTime _DatePickerLow = DateTime.Now;
    private DateTime _DatePickerTop = DateTime.Now;
    #endregion

    #region method

    public void Refresh()
    {
        Refresh( "" );
    }

    /// <summary>
    /// For customers, a refresh is the same as a search with the current filters and page.
    /// </summary>
    public void Refresh( string selectedID )
    {
        Search( selectedID );
    }

    public void Search()
    {
        Search( "" );
    }

    /// <summary>
    /// Runs the filtered, paged query on a background thread. It then selects the customer with the
    /// given ID (FirstOrDefault gives null if there is none) or else the first row.
    /// CustomerSelectedItems is reset to hold only that row.
    /// </summary>
    public void Search( string selectedID )
    {
        System.Threading.Thread newThread = new System.Threading.Thread( () =>
        {
            try
            {
                IsWaittingStatus = true;


                // The paging settings and every filter value are copied into locals before the
                // query, so the whole search uses one set of inputs.
                PagingConfig pagingInfo = PagingInfo;

                string name = NameValue;
                string contacts = ContactsValue;
                string telephone = TelephoneValue;
                string website = WebsiteValue;
                string fax = FaxValue;
                string email = EmailValue;
                string zipCode = ZipCodeValue;
                string opt = OperatorValue;
                int dateSelect = DateSelectedIndex;
                // Cutting the time from the low bound makes the range start at midnight of that
                // day.
                DateTime low = DatePickerLow.Date;
                // Adding a day and then taking the date turns any time on the chosen top day into
                // midnight at the start of the next day. Records from any hour of the top day
                // therefore fall inside the range.
                DateTime top = DatePickerTop.AddDays( 1 ).Date;

                CustomerList = CustomerDAO.GetDataByCondition(
                  pagingInfo, name, contacts, telephone, website, fax, email,
                  zipCode, opt, dateSelect, low, top );

                Customer selected = null;
                if ( !string.IsNullOrEmpty( selectedID ) )
                {
                    selected = CustomerList.FirstOrDefault( t => t.NewCustomerID == selectedID );
                }

                // The selection is set through the dispatcher so the bound property changes on the
                // UI thread. An empty result clears it.
                DispatcherInvoke( () =>
                {
                    if ( CustomerList == null || CustomerList.Count == 0 )
                        CustomerSelectedItem = null;
                    else
                        CustomerSelectedItem = selected == null ? CustomerList[ 0 ] : selected;
                } );
                // The multi-select set is reset to the single row chosen above, so Delete acts on
                // that row until the user changes the selection.
                CustomerSelectedItems = new ObservableCollection<Customer>() { CustomerSelectedItem };
            }
            catch ( Exception ex )
            {
                ExceptionHelper.HandleException( ex );
            }
            finally
            {
                IsWaittingStatus = false;
            }
        } );

        // The worker thread gets the UI culture so localized text and formats match. Being a
        // background thread, it does not keep the process alive.
        LanguageHelper.Instance.SetNonUIThreadCulture( newThread );
        newThread.IsBackground = true;
        newThread.Start();

        PagingRefreshCommand = SearchCommand;
    }

    /// <summary>
    /// Writes an audit entry only when system logging is on. The detail is "&lt;customer-name
    /// label&gt;:  &lt;name&gt;", where the name may be several names from a multi-delete.
    /// </summary>
    private void AddSystemLog( string operationTypeResxName, string customerName )
    {
        if ( GlobalParam.Instance.IsRecordSystemLog )
        {
            SystemLog systemLog = new SystemLog();
            string className = LanguageHelper.Instance.GetString( "MODULE_CLASS_INSTRUMENTS" );
            string modelName = LanguageHelper.Instance.GetString( "MODULE_CUSTOMER" );
            string operationType = LanguageHelper.Instance.GetString( operationTypeResxName );
            string recordsDetail = LanguageHelper.Instance.GetString( "MODULE_SYSTEM_SYSTEMLOG_CUSTOMERNAME" ) + ":  " + customerName;

            systemLog = SystemLog.CreateLog( className, modelName, operationType, recordsDetail, "" );
            SystemLogDAO systemLogDAO = new SystemLogDAO();
            systemLogDAO.AddLog( systemLog );
        }
    }

    /// <summary>
    /// Opens an empty customer dialog. On confirmation it reloads with the new customer's ID so
    /// that record is selected, then logs the creation.
    /// </summary>
    public void New()
    {
        try
        {
            NewCustomerViewModel model = new NewCustomerViewModel( null )
            {
                Title = LanguageHelper.Instance.GetString( "LANG_MODULE_CUSTOMER_NEWCUSTOMER" )
            };

            bool? resultTemp = _uiVisualizer.ShowDialog( "Cal2UI_BaseData_NewCustomerView", model );
            if ( resultTemp.HasValue && resultTemp.Value )
            {
                Refresh( model.Customer.NewCustomerID );
                AddSystemLog( "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", model.Customer.Name );
            }
        }
        catch ( Exception ex )
        {
            ExceptionHelper.HandleException( ex );
        }
    }

    public void Edit()
    {
        try
        {
            // Checks that the selected customer still exists in storage before editing.
            Customer customerTemp = CustomerDAO.GetDataByCustomerID( this.CustomerSelectedItem.NewCustomerID );
            // If the record is gone, a warning is shown and the list is reloaded from the first
            // row instead of opening the dialog.
            if ( customerTemp == null )
            {
                ACalMessageBox.ShowWarning( LanguageHelper.Instance.GetString( "LANG_MESSAGE_INFORMATION" ), LanguageHelper.Instance.GetString( "LANG_MODULE_UUT_DELETEDMESSAGE" ) );
                this.Refresh( "" );
                return;
            }

            NewCustomerViewModel model = new NewCustomerViewModel( CustomerSelectedItem )
            {
                Title = LanguageHelper.Instance.GetString( "LANG_MODULE_CUSTOMER_EDITCUSTOMER" )
            };

            bool? resultTemp = _uiVisualizer.ShowDialog( "Cal2UI_BaseData_NewCustomerView", model );
            if ( resultTemp.HasValue && resultTemp.Value )
            {
                Refresh( model.Customer.NewCustomerID );
                AddSystemLog( "MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", model.Customer.Name );
            }
        }
        catch ( Exception ex )
        {
            ExceptionHelper.HandleException( ex );
        }
    }

    /// <summary>
    /// Double-click handler that does nothing when the user may not edit. Clicks on the scroll bar
    /// or a column header are swallowed so they do not open the editor.
    /// </summary>
    public void DoubleEdit( MouseButtonEventArgs e )
    {
        if ( !IsShowEdit )
            return;

        if ( e.MouseDevice.DirectlyOver is ScrollViewer ||
                e.MouseDevice.DirectlyOver is DataGridColumnHeader )
        {
            e.Handled = true;
            return;
        }

        // With no selection the event is still marked handled, but no dialog opens.
        if ( CustomerSelectedItem != null )
            Edit();

        e.Handled = true;
    }

    /// <summary>
    /// Asks for confirmation, then deletes every row in CustomerSelectedItems in one call. A reload
    /// and a log entry follow only when that call returns true.
    /// </summary>
    public void Delete()
    {
        try
        {
            if ( ACalMessageBox.ShowQuestion( LanguageHelper.Instance.GetString( "LANG_COMMON_TIP" ),
                LanguageHelper.Instance.GetString( "LANG_MODULE_CUSTOMER_DELETEMESSAGE" ) ) != MessageBoxResult.Yes )
                return;

            // Keeps a reference to the selected collection so its names can still be read for the
            // log after Refresh replaces CustomerSelectedItems.
            ObservableCollection<Customer> customerListDelete = CustomerSelectedItems;

            if ( CustomerDAO.Delete( CustomerSelectedItems ) )
            {
                Refresh( "" );

                string customerNameTemp = "";
                foreach ( Customer customer in customerListDelete )
                {
                    // Names are joined with three spaces. For two customers named A and B the
                    // detail becomes "A   B   ", trailing spaces included.
                    customerNameTemp += customer.Name + "   ";
                }
                AddSystemLog( "MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", customerNameTemp );
            }
        }
        catch ( Exception ex )
        {
            ExceptionHelper.HandleException( ex );
        }
    }

    /// <summary>
    /// Clears every filter and sets the date type to index 0, which also switches the date pickers
    /// off. It does not run a search.
    /// </summary>
    public void Reset()
    {
        NameValue = ContactsValue = TelephoneValue = WebsiteValue = FaxValue = EmailValue = ZipCodeValue = OperatorValue = string.Empty;

        DateSelectedIndex = 0;

        DatePickerLow = DatePickerTop = DateTime.Now;
    }
    /// <summary>
    /// Rebuilds the multi-select set from the grid that raised the event, in the grid's selection
    /// order. It assumes the event source is a DataGrid of Customer rows.
    /// </summary>
    private void CustomerSelectionChanged( SelectionChangedEventArgs e )
    {
        CustomerSelectedItems = new ObservableCollection<Customer>();
        for ( int i = 0; i < ( e.Source as DataGrid ).SelectedItems.Count; i++ )
        {
            CustomerSelectedItems.Add( ( Customer )( e.Source as DataGrid ).SelectedItems[ i ] );
        }
    }

    #endregion

    #region  the method to set for Authorization

    // set the Authorization items
    public bool IsShowSearch
    {
        get
        {
            return _IsShowSearch;
        }
        set
        {
            SetPropertyValue( ref _IsShowSearch, value, "IsShowSearch" );
        }
    }

    public bool IsShowNew
    {
        get
        {
            return _IsShowNew;
        }
        set
        {
            SetPropertyValue( ref _IsShowNew, value, "IsShowNew" );
        }
    }

    public bool IsShowEdit
    {
        get
        {
            return _IsShowEdit;
        }
        set
        {
            SetPropertyValue( ref _IsShowEdit, value, "IsShowEdit" );
        }
    }

    public bool IsShowDelete
    {
        get
        {
            return _IsShowDelete;
        }
        set
        {
            SetPropertyValue( ref _IsShowDelete, value, "IsShowDelete" );
        }
    }

    #endregion

    bool _IsShowSearch;
    bool _IsShowNew;
    bool _IsShowEdit;
    bool _IsShowDelete;

    //To set the button permissions
    public override void SetAuthoritys()
    {
        // Each button shows only if the current user holds the matching authority key.
        IsShowSearch = App.HasAuthority( "Auth_Module_Customer_Search" );
        IsShowNew = App.HasAuthority( "Auth_Module_Customer_New" );
        IsShowEdit = App.HasAuthority( "Auth_Module_Customer_Edit" );
        IsShowDelete = App.HasAuthority( "Auth_Module_Customer_Delete" );
    }

    // for the paging
    private IDelegateCommand _PagingRefreshCommand;
    /// <summary>
    /// Parameter bound next to PagingRefreshCommand. Search in this class passes no value through
    /// it.
    /// </summary>
    private object _PagingRefreshCommandParameter;
    public IDelegateCommand PagingRefreshCommand
    {
        get
        {
            return _PagingRefreshCommand;
        }
        set
        {
            SetPropertyValue( ref _PagingRefreshCommand, value, () => PagingRefreshCommand );
        }
    }

    public object PagingRefreshCommandParameter
    {
        get
        {
            return _PagingRefreshCommandParameter;
        }
        set
        {
            SetPropertyValue( ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter );
        }
    }

    private PagingConfig _PagingInfo;
    public PagingConfig PagingInfo
    {
        get
        {
            // The paging settings are fetched once from PagingConfigManager, using a key built
            // from this property, and cached. Later reads return the same object until the setter
            // replaces it.
            if ( _PagingInfo == null )
            {
                string key = PagingConfigManager.Instance.GeneratePagingConfigKey( () => PagingInfo );

                _PagingInfo = PagingConfigManager.Instance.GetPagingConfig( key );
            }

            return _PagingInfo;
        }
        set
        {
            SetPropertyValue( ref _PagingInfo, value, () => PagingInfo );
        }
    }

}
}
