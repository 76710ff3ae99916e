/*
 * Handles a Type A (repeatability) component: groups of repeated readings, each a
 * SingleGroupRepeatabiletyData, reduced to a pooled standard deviation. The constructor sizes the
 * groups from TypeAComponentData, with TestGroup groups of CollectionTime readings each.
 * ExtractDataFromCalRecord rebuilds the groups from the calibration record, choosing as-found or
 * as-left data, the calibration item type and the component's data source. Calculate either lets
 * each group compute itself (manual input) or parses bound strings. It then derives Result as s/√n
 * and multiplies it by Sensitivity. DataMapping rebinds the non-serialized references after
 * loading, and a static helper builds a grouped view for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Cal2.Util;

using Cal2.Core.Services;
using Cal2.DomainModel.Uncertainty.Helpers;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Components;
using ComponentDataSources = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    /// <summary>
    /// A类组份的测试数据集
    /// </summary>
    [Serializable]
    public class TypeAEvaluationData : SingleComponentDataBase
    {
        #region 重复数据记录
        /// <summary>
        /// Each group gets sequence numbers through SequencingService whenever the collection is
        /// built or rebound.
        /// </summary>
        private ObservableCollection<SingleGroupRepeatabiletyData> _GroupDatas;
        /// <summary>
        /// 测试数据
        /// </summary>
        public ObservableCollection<SingleGroupRepeatabiletyData> GroupDatas
        {
            get { return _GroupDatas; }
            set
            {
                SetPropertyValue<ObservableCollection<SingleGroupRepeatabiletyData>>(ref _GroupDatas, value, () => GroupDatas);
            }
        }
        /// <summary>
        /// Defaults to 3 and is replaced by the component's DecimalDigit in the constructor. Each
        /// new group receives this value, and SetDecimalDigit pushes later changes to all groups.
        /// </summary>
        private int _DecimalDigit = 3;
        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalDigit
        {
            get { return _DecimalDigit; }
            set
            {
                SetPropertyValue<int>(ref _DecimalDigit, value, () => DecimalDigit);
            }
        }
        /// <summary>
        /// When SetPropertyValue reports a change, CollectionList is also announced as changed
        /// because that list is derived from this count.
        /// </summary>
        private int _CollectionTimes;
        /// <summary>
        /// 组内测试总数
        /// </summary>
        public int CollectionTimes
        {
            get { return _CollectionTimes; }
            set
            {
                if (SetPropertyValue<int>(ref _CollectionTimes, value, () => CollectionTimes))
                    RaisePropertyChanged("CollectionList");
            }
        }
        /// <summary>
        /// The n in Result = s/√n. Calculate takes it from the first group's CollectionTimes, not
        /// from CollectionTimes.
        /// </summary>
        private int _RealCollectionTimes;
        /// <summary>
        /// 实际的组内测试数
        /// </summary>
        public int RealCollectionTimes
        {
            get { return _RealCollectionTimes; }
            set { SetPropertyValue<int>(ref _RealCollectionTimes, value, () => RealCollectionTimes); }
        }

        /// <summary>
        /// NonSerialized and rebuilt on every read of CollectionList, so it holds no state of its
        /// own.
        /// </summary>
        [NonSerialized]
        private List<int> _CollectionList;
        #endregion
        #region 重复性计算
        /// <summary>
        /// Starts as NaN, shown as "---". The setter keeps TestStandardDeviationString in step,
        /// either "---" for NaN or the value rounded to the profile's uncertainty digits, which
        /// requires EvaluationData to be set.
        /// </summary>
        private double _TestStandardDeviation = double.NaN;
        /// <summary>
        /// 通过重复性计算得出的标准差，为组数集合合并后的结果
        /// </summary>
        public double TestStandardDeviation
        {
            get { return _TestStandardDeviation; }
            set
            {
                SetPropertyValue<double>(ref _TestStandardDeviation, value, () => TestStandardDeviation);
                if (double.IsNaN(value))
                    TestStandardDeviationString = "---";
                else
                    TestStandardDeviationString = DecimalDigitsRound.Round(value, EvaluationData.Profile.UncertaintyDecimalDigit);
                //在保存数据的时候采用了自动保存的方式，对数据进行保存，因此不需要在这儿进行instance的储存
            }
        }
        private string _TestStandardDeviationString = "---";
        public string TestStandardDeviationString
        {
            get { return _TestStandardDeviationString; }
            set { SetPropertyValue<string>(ref _TestStandardDeviationString, value, () => TestStandardDeviationString); }
        }
        #endregion

        #region 扩展属性
        /// <summary>
        /// Cal Site配置中的组数，用来计算并合并数据
        /// </summary>
        public bool IsSumGroups
        {
            get
            {
                // True only when there are at least two groups whose results are to be combined.
                return GroupDatas != null && GroupDatas.Count > 1;
            }
        }
        public List<int> CollectionList
        {
            get
            {
                // Returns a new list 1..CollectionTimes on each read; for example, CollectionTimes
                // = 4 gives [1, 2, 3, 4], and zero gives an empty list.
                _CollectionList = new List<int>();
                for (int i = 0; i < CollectionTimes; i++)
                {
                    _CollectionList.Add(i + 1);
                }
                return _CollectionList;
            }
        }
        #endregion
        #region 构造函数和内部函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="setPointData"></param>
        /// <param name="component"></param>
        public TypeAEvaluationData(SetPointEvaluationData setPointData, UncertaintyComponent component)
            : base(setPointData, component)
        {
            // Component is the object the base constructor stored, so it is the same component
            // checked here. Sensitivity is replaced by the component's GetSensitivityValue,
            // overriding the base constructor's choice.
            if (component != null && component.IsTypeA())
            {
                var typeACompent = Component.ComponentDatas as TypeAComponentData;
                //获取计算小数位数
                DecimalDigit = typeACompent.DecimalDigit;
                Sensitivity = Component.Sensitivity.GetSensitivityValue();
                CollectionTimes = typeACompent.CollectionTime;
                RealCollectionTimes = typeACompent.CollectionTime;
                GroupDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
                // For example, TestGroup = 2 and CollectionTime = 5 create two groups with five
                // reading slots each.
                for (int i = 0; i < typeACompent.TestGroup; i++)
                    GroupDatas.Add(new SingleGroupRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, CollectionTimes, DecimalDigit));
                SequencingService.SetCollectionSequence<SingleGroupRepeatabiletyData>(GroupDatas);
            }
        }
        /// <summary>
        /// SetDecimalDigit
        /// </summary>
        /// <param name="decimaldigit"></param>
        public void SetDecimalDigit(int decimaldigit)
        {
            // GroupDatas must be non-null; it is null only when the constructor skipped a non-Type
            // A component.
            DecimalDigit = decimaldigit;
            foreach (var item in GroupDatas)
            {
                item.SetDecimalDigit(decimaldigit);
            }
        }
        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            var isCalculateSucessed = true;
            // With manual input every group computes itself. A failing group clears the flag, but
            // the remaining groups are still calculated.
            if (EvaluationData.Profile.DataSource == ComponentDataSources.TypeADataSource.ManualInput)
            {
                foreach (var item in GroupDatas)
                {
                    if (!item.Calculate())
                        isCalculateSucessed = false;
                }
            }
            else
            {
                // Otherwise each reading's BindingString is parsed into Value. Empty strings are
                // skipped and keep the previous Value, and an unparsable string clears the flag
                // while parsing continues.
                double tempValue;
                //先进行数据表中数值的赋值
                foreach (var group in GroupDatas)
                {
                    foreach (var item in group.Datas)
                    {
                        if (string.IsNullOrEmpty(item.BindingString))
                            continue;
                        if (double.TryParse(item.BindingString, out tempValue))
                            item.Value = tempValue;
                        else
                            isCalculateSucessed = false;
                    }
                }
                //再对比是否有效
                foreach (var item in GroupDatas)
                {
                    // Every group needs at least two valid readings for a standard deviation; a
                    // null or shorter list fails the whole calculation.
                    if (item.ValidDatas == null || item.ValidDatas.Count <= 1)
                        isCalculateSucessed = false;
                }
            }

            if (isCalculateSucessed)
            {
                double testStandardDeviation = double.NaN;
                // The valid values of each group are pooled using the component's
                // StandardDeviationCalculateType, and the calculator's return value becomes the
                // success flag.
                isCalculateSucessed = ComponentCalculator.CalculateConsolidatedStandardDeviation(GroupDatas.Select(t => t.ValidDatas.Select(x => x.Value).ToList()).ToList(),
                    (Component.ComponentDatas as TypeAComponentData).StandardDeviationCalculateType,
                    out testStandardDeviation);
                RealCollectionTimes = GroupDatas.First().CollectionTimes;
                //准备计算
                TestStandardDeviation = testStandardDeviation;//这儿会将值返回到界面上
                // For example, s = 0.02 and n = 4 give 0.02 / 2 = 0.01, which the Result setter
                // then rounds. ResultWithSensitivity multiplies this rounded Result by
                // Sensitivity.
                Result = TestStandardDeviation / Math.Sqrt(RealCollectionTimes);
                ResultWithSensitivity = Result * Sensitivity;
                // Shows the displayed deviation and n, such as the rounded s followed by " / √4".
                CalCulateDescription = string.Format("{0} / √{1}", TestStandardDeviationString, RealCollectionTimes);
            }
            else
            {
                // All results are zeroed and the description set to "/". The flag is then set back
                // to true, so invalid or insufficient input yields zero results with a true
                // return.
                TestStandardDeviation = 0;
                Result = 0;
                ResultWithSensitivity = 0;
                CalCulateDescription = string.Format("/");
                isCalculateSucessed = true;
            }

            IsCalculateSuccessed = isCalculateSucessed;
            return isCalculateSucessed;
        }
        /// <summary>
        /// 从记录中获取数据
        /// </summary>
        /// <returns></returns>
        public override void ExtractDataFromCalRecord()
        {
            // The base call refreshes UncertaintyUnit first, and the record getters below receive
            // that unit.
            base.ExtractDataFromCalRecord();
            if (EvaluationData == null || EvaluationData.CalRecord == null)
                return;

            ObservableCollection<SingleGroupRepeatabiletyData> groupDatas = null;
            // The component's data source selects one of three branches, and its ID is passed on
            // to the record getter. Inside each branch, IsAsFoundData picks AsFoundData or
            // AsLeftData, and CalItemType picks set-point deviation, differential gap, or
            // otherwise indication data.
            if ((Component.ComponentDatas as TypeAComponentData).DataSource.ID
                == ComponentDataSources.TypeAComponentDataSource.FromRefData.ID)
            {
                // SetPointData and its EvaluationModel must be restored (for example by
                // DataMapping) before this runs.
                var type = SetPointData.EvaluationModel.CalItemType;
                if (EvaluationData.Profile.IsAsFoundData)
                {
                    if (type == UncertaintyCalibrationItemType.SetPointDeviation)
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetSetPointDeviationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromRefData.ID);
                    else if (type == UncertaintyCalibrationItemType.DifferentialGap)
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetDifferentialGapRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromRefData.ID);
                    else
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetIndicationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromRefData.ID);
                }
                else
                {
                    if (type == UncertaintyCalibrationItemType.SetPointDeviation)
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetSetPointDeviationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromRefData.ID);
                    else if (type == UncertaintyCalibrationItemType.DifferentialGap)
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetDifferentialGapRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromRefData.ID);
                    else
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetIndicationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromRefData.ID);
                }
            }
            else if ((Component.ComponentDatas as TypeAComponentData).DataSource.ID
                == ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID)
            {
                var type = SetPointData.EvaluationModel.CalItemType;
                if (EvaluationData.Profile.IsAsFoundData)
                {
                    if (type == UncertaintyCalibrationItemType.SetPointDeviation)
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetSetPointDeviationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID);
                    else if (type == UncertaintyCalibrationItemType.DifferentialGap)
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetDifferentialGapRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID);
                    else
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetIndicationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID);
                }
                else
                {
                    if (type == UncertaintyCalibrationItemType.SetPointDeviation)
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetSetPointDeviationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID);
                    else if (type == UncertaintyCalibrationItemType.DifferentialGap)
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetDifferentialGapRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID);
                    else
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetIndicationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromDIFData.ID);
                }
            }
            else if ((Component.ComponentDatas as TypeAComponentData).DataSource.ID
                == ComponentDataSources.TypeAComponentDataSource.FromData.ID ||
                //显示分量计算过程时，需要对最新的测得数据进行覆盖，否者计算出来的结果为空
                EvaluationData.NeedRefreshRepetitiveData)
            {
                // Because this is an else-if, a refresh request takes this path only when the
                // source is neither FromRefData nor FromDIFData.
                var type = SetPointData.EvaluationModel.CalItemType;
                if (EvaluationData.Profile.IsAsFoundData)
                {
                    if (type == UncertaintyCalibrationItemType.SetPointDeviation)
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetSetPointDeviationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromData.ID);
                    else if (type == UncertaintyCalibrationItemType.DifferentialGap)
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetDifferentialGapRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromData.ID);
                    else
                        groupDatas = EvaluationData.CalRecord.AsFoundData.GetIndicationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromData.ID);
                }
                else
                {
                    if (type == UncertaintyCalibrationItemType.SetPointDeviation)
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetSetPointDeviationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromData.ID);
                    else if (type == UncertaintyCalibrationItemType.DifferentialGap)
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetDifferentialGapRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromData.ID);
                    else
                        groupDatas = EvaluationData.CalRecord.AsLeftData.GetIndicationRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, SetPointData.SetpointIndex, ComponentDataSources.TypeAComponentDataSource.FromData.ID);
                }
            }

            //如果调阅到的数据有误，需要使用上一个值进行存储
            if (groupDatas == null)
                return;
            // The groups are rebuilt to match the record's group count, each sized by that record
            // group's CollectionTimes and using the current DecimalDigit. When no branch produced
            // data, the existing groups are kept.
            GroupDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            for (int i = 0; i < groupDatas.Count; i++)
            {
                GroupDatas.Add(new SingleGroupRepeatabiletyData(SetPoint, SetPointUnit, UncertaintyUnit, groupDatas[i].CollectionTimes, DecimalDigit));
            }
            SequencingService.SetCollectionSequence<SingleGroupRepeatabiletyData>(GroupDatas);

            if (groupDatas != null && groupDatas.Count > 0)
            {
                // Readings are assigned by index, and the bounds checks limit the copy to the
                // shorter of each pair of reading lists.
                for (int j = 0; j < groupDatas.Count; j++)
                {
                    if (j < groupDatas.Count && j < GroupDatas.Count)
                    {
                        for (int k = 0; k < groupDatas[j].Datas.Count; k++)
                        {
                            if (k < groupDatas[j].Datas.Count && k < (GroupDatas[j].Datas.Count))
                                GroupDatas[j].Datas[k] = groupDatas[j].Datas[k];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores the NonSerialized SetPointData and EvaluationData references after
        /// deserialization and renumbers the groups. EvaluationData is taken from the passed set
        /// point, so the two stay consistent.
        /// </summary>
        public override void DataMapping(SetPointEvaluationData setPointData)
        {
            SetPointData = setPointData;
            EvaluationData = setPointData.EvaluationData;
            SequencingService.SetCollectionSequence<SingleGroupRepeatabiletyData>(GroupDatas);
        }




        /// <summary>
        /// Wraps any IList in a ListCollectionView grouped by the property named in
        /// groupDescription, for display of grouped test data.
        /// </summary>
        public static ListCollectionView CreateGroupedTestDataList(System.Collections.IList setPointDataBaseList, string groupDescription)
        {
            var theGroupView = new ListCollectionView(setPointDataBaseList);
            theGroupView.MoveCurrentToPosition(-1);//MoveCurrentToPosition(-1)是不让默认指向第一条List里的第一条记录，-1表示在第一条记录向前移动一位
            // The grouping uses a property path, so groupDescription must name a property of the
            // list's items for the groups to be meaningful.
            theGroupView.GroupDescriptions.Add(new PropertyGroupDescription(groupDescription));
            return theGroupView;
        }
        #endregion

    }
}
