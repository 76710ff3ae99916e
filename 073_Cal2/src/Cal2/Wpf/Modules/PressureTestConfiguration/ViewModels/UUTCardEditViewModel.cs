/*
 * Abstract base for the dialog that edits one UUT record. The constructor stores the UUT and fills
 * the pick lists: pressure units, sensor types, fixed resolution steps, and service conditions,
 * using a separate list for the locomotive pressure gauge type. OKCommand runs OK. OK may stamp
 * the received date, then runs the accuracy hook and sets IsNecessary. If CanSave is false it
 * shows a message asking for the necessary information; otherwise it registers an unknown customer
 * name and closes with true. Validation checks required fields against the GlobalParam settings,
 * and subclasses supply NewOrEditCustomer and can override View, CanSave and InitialUI.
 */
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.BaseData.ViewModels;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2_TestConfig_UUTCardEdit")]
    public abstract class UUTCardEditViewModel : ViewModel
    {

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand NewOrEditCommand { get; private set; }
        
        private string _Title;
        public virtual string View { get; set; }
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        //检验CanSave
        public virtual bool CanSave { set; get; }

        private bool _IsNecessary;
        /// <summary>
        /// Set to true by the first OK attempt and not cleared anywhere in this class.
        /// </summary>
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, "IsNecessary"); }
        }

        private UUTBaseInfo _UUT;
        public UUTBaseInfo UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, "UUT"); }
        }

        private List<Customer> _customerlist;
        public List<Customer> CustomerList
        {
            get { return _customerlist; }
            set { SetPropertyValue(ref _customerlist, value, "CustomerList"); }
        }

        private Customer _CustomerSelectedItem;
        public Customer CustomerSelectedItem
        {
            get { return _CustomerSelectedItem; }
            set { SetPropertyValue(ref _CustomerSelectedItem, value, "CustomerSelectedItem"); }
        }

        private string _CustomerText;
        public string CustomerText
        {
            get { return _CustomerText; }
            set { SetPropertyValue(ref _CustomerText, value, "CustomerText"); }
        }

        private bool _IsPressureTypeEnable = true;
        public bool IsPressureTypeEnable
        {
            get { return _IsPressureTypeEnable; }
            set { SetPropertyValue(ref _IsPressureTypeEnable, value, "IsPressureTypeEnable"); }
        }

        private ObservableCollection<Unit> _PressureUnitList;
        public ObservableCollection<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        private ObservableCollection<PressureSensorType> _PressureSensorTypeList;
        public ObservableCollection<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        public bool IsConSTSoftware
        {
            // Compares the product's company setting with one fixed enum value; when true,
            // Validation also requires a service condition.
            get { return (ACalProductInfo.Company == CompanyName.Bravavel_Enterprise); }
        }

        private List<ServiceConditionType> _ServiceConditionTypeList;

        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        public UUTCardEditViewModel(UUTBaseInfo uut)
            : base()
        {
            UUT = uut;

            PressureUnitList = new ObservableCollection<Unit>(Unit.GetPressureUnits());
            PressureSensorTypeList = new ObservableCollection<PressureSensorType>(PressureSensorType.GetAllSensorTypes());
            // Six resolution steps, as powers of ten from 1 down to 0.00001.
            ResolutionList = new ObservableCollection<double>() { 1,0.1,0.01,0.001,0.0001,0.00001, };
            // A null UUT or a null UUTType falls through to the general service condition list
            // rather than throwing here.
            if (uut != null && uut.UUTType != null && uut.UUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType_Locomotive();
            }
            else
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            }
            OKCommand = new DelegateCommand(OK);
            NewOrEditCommand = new DelegateCommand(NewOrEditCustomer);
        }

        public virtual void InitialUI(bool isInitialResoulation)
        {

        }

        public abstract void NewOrEditCustomer();

        private void OK()
        {
            // Only new UUTs get the current time, and only when the global option is on. The date
            // is stamped before the checks below, so it stays set even if OK then aborts.
            if (GlobalParam.Instance.IsCurrentDateAsReciveDate && UUT.IsNew)
            {
                UUT.ReceivedDate = System.DateTime.Now;
            }
            // A subclass can veto the save here; returning false leaves the dialog open, and this
            // method shows no message.
            if (!CustomAccuracyValidation())
                return;

            IsNecessary = true;
            if (!CanSave)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTCENTER_PLEASECOMPLETENECESSARYINFO");
            }
            else
            {
                // The customer is registered before the dialog is closed with a true result.
                CustomSave();
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Reloads the full customer list on every call. It selects the first customer whose Name
        /// equals CustomerText, using an ordinal, case-sensitive comparison. If CustomerText is
        /// null or empty, or nothing matches, CustomerSelectedItem is left as it was.
        /// </summary>
        public void SetCustomer()
        {
            CustomerList = CustomerDAO.GetData().ToList();
            if (!string.IsNullOrEmpty(CustomerText))
            {
                for (int i = 0; i < CustomerList.Count; i++)
                {
                    if (CustomerText.Equals(CustomerList[i].Name))
                    {
                        CustomerSelectedItem = CustomerList[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false at the first missing field. An optional field counts as required only when
        /// its setting is both IsUsing and IsNecessary, and null and empty both count as missing.
        /// For example, if FactoryNoSetting is in use but not necessary, an empty FactoryNo passes.
        /// </summary>
        public virtual bool Validation()
        {
            if (string.IsNullOrEmpty(UUT.UUTName))
                return false;
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing &&
                GlobalParam.Instance.ConsignationNoSetting.IsNecessary &&
                string.IsNullOrEmpty(UUT.ConsignationNo))
            {
                return false;
            }
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing &&
                GlobalParam.Instance.FactoryNoSetting.IsNecessary &&
                string.IsNullOrEmpty(UUT.FactoryNo))
            {
                return false;
            }
            if (GlobalParam.Instance.SampleNoSetting.IsUsing &&
                GlobalParam.Instance.SampleNoSetting.IsNecessary &&
                string.IsNullOrEmpty(UUT.SampleNo))
            {
                return false;
            }
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(UUT.ReserveNoOne))
            {
                return false;
            }
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(UUT.ReserveNoTwo))
            {
                return false;
            }
            // Fails when IsConSTSoftware is true and no service condition has been chosen.
            if (IsConSTSoftware && UUT.ServiceCondition == ServiceConditionType.Unknown)
                return false;
            return true;
        }

        /// <summary>
        /// Hook for subclasses; the default accepts everything.
        /// </summary>
        protected virtual bool CustomAccuracyValidation()
        {
            return true;
        }
        /// <summary>
        /// Acts only when UUT.Customer is non-empty and CustomerDAO reports no customer with that
        /// name. It then hands a Customer with that name to a NewCustomerViewModel and executes its
        /// OKCommand; the outcome is not checked here.
        /// </summary>
        public void CustomSave()
        {
            Customer customer = new Customer();
            if (!string.IsNullOrEmpty(UUT.Customer))
            {
                if (!CustomerDAO.NameIsExisted(UUT.Customer))
                {
                    customer.Name = UUT.Customer;
                    NewCustomerViewModel customerViewModel = new NewCustomerViewModel(customer);
                    customerViewModel.OKCommand.Execute(null);
                }
            }
        }
    }
}
