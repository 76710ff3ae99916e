/*
 * Holds an anchor as two corner cells, Col1/Row1 and Col2/Row2, each with its offset Dx/Dy, plus
 * an AnchorType. Every value is a plain settable property, kept as given with no range or order
 * check.
 */
namespace Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel
{
    /// <summary>
    /// A plain client anchor: two corner cells with their offsets.
    /// </summary>
    public class ClientAnchor : IClientAnchor
    {
        /// <summary>
        /// Leaves every coordinate at zero and AnchorType at its enum default.
        /// </summary>
        public ClientAnchor()
        {
        }

        public ClientAnchor(int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2)
        {
            Dx1 = dx1;
            Dy1 = dy1;
            Dx2 = dx2;
            Dy2 = dy2;
            Col1 = col1;
            Row1 = row1;
            Col2 = col2;
            Row2 = row2;
        }

        public int Col1 { get; set; }

        public int Col2 { get; set; }

        public int Row1 { get; set; }

        public int Row2 { get; set; }

        public int Dx1 { get; set; }

        public int Dy1 { get; set; }

        public int Dy2 { get; set; }

        public int Dx2 { get; set; }

        public AnchorType AnchorType { get; set; }
    }
}
