/*
 * Holds the accuracy list for this indicator setting. The list is null until assigned and is a
 * plain List, so adding to it in place raises no collection-change notice.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// Pro热电偶指示表配置
    /// </summary>
    [Serializable]
    public class Pro_TCIndicatorSetting : SimpleViewModel
    {
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }
        List<double> _AccuracyList;
    }
}
