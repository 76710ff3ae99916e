/*
 * Lets the user split a humidity or dew-point measuring range into segments, each with its own
 * tolerance, and writes the result back to the UUT. The constructor picks the source range from
 * the UUT type, writes it to the UUT's custom accuracy range, and loads a working copy of any
 * existing segments. Add merges the entered range into that copy: it cuts overlapped segments into
 * pieces around the new range, replaces covered ones, and re-sorts by start. Delete removes the
 * selected segment. OK stores the working collection in the UUT and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// 分段自定义不确定度窗口 ViewModel 类。
    /// </summary>
    [ExportViewModel("Cal2Module_HumiditySegmentToleranceViewModel")]
    public class HumiditySegmentToleranceViewModel : ViewModel
    {
        /// <summary>
        /// 分段自定义不确定度窗口 ViewModel 类。
        /// <param name="uut">当前项目。</param>
        /// </summary>
        public HumiditySegmentToleranceViewModel(UUT uut)
        {
            // Dew-point meters are checked against the first input signal range and the
            // temperature unit; every other type uses the second range and the humidity unit.
            if (uut.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
            {
                isDewPoint = true;
            }
            else
            {
                isDewPoint = false;
            }
            // Add and Delete are only enabled while their predicates hold; OK is always enabled.
            AddCommand = new DelegateCommand(Add, () => CanAdd);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            OKCommand = new DelegateCommand(Save);

            UUT = uut;
            ToleranceItems = new ObservableCollection<SegmentToleranceItem>();

            if (isDewPoint)
            {

                ShowSourceRangeMessage = string.Format("{0}: ({1}~{2})  {3}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_SOURCERANGE"), UUT.InputSignalLRV, UUT.InputSignalURV, UUT.TemperatureUnitObject);

                // These custom accuracy range values are written to the UUT as soon as the view
                // model is built, whether or not the dialog is later confirmed.
                UUT.CustomAccuracyRangeMin = (double)UUT.InputSignalLRV;
                UUT.CustomAccuracyRangeMax = (double)UUT.InputSignalURV;
                UUT.CustomAccuracyRangeUnit = UUT.TemperatureUnitObject.ToString();
                // The entry fields start at the full source range, so an Add without edits gives
                // one segment that spans the whole range.
                RangeMin = (double)UUT.InputSignalLRV;
                RangeMax = (double)UUT.InputSignalURV;
                Unit = UUT.TemperatureUnitObject.ToString();
            }
            else
            {
                ShowSourceRangeMessage = string.Format("{0}: ({1}~{2})  {3}", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_SOURCERANGE"), UUT.InputSignalLRV2, UUT.InputSignalURV2, UUT.HumidityUnitObject);

                UUT.CustomAccuracyRangeMin = (double)UUT.InputSignalLRV2;
                UUT.CustomAccuracyRangeMax = (double)UUT.InputSignalURV2;
                UUT.CustomAccuracyRangeUnit = UUT.HumidityUnitObject.ToString();
                RangeMin = (double)UUT.InputSignalLRV2;
                RangeMax = (double)UUT.InputSignalURV2;
                Unit = UUT.HumidityUnitObject.ToString();
            }

            // When segments already exist the view edits a copy of that collection, so Add/Delete
            // changes reach UUT.SegmentTolerance only through OK.
            if (UUT.SegmentTolerance == null)
                UUT.SegmentTolerance = new SegmentTolerance();
            else
                ToleranceItems = new ObservableCollection<SegmentToleranceItem>(UUT.SegmentTolerance.ToleranceItems);
        }

        #region 公开的命令。
        /// <summary>
        /// 添加命令。
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }
        /// <summary>
        /// 删除命令。
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }
        /// <summary>
        /// 确定命令。
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        #endregion

        #region 公开的属性。
        /// <summary>
        /// 当前项目。
        /// </summary>
        public UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, "UUT"); }
        }
        private UUT _UUT;

        /// <summary>
        /// 提示说明源量程范围。
        /// </summary>
        public string ShowSourceRangeMessage
        {
            get { return _ShowSourceRangeMessage; }
            set { SetPropertyValue(ref _ShowSourceRangeMessage, value, "ShowSourceRangeMessage"); }
        }
        private string _ShowSourceRangeMessage;

        /// <summary>
        /// 添加按钮是否可用。
        /// </summary>
        public bool CanAdd
        {
            // Recomputed on every query from RangeMin, RangeMax and Tolerance against the UUT's
            // source range.
            get { return IsEnableAdd(); }
        }

        /// <summary>
        /// 删除按钮是否可用。
        /// </summary>
        public bool CanDelete
        {
            get { return ToleranceItem != null; }
        }
        /// <summary>
        /// 量程范围最小值。
        /// </summary>
        public double RangeMin
        {
            get { return _RangeMin; }
            set { SetPropertyValue(ref _RangeMin, value, "RangeMin"); }
        }
        private double _RangeMin;

        /// <summary>
        /// 量程范围最大值。
        /// </summary>
        public double RangeMax
        {
            get { return _RangeMax; }
            set { SetPropertyValue(ref _RangeMax, value, "RangeMax"); }
        }
        private double _RangeMax;

        /// <summary>
        /// 单位。
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, "Unit"); }
        }
        private string _Unit;

        /// <summary>
        /// 不确定度，其实是 2 倍标准不确定度。
        /// </summary>
        public double Tolerance
        {
            get { return _Tolerance; }
            set { SetPropertyValue(ref _Tolerance, value, "Tolerance"); }
        }
        private double _Tolerance;

        /// <summary>
        /// 分段自定义不确定度项集合。
        /// </summary>
        public ObservableCollection<SegmentToleranceItem> ToleranceItems
        {
            get { return _ToleranceItems; }
            set { SetPropertyValue(ref _ToleranceItems, value, "ToleranceItems"); }
        }
        private ObservableCollection<SegmentToleranceItem> _ToleranceItems;

        /// <summary>
        /// 分段自定义不确定度项。
        /// </summary>
        public SegmentToleranceItem ToleranceItem
        {
            get { return _ToleranceItem; }
            set { SetPropertyValue(ref _ToleranceItem, value, "ToleranceItem"); }
        }
        private SegmentToleranceItem _ToleranceItem;
        #endregion

        #region 私有的字段。
        /// <summary>
        /// A fresh instance that Save hands to the UUT, replacing whatever SegmentTolerance the UUT
        /// held, including one the constructor created.
        /// </summary>
        private SegmentTolerance _SegmentTolerance = new SegmentTolerance();
        private bool isDewPoint = false;
        #endregion

        #region 私有的方法。

        /// <summary>
        /// 添加。
        /// </summary>
        private void Add()
        {
            // Segments that don't touch the new range are set aside and re-added unchanged at the
            // end; the rest are cut around the new range, and the originals are removed before the
            // final sort.
            bool isRepeat = false;
            ObservableCollection<SegmentToleranceItem> outsideItems = new ObservableCollection<SegmentToleranceItem>();
            ObservableCollection<SegmentToleranceItem> overlapItems = new ObservableCollection<SegmentToleranceItem>();

            for (int i = 0; i < ToleranceItems.Count; i++)
            {
                // Touching ends count as outside: with a new range [10,20], an existing [0,10] has
                // RangeMax 10 <= 10 and is kept whole.
                if (ToleranceItems[i].RangeMax <= RangeMin || ToleranceItems[i].RangeMin >= RangeMax)
                {
                    outsideItems.Add(ToleranceItems[i]);
                }
            }
            for (int i = 0; i < outsideItems.Count; i++)
            {
                if (ToleranceItems.Contains(outsideItems[i]))
                    ToleranceItems.Remove(outsideItems[i]);
            }

            for (int i = 0; i < ToleranceItems.Count; i++)
            {
                //如果输入的min、max包含在集合中的 range中
                if (RangeMin > ToleranceItems[i].RangeMin && RangeMax < ToleranceItems[i].RangeMax)
                {
                    overlapItems.Add(ToleranceItems[i]);
                    isRepeat = true;
                    break;
                }

            }
            //如果overlapItems中没有数据，则说明没有出现上述情况，进行下一步判断
            if (isRepeat == false)
            {
                for (int i = 0; i < ToleranceItems.Count; i++)
                {
                    //如果输入的min、max全部包含集合中的range
                    if (RangeMin <= ToleranceItems[i].RangeMin && RangeMax >= ToleranceItems[i].RangeMax)
                    {
                        overlapItems.Add(ToleranceItems[i]);
                    }
                }
                //将重复的数据删除
                for (int i = 0; i < overlapItems.Count; i++)
                {
                    ToleranceItems.Remove(overlapItems[i]);
                }
                // overlapItems now holds every remaining partially overlapped segment, so the
                // originals can be removed once their trimmed pieces are added.
                overlapItems = new ObservableCollection<SegmentToleranceItem>();
                for (int i = 0; i < ToleranceItems.Count; i++)
                {
                    overlapItems.Add(ToleranceItems[i]);
                }
            }
            //整理范围数据
            if (ToleranceItems.Count == 0)//如果集合数量为0
            {
                ToleranceItems.Add(new SegmentToleranceItem(RangeMin, RangeMax, Unit, Tolerance));//加入新输入值
            }
            else if (ToleranceItems.Count == 1)//如果集合数量为1
            {
                // New pieces are appended at the end, so index 0 still refers to the original
                // segment while its trimmed parts are built.
                if (ToleranceItems[0].RangeMin >= RangeMin && ToleranceItems[0].RangeMax > RangeMax)
                //如果集合中的min 全部大于输入的min && 集合中的max全部大于输入的Max
                {
                    ToleranceItems.Add(new SegmentToleranceItem(RangeMin, RangeMax, Unit, Tolerance));//增加输入的minValue，maxValue值范围      
                    ToleranceItems.Add(new SegmentToleranceItem(RangeMax, ToleranceItems[0].RangeMax, Unit, ToleranceItems[0].Tolerance));//将集合中的范围加入到输入的maxValue和集合的Max中去

                }
                else if (ToleranceItems[0].RangeMax <= RangeMax && ToleranceItems[0].RangeMin < RangeMin)
                //如果集合中的min 全部小于输入的min && 集合中的max全部小于等于输入的Max
                {
                    // The existing segment starts before the new range and ends inside it, so only
                    // its left part up to RangeMin survives, with its old tolerance.
                    ToleranceItems.Add(new SegmentToleranceItem(ToleranceItems[0].RangeMin, RangeMin, Unit, ToleranceItems[0].Tolerance));//集合中的Min到输入的Min
                    ToleranceItems.Add(new SegmentToleranceItem(RangeMin, RangeMax, Unit, Tolerance));//输入的Min和Max放入里面

                }
                else if (ToleranceItems[0].RangeMin < RangeMin && ToleranceItems[0].RangeMax > RangeMax)// //如果集合中的min小于输入的min && 集合中的max大于输入的Max
                {
                    // The existing segment strictly contains the new range and is split into left,
                    // new and right pieces; the outer two keep its tolerance.
                    ToleranceItems.Add(new SegmentToleranceItem(ToleranceItems[0].RangeMin, RangeMin, Unit, ToleranceItems[0].Tolerance));//集合中的Min到输入的Min
                    ToleranceItems.Add(new SegmentToleranceItem(RangeMin, RangeMax, Unit, Tolerance));//输入的Min和Max放入里面
                    ToleranceItems.Add(new SegmentToleranceItem(RangeMax, ToleranceItems[0].RangeMax, Unit, ToleranceItems[0].Tolerance));//将集合中的范围加入到输入的maxValue和集合的Max中去
                }
            }
            else//其他情况
            {
                // With two or more overlapped segments, only the first two are used: [0,10] tol 1
                // and [10,20] tol 2 plus new [5,15] tol 3 give [0,5] tol 1, [5,15] tol 3 and
                // [15,20] tol 2.
                ToleranceItems.Add(new SegmentToleranceItem(ToleranceItems[0].RangeMin, RangeMin, Unit, ToleranceItems[0].Tolerance));//集合中的Min到输入的Min
                ToleranceItems.Add(new SegmentToleranceItem(RangeMin, RangeMax, Unit, Tolerance));//输入的Min和Max放入里面
                // After the two appends above, index 1 is still the second original segment.
                ToleranceItems.Add(new SegmentToleranceItem(RangeMax, ToleranceItems[1].RangeMax, Unit, ToleranceItems[1].Tolerance));//将集合中的范围加入到输入的maxValue和集合的Max中去
            }
            // Removes the original overlapped segments, leaving only their trimmed pieces.
            for (int i = 0; i < overlapItems.Count; i++)
            {
                if (ToleranceItems.Contains(overlapItems[i]))
                    ToleranceItems.Remove(overlapItems[i]);
            }
            for (int i = 0; i < outsideItems.Count; i++)
            {
                ToleranceItems.Add(outsideItems[i]);
            }
            //以RangeMin为准排序，防止添加的数据未按序添加
            var temp = from t in ToleranceItems orderby t.RangeMin select t;
            // Assigning a new collection through the property replaces the bound list with one
            // ordered by RangeMin.
            ToleranceItems = new ObservableCollection<SegmentToleranceItem>();
            foreach (var item in temp)
            {
                ToleranceItems.Add(item);
            }
        }

        /// <summary>
        /// 删除。
        /// </summary>
        private void Delete()
        {
            // After removal, the selection moves to the first remaining segment, if there is one.
            ToleranceItems.Remove(ToleranceItem);
            if (ToleranceItems.Count > 0)
                ToleranceItem = ToleranceItems[0];
        }

        /// <summary>
        /// 确定。
        /// </summary>
        private void Save()
        {
            // The UUT receives this view model's collection itself.
            _SegmentTolerance.ToleranceItems = ToleranceItems;
            UUT.SegmentTolerance = _SegmentTolerance;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 检查添加按钮是否可用。
        /// </summary>
        private bool IsEnableAdd()
        {
            // The entered range must lie inside the source range and be non-empty: with a source
            // range of 0~100, the pair 20~20 or -5~50 keeps Add disabled.
            if (isDewPoint)
            {
                if (RangeMin < UUT.InputSignalLRV || RangeMax > UUT.InputSignalURV || RangeMin >= RangeMax)
                {
                    return false;
                }
            }
            else
            {
                if (RangeMin < UUT.InputSignalLRV2 || RangeMax > UUT.InputSignalURV2 || RangeMin >= RangeMax)
                {
                    return false;
                }
            }
            // A tolerance of zero is accepted; only negative values are rejected.
            if (Tolerance < 0) return false;
            return true;
        }
        #endregion
    }
}
