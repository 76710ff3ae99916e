using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.UI;
using Cal2.Wpf.ModuleBase.Databases;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;


namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 数据中心-->校准分度点
    /// </summary>
    public class CalibrationPointProfiles : SimpleViewModel, ISequencedObject
    {

        /// <summary>
        /// Calibration points set for one range of one industry standard and division method; the
        /// points themselves are in PointList and PointData.
        /// </summary>
        public long ID { get; set; }

        public double RangeLow { get; set; }

        public double RangeHigh { get; set; }

        public string RangeUnit { get; set; }

        /// <summary>
        /// PointCount, PositivePointCount and NegativePointCount are nullable, so profiles can
        /// exist with no count recorded.
        /// </summary>
        public int? PointCount { get; set; }

        public int? PositivePointCount { get; set; }

        public int? NegativePointCount { get; set; }

        public string PointList { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public int IndustryStandardTypeID { get; set; }

        public int DivisionMethodID { get; set; }

        public int? UUTTypeID { get; set; }

        public byte[] PointData { get; set; }

        #region 快捷导航
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        #endregion
        #region 显示用
        /// <summary>
        /// Display text for the range, for example RangeLow -10, RangeHigh 10 and unit V give
        /// "(-10~10)V"; the doubles use the current culture's format.
        /// </summary>
        public string RangeStr
        {
            get 
            { 
                return string.Format("({0}~{1}){2}", RangeLow, RangeHigh, RangeUnit);
              
            }
        }
        #endregion
        #region 记录本身使用
        private bool _IsSelected;
        /// <summary>
        /// Selection state of the profile in lists; not stored.
        /// </summary>
        [NotMapped]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected"); }
        }
        #endregion

    }

}
