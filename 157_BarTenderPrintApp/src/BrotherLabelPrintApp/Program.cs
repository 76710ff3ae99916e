/*
 * Runs as a command-line helper that either checks for a usable label printer or prints labels
 * from a template, and reports the outcome as the process exit code. Main decodes one
 * pipe-separated argument holding a command and two Base64 UTF-8 paths, then picks the first
 * installed printer that the bpac document reports as both supported and online. For any command
 * other than SCAN it loads an XML message naming the template and its field values, and each
 * Barcode element fills the template and prints one copy within a single print job. Failures are
 * written to the error log file, and two specific exception messages trigger an attempt to run an
 * SDK installer from the program's own folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using bpac;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Xml;
using System.Reflection;

namespace BrotherLabelPrintApp
{
    class Program
    {
        /// <summary>
        /// Returns 0 on success and distinct negative codes per failing stage; a template that
        /// fails to open returns the bpac document's own ErrorCode instead.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 1)
                return -1001;
            String cmds = args[0]; // Cmd|Base64(MsgFile)|Base64(ErrorLogFile)
            // For example, "SCAN|<msg>|<log>" splits into 3 fields and proceeds, while
            // "SCAN|<msg>" gives 2 fields and returns -1002.
            String[] arrCmds = cmds.Split('|');
            if (arrCmds.Length < 3)
                return -1002;
            String strCmd = "";
            String strMsgFile = "";
            String strErrorLogFile = "";
            String strPrinterName = "";
            // Stays bpoAutoCut when the XML message has no PrintOptionConstants node.
            bpac.PrintOptionConstants nPrintOption = PrintOptionConstants.bpoAutoCut;
            // Declared outside the try so the finally block can close it on every exit path.
            bpac.DocumentClass doc = null;

            try
            {
                strCmd = arrCmds[0];
                strMsgFile = Encoding.UTF8.GetString(Convert.FromBase64String(arrCmds[1]));
                strErrorLogFile = Encoding.UTF8.GetString(Convert.FromBase64String(arrCmds[2]));
                // Removing the old log means any log present after the run belongs to this run;
                // the attributes are reset so a read-only file can still be deleted.
                if (File.Exists(strErrorLogFile))
                {
                    File.SetAttributes(strErrorLogFile, FileAttributes.Normal);
                    File.Delete(strErrorLogFile);
                }
                // The directory must exist before any of the WriteAllText calls below.
                string directory = Path.GetDirectoryName(strErrorLogFile);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                doc = new bpac.DocumentClass();

                object objPrinters;
                try
                {
                    objPrinters = doc.Printer.GetInstalledPrinters();
                    object[] objNames = (object[])objPrinters;
                    string[] printerNames = new string[objNames.Length];
                    for (int i = 0; i < objNames.Length; i++)
                    {
                        printerNames[i] = (string)objNames[i];
                    }

                    bool bSupported = false;
                    bool bOnline = false;
                    // The first printer in installed order that is both supported and online wins;
                    // if none qualifies, strPrinterName stays empty and both commands return
                    // -2002.
                    for (int i = 0; i < printerNames.Length; i++)
                    {
                        bSupported = doc.Printer.IsPrinterSupported(printerNames[i]);
                        bOnline = doc.Printer.IsPrinterOnline(printerNames[i]);
                        if (bSupported && bOnline)
                        {
                            strPrinterName = printerNames[i];
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This failure is reported with -2001 for both SCAN and print, before the
                    // command is even looked at.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(ex.Message);
                    sb.AppendLine(ex.InnerException?.Message);
                    sb.AppendLine(ex.StackTrace);
                    File.WriteAllText(strErrorLogFile, sb.ToString(), Encoding.UTF8);
                    return -2001;
                }
                // The comparison is case-sensitive, so "scan" or any other value takes the print
                // branch.
                if (strCmd.Equals("SCAN")) // find Printer
                {
                    if (strPrinterName.Length > 0)
                        return 0;
                    else
                        return -2002;
                }
                else // print
                {
                    if (strPrinterName.Length == 0)
                        return -2002;
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, external resources referenced by the message file are not
                    // fetched while loading.
                    xDoc.XmlResolver = null;
                    xDoc.Load(strMsgFile);
                    XmlNode xNode = xDoc.SelectSingleNode("BarcodePringMsg/PrintOptionConstants");
                    if (xNode != null)
                    {
                        int nOptionValue = 1;
                        // Non-numeric text keeps bpoAutoCut; a numeric string such as "1" is
                        // converted by Enum.TryParse to the option with value 1.
                        if (int.TryParse(xNode.InnerText, out nOptionValue))
                        {
                            if (!Enum.TryParse(nOptionValue.ToString(), out nPrintOption))
                            {
                                nPrintOption = PrintOptionConstants.bpoAutoCut;
                            }
                        }
                        else
                        {
                            nPrintOption = PrintOptionConstants.bpoAutoCut;
                        }
                    }
                    // The template path is stored as Base64 text; if this node is missing, xNode
                    // is null and the resulting exception is not a COMException, so it reaches the
                    // outer catch and returns -1003.
                    xNode = xDoc.SelectSingleNode("BarcodePringMsg/TemplateFile");
                    String strError = "";
                    String strTemplateFile = "";
                    try
                    {
                        strTemplateFile = Encoding.UTF8.GetString(Convert.FromBase64String(xNode.InnerText));
                        if (!File.Exists(strTemplateFile))
                            return -2005;
                        if (!doc.Open(strTemplateFile))
                            return doc.ErrorCode;
                        // Called after Open so the loaded template is bound to the printer chosen
                        // above.
                        doc.SetPrinter(strPrinterName, false);
                    }
                    catch (COMException ex)
                    {
                        strError = String.Format("Unable to open template file: {0}\nReason: {1}", strTemplateFile, ex.Message);
                        File.WriteAllText(strErrorLogFile, strError, Encoding.UTF8);
                        return -2003;
                    }

                    String strMsg = "";
                    XmlNodeList nodeBarcodes = xDoc.SelectNodes("BarcodePringMsg/Barcode");
                    // Each Barcode element gets its own StartPrint and PrintOut, and EndPrint runs
                    // once after the loop; two Barcode elements give two printed copies in one
                    // job.
                    foreach (XmlNode nodeBarcode in nodeBarcodes)
                    {
                        XmlNodeList nodeItems = nodeBarcode.SelectNodes("Item");
                        foreach (XmlNode nodeItem in nodeItems)
                        {
                            // An Item lacking either attribute throws here and ends in the outer
                            // catch with -1003.
                            String strName = nodeItem.Attributes["Name"].Value;
                            String strValue = nodeItem.Attributes["Value"].Value;
                            // Names that match no object in the template are skipped silently.
                            bpac.Object obj = doc.GetObject(strName);
                            if (obj != null)
                            {
                                // Any value naming an existing file is passed to SetData as image
                                // data, so a text value that happens to equal an existing path is
                                // treated as a file.
                                if (File.Exists(strValue)) // IMG_CONTENT
                                {
                                    obj.SetData(0, strValue, 0);
                                }
                                else
                                    obj.Text = strValue;
                            }
                        }
                        doc.StartPrint("", nPrintOption);
                        doc.PrintOut(1, nPrintOption);
                    }
                    doc.EndPrint();
                    // strMsg is never changed, so a successful print leaves an existing but empty
                    // log file.
                    File.WriteAllText(strErrorLogFile, strMsg, Encoding.UTF8);
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Only these two marker strings lead to the installer attempt; every exception
                // still falls through to the logging below.
                if (ex.Message.Contains("{B940C105-7F01-46FE-BF41-E040B9BDA83D}") || ex.Message.Contains("80040154"))
                {
                    String strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\bsdkw31003eu.exe";
                    if (File.Exists(strPath))
                    {
                        ExecuteCmd(strPath);
                    }
                    else
                    {
                        MessageBox.Show("Please install the Brother Printer software development kit, the file is located in ACal installation disk\\Tools\\Printer\\Brother\\bsdkw31003eu.exe.");
                    }
                }
                try
                {
                    // The log path may still be empty if decoding failed, so a failed write is
                    // swallowed and -1003 is still returned.
                    File.WriteAllText(strErrorLogFile, ex.Message + ex.InnerException, Encoding.UTF8);
                }
                catch { }
                return -1003;
            }
            finally
            {
                try
                {
                    // The finally block runs on every return, including those inside the try, and
                    // errors from Close are ignored.
                    if (doc != null)
                        doc.Close();
                }
                catch { }
            }
        }
        static void ExecuteCmd(string optionalFilePath)
        {
            // The doubled quotes survive cmd's stripping of the outer pair under /c, so the path
            // stays quoted and may contain spaces.
            Process p = new Process
            {
                StartInfo =
                    {
                        FileName = "cmd.exe",
                        Arguments = "/c \"\"" + optionalFilePath + "\"\"",
                        WindowStyle = ProcessWindowStyle.Hidden, 
                        UseShellExecute = false,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        Verb = "runas",
                        CreateNoWindow = true
                    },
                EnableRaisingEvents = true
            };

            // The process is not awaited, so Main returns -1003 while the installer may still be
            // running.
            p.Start();
        }
    }
}
