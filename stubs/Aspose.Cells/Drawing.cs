// Stand-in for the text-effect shapes of Aspose.Cells.Drawing (paid, not served here): a text
// effect becomes an NPOI text box at the given place, with the fill colour and line of its
// formats; NPOI has no shape locks or fill transparency, so those are only kept on the shape.
using System;
using System.Collections.Generic;
using System.Drawing;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells.Drawing
{
    /// <summary>
    /// Preset WordArt styles.
    /// </summary>
    public enum MsoPresetTextEffect
    {
        TextEffect1 = 0,
        TextEffect2 = 1,
    }

    /// <summary>
    /// What a shape lock forbids.
    /// </summary>
    public enum ShapeLockType
    {
        Selection,
        ShapeType,
        Move,
        Resize,
        Text,
    }

    /// <summary>
    /// The shapes of a worksheet.
    /// </summary>
    public class ShapeCollection
    {
        private const double DefaultColumnWidthPixels = 64;

        private readonly Worksheet _sheet;

        internal ShapeCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// Adds a text box with the text, its top left at the cell (upperLeftRow,
        /// upperLeftColumn) plus (left, top) pixels, sized width x height pixels.
        /// </summary>
        public Shape AddTextEffect(MsoPresetTextEffect effect, string text, string fontName, int size, bool fontBold, bool fontItalic,
            int upperLeftRow, int top, int upperLeftColumn, int left, int height, int width)
        {
            ISheet sheet = _sheet.Sheet;
            int col2 = upperLeftColumn;
            double x = left + width;
            while (x > ColumnWidth(sheet, col2))
            {
                x -= ColumnWidth(sheet, col2);
                col2++;
            }
            int row2 = upperLeftRow;
            double y = top + height;
            while (y > RowHeight(sheet, row2))
            {
                y -= RowHeight(sheet, row2);
                row2++;
            }

            const int EmuPerPixel = 9525;
            if (sheet is HSSFSheet hssfSheet)
            {
                var patriarch = (HSSFPatriarch)hssfSheet.CreateDrawingPatriarch();
                // HSSF anchors measure within a cell in 1/1024 of its width and 1/256 of its height.
                var anchor = new HSSFClientAnchor(
                    (int)(left * 1023 / ColumnWidth(sheet, upperLeftColumn)), (int)(top * 255 / RowHeight(sheet, upperLeftRow)),
                    (int)(x * 1023 / ColumnWidth(sheet, col2)), (int)(y * 255 / RowHeight(sheet, row2)),
                    upperLeftColumn, upperLeftRow, col2, row2);
                HSSFSimpleShape box = patriarch.CreateTextbox(anchor);
                box.String = new HSSFRichTextString(text);
                return new Shape(box);
            }
            var drawing = (XSSFDrawing)sheet.CreateDrawingPatriarch();
            var xanchor = new XSSFClientAnchor(left * EmuPerPixel, top * EmuPerPixel, (int)(x * EmuPerPixel), (int)(y * EmuPerPixel),
                upperLeftColumn, upperLeftRow, col2, row2);
            XSSFTextBox xbox = drawing.CreateTextbox(xanchor);
            xbox.SetText(new XSSFRichTextString(text));
            return new Shape(xbox);
        }

        private static double ColumnWidth(ISheet sheet, int column)
        {
            double pixels = sheet.GetColumnWidthInPixels(column);
            return pixels > 0 ? pixels : DefaultColumnWidthPixels;
        }

        private static double RowHeight(ISheet sheet, int row)
        {
            IRow r = sheet.GetRow(row);
            float points = r != null ? r.HeightInPoints : sheet.DefaultRowHeightInPoints;
            return points * 96 / 72;
        }
    }

    /// <summary>
    /// A drawing shape.
    /// </summary>
    public class Shape
    {
        private readonly Dictionary<ShapeLockType, bool> _locks = new Dictionary<ShapeLockType, bool>();

        internal Shape(object shape)
        {
            FillFormat = new MsoFillFormat(shape);
            LineFormat = new MsoLineFormat(shape);
        }

        /// <summary>
        /// The fill.
        /// </summary>
        public MsoFillFormat FillFormat { get; }

        /// <summary>
        /// The outline.
        /// </summary>
        public MsoLineFormat LineFormat { get; }

        /// <summary>
        /// Sets a lock of the shape (kept on the shape; NPOI does not write shape locks).
        /// </summary>
        public void SetLockedProperty(ShapeLockType type, bool value)
        {
            _locks[type] = value;
        }

        /// <summary>
        /// Whether the lock is set.
        /// </summary>
        public bool IsLocked(ShapeLockType type)
        {
            return _locks.TryGetValue(type, out bool value) && value;
        }
    }

    /// <summary>
    /// The fill of a shape.
    /// </summary>
    public class MsoFillFormat
    {
        private readonly object _shape;
        private Color _foreColor;

        internal MsoFillFormat(object shape)
        {
            _shape = shape;
        }

        /// <summary>
        /// The fill colour.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
                if (_shape is HSSFSimpleShape hssf)
                {
                    hssf.SetFillColor(value.R, value.G, value.B);
                }
                else if (_shape is XSSFSimpleShape xssf)
                {
                    xssf.SetFillColor(value.R, value.G, value.B);
                }
            }
        }

        /// <summary>
        /// The transparency, 0 (opaque) to 1 (kept on the shape; NPOI does not write it).
        /// </summary>
        public double Transparency { get; set; }
    }

    /// <summary>
    /// The outline of a shape.
    /// </summary>
    public class MsoLineFormat
    {
        private readonly object _shape;
        private bool _isVisible = true;

        internal MsoLineFormat(object shape)
        {
            _shape = shape;
        }

        /// <summary>
        /// Whether the outline is drawn.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                if (!value)
                {
                    if (_shape is HSSFSimpleShape hssf)
                    {
                        hssf.LineStyle = LineStyle.None;
                    }
                    else if (_shape is XSSFSimpleShape xssf)
                    {
                        xssf.LineStyle = LineStyle.None;
                    }
                }
            }
        }
    }
}
