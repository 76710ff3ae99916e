/*
 * Holds repeatability readings entered for one set point of a type A uncertainty component and
 * computes their pooled standard deviation. SetPointRepeatabilityData owns a collection of
 * SingleGroupRepeatabiletyData groups, and each group holds CollectionTimes reading slots whose
 * text it parses in its own Calculate. The set point's Calculate runs every group first, then
 * passes the non-blank values of all groups to ComponentCalculator with the component's standard
 * deviation method. Both classes are view models that raise property-change notifications and keep
 * display strings formatted with DecimalDigit. Evaluation-data links and sequence numbers are not
 * serialized; DataMapping sets the links again and hands the groups to SequencingService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Windows.Data;
using Cal2.DomainModel.Uncertainty.Helpers;
using Cal2.Core.Services;
using Cal2.Util;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;

namespace Cal2.DomainModel.Uncertainty.Components.RepeatabilityData
{
    [Serializable]
    public class SetPointRepeatabilityData : SimpleViewModel, ISequencedObject
    {
        private UncertaintyComponent _Component;
        private ObservableCollection<SingleGroupRepeatabiletyData> _GroupDatas;
        private int _CollectionTimes;

        /// <summary>
        /// Builds a standalone set point with an empty group list and no Component; Calculate reads
        /// the component's data, so a Component must be assigned before calling it.
        /// </summary>
        public SetPointRepeatabilityData(double setpoint, string unit, int groups, int collectiontimes, int decimaldigit)
        {
            SetPoint = setpoint;
            SetPointUnit = unit;
            DecimalDigit = decimaldigit;
            CollectionTimes = collectiontimes;
            GroupDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
        }

        /// <summary>
        /// Set point, unit and evaluation data always come from setPointData. Component,
        /// DecimalDigit, CollectionTimes and the empty GroupDatas are filled only when the
        /// component is not type B; otherwise they keep their defaults (null Component and
        /// GroupDatas, DecimalDigit 3, CollectionTimes 0).
        /// </summary>
        public SetPointRepeatabilityData(SetPointEvaluationData setPointData, UncertaintyComponent component)
        {
            this.SetPointData = setPointData;
            SetPoint = SetPointData.SetPoint;
            SetPointUnit = SetPointData.SetPointUnit;
            this.EvaluationData = SetPointData.EvaluationData;
            if (!component.IsTypeB())
            {
                Component = component;
                // A non-type-B component's data is taken as TypeAComponentData; its DecimalDigit
                // sets the formatting and its CollectionTime the number of reading slots.
                TypeAComponentData typeaData = Component.ComponentDatas as TypeAComponentData;

                DecimalDigit = typeaData.DecimalDigit;
                CollectionTimes = typeaData.CollectionTime;
                GroupDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            }
        }

        public UncertaintyComponent Component
        {
            get { return _Component; }
            set { SetPropertyValue(ref _Component, value, () => this.Component); }
        }

        public ObservableCollection<SingleGroupRepeatabiletyData> GroupDatas
        {
            get { return _GroupDatas; }
            set { SetPropertyValue(ref _GroupDatas, value, () => this.GroupDatas); }
        }

        private int _DecimalDigit = 3;

        public int DecimalDigit
        {
            get { return _DecimalDigit; }
            set { SetPropertyValue(ref _DecimalDigit, value, () => this.DecimalDigit); }
        }

        public int CollectionTimes
        {
            get { return _CollectionTimes; }
            set
            {
                // CollectionList is raised only when SetPropertyValue reports a change, because
                // that list is derived from this count.
                if (SetPropertyValue(ref _CollectionTimes, value, () => this.CollectionTimes))
                    RaisePropertyChanged("CollectionList");
            }
        }

        private double _SetPoint;

        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => this.SetPoint); }
        }

        private string _SetPointUnit;

        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set { SetPropertyValue(ref _SetPointUnit, value, () => this.SetPointUnit); }
        }

        private double _TestStandardDeviation = Double.NaN;

        public double TestStandardDeviation
        {
            get { return _TestStandardDeviation; }
            // Also refreshes TestStandardDeviationString: NaN shows "---", any other value is
            // formatted by DecimalDigitsRound with the DecimalDigit current at this moment. The
            // string is not reformatted if DecimalDigit changes later.
            set
            {
                SetPropertyValue(ref _TestStandardDeviation, value, () => this.TestStandardDeviation);
                if (double.IsNaN(value))
                    TestStandardDeviationString = "---";
                else
                    TestStandardDeviationString = DecimalDigitsRound.Round(value, DecimalDigit);
            }
        }

        private string _TestStandardDeviationString = "---";

        public string TestStandardDeviationString
        {
            get { return _TestStandardDeviationString; }
            set { SetPropertyValue(ref _TestStandardDeviationString, value, () => this.TestStandardDeviationString); }
        }

        [NonSerialized]
        private CompleteEvaluationData _EvaluationData;

        public CompleteEvaluationData EvaluationData
        {
            get { return _EvaluationData; }
            set { SetPropertyValue(ref _EvaluationData, value, () => EvaluationData); }
        }

        [NonSerialized]
        private SetPointEvaluationData _SetPointData;

        public SetPointEvaluationData SetPointData
        {
            get { return _SetPointData; }
            set { SetPropertyValue(ref _SetPointData, value, () => SetPointData); }
        }

        [NonSerialized]
        private List<int> _CollectionList;

        /// <summary>
        /// Rebuilt on every read as the numbers 1 to CollectionTimes, e.g. a CollectionTimes of 4
        /// gives [1, 2, 3, 4]; zero or a negative count gives an empty list.
        /// </summary>
        public List<int> CollectionList
        {
            get
            {
                _CollectionList = new List<int>();
                for (int i = 0; i < CollectionTimes; i++)
                {
                    _CollectionList.Add(i + 1);
                }
                return _CollectionList;
            }
        }

        [NonSerialized]
        private int _SequenceNumber;

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => this.SequenceNumber); }
        }

        /// <summary>
        /// Pushes the new digit count to every group. Existing display strings such as
        /// TestStandardDeviationString and each AverageString keep their old formatting until their
        /// values are set again.
        /// </summary>
        public void SetDecimalDigit(int decimaldigit)
        {
            DecimalDigit = decimaldigit;
            foreach (var group in GroupDatas)
            {
                group.SetDecimalDigit(decimaldigit);
            }
        }

        /// <summary>
        /// Every group is calculated even after one fails, so each parsable reading still gets its
        /// Value stored. The pooled deviation is computed only when all groups succeed; otherwise
        /// false is returned and TestStandardDeviation keeps its previous value. When all groups
        /// succeed, the result is the calculator's own success flag.
        /// </summary>
        public bool Calculate()
        {
            bool flag = true;

            foreach (var group in GroupDatas)
            {
                if (!group.Calculate())
                    flag = false;
            }

            if (flag)
            {
                double stdtemp = double.NaN;
                // Passes every entered reading of every group, blank ones skipped, grouped as a
                // list per group.
                flag = ComponentCalculator.CalculateConsolidatedStandardDeviation(
                    (from t in this.GroupDatas
                     select (from p in t.ValidDatas select p.Value).ToList()).ToList(),
                     (this.Component.ComponentDatas as TypeAComponentData).StandardDeviationCalculateType, out stdtemp);
                // Assigned even when the calculator reports failure, taking whatever value it
                // returned through stdtemp.
                TestStandardDeviation = stdtemp;
            }

            return flag;
        }

        /// <summary>
        /// Sets the non-serialized SetPointData and EvaluationData links from setPointData and
        /// passes GroupDatas to SequencingService for sequencing.
        /// </summary>
        public void DataMapping(SetPointEvaluationData setPointData)
        {
            SetPointData = setPointData;
            EvaluationData = setPointData.EvaluationData;

            SequencingService.SetCollectionSequence<SingleGroupRepeatabiletyData>(GroupDatas);
        }

        /// <summary>
        /// Wraps the given list in a ListCollectionView grouped by the property named
        /// groupDescription; moving to position -1 leaves no item current, so a bound view starts
        /// with nothing selected.
        /// </summary>
        public static ListCollectionView CreateGroupedTestDataList(System.Collections.IList setPointDataBaseList, string groupDescription)
        {
            ListCollectionView Result = new ListCollectionView(setPointDataBaseList);
            Result.MoveCurrentToPosition(-1);
            Result.GroupDescriptions.Add(new PropertyGroupDescription(groupDescription));
            return Result;
        }
    }

    [Serializable]
    public class SingleGroupRepeatabiletyData : SimpleViewModel, ISequencedObject
    {
        private ObservableCollection<SetPointDataValue> _Datas;
        private double _SetPoint;
        private string _SetPointUnit;
        private string _UncertaintyUnit;
        private int _CollectionTimes;

        /// <summary>
        /// Creates collectiontimes empty reading slots; DecimalDigit is assigned before the loop,
        /// so each slot gets the passed digit count rather than the default 3.
        /// </summary>
        public SingleGroupRepeatabiletyData(double setpoint, string setpointunit, string uncertaintyunit, int collectiontimes, int decimaldigit)
        {
            SetPoint = setpoint;
            SetPointUnit = setpointunit;
            UncertaintyUnit = uncertaintyunit;
            CollectionTimes = collectiontimes;
            DecimalDigit = decimaldigit;

            Datas = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < collectiontimes; i++)
            {
                Datas.Add(new SetPointDataValue() { DecimalDigits = DecimalDigit });
            }
        }

        public ObservableCollection<SetPointDataValue> Datas
        {
            get { return _Datas; }
            set { SetPropertyValue(ref _Datas, value, () => this.Datas); }
        }

        /// <summary>
        /// Returns a new snapshot on each read containing only slots with non-blank text; it does
        /// not follow later changes to Datas or to a slot's text.
        /// </summary>
        public ObservableCollection<SetPointDataValue> ValidDatas
        {
            get
            {
                return new ObservableCollection<SetPointDataValue>(Datas.Where(p => !string.IsNullOrEmpty(p.BindingString)).ToList());
            }
        }

        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => this.SetPoint); }
        }

        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set { SetPropertyValue(ref _SetPointUnit, value, () => this.SetPointUnit); }
        }

        public string UncertaintyUnit
        {
            get { return _UncertaintyUnit; }
            set { SetPropertyValue(ref _UncertaintyUnit, value, () => this.UncertaintyUnit); }
        }

        private int _DecimalDigit = 3;

        public int DecimalDigit
        {
            get { return _DecimalDigit; }
            set { SetPropertyValue(ref _DecimalDigit, value, () => this.DecimalDigit); }
        }

        public int CollectionTimes
        {
            get { return _CollectionTimes; }
            set { SetPropertyValue(ref _CollectionTimes, value, () => this.CollectionTimes); }
        }

        private double _Average = double.NaN;

        public double Average
        {
            get { return _Average; }
            // NaN clears AverageString to an empty string, unlike the "---" used for the set
            // point's deviation; other values are formatted with the DecimalDigit current when the
            // value is set.
            set
            {
                SetPropertyValue(ref _Average, value, () => this.Average);
                if (double.IsNaN(value))
                    AverageString = "";
                else
                    AverageString = DecimalDigitsRound.Round(value, DecimalDigit);
            }
        }

        private string _AverageString;

        public string AverageString
        {
            get { return _AverageString; }
            set { SetPropertyValue(ref _AverageString, value, () => this.AverageString); }
        }



        /// <summary>
        /// Fills the localized group label with SequenceNumber, so the label shows whatever number
        /// the group was last given.
        /// </summary>
        public string BindingGroupString
        {
            get
            {
                return string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GROUP_N"), SequenceNumber);
            }
        }

        [NonSerialized]
        private int _SequenceNumber;

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            // Also raises BindingGroupString, since that label is derived from the sequence
            // number.
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => this.SequenceNumber);
                RaisePropertyChanged("BindingGroupString");
            }
        }

        /// <summary>
        /// Changes only the stored digit count; the slots' DecimalDigits and the existing
        /// AverageString are left as they were.
        /// </summary>
        public void SetDecimalDigit(int decimaldigit)
        {
            DecimalDigit = decimaldigit;
        }

        /// <summary>
        /// Parses each non-blank slot's text into its Value with double.TryParse under the current
        /// culture. Blank slots are skipped, and an unparsable one makes the result false while the
        /// other slots are still parsed. At least two valid readings are needed for the average:
        /// "1.2", "" and "1.4" give 1.3 from two values, while a single reading returns false and
        /// leaves Average unchanged.
        /// </summary>
        public bool Calculate()
        {
            bool flag = true;

            double tmpvalue;
            foreach (var sp in Datas)
            {
                if (string.IsNullOrEmpty(sp.BindingString))
                {
                    continue;
                }
                if (double.TryParse(sp.BindingString, out tmpvalue))
                    sp.Value = tmpvalue;
                else
                    flag = false;
            }

            if (flag)
            {
                var validdatas = (from p in Datas where !string.IsNullOrEmpty(p.BindingString) select p).ToList();
                if (validdatas != null && validdatas.Count > 1)
                {
                    Average = validdatas.Average(t => t.Value);
                }
                else
                {
                    flag = false;
                }
            }

            return flag;
        }
    }
}
