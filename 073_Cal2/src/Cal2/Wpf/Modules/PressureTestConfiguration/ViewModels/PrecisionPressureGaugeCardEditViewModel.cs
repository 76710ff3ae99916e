/*
 * Edits one precision pressure gauge card. It shows accuracy type, grade and precision-gauge type
 * lists, and switches four Visibility properties so only the editor for the chosen accuracy type
 * appears. The constructor fills the lists first, then calls InitialUI. InitialUI points the
 * gauge's sensor type and gauge type at matching list instances, then runs SelectedIndexChange and
 * PrecisionTypeSelectedChange to normalise the accuracy. That can also derive a default resolution
 * from the range span and full-scale percent. Validation drives CanSave and, when it passes,
 * rewrites ResolutionStr; the custom accuracy command opens a dialog and puts back the previous
 * segment accuracy on cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using System.Windows;

using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class PrecisionPressureGaugeCardEditViewModel : UUTCardEditViewModel
    {
        /// <summary>
        /// Filled in by MEF composition through the Import attribute; both dialog methods call it,
        /// so they need composition to have happened first.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region 属性


        private string _View;
        /// <summary>
        /// Returns the view key set in the constructor; the setter writes the field directly and
        /// raises no change notification.
        /// </summary>
        public override string View
        {
            get { return _View; }
            set { _View = value; }
        }

        /// <summary>
        /// Runs Validation again on every read, so each query may also rewrite the gauge's
        /// ResolutionStr.
        /// </summary>
        public override bool CanSave
        {
            get
            {
                if (Validation())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Runs NewCustomAccuracyMethod and is enabled only while CanCustomSegmentAccuracy is true.
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand
        {
            get;
            private set;
        }

        private List<AccuracyType> _AccuracyTypeList;//精度类别、集合

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        private List<ASMEGradeType> _AccuracyGradeList;//精度等级集合
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue<List<ASMEGradeType>>(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        /// <summary>
        /// SelectedIndexChange sets exactly one of the four flags Visible: AccuracyOne for
        /// FullSpan, AccuracyTwo for Grade, AccuracyThree for Custom and AccuracyCN for
        /// VerificationLevel; any other type leaves all four as they were.
        /// </summary>
        private Visibility _AccuracyCN;//精度等级
        public Visibility AccuracyCN
        {
            get { return _AccuracyCN; }
            set { SetPropertyValue<Visibility>(ref _AccuracyCN, value, "AccuracyCN"); }
        }

        private Visibility _AccuracyOne;//精度等级
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue<Visibility>(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        private Visibility _AccuracyTwo;//精度等级
        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue<Visibility>(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }

        private Visibility _AccuracyThree;//精度等级
        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue<Visibility>(ref _AccuracyThree, value, "AccuracyThree"); }
        }


        /// <summary>
        /// True only for a PressureGaugeInfo whose range is not empty and whose upper pressure is
        /// strictly above the lower one, so a range of 0 to 10 enables custom segments and 10 to 10
        /// does not.
        /// </summary>
        private bool CanCustomSegmentAccuracy
        {
            get
            {
                PressureGaugeInfo info = this.UUT as PressureGaugeInfo;

                if (info != null && !info.Range.IsEmpty() && info.Range.Up.P > info.Range.Down.P)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// PrecisionTypeSelectedChange replaces this with the global accuracy list for the selected
        /// gauge type, and the gauge's FSPercent is kept to a value in it.
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCN;//精度等级
        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }

        private List<PrecisionPressureGaugeType> _PrecisionPressureGaugeTypeList;
        public List<PrecisionPressureGaugeType> PrecisionPressureGaugeTypeList
        {
            get { return _PrecisionPressureGaugeTypeList; }
            set
            {
                SetPropertyValue<List<PrecisionPressureGaugeType>>(ref this._PrecisionPressureGaugeTypeList, value, "PrecisionPressureGaugeTypeList");
            }
        }

        #endregion

        #region 构造

        /// <summary>
        /// The lists must be assigned before InitialUI, because InitialUI looks up
        /// PrecisionPressureGaugeTypeList and SelectedIndexChange reads AccuracyTypeList[0];
        /// passing uut.IsNew means a default resolution is derived at construction only for new
        /// gauges.
        /// </summary>
        public PrecisionPressureGaugeCardEditViewModel(PrecisionPressureGaugeInfo uut, UUTConfiguration uutProfile)
            : base(uut)
        {
            this._View = "Cal2UIPrecisionPressureGaugeCardEidtView";

            // The can-execute lambda reads CanCustomSegmentAccuracy again each time the command is
            // queried, so it follows later range edits.
            this.CustomAccuracyCommand = new DelegateCommand(new Action(this.NewCustomAccuracyMethod), () => CanCustomSegmentAccuracy);

            this.AccuracyTypeList = uutProfile.GetAccuracyTypeList();
            this.AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            this.SetCustomer();
            if (this.CustomerSelectedItem != null)
                this.CustomerText = this.CustomerSelectedItem.Name;


            this.PrecisionPressureGaugeTypeList = PrecisionPressureGaugeType.GetPrecisionPressureGaugeTypeItems();

            this.InitialUI(uut.IsNew);

        }

        #endregion

        #region 方法

        /// <summary>
        /// With no customer selected, this opens the shared customer dialog in new mode; with one
        /// selected, it reloads that customer by NewCustomerID and opens the same dialog in edit
        /// mode. Any exception goes to ExceptionHelper instead of propagating.
        /// </summary>
        public override void NewOrEditCustomer()
        {
            try
            {
                bool? dialogResult = false;

                if (CustomerSelectedItem == null)
                {
                    NewCustomerViewModel viewmodel = new NewCustomerViewModel(null);
                    viewmodel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");
                    dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewmodel);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        CustomerList = CustomerDAO.GetData().ToList();
                        // Picks the first entry of the reloaded list rather than searching it for
                        // the customer just created.
                        CustomerSelectedItem = CustomerList[0];
                    }
                }
                else//编辑客户
                {
                    Customer newc = CustomerDAO.GetDataByCustomerID(CustomerSelectedItem.NewCustomerID);
                    NewCustomerViewModel viewmodel = new NewCustomerViewModel(newc);
                    viewmodel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");
                    dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewmodel);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        // Selects the edited instance; CustomerList is not reloaded in this
                        // branch.
                        CustomerSelectedItem = newc;
                    }
                }


            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Points SensorType and PrecisionGaugeType at the list items with the same ID, so the
        /// bound selections match by reference; no match gives null through FirstOrDefault. The
        /// flag decides whether RangeHighChange recomputes the resolution.
        /// </summary>
        public override void InitialUI(bool isInitialResoulation)
        {
            
            //初始化数据
            PrecisionPressureGaugeInfo pgi = this.UUT as PrecisionPressureGaugeInfo;

            //选定传感器类型
            pgi.SensorType = this.PressureSensorTypeList.Where(t => t.TypeID == pgi.SensorType.TypeID).FirstOrDefault();

            // PrecisionGaugeType must be non-null on entry because its ID is read inside the
            // lambda.
            pgi.PrecisionGaugeType = this.PrecisionPressureGaugeTypeList.Where(t => t.ID == pgi.PrecisionGaugeType.ID).FirstOrDefault();

            this.SelectedIndexChange(isInitialResoulation);
            this.PrecisionTypeSelectedChange();
        }

        public override bool Validation()
        {
            if (!base.Validation())
                return false;

            PrecisionPressureGaugeInfo pgi = this.UUT as PrecisionPressureGaugeInfo;

            // Needs a UUT type with a non-zero ID, a valid range, a valid accuracy and a
            // resolution above zero. A NaN resolution is caught inside the parentheses, since NaN
            // <= 0 is false; 0.05 passes, while 0 or NaN fails.
            if (!(pgi.UUTType != null && pgi.UUTType.UUTTypeID != 0 && pgi.Range.IsValidRange() && pgi.Accuracy.IsValidAccuracy() && !double.IsNaN(pgi.Resolution)) || pgi.Resolution <= 0)
                return false;

            // Writes the resolution text followed at once by the unit's string form, with no
            // separator, e.g. 0.05 then the unit.
            pgi.ResolutionStr = string.Format("{0}{1}", pgi.Resolution.ToString(), pgi.Range.Unit.ToString());
            return true;
        }

        /// <summary>
        /// 选择精度类型后事件
        /// </summary>
        public void PrecisionTypeSelectedChange()
        {

            PrecisionPressureGaugeInfo pgi = this.UUT as PrecisionPressureGaugeInfo;

            var selected = pgi.PrecisionGaugeType;
            // Compares by reference against the two static instances; any other gauge type leaves
            // AccuracyGradeCN and FSPercent unchanged.
            if (selected == PrecisionPressureGaugeType.CommonPrecisionGauge)
            {
                this.AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
                if (this.AccuracyGradeCN != null && this.AccuracyGradeCN.Count > 0)
                {
                    // Contains uses exact double equality, so with a hypothetical list {0.1, 0.25}
                    // an FSPercent of 0.4 is reset to 0.1.
                    if (!this.AccuracyGradeCN.Contains(pgi.Accuracy.FSPercent))
                        pgi.Accuracy.FSPercent = this.AccuracyGradeCN[0];
                }
            }
            else if (selected == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                this.AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList;
                if (this.AccuracyGradeCN != null && this.AccuracyGradeCN.Count > 0)
                {
                    if (!this.AccuracyGradeCN.Contains(pgi.Accuracy.FSPercent))
                        pgi.Accuracy.FSPercent = this.AccuracyGradeCN[0];
                }
            }

        }
        /// <summary>
        /// 选择下拉框后的事件
        /// </summary>
        public void SelectedIndexChange()
        {
            // Always asks for the resolution to be recomputed after the accuracy type is
            // normalised.
            SelectedIndexChange(true);
        }
        public void SelectedIndexChange(bool isInitialResoulation)
        {
            PrecisionPressureGaugeInfo pgi = this.UUT as PrecisionPressureGaugeInfo;
            if (pgi == null) return;
            var selected = pgi.Accuracy.Type;
            // Unknow, or a type not in the list, falls back to the first entry, so
            // AccuracyTypeList must not be empty. Otherwise the value is swapped for the list
            // instance with the same TypeID.
            if (selected == AccuracyType.Unknow || !this.AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = this.AccuracyTypeList[0];
            else
                pgi.Accuracy.Type = this.AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

            //重新取得被选中的类型
            selected = pgi.Accuracy.Type;
            if (selected == AccuracyType.FullSpan)
            {
                this.AccuracyOne = System.Windows.Visibility.Visible;
                this.AccuracyTwo = this.AccuracyThree = this.AccuracyCN = System.Windows.Visibility.Collapsed;
            }
            else if (selected == AccuracyType.Grade)
            {
                ASMEGradeType AccuracyGrade = pgi.Accuracy.Grade;
                // Normalises the grade the same way, so AccuracyGradeList must not be empty when a
                // reset is needed.
                if (AccuracyGrade == ASMEGradeType.Unknow || !this.AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = this.AccuracyGradeList[0];
                else
                    pgi.Accuracy.Grade = this.AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();

                this.AccuracyOne = this.AccuracyThree = this.AccuracyCN = System.Windows.Visibility.Collapsed;
                this.AccuracyTwo = System.Windows.Visibility.Visible;
            }

            else if (selected == AccuracyType.Custom)
            {
                this.AccuracyTwo = this.AccuracyOne = this.AccuracyCN = System.Windows.Visibility.Collapsed;
                this.AccuracyThree = System.Windows.Visibility.Visible;
            }
            else if (selected == AccuracyType.VerificationLevel)
            {
                this.AccuracyTwo = this.AccuracyOne = this.AccuracyThree = System.Windows.Visibility.Collapsed;
                this.AccuracyCN = System.Windows.Visibility.Visible;
            }
           

            if (isInitialResoulation)
                RangeHighChange();


        }

        /// <summary>
        /// 测量范围最高改变触发
        /// </summary>
        public void RangeHighChange()
        {
            PrecisionPressureGaugeInfo pgi = this.UUT as PrecisionPressureGaugeInfo;
            // Returns without changing anything when the range is missing or empty, or the upper
            // pressure is zero or below.
            if (pgi.Range == null || pgi.Range.IsEmpty() || pgi.Range.Up.P <= 0)//粗略判断
                return;
            // A zero or NaN FSPercent leaves the resolution as it is.
            if (pgi.Accuracy != null && !double.IsNaN(pgi.Accuracy.FSPercent) && pgi.Accuracy.FSPercent != 0)
            {
                // Passes the absolute span, e.g. a range of -0.1 to 1.6 gives 1.7, with FSPercent
                // to the helper; a NaN result keeps the current resolution.
                double resulotion = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                    Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P),
                    pgi.Accuracy.FSPercent
                    );
                
                if (!double.IsNaN(resulotion))
                    pgi.Resolution = resulotion;
            }

        }

        #endregion
        #region
        /// <summary>
        /// Picks the dialog title from UUT.IsNew and hands the gauge itself to the dialog view
        /// model. Only the SegmentAccuracy reference is saved before the dialog opens.
        /// </summary>
        private void NewCustomAccuracyMethod()
        {
            string title = string.Empty;
            if (UUT.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            NewCustomAccuracyViewModel viewmodel = new NewCustomAccuracyViewModel(this.UUT as PrecisionPressureGaugeInfo) { Title = title };
            var previousSegmentAccuracy = (this.UUT as PrecisionPressureGaugeInfo).Accuracy.SegmentAccuracy;

            var dialogResult = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewmodel);
            // Cancelling or closing the dialog restores the segment accuracy held before the
            // dialog was opened.
            if (!dialogResult.HasValue || !dialogResult.Value)
            {
                (this.UUT as PrecisionPressureGaugeInfo).Accuracy.SegmentAccuracy = previousSegmentAccuracy;
            }
        }
        /// <summary>
        /// Runs the check only for the Custom type. It needs at least one segment item, with the
        /// lowest RangeMin equal to the range's lower pressure and the highest RangeMax equal to
        /// the upper one, using exact equality. For a range of 0 to 10, segments 0–4 and 4–10 pass,
        /// while 0–4 and 5–9 fail. A failure shows an information box and returns false; every
        /// other type returns true.
        /// </summary>
        protected override bool CustomAccuracyValidation()
        {
            PrecisionPressureGaugeInfo info = this.UUT as PrecisionPressureGaugeInfo;

            if (info.Accuracy.Type == AccuracyType.Custom)
            {
                if (info.Accuracy.SegmentAccuracy == null || info.Accuracy.SegmentAccuracy.AccuracyItems.Count == 0 || info.Range.Down.P != info.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) || info.Range.Up.P != info.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
