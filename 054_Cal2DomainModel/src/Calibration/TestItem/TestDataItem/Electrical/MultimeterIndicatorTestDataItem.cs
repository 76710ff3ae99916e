/*
 * Holds a multimeter indicator check: whether it is checked, the selected multimeter test item,
 * and one final result per range, rolled up into a single pass flag. Calculate asks each range
 * result to calculate itself in collection order and stops at the first one that fails. Only when
 * every range succeeds does it set IsPass from the ranges' Passed values. IsValidData walks the
 * same collection to check input format. The constructor starts RangeDatas empty, so a new item
 * has nothing to calculate or validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Multimeter;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical
{
    /// <summary>
    /// 万用表指示器的测试项类型。
    /// </summary>
    [Serializable]
    public class MultimeterIndicatorTestDataItem : TestResultItemWithBool
    {
        /// <summary>
        /// 测试项。
        /// </summary>
        private MultimeterTestItem _TestItem = default(MultimeterTestItem);

        /// <summary>
        /// 指定计量项的设定点数据。
        /// </summary>
        private ObservableCollection<MultimeterRangeFinalResult> _RangeDatas;

        /// <summary>
        /// 初始化计量测试项。
        /// </summary>
        /// <param name="code">计量测试大项代码。</param>
        public MultimeterIndicatorTestDataItem(string code)
            :base(code)
        {
            // Starting with an empty collection lets Calculate and IsValidData loop over
            // RangeDatas at once, before any range is added.
            RangeDatas = new ObservableCollection<MultimeterRangeFinalResult>();
        }

        /// <summary>
        /// 测试项。
        /// </summary>
        public MultimeterTestItem TestItem
        {
            get { return _TestItem; }
            set { SetPropertyValue(ref _TestItem, value, () => this.TestItem); }
        }

        /// <summary>
        /// 指定计量项的设定点数据。
        /// </summary>
        public ObservableCollection<MultimeterRangeFinalResult> RangeDatas
        {
            get { return _RangeDatas; }
            set { SetPropertyValue(ref _RangeDatas, value, () => RangeDatas); }
        }

        /// <summary>
        /// 计算误差。
        /// </summary>
        /// <param name="noPassContentStringBuilder">不合格记录信息。</param>
        /// <returns>是否成功计算误差。</returns>
        public bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            // An unchecked item counts as a success and keeps its previous IsPass. The
            // StringBuilder argument is not written anywhere in this method.
            if (!IsCheck) return true;

            foreach (var item in RangeDatas)
            {
                // On the first failure the earlier ranges are already calculated and the later
                // ones are not, and IsPass keeps its previous value.
                if (!item.Calculate()) return false;
            }

            // Passed is nullable, and null counts as failed: Passed values true and null give
            // IsPass false. An empty RangeDatas gives IsPass true, because All is true for no
            // elements.
            IsPass = RangeDatas.All(t => t.Passed.GetValueOrDefault());

            return true;
        }

        /// <summary>
        /// 判断测量结果的数据输入格式有效性。
        /// </summary>
        /// <returns>数据输入格式是否有效</returns>
        internal bool IsValidData()
        {
            foreach (var item in RangeDatas)
            {
                // Returns false at the first invalid range. An empty collection is valid.
                if (!item.IsValidRangeData()) return false;
            }

            return true;
        }
    }
}
