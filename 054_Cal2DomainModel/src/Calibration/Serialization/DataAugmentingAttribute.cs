using System;

namespace Cal2.DomainModel.Calibration.Serialization
{
    /// <summary>
    /// Names a member of a test data class for the data table: its key, its description and
    /// whether it is one value or a list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class DataAugmentingAttribute : Attribute
    {
        public DataAugmentingAttribute(string name, string description, TableVisualType visualType)
        {
            Name = name;
            Description = description;
            VisualType = visualType;
        }

        /// <summary>
        /// 数据的键名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 数据的说明
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 数据的表现形式
        /// </summary>
        public TableVisualType VisualType { get; private set; }

        /// <summary>
        /// Tells apart members that share one Name; 0 when not set.
        /// </summary>
        public int AssignmentFlag { get; set; }
    }
}
