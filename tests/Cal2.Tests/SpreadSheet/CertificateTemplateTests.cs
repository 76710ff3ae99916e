/*
 * Builds an XLSX certificate template in memory with NPOI, fills it through ExcelBuildingTool and
 * CommentRuleBase, then reopens the written bytes to check the cell text and the rules taken from
 * cell comments. MakeTemplate produces the template bytes. Fill replaces #...# tokens in every
 * string cell, turns recognised comments into rules in the caller's list, and writes SetValue
 * rules back into their cells. The other facts call the text parser, the seal rule and the address
 * helpers directly. ExcelBuildingTool.DatetimeCultureFormat is static, so the fill test sets it
 * before any data is converted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Cal2.Tests.SpreadSheet
{
    /// <summary>
    /// A spreadsheet certificate filled from a template: the template is made here with NPOI, its
    /// text functions and comment rules are worked out by Cal2.SpreadSheet, and the filled
    /// workbook is written, read back and checked.
    /// </summary>
    public class CertificateTemplateTests
    {
        /// <summary>
        /// Shared by sheet creation, the lookup in Fill, the read-back, the NPOIValue cell entry in
        /// the test data and the SheetName expected on rules, so all of these stay aligned through
        /// this one constant.
        /// </summary>
        private const string SheetName = "Cert";

        /// <summary>
        /// Returns the template as XLSX bytes, so Fill opens its own workbook from them and the
        /// template workbook built here is never written to again.
        /// </summary>
        private static byte[] MakeTemplate()
        {
            XSSFWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(SheetName);
            IDrawing drawing = sheet.CreateDrawingPatriarch();
            ICreationHelper factory = workbook.GetCreationHelper();

            // Reuses a row if one already exists, because text and note both write into rows 0, 2
            // and 4.
            Action<int, int, string> text = (r, c, t) => (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c).SetCellValue(t);
            Action<int, int, string> note = (r, c, t) =>
            {
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                // GetCell before CreateCell keeps any cell that already holds text. The notes all
                // sit in column 3, which no text call touches, so each note gets a new blank cell;
                // row 6 exists only because of its note.
                ICell cell = row.GetCell(c) ?? row.CreateCell(c);
                IClientAnchor anchor = factory.CreateClientAnchor();
                // The anchor spans from the cell to two columns right and three rows down; for
                // example, the note at (4,3) covers columns 3 to 5 and rows 4 to 7. The barcode
                // check later expects Row1 4 and Col1 3, the comment's own cell.
                anchor.Col1 = c;
                anchor.Col2 = c + 2;
                anchor.Row1 = r;
                anchor.Row2 = r + 3;
                IComment comment = drawing.CreateCellComment(anchor);
                comment.String = factory.CreateRichTextString(t);
                cell.CellComment = comment;
            };

            // Each of these six rows in column 0 has its own assertion in
            // TemplateIsFilledAndReadsBack.
            text(0, 0, "Certificate No. #CERTNO#");
            text(1, 0, "Calibrated on #CALDATE:DA2#");
            text(2, 0, "Temperature: #RTEMP#");
            text(3, 0, "Error: #ERROR:NA#");
            text(4, 0, "Reading #CERT!B6#");
            text(5, 0, "Unknown #NOSUCHFIELD# stays");
            // Three notes are rules: a JSON signature with a rotation, the SetValue form, and a
            // JSON barcode whose value is itself a token. The last note is plain text, which the
            // fill test expects to stay a comment.
            note(0, 3, "{\"Type\":\"Signature\",\"Value\":\"Verifier\",\"Rotate\":\"90\"}");
            note(2, 3, "SetValue:Operator");
            note(4, 3, "{\"Type\":\"Barcode\",\"Value\":\"#CERTNO#\"}");
            note(6, 3, "Only a remark");

            using (MemoryStream ms = new MemoryStream())
            {
                workbook.Write(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Walks every row and cell once, in row order. String cells have their tokens replaced.
        /// Each comment that LoadComment turns into a rule has its Value parsed with the same
        /// fields, is appended to rules and is removed from its cell; comments that give null stay.
        /// Rules already in the list are kept and also take part in the SetValue step.
        /// </summary>
        private static byte[] Fill(byte[] template, List<NPOIValue> data, List<CommentRuleBase> rules)
        {
            Dictionary<object, object> fields = ExcelBuildingTool.Convert(data);
            XSSFWorkbook workbook = new XSSFWorkbook(new MemoryStream(template));
            ISheet sheet = workbook.GetSheet(SheetName);

            // The bounds are inclusive, and rows between them may be missing, hence the null
            // check; for this template they run from 0 to 6.
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                // Enumerates a copy of the cell list, so the body can change cells while the loop
                // walks them.
                foreach (ICell cell in row.Cells.ToList())
                {
                    // Note-only cells are blank rather than string, so they skip parsing but still
                    // reach the comment check.
                    if (cell.CellType == CellType.String)
                    {
                        cell.SetCellValue(ExcelBuildingTool.ParseTextFunction(fields, cell.StringCellValue));
                    }
                    IComment comment = cell.CellComment;
                    if (comment != null)
                    {
                        CommentRuleBase rule = CommentRuleBase.LoadComment(new CommentInfo()
                        {
                            SheetName = SheetName,
                            RowIndex = comment.Row,
                            ColumnIndex = comment.Column,
                            Note = comment.String.String
                        });
                        if (rule != null)
                        {
                            // Rule values can hold tokens too; the barcode note's "#CERTNO#"
                            // becomes "C-2024-001" here.
                            rule.Value = ExcelBuildingTool.ParseTextFunction(fields, rule.Value);
                            rules.Add(rule);
                            // Removing the comment only for recognised rules is what leaves the
                            // plain remark at (6,3) in place.
                            cell.RemoveCellComment();
                        }
                    }
                }
            }

            // Runs after the walk, so a value written here is not sent through ParseTextFunction a
            // second time. It relies on each SetValue rule's row and cell existing; for rules
            // taken from this sheet they do, since each came from a cell's comment.
            foreach (CommentRuleSetValue rule in rules.OfType<CommentRuleSetValue>())
            {
                sheet.GetRow(rule.RowIndex).GetCell(rule.ColumnIndex).SetCellValue(rule.Value);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                workbook.Write(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void TemplateIsFilledAndReadsBack()
        {
            // Set before Convert so that CALDATE is formatted with the invariant culture; the test
            // expects "2024/03/05".
            ExcelBuildingTool.DatetimeCultureFormat = CultureInfo.InvariantCulture.DateTimeFormat;
            // NPOIValue(SheetName, 5, 1, "12.5") is a cell entry at zero-based row 5, column 1,
            // which is B6, and the "#CERT!B6#" token is expected to read it back as "Reading
            // 12.5".
            List<NPOIValue> data = new List<NPOIValue>()
            {
                new NPOIValue("CERTNO", "C-2024-001"),
                new NPOIValue("CALDATE", new DateTime(2024, 3, 5)),
                new NPOIValue("ERROR", "-0.250"),
                new NPOIValue("OPERATOR", "Li Lei"),
                new NPOIValue("TEMP", string.Empty),
                new NPOIValue(SheetName, 5, 1, "12.5"),
            };
            List<CommentRuleBase> rules = new List<CommentRuleBase>();

            byte[] certificate = Fill(MakeTemplate(), data, rules);

            ISheet sheet = new XSSFWorkbook(new MemoryStream(certificate)).GetSheet(SheetName);
            Func<int, int, string> value = (r, c) => sheet.GetRow(r).GetCell(c).StringCellValue;
            Assert.Equal("Certificate No. C-2024-001", value(0, 0));
            Assert.Equal("Calibrated on 2024/03/05", value(1, 0));
            // The empty TEMP value is expected to print as "/".
            Assert.Equal("Temperature: /", value(2, 0));
            // "-0.250" with the NA suffix is expected as "0.250", with the sign dropped.
            Assert.Equal("Error: 0.250", value(3, 0));
            Assert.Equal("Reading 12.5", value(4, 0));
            // A token that names no field is expected to be left as written.
            Assert.Equal("Unknown #NOSUCHFIELD# stays", value(5, 0));
            // The cell that carried the SetValue note is expected to hold the OPERATOR value once
            // the rule is applied.
            Assert.Equal("Li Lei", value(2, 3));
            // The signature's comment was removed because it became a rule, while the plain
            // remark's comment stayed.
            Assert.Null(sheet.GetRow(0).GetCell(3).CellComment);
            Assert.NotNull(sheet.GetRow(6).GetCell(3).CellComment);

            // Four notes give three rules, because the plain remark gives none.
            Assert.Equal(3, rules.Count);
            CommentRuleSignature signature = Assert.Single(rules.OfType<CommentRuleSignature>());
            Assert.Equal(CommentRuleSignature.VALUE_VERIFIER, signature.Value);
            // The note's Rotate "90" is expected to map to Rotate90FlipNone.
            Assert.Equal(System.Drawing.RotateFlipType.Rotate90FlipNone, signature.RotateFlip);
            Assert.Equal(SheetName, signature.SheetName);
            Assert.Equal(0, signature.RowIndex);
            Assert.Equal(3, signature.ColumnIndex);

            CommentRuleSetValue setValue = Assert.Single(rules.OfType<CommentRuleSetValue>());
            Assert.Equal(CommentRuleSetValue.TYPE, setValue.Type);

            CommentRulePictureBarcode barcode = Assert.Single(rules.OfType<CommentRulePictureBarcode>());
            Assert.Equal("C-2024-001", barcode.Value);
            // The barcode note names no format, and the test expects QR_CODE.
            Assert.Equal(CommentBarcodeFormat.QR_CODE, barcode.Writer.Format);
            Assert.Equal(4, barcode.Anchor.Row1);
            Assert.Equal(3, barcode.Anchor.Col1);
        }

        [Fact]
        public void FormattedFieldWhoseNameHoldsPageLettersIsEvaluated()
        {
            // "TYPICALERROR" holds the letters PI but is no page number field.
            Dictionary<object, object> fields = ExcelBuildingTool.Convert(new List<NPOIValue>() { new NPOIValue("TYPICALERROR", "-0.250") });

            Assert.Equal("Typical error 0.250", ExcelBuildingTool.ParseTextFunction(fields, "Typical error #TYPICALERROR:NA#"));
        }

        [Fact]
        public void SheetsWithTheSameLowercaseInitialKeepTheirOwnCellValues()
        {
            Dictionary<object, object> fields = ExcelBuildingTool.Convert(new List<NPOIValue>()
            {
                new NPOIValue("data", 0, 0, "1.5"),
                new NPOIValue("detail", 0, 0, "2.5"),
            });

            // The sheets "data" and "detail" share the initial d and hold different A1 values; the
            // test expects each token to read its own sheet, 1.5 and then 2.5, rather than one
            // value replacing the other.
            Assert.Equal("1.5 / 2.5", ExcelBuildingTool.ParseTextFunction(fields, "#DA1# / #D2A1#"));
        }

        [Fact]
        public void SealEndCellInR1C1FormGivesTheSameAreaAsInA1Form()
        {
            CommentRuleSeal seal = (CommentRuleSeal)CommentRuleBase.LoadComment(new CommentInfo()
            {
                SheetName = SheetName,
                RowIndex = 0,
                ColumnIndex = 0,
                Note = "{\"Type\":\"Seal\",\"Value\":\"Seal\",\"EndCell\":\"R3C2\"}"
            });

            // The end indexes are read only after GetCellIndex has run. R3C2 names row 3, column
            // 2, the same cell as B3.
            seal.GetCellIndex();

            // "B3" gives 3 and 2 (one past the named cell).
            Assert.Equal(new[] { 3, 2 }, new[] { seal.EndRowIndex, seal.EndColumnIndex });
        }

        [Fact]
        public void CellAddressesParseAndFormat()
        {
            NPOIValue leftTop;
            NPOIValue rightBottom;
            // Parsed indexes are zero-based: B3 is row 2, column 1, and D10 is row 9, column 3.
            Assert.True(NPOIValue.TryParseCellRange("B3:D10", out leftTop, out rightBottom));
            Assert.Equal(2, leftTop.Row);
            Assert.Equal(1, leftTop.Column);
            Assert.Equal(9, rightBottom.Row);
            Assert.Equal(3, rightBottom.Column);
            // Row 11 prints as 12 and column 27 as AB (A is 0, Z is 25, AA is 26); the sheet name
            // contains a space, so it is quoted.
            Assert.Equal("'My Sheet'!AB12", new NPOIValue("My Sheet", 11, 27, null).GetCellName());

            int firstRow, firstColumn, lastRow, lastColumn;
            // The reversed range "B3:A1" is expected to come back ordered, with first row and
            // column 0 and last row 2, column 1.
            Assert.True(ExcelBuildingTool.TryParseStringAddressToIndexAddress("B3:A1", out firstRow, out firstColumn, out lastRow, out lastColumn));
            Assert.Equal(new[] { 0, 0, 2, 1 }, new[] { firstRow, firstColumn, lastRow, lastColumn });
            // A single cell with no second address is expected to fail.
            Assert.False(ExcelBuildingTool.TryParseStringAddressToIndexAddress("B3", out firstRow, out firstColumn, out lastRow, out lastColumn));
        }
    }
}
