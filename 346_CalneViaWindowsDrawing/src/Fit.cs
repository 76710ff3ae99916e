/*
 * Rescales and repositions a palette so the extent of the visible plain lines fits its grid.
 * FitSize gathers the extreme points from each qualifying line, sets X and/or Y units per grid
 * cell, rounds them through MyMath.FormatRound5, and then derives the origin values from the new
 * scale.
 */
using System;
using System.Collections.Generic;

namespace CalneVia.Windows.Drawing
{
    public class Fit
    {
        public static void FitSize(Palette palette, Dictionary<string, Line> lineCollection, FitType type)
        {
            #region Compare Line Collection
            LineLimitingPoints limitPoint = new LineLimitingPoints();
            bool aliveLine = false;
            foreach (string lineKey in lineCollection.Keys)
            {
                Line line = lineCollection[lineKey];
                // Exact type match: only visible lines whose runtime type is Line itself count, so
                // subclasses such as the cross lines are left out.
                if (line.GetType().Equals(typeof(Line)) && line.Visible)
                {
                    aliveLine = true;
                    line.GetLimitingPoints(ref limitPoint);
                }
            }
            #endregion

            // With no qualifying line the palette is left unchanged.
            if (aliveLine)
            {
                #region Fit Width
                if (type == FitType.Both || type == FitType.Width)
                {
                    // Spreads the data width over the cell count less two; e.g. 600 px at 50 px
                    // per cell gives 12 − 2 = 10 cells, so a span of 0 to 100 yields 10 units per
                    // cell.
                    palette.XScaleValue = (limitPoint.Right.X - limitPoint.Left.X) / (palette.Width / palette.GridCellWidth - 2);
                    int d = palette.XDecimalPalces;
                    // FormatRound5 steps the scale up at its chosen digit and returns through d
                    // how many decimals the result carries.
                    palette.XScaleValue = Double.Parse(MyMath.FormatRound5(palette.XScaleValue, ref d));
                    palette.XDecimalPalces = d;
                }
                #endregion

                #region Fit Height
                if (type == FitType.Both || type == FitType.Height)
                {
                    palette.YScaleValue = (limitPoint.Top.Y - limitPoint.Bottom.Y) / (palette.Height / palette.GridCellHeight - 2);
                    int d = palette.YDecimalPalces;
                    palette.YScaleValue = Double.Parse(MyMath.FormatRound5(palette.YScaleValue, ref d));
                    palette.YDecimalPalces = d;
                }
                #endregion

                // Gives the origin pixel the user value that puts Left.X one cell in from the left
                // edge; with the origin 50 px from the left and 50 px cells the factor is 0, so
                // XOriginValue equals Left.X. The Y line measures from the bottom edge in the same
                // way.
                palette.XOriginValue = limitPoint.Left.X + ((palette.OriginLocation.X - palette.GridCellWidth) / palette.GridCellWidth) * palette.XScaleValue;
                palette.YOriginValue = limitPoint.Bottom.Y + ((palette.Height - palette.OriginLocation.Y - palette.GridCellHeight) / palette.GridCellHeight) * palette.YScaleValue;
            }
        }
    }
}
