/*
 * Backs the create/edit customer dialog. The constructor replaces a null customer with a blank
 * one, picks the window title from whether NewCustomerID is empty, and records the starting name
 * so IsValid can tell a rename from an unchanged name. The OK command runs Save, which rejects a
 * duplicate name, sets the delete flag, dates and operator, stores the customer through
 * CustomerDAO and asks the view to close with the store result.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Data.Entity.Validation;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    [ExportViewModel("Cal2Module_NewCustomer")]
    public class NewCustomerViewModel : ViewModel
    {
        /// <summary>
        /// OK按钮
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        private string _title;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, ()=>Title);
            }
        }

        private Customer _Customer;

        public Customer Customer
        {
            get { return _Customer; }
            set { SetPropertyValue(ref _Customer, value, ()=>Customer); }
        }

        /// <summary>
        /// Name as it was when the dialog opened. IsValid compares against it so that an edited
        /// customer keeping its own name is not reported as a duplicate.
        /// </summary>
        private string EditName = string.Empty;

        public NewCustomerViewModel(Customer customer)
        {
            if (customer == null)
                customer = new Customer();

            if (string.IsNullOrEmpty(customer.NewCustomerID))
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");
            }
            
            // The lambda reads Customer each time it is evaluated, so it sees the instance
            // assigned just below; OK is enabled only while that customer's name is non-empty.
            OKCommand = new DelegateCommand(Save, () => !string.IsNullOrEmpty(Customer.Name));

            Customer = customer;
            EditName = Customer.Name;
        }

        private void Save()
        {
            try
            {
                
                if (!IsValid())
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LAB_MODULE_BASEDATA_PROMPT_NAMEEXISTS");
                    return;
                }


                Customer.IsDelete = false;
                // Uses the entity's IsNew flag, not the NewCustomerID test the constructor used
                // for the title, to decide whether to set the creation date; UpdateDate is set on
                // every save.
                if (Customer.IsNew)
                    Customer.CreateDate = DateTime.Now;
                Customer.UpdateDate = DateTime.Now;
                var App = Application.Current as IApp;
                Customer.Operator = App.LoginUser;
                var isOK = CustomerDAO.Save(Customer);
                // Closes with the save result. Neither catch branch raises a close request, so
                // after an error the dialog stays open for correction.
                this.RaiseCloseRequest(isOK);
            }
            catch (DbEntityValidationException dbEx)
            {
                // Collects one "Property:Message" line for each failed property across all invalid
                // entities; a message box appears only if at least one line was produced.
                if (dbEx.EntityValidationErrors != null && dbEx.EntityValidationErrors.Count() > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var entityValidationResult in dbEx.EntityValidationErrors)
                    {
                        if (entityValidationResult.ValidationErrors != null && entityValidationResult.ValidationErrors.Count > 0)
                        {
                            foreach (var dbValidationError in entityValidationResult.ValidationErrors)
                            {
                                sb.AppendLine(dbValidationError.PropertyName + ":" + dbValidationError.ErrorMessage);
                            }
                        }
                    }
                    var errorMsg = sb.ToString();
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASEERROR"), errorMsg);
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        internal bool IsValid()
        {
            // The name lookup runs only for new or renamed customers. Editing "A" and keeping "A"
            // returns true without a query, while renaming to an existing "B" returns false.
            if (Customer.IsNew || Customer.Name != EditName)
            {
                try
                {
                    if (CustomerDAO.NameIsExisted(Customer.Name))
                        return false;
                }
                catch
                {
                    // Any failure of the lookup counts as invalid, so Save shows the name-exists
                    // prompt instead of saving.
                    return false;
                }

            }

            return true;
           
        }

    }


}
