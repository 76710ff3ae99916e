/*
 * Holds ID filters on UUT class, type and sub-type for a search; the constructor starts all three
 * as empty lists.
 */
using System.Collections.Generic;


namespace Cal2.DomainModel
{
    /// <summary>
    /// 查询条件---带有UUT类型属性
    /// </summary>
    public class SearchConditionWithUUTType
    {
        public SearchConditionWithUUTType()
        {
            UUTClassIDs = new List<long>();
            UUTTypeIDs = new List<long>();
            UUTSubTypeIDs = new List<long?>();
        }

        public List<long> UUTClassIDs { get; set; }

        public List<long> UUTTypeIDs { get; set; }

        public List<long?> UUTSubTypeIDs { get; set; }

        public void Clear()
        {
            if (UUTClassIDs != null) UUTClassIDs.Clear();
            if (UUTTypeIDs != null) UUTTypeIDs.Clear();
            if (UUTSubTypeIDs != null) UUTSubTypeIDs.Clear();
        }

        /// <summary>
        /// Empty means every list is null or has no items. Clear empties the lists but keeps them,
        /// so this returns true after Clear.
        /// </summary>
        public bool IsEmpty()
        {
            return (UUTClassIDs == null || UUTClassIDs.Count == 0) && (UUTTypeIDs == null || UUTTypeIDs.Count == 0) && (UUTSubTypeIDs == null || UUTSubTypeIDs.Count == 0);
        }
    }
}
