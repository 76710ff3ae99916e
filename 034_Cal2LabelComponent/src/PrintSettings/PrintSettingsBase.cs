/*
 * Keeps printer, page and page-range settings and stores them as XML. The constructor starts from
 * the default settings of a new PrintDocument, with zero margins. SavePrintSettingsXml writes
 * every value under a PrintSettings element. LoadPrintSettingsXml reads the same element names
 * back and overwrites a value only when its element is present and parses, so missing or bad
 * entries keep what the instance already had. Clone chains the two: it saves this instance and
 * loads the result into a freshly constructed one, so only the values written to XML carry over.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Xml;

namespace Cal2.LabelComponent.PrintSettings
{
    public class PrintSettingsBase : IPrintSettings, ICloneable
    {
        #region Fields

        /// <summary>
        /// These element names are shared by saving and loading. Renaming one makes settings saved
        /// under the old name load as if that element were missing.
        /// </summary>
        public const string NODE_PRINTSETTINGS_ROOT = "PrintSettings";
        public const string NODE_PRINTSETTINGSPATH = "PrintSettingsPath";
        public const string NODE_ISHIDEPRINTSETTINGS = "IsHidePrintSettings";
        public const string NODE_PRINTRANGEOPTION = "PrintRangeOption";
        public const string NODE_SOMEPAGES = "SomePages";
        public const string NODE_PRINTPAGERANGE = "PrintPageRange";
        public const string NODE_PRINTPAGERANGE_PAGEFROM = "PageFrom";
        public const string NODE_PRINTPAGERANGE_PAGETO = "PageTo";
        public const string NODE_PRINTERSETTINGS = "PrinterSettings";
        public const string NODE_PRINTERSETTINGS_PRINTERNAME = "PrinterName";
        public const string NODE_PRINTERSETTINGS_DUPLEX = "Duplex";
        public const string NODE_PRINTERSETTINGS_COPIES = "Copies";
        public const string NODE_PAGESETTINGS = "PageSettings";
        public const string NODE_PAGESETTINGS_MARGINS = "Margins";
        public const string NODE_PAGESETTINGS_MARGINS_LEFT = "Left";
        public const string NODE_PAGESETTINGS_MARGINS_RIGHT = "Right";
        public const string NODE_PAGESETTINGS_MARGINS_TOP = "Top";
        public const string NODE_PAGESETTINGS_MARGINS_BOTTOM = "Bottom";
        public const string NODE_PAGESETTINGS_PAPERKIND = "PaperKind";
        public const string NODE_PAGESETTINGS_PAPERNAME = "PaperName";

        #endregion

        #region Properties

        /// <summary>
        /// The initializers and the constructor set the same defaults; LoadPrintSettingsXml
        /// replaces them only when matching elements exist.
        /// </summary>
        public virtual string PrintSettingsPath { get; set; } = string.Empty;

        public virtual bool IsHidePrintSettings { get; set; } = false;

        public virtual PrintRangeOption PrintRangeOption { get; set; } = PrintRangeOption.AllPages;

        /// <summary>
        /// 获取或设置要打印的页面范围。
        /// </summary>
        /// <value>表示指定页面范围的<see cref="PrintPageRange"/>实例集合。</value>
        public virtual List<PrintPageRange> SomePages { get; set; }

        /// <summary>
        /// 获取或设置与此<see cref="PrintDocument"/>关联的打印机设置。
        /// </summary>
        /// <value>一个<see cref="PrinterSettings"/>，指定关联的打印机，以及该打印机上纸张来源、打印到文件、打印机分辨率、双面打印、打印机上可用的纸张规格和界面的属性 。</value>
        public virtual PrinterSettings PrinterSettings { get; set; }

        /// <summary>
        /// 获取或设置与此<see cref="PrintDocument"/> 关联的页面设置。
        /// </summary>
        /// <value>一个<see cref="PageSettings"/>实例，表示特定于此页的默认页面设置。</value>
        public virtual PageSettings PageSettings { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// 初始化<see cref="PrintSettingsBase"/>类的新实例。
        /// </summary>
        public PrintSettingsBase()
        {
            // Printer and page settings come from a new PrintDocument, so they start out
            // describing the system's default printer.
            PrintDocument printDocument = new PrintDocument();
            this.PrinterSettings = printDocument.PrinterSettings;
            this.PageSettings = printDocument.PrinterSettings.DefaultPageSettings;
            // Margins are in hundredths of an inch. All four start at 0 and are replaced only by a
            // complete Margins element on load.
            this.PageSettings.Margins = new Margins(0, 0, 0, 0);

            this.PrintSettingsPath = string.Empty;
            this.IsHidePrintSettings = false;
            // The default is null rather than empty, and SavePrintSettingsXml writes no SomePages
            // element for null.
            this.SomePages = null;
            this.PrintRangeOption = PrintRangeOption.AllPages;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks only that PrinterSettings exists and that IsValid holds for its PrinterName; page
        /// settings and page ranges are not examined.
        /// </summary>
        public virtual bool Verify()
        {
            if (this.PrinterSettings == null)
            {
                return false;
            }
            else if (!this.PrinterSettings.IsValid)
            {
                return false;
            }

            return true;

        }

        public virtual void LoadPrintSettingsXml(XmlNode printSettingsXml)
        {
            // Accepts either the parent of the PrintSettings element, such as the XmlDocument that
            // SavePrintSettingsXml returns, or that element itself. A plain name in
            // SelectSingleNode looks only at direct children.
            XmlNode printSettingsRootXml = printSettingsXml.SelectSingleNode(NODE_PRINTSETTINGS_ROOT);
            if (printSettingsRootXml == null)
            {
                printSettingsRootXml = printSettingsXml; ;
            }

            //PrintSettingsPath
            XmlNode printSettingsPathNode = printSettingsRootXml.SelectSingleNode(NODE_PRINTSETTINGSPATH);
            if (printSettingsPathNode != null)
            {
                // An empty element sets the path to an empty string; a missing element keeps the
                // current path.
                this.PrintSettingsPath = printSettingsPathNode.InnerText;
            }

            //IsHidePrintSettings
            XmlNode isHidePrintSettingsNode = printSettingsRootXml.SelectSingleNode(NODE_ISHIDEPRINTSETTINGS);
            if (isHidePrintSettingsNode != null)
            {
                bool isHidePrintSettings;
                // bool.TryParse accepts true or false in any letter case, as written by the save
                // side; any other text leaves the flag unchanged.
                if (bool.TryParse(isHidePrintSettingsNode.InnerText, out isHidePrintSettings))
                {
                    this.IsHidePrintSettings = isHidePrintSettings;
                }
            }

            //PrintRangeOption
            XmlNode printRangeOptionNode = printSettingsRootXml.SelectSingleNode(NODE_PRINTRANGEOPTION);
            if (printRangeOptionNode != null)
            {
                PrintRangeOption printRangeOption;
                // Enum.TryParse is case-sensitive here and also accepts numbers. For example, 2
                // gives OddPages, and an undefined number such as 9 is stored as it is.
                if (Enum.TryParse(printRangeOptionNode.InnerText, out printRangeOption))
                {
                    this.PrintRangeOption = printRangeOption;
                }
            }

            //SomePages
            XmlNode somePagesNode = printSettingsRootXml.SelectSingleNode(NODE_SOMEPAGES);
            if (somePagesNode != null)
            {
                // A SomePages element always replaces the list, leaving it empty if none of its
                // ranges is valid. Without the element, the existing list stays, and it may be
                // null.
                this.SomePages = new List<PrintPageRange>();
                XmlNodeList printPageRangeNodes = somePagesNode.SelectNodes(NODE_PRINTPAGERANGE);
                if (printPageRangeNodes != null)
                {
                    foreach (XmlNode printPageRangeNode in printPageRangeNodes)
                    {
                        XmlNode printPageRangeFromNode = printPageRangeNode.SelectSingleNode(NODE_PRINTPAGERANGE_PAGEFROM);
                        XmlNode printPageRangeToNode = printPageRangeNode.SelectSingleNode(NODE_PRINTPAGERANGE_PAGETO);
                        // A range is kept only when both PageFrom and PageTo are present and parse
                        // as integers. Other ranges are skipped without error, and the kept values
                        // are not checked for order or sign.
                        if (printPageRangeFromNode != null && printPageRangeToNode != null)
                        {
                            int pageFrom;
                            int pageTo;
                            if (int.TryParse(printPageRangeFromNode.InnerText, out pageFrom) && int.TryParse(printPageRangeToNode.InnerText, out pageTo))
                            {
                                PrintPageRange psr = new PrintPageRange(pageFrom, pageTo);
                                this.SomePages.Add(psr);
                            }
                        }
                    }
                }
            }

            //Printer
            XmlNode printerSettingsNode = printSettingsRootXml.SelectSingleNode(NODE_PRINTERSETTINGS);
            if (printerSettingsNode != null)
            {
                XmlNode printerNameNode = printerSettingsNode.SelectSingleNode(NODE_PRINTERSETTINGS_PRINTERNAME);
                if (printerNameNode != null)
                {
                    // The name is assigned without checking that such a printer exists; Verify can
                    // test it afterwards.
                    this.PrinterSettings.PrinterName = printerNameNode.InnerText;
                }
                XmlNode printerDuplexNode = printerSettingsNode.SelectSingleNode(NODE_PRINTERSETTINGS_DUPLEX);
                if (printerDuplexNode != null)
                {
                    Duplex printerDuplex;
                    if (Enum.TryParse(printerDuplexNode.InnerText, out printerDuplex))
                    {
                        // Duplex follows the same Enum.TryParse rules as the print range option.
                        this.PrinterSettings.Duplex = printerDuplex;
                    }
                }
                XmlNode printerCopiesNode = printerSettingsNode.SelectSingleNode(NODE_PRINTERSETTINGS_COPIES);
                if (printerCopiesNode != null)
                {
                    short printerCopies;
                    // Text outside the short range, such as 40000, fails to parse and leaves
                    // Copies unchanged.
                    if (short.TryParse(printerCopiesNode.InnerText, out printerCopies))
                    {
                        this.PrinterSettings.Copies = printerCopies;
                    }
                }
            }

            //PageSettings
            XmlNode pageSettingsNode = printSettingsRootXml.SelectSingleNode(NODE_PAGESETTINGS);
            if (pageSettingsNode != null)
            {
                XmlNode marginsNode = pageSettingsNode.SelectSingleNode(NODE_PAGESETTINGS_MARGINS);
                if (marginsNode != null)
                {
                    XmlNode marginsLeftNode = marginsNode.SelectSingleNode(NODE_PAGESETTINGS_MARGINS_LEFT);
                    XmlNode marginsRightNode = marginsNode.SelectSingleNode(NODE_PAGESETTINGS_MARGINS_RIGHT);
                    XmlNode marginsTopNode = marginsNode.SelectSingleNode(NODE_PAGESETTINGS_MARGINS_TOP);
                    XmlNode marginsBottomNode = marginsNode.SelectSingleNode(NODE_PAGESETTINGS_MARGINS_BOTTOM);
                    // Margins are replaced only as a whole. If any of the four is missing or not
                    // an integer, the previous margins stay.
                    if (marginsLeftNode != null && marginsRightNode != null && marginsTopNode != null && marginsBottomNode != null)
                    {
                        int left;
                        int right;
                        int top;
                        int bottom;
                        if (int.TryParse(marginsLeftNode.InnerText, out left) && int.TryParse(marginsRightNode.InnerText, out right) && int.TryParse(marginsTopNode.InnerText, out top) && int.TryParse(marginsBottomNode.InnerText, out bottom))
                        {
                            Margins margins = new Margins(left, right, top, bottom);
                            this.PageSettings.Margins = margins;
                        }
                    }
                }

                // Paper name takes priority over paper kind. The kind is tried only when the name
                // element is missing or does not match exactly one size.
                bool doCheckSupportedPaperSizes = true;
                if (doCheckSupportedPaperSizes)
                {
                    XmlNode paperNameNode = pageSettingsNode.SelectSingleNode(NODE_PAGESETTINGS_PAPERNAME);
                    if (paperNameNode != null)
                    {
                        var paperName = paperNameNode.InnerText;
                        List<PaperSize> paperSizes;
                        // Looks for a size whose PaperName equals the saved text exactly among the
                        // sizes the printer reports. Two or more matches are treated the same as
                        // none.
                        bool ok = this.TryGetPaperSizes(this.PageSettings, ((PaperSize s) => s.PaperName == paperName), out paperSizes);
                        if (ok && paperSizes.Count == 1)
                        {
                            PaperSize paperSize = paperSizes.First();
                            this.PageSettings.PaperSize = paperSize;
                            doCheckSupportedPaperSizes = false;
                        }
                    }
                }
                if (doCheckSupportedPaperSizes)
                {
                    XmlNode paperKindNode = pageSettingsNode.SelectSingleNode(NODE_PAGESETTINGS_PAPERKIND);
                    if (paperKindNode != null)
                    {
                        PaperKind paperKind;
                        if (Enum.TryParse(paperKindNode.InnerText, out paperKind))
                        {
                            List<PaperSize> paperSizes;
                            // A saved kind such as A4 is applied only if the printer reports
                            // exactly one size of that kind. If neither lookup succeeds, the
                            // current paper size stays.
                            bool ok = this.TryGetPaperSizes(this.PageSettings, ((PaperSize s) => s.Kind == paperKind), out paperSizes);
                            if (ok && paperSizes.Count == 1)
                            {
                                PaperSize paperSize = paperSizes.First();
                                this.PageSettings.PaperSize = paperSize;
                                doCheckSupportedPaperSizes = false;
                            }
                        }
                    }
                }

            }

        }

        public virtual XmlDocument SavePrintSettingsXml()
        {
            // Each call creates a new document with a UTF-8 standalone declaration and a single
            // PrintSettings root, so the result can be passed straight to LoadPrintSettingsXml.
            XmlDocument printSettingsXml = new XmlDocument();
            XmlNode xmlDeclaration = printSettingsXml.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            printSettingsXml.AppendChild(xmlDeclaration);

            XmlNode printSettingsRootXml = printSettingsXml.CreateElement(NODE_PRINTSETTINGS_ROOT);
            printSettingsXml.AppendChild(printSettingsRootXml);

            XmlNode printSettingsPathNode = printSettingsXml.CreateElement(NODE_PRINTSETTINGSPATH);
            printSettingsRootXml.AppendChild(printSettingsPathNode);
            printSettingsPathNode.InnerText = this.PrintSettingsPath;

            XmlNode isHidePrintSettingsNode = printSettingsXml.CreateElement(NODE_ISHIDEPRINTSETTINGS);
            printSettingsRootXml.AppendChild(isHidePrintSettingsNode);
            // Written as True or False, which bool.TryParse reads back.
            isHidePrintSettingsNode.InnerText = this.IsHidePrintSettings.ToString();

            XmlNode printRangeOptionNode = printSettingsXml.CreateElement(NODE_PRINTRANGEOPTION);
            printSettingsRootXml.AppendChild(printRangeOptionNode);
            // Enums are written by name, for example SomePages, so the saved text does not depend
            // on their numeric values.
            printRangeOptionNode.InnerText = this.PrintRangeOption.ToString();

            // An empty list writes an empty SomePages element, which loads back as an empty list.
            // A null list writes nothing, so loading keeps whatever list the target already had.
            if (this.SomePages != null)
            {
                XmlNode somePagesNode = printSettingsXml.CreateElement(NODE_SOMEPAGES);
                printSettingsRootXml.AppendChild(somePagesNode);
                foreach (var item in this.SomePages)
                {
                    XmlNode printPageRangeNode = printSettingsXml.CreateElement(NODE_PRINTPAGERANGE);
                    somePagesNode.AppendChild(printPageRangeNode);
                    XmlNode printPageRangeFromNode = printSettingsXml.CreateElement(NODE_PRINTPAGERANGE_PAGEFROM);
                    XmlNode printPageRangeToNode = printSettingsXml.CreateElement(NODE_PRINTPAGERANGE_PAGETO);
                    printPageRangeNode.AppendChild(printPageRangeFromNode);
                    printPageRangeNode.AppendChild(printPageRangeToNode);
                    printPageRangeFromNode.InnerText = item.PageFrom.ToString();
                    printPageRangeToNode.InnerText = item.PageTo.ToString();
                }
            }

            // PrinterSettings, PageSettings and its PaperSize must be non-null from here on,
            // because their members are read without checks.
            XmlNode printerSettingsNode = printSettingsXml.CreateElement(NODE_PRINTERSETTINGS);
            printSettingsRootXml.AppendChild(printerSettingsNode);
            XmlNode printerNameNode = printSettingsXml.CreateElement(NODE_PRINTERSETTINGS_PRINTERNAME);
            printerSettingsNode.AppendChild(printerNameNode);
            printerNameNode.InnerText = this.PrinterSettings.PrinterName;
            XmlNode printerDuplexNode = printSettingsXml.CreateElement(NODE_PRINTERSETTINGS_DUPLEX);
            printerSettingsNode.AppendChild(printerDuplexNode);
            printerDuplexNode.InnerText = this.PrinterSettings.Duplex.ToString();
            XmlNode printerCopiesNode = printSettingsXml.CreateElement(NODE_PRINTERSETTINGS_COPIES);
            printerSettingsNode.AppendChild(printerCopiesNode);
            printerCopiesNode.InnerText = this.PrinterSettings.Copies.ToString();

            XmlNode pageSettingsNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS);
            printSettingsRootXml.AppendChild(pageSettingsNode);
            XmlNode marginsNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_MARGINS);
            pageSettingsNode.AppendChild(marginsNode);
            XmlNode marginsLeftNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_MARGINS_LEFT);
            XmlNode marginsRightNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_MARGINS_RIGHT);
            XmlNode marginsTopNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_MARGINS_TOP);
            XmlNode marginsBottomNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_MARGINS_BOTTOM);
            marginsNode.AppendChild(marginsLeftNode);
            marginsNode.AppendChild(marginsRightNode);
            marginsNode.AppendChild(marginsTopNode);
            marginsNode.AppendChild(marginsBottomNode);
            marginsLeftNode.InnerText = this.PageSettings.Margins.Left.ToString();
            marginsRightNode.InnerText = this.PageSettings.Margins.Right.ToString();
            marginsTopNode.InnerText = this.PageSettings.Margins.Top.ToString();
            marginsBottomNode.InnerText = this.PageSettings.Margins.Bottom.ToString();
            // Both the paper kind and the paper name are saved, so loading can fall back to the
            // kind when the name does not match exactly one size.
            XmlNode paperKindNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_PAPERKIND);
            pageSettingsNode.AppendChild(paperKindNode);
            paperKindNode.InnerText = this.PageSettings.PaperSize.Kind.ToString();
            XmlNode paperNameNode = printSettingsXml.CreateElement(NODE_PAGESETTINGS_PAPERNAME);
            pageSettingsNode.AppendChild(paperNameNode);
            paperNameNode.InnerText = this.PageSettings.PaperSize.PaperName.ToString();
            return printSettingsXml;
        }

        /// <summary>
        /// Collects every paper size of the settings' printer that satisfies the condition, in the
        /// order reported. The list is never null, and the result is true only when it has at least
        /// one entry.
        /// </summary>
        private bool TryGetPaperSizes(PageSettings pageSettings, Predicate<PaperSize> condition, out List<PaperSize> paperSizes)
        {
            bool result = false;
            paperSizes = new List<PaperSize>();

            foreach (PaperSize paperSize in pageSettings.PrinterSettings.PaperSizes)
            {
                if (condition(paperSize))
                {
                    paperSizes.Add(paperSize);
                    result = true;
                }
            }
            return result;
        }

        public object Clone()
        {
            // Always creates a PrintSettingsBase, so a derived instance clones to the base type.
            // Settings not written to XML take the new instance's defaults instead of this
            // instance's values.
            PrintSettingsBase printSettings = new PrintSettingsBase();
            XmlDocument printSettingsXml = this.SavePrintSettingsXml();
            printSettings.LoadPrintSettingsXml(printSettingsXml);
            return printSettings;
        }

        #endregion
    }
}
