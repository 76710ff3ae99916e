using System;
using Selbera.ACal.Dto.Base;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 检定周期
    /// </summary>
    public struct TestCycle
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        public Nullable<bool> Enable { get; set; }
        /// <summary>
        /// 数值
        /// </summary>
        public float Value { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public DateUnit Unit { get; set; }

        /// <summary>
        /// 以天为单位
        /// </summary>
        /// <param name="value">量值</param>
        /// <param name="enable">是否使用</param>
        public TestCycle(float value, Nullable<bool> enable = false)
        {
            // The one-argument form always uses days, and an omitted enable gives false, not null.
            Value = value;
            this.Unit = DateUnit.Days;
            Enable = enable;
        }

        /// <summary>
        /// 检定周期
        /// </summary>
        /// <param name="value">量值</param>
        /// <param name="unit">单位</param>
        /// <param name="enable">是否使用</param>
        public TestCycle(float value, DateUnit unit, Nullable<bool> enable = false)
        {
            Value = value;
            this.Unit = unit;
            Enable = enable;
        }

        /// <summary>
        /// 数据是否为空数据
        /// </summary>
        /// <returns>数据是否为空，true数据为空，false数据不为空</returns>
        public bool IsEmpty()
        {
            // A zero or negative Value, or a None unit, counts as empty whatever Enable holds.
            return Value <= 0 || Unit == DateUnit.None;
        }
    }
}
