/*
 * Backs the edit card for a pressure transmitter under test. It keeps a PressureTransmitterInfo
 * and the card's lists, selections and panel visibilities in step. The constructor loads the
 * option lists and swaps the model's stored transfer function and transmitter type for the
 * matching list entries. It then picks the output signal type and unit, and runs the
 * output-signal, accuracy and sub-type handlers in that order, so a later handler can overwrite a
 * visibility an earlier one set. The public ...Change methods re-derive output signal, resolution,
 * resolution unit and the visible accuracy panel after the user edits a field, and several
 * selection getters write their cached value back into the model whenever they are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.Windows.Mvvm;
using Cal2.Windows;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class PressureTransmitterCardEditViewModel : UUTCardEditViewModel
    {

        /// <summary>
        /// Filled by MEF composition rather than by the constructor; NewOrEditCustomer uses it to
        /// show the customer dialog, so the object must be composed before that method runs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Name of the view for this card, fixed in the constructor and returned unchanged by View.
        /// </summary>
        private string _View;

        public override string View
        {
            get { return _View; }
            set { _View = value; }
        }

        private List<SignalType> _GeneralPressureTransmitterTypeList;

        /// <summary>
        /// Re-evaluated on every query, so each call runs the full Validation and, when that
        /// passes, also rebuilds ResolutionStr as a side effect.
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
        /// uutProfile only supplies the offered accuracy types; every other list comes from global
        /// parameters or static helpers.
        /// </summary>
        public PressureTransmitterCardEditViewModel(PressureTransmitterInfo uut, UUTConfiguration uutProfile)
            : base(uut)
        {
            AccuracyGradeCN = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
            _View = "Cal2UIPressureTransmitterCardEidtView";
            CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod, () => CanCustom);
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            AccuracyTypeList = uutProfile.GetAccuracyTypeList();
            AccuracyGradeList = Cal2.MetrologyBase.ASMEGradeType.GetAllGradeTypes();
            // The sub-type choices are the children of the UUT's own type, so they change with
            // UUT.UUTType.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUT.UUTType.UUTTypeID).SubUUTTypeList;
            IsEnableCustom = true;
            // CustomerText takes the selected customer's name only when a customer is found;
            // otherwise it keeps its previous value.
            SetCustomer();
            if (CustomerSelectedItem != null)
            {
                CustomerText = CustomerSelectedItem.Name;
            }

            GeneralPressureTransmitterTypeList = Cal2.DomainModel.SignalType.GetGeneralPressureTransmitterSignalTypes();
            OutputUnitList = Cal2.DomainModel.ElectricSignalUnit.GetUnits();

            #region 被选择的项选择
            // Replaces the model's transfer function with the list entry that has the same ID, so
            // the model and the bound list hold the same object; with no match the model keeps its
            // own instance.
            foreach (var item in TransferFunctionList)
            {
                if (uut.TransferFunction.ID == item.ID)
                {
                    uut.TransferFunction = item;
                    break;
                }
            }

            // Same matching for the transmitter type, keyed on UUTTypeID.
            foreach (var item in TransmitterTypeList)
            {
                if (uut.TransmitterType.UUTTypeID == item.UUTTypeID)
                {
                    uut.TransmitterType = item;
                    break;
                }
            }

            // Matching is by signal-type ID; a model without an output signal gets no type
            // selected here.
            foreach (var item in GeneralPressureTransmitterTypeList)
            {
                if (uut.OutputSignal != null && item.ID == uut.OutputSignal.Type.ID)
                {
                    GeneralPressureTransmitterTypeSelectedItem = item;
                    break;
                }
            }

            // Unit names are compared with string.Equals, which is ordinal and case-sensitive; an
            // empty stored unit never matches.
            foreach (var item in OutputUnitList)
            {
                if (uut.OutputSignal != null && !string.IsNullOrEmpty(uut.OutputSignal.Unit) && uut.OutputSignal.Unit.Equals(item.Name))
                {
                    OutputSignalUnitSelectedItem = item;
                    break;
                }
            }

            // With an output signal but no stored unit or no match, the first unit in the list is
            // used, which also writes its name into OutputSignal.Unit through the setter. This
            // throws if OutputUnitList is empty.
            if (OutputSignalUnitSelectedItem == null && uut.OutputSignal != null)
            {
                OutputSignalUnitSelectedItem = OutputUnitList[0];
            }
            #endregion
            // Runs before InitialUI. For the four type IDs handled in
            // UUTSubTypeSelectedIndexChange, that later call overrides IsOutputSignalVisibility;
            // for any other ID, the value set here stays.
            OutputSignalTypeSelectedIndexChange();
            InitialUI(UUT.IsNew);

        }
        public override void InitialUI(bool isInitialResoulation)
        {
            PressureTransmitterInfo pgi = UUT as PressureTransmitterInfo;
            // Swaps in the PressureSensorTypeList entry with the same TypeID; when none matches,
            // FirstOrDefault makes SensorType null.
            pgi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pgi.SensorType.TypeID).FirstOrDefault();
            SelectedIndexChange();
            UUTSubTypeSelectedIndexChange();
        }

        public List<SignalType> GeneralPressureTransmitterTypeList
        {
            get { return _GeneralPressureTransmitterTypeList; }
            set
            {
                SetPropertyValue<List<SignalType>>(ref _GeneralPressureTransmitterTypeList, value, () => GeneralPressureTransmitterTypeList);
            }
        }

        private SignalType _GeneralPressureTransmitterTypeSelectedItem;

        /// <summary>
        /// The getter copies the cached selection into OutputSignal.Type on every read, while the
        /// setter only stores it. The model is therefore updated when the binding next reads the
        /// property, and a signal built after the set, as in the HART branch, still receives the
        /// type.
        /// </summary>
        public SignalType GeneralPressureTransmitterTypeSelectedItem
        {
            get
            {
                PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
                info.OutputSignal.Type = _GeneralPressureTransmitterTypeSelectedItem;
                return _GeneralPressureTransmitterTypeSelectedItem;
            }
            set
            {
                SetPropertyValue<SignalType>(ref _GeneralPressureTransmitterTypeSelectedItem, value, () => GeneralPressureTransmitterTypeSelectedItem);
            }
        }

        private List<ElectricSignalUnit> _OutputUnitList;

        public List<ElectricSignalUnit> OutputUnitList
        {
            get { return _OutputUnitList; }
            set
            {
                SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputUnitList, value, () => OutputUnitList);
            }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

        /// <summary>
        /// Unlike the signal-type property, this setter writes through: when SetPropertyValue
        /// reports a change, the unit's Name is copied into OutputSignal.Unit.
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            set
            {
                if (SetPropertyValue<ElectricSignalUnit>(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem))
                {
                    PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
                    info.OutputSignal.Unit = _OutputSignalUnitSelectedItem.Name;
                }
            }
        }

        /// <summary>
        /// Set both by OutputSignalTypeSelectedIndexChange and by the sub-type handler; whichever
        /// runs last decides.
        /// </summary>
        private Visibility _IsOutputSignalVisibility;

        public Visibility IsOutputSignalVisibility
        {
            get
            {
                return _IsOutputSignalVisibility;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility);
            }
        }

        /// <summary>
        /// Set to false by each sub-type branch; nothing in this class sets it back to true.
        /// </summary>
        private bool _IsEnable;

        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }

            set
            {
                SetPropertyValue<bool>(ref _IsEnable, value, () => IsEnable);
            }
        }

        /// <summary>
        /// Unit label for the resolution. It follows the output signal unit or the range unit,
        /// depending on the transmitter type ID.
        /// </summary>
        private string _ResolutionUnit;

        public string ResolutionUnit
        {
            get
            {
                return _ResolutionUnit;
            }
            set
            {
                SetPropertyValue<string>(ref _ResolutionUnit, value, () => ResolutionUnit);
            }
        }

        /// <summary>
        /// Taken as-is from the global pressure transmitter accuracy settings at construction.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN { get; set; }


        private List<TransferFunction> _TransferFunctionList;

        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set
            {
                SetPropertyValue<List<TransferFunction>>(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }

        private ObservableCollection<UUTType> _TransmitterTypeList;

        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get
            {
                return _TransmitterTypeList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<UUTType>>(ref _TransmitterTypeList, value, () => TransmitterTypeList);
            }
        }

        private UUTType _SelectedTransmitterType;

        /// <summary>
        /// Reading this overwrites the model's TransmitterType with the cached selection, the same
        /// read-time write-back used for the signal type.
        /// </summary>
        public UUTType SelectedTransmitterType
        {
            get
            {
                PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
                info.TransmitterType = _SelectedTransmitterType;
                return _SelectedTransmitterType;
            }
            set
            {
                SetPropertyValue<UUTType>(ref _SelectedTransmitterType, value, () => SelectedTransmitterType);
            }
        }

        /// <summary>
        /// Re-derives output signal, panel visibilities and resolution unit from the model's
        /// transmitter type ID. An ID outside the four handled here leaves every property
        /// unchanged.
        /// </summary>
        public void UUTSubTypeSelectedIndexChange()
        {
            PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
            //1、选择电动压力/差压变送器时，将输出信号类型自动选择为电信号，将电信号单位自动选择为mA；量程与表体量程单位一致，可编辑；20%-100%给定压力类型参考压力类型，可编辑；传递函数类型根据实际接线情况选择，可编辑； 准确度等级选项和表体等级、准确度类型一致，不可编辑 ；分辨力单位显示为输出信号单位，不可编辑；
            if (info.TransmitterType.UUTTypeID == 10030010)
            {
                // The stored output signal is kept and only its type selection is forced to
                // electric. ResolutionUnit becomes null when the model has no output signal.
                GeneralPressureTransmitterTypeSelectedItem = Cal2.DomainModel.SignalType.ElectricSignal;
                IsOutputSignalVisibility = Visibility.Visible;
                IsOutputVisible = Visibility.Visible;
                IsTransferFunctionVisible = Visibility.Visible;
                IsEnable = false;
                ResolutionUnit = info.OutputSignal?.Unit;
            }
            //2、 选择HART压力/差压变送器时，HART值处理方式选择，百分比、AO、LOOP还是PV，根据选择自动隐藏变送器输出信号，量程自动创建为20%-100%，单位跟随%或者kPa；压力变送器可选择规格类型。
            else if (info.TransmitterType.UUTTypeID == 10030020)
            {
                // Each listed HART choice replaces OutputSignal with a new Signal, discarding the
                // old one. Example: AO or LOOP gives 4 to 20 mA. Any other HARTProcessItem value
                // keeps the current signal.
                if (info.HARTProcessItem == HART.Percent)
                {
                    GeneralPressureTransmitterTypeSelectedItem = Cal2.DomainModel.SignalType.ElectricSignal;
                    info.OutputSignal = new Signal() { LRV = 0, URV = 100, Unit = "%", Type = SignalType.ElectricSignal };
                }
                else if (info.HARTProcessItem == HART.AO || info.HARTProcessItem == HART.LOOP)
                {
                    GeneralPressureTransmitterTypeSelectedItem = Cal2.DomainModel.SignalType.ElectricSignal;
                    info.OutputSignal = new Signal() { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
                }
                else if (info.HARTProcessItem == HART.PV)
                {
                    GeneralPressureTransmitterTypeSelectedItem = Cal2.DomainModel.SignalType.Pressure;
                    // A snapshot of the range at this call, so a later range edit does not update
                    // it; the unit string comes from Range.Unit.ToString(), not from Name.
                    info.OutputSignal = new Signal() { LRV = info.Range.Down.P, URV = info.Range.Up.P, Unit = info.Range.Unit.ToString(), Type = Cal2.DomainModel.SignalType.Pressure };
                }
                IsOutputSignalVisibility = Visibility.Collapsed;
                IsOutputVisible = Visibility.Collapsed;
                IsTransferFunctionVisible = Visibility.Visible;
                IsEnable = false;
                // Read after the switch, so it shows the new signal's unit, for example "%" for
                // Percent.
                ResolutionUnit = info.OutputSignal?.Unit;
            }
            //3、选择HART压力变送器时，HART值处理方式选择，百分比、AO、LOOP还是PV，根据选择自动隐藏变送器输出信号，量程自动创建为20%-100%，单位跟随%或者kPa；压力变送器可选择规格类型。
            //4、选择HART差压变送器时，HART值处理方式选择，百分比、AO、LOOP还是PV，根据选择自动隐藏变送器输出信号，量程自动创建为20%-100%，单位跟随%或者kPa；差压变送器可选择规格类型。
            else  if (info.TransmitterType.UUTTypeID == 10030040 || info.TransmitterType.UUTTypeID == 10030030)
            {
                // These two IDs keep the existing output signal and take the resolution unit from
                // the range unit's Name, which PressureTransmitterPressureUnitSelectedIndexChange
                // also keeps in step.
                GeneralPressureTransmitterTypeSelectedItem = SignalType.Pressure;
                IsOutputSignalVisibility = Visibility.Collapsed;
                IsOutputVisible = Visibility.Collapsed;
                IsTransferFunctionVisible = Visibility.Visible;
                IsEnable = false;
                ResolutionUnit = info.Range.Unit.Name;
            }
        }

        private Visibility _IsTransferFunctionVisible;

        public Visibility IsTransferFunctionVisible
        {
            get
            {
                return _IsTransferFunctionVisible;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _IsTransferFunctionVisible, value, () => IsTransferFunctionVisible);
            }
        }

        private Visibility _IsOutputVisible;

        public Visibility IsOutputVisible
        {
            get { return _IsOutputVisible; }
            set
            {
                SetPropertyValue<Visibility>(ref _IsOutputVisible, value, () => IsOutputVisible);
            }
        }

        /// <summary>
        /// With no selected customer, opens the dialog to create one; otherwise reloads that
        /// customer by NewCustomerID and opens it for editing. Exceptions from the DAO or the
        /// dialog go to ExceptionHelper instead of propagating.
        /// </summary>
        public override void NewOrEditCustomer()
        {
            try
            {
                bool? result = false;
                if (this.CustomerSelectedItem == null)
                {
                    NewCustomerViewModel viewModel = new NewCustomerViewModel(null);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");
       
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewModel);
                    if (result.HasValue && result.Value == true)
                    {
                       
                        // After a successful create, the list is reloaded and its first entry
                        // selected; which customer that is depends on the order
                        // CustomerDAO.GetData returns.
                        CustomerList = (CustomerDAO.GetData()).ToList();
                        CustomerSelectedItem = CustomerList[0];
                      
                    }
                }
                else
                {
                    Customer customer = CustomerDAO.GetDataByCustomerID(this.CustomerSelectedItem.NewCustomerID);
                    NewCustomerViewModel viewModel = new NewCustomerViewModel(customer);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");
                    result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", viewModel);
                    if (result.HasValue && result.Value == true)
                    {
                        // Assigns the freshly loaded object that was handed to the dialog, not the
                        // previous list entry.
                        this.CustomerSelectedItem = customer;
                    }
                }              
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the editor's layout space; a null output signal counts
        /// as non-electric.
        /// </summary>
        public void OutputSignalTypeSelectedIndexChange()
        {
            PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
            if (info.OutputSignal != null && info.OutputSignal.Type == Cal2.DomainModel.SignalType.ElectricSignal)
                IsOutputSignalVisibility = Visibility.Visible;
            else
                IsOutputSignalVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Copies the unit as the setter does, but also sets ResolutionUnit from the model's unit
        /// even when nothing is selected, in which case the previously stored unit is shown.
        /// </summary>
        public void OutputSignalUnitSelectedIndexChange()
        {
            PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
            if (OutputSignalUnitSelectedItem != null)
                info.OutputSignal.Unit = OutputSignalUnitSelectedItem.Name;

            ResolutionUnit = info.OutputSignal.Unit;
        }

        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        /// <summary>
        /// Gates the custom-accuracy command: the range must be non-empty with its upper bound
        /// above its lower, so 0 to 10 passes and 10 to 10 does not.
        /// </summary>
        private bool CanCustom
        {
            get
            {
                PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
                if (info != null && !info.Range.IsEmpty() && info.Range.Up.P > info.Range.Down.P)
                    return true;
                return false;
            }
        }

        private List<AccuracyType> _AccuracyTypeList;

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set
            {
                SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, () => AccuracyTypeList);
            }
        }

        private List<ASMEGradeType> _AccuracyGradeList;

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set
            {
                SetPropertyValue<List<ASMEGradeType>>(ref _AccuracyGradeList, value, () => AccuracyGradeList);
            }
        }

        private Visibility _AccuracyCN;

        public Visibility AccuracyCN
        {
            get
            {
                return _AccuracyCN;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyCN, value, () => AccuracyCN);
            }
        }

        private Visibility _AccuracyOne;

        public Visibility AccuracyOne
        {
            get
            {
                return _AccuracyOne;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyOne, value, () => AccuracyOne);
            }
        }

        private Visibility _AccuracyTwo;

        public Visibility AccuracyTwo
        {
            get
            {
                return _AccuracyTwo;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyTwo, value, () => AccuracyTwo);
            }
        }

        private Visibility _AccuracyThree;

        public Visibility AccuracyThree
        {
            get
            {
                return _AccuracyThree;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyThree, value, () => AccuracyThree);
            }
        }

        /// <summary>
        /// Set to true in the constructor and not changed elsewhere in this class.
        /// </summary>
        private bool _IsEnableCustom;

        public bool IsEnableCustom
        {
            get
            {
                return _IsEnableCustom;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsEnableCustom, value, () => IsEnableCustom);
            }
        }


        /// <summary>
        /// A type that is Unknow or not in AccuracyTypeList falls back to the first entry;
        /// otherwise the list entry with the same TypeID replaces it. Each of the four handled
        /// types then shows exactly one accuracy panel, and any other type leaves all four
        /// visibilities as they were.
        /// </summary>
        public void SelectedIndexChange()
        {
            PressureTransmitterInfo pgi = UUT as PressureTransmitterInfo;
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList[0];
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyThree = AccuracyTwo = AccuracyCN = Visibility.Collapsed;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // Grade is normalised the same way, but only while the Grade type is chosen; other
                // types leave Grade untouched.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList[0];
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();

                AccuracyThree = Visibility.Collapsed;
                AccuracyOne = AccuracyCN = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
            }
            //如果是选择的准确度等级
            else if (pgi.Accuracy.Type == AccuracyType.VerificationLevel)
            {
                AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyCN = Visibility.Visible;
            }


        }
        private void NewCustomAccuracyMethod()
        {
            string windowTitle = string.Empty;
            if (UUT.IsNew)
                windowTitle = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                windowTitle = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            
        }



        /// <summary>
        /// Base checks run first. It then requires a UUT type with a nonzero ID, a valid range and
        /// accuracy, a positive non-NaN resolution and an output signal. Only on success is
        /// ResolutionStr rebuilt, using the current culture's number format: a resolution of 0.01
        /// yields "0.01" followed by the range unit's string form.
        /// </summary>
        public override bool Validation()
        {
            if (!base.Validation())//对基类的东西验证
                return false;
            PressureTransmitterInfo pgi = UUT as PressureTransmitterInfo;
            if (pgi.UUTType != null && pgi.UUTType.UUTTypeID != 0 && pgi.Range.IsValidRange() && pgi.Accuracy.IsValidAccuracy() && !double.IsNaN(pgi.Resolution) && pgi.Resolution > 0 && pgi.OutputSignal != null)
            {
            }
            else
                return false;

            pgi.ResolutionStr = pgi.Resolution.ToString() + pgi.Range.Unit.ToString();

            return true;
        }


        /// <summary>
        /// Checks Custom accuracy only, and only the outer bounds: the segments' smallest RangeMin
        /// and largest RangeMax must equal the range ends exactly as doubles. Example: range 0 to
        /// 10 passes with segments 0–4 and 4–10, but fails with 0–4 and 5–9 because the maximum is
        /// 9.
        /// </summary>
        protected override bool CustomAccuracyValidation()
        {
            PressureTransmitterInfo udi = UUT as PressureTransmitterInfo;
            if (udi.Accuracy.Type == AccuracyType.Custom)
            {
                if (udi.Accuracy.SegmentAccuracy == null || udi.Accuracy.SegmentAccuracy.AccuracyItems.Count == 0 || udi.Range.Down.P != udi.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) || udi.Range.Up.P != udi.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only these two IDs tie ResolutionUnit to the range unit; the other types take it from
        /// the output signal.
        /// </summary>
        public void PressureTransmitterPressureUnitSelectedIndexChange()
        {
            PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
            if (info.TransmitterType.UUTTypeID == 10030030 || info.TransmitterType.UUTTypeID == 10030040)
            {
                ResolutionUnit = info.Range.Unit.Name;
            }
        }

        /// <summary>
        /// For the same two IDs, derives Resolution from the range endpoint with the larger
        /// magnitude; an empty range leaves Resolution as it was.
        /// </summary>
        public void RangeTextChange()
        {
            PressureTransmitterInfo info = UUT as PressureTransmitterInfo;
            if (info.TransmitterType.UUTTypeID == 10030030 || info.TransmitterType.UUTTypeID == 10030040)
            {
                if (!info.Range.IsEmpty())
                {
                    //如果坏点是第一五位有效数字，测由最大值的位数决定保留几位小数
                    int digits = DataLengthRound.GetDigits ( (Math.Abs(info.Range.Down.P) < Math.Abs(info.Range.Up.P) ? info.Range.Up.P : info.Range.Down.P), 5);

                    // One unit in the last kept decimal place: a digits result of 3 gives 1 / 10^3
                    // = 0.001.
                    info.Resolution = (1 / Math.Pow(10, digits));
                }                   
            }
        }

    }
}
