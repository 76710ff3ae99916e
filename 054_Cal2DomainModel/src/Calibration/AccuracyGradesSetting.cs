/*
 * Holds the accuracy grades offered for an instrument type and maps a grade to its tolerances. The
 * base class keeps a system list and a custom list, and AccuracyList merges both into one
 * ascending collection on every read. Each subclass adds tolerance lists that run in parallel with
 * SystemAccuracyList. A lookup finds the grade's index there with IndexOf and reads the entry at
 * that index from the matching tolerance list, so every tolerance list must be in the same order
 * and at least as long. A value not in SystemAccuracyList, such as a custom grade, comes back
 * unchanged, except in the tapping lookup, which halves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration
{
    /// <summary> 精度集</summary>
    [Serializable]
    public class AccuracyGradesSetting : SimpleViewModel
    {
        /// <summary>
        /// Grades supplied by the system. The order of this list is the index key for every
        /// tolerance list in the subclasses, so reordering it without reordering those lists pairs
        /// grades with the wrong tolerances.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyList
        {
            get { return _SystemAccuracyList; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyList, value, "SystemAccuracyList");
            }
        }
        ObservableCollection<Double> _SystemAccuracyList;

        /// <summary>
        /// Grades added on top of the system ones. They take part in AccuracyList but never in the
        /// tolerance lookups, which search SystemAccuracyList only.
        /// </summary>
        public ObservableCollection<Double> CustomAccuracyList
        {
            get { return _CustomAccuracyList; }
            set
            {
                SetPropertyValue(ref _CustomAccuracyList, value, "CustomAccuracyList");
            }
        }
        ObservableCollection<Double> _CustomAccuracyList;

        public Double DefaultAccuracy
        {
            get { return _DefaultAccuracy; }
            set
            {
                SetPropertyValue(ref _DefaultAccuracy, value, () => DefaultAccuracy);
            }
        }
        /// <summary>
        /// Starts as NaN to mean no default has been chosen. Test it with double.IsNaN, because NaN
        /// == NaN is false.
        /// </summary>
        Double _DefaultAccuracy = Double.NaN;//默认设置

        /// <summary>
        /// Each read rebuilds the stored collection from the two source lists, so a value assigned
        /// through the setter lasts only until the next read. Edits to a returned collection are
        /// not written back to SystemAccuracyList or CustomAccuracyList.
        /// </summary>
        public ObservableCollection<Double> AccuracyList
        {
            get
            {
                _AccuracyList = InitializeAccuracyList();
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }
        ObservableCollection<Double> _AccuracyList = new ObservableCollection<Double>();

        /// <summary>
        /// Copies the system grades and then the custom grades into one list and sorts it
        /// ascending. A null or empty source is skipped and duplicates are kept: system {1.0, 0.5}
        /// with custom {0.25, 1.0} gives {0.25, 0.5, 1.0, 1.0}. Two null sources give an empty
        /// collection.
        /// </summary>
        public ObservableCollection<Double> InitializeAccuracyList()
        {
            List<Double> customList = new List<Double>();
            if (this.SystemAccuracyList != null && this.SystemAccuracyList.Count > 0)
                foreach (Double accuracy in this.SystemAccuracyList)
                {
                    customList.Add(accuracy);
                }
            if (this.CustomAccuracyList != null && this.CustomAccuracyList.Count > 0)
                foreach (Double accuracy in this.CustomAccuracyList)
                {
                    customList.Add(accuracy);
                }
            customList.Sort();//升序
            return new ObservableCollection<Double>(customList);
        }
    }
    /// <summary>
    /// 表式压力计 精度集
    /// </summary>
    [Serializable]
    public class DialAccuracyGradesSetting : AccuracyGradesSetting
    {
        /// <summary>
        /// Entry i holds the tolerance that GetAccuracyTolerance0_90 returns for
        /// SystemAccuracyList[i].
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyTolerance0_90List
        {
            get { return _SystemAccuracyTolerance0_90List; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyTolerance0_90List, value, "SystemAccuracyTolerance0_90List");
            }
        }
        ObservableCollection<Double> _SystemAccuracyTolerance0_90List;
        /// <summary>
        /// Entry i holds the tolerance that GetAccuracyTolerance90_100 returns for
        /// SystemAccuracyList[i].
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyTolerance90_100List
        {
            get { return _SystemAccuracyTolerance90_100List; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyTolerance90_100List, value, "SystemAccuracyTolerance90_100List");
            }
        }
        ObservableCollection<Double> _SystemAccuracyTolerance90_100List;
        /// <summary>
        /// Returns the tolerance paired with a system grade, or the value itself when it is not a
        /// system grade. Contains and IndexOf compare doubles exactly, and IndexOf takes the first
        /// match if a grade appears twice.
        /// </summary>
        public Double GetAccuracyTolerance0_90(Double value, PressureGaugeInfo pGauge)
        {
            // SystemAccuracyList must be set before this call, because a null list throws
            // NullReferenceException here.
            if (base.SystemAccuracyList.Contains(value))
            {
                // 1.6 级 案例特殊值
                if (value == 1.5)
                {
                    // Reached only when 1.5 is a system grade. The table is then bypassed, so the
                    // 1.5 entry of SystemAccuracyTolerance0_90List is never read by this method.
                    // An unlisted 1.5 falls through and comes back as 1.5.
                    return 1.6;
                }
                // With SystemAccuracyList {1.0, 2.5, 4.0} and tolerances {1.2, 3.0, 4.5}, the
                // value 2.5 has index 1 and returns 3.0. A tolerance list shorter than the index
                // throws ArgumentOutOfRangeException.
                return SystemAccuracyTolerance0_90List[base.SystemAccuracyList.IndexOf(value)];
            }

            return value;
        }

        /// <summary>
        /// Same index lookup against SystemAccuracyTolerance90_100List, without the 1.5 special
        /// case.
        /// </summary>
        public Double GetAccuracyTolerance90_100(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyTolerance90_100List[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }
    }

    /// <summary>
    /// 机车压力表 精度集
    /// </summary>
    [Serializable]
    public class LocomotiveAccuracyGradesSetting : AccuracyGradesSetting
    {
        /// <summary>
        /// Aligned by index with SystemAccuracyList, as in the dial setting, and read by
        /// GetAccuracyTolerance0_90.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyTolerance0_90List
        {
            get { return _SystemAccuracyTolerance0_90List; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyTolerance0_90List, value, "SystemAccuracyTolerance0_90List");
            }
        }
        ObservableCollection<Double> _SystemAccuracyTolerance0_90List;
        public ObservableCollection<Double> SystemAccuracyTolerance90_100List
        {
            get { return _SystemAccuracyTolerance90_100List; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyTolerance90_100List, value, "SystemAccuracyTolerance90_100List");
            }
        }
        ObservableCollection<Double> _SystemAccuracyTolerance90_100List;
        /// <summary>
        /// Plain index lookup with no special grade. A listed grade returns its paired tolerance,
        /// and an unlisted value returns itself.
        /// </summary>
        public Double GetAccuracyTolerance0_90(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyTolerance0_90List[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }

        public Double GetAccuracyTolerance90_100(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyTolerance90_100List[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }
    }

    /// <summary>
    /// IP变送器精度集
    /// </summary>
    [Serializable]
    public class IPConvertersAccuracyGradesSetting : AccuracyGradesSetting
    {
        /// <summary>
        /// Hysteresis tolerance for each system grade, aligned by index with SystemAccuracyList.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyToleranceOfHysteresisList
        {
            get { return _SystemAccuracyToleranceOfHysteresisList; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyToleranceOfHysteresisList, value, "SystemAccuracyToleranceOfHysteresisList");
            }
        }
        ObservableCollection<Double> _SystemAccuracyToleranceOfHysteresisList;
        /// <summary>
        /// Maps a system grade to its hysteresis tolerance. Any other value is returned as given.
        /// </summary>
        public Double GetAccuracyToleranceOfHysteresis(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyToleranceOfHysteresisList[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }
    }


    /// <summary>
    /// Pro数字压力计 精度集
    /// </summary>
    [Serializable]
    public class PrecisionDial300AccuracyGradesSetting : AccuracyGradesSetting
    {
        
        /// <summary>
        /// Aligned by index with SystemAccuracyList and read by GetAccuracyTolerance.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyTolerance0List
        {
            get { return _SystemAccuracyTolerance0List; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyTolerance0List, value, "SystemAccuracyTolerance0List");
            }
        }
        ObservableCollection<Double> _SystemAccuracyTolerance0List;
       
        /// <summary>
        /// Aligned by index with SystemAccuracyList and read by GetAccuracyTolerance0.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyToleranceList
        {
            get { return _SystemAccuracyToleranceList; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyToleranceList, value, "SystemAccuracyToleranceList");
            }
        }
        ObservableCollection<Double> _SystemAccuracyToleranceList;
       
        /// <summary>
        /// Aligned by index with SystemAccuracyList and read by GetAccuracyToleranceOfTapping.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyToleranceOfTappingList
        {
            get { return _SystemAccuracyToleranceOfTappingList; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyToleranceOfTappingList, value, "SystemAccuracyToleranceOfTappingList");
            }
        }
        ObservableCollection<Double> _SystemAccuracyToleranceOfTappingList;

        /// <summary>
        /// Finds the grade's index in SystemAccuracyList and returns the entry at that index in
        /// SystemAccuracyToleranceList. An unlisted value returns itself.
        /// </summary>
        public Double GetAccuracyTolerance0(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyToleranceList[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }
        /// <summary>
        /// Returns the entry of SystemAccuracyTolerance0List at the grade's index, or the value
        /// itself when it is unlisted.
        /// </summary>
        public Double GetAccuracyTolerance(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyTolerance0List[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }

        public Double GetAccuracyToleranceOfTapping(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyToleranceOfTappingList[base.SystemAccuracyList.IndexOf(value)];
            // Unlike the other lookups, an unlisted value is halved rather than returned: 0.25
            // gives 0.125.
            return value/2.0;
        }
    }


   
    /// <summary>
    /// 压力变送器 精度集
    /// </summary>
    [Serializable]
    public class TransmitterAccuracyGradesSetting : AccuracyGradesSetting
    {
       
        /// <summary>
        /// Aligned by index with SystemAccuracyList. Only GetAccuracyToleranceOfHysteresis reads
        /// it; the 2019 variant does not.
        /// </summary>
        public ObservableCollection<Double> SystemAccuracyToleranceOfHysteresisList
        {
            get { return _SystemAccuracyToleranceOfHysteresisList; }
            set
            {
                SetPropertyValue(ref _SystemAccuracyToleranceOfHysteresisList, value, "SystemAccuracyToleranceOfHysteresisList");
            }
        }
        ObservableCollection<Double> _SystemAccuracyToleranceOfHysteresisList;
        public Double GetAccuracyToleranceOfHysteresis(Double value)
        {
            if (base.SystemAccuracyList.Contains(value))
                return SystemAccuracyToleranceOfHysteresisList[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }
        /// <summary>
        /// 2019年版重复性为0.5FS/2、迟滞误差为0.2FS。
        /// </summary>
        public Double GetAccuracyToleranceOfHysteresis2019(Double value)
        {
            // Uses the grade's index in this instance's SystemAccuracyList to read a static table
            // on SystemSetHelper. That table must therefore follow the same order as the list this
            // instance holds, and the instance's own hysteresis list is not consulted.
            if (base.SystemAccuracyList.Contains(value))
                return SystemSetHelper.PressureTransmitterSystemAccuracyList_ToleranceOfHysteresis2019[base.SystemAccuracyList.IndexOf(value)];
            return value;
        }
    }
}
