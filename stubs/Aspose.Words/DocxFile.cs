// Stand-in for the .docx reading and writing of Aspose.Words (paid, not served here): NPOI's
// XWPF does the work. Table descriptions, which NPOI does not model, are read from the
// document part's XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.Model;
using NPOI.XWPF.UserModel;

namespace Aspose.Words
{
    internal static class DocxFile
    {
        private const string WordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private const double EmuPerPoint = 12700;

        public static void Read(Document document, string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            XWPFDocument xdoc;
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                xdoc = new XWPFDocument(ms);
            }
            List<string> descriptions = ReadTableDescriptions(bytes);

            // Everything in the body goes into a single Section, and every header and footer is
            // attached to it; Aspose.Words instead keeps each section of the file as its own
            // Section with its own headers and footers.
            Section section = document.Add(new Section());
            int tableIndex = 0;
            foreach (IBodyElement element in xdoc.BodyElements)
            {
                if (element is XWPFParagraph)
                {
                    section.Body.Add(ReadParagraph((XWPFParagraph)element));
                }
                else if (element is XWPFTable)
                {
                    Table table = ReadTable((XWPFTable)element);
                    table.Description = tableIndex < descriptions.Count ? descriptions[tableIndex] : string.Empty;
                    tableIndex++;
                    section.Body.Add(table);
                }
            }
            foreach (XWPFHeader header in xdoc.HeaderList)
            {
                section.Add(ReadHeaderFooter(new HeaderFooter(true), header.BodyElements));
            }
            foreach (XWPFFooter footer in xdoc.FooterList)
            {
                section.Add(ReadHeaderFooter(new HeaderFooter(false), footer.BodyElements));
            }
        }

        public static void Write(Document document, string fileName)
        {
            XWPFDocument xdoc = new XWPFDocument();
            bool first = true;
            foreach (Section section in document.Sections)
            {
                // A later section starts only with a page break here, whereas Aspose.Words writes
                // a real section break that keeps each section's page setup.
                bool sectionStart = !first;
                foreach (Node child in section.Body.Children)
                {
                    if (child is Paragraph)
                    {
                        XWPFParagraph xp = xdoc.CreateParagraph();
                        xp.IsPageBreak = ((Paragraph)child).PageBreakBefore || sectionStart;
                        WriteRuns(xp, (Paragraph)child);
                    }
                    else if (child is Table)
                    {
                        if (sectionStart)
                        {
                            xdoc.CreateParagraph().IsPageBreak = true;
                        }
                        WriteTable(xdoc, (Table)child);
                    }
                    sectionStart = false;
                    first = false;
                }
            }

            // Only the first section's headers and footers are written, each as the default type
            // and as one plain-text run per paragraph; Aspose.Words saves every section's headers
            // and footers with their tables and formatting.
            Section firstSection = document.Sections.FirstOrDefault();
            if (firstSection != null)
            {
                XWPFHeaderFooterPolicy policy = null;
                foreach (HeaderFooter hf in firstSection.HeadersFooters)
                {
                    XWPFParagraph[] paragraphs = hf.Paragraphs.Select(p =>
                    {
                        XWPFParagraph xp = new XWPFParagraph(new CT_P(), xdoc);
                        xp.CreateRun().SetText(p.GetText().TrimEnd(ControlChar.ParagraphBreak));
                        return xp;
                    }).ToArray();
                    if (paragraphs.Length == 0)
                    {
                        continue;
                    }
                    policy = policy ?? new XWPFHeaderFooterPolicy(xdoc);
                    if (hf.IsHeader)
                    {
                        policy.CreateHeader(ST_HdrFtr.@default, paragraphs);
                    }
                    else
                    {
                        policy.CreateFooter(ST_HdrFtr.@default, paragraphs);
                    }
                }
            }

            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                xdoc.Write(fs);
            }
        }

        private static Paragraph ReadParagraph(XWPFParagraph xp)
        {
            Paragraph paragraph = new Paragraph() { PageBreakBefore = xp.IsPageBreak };
            // Only text, breaks, tabs and pictures are read from a run, and run formatting such as
            // font or bold is dropped, whereas Aspose.Words keeps it on the Run.
            foreach (XWPFRun xr in xp.Runs)
            {
                string text = RunText(xr);
                if (text.Length > 0)
                {
                    paragraph.Add(new Run(text));
                }
                foreach (XWPFPicture picture in xr.GetEmbeddedPictures())
                {
                    XWPFPictureData data = picture.GetPictureData();
                    if (data == null)
                    {
                        continue;
                    }
                    double width = 0;
                    double height = 0;
                    try
                    {
                        width = picture.GetCTPicture().spPr.xfrm.ext.cx / EmuPerPoint;
                        height = picture.GetCTPicture().spPr.xfrm.ext.cy / EmuPerPoint;
                    }
                    catch (NullReferenceException)
                    {
                    }
                    paragraph.Add(new Shape(data.Data, data.GetPictureType(), width, height));
                }
            }
            return paragraph;
        }

        /// <summary>
        /// The text of a run; a page break becomes '\f', a line break '\v', a tab '\t'.
        /// </summary>
        private static string RunText(XWPFRun xr)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object item in xr.GetCTR().Items)
            {
                if (item is CT_Text)
                {
                    sb.Append(((CT_Text)item).Value);
                }
                else if (item is CT_Br)
                {
                    CT_Br br = (CT_Br)item;
                    sb.Append(br.typeSpecified && br.type == ST_BrType.page ? ControlChar.PageBreak : '\v');
                }
                else if (item is CT_TabStop || item is CT_PTab)
                {
                    sb.Append('\t');
                }
            }
            return sb.ToString();
        }

        private static Table ReadTable(XWPFTable xt)
        {
            Table table = new Table();
            foreach (XWPFTableRow xr in xt.Rows)
            {
                Row row = table.Add(new Row());
                foreach (XWPFTableCell xc in xr.GetTableCells())
                {
                    Cell cell = row.Add(new Cell());
                    foreach (XWPFParagraph xp in xc.Paragraphs)
                    {
                        cell.Add(ReadParagraph(xp));
                    }
                }
            }
            return table;
        }

        private static HeaderFooter ReadHeaderFooter(HeaderFooter headerFooter, IList<IBodyElement> elements)
        {
            foreach (IBodyElement element in elements)
            {
                if (element is XWPFParagraph)
                {
                    headerFooter.Add(ReadParagraph((XWPFParagraph)element));
                }
                else if (element is XWPFTable)
                {
                    headerFooter.Add(ReadTable((XWPFTable)element));
                }
            }
            return headerFooter;
        }

        private static void WriteRuns(XWPFParagraph xp, Paragraph paragraph)
        {
            foreach (Node child in paragraph.Children)
            {
                Run run = child as Run;
                if (run != null)
                {
                    string[] pages = run.Text.Split(ControlChar.PageBreak);
                    for (int i = 0; i < pages.Length; i++)
                    {
                        if (i > 0)
                        {
                            xp.CreateRun().AddBreak(BreakType.PAGE);
                        }
                        if (pages[i].Length > 0)
                        {
                            xp.CreateRun().SetText(pages[i]);
                        }
                    }
                    continue;
                }
                Shape shape = child as Shape;
                if (shape != null)
                {
                    using (MemoryStream ms = new MemoryStream(shape.ImageBytes))
                    {
                        xp.CreateRun().AddPicture(ms, shape.PictureType, "image", (int)(shape.Width * EmuPerPoint), (int)(shape.Height * EmuPerPoint));
                    }
                }
            }
        }

        private static void WriteTable(XWPFDocument xdoc, Table table)
        {
            List<Row> rows = table.Rows.ToList();
            if (rows.Count == 0)
            {
                return;
            }
            int columns = Math.Max(1, rows.Max(r => r.Cells.Count));
            XWPFTable xt = xdoc.CreateTable(rows.Count, columns);
            for (int i = 0; i < rows.Count; i++)
            {
                XWPFTableRow xr = xt.GetRow(i);
                List<Cell> cells = rows[i].Cells.ToList();
                for (int j = 0; j < cells.Count; j++)
                {
                    XWPFTableCell xc = xr.GetCell(j) ?? xr.AddNewTableCell();
                    List<Paragraph> paragraphs = cells[j].Paragraphs.ToList();
                    for (int k = 0; k < paragraphs.Count; k++)
                    {
                        XWPFParagraph xp = k < xc.Paragraphs.Count ? xc.Paragraphs[k] : xc.AddParagraph();
                        WriteRuns(xp, paragraphs[k]);
                    }
                }
            }
        }

        /// <summary>
        /// The descriptions (w:tblDescription) of the body's tables, in order; "" for a table
        /// without one.
        /// </summary>
        private static List<string> ReadTableDescriptions(byte[] docx)
        {
            List<string> descriptions = new List<string>();
            using (MemoryStream ms = new MemoryStream(docx))
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Read))
            {
                ZipArchiveEntry entry = zip.GetEntry("word/document.xml");
                if (entry == null)
                {
                    return descriptions;
                }
                XmlDocument xml = new XmlDocument();
                using (Stream stream = entry.Open())
                {
                    xml.Load(stream);
                }
                XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
                ns.AddNamespace("w", WordNamespace);
                foreach (XmlNode tbl in xml.SelectNodes("/w:document/w:body/w:tbl", ns))
                {
                    XmlNode description = tbl.SelectSingleNode("w:tblPr/w:tblDescription/@w:val", ns);
                    descriptions.Add(description == null ? string.Empty : description.Value);
                }
            }
            return descriptions;
        }
    }
}
