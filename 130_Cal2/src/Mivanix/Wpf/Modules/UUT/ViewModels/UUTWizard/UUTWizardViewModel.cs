/*
 * Runs a four-page wizard in which the base, feature, calibration and other pages all edit one
 * shared UUT. Next is allowed only when the current page's IsValid passes. Leaving pages 0, 1 and
 * 2 each triggers its own step: copying the input range into the custom accuracy range, requiring
 * custom accuracy segments, and creating a customer from typed text. Next on the last page calls
 * Save, which for a new UUT assigns serial numbers, then stores the UUT and closes with true;
 * Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Proxies;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.UUT.Views.UUTWizard;
using Localization = Cal2.Wpf.ModuleBase.Localization;
using Messaging = Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class UUTWizardViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition; it stays null unless the instance is composed, and the custom
        /// accuracy dialog needs it.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        private DomainModel.UUT _UUT;
        private UUTInfoViewModelBase _currentPage;
        private IDelegateCommand _moveNextCommand;
        private IDelegateCommand _movePreviousCommand;
        private IDelegateCommand _cancelCommand;
        private ReadOnlyCollection<UUTInfoViewModelBase> _pages;
        private string _Title;

        private UUTConfiguration _uutProfile;
        public UUTConfiguration UUTProfile { get {return _uutProfile;} }

        /// <summary>
        /// A null UUT is replaced by a new one before Pages is first read, because CreatePages
        /// hands this.UUT to every page. With this constructor IsTestProgramEntry is false and
        /// UUTProfile null when the pages are built, and setting IsTestProgramEntry later does not
        /// reach pages already created.
        /// </summary>
        public UUTWizardViewModel(DomainModel.UUT uut)
        {
            _UUT = uut;
            if (uut == null)
            {
                _UUT = new DomainModel.UUT();
            }
            CurrentPage = Pages[0];
        }

        public bool IsTestProgramEntry { get; set; }
        /// <summary>
        /// Entry mode and profile are set before Pages[0] is read, since that read builds the pages
        /// and copies both into them.
        /// </summary>
        public UUTWizardViewModel(DomainModel.UUT uut,UUTConfiguration uutProfile)
        {
            IsTestProgramEntry = true;
            _UUT = uut;
            _uutProfile = uutProfile;
            if (uut == null)
            {
                _UUT = new DomainModel.UUT();
            
            }
            CurrentPage = Pages[0];
        }

        public IDelegateCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommand(() => CancelOrder());
                return _cancelCommand;
            }
        }

        private void CancelOrder()
        {
            // Closes with false; Save closes with true only after the UUT is stored.
            RaiseCloseRequest(false);
        }

        public IDelegateCommand MovePreviousCommand
        {
            get
            {
                if (_movePreviousCommand == null)
                    _movePreviousCommand = new DelegateCommand(() => MoveToPreviousPage(), () => CanMoveToPreviousPage);
                return _movePreviousCommand;
            }
        }
        /// <summary>
        /// False on the first page and when no page is set, since CurrentPageIndex is then -1.
        /// </summary>
        private bool CanMoveToPreviousPage { get { return 0 < CurrentPageIndex; } }
        private void MoveToPreviousPage()
        {
            if (CanMoveToPreviousPage)
                CurrentPage = Pages[CurrentPageIndex - 1];
        }

        public IDelegateCommand MoveNextCommand
        {
            get
            {
                if (_moveNextCommand == null)
                    _moveNextCommand = new DelegateCommand(() => MoveToNextPage(), () => CanMoveToNextPage);
                return _moveNextCommand;
            }
        }

        /// <summary>
        /// Asking this runs the page's IsValid, which can update the UUT, so evaluating whether
        /// Next is enabled can change data.
        /// </summary>
        private bool CanMoveToNextPage { get { return CurrentPage != null && CurrentPage.IsValid(); } }
        private void MoveToNextPage()
        {
            // The guard is repeated so a direct execute still cannot leave an invalid page.
            if (CanMoveToNextPage)
            {
                if (CurrentPageIndex < Pages.Count - 1)
                {
                    // Leaving the base page: the feature page loads its data, then the custom
                    // accuracy range is seeded from the input range. A missing bound leaves the
                    // old min or max in place, while the unit is copied even when null.
                    if (CurrentPageIndex == 0)
                    {
                        FeatureInfoPageViewModel featurePageViewModel = Pages[1] as FeatureInfoPageViewModel;
                        featurePageViewModel.SetFeatureData();

                        if (_UUT.InputSignalLRV.HasValue)
                            _UUT.CustomAccuracyRangeMin = _UUT.InputSignalLRV.Value;
                        if (_UUT.InputSignalURV.HasValue)
                            _UUT.CustomAccuracyRangeMax = _UUT.InputSignalURV.Value;
                        _UUT.CustomAccuracyRangeUnit = _UUT.InputSignalUnit;
                    }
                    else if (CurrentPageIndex == 1)
                    {
                        // With custom accuracy selected, the wizard advances only if the stored
                        // custom range still equals the input range and unit and segment items
                        // exist. Otherwise, for example input 0 to 100 against a custom range of 0
                        // to 50, the segments are cleared, the custom accuracy dialog opens and
                        // the page stays put, so the user must press Next again.
                        if (_UUT.SelectedToleranceType == AccuracyType.Custom )
                        {
                            String title = string.Empty;
                            if (UUT.IsNew)
                                title = Localization.LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
                            else
                                title = Localization.LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
                            if (!(UUT.CustomAccuracyRangeMin == UUT.InputSignalLRV.Value &&
                                  UUT.CustomAccuracyRangeMax == UUT.InputSignalURV.Value &&
                                  UUT.CustomAccuracyRangeUnit == UUT.InputSignalUnit &&
                                  UUT.SegmentAccuracy != null &&
                                  UUT.SegmentAccuracy.AccuracyItems != null) ||
                                UUT.SegmentAccuracy.AccuracyItems.Count == 0)
                            {
                                UUT.SegmentAccuracy = null;
                                ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CONFIGURECUSTOMACCURACY"));
                                NewCustomAccuracyViewModel customAccuracyViewModel = new NewCustomAccuracyViewModel(UUT) { Title = title };
                                _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", customAccuracyViewModel); 
                                return;
                            }
                        }
                    }
                    else if (CurrentPageIndex == 2)
                    {
                        // Leaving the calibration page with no linked customer but a typed name
                        // creates and saves a customer stamped with the current time and login
                        // user, then links it to the UUT. If saving returns false the wizard still
                        // advances without a customer; an exception is logged and reported and
                        // keeps the wizard on this page.
                        if (_UUT.Customer == null)
                        {
                            string customerName = (CurrentPage as CalibrationInfoPageViewModel).CustomerText;
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                try
                                {
                                    DomainModel.Customer customer = new DomainModel.Customer();
                                    customer.Name = customerName;
                                    customer.CreateDate = DateTime.Now;
                                    customer.UpdateDate = DateTime.Now;
                                    IApp app = System.Windows.Application.Current as IApp;
                                    customer.Operator = app.LoginUser;
                                    if (CustomerDAO.Save(customer))
                                    {
                                        _UUT.Customer = customer;
                                        _UUT.NewCustomerID = customer.NewCustomerID;
                                        (CurrentPage as CalibrationInfoPageViewModel).SetCustomer();
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    Cal2Logger.Instance.Exception(ex);
                                    ACalMessageBox.ShowError(
                                            Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CANNORETRIEVEDTHECUSTOMERINDATABASE")
                                            );
                                    return;
                                }
                            }
                        }
                    }
                    CurrentPage = Pages[CurrentPageIndex + 1];
                }
                else
                {
                    // Next on the last page saves instead of advancing.
                    Save();
                }
            }
        }
        /// <summary>
        /// For a new UUT, serial numbers are fetched for six attribute types, and a null or short
        /// result returns silently with the wizard left open. Each checked number field whose value
        /// still equals its generated string takes the current string of a fetched entry, and those
        /// entries are written with SerialNumberDAO.Update before the UUT itself is saved. The
        /// wizard closes only when UUTDAO.Save returns true; any exception goes to ExceptionHelper
        /// and the wizard stays open.
        /// </summary>
        private void Save()
        {
            try
            {
                bool isNew = UUT.IsNew;
                if(UUT.IsNew)
                {
                    UUT.CreateDate = DateTime.Now;

                    ObservableCollection<int> serialnoAttributeTypeIDCollections = new ObservableCollection<int>() { (int)SerialnoAttributeType.FactoryNoSerialnoAttributeTypeID, (int)SerialnoAttributeType.SampleNoSerialnoAttributeTypeID, (int)SerialnoAttributeType.ConsignationNoSerialnoAttributeTypeID, (int)SerialnoAttributeType.DUTNoSerialnoAttributeTypeID, (int)SerialnoAttributeType.ReserveNoOneSerialnoAttributeTypeID, (int)SerialnoAttributeType.ReserveNoTwoSerialnoAttributeTypeID };
                    ObservableCollection<SerialNumber> serialNumberCollections = SerialNumberDAO.GetUUTSerialNumber(serialnoAttributeTypeIDCollections, UUT.CurrentUUTClassification.ClassID, UUT.CurrentUUTType.UUTTypeID, UUT.Name,false);
                    if (serialNumberCollections == null || serialNumberCollections.Count < serialnoAttributeTypeIDCollections.Count)
                    {
                        return ;
                    }

                   // The handler built from this UUT is attached before any
                   // CurrentSerialNumberString of the fetched entries is read below.
                   SerialNumber.SetTextFunctionHandler(serialNumberCollections,new Cal2.Wpf.Business.Helper.TextFunctionAssist(UUT));
                   ObservableCollection<SerialNumber> serialNumbers = new ObservableCollection<SerialNumber>();
                   // A number the user typed over no longer equals the generated string, so it is
                   // kept and its entry is left out of the update.
                   if (UUT.IsFactoryNoChecked  && UUT.FactoryNo == UUT.FactoryNoSerialNumber.CurrentSerialNumberString)
                   {
                       UUT.FactoryNoSerialNumber = serialNumberCollections[0];
                       if (UUT.FactoryNoSerialNumber != null)
                       {
                           UUT.FactoryNo = UUT.FactoryNoSerialNumber.CurrentSerialNumberString;
                           serialNumbers.Add(UUT.FactoryNoSerialNumber);
                       }
                   }
                   if (UUT.IsSampleNoChecked  && UUT.SampleNo == UUT.SampleNoSerialNumber.CurrentSerialNumberString)
                   {
                       UUT.SampleNoSerialNumber = serialNumberCollections[1];
                       if (UUT.SampleNoSerialNumber != null)
                       {
                           UUT.SampleNo = UUT.SampleNoSerialNumber.CurrentSerialNumberString;
                           serialNumbers.Add(UUT.SampleNoSerialNumber);
                       }
                   }
                   if (UUT.IsConsignationNoChecked  && UUT.ConsignationNo == UUT.ConsignationNoSerialNumber.CurrentSerialNumberString)
                   {
                       UUT.ConsignationNoSerialNumber = serialNumberCollections[2];
                       if (UUT.ConsignationNoSerialNumber != null)
                       {
                           UUT.ConsignationNo = UUT.ConsignationNoSerialNumber.CurrentSerialNumberString;
                           serialNumbers.Add(UUT.ConsignationNoSerialNumber);
                       }
                   }

                   if (UUT.IsReserveNoOneChecked  && UUT.ReserveNoOne == UUT.ReserveNoOneSerialNumber.CurrentSerialNumberString)
                   {
                       UUT.ReserveNoOneSerialNumber = serialNumberCollections[3];
                       if (UUT.ReserveNoOneSerialNumber != null)
                       {
                           UUT.ReserveNoOne = UUT.ReserveNoOneSerialNumber.CurrentSerialNumberString;
                           serialNumbers.Add(UUT.ReserveNoOneSerialNumber);
                       }
                   }
                   if (UUT.IsReserveNoTwoChecked && UUT.ReserveNoTwo == UUT.ReserveNoTwoSerialNumber.CurrentSerialNumberString)
                   {
                       UUT.ReserveNoTwoSerialNumber = serialNumberCollections[4];
                       if (UUT.ReserveNoTwoSerialNumber != null)
                       {
                           UUT.ReserveNoTwo = UUT.ReserveNoTwoSerialNumber.CurrentSerialNumberString;
                           serialNumbers.Add(UUT.ReserveNoTwoSerialNumber);
                       }
                   }
                   if (UUT.IsDUTNoChecked  && UUT.DUTNoSerialNumber != null && UUT.DUTNo == UUT.DUTNoSerialNumber.CurrentSerialNumberString)
                   {
                       UUT.DUTNoSerialNumber = serialNumberCollections[5];
                       if (UUT.DUTNoSerialNumber != null)
                       {
                           UUT.DUTNo = UUT.DUTNoSerialNumber.CurrentSerialNumberString;
                           serialNumbers.Add(UUT.DUTNoSerialNumber);
                       }
                   }
  
                   // Runs even when no entries were collected.
                   SerialNumberDAO.Update(serialNumbers);
                }
                UUT.UpdateDate = DateTime.Now;
                IApp app = System.Windows.Application.Current as IApp;
                // Without an IApp application the operator is left unchanged.
                if(app!=null)
                {
                    UUT.Operator = app.LoginUser;
                }
                if (UUTDAO.Save(UUT))
                {
                    RaiseCloseRequest(true); 
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }   
        public DomainModel.UUT UUT
        {
            get { return _UUT; }
        }

        public UUTInfoViewModelBase CurrentPage
        {
            get { return _currentPage; }
            // Ignores the same page, clears IsCurrentPage on the old page and sets it on the new
            // one, so only the shown page is marked. IsOnLastPage is raised too because it derives
            // from the current page.
            private set
            {
                if (value == _currentPage)
                    return;
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = false;
                _currentPage = value;
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = true;
                RaisePropertyChanged(() => CurrentPage);
                RaisePropertyChanged(() => IsOnLastPage);
            }
        }

        #region Page management

        /// <summary>
        /// True at index 3 of the four pages; with no current page the index is -1, so false.
        /// </summary>
        public bool IsOnLastPage { get { return CurrentPageIndex == Pages.Count - 1; } }
        public ReadOnlyCollection<UUTInfoViewModelBase> Pages
        {
            get
            {
                // Pages are built on first access and then reused for the wizard's lifetime.
                if (_pages == null)
                    CreatePages();
                return _pages;
            }
        }
        /// <summary>
        /// The order is fixed because MoveToNextPage relies on index 1 being a
        /// FeatureInfoPageViewModel and index 2 a CalibrationInfoPageViewModel. Each page gets the
        /// same UUT and the profile as it stands at this moment.
        /// </summary>
        private void CreatePages()
        {
            BaseUUTInfoPageViewModel baseViewModel = new BaseUUTInfoPageViewModel(this.UUT,IsTestProgramEntry);
            baseViewModel.UUTProfile = UUTProfile;
            FeatureInfoPageViewModel featureViewModel = new FeatureInfoPageViewModel(this.UUT);
            featureViewModel.UUTProfile = UUTProfile;
            CalibrationInfoPageViewModel calibrationViewModel = new CalibrationInfoPageViewModel(this.UUT);
            calibrationViewModel.UUTProfile = UUTProfile;
            OtherInfoPageViewModel otherViewModel = new OtherInfoPageViewModel(this.UUT);
            otherViewModel.UUTProfile = UUTProfile;
            List<UUTInfoViewModelBase> pages = new List<UUTInfoViewModelBase>();
            pages.Add(baseViewModel); pages.Add(featureViewModel); pages.Add(calibrationViewModel); pages.Add(otherViewModel);
            _pages = new ReadOnlyCollection<UUTInfoViewModelBase>(pages);
        }

        /// <summary>
        /// -1 means no page is set; otherwise IndexOf finds the page by searching the four pages.
        /// </summary>
        private int CurrentPageIndex
        {
            get
            {
                if (CurrentPage == null)
                    return -1;
                return Pages.IndexOf(CurrentPage);
            }
        }
        #endregion

        [Cal2.Core.MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(Messaging.BarCodeMessage barCodeMsg)
        {

        }      
    }
}
