/*
 * Backs the edit card for a pressure switch under test. The constructor fills the choice lists.
 * InitialUI then swaps the switch's sensor type and regulate settings for the matching list items,
 * normalizes its accuracy type and sets which accuracy panel and set-point range panel are shown.
 * SelectedIndexChange, RangeTextChange, RangeUnitSelectionChanged and
 * RegulateSetPointSelectionChanged are public handlers, and each reads and writes the same UUT
 * object held by the base class. CanSave runs Validation, and CustomAccuracyCommand opens a
 * segment-accuracy dialog that puts the old segments back on cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;


namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class PressureSwitchCardEditViewModel : UUTCardEditViewModel
    {
        private string _View;
        public override string View
        {
            get { return _View; }
            set
            {
                _View = value;
            }
        }
        /// <summary>
        /// Reading CanSave runs the full Validation, so on success it also rewrites ResolutionStr
        /// on the UUT.
        /// </summary>
        public override bool CanSave
        {
            get
            {
                if (Validation())
                    return true;
                return false;
            }
        }
        #region 属性
        private ObservableCollection<PressureSwitchTripType> _PressureSwitchTripTypeList;

        public ObservableCollection<PressureSwitchTripType> PressureSwitchTripTypeList
        {
            get { return _PressureSwitchTripTypeList; }
            set
            {
                SetPropertyValue(ref _PressureSwitchTripTypeList, value, "PressureSwitchTripTypeList");
            }
        }
        private ObservableCollection<RegulateType> _RegulateSetPointList;

        public ObservableCollection<RegulateType> RegulateSetPointList
        {
            get { return _RegulateSetPointList; }
            set
            {
                SetPropertyValue(ref _RegulateSetPointList, value, "RegulateSetPointList");
            }
        }
        private Visibility _IsSetPointRangeVisible;

        public Visibility IsSetPointRangeVisible
        {
            get { return _IsSetPointRangeVisible; }
            set
            {
                SetPropertyValue(ref _IsSetPointRangeVisible, value, "IsSetPointRangeVisible");
            }
        }
        private ObservableCollection<RegulateType> _RegulateDifferentGapList;

        public ObservableCollection<RegulateType> RegulateDifferentGapList
        {
            get { return _RegulateDifferentGapList; }
            set
            {
                SetPropertyValue(ref _RegulateDifferentGapList, value, "RegulateDifferentGapList");
            }
        }
        private Visibility _SwitchDeadbandRegulateVisible;

        public Visibility SwitchDeadbandRegulateVisible
        {
            get { return _SwitchDeadbandRegulateVisible; }
            set
            {
                SetPropertyValue(ref _SwitchDeadbandRegulateVisible, value, "SwitchDeadbandRegulateVisible");
            }
        }
        private Visibility _SwitchSetPointRegulateVisible;

        public Visibility SwitchSetPointRegulateVisible
        {
            get { return _SwitchSetPointRegulateVisible; }
            set
            {
                SetPropertyValue(ref _SwitchSetPointRegulateVisible, value, "SwitchSetPointRegulateVisible");
                // Hiding set-point regulation also hides the set-point range panel. Showing it
                // again leaves that panel as it was, so RegulateSetPointSelectionChanged still
                // decides it.
                if (value == Visibility.Collapsed)
                    IsSetPointRangeVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Set to true in the constructor when the profile's standard is JJG; nothing here sets it
        /// back to false.
        /// </summary>
        private bool _IsJJG;

        public bool IsJJG
        {
            get { return _IsJJG; }
            set
            {
                SetPropertyValue(ref _IsJJG, value, "IsJJG");
            }
        }
        #endregion
        #region
        /// <summary>
        /// Gates CustomAccuracyCommand. It is true only when the UUT is a PressureGaugeInfo whose
        /// range is not empty and whose upper pressure is not below the lower, e.g. 0 to 10 passes
        /// and 10 to 0 does not.
        /// </summary>
        private bool CanCustomSegmentAccuracy
        {
            get
            {
                var item = UUT as PressureGaugeInfo;
                if (item != null && !item.Range.IsEmpty() && item.Range.Up.P >= item.Range.Down.P)
                    return true;
                return false;
            }

        }
        public IDelegateCommand CustomAccuracyCommand
        {
            get;
            private set;
        }

        private List<AccuracyType> _AccuracyTypeList;

        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return _AccuracyTypeList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList");
            }
        }
        private List<ASMEGradeType> _AccuracyGradeList;

        public List<ASMEGradeType> AccuracyGradeList
        {
            get
            {
                return _AccuracyGradeList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList");
            }
        }
        /// <summary>
        /// 验证等级
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get;
            set;
        }
        /// <summary>
        /// AccuracyCN, AccuracyOne, AccuracyTwo and AccuracyThree are panel flags;
        /// SelectedIndexChange makes one of them visible for each known accuracy type and collapses
        /// the other three.
        /// </summary>
        private Visibility _AccuracyCN;
        public Visibility AccuracyCN
        {
            get { return _AccuracyCN; }
            set
            {
                SetPropertyValue(ref _AccuracyCN, value, "AccuracyCN");
            }
        }
        private Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set
            {
                SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne");
            }
        }
        private Visibility _AccuracyTwo;
        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set
            {
                SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo");
            }
        }
        private Visibility _AccuracyThree;
        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set
            {
                SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree");
            }
        }
        #endregion


        public PressureSwitchCardEditViewModel(PressureSwitchInfo uut, UUTConfiguration uutProfile)
            : base(uut)
        {
            // The regulate lists must exist before InitialUI runs, since it looks up the UUT's
            // current regulate settings in them by ID.
            PressureSwitchTripTypeList = new ObservableCollection<PressureSwitchTripType>(PressureSwitchTripType.GetPressureSwitchTripTypetems());
            RegulateSetPointList = new ObservableCollection<RegulateType>(RegulateType.GetRegulateTypeItems());
            RegulateDifferentGapList = new ObservableCollection<RegulateType>(RegulateType.GetRegulateTypeItems());
            _View = "Cal2UIPressureSwitchCardEidtView";

            // The command can run only while CanCustomSegmentAccuracy holds.
            CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod, () => CanCustomSegmentAccuracy);
            // AccuracyTypeList must hold at least one item, because SelectedIndexChange falls back
            // to its first entry.
            AccuracyTypeList = uutProfile.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            AccuracyGradeCN = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;
            SetCustomer();
            if (CustomerSelectedItem != null)
                CustomerText = CustomerSelectedItem.Name;
            if (uutProfile.StandardType == IndustryStandardType.JJG)
            {
                IsJJG = true;
            }
            // InitialUI runs before the regulate visibility is set below. In the else branch,
            // collapsing SwitchSetPointRegulateVisible then also collapses any set-point range
            // panel that InitialUI showed.
            InitialUI(uut.IsNew);
            if (ACalProductInfo.Company == CompanyName.BRIMEVIO)
            {
                SwitchSetPointRegulateVisible = System.Windows.Visibility.Visible;
                SwitchDeadbandRegulateVisible = System.Windows.Visibility.Visible;
            }
            else
            {
                // When the regulation panels are hidden, both regulate settings are forced to
                // UnRegulate, whatever the UUT held before.
                SwitchSetPointRegulateVisible = System.Windows.Visibility.Collapsed;
                SwitchDeadbandRegulateVisible = System.Windows.Visibility.Collapsed;
                uut.RegulateSetPoint = RegulateType.UnRegulate;
                uut.RegulateDifferentGap = RegulateType.UnRegulate;
            }
        }

        /// <summary>
        /// 初始化UI显示
        /// </summary>
        public override void InitialUI(bool isInitialResoulation)
        {
            // Replaces each stored choice with the item of the same ID from the bound lists, so
            // the UUT holds the lists' own instances. An ID with no match yields null, and the
            // current values must not be null because their IDs are read.
            var pgi = UUT as PressureSwitchInfo;
            pgi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pgi.SensorType.TypeID).FirstOrDefault();

            pgi.RegulateDifferentGap = RegulateDifferentGapList.Where(t => t.ID == pgi.RegulateDifferentGap.ID)
                .FirstOrDefault();
            pgi.RegulateSetPoint = RegulateSetPointList.Where(t => t.ID == pgi.RegulateSetPoint.ID)
                .FirstOrDefault();
            // RegulateSetPointSelectionChanged compares against RegulateType.Regulate after the
            // swap above, so it tests the list's own instance.
            SelectedIndexChange();
            RegulateSetPointSelectionChanged();
        }
        /// <summary>
        /// Fails if the base check fails, the UUT type is missing or has ID 0, the range or
        /// accuracy is invalid, or the resolution is not a positive number. The separate NaN test
        /// is needed because NaN &lt;= 0 is false. On success ResolutionStr is the resolution
        /// followed by the range unit text, e.g. 0.01 with a unit printing as kPa gives 0.01kPa.
        /// </summary>
        public override bool Validation()
        {
            if (!base.Validation())
                return false;
            var uut = UUT as PressureSwitchInfo;
            if (uut.UUTType == null || uut.UUTType.UUTTypeID == 0 || !uut.Range.IsValidRange() || !uut.Accuracy.IsValidAccuracy() || Double.IsNaN(uut.Resolution) || uut.Resolution <= 0)
                return false;
            uut.ResolutionStr = string.Format("{0}{1}", uut.Resolution.ToString(), uut.Range.Unit.ToString());
            return true;
        }

        public void SelectedIndexChange()
        {

            var pgi = UUT as PressureSwitchInfo;
            // An Unknow type, or one not in the profile list, falls back to the list's first
            // entry. Otherwise it is swapped for the list item with the same TypeID, so the stored
            // type is the list's own instance.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList[0];
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();
            // Each of the four known types shows exactly one accuracy panel; any other type leaves
            // the flags as they were.
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyCN = AccuracyThree = AccuracyTwo = Visibility.Collapsed;
                AccuracyOne = Visibility.Visible;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // Grade gets the same normalization against AccuracyGradeList, which must
                // therefore not be empty.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList[0];
                else
                    pgi.Accuracy.Grade =
                    AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyCN = AccuracyThree = AccuracyOne = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
            }
            else if (pgi.Accuracy.Type == AccuracyType.VerificationLevel)
            {
                AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyCN = Visibility.Visible;
            }
        }
        public void RangeUnitSelectionChanged()
        {
            var uut = UUT as PressureSwitchInfo;
            // Keeps the set-point range in the same unit as the measuring range. The unit is
            // copied on each call, not kept in sync otherwise.
            uut.SetPointRange.Unit = uut.Range.Unit;
        }
        public void RegulateSetPointSelectionChanged()
        {
            var uut = UUT as PressureSwitchInfo;
            // Only Regulate shows the set-point range panel; any other value, null included, hides
            // it.
            if (uut.RegulateSetPoint == RegulateType.Regulate)
            {
                IsSetPointRangeVisible = Visibility.Visible;
            }
            else
            {
                IsSetPointRangeVisible = Visibility.Collapsed;
            }
        }
        #region New
        /// <summary>
        /// Marked for MEF import and starts null. Every dialog in this class goes through it, so it
        /// must be supplied before the custom accuracy command or customer editing runs.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;
        private void NewCustomAccuracyMethod()
        {
            string title = string.Empty;
            if (UUT.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            NewCustomAccuracyViewModel vm = new NewCustomAccuracyViewModel(UUT as PressureSwitchInfo) { Title = title };
            // The current segment definition is captured before the dialog opens so it can be put
            // back below.
            var previousSegmentAccuracy = (UUT as PressureSwitchInfo).Accuracy.SegmentAccuracy;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", vm);

            // A cancelled or closed dialog restores the segment definition held before it was
            // opened, so custom accuracy is never left half-edited.
            if (!result.HasValue || !result.Value)
            {
                (UUT as PressureSwitchInfo).Accuracy.SegmentAccuracy = previousSegmentAccuracy;
            }
        }
        /// <summary>
        /// 验证量程与自定义精度定义
        /// </summary>
        /// <returns></returns>
        protected override bool CustomAccuracyValidation()
        {
            // Applies only to Custom accuracy. The segments must exist and be non-empty, and their
            // lowest RangeMin and highest RangeMax must exactly equal the range's lower and upper
            // pressures. E.g. range 0 to 10 with segments 0–4 and 4–10 passes, while segments 0–4
            // and 5–9 fail because the highest end is 9. Only the outer ends are compared, and a
            // message box is shown before returning false.
            PressureSwitchInfo uut = UUT as PressureSwitchInfo;
            if (uut.Accuracy.Type == AccuracyType.Custom)
            {
                if (uut.Accuracy.SegmentAccuracy == null || uut.Accuracy.SegmentAccuracy.AccuracyItems.Count == 0 || uut.Range.Down.P != uut.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || uut.Range.Up.P != uut.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }
            return true;
        }
        #endregion
        public void RangeTextChange()
        {
            var uut = UUT as PressureSwitchInfo;
            if (!uut.Range.IsEmpty())
            {
                // Takes the range end with the larger absolute value (the lower end on a tie) and
                // gets a digit count from DataLengthRound.GetDigits with 5 as its second argument.
                // Resolution is then 10 to the minus that count, e.g. a count of 3 gives 0.001. An
                // empty range leaves the resolution unchanged.
                int r_number = DataLengthRound.GetDigits(Math.Abs(uut.Range.Down.P) < Math.Abs(uut.Range.Up.P) ? uut.Range.Up.P : uut.Range.Down.P, 5);
                uut.Resolution = (1.0 / Math.Pow(10, r_number));
            }

        }
        /// <summary>
        /// With no customer selected, opens a new-customer dialog; on OK it reloads the list and
        /// selects its first entry. Otherwise it reloads the selected customer by NewCustomerID and
        /// opens it for editing, selecting the reloaded object on OK. Any exception, including one
        /// from an empty reloaded list, goes to ExceptionHelper.
        /// </summary>
        public override void NewOrEditCustomer()
        {
            try
            {
                bool? result = false;
                if (CustomerSelectedItem == null)
                {
                    Modules.BaseData.ViewModels.NewCustomerViewModel vm = new Modules.BaseData.ViewModels.NewCustomerViewModel(null);
                    vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);
                    if (result.HasValue && result.Value == true)
                    {
                        CustomerList = CustomerDAO.GetData().ToList();//初始化客户列表
                        CustomerSelectedItem = CustomerList[0]; //选择列表中的第一个
                    }
                    // Returning here keeps the edit branch below from running with a null
                    // selection.
                    return;
                }
                var uut = CustomerDAO.GetDataByCustomerID(CustomerSelectedItem.NewCustomerID);
                Modules.BaseData.ViewModels.NewCustomerViewModel viewModel = new Modules.BaseData.ViewModels.NewCustomerViewModel(uut);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");
                result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewModel);
                if (result.HasValue && result.Value == true)
                {
                    CustomerSelectedItem = uut;
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
