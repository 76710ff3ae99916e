/*
 * Backs the edit form for one digital pressure gauge under test. The constructor loads the
 * accuracy type and grade lists and calls SetCustomer. It then normalizes the gauge's sensor type
 * and accuracy so the form shows the matching accuracy panel. SelectedIndexChange keeps the four
 * Visibility properties in step with the accuracy type, and RangeTextChange derives the resolution
 * from the range. Dialogs edit the custom segment accuracy or the customer. Validation, which
 * CanSave calls, checks the gauge and on success also rewrites ResolutionStr, so reading CanSave
 * has that side effect. All methods act on the UUT held by the base class, cast to the pressure
 * gauge types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.BaseData.ViewModels;

using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class DigitalPressureGaugeCardEditViewModel : UUTCardEditViewModel
    {
        private string _View;
        
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;

        /// <summary>
        /// For the four handled accuracy types, SelectedIndexChange sets exactly one of these four
        /// flags Visible: AccuracyOne for FullSpan, AccuracyTwo for Grade, AccuracyThree for Custom
        /// and AccuracyCN for VerificationLevel.
        /// </summary>
        private Visibility _AccuracyCN;
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;


        public IDelegateCommand NewOrEditCommand { get; private set; }

        public override string View { get { return _View; } set { _View = value; } }

        public override bool CanSave
        {
            get
            {
                // Validation writes ResolutionStr when it passes, so each read of CanSave can
                // refresh that text.
                if (Validation()) return true;
                else return false;
            }
        }

        /// <summary>
        /// True only when the UUT is a PressureGaugeInfo with a non-empty range whose upper
        /// pressure is strictly above the lower one. A range of 0 to 0, or a reversed range,
        /// disables the custom accuracy command.
        /// </summary>
        private bool CanCustomSegmentAccuracy
        {
            get
            {
                PressureGaugeInfo digitalPressureGauge = UUT as PressureGaugeInfo;
                if (null != digitalPressureGauge && !digitalPressureGauge.Range.IsEmpty() && digitalPressureGauge.Range.Up.P > digitalPressureGauge.Range.Down.P)
                    return true;
                else
                    return false;
            }
        }

        public ObservableCollection<double> AccuracyGradeCN { get; set; }

        /// <summary>
        /// MEF fills this when the object is composed through a container; otherwise it stays null,
        /// and the dialog methods below would throw when they call it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public DigitalPressureGaugeCardEditViewModel(PressureGaugeInfo uut, UUTConfiguration uutProfile)
            :base(uut)
        {
            AccuracyGradeCN = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;


            _View = "Cal2UIDigitalPressureGaugeCardEidtView";

            // The can-execute check reads CanCustomSegmentAccuracy each time it is queried, so it
            // follows the current range.
            CustomAccuracyCommand = new DelegateCommand(() => NewCustomAccuracyMethod(),
                                                        () => CanCustomSegmentAccuracy);

            AccuracyTypeList = uutProfile.GetAccuracyTypeList();

            SetCustomer();
            
            // The customer text is filled only when SetCustomer left a customer selected.
            if (null != CustomerSelectedItem)
                CustomerText = CustomerSelectedItem.Name;

            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            // Runs last, after both accuracy lists exist, because InitialUI calls
            // SelectedIndexChange, which falls back to AccuracyTypeList[0] and
            // AccuracyGradeList[0]. An empty list there throws.
            InitialUI(uut.IsNew);
        }

        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set
            {
                SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList");
            }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set
            {
                SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList");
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
                SetPropertyValue(ref _AccuracyCN, value, "AccuracyCN");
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
                SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne");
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
                SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo");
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
                SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree");
            }
        }

        /// <summary>
        /// Normalizes the accuracy type, and for Grade also the grade, to the instance held in the
        /// matching list, then shows the panel for that type. An Unknow or unlisted value falls
        /// back to the first list entry, and a listed one is replaced by the list item with the
        /// same TypeID. Any type other than the four handled leaves the panel flags as they were.
        /// </summary>
        public void SelectedIndexChange()
        {
            PressureGaugeInfo digitalPressureGauge = UUT as PressureGaugeInfo;

            if (digitalPressureGauge.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(digitalPressureGauge.Accuracy.Type))
                digitalPressureGauge.Accuracy.Type = AccuracyTypeList[0];
            else
                digitalPressureGauge.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == digitalPressureGauge.Accuracy.Type.TypeID).FirstOrDefault();

            if (digitalPressureGauge.Accuracy.Type == AccuracyType.FullSpan)
            {                
                AccuracyOne = Visibility.Visible;
                AccuracyCN = AccuracyTwo = AccuracyThree = Visibility.Collapsed;
            }
            else if (digitalPressureGauge.Accuracy.Type == AccuracyType.Grade)
            {
                if (digitalPressureGauge.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(digitalPressureGauge.Accuracy.Grade))
                    digitalPressureGauge.Accuracy.Grade = AccuracyGradeList[0];
                else
                    digitalPressureGauge.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == digitalPressureGauge.Accuracy.Grade.TypeID).FirstOrDefault();

                AccuracyCN = AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
            }
            else if (digitalPressureGauge.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyCN = AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
            }
            else if (digitalPressureGauge.Accuracy.Type == AccuracyType.VerificationLevel)
            {
                AccuracyThree = AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                AccuracyCN = Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens the custom accuracy dialog on the same gauge object, titled as new or edit
        /// according to UUT.IsNew. It keeps the segment accuracy reference from before the dialog
        /// so that reference can be put back.
        /// </summary>
        private void NewCustomAccuracyMethod()
        {
            string title = string.Empty;
            var dPressureGauge = UUT as PressureGaugeInfo;

            if (UUT.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            var vm = new NewCustomAccuracyViewModel(dPressureGauge)
            {
                Title = title
            };

            var previousSegmentAccuracy = dPressureGauge.Accuracy.SegmentAccuracy;
            var dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", vm);
            // Cancelling or closing the dialog restores the segment accuracy held before the
            // dialog was opened.
            if (!dialogResult.HasValue || !dialogResult.Value)
            {
                dPressureGauge.Accuracy.SegmentAccuracy = previousSegmentAccuracy;
            }
        }

        /// <summary>
        /// With no customer selected, this opens a blank customer dialog. On OK it reloads the
        /// customer list and selects its first entry, whichever one the data source returns first.
        /// Otherwise it reloads the selected customer by NewCustomerID, edits that record, and on
        /// OK selects the edited object. Any exception goes to ExceptionHelper instead of reaching
        /// the caller.
        /// </summary>
        public override void NewOrEditCustomer()
        {
            try
            {
                bool? dialogResult = false;
                if (null == CustomerSelectedItem)
                {
                    var vm = new NewCustomerViewModel(null)
                    {
                        Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER")
                    };

                    dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        CustomerList = CustomerDAO.GetData().ToList();
                        // If the reloaded list is empty, this indexing throws, and the catch below
                        // handles it.
                        CustomerSelectedItem = CustomerList[0];
                    }
                }
                else
                {
                    Customer curtomer = CustomerDAO.GetDataByCustomerID(CustomerSelectedItem.NewCustomerID);

                    var vm = new NewCustomerViewModel(curtomer)
                    {
                        Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER")
                    };

                    dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        CustomerSelectedItem = curtomer;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Takes the range end with the larger magnitude; Up is used only when strictly larger, so
        /// equal magnitudes use Down. For a range of -1 to 10, Up.P = 10 goes to GetDigits with 5;
        /// if that returns 3, the resolution becomes 1/10^3 = 0.001. An empty range leaves the
        /// resolution unchanged.
        /// </summary>
        public void RangeTextChange()
        {
            //直接根据量程自动生成分辨率
            DigitalPressureGaugeInfo digitalPressureGauge = UUT as DigitalPressureGaugeInfo;
            if (!digitalPressureGauge.Range.IsEmpty())
            {
                int dataLength=DataLengthRound.GetDigits(Math.Abs(digitalPressureGauge.Range.Down.P) < Math.Abs(digitalPressureGauge.Range.Up.P)
                                                          ? digitalPressureGauge.Range.Up.P : digitalPressureGauge.Range.Down.P, 5);
                digitalPressureGauge.Resolution = (1/Math.Pow(10, dataLength));
            }
        }

        /// <summary>
        /// Replaces the sensor type with the list item that has the same TypeID, or with null when
        /// none matches. It then applies the accuracy normalization and panel visibility through
        /// SelectedIndexChange.
        /// </summary>
        public override void InitialUI(bool isInitialResoulation)
        {
            DigitalPressureGaugeInfo digitalPressureGauge = UUT as DigitalPressureGaugeInfo;

            digitalPressureGauge.SensorType = PressureSensorTypeList.Where(t => t.TypeID == digitalPressureGauge.SensorType.TypeID).FirstOrDefault();

            SelectedIndexChange();
        }

        /// <summary>
        /// Requires the base checks, a UUT type with a non-zero ID, a valid range and accuracy, and
        /// a resolution that is a number above zero. On success ResolutionStr is rebuilt as the
        /// resolution text directly followed by the unit text, with no separator.
        /// </summary>
        public override bool Validation()
        {
            if (!base.Validation())
                return false;

            DigitalPressureGaugeInfo digitalPressureGauge = UUT as DigitalPressureGaugeInfo;

            // A UUT of another type, or no UUT, never validates.
            if (null == digitalPressureGauge)
                return false;

            bool valid = digitalPressureGauge.UUTType != null && digitalPressureGauge.UUTType.UUTTypeID != 0

                                && digitalPressureGauge.Range.IsValidRange()
                                && digitalPressureGauge.Accuracy.IsValidAccuracy()
                                && !Double.IsNaN(digitalPressureGauge.Resolution)
                                && digitalPressureGauge.Resolution > 0;

            if (!valid)
                return false;
            else
            {
                digitalPressureGauge.ResolutionStr = string.Format("{0}{1}", digitalPressureGauge.Resolution.ToString(), digitalPressureGauge.Range.Unit.ToString());

                return true;
            }
        }

        /// <summary>
        /// Only Custom accuracy is checked. The segments must exist and be non-empty, and their
        /// lowest RangeMin and highest RangeMax must equal the range's Down.P and Up.P exactly.
        /// With a range of 0 to 10, segments 0 to 4 and 4 to 10 pass, while 0 to 4 and 4 to 9 show
        /// the mismatch message and return false. Only the two outer ends are compared.
        /// </summary>
        protected override bool CustomAccuracyValidation()
        {
            DigitalPressureGaugeInfo digitalPressureGauge = UUT as DigitalPressureGaugeInfo;

            if (digitalPressureGauge.Accuracy.Type == AccuracyType.Custom)
            {
                if (digitalPressureGauge.Accuracy.SegmentAccuracy == null || 0 == digitalPressureGauge.Accuracy.SegmentAccuracy.AccuracyItems.Count || (digitalPressureGauge.Range.Down.P != digitalPressureGauge.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) ||
                                                                              digitalPressureGauge.Range.Up.P != digitalPressureGauge.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax)))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            return true;
        }
    }
}
