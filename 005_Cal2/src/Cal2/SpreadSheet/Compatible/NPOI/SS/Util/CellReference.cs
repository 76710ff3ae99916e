using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Cal2.SpreadSheet.Compatible.NPOI.SS.Util
{
    /// <summary>
    /// A cell address such as "B3", "$B$3" or "'Sheet 1'!B3", engine-neutral. Row and column are
    /// 0-based; a part that the text leaves out (a whole column or a whole row) is -1.
    /// </summary>
    public class CellReference
    {
        private const char SHEET_NAME_DELIMITER = '!';
        private const char SPECIAL_NAME_DELIMITER = '\'';
        private const char ABSOLUTE_REFERENCE_MARKER = '$';

        private static readonly Regex CellRefPattern = new Regex(@"^(\$?)([A-Za-z]*)(\$?)([0-9]*)$", RegexOptions.Compiled);

        private readonly string _sheetName;
        private readonly int _rowIndex;
        private readonly int _colIndex;
        private readonly bool _isRowAbs;
        private readonly bool _isColAbs;

        /// <summary>
        /// Parses an A1 address, with an optional sheet name before '!'.
        /// </summary>
        public CellReference(string cellRef)
        {
            if (string.IsNullOrWhiteSpace(cellRef))
            {
                throw new ArgumentException("A cell reference is empty.");
            }
            string text = cellRef.Trim();
            int delimiter = text.LastIndexOf(SHEET_NAME_DELIMITER);
            if (delimiter >= 0)
            {
                _sheetName = ParseSheetName(text.Substring(0, delimiter));
                text = text.Substring(delimiter + 1);
            }

            Match match = CellRefPattern.Match(text);
            if (!match.Success || (match.Groups[2].Length == 0 && match.Groups[4].Length == 0))
            {
                throw new ArgumentException("Invalid CellReference: " + cellRef);
            }
            if (match.Groups[2].Length == 0)
            {
                // A row only, e.g. "$3": the leading marker belongs to the row.
                _isRowAbs = match.Groups[1].Length > 0 || match.Groups[3].Length > 0;
                _colIndex = -1;
            }
            else
            {
                _isColAbs = match.Groups[1].Length > 0;
                _isRowAbs = match.Groups[3].Length > 0;
                _colIndex = ConvertColStringToIndex(match.Groups[2].Value);
            }
            _rowIndex = match.Groups[4].Length == 0 ? -1 : int.Parse(match.Groups[4].Value) - 1;
        }

        public CellReference(int pRow, int pCol)
            : this(null, pRow, pCol, false, false)
        {
        }

        public CellReference(int pRow, short pCol)
            : this(null, pRow, pCol, false, false)
        {
        }

        public CellReference(string pSheetName, int pRow, int pCol, bool pAbsRow, bool pAbsCol)
        {
            if (pRow < -1)
            {
                throw new ArgumentException("row index may not be negative, but had " + pRow);
            }
            if (pCol < -1)
            {
                throw new ArgumentException("column index may not be negative, but had " + pCol);
            }
            _sheetName = pSheetName;
            _rowIndex = pRow;
            _colIndex = pCol;
            _isRowAbs = pAbsRow;
            _isColAbs = pAbsCol;
        }

        /// <summary>
        /// The sheet name, or null when the address names none.
        /// </summary>
        public string SheetName
        {
            get { return _sheetName; }
        }

        public int Row
        {
            get { return _rowIndex; }
        }

        public short Col
        {
            get { return (short)_colIndex; }
        }

        public bool IsRowAbsolute
        {
            get { return _isRowAbs; }
        }

        public bool IsColAbsolute
        {
            get { return _isColAbs; }
        }

        /// <summary>
        /// The sheet name, the 1-based row text and the column letters, e.g. { "S", "3", "B" }.
        /// </summary>
        public string[] CellRefParts
        {
            get
            {
                string row = _rowIndex < 0 ? string.Empty : (_rowIndex + 1).ToString();
                string col = _colIndex < 0 ? string.Empty : ConvertNumToColString(_colIndex);
                return new string[] { _sheetName, row, col };
            }
        }

        /// <summary>
        /// Column letters to a 0-based index, e.g. "A" gives 0 and "AB" gives 27; a '$' marker is
        /// skipped.
        /// </summary>
        public static int ConvertColStringToIndex(string reference)
        {
            int retval = 0;
            foreach (char ch in reference.ToUpperInvariant())
            {
                if (ch == ABSOLUTE_REFERENCE_MARKER)
                {
                    continue;
                }
                if (ch < 'A' || ch > 'Z')
                {
                    throw new ArgumentException("Bad column reference: " + reference);
                }
                retval = retval * 26 + (ch - 'A' + 1);
            }
            return retval - 1;
        }

        /// <summary>
        /// A 0-based column index to letters, e.g. 27 gives "AB".
        /// </summary>
        public static string ConvertNumToColString(int col)
        {
            int excelColNum = col + 1;
            StringBuilder colRef = new StringBuilder();
            while (excelColNum > 0)
            {
                int thisPart = excelColNum % 26;
                if (thisPart == 0)
                {
                    thisPart = 26;
                }
                excelColNum = (excelColNum - thisPart) / 26;
                colRef.Insert(0, (char)(thisPart + 'A' - 1));
            }
            return colRef.ToString();
        }

        /// <summary>
        /// The address as text, e.g. "B3", "$B$3" or "'My Sheet'!B3". An empty sheet name is
        /// left out like a missing one.
        /// </summary>
        public string FormatAsString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(_sheetName))
            {
                sb.Append(FormatSheetName(_sheetName));
                sb.Append(SHEET_NAME_DELIMITER);
            }
            if (_colIndex >= 0)
            {
                if (_isColAbs)
                {
                    sb.Append(ABSOLUTE_REFERENCE_MARKER);
                }
                sb.Append(ConvertNumToColString(_colIndex));
            }
            if (_rowIndex >= 0)
            {
                if (_isRowAbs)
                {
                    sb.Append(ABSOLUTE_REFERENCE_MARKER);
                }
                sb.Append(_rowIndex + 1);
            }
            return sb.ToString();
        }

        private static string ParseSheetName(string text)
        {
            if (text.Length >= 2 && text[0] == SPECIAL_NAME_DELIMITER && text[text.Length - 1] == SPECIAL_NAME_DELIMITER)
            {
                return text.Substring(1, text.Length - 2).Replace("''", "'");
            }
            return text;
        }

        private static string FormatSheetName(string sheetName)
        {
            foreach (char ch in sheetName)
            {
                if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
                {
                    return SPECIAL_NAME_DELIMITER + sheetName.Replace("'", "''") + SPECIAL_NAME_DELIMITER;
                }
            }
            return sheetName;
        }
    }
}
