/*
 * Backs a confirmation dialog for the device details that the parent test program's auto readers
 * recognize. The constructor hooks each reader, starts recognition on all of them and, once every
 * task is done, calls UpdateStatus to merge the joined readers' results into one shared range,
 * profile, consignation number and customer. Edits the user makes to those shared fields flow back
 * to every reader whose IsJoinCalibration is set, and a range change also recomputes resolution
 * and a calibration profile. IsInitialized and _IsUpdateStatus keep setters from echoing the
 * merge's own writes back to the readers, and a list of common ranges is loaded from a file at
 * start and written back on close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;
using System.IO;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// Does no recognizing itself: each reader in TestProgramViewModel.AutoReaderVmList does that,
    /// and this view model only gathers and redistributes their results.
    /// </summary>
    public class AutoRecognizeDutInfoDetailViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition through the Import attribute; NewOrEditCustomer uses it to
        /// show the customer dialog.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Marker that UpdateStatus uses for a joined reader with no recognized info or no valid
        /// range, so such readers can be counted apart from real values; a real consignation number
        /// or customer equal to this text is treated as missing too.
        /// </summary>
        private string _EmptyInfo = "Empty";//空信息
        /// <summary>
        /// File read by InitializeCommonPressureRanges at construction and overwritten by
        /// SaveCommonPressureRangesConfigFile when the window closes.
        /// </summary>
        private readonly string CommonPressureRangesConfigFile = Cal2FileSystem.Instance.CommonPressureRangesConfigFile;//客户自定义的常用量程

        /// <summary>
        /// Continue drops the last entry when an insert pushes the count past this value, so the
        /// list never grows past it through Continue; a loaded list that is already longer is kept
        /// from growing but is not cut.
        /// </summary>
        private readonly uint _CommonPressureRangesMaxCount = 30;//常用量程最大数量

        private PressureTestProgramBaseViewModel _TestProgramViewModel;

        /// <summary>
        /// 识别界面类型是否状态处理中
        /// </summary>
        private bool _IsUpdateStatus = false;

        /// <summary>
        /// 识别出来的量程
        /// </summary>
        private PressureRange _Range = PressureRange.Empty;
        #region Properties

        /// <summary>
        /// Order matters: TestProgramViewModel must be set before StartRecognize walks its readers,
        /// and IsInitialized stays true so that setter-triggered handlers return early until the
        /// recognition tasks finish.
        /// </summary>
        public AutoRecognizeDutInfoDetailViewModel(PressureTestProgramBaseViewModel testProgramBaseViewModel)
        {
            IsInitialized = true;
            Title = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_RECOGNIZEANDCONFIRM");
            CheckBoxSaveToDatabaeText = LanguageHelper.Instance.GetString("LANG_BUTTON_SAVE", "LANG_MODULE_TESTPROGRAME_UUTINFORMATION");
            ContinueCommand = new DelegateCommand(Continue);
            ReRecognizeCommand = new DelegateCommand(ReRecognize);
            EditPressureRangeCommand = new DelegateCommand(EditPressureRange);
            CommonPressureRangesSelectedCommand = new DelegateCommand<PressureRange>(CommonPressureRangesSelected);
            EditUUTProfileCommand = new DelegateCommand(EditUUTProfile);
            OnWindowClosedCommand = new DelegateCommand(OnWindowClosed);
            OnRangeDownLostFocusCommand = new DelegateCommand(OnRangeDownLostFocus);
            OnRangeUpLostFocusCommand = new DelegateCommand(OnRangeUpLostFocus);
            NewOrEditCustomerCommand = new DelegateCommand(NewOrEditCustomer);
            TestProgramViewModel = testProgramBaseViewModel;
            PressureUnitList = new ObservableCollection<Unit>(Unit.GetPressureUnits());
            // Built before recognition starts, because Continue and CommonPressureRangesSelected
            // work on CommonPressureRanges.
            InitializeCommonPressureRanges();            
            // Customer names offered for selection; reloaded whenever a reader's recognized info
            // changes and after the customer dialog confirms.
            CustomerList = CustomerDAO.GetData().ToList();
            StartRecognize();
            // The default of true is overridden only when the settings file holds a value, and any
            // value other than "1" turns saving off.
            string isSaveSetting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsSaveRecongizedUUTToDatabase");
            if (!string.IsNullOrEmpty(isSaveSetting))
            {
                IsSaveToDatabase = isSaveSetting == "1";
            }
        }
        #region 修复向导界面不显示量程
        /// <summary>
        /// Uses the saved ranges when the file yields at least one entry, otherwise a built-in list
        /// of fourteen MPa ranges that all start at zero. The collection is assigned through
        /// DispatcherInvoke, as are the later changes to it in Continue and
        /// CommonPressureRangesSelected.
        /// </summary>
        private void InitializeCommonPressureRanges()
        {
            List<PressureRange> tmpPressureRanges;
            IEnumerable<PressureRange> commonPressureRanges;
            if (LoadCommonPressureRangesFromConfigFile(out commonPressureRanges))
            {
                tmpPressureRanges = new List<PressureRange>(commonPressureRanges);
            }
            else
            {
                tmpPressureRanges = new List<PressureRange>()
                {
                    new PressureRange(0,2.5,PressureUnit.MPa),
                    new PressureRange(0,1,PressureUnit.MPa),
                    new PressureRange(0,1.6,PressureUnit.MPa),
                    new PressureRange(0,4,PressureUnit.MPa),
                    new PressureRange(0,6,PressureUnit.MPa),
                    new PressureRange(0,0.1,PressureUnit.MPa),
                    new PressureRange(0,0.16,PressureUnit.MPa),
                    new PressureRange(0,0.25,PressureUnit.MPa),
                    new PressureRange(0,0.4,PressureUnit.MPa),
                    new PressureRange(0,0.6,PressureUnit.MPa),
                    new PressureRange(0,10,PressureUnit.MPa),
                    new PressureRange(0,16,PressureUnit.MPa),
                    new PressureRange(0,25,PressureUnit.MPa),
                    new PressureRange(0,60,PressureUnit.MPa),
                };
            }

            DispatcherInvoke(() =>
            {
                CommonPressureRanges = new ObservableCollection<PressureRange>(tmpPressureRanges);
            });
        }
        #endregion
        /// <summary>
        /// 初始化。记载界面，开始识别
        /// </summary>
        /// <param name="isReRecognize">是否重新识别.true-重新识别</param>
        private void StartRecognize(bool isReRecognize = false)
        {


            // The first call subscribes this view model to each reader's change events and turns
            // crop images on. A re-recognize call only clears each reader's earlier result, so the
            // handlers are never attached twice. Each reader's recognition task is collected, and
            // UpdateStatus runs once after all of them end.
            HasEmptyDutInfo = true;
            List<Task> autoReaderTasks = new List<Task>();
            foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
            {
                // Every reader starts marked complete; UpdatePressureRange and UpdateStatus later
                // call CheckDutInfoComplete to recompute the flag.
                autoReaderVM.IsDutInfoComplete = true;
                if (isReRecognize)
                {
                    autoReaderVM.ClearRecognizedDutInfo();
                }
                else
                {
                    autoReaderVM.OnRecognizedDutInfoChanged += AutoReader_OnRecognizeDutInfoChanged;
                    autoReaderVM.OnIsJoinCalibrationChanged += AutoReader_OnIsJoinCalibrationChanged;
                    autoReaderVM.IsShowCropImage = true;
                }
                autoReaderTasks.Add(autoReaderVM.StartRecognizingDutInfo());

            }

            // ContinueWhenAll is given no continuation options, so the merge runs whether the
            // tasks completed, faulted or were cancelled.
            Task.Factory.ContinueWhenAll(autoReaderTasks.ToArray(), (results) =>
            {
                UpdateStatus();
                // Cleared only after the first merge, so the merge's writes to ConsignationNo and
                // CustomerText are not pushed back to the readers; until here
                // OnPressureRangeChanged, OnConsignationNoChanged and OnCustomerTextChanged all
                // return at once.
                this.IsInitialized = false;
            });
        }
        

        /// <summary>
        /// Each command is created once in the constructor and calls one private handler below.
        /// </summary>
        public IDelegateCommand ContinueCommand { get; private set; }
        public IDelegateCommand ReRecognizeCommand { get; private set; }

        public IDelegateCommand EditPressureRangeCommand { get; private set; }

        public IDelegateCommand CommonPressureRangesSelectedCommand { get; private set; }

        public IDelegateCommand EditUUTProfileCommand { get; private set; }

        public IDelegateCommand OnWindowClosedCommand { get; private set; }

        public IDelegateCommand OnRangeDownLostFocusCommand { get; private set; }

        public IDelegateCommand OnRangeUpLostFocusCommand { get; private set; }

        public IDelegateCommand NewOrEditCustomerCommand { get; private set; }

        private bool _IsInitialized = true;
        /// <summary>
        /// True while a recognition pass runs; the change handlers test it and do nothing while it
        /// is set.
        /// </summary>
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            set { SetPropertyValue(ref _IsInitialized, value, "IsInitialized"); }
        }

        /// <summary>
        /// Plain properties filled once from localized strings in the constructor.
        /// </summary>
        public string Title { get; set; }
        public string CheckBoxSaveToDatabaeText { get; set; }

        public PressureTestProgramBaseViewModel TestProgramViewModel
        {
            get { return _TestProgramViewModel; }
            set
            {
                SetPropertyValue(ref _TestProgramViewModel, value, "TestProgramViewModel");
            }
        }

        private string _RangeUp = string.Empty;
        /// <summary>
        /// User edits go to OnPressureRangeChanged only when SetPropertyValue reports a change and
        /// UpdateStatus is not the one writing the value.
        /// </summary>
        public string RangeUp
        {
            get { return _RangeUp; }
            set
            {
                if (SetPropertyValue(ref _RangeUp, value, "RangeUp"))
                {
                    if (!_IsUpdateStatus)
                    {
                        OnPressureRangeChanged();
                    }
                }
            }
        }

        private string _RangeDown = string.Empty;
        /// <summary>
        /// Same guard as RangeUp; the text is parsed as a double only when a range is built.
        /// </summary>
        public string RangeDown
        {
            get { return _RangeDown; }
            set
            {
                if (SetPropertyValue(ref _RangeDown, value, "RangeDown"))
                {
                    if (!_IsUpdateStatus)
                    {
                        OnPressureRangeChanged();
                    }
                }
            }
        }

        private Unit _RangeUnit = Unit.Empty;
        /// <summary>
        /// Unit.Empty means no unit is chosen, and every range-building path refuses to build a
        /// range while it is set.
        /// </summary>
        public Unit RangeUnit
        {
            get { return _RangeUnit; }
            set
            {
                if (SetPropertyValue(ref _RangeUnit, value, "RangeUnit"))
                {
                    if (!_IsUpdateStatus)
                    {
                        OnPressureRangeChanged();
                    }
                }
            }
        }

        private CalibrationProfileBase _UUTProfile;
        /// <summary>
        /// Keeps SetPointsStr in step: a null profile clears it, otherwise it becomes the profile's
        /// points joined by a comma and a space.
        /// </summary>
        public CalibrationProfileBase UUTProfile
        {
            get { return _UUTProfile; }
            set
            {
                if (SetPropertyValue(ref _UUTProfile, value, "UUTProfile"))
                {
                    if (_UUTProfile == null)
                    {
                        SetPointsStr = string.Empty;
                    }
                    else
                    {
                        SetPointsStr = string.Join(", ", _UUTProfile.Points);
                    }
                }
            }
        }

        private ObservableCollection<Unit> _PressureUnitList;
        public ObservableCollection<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set
            {
                SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList");
            }
        }

        private ObservableCollection<PressureRange> _CommonPressureRanges;
        /// <summary>
        /// Kept in most-recently-used order: Continue and CommonPressureRangesSelected both put
        /// their range at index 0.
        /// </summary>
        public ObservableCollection<PressureRange> CommonPressureRanges
        {
            get { return _CommonPressureRanges; }
            set
            {
                SetPropertyValue(ref _CommonPressureRanges, value, "CommonPressureRanges");
            }
        }

        private bool _IsShowCommonPressureRanges = false;
        /// <summary>
        /// Toggled by EditPressureRange, closed after a selection, and set by UpdateStatus, which
        /// opens it when the joined readers all have info but disagree on the range.
        /// </summary>
        public bool IsShowCommonPressureRanges
        {
            get { return _IsShowCommonPressureRanges; }
            set { SetPropertyValue(ref _IsShowCommonPressureRanges, value, "IsShowCommonPressureRanges"); }
        }

        private string _SetPointsStr = string.Empty;
        public string SetPointsStr
        {
            get { return _SetPointsStr; }
            set { SetPropertyValue(ref _SetPointsStr, value, "SetPointsStr"); }
        }

        /// <summary>
        /// Defaults to true, is replaced by the saved setting in the constructor, and is written
        /// back by Continue.
        /// </summary>
        private bool _IsSaveToDatabase = true;
        public bool IsSaveToDatabase
        {
            get { return _IsSaveToDatabase; }
            set { SetPropertyValue(ref _IsSaveToDatabase, value, "IsSaveToDatabase"); }
        }

        private bool _CanStartCalibration = false;
        /// <summary>
        /// Only UpdateStatus sets this true, when all joined readers share one valid range and
        /// every one of them reports complete info.
        /// </summary>
        public bool CanStartCalibration
        {
            get { return _CanStartCalibration; }
            set { SetPropertyValue(ref _CanStartCalibration, value, "CanStartCalibration"); }
        }

        private string _ConsignationNo;
        /// <summary>
        /// Unlike the range and customer setters, this one does not test _IsUpdateStatus, so after
        /// the first merge a value written by UpdateStatus is copied to the joined readers as well.
        /// </summary>
        public string ConsignationNo
        {
            get { return _ConsignationNo; }
            set
            {
                if (SetPropertyValue(ref _ConsignationNo, value, "ConsignationNo"))
                {
                    OnConsignationNoChanged();
                }
            }
        }

        private List<Customer> _CustomerList;
        public List<Customer> CustomerList
        {
            get { return _CustomerList; }
            set { SetPropertyValue(ref _CustomerList, value, "CustomerList"); }
        }

        private string _CustomerText;
        /// <summary>
        /// Typed or merged customer name; a change is copied as plain text to the joined readers,
        /// and the database record is resolved only in OnWindowClosed or NewOrEditCustomer.
        /// </summary>
        public string CustomerText
        {
            get { return _CustomerText; }
            set
            {
                if (SetPropertyValue(ref _CustomerText, value, "CustomerText"))
                {
                    if (!_IsUpdateStatus)
                    {
                        OnCustomerTextChanged();
                    }
                }
            }
        }

        private bool _HasEmptyDutInfo = true;
        /// <summary>
        /// True when any joined reader has no recognized info at all; it starts true and
        /// StartRecognize sets it back to true on each pass.
        /// </summary>
        public bool HasEmptyDutInfo
        {
            get { return _HasEmptyDutInfo; }
            set { SetPropertyValue(ref _HasEmptyDutInfo, value, "HasEmptyDutInfo"); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// 重新识别
        /// </summary>
        private void ReRecognize()
        {
            // Raising IsInitialized again blocks the change handlers until the new pass has been
            // merged.
            IsInitialized = true;
            StartRecognize(true);
        }

        /// <summary>
        /// 继续：保存当前量程到常用量程，保存设置并关闭
        /// </summary>
        private void Continue()
        {
            // Only a range whose texts parse, whose unit is set and which is valid is added, and
            // only when it is not already in the list. For example, with 30 entries, adding 0–5
            // MPa gives 31 and the last entry is removed.
            DispatcherInvoke(() =>
            {
                double rangeDown;
                double rangeUp;
                if (double.TryParse(RangeDown, out rangeDown)
                    && double.TryParse(RangeUp, out rangeUp)
                    && RangeUnit != Unit.Empty)
                {
                    var pressureRange = new PressureRange(rangeDown, rangeUp, RangeUnit);
                    if (pressureRange.IsValidRange() && !CommonPressureRanges.Contains(pressureRange))
                    {
                        CommonPressureRanges.Insert(0, pressureRange);
                        if (CommonPressureRanges.Count > _CommonPressureRangesMaxCount)
                        {
                            CommonPressureRanges.RemoveAt(CommonPressureRanges.Count - 1);
                        }
                    }
                }
            });
            // Persists the checkbox as "1" or "0", the form the constructor reads back; the common
            // ranges themselves are saved in OnWindowClosed.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsSaveRecongizedUUTToDatabase", IsSaveToDatabase ? "1" : "0");
            // Asks the owning view to close with a positive result.
            RaiseCloseRequest(true);
        }

        private void EditPressureRange()
        {
            IsShowCommonPressureRanges = !IsShowCommonPressureRanges;
        }

        /// <summary>
        /// Repairs the lower bound when focus leaves. Empty text is refilled from _Range when it is
        /// valid and otherwise stays empty; unparseable text is replaced with _Range's lower value,
        /// or cleared when _Range is not valid. For example, with _Range 0–2.5 MPa, typing "abc"
        /// gives "0". Parseable text is left as typed, and a refill goes through the setter, so it
        /// can reach OnPressureRangeChanged.
        /// </summary>
        private void OnRangeDownLostFocus()
        {
            double rangeDown;
            if (string.IsNullOrEmpty(RangeDown))
            {
                if (_Range.IsValidRange())
                {
                    RangeDown = _Range.Down.P.ToString();
                }
            }
            else if (!double.TryParse(RangeDown, out rangeDown))
            {
                if (_Range.IsValidRange())
                {
                    RangeDown = _Range.Down.P.ToString();
                }
                else
                {
                    RangeDown = string.Empty;
                }
            }
        }

        /// <summary>
        /// Same repair for the upper bound: with _Range 0–2.5 MPa, an empty or unparseable upper
        /// value becomes "2.5".
        /// </summary>
        private void OnRangeUpLostFocus()
        {
            double rangeUp;
            if (string.IsNullOrEmpty(RangeUp))
            {
                if (_Range.IsValidRange())
                {
                    RangeUp = _Range.Up.P.ToString();
                }
            }
            else if (!double.TryParse(RangeUp, out rangeUp))
            {
                if (_Range.IsValidRange())
                {
                    RangeUp = _Range.Up.P.ToString();
                }
                else
                {
                    RangeUp = string.Empty;
                }
            }
        }

        /// <summary>
        /// 选择常用量程
        /// </summary>
        private void CommonPressureRangesSelected(PressureRange pressureRange)
        {
            // Moves the chosen range to the front of the list, applies it to the joined readers
            // and merges again with the default updatePressureRange, so the text boxes show the
            // readers' new common range. A range that is not in the list is still applied but is
            // not added.
            IsShowCommonPressureRanges = false;
            DispatcherInvoke(() =>
            {
                if (CommonPressureRanges.Contains(pressureRange))
                {
                    CommonPressureRanges.Remove(pressureRange);
                    CommonPressureRanges.Insert(0, pressureRange);
                }
            });
            UpdatePressureRange(pressureRange);
            UpdateStatus();
        }

        /// <summary>
        /// 编辑检定方案
        /// </summary>
        private void EditUUTProfile()
        {
            // Uses the first joined reader whose recognized profile text matches the shown profile
            // to build the profile helper. When the helper reports IsOK, the edited profile is
            // given to every joined reader, including those whose own profile text differed.
            if (UUTProfile != null)
            {
                var joinedAutoReaderVM = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.IsJoinCalibration && t.RecognizedUUTInfo?.DUTProfile?.ToString() == UUTProfile.ToString());
                if (joinedAutoReaderVM != null)
                {
                    // The helper gets that reader's info converted to a UUT together with the
                    // current profile, and its IsOK and Profile are read straight after
                    // construction.
                    var profileHelper = new UUTCalProfileHelper(joinedAutoReaderVM.RecognizedUUTInfo.ConvertToUUT(), UUTProfile, true, false, true, this.MyViewWindow, "");
                    if (profileHelper.IsOK)
                    {
                        UUTProfile = profileHelper.Profile;
                        foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
                        {
                            if (autoReaderVM.IsJoinCalibration)
                            {
                                autoReaderVM.UpdateCalProfile(profileHelper.Profile);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Reloads the customer list before merging again, so the list matches the database each
        /// time a reader's result changes.
        /// </summary>
        private void AutoReader_OnRecognizeDutInfoChanged(object sender, EventArgs e)
        {
            CustomerList = CustomerDAO.GetData().ToList();
            UpdateStatus();
        }
        /// <summary>
        /// A reader joining or leaving calibration changes which results are merged, so the shared
        /// fields are rebuilt.
        /// </summary>
        private void AutoReader_OnIsJoinCalibrationChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }
        #endregion Events

        #region Method
        /// <summary>
        /// 当量程设置改变
        /// </summary>
        private void OnPressureRangeChanged()
        {
            // Acts only after the first merge, and only when both texts parse and a unit is
            // chosen; for example, "0" with an empty upper bound does nothing yet. It passes false
            // to UpdateStatus so the merge does not overwrite the text boxes the user is editing.
            if (IsInitialized)
            {
                return;
            }
            double rangeDown;
            double rangeUp;
            if (double.TryParse(RangeDown, out rangeDown)
                && double.TryParse(RangeUp, out rangeUp)
                && RangeUnit != Unit.Empty)
            {
                var pressureRange = new PressureRange(rangeDown, rangeUp, RangeUnit);
                UpdatePressureRange(pressureRange);
                UpdateStatus(false);
            }
        }

        /// <summary>
        /// 当委托单号改变
        /// </summary>
        private void OnConsignationNoChanged()
        {
            // Copies the number to every joined reader that has recognized info; readers without
            // info are skipped.
            if (IsInitialized)
            {
                return;
            }
            foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
            {
                if (autoReaderVM.IsJoinCalibration && autoReaderVM.RecognizedUUTInfo != null)
                {
                    autoReaderVM.RecognizedUUTInfo.ConsignationNo = ConsignationNo;
                }
            }
        }

        private void OnCustomerTextChanged()
        {
            // Copies only the name text; the customer object and NewCustomerID are set later, in
            // OnWindowClosed.
            if (IsInitialized)
            {
                return;
            }
            foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
            {
                if (autoReaderVM.IsJoinCalibration && autoReaderVM.RecognizedUUTInfo != null)
                {
                    autoReaderVM.RecognizedUUTInfo.Customer = CustomerText;
                }
            }
        }

        /// <summary>
        /// Resolves the customer record for CustomerText, creating one if needed, and stamps its
        /// object, name and NewCustomerID on the joined readers. It then detaches every reader from
        /// the handlers added in StartRecognize, turns crop images off and saves a snapshot of the
        /// common-range list.
        /// </summary>
        private void OnWindowClosed()
        {
            Customer cur = SaveCustomer();
            foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
            {
                if (autoReaderVM.IsJoinCalibration && cur != null && autoReaderVM.RecognizedUUTInfo != null)
                {
                    autoReaderVM.RecognizedUUTInfo.CustomerObject = cur;
                    autoReaderVM.RecognizedUUTInfo.Customer = cur.Name;
                    autoReaderVM.RecognizedUUTInfo.NewCustomerID = cur.NewCustomerID;
                }
                autoReaderVM.OnRecognizedDutInfoChanged -= AutoReader_OnRecognizeDutInfoChanged;
                autoReaderVM.OnIsJoinCalibrationChanged -= AutoReader_OnIsJoinCalibrationChanged;
                autoReaderVM.IsShowCropImage = false;
            }
            var tmpCommonPressureRanges = new List<PressureRange>(CommonPressureRanges);
            SaveCommonPressureRangesConfigFile(tmpCommonPressureRanges);
        }

        /// <summary>
        /// 在设置量程后，移动鼠标会更新量程
        /// </summary>   
        #region 修复向导界面不显示量程
        private void UpdatePressureRange(PressureRange pressureRange)
        {
            if (pressureRange.IsValidRange())
            {
                // Kept as the fallback that the lost-focus handlers restore from.
                _Range = pressureRange;
                PressureGaugeInfo jp = null;
                foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
                {
                    if (autoReaderVM.IsJoinCalibration)
                    {
                        var pressureUUTInfo = autoReaderVM.RecognizedUUTInfo as PressureGaugeInfo;
                        if (pressureUUTInfo != null)
                        {
                            //清除弹簧管压力表的倍率
                            if (!GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier)
                            {
                                // With multipliers disabled, the dial gauge's multiplier fields
                                // are cleared and the factor set to 1, so the new range stands as
                                // entered.
                                var dpgUUTInfo = autoReaderVM.RecognizedUUTInfo as DialPressureGaugeInfo;
                                if (dpgUUTInfo != null)
                                {
                                    dpgUUTInfo.RangeDownNoMultiplier = null;
                                    dpgUUTInfo.RangeUpNoMultiplier = null;
                                    dpgUUTInfo.ResolutionNoMultiplier = null;
                                    dpgUUTInfo.ScaleMultiplier = 1;
                                }
                            }
                            pressureUUTInfo.Range = pressureRange;
                            autoReaderVM.CheckDutInfoComplete();
                            // jp keeps the first joined pressure reader that is complete after
                            // taking the new range; its info drives profile generation below.
                            if (jp == null && autoReaderVM.IsDutInfoComplete)
                            {
                                jp = pressureUUTInfo;
                            }

                            Dictionary<string, double> defaultResolutionDic;
                            // The default resolution depends on the span and on the reader's
                            // full-scale accuracy percentage; for example, 0–2.5 MPa gives a span
                            // of 2.5, and Math.Abs keeps a reversed range positive. The first
                            // entry's value is used, and a null or empty dictionary leaves
                            // Resolution unchanged.
                            defaultResolutionDic = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(
                                Math.Abs(pressureRange.Up.P - pressureRange.Down.P), pressureUUTInfo.Accuracy.FSPercent);
                            if (defaultResolutionDic?.Count > 0)
                            {
                                pressureUUTInfo.Resolution = defaultResolutionDic.FirstOrDefault().Value;
                            }
                        }
                    }
                }
                // No profile is generated when no joined reader became complete; otherwise the
                // generated profile goes to every reader in the list, joined or not.
                if (jp != null)
                {                   
                    CalibrationProfileBase profileTemp=new UUTCalProfileHelper(jp.ConvertToUUT(), null, false, true, true, this.MyViewWindow, "").Profile;
                    if (profileTemp != null)
                    {
                        foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
                        {
                            autoReaderVM.UpdateCalProfile(profileTemp);
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 新建客户
        /// </summary>
        private void NewOrEditCustomer()
        {
            // Opens the customer dialog on the customer whose name equals CustomerText, or on a
            // new customer with that name. If the dialog returns true, the list is reloaded,
            // CustomerText takes the possibly renamed name, which flows to the readers through
            // OnCustomerTextChanged, and the object is attached to the joined readers. Exceptions
            // go to ExceptionHelper.
            try
            {
                bool? ret = false;
                Customer cus = CustomerList.Where(t => t.Name == CustomerText).FirstOrDefault();
                if (cus == null)
                {
                    cus = new Customer();
                    cus.Name = CustomerText;
                }
                var ncViewModel = new NewCustomerViewModel(cus);
                ret = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", ncViewModel, this.MyViewWindow);
                // A null dialog result is treated the same as a cancel.
                if (ret != null && ret.Value)
                {
                    CustomerList = CustomerDAO.GetData().ToList();
                    CustomerText = cus.Name;
                    foreach (var autoReaderVM in TestProgramViewModel.AutoReaderVmList)
                    {
                        if (autoReaderVM.IsJoinCalibration && autoReaderVM.RecognizedUUTInfo != null)
                        {
                            autoReaderVM.RecognizedUUTInfo.CustomerObject = cus;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private Customer SaveCustomer()
        {
            // Returns null for empty text. A name not found in the database is saved by running
            // the customer view model's OK command without showing any dialog, and is then read
            // back by name.
            if (!string.IsNullOrEmpty(CustomerText))
            {
                var cur = CustomerDAO.GetDataByCustomerName(CustomerText);
                if (cur == null)
                {
                    Customer cus = new Customer();
                    cus.Name = CustomerText;
                    NewCustomerViewModel ncViewModel = new NewCustomerViewModel(cus);
                    ncViewModel.OKCommand.Execute(null);
                    cur = CustomerDAO.GetDataByCustomerName(CustomerText);
                }
                return cur;
            }
            else
            {
                return null;
            }
        }

        #region Method
        /// <summary>
        /// 更新状态
        /// </summary>
        private void UpdateStatus(bool updatePressureRange = true)
        {
            // Counts the joined readers' range texts, putting missing info or an invalid range
            // under _EmptyInfo, counts their profile texts, and collects the distinct consignation
            // numbers and customers. A shared range is adopted only when there is exactly one key
            // and it is not the marker. _IsUpdateStatus blocks the setters from calling back into
            // the readers, and the finally clears it even when an exception is thrown.
            _IsUpdateStatus = true;
            try
            {
                // A deferred query: each use below re-reads IsJoinCalibration on every reader.
                var joinedAutoReaderVM = TestProgramViewModel.AutoReaderVmList.Where(t => t.IsJoinCalibration);

                // For example, two readers at 0–1 MPa and one without info give two keys, so no
                // shared range is adopted.
                Dictionary<string, int> pressureRange2Count = new Dictionary<string, int>();
                Dictionary<string, int> uutProfile2Count = new Dictionary<string, int>();
                List<string> consignationNos = new List<string>();
                List<string> customers = new List<string>();
                foreach (var item in joinedAutoReaderVM)
                {
                    var uutInfo = item.RecognizedUUTInfo as PressureGaugeInfo;
                    if (uutInfo != null && uutInfo.Range.IsValidRange())
                    {
                        string rangeStr = uutInfo.Range.ToString();
                        if (pressureRange2Count.ContainsKey(rangeStr))
                        {
                            pressureRange2Count[rangeStr]++;
                        }
                        else
                        {
                            pressureRange2Count[rangeStr] = 1;
                        }
                    }
                    else
                    {
                        if (pressureRange2Count.ContainsKey(_EmptyInfo))
                        {
                            pressureRange2Count[_EmptyInfo]++;
                        }
                        else
                        {
                            pressureRange2Count.Add(_EmptyInfo, 1);
                        }
                    }

                    if (item.RecognizedUUTInfo?.DUTProfile != null)
                    {
                        string profileStr = item.RecognizedUUTInfo.DUTProfile.ToString();
                        if (uutProfile2Count.ContainsKey(profileStr))
                        {
                            uutProfile2Count[profileStr]++;
                        }
                        else
                        {
                            uutProfile2Count.Add(profileStr, 1);
                        }
                    }


                    if (item.RecognizedUUTInfo != null)
                    {
                        if (!consignationNos.Contains(item.RecognizedUUTInfo.ConsignationNo))
                        {
                            consignationNos.Add(item.RecognizedUUTInfo.ConsignationNo);
                        }
                        if (!customers.Contains(item.RecognizedUUTInfo?.Customer))
                        {
                            customers.Add(item.RecognizedUUTInfo.Customer);
                        }
                    }
                    else
                    {
                        if (!consignationNos.Contains(_EmptyInfo))
                        {
                            consignationNos.Add(_EmptyInfo);
                        }
                        if (!customers.Contains(_EmptyInfo))
                        {
                            customers.Add(_EmptyInfo);
                        }
                    }
                }

                // Computed before the branch because the else branch uses it to decide whether to
                // offer the common ranges.
                HasEmptyDutInfo = joinedAutoReaderVM.Any(t => t.RecognizedUUTInfo == null);

                // With no joined readers the dictionary is empty, so the else branch clears
                // everything.
                if (pressureRange2Count?.Count == 1 && !pressureRange2Count.ContainsKey(_EmptyInfo))
                {
                    IsShowCommonPressureRanges = false;
                    // 当用户信息，都完整的时候，才可能开始检定
                    CanStartCalibration = joinedAutoReaderVM.All(t => { t.CheckDutInfoComplete(); return t.IsDutInfoComplete; });

                    if (updatePressureRange)
                    {
                        // A single non-marker key means every joined reader holds valid
                        // PressureGaugeInfo with that range, so the first one stands for all of
                        // them.
                        PressureGaugeInfo pressureDutInfo = joinedAutoReaderVM.ToList()[0].RecognizedUUTInfo as PressureGaugeInfo;
                        //量程范围文本框控件被设置值
                        RangeDown = pressureDutInfo.Range.Down.P.ToString();
                        RangeUp = pressureDutInfo.Range.Up.P.ToString();
                        RangeUnit = pressureDutInfo.Range.Unit;
                        _Range = pressureDutInfo.Range;
                    }
                    double rangeDown;
                    double rangeUp;
                    // The text boxes are parsed again so that, when updatePressureRange is false,
                    // the user's typed values decide whether a profile is chosen.
                    if (double.TryParse(RangeDown, out rangeDown)
                        && double.TryParse(RangeUp, out rangeUp)
                        && RangeUnit != Unit.Empty)
                    {
                        var pressureRange = new PressureRange(rangeDown, rangeUp, RangeUnit);
                        if (pressureRange.IsValidRange() && uutProfile2Count.Count > 0)
                        {
                            // Picks the most frequent profile text; because only a strictly
                            // greater left count wins, a tie keeps the later entry.
                            var maxUUTProfileStr = uutProfile2Count.Aggregate((x, y) => (x.Value > y.Value) ? x : y);
                            if (!string.IsNullOrEmpty(maxUUTProfileStr.Key))
                            {
                                PressureGaugeInfo uutInfo = joinedAutoReaderVM.FirstOrDefault(t => t.RecognizedUUTInfo.DUTProfile?.ToString() == maxUUTProfileStr.Key)?.RecognizedUUTInfo as PressureGaugeInfo;
                                if (uutInfo != null)
                                {
                                    UUTProfile = uutInfo.DUTProfile;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Conflicting or missing ranges clear the profile and block calibration; the
                    // range picker opens only when every joined reader has info, so the user can
                    // settle the conflict.
                    UUTProfile = null;
                    IsShowCommonPressureRanges = !HasEmptyDutInfo;
                    CanStartCalibration = false;
                    if (updatePressureRange)
                    {
                        RangeDown = string.Empty;
                        RangeUp = string.Empty;
                        RangeUnit = Unit.Empty;
                        _Range = PressureRange.Empty;
                    }
                }

                // A single non-empty value is adopted. Otherwise the backing field is cleared
                // directly, so the setter's copy to the readers does not run.
                if (consignationNos.Count == 1 && !string.IsNullOrEmpty(consignationNos[0]) && consignationNos[0] != _EmptyInfo)
                {
                    ConsignationNo = consignationNos[0];
                }
                else
                {
                    _ConsignationNo = string.Empty;
                }
                // Unlike ConsignationNo this goes through the setter, but _IsUpdateStatus stops
                // that write from reaching the readers.
                if (customers.Count == 1 && !string.IsNullOrEmpty(customers[0]) && customers[0] != _EmptyInfo)
                {
                    CustomerText = customers[0];
                }
                else
                {
                    CustomerText = string.Empty;
                }
            }
            finally
            {
                _IsUpdateStatus = false;
            }
        }


        /// <summary>
        /// 从配置文件读取客户自定义的压力常用量程
        /// </summary>
        /// <param name="commonPressureRanges"></param>
        /// <returns>true-从配置文件获取到了常用量程；false-配置文件不存在、读出为空或读取时发生异常</returns>
        public bool LoadCommonPressureRangesFromConfigFile(out IEnumerable<PressureRange> commonPressureRanges)
        {
            // Returns true only when the file exists, its text decodes from Base64 into a
            // binary-serialized List<PressureRange>, and the list holds at least one entry. Any
            // exception is logged and gives false.
            commonPressureRanges = null;
            try
            {
                if (File.Exists(CommonPressureRangesConfigFile))
                {
                    using (StreamReader sr = new StreamReader(CommonPressureRangesConfigFile))
                    {
                        var objec = SerializerFactory.BinaryDeserialize(typeof(List<PressureRange>), Convert.FromBase64String(sr.ReadToEnd()));
                        // A payload of another type becomes null through the as cast, which also
                        // gives false.
                        commonPressureRanges = objec as List<PressureRange>;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return commonPressureRanges?.Count() > 0;
           
        }

        /// <summary>
        /// 客户自定义的常用的压力量程保存到配置文件
        /// </summary>
        /// <param name="commonPressureRanges"></param>
        /// <returns>true-保存成功</returns>
        private bool SaveCommonPressureRangesConfigFile(IEnumerable<PressureRange> commonPressureRanges)
        {
            // The reverse of LoadCommonPressureRangesFromConfigFile: the list is
            // binary-serialized, Base64-encoded and written over the file, since FileMode.Create
            // replaces any existing content. Returns false after logging if any step throws.
            bool isSaved = false;
            try
            {
                using (var memStream = SerializerFactory.BinarySerialize(commonPressureRanges))
                {
                    string strBinary = Convert.ToBase64String(memStream.GetBuffer());

                    using (FileStream fs = new FileStream(CommonPressureRangesConfigFile, FileMode.Create))
                    {
                        StreamWriter sw = new StreamWriter(fs);
                        sw.Write(strBinary);
                        sw.Flush();
                    }
                }
                isSaved = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return isSaved;
        }

        #endregion
        #endregion
    }
}
