namespace Cal2.SpaceModel
{
    /// <summary>
    /// A point of the space model by row, column and layer, each counted from 1.
    /// </summary>
    public class SpacePointPosition
    {
        public SpacePointPosition(int row, int column, int layer)
        {
            Row = row;
            Column = column;
            Layer = layer;
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public int Layer { get; set; }
    }
}
