using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;

namespace Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel
{
    /// <summary>
    /// Represents a client side anchor in a spreadsheet.
    /// </summary>
    public interface IClientAnchor
    {
        /// <summary>
        /// Cell indexes for the anchor's two corners. The Dx and Dy members carry the EMU offsets
        /// that go with them.
        /// </summary>
        int Col1 { get; set; }

        int Col2 { get; set; }

        int Row1 { get; set; }

        int Row2 { get; set; }

        /// <summary>
        /// x coordinate in EMU
        /// </summary>
        int Dx1 { get; set; }

        /// <summary>
        /// y coordinate in EMU
        /// </summary>
        int Dy1 { get; set; }

        /// <summary>
        /// y coordinate in EMU
        /// </summary>
        int Dy2 { get; set; }

        /// <summary>
        /// x coordinate in EMU
        /// </summary>
        int Dx2 { get; set; }

        /// <summary>
        /// Controls how the shape follows cell moves and resizes. See the AnchorType member
        /// comments.
        /// </summary>
        AnchorType AnchorType { get; set; }
    }


}
