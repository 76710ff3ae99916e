using System;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;

namespace Cal2.SpreadSheet.Compatible.NPOI.SS.Util
{
    /// <summary>
    /// The numbers are set explicitly, and BadCellOrNamedRange is negative. Keep these values if
    /// members are reordered.
    /// </summary>
    public enum NameType
    {
        None = 0,
        Cell = 1,
        NamedRange = 2,
        Column = 3,
        Row = 4,
        BadCellOrNamedRange = -1
    }
}

namespace Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel
{
    /// <summary>
    /// Unknown is -1, and the rest are fixed from 0. Casts to and from int depend on these numbers.
    /// </summary>
    public enum CellType
    {
        Unknown = -1,
        Numeric = 0,
        String = 1,
        Formula = 2,
        Blank = 3,
        Boolean = 4,
        Error = 5
    }

    /// <summary>
    /// Value 1 is skipped on purpose. Keep the numbers as set.
    /// </summary>
    public enum AnchorType
    {
        /// <summary>
        /// Move and size with cells
        /// </summary>
        MoveAndResize = 0,

        /// <summary>
        /// Move but don't size with cells
        /// </summary>
        MoveDontResize = 2,

        /// <summary>
        /// Don't move or size with cells
        /// </summary>
        DontMoveAndResize = 3
    }
}
