/*
 * Backs the UUT wizard page that holds calibration interval and customer data. The constructor
 * loads the interval types and all customers. It preselects the customer whose NewCustomerID
 * matches the UUT, copies that name into CustomerText, and marks a new UUT as cyclically
 * calibrated. NewOrEditCommand opens the shared customer dialog through the imported visualizer,
 * to add a customer or edit the selected one. After a confirmed dialog it reloads the list and
 * picks the selection again. IsValid checks the interval fields only for cyclic calibration. Once
 * they pass, it writes the selected customer, or none, back onto the UUT, so it changes the UUT as
 * well as checking it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class CalibrationInfoPageViewModel : UUTInfoViewModelBase
    {
        List<CalibrationIntervalDateType> _CalIntervalTypeList;
        public IDelegateCommand NewOrEditCommand { get; private set; }
        public List<CalibrationIntervalDateType> CalIntervalTypeList { get { return _CalIntervalTypeList; } set { SetPropertyValue(ref _CalIntervalTypeList, value, () => CalIntervalTypeList); } }
        List<Customer> _CustomerList;
        public List<Customer> CustomerList { get { return _CustomerList; } set { SetPropertyValue(ref _CustomerList, value, () => CustomerList); } }
        Customer _CustomerSelectedItem;
        public Customer CustomerSelectedItem { get { return _CustomerSelectedItem; } set { SetPropertyValue(ref _CustomerSelectedItem, value, () => CustomerSelectedItem); } }
        string _CustomerText;
        public string CustomerText { get { return _CustomerText; } set { SetPropertyValue(ref _CustomerText, value, () => CustomerText); } }
        public CalibrationInfoPageViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {
            CalIntervalTypeList = CalibrationIntervalDateType.GetData();
            // Must precede the next line, which reads the selection SetCustomer makes.
            SetCustomer();
            if (CustomerSelectedItem != null)
                CustomerText = CustomerSelectedItem.Name;
            // Only new UUTs are forced to cyclic calibration; existing ones keep their stored
            // flag.
            if (uut.IsNew)
            {
                uut.IsCycleCal = true;
            }
            NewOrEditCommand = new DelegateCommand(NewOrEditCustomer);
        }
        /// <summary>
        /// Starts as null and is filled by composition, so the page must be composed before
        /// NewOrEditCustomer runs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        public void SetCustomer()
        {
            CustomerList = DataAccess.DataClass.CustomerDAO.GetData().ToList();
            // With an empty or null ID the selection is left as it was, which is null when called
            // from the constructor.
            if (!string.IsNullOrEmpty(UUT.NewCustomerID))
            {
                // The first customer with an equal NewCustomerID wins; with no match the selection
                // stays unchanged even though the list was replaced.
                for (int i = 0; i < CustomerList.Count; i++)
                {
                    if (UUT.NewCustomerID.Equals(CustomerList[i].NewCustomerID))
                    {
                        CustomerSelectedItem = CustomerList[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// With no customer selected the dialog creates one; otherwise it edits the selected
        /// customer.
        /// </summary>
        public void NewOrEditCustomer()
        {
            try
            {
                // A null result from the dialog and a false one are both treated below as cancel.
                bool? result = false;
                if (CustomerSelectedItem == null)
                {
                    NewCustomerViewModel vm = new NewCustomerViewModel(null)
                    {
                        Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER"),
                    };
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);
                    if (result.HasValue && result.Value == true)
                    {
                        CustomerList = DataAccess.DataClass.CustomerDAO.GetData().ToList();
                        // Selects the first entry of the reloaded list; if that list is empty,
                        // indexing throws and the catch below handles it.
                        CustomerSelectedItem = CustomerList[0];
                    }
                }
                else
                {
                    // The ID is read before the dialog because the dialog gets the selected object
                    // itself.
                    string selectedId = CustomerSelectedItem.NewCustomerID;
                    NewCustomerViewModel vm = new NewCustomerViewModel(CustomerSelectedItem)
                    {
                        Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER")
                    };
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);
                    if (result.HasValue && result.Value == true)
                    {
                        CustomerList = DataAccess.DataClass.CustomerDAO.GetData().ToList();
                        // Re-selects by ID so the selection is an instance from the new list, and
                        // keeps the old object if the ID is no longer found.
                        CustomerSelectedItem = CustomerList.FirstOrDefault(c => string.Equals(selectedId, c.NewCustomerID)) ?? CustomerSelectedItem;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the reload go to HandleException and do not leave this
                // command.
                ex.HandleException();
            }
        }

        public override string DisplayName
        {
            get { return LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_REFERENCECALIBRATIONMESSAGE"); }
        }

        internal override bool IsValid()
        {
            // For example, a cyclic UUT with CalInterval 0, or with CalIntervalDateType null,
            // fails here before any customer data is written.
            if ((UUT.IsCycleCal == true))
            {
                if (!(UUT.CalInterval.HasValue && UUT.CalInterval.Value > 0))
                    return false;
                if (!(UUT.CalIntervalDateType.HasValue && UUT.CalIntervalDateType.Value > 0))
                    return false;
            }
            if (CustomerSelectedItem == null)
            {
                // Clears the ID to an empty string, not null, together with the customer
                // reference.
                UUT.NewCustomerID = "";
                UUT.Customer = null;
            }
            else
            {
                UUT.NewCustomerID = CustomerSelectedItem.NewCustomerID;
                UUT.Customer = CustomerSelectedItem;
            }
            return true;
        }
    }
}
