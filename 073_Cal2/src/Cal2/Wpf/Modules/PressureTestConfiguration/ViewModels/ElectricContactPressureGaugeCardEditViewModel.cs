/*
 * Backs the dialog that creates or edits one electric contact pressure gauge under test. The
 * constructor fills the option lists and the customer selection, then calls InitialUI. InitialUI
 * swaps the gauge's type objects for the matching list entries and calls SelectedIndexChange.
 * SelectedIndexChange normalises the accuracy type and grade and shows the matching accuracy
 * panel. When asked to, it also calls RangeHighChange, which derives a default resolution from the
 * range span and the full-span percent. CanSave reruns Validation on every read, and
 * CustomAccuracyCommand opens the segment accuracy dialog only while the range has a real span.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class ElectricContactPressureGaugeCardEditViewModel : UUTCardEditViewModel
    {
        /// <summary>
        /// Key of the view this model is displayed in; the View override reads and replaces it.
        /// </summary>
        private string _View = "Cal2UIElectricContactPressureGaugeCardEidtView";
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;

        /// <summary>
        /// For FullSpan, Grade, Custom and VerificationLevel, SelectedIndexChange makes the
        /// matching one of these four flags Visible and collapses the other three; any other
        /// accuracy type leaves them as they were.
        /// </summary>
        private Visibility _AccuracyCN;
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;

        private List<ElectricContactPressureGaugeType> _ElectricContactPressureGaugeTypeList;
        private List<ElectricContactPressureGaugeAdjustType> _ElectricContactPressureGaugeAdjustTypeList;

        /// <summary>
        /// Filled in by MEF composition rather than by the constructor, so it stays null until the
        /// object has been composed; both dialog methods depend on it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public override string View
        {
            get
            {
                return this._View;
            }
            set
            {
                this._View = value;
            }
        }
        /// <summary>
        /// Runs Validation on each read, so reading CanSave on a valid gauge also rewrites its
        /// ResolutionStr.
        /// </summary>
        public override bool CanSave
        {
            get
            {
                if (this.Validation())
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Created in the constructor with NewCustomAccuracyMethod as its action and
        /// CanCustomSegmentAccuracy as its can-execute check.
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return _AccuracyTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList");
            }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get
            {
                return _AccuracyGradeList;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList");
            }
        }

        public Visibility AccuracyCN
        {
            get
            {
                return _AccuracyCN;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyCN, value,"AccuracyCN");
            }
        }


        public Visibility AccuracyOne
        {
            get
            {
                return _AccuracyOne;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyOne, value,"AccuracyOne");
            }
        }

        public Visibility AccuracyTwo
        {
            get
            {
                return _AccuracyTwo;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyTwo, value,"AccuracyTwo");
            }
        }

        public Visibility AccuracyThree
        {
            get
            {
                return _AccuracyThree;
            }
            set
            {
                this.SetPropertyValue(ref _AccuracyThree, value,"AccuracyThree");
            }
        }

        /// <summary>
        /// True only for a gauge with a non-empty range whose upper pressure exceeds the lower one;
        /// for example 0 to 1.6 enables the command, while 1.6 to 1.6 or 1.6 to 0 does not.
        /// </summary>
        private bool CanCustomSegmentAccuracy
        {
            get
            {
                ElectricContactPressureGaugeInfo pgi = this.UUT as ElectricContactPressureGaugeInfo;
                if (pgi != null && !pgi.Range.IsEmpty() && pgi.Range.Up.P > pgi.Range.Down.P)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// The constructor points this at the global dial pressure gauge accuracy list itself, so
        /// changes to that collection show up here as well.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN { get; set; }

        public List<ElectricContactPressureGaugeType> ElectricContactPressureGaugeTypeList
        {
            get
            {
                return _ElectricContactPressureGaugeTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _ElectricContactPressureGaugeTypeList, value, "ElectricContactPressureGaugeTypeList");
            }
        }

        public List<ElectricContactPressureGaugeAdjustType> ElectricContactPressureGaugeAdjustTypeList
        {
            get
            {
                return _ElectricContactPressureGaugeAdjustTypeList;
            }
            set
            {
                this.SetPropertyValue(ref _ElectricContactPressureGaugeAdjustTypeList, value , "ElectricContactPressureGaugeAdjustTypeList");
            }
        }
        public ElectricContactPressureGaugeCardEditViewModel(ElectricContactPressureGaugeInfo uut, UUTConfiguration uutProfile)
            : base(uut)
        {
            
            // The lambda rereads CanCustomSegmentAccuracy each time the command is queried, so it
            // follows range edits made after construction.
            this.CustomAccuracyCommand = new DelegateCommand(this.NewCustomAccuracyMethod, () => { return this.CanCustomSegmentAccuracy; });
            // SelectedIndexChange falls back to the first entry of this list, so the profile must
            // supply at least one accuracy type.
            this.AccuracyTypeList = uutProfile.GetAccuracyTypeList();
            this.AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            
           
            
            this.SetCustomer();

            // CustomerText mirrors the name of the customer chosen by SetCustomer, and it stays
            // untouched when no customer is selected.
            if (CustomerSelectedItem != null)
                CustomerText = CustomerSelectedItem.Name;
            
           

            this.AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
            ElectricContactPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();
            ElectricContactPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();
            // The option lists must be loaded before this call, because InitialUI looks items up
            // in them by ID. Passing IsNew means that only a new gauge has its resolution
            // recomputed.
            this.InitialUI(UUT.IsNew);
        }

        public override void InitialUI(bool initialResoulation)
        {
            ElectricContactPressureGaugeInfo pgi = this.UUT as ElectricContactPressureGaugeInfo;
            // Replaces each type object with the list entry that has the same ID, so the gauge
            // holds the same instances as the lists. An ID that has no match leaves null.
            pgi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pgi.SensorType.TypeID).FirstOrDefault();
            pgi.ElectricContactAdjustType= ElectricContactPressureGaugeAdjustTypeList.Where(t => t.ID==pgi.ElectricContactAdjustType.ID).FirstOrDefault();
            pgi.InstrumentType= ElectricContactPressureGaugeTypeList.Where(t => t.ID == pgi.InstrumentType.ID).FirstOrDefault();
            this.SelectedIndexChange(initialResoulation);
           
        }

        public override void NewOrEditCustomer()
        {
            try
            {
                bool? result = false;
                // With no customer selected the dialog creates a new one; otherwise it edits the
                // selected customer.
                if (this.CustomerSelectedItem == null)
                {
                    NewCustomerViewModel viewAndSource = new NewCustomerViewModel(null);
                    viewAndSource.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewAndSource);

                    if (result.HasValue && result.Value)
                    {
                        // After a confirmed creation the customer list is reloaded from the data
                        // layer and its first entry is selected.
                        this.CustomerList = CustomerDAO.GetData().ToList<Customer>();
                        this.CustomerSelectedItem = this.CustomerList[0];
                    }
                }
                else
                {
                    

                    // The customer being edited is loaded again by NewCustomerID, and on
                    // confirmation that loaded object replaces the current selection.
                    Customer selectedCustomer= CustomerDAO.GetDataByCustomerID(CustomerSelectedItem.NewCustomerID);
                    NewCustomerViewModel viewAndSource = new NewCustomerViewModel(selectedCustomer);
                    viewAndSource.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewAndSource);

                    if (result.HasValue && result.Value)
                    {
                      
                        this.CustomerSelectedItem = selectedCustomer;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the dialogs or the data access is passed to ExceptionHelper
                // instead of reaching the caller.
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Runs the base checks first. It then requires a UUT type with a non-zero ID, a valid
        /// range, a valid accuracy, and a resolution that is neither NaN nor zero or below. On
        /// success it writes ResolutionStr as the resolution followed by the unit text, for example
        /// 0.02 and MPa give 0.02MPa.
        /// </summary>
        public override bool Validation()
        {
            if (!base.Validation())
            {
                return false;
            }

            ElectricContactPressureGaugeInfo pgi = this.UUT as ElectricContactPressureGaugeInfo;
          
            if (pgi.UUTType == null || pgi.UUTType.UUTTypeID == 0 || !pgi.Range.IsValidRange() || !pgi.Accuracy.IsValidAccuracy() || double.IsNaN(pgi.Resolution ) || pgi.Resolution <= 0)
            {
                return false;
            }
            pgi.ResolutionStr = string.Format("{0}{1}", pgi.Resolution.ToString(), pgi.Range.Unit.ToString());
            return true;
        }

        /// <summary>
        /// Overload with no argument that always recomputes the default resolution.
        /// </summary>
        public void SelectedIndexChange()
        {
            this.SelectedIndexChange(true);
        }

        public void SelectedIndexChange(bool isInitialResoulation)
        {
            ElectricContactPressureGaugeInfo pgi = this.UUT as ElectricContactPressureGaugeInfo;
            // An Unknow type, or one that is missing from the list, falls back to the list's first
            // entry. Otherwise the list's own instance with the same TypeID replaces it.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !this.AccuracyTypeList.Contains(pgi.Accuracy.Type))
            {
                pgi.Accuracy.Type = this.AccuracyTypeList[0];
            }
            else
                pgi.Accuracy.Type = this.AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

           

            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {

                this.AccuracyOne = Visibility.Visible;
                this.AccuracyTwo = AccuracyThree= AccuracyCN = Visibility.Collapsed;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // The grade is normalised only for the Grade type, in the same way: an Unknow or
                // unlisted grade becomes the first grade, and a listed one becomes the list
                // instance with the same TypeID.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !this.AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                {
                    pgi.Accuracy.Grade = this.AccuracyGradeList[0];
                }
                else
                    pgi.Accuracy.Grade = this.AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                this.AccuracyThree = AccuracyOne = AccuracyCN = Visibility.Collapsed;
                this.AccuracyTwo = Visibility.Visible;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                this.AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Collapsed;
                this.AccuracyThree = Visibility.Visible;
            }
            else if (pgi.Accuracy.Type == AccuracyType.VerificationLevel)
            {
                this.AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Collapsed;
                this.AccuracyCN = Visibility.Visible;
            }
            // The resolution is recalculated only when the caller asks for it, so opening an
            // existing gauge keeps its stored resolution.
            if (isInitialResoulation)
                this.RangeHighChange();
        }

        /// <summary>
        /// Acts only when the range is non-empty with an upper pressure above zero and the
        /// full-span percent is neither NaN nor zero. The helper receives the absolute span, for
        /// example -0.1 to 0.6 gives 0.7, together with that percent. A NaN result leaves the
        /// current resolution in place.
        /// </summary>
        public void RangeHighChange()
        {
            ElectricContactPressureGaugeInfo pgi = this.UUT as ElectricContactPressureGaugeInfo;
            if (pgi.Range != null && !pgi.Range.IsEmpty() && pgi.Range.Up.P > 0)
            {
                if (pgi.Accuracy != null && !double.IsNaN(pgi.Accuracy.FSPercent) && pgi.Accuracy.FSPercent != 0)
                {
                    var v = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P), pgi.Accuracy.FSPercent);
                    if (!double.IsNaN(v))
                    pgi.Resolution = v;
                }
            }
        }

        private void NewCustomAccuracyMethod()
        {
            // The dialog title shows the new-accuracy text for a new gauge and the edit text
            // otherwise.
            string newOrEidt = string.Empty;
            if (this.UUT.IsNew)
                newOrEidt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                newOrEidt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            // The dialog is given the gauge itself; its segments are written to it only on save.
            NewCustomAccuracyViewModel viewAndSource = new NewCustomAccuracyViewModel(this.UUT as ElectricContactPressureGaugeInfo);
            viewAndSource.Title = newOrEidt;
            // Stores the segment accuracy reference from before the dialog, so that it can be put
            // back afterwards.
            var previousSegmentAccuracy = (this.UUT as ElectricContactPressureGaugeInfo).Accuracy.SegmentAccuracy;
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewAndSource);
            // Cancelling or closing the dialog restores the segment accuracy held before the
            // dialog was opened.
            if (!result.HasValue || !result.Value)
            {
                (this.UUT as ElectricContactPressureGaugeInfo).Accuracy.SegmentAccuracy = previousSegmentAccuracy;
            }
        }

        /// <summary>
        /// Checks only the Custom accuracy type; every other type passes. The segments must exist
        /// and be non-empty, and their lowest RangeMin and highest RangeMax must equal the range's
        /// lower and upper pressure exactly. For a range of 0 to 1.6, segments 0–0.4 and 0.4–1.6
        /// pass, while segments ending at 1.5 show the mismatch message and fail.
        /// </summary>
        protected override bool CustomAccuracyValidation()
        {
            ElectricContactPressureGaugeInfo pgi = this.UUT as ElectricContactPressureGaugeInfo;
            if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                if (pgi.Accuracy.SegmentAccuracy == null || (pgi.Accuracy.SegmentAccuracy.AccuracyItems.Count == 0) ||
                    (pgi.Range.Down.P != pgi.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) || pgi.Range.Up.P != pgi.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax)))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            return true;
        }

    }
}
