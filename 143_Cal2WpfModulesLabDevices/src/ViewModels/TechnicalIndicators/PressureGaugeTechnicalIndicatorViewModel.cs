/*
 * Edits a pressure gauge's technical indicator, held as a ReferenceAccuracy in one of two shapes.
 * In single-range form the accuracy, uncertainty, display digits and range sit on the
 * ReferenceAccuracy itself; in multi-range form they sit on each ReferenceAccuracyItem in
 * RangeList, and SelectedRange marks the item that Edit, Remove and Insert act on. The add, insert
 * and edit paths each open the same NewReferenceAccuracyView dialog. After a confirmed change they
 * call a SetNormContent overload, which asks the user and then rewrites the range, accuracy, other
 * (display digits) and uncertainty text entries in BindingNorm. Reading loads the structured
 * indicator before the text, while writing saves the text before the structured part and then
 * copies the pressure range text into NewLabDevice.Reserve1. The SetPressureRange overloads build
 * a default indicator from procedure ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base.Attributes;
using Cal2.UserPlugin;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Xml;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Accuracy;
using System.Windows;
using Cal2.Core;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    using Environment = System.Environment;
    /// <summary>
    /// 压力计技术指标
    /// </summary>
    [TechnicalIndicator("IPressureGauge")]
    public class PressureGaugeTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public PressureGaugeTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // Each command runs one of the private range methods below. AddRange works without a
            // selection, while Remove and Insert do nothing when SelectedRange is null.
            AddRangeCommand = new DelegateCommand(AddRange);
            EditRangeCommand = new DelegateCommand(EditRange);
            RemoveRangeCommand = new DelegateCommand(RemoveRange);
            InsertRangeCommand = new DelegateCommand(InsertRange);
        }
        #endregion

        #region prop
        /// <summary>
        /// 绑定的节点ID
        /// </summary>
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            // Overrides the identifier the base class uses for the quantizable indicator of
            // pressure gauges.
            get { return "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"; }
        }

        /// <summary>
        /// 选择量程
        /// </summary>
        private ReferenceAccuracyItem _SelectedRange;
        /// <summary>
        /// Current item of RangeList in multi-range mode. It is set through SetPropertyValue like
        /// the other bound properties, and every range operation here resets it to the item it just
        /// added, replaced or left first.
        /// </summary>
        public ReferenceAccuracyItem SelectedRange
        {
            get { return _SelectedRange; }
            set { SetPropertyValue(ref _SelectedRange, value, () => SelectedRange); }
        }

        /// <summary>
        /// 增加量程
        /// </summary>
        public IDelegateCommand AddRangeCommand { get; set; }

        /// <summary>
        /// 编辑量程
        /// </summary>
        public IDelegateCommand EditRangeCommand { get; set; }

        /// <summary>
        /// 删除量程
        /// </summary>
        public IDelegateCommand RemoveRangeCommand { get; set; }

        /// <summary>
        /// 插入量程
        /// </summary>
        public IDelegateCommand InsertRangeCommand { get; set; }
        #endregion

        #region method
        /// <summary>
        /// 添加量程
        /// </summary>
        private void AddRange()
        {
            // Passing null opens the dialog for a new, empty accuracy instead of an existing one.
            NewReferenceAccuracyViewModel context = new NewReferenceAccuracyViewModel(null);
            bool? value = _uiVisualizer.ShowDialog("Cal2UI_LabDevices_NewReferenceAccuracyView", context);
            // Only a true dialog result counts as confirmation; a false or null result leaves the
            // indicator and the list unchanged.
            if (value != null && value == true)
            {
                if (TechnicalIndicator == null)// 如果新建设备添加参考准确度则实例化
                {
                    TechnicalIndicator = new ReferenceAccuracy();
                }
                // Each added range takes a fresh ID and copies the five accuracy fields from the
                // dialog's RefAccuracy.
                ReferenceAccuracyItem refItem = new ReferenceAccuracyItem()
                {
                    ID = Cal2Guid.NewGuid(),
                    AccuracyItems = context.RefAccuracy.AccuracyItems,
                    DisplayDigits = context.RefAccuracy.DisplayDigits,
                    InsRange = context.RefAccuracy.InsRange,
                    Uncertainty = context.RefAccuracy.Uncertainty,
                    UncertaintyItems = context.RefAccuracy.UncertaintyItems
                };
                ReferenceAccuracy TI = TechnicalIndicator as ReferenceAccuracy;
                // The new item goes to the end of RangeList.
                TI.RangeList.Add(refItem);
                // Refreshes the text entries from the whole list, subject to the user's answer to
                // the replace prompt.
                SetNormContent(TI.RangeList);
                SelectedRange = refItem;
            }

        }

        /// <summary>
        /// 编辑量程
        /// </summary>
        private void EditRange()
        {
            // Editing is the same action as ConfigInterfaceParameter, which edits the whole
            // indicator when it is single-range and the selected item when it is multi-range.
            ConfigInterfaceParameter();
        }

        /// <summary>
        /// 删除量程
        /// </summary>
        private void RemoveRange()
        {
            if (SelectedRange != null)
            {
                ReferenceAccuracy TI = TechnicalIndicator as ReferenceAccuracy;
                TI.RangeList.Remove(SelectedRange);
                // After removal the selection moves to the first remaining item, or to null when
                // the list becomes empty. For example, removing B from [A, B, C] selects A.
                SelectedRange = TI.RangeList.FirstOrDefault();
                // With an empty list, a Yes answer sets all four text entries to empty strings.
                SetNormContent(TI.RangeList);
            }
        }

        /// <summary>
        /// 插入量程
        /// </summary>
        private void InsertRange()
        {
            if (SelectedRange != null)
            {
                ReferenceAccuracy TI = TechnicalIndicator as ReferenceAccuracy;
                // The index is taken before the dialog opens, and the new item is inserted at it,
                // so it lands in front of the selected item. For example, inserting N at B in [A,
                // B, C] gives [A, N, B, C].
                int index = TI.RangeList.IndexOf(SelectedRange);
                NewReferenceAccuracyViewModel context = new NewReferenceAccuracyViewModel(null);
                bool? value = _uiVisualizer.ShowDialog("Cal2UI_LabDevices_NewReferenceAccuracyView", context);
                if (value != null && value == true)
                {
                    ReferenceAccuracyItem refItem = new ReferenceAccuracyItem()
                    {
                        ID = Cal2Guid.NewGuid(),
                        AccuracyItems = context.RefAccuracy.AccuracyItems,
                        DisplayDigits = context.RefAccuracy.DisplayDigits,
                        InsRange = context.RefAccuracy.InsRange,
                        Uncertainty = context.RefAccuracy.Uncertainty,
                        UncertaintyItems = context.RefAccuracy.UncertaintyItems
                    };
                    TI.RangeList.Insert(index, refItem);
                    SetNormContent(TI.RangeList);
                    SelectedRange = refItem;
                }
            }
        }
        #endregion

        #region ITechnicalIndicatorViewModel实现
        /// <summary>
        /// 初始化压力计技术指标
        /// </summary>
        public override void ReadTechnicalIndicator()
        {
            // Loads the structured indicator first and falls back to an empty ReferenceAccuracy,
            // so the casts later in this class find an object even when nothing could be read.
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(ReferenceAccuracy)) as ReferenceAccuracy;
            if (TechnicalIndicator == null)
            {
                TechnicalIndicator = new ReferenceAccuracy();
            }
            // The text part is read after the structured part.
            ReadTextTechnicalIndicator();
            // Only a multi-range indicator with at least one item gets a default selection, which
            // is its first item; otherwise SelectedRange keeps its current value.
            if ((TechnicalIndicator as ReferenceAccuracy).IsMultiRange && (TechnicalIndicator as ReferenceAccuracy).RangeList.Count > 0)
            {
                SelectedRange = (TechnicalIndicator as ReferenceAccuracy).RangeList[0];
            }
        }

        /// <summary> 
        /// 保存压力计技术指标
        /// </summary>
        public override void WriteTechnicalIndicator()
        {
            // The text part is saved first, then the structured indicator.
            WriteTextTechnicalIndicator();
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
            // The pressure range text entry, when present, is also stored on the device as
            // Reserve1; if BindingNorm is null or lacks that entry, Reserve1 is left as it was.
            if (this.BindingNorm != null)
            {
                var normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                if (normItem != null)
                {
                    NewLabDevice.Reserve1 = normItem.NormContent;
                }
            }
        }
        #endregion

        #region TechnicalIndicatorModuleViewModel实现
        /// <summary>
        /// 配置界面参数
        /// </summary>
        public override void ConfigInterfaceParameter()
        {
            // Chooses between editing the indicator as a whole and editing the selected range.
            // When the indicator is multi-range and nothing is selected, it does nothing.
            ReferenceAccuracy ra = TechnicalIndicator as ReferenceAccuracy;
            if (!ra.IsMultiRange)
            {
                // In single-range mode the dialog receives the current indicator, and on
                // confirmation its RefAccuracy replaces TechnicalIndicator.
                NewReferenceAccuracyViewModel context = new NewReferenceAccuracyViewModel(ra);
                bool? value = _uiVisualizer.ShowDialog("Cal2UI_LabDevices_NewReferenceAccuracyView", context);
                if (value != null && value == true)
                {
                    TechnicalIndicator = context.RefAccuracy;
                    SetNormContent(context.RefAccuracy);
                }
            }
            else if (SelectedRange != null)
            {
                // In multi-range mode the selected item's five fields are copied into a temporary
                // ReferenceAccuracy, so the same dialog can edit one range.
                ReferenceAccuracy refAccuracy = new ReferenceAccuracy() { AccuracyItems = SelectedRange.AccuracyItems, DisplayDigits = SelectedRange.DisplayDigits, InsRange = SelectedRange.InsRange, Uncertainty = SelectedRange.Uncertainty, UncertaintyItems = SelectedRange.UncertaintyItems };
                NewReferenceAccuracyViewModel context = new NewReferenceAccuracyViewModel(refAccuracy);
                bool? value = _uiVisualizer.ShowDialog("Cal2UI_LabDevices_NewReferenceAccuracyView", context);
                if (value != null && value == true)
                {
                    int index = ra.RangeList.IndexOf(SelectedRange);
                    // An index of -1 means the selected item is no longer in RangeList, and the
                    // edit is dropped.
                    if (index != -1)
                    {
                        ReferenceAccuracyItem refItem = new ReferenceAccuracyItem()
                        {
                            ID = Cal2Guid.NewGuid(),
                            AccuracyItems = context.RefAccuracy.AccuracyItems,
                            DisplayDigits = context.RefAccuracy.DisplayDigits,
                            InsRange = context.RefAccuracy.InsRange,
                            Uncertainty = context.RefAccuracy.Uncertainty,
                            UncertaintyItems = context.RefAccuracy.UncertaintyItems
                        };
                        // Replacing in place keeps the range's position but gives it a new ID. For
                        // example, editing B in [A, B, C] gives [A, B', C].
                        ra.RangeList.Remove(SelectedRange);
                        ra.RangeList.Insert(index, refItem);
                        SetNormContent(ra.RangeList);
                        SelectedRange = refItem;
                    }
                }
            }
        }
        #endregion

        #region private
        /// <summary>
        /// 压力计“技术指标内容”（如果技术指标模块只有文本框，调用此方法,此方法主要方便出证）
        /// </summary>
        private void SetNormContent(ReferenceAccuracy referenceAccuracy)
        {
            // Single-range text refresh. A No answer leaves all text untouched; on Yes each of the
            // four entries is overwritten only if BindingNorm contains it.
            if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_RDEVICE_LABDEVICE_TECHNICALINDICATORTEXT_REPLACEPROMPT") == MessageBoxResult.Yes)
            {
                if (referenceAccuracy != null)
                {
                    var normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                    if (normItem != null) normItem.NormContent = referenceAccuracy.InsRange.ToString();

                    normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"));
                    if (normItem != null) normItem.NormContent = referenceAccuracy.GetString();

                    normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"));
                    // The "other" entry holds the display digits.
                    if (normItem != null) normItem.NormContent = referenceAccuracy.DisplayDigits.ToString();

                    normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"));
                    if (normItem != null) normItem.NormContent = referenceAccuracy.GetUncertaintyString();
                }
            }
        }
        #endregion

        #region 特制方法
        /// <summary>
        /// 多量程压力计“技术指标内容”
        /// </summary>
        private void SetNormContent(ObservableCollection<ReferenceAccuracyItem> rangeList)
        {
            // Multi-range text refresh. Any exception raised here is passed to ExceptionHelper
            // instead of propagating to the command.
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_RDEVICE_LABDEVICE_TECHNICALINDICATORTEXT_REPLACEPROMPT") == MessageBoxResult.Yes)
                {
                    string pressureRange = string.Empty;
                    string displayDigits = string.Empty;
                    string accuracy = string.Empty;
                    string uncertainty = string.Empty;
                    // Each entry becomes one line per range, in list order and joined with
                    // newlines. Display digits are prefixed with their range, for example two
                    // ranges with 5 and 6 digits give "<range1> : 5" and "<range2> : 6" on
                    // separate lines.
                    if (rangeList != null && rangeList.Count > 0)
                    {
                        foreach (ReferenceAccuracyItem range in rangeList)
                        {
                            pressureRange = pressureRange + (string.IsNullOrEmpty(pressureRange) ? string.Empty : Environment.NewLine) + range.InsRange.ToString();
                            accuracy = accuracy + (string.IsNullOrEmpty(accuracy) ? string.Empty : Environment.NewLine) + range.GetString();
                            displayDigits = displayDigits + (string.IsNullOrEmpty(displayDigits) ? string.Empty : Environment.NewLine) + string.Format("{0} : {1}", range.InsRange.ToString(), range.DisplayDigits.ToString());
                            uncertainty = uncertainty + (string.IsNullOrEmpty(uncertainty) ? string.Empty : Environment.NewLine) + range.GetUncertaintyString();
                        }
                        // Sorting by DisplayDigits makes the first and last items the smallest and
                        // largest. If those are equal, every range has the same digits, so the
                        // "other" entry collapses to that single number, for example "6".
                        var compareValues = rangeList.OrderBy(range => range.DisplayDigits).ToList();
                        //各量程显示位数相同时只保留一个
                        if (compareValues[0].DisplayDigits == compareValues[compareValues.Count - 1].DisplayDigits)
                        {
                            displayDigits = compareValues[0].DisplayDigits.ToString();
                        }
                    }
                    // The four entries are written even when the list is null or empty, and in
                    // that case they become empty strings.
                    var normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                    if (normItem != null) normItem.NormContent = pressureRange;

                    normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"));
                    if (normItem != null) normItem.NormContent = accuracy;

                    normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"));
                    if (normItem != null) normItem.NormContent = displayDigits;

                    normItem = this.BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"));
                    if (normItem != null) normItem.NormContent = uncertainty;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 设置规程的压力范围(适应单量程)
        /// </summary>
        public void SetPressureRange(PressureRange range)
        {
            // With no indicator yet, a single-range one is created with one accuracy segment
            // spanning the range's lower to upper pressure in the lower bound's unit, all other
            // segment values 0, and one uncertainty of 0. An existing indicator keeps its accuracy
            // and uncertainty items.
            if (TechnicalIndicator == null)
            {
                ReferenceAccuracy refAccuracy = new ReferenceAccuracy();
                TechnicalIndicator = refAccuracy;
                refAccuracy.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                refAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(range.Down.P, range.Up.P, 0.0d, 0.0d, 0.0d, range.Down.SUnit));
                refAccuracy.UncertaintyItems = new ObservableCollection<double>();
                refAccuracy.UncertaintyItems.Add(0.0d);
            }
            (TechnicalIndicator as ReferenceAccuracy).DisplayDigits = 6;
            (TechnicalIndicator as ReferenceAccuracy).IsMultiRange = false;
            (TechnicalIndicator as ReferenceAccuracy).InsRange = range;
            SetNormContent(TechnicalIndicator as ReferenceAccuracy);
        }

        /// <summary>
        /// 设置规程的压力范围(适应多量程)
        /// </summary>
        /// <param name="ranges"></param>
        public void SetPressureRange(List<PressureRange> ranges)
        {
            // A null or empty list changes nothing, and a single range goes through the
            // single-range overload.
            if ((ranges == null) || (ranges.Count == 0)) return;

            if (ranges.Count == 1)
            {
                SetPressureRange(ranges[0]);
            }
            else
            {
                // Two or more ranges always replace any existing indicator with a new multi-range
                // one, and each range gets the same defaults as the single-range case.
                ReferenceAccuracy refAccuracy = new ReferenceAccuracy();
                TechnicalIndicator = refAccuracy;
                refAccuracy.IsMultiRange = true;
                refAccuracy.RangeList = new ObservableCollection<ReferenceAccuracyItem>();
                for (int i = 0; i < ranges.Count; i++)
                {
                    PressureRange range = ranges[i];
                    ReferenceAccuracyItem refRange = new ReferenceAccuracyItem();
                    refRange.ID = Cal2Guid.NewGuid();
                    refRange.InsRange = range;
                    refRange.DisplayDigits = 6;
                    refRange.AccuracyItems = new ObservableCollection<SegmentAccuracyItem>();
                    refRange.AccuracyItems.Add(new SegmentAccuracyItem(range.Down.P, range.Up.P, 0.0d, 0.0d, 0.0d, range.Down.SUnit));
                    refRange.UncertaintyItems = new ObservableCollection<double>();
                    refRange.UncertaintyItems.Add(0.0d);
                    refAccuracy.RangeList.Add(refRange);
                }

                // This check always passes here because at least two items were added; the first
                // item is selected before the text refresh.
                if (refAccuracy.RangeList.Count > 0)
                {
                    this.SelectedRange = refAccuracy.RangeList[0];
                    SetNormContent(refAccuracy.RangeList);
                }
            }
        }
        #endregion
    }
}
