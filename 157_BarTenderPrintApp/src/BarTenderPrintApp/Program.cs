/*
 * Handles one command-line argument made of three pipe-separated fields: an option, a Base64 UTF-8
 * path to a task XML file, and a Base64 path to a result file. The exit status is a BCError code.
 * It opens a bpac Document and picks the first installed printer that is both supported and
 * online. For SCAN it stops there and reports whether one was found; any other option loads the
 * XML, opens the template it names, fills template objects from each Barcode's Items and prints.
 * Error text goes to the result file, and the document is closed on every exit once created.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using bpac;

namespace BarTenderPrintApp
{
    class Program
    {
        static int Main(string[] args)
        {
            ///解析参数
            if (args.Length < 1) return (int)BCError.xmlError;

            string strArg = args[0];
            string[] strArray = strArg.Split('|');
            // Fewer than three fields returns argError, and any extra fields are ignored.
            if (strArray.Length < 3) return (int)BCError.argError;

            string strOption = "";
            string strXmlFile = "";
            string strPrintFile = "";
            string strError = "";
            string strPrinter = "";


            Document doc = null;

            try
            {
                strOption = strArray[0];
                strXmlFile = Encoding.UTF8.GetString(Convert.FromBase64String(strArray[1]));
                strPrintFile = Encoding.UTF8.GetString(Convert.FromBase64String(strArray[2]));

                // Removing a leftover result file means its contents afterwards come only from
                // this run, though several early returns write nothing.
                if (File.Exists(strPrintFile))
                {
                    File.SetAttributes(strPrintFile, FileAttributes.Normal);
                    File.Delete(strPrintFile);
                }

                //获取系统打印机列表
                doc = new Document();
                try
                {
                    object[] arrPrinters = (object[])((IPrinter)doc.Printer).GetInstalledPrinters();
                    string[] strPrinters = new string[arrPrinters.Length];
                    for (int i = 0; i < arrPrinters.Length; i++)
                    {
                        strPrinters[i] = (string)arrPrinters[i];
                    }

                    // If no printer matches, vi stays 0 and the two flags keep the results for the
                    // last printer checked, which the check below relies on.
                    int vi = 0;
                    bool bSupported = false;
                    bool bOnline = false;
                    for (int i = 0; i < strPrinters.Length; i++)
                    {
                        bSupported = ((IPrinter)doc.Printer).IsPrinterSupported(strPrinters[i]);
                        bOnline = ((IPrinter)doc.Printer).IsPrinterOnline(strPrinters[i]);
                        if (bSupported && bOnline)
                        {
                            vi = i;
                            break;
                        }
                    }

                    // If no printer is both supported and online, the printer name is left empty.
                    // With no printers installed, the index throws and the catch returns
                    // listPrinterFaild.
                    strPrinter = strPrinters[vi];
                    if (!(bSupported && bOnline)) strPrinter = "";
                }
                catch (Exception ex)
                {
                    File.WriteAllText(strPrintFile, ex.Message + ex.InnerException, Encoding.UTF8);
                    return (int)BCError.listPrinterFaild;
                }

                //执行任务
                if (strOption.Equals(TaskNoteConfig.strTaskScan))
                {
                    // Only the printer search matters for SCAN, so the XML file is never loaded.
                    return strPrinter.Length > 0 ? (int)BCError.stPass : (int)BCError.noPrinter;
                }

                //只执行打印任务
                if (strPrinter.Length == 0) return (int)BCError.noPrinter;

                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(strXmlFile);

                // If this path is missing, nodeRoot is null, and the NullReferenceException below
                // is not a COMException, so the outer catch returns runError.
                XmlNode nodeRoot = XmlDoc.SelectSingleNode(TaskNoteConfig.strTaskRootNode + "/" + TaskNoteConfig.strTaskTplFile);

                string strTplError = "";
                string strTplFile = "";
                try
                {
                    strTplFile = Encoding.UTF8.GetString(Convert.FromBase64String(nodeRoot.InnerText));
                    if (!File.Exists(strTplFile)) return (int)BCError.noTemplate;

                    // This returns the Document's own ErrorCode rather than a BCError value.
                    if (!doc.Open(strTplFile)) return doc.ErrorCode;

                    doc.SetPrinter(strPrinter, false);
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    strTplError = "Unable to open template file: " + strTplFile + "\nReason: " + ex.Message;
                    File.WriteAllText(strPrintFile, strTplError, Encoding.UTF8);
                    return (int)BCError.templateBadFile;
                }

                // Each Barcode element is one label: its Item pairs set object text in the shared
                // template, then one copy is printed.
                XmlNodeList xmlNodelist = XmlDoc.SelectNodes(TaskNoteConfig.strTaskRootNode + "/" + TaskNoteConfig.strTaskBarcode);
                foreach (XmlNode xmlNode in xmlNodelist)
                {
                    XmlNodeList nodelistItem = xmlNode.SelectNodes(TaskNoteConfig.strTaskItems);
                    foreach (XmlNode node in nodelistItem)
                    {
                        // An Item lacking either attribute throws here and ends in runError.
                        string nameAttr = node.Attributes[TaskNoteConfig.strTaskItemName].Value;
                        string valueAttr = node.Attributes[TaskNoteConfig.strTaskItemValue].Value;
                        IObject myText = (IObject)doc.GetObject(nameAttr);
                        myText.Text = valueAttr;
                    }

                    // StartPrint and PrintOut run once per Barcode with the half-cut option, while
                    // EndPrint runs once after the loop.
                    doc.StartPrint("", PrintOptionConstants.bpoHalfCut);
                    doc.PrintOut(1, PrintOptionConstants.bpoHalfCut);
                }
                doc.EndPrint();

                // strError is still empty here, so success leaves an empty result file.
                File.WriteAllText(strPrintFile, strError, Encoding.UTF8);
                return (int)BCError.stPass;
            }
            catch (Exception ex)
            {
                // The nested try keeps a failed write, such as when strPrintFile was never decoded
                // and is still empty, from replacing runError.
                try
                {
                    File.WriteAllText(strPrintFile, ex.Message + ex.InnerException, Encoding.UTF8);
                }
                catch { }
                return (int)BCError.runError;
            }
            finally
            {
                if (doc != null) doc.Close();
            }
        }
    }


    /// <summary>
    /// The task XML expected: a BarcodePringMsg root holding a TemplateFile with a Base64 path, and
    /// Barcode elements whose Item children carry Name and Value attributes.
    /// </summary>
    public class TaskNoteConfig
    {
        public const string strTaskRootNode = "BarcodePringMsg";
        public const string strTaskItems = "Item";
        public const string strTaskItemName = "Name";
        public const string strTaskItemValue = "Value";
        public const string strTaskBarcode = "Barcode";
        public const string strTaskTplFile = "TemplateFile";

        public const string strTaskPrint = "PRINT";
        public const string strTaskScan = "SCAN";
    }

    /// <summary>
    /// Zero is success and failures are negative; a missing argument returns xmlError, not
    /// inpError.
    /// </summary>
    public enum BCError
    {
        stPass = 0,

        //入参
        inpError = -1000,
        xmlError = -1001,
        argError = -1002,
        runError = -1003,

        //程序报错
        appError = -1009,

        //任务报错
        taskError = -2000,
        listPrinterFaild = -2001,
        noPrinter = -2002,
        //template
        templateBadFile = -2003,
        hasNoFile = -2004,
        noTemplate = -2005,
        templateBadComputer = -2009
    }
}
