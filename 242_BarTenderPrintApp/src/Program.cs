/*
 * Reads one command-line argument made of '|'-separated fields: a command, then the Base64-encoded
 * UTF-8 text of a printer driver name prefix, an XML job file path and an output file path. It
 * starts a BarTender engine and picks the first printer whose driver name starts with that prefix.
 * For "SCAN" it only reports whether such a printer exists. Otherwise it opens the label template
 * named in the XML, fills template substrings from each Barcode element's Item entries, and prints
 * once per Barcode. Engine messages or error text go to the output file, and the exit code reports
 * the outcome.
 */
using System;
using System.IO;
using System.Xml;                  //Used to reference XML types
using System.Text;                 //Used for Encoding
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Seagull.BarTender.Print;     //Used to reference BarTender types


namespace BarTenderPrintApp
{
    class Program
    {
        /// <summary>
        /// Returns 0 on success; the -100x codes cover argument problems and unexpected exceptions,
        /// and the -200x codes cover engine, printer and template failures.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                return -1001;           //Error first argument not passed
            }
            string argument = args[0];

            // Only the first four fields are read, and extra fields are ignored. For example,
            // "SCAN|a|b" gives three fields and returns -1002.
            string[] arguments = argument.Split('|');
            if (arguments.Length < 4)
                return -1002;  //Error: Wrong number of arguments passed
            
            string command = "";
            string pd_printer_driver_name = "";
            string pd_xml_file_name = "";
            string pd_output_file_name = "";
            string pd_btw_file_name = "";

            Engine btEngine = null;
            LabelFormatDocument btFormat = null;

            string printer_name_selected = "";

            try
            {
                command =  arguments[0] ;
                // Base64 text never contains '|', so the decoded values may hold any character
                // without breaking the split. Invalid Base64 throws FormatException, which the
                // outer handler turns into -1003.
                pd_printer_driver_name = Encoding.UTF8.GetString(Convert.FromBase64String(arguments[1]));
                pd_xml_file_name =  Encoding.UTF8.GetString(Convert.FromBase64String(arguments[2]));
                pd_output_file_name = Encoding.UTF8.GetString(Convert.FromBase64String(arguments[3]));
                // Clearing attributes first lets Delete succeed on a read-only file, so the file
                // left afterwards holds only this run's text.
                if (File.Exists(pd_output_file_name))
                {
                    File.SetAttributes(pd_output_file_name, FileAttributes.Normal);
                    File.Delete(pd_output_file_name);
                }

                try
                {
                    //Create the btEngine engine
                    btEngine = new Engine(true);
                    // The first match in enumeration order wins, and its ToString() becomes the
                    // printer name. For example, prefix "ABC" matches a driver named "ABC 203dpi".
                    Printers printers = new Printers();

                    using (IEnumerator<Printer> enumerator = printers.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            Printer printer = enumerator.Current;
                            if (printer.Driver != null && printer.Driver.Name.StartsWith(pd_printer_driver_name))
                            {
                                printer_name_selected = printer.ToString();
                                break;
                            }
                        }
                    }
                }
                catch (PrintEngineException ex)
                {
                    // Only PrintEngineException is handled here; any other exception reaches the
                    // outer handler and returns -1003.
                    File.WriteAllText(pd_output_file_name, ex.Message + ex.InnerException, Encoding.UTF8);
                    return -2001;      //Caught btEngine generated exception
                }

                if (command.Equals("SCAN"))
                {
                    // SCAN never reads the XML file, and the finally block still disposes the
                    // engine.
                    return (printer_name_selected.Length > 0) ? 0: -2002;           //Check if specified printer driver is installed
                }
                
                //Full Printing Implementation Below
                if (printer_name_selected.Length == 0)
                    return -2002;  //The printer driver could not be resolved

                //Get XML file
                XmlDocument doc = new XmlDocument();
                // With a null resolver, external DTDs and entities are not fetched while the XML
                // loads.
                doc.XmlResolver = null;
                doc.Load(pd_xml_file_name);

                //Get Template File
                XmlNode NodeTemplatePath = doc.SelectSingleNode("BarcodePringMsg/TemplateFile");

                String msg = "";
                // The TemplateFile text is itself Base64-encoded. If that node is missing, the
                // resulting NullReferenceException is not a COMException, so it returns -1003
                // instead of -2003.
                try
                {
                    //Open the label format
                    pd_btw_file_name = Encoding.UTF8.GetString(Convert.FromBase64String(NodeTemplatePath.InnerText));
                    btFormat = btEngine.Documents.Open(pd_btw_file_name);
                }
                catch (COMException comEx)
                {
                    msg = String.Format(
                        "Unable to open format: {0}\nReason: {1}",
                        pd_btw_file_name,
                        comEx.Message);
                    File.WriteAllText(pd_output_file_name, msg, Encoding.UTF8);
                    return -2003; //Caught btEngine generated exception
                }
            
                msg = "";
                //Set the printer
                btFormat.PrintSetup.PrinterName = printer_name_selected;

                // The same format object is reused for every Barcode element, so a substring set
                // for one job keeps its value in later jobs unless an Item overwrites it.
                XmlNodeList nodeBarcodeList = doc.SelectNodes("BarcodePringMsg/Barcode");

                foreach (XmlNode nodeBarcode in nodeBarcodeList)
                {
                    XmlNodeList nodeItemList = nodeBarcode.SelectNodes("Item");

                    foreach (XmlNode nodeItem in nodeItemList)
                    {
                        // A missing Name or Value attribute throws and ends the run with -1003.
                        // Names that the template lacks are skipped by the null check below.
                        string substring_name = nodeItem.Attributes["Name"].Value;
                        string substring_value = nodeItem.Attributes["Value"].Value;
                    
                        SubString substring = btFormat.SubStrings[substring_name];
                        if(substring != null)
                        {
                            substring.Value = substring_value;
                        }
                    }

                    //Wait up to 10 seconds while the job completes
                    int waitTime = 10000;

                    //Instruct the printer to print
                    Messages allMessage ;
                    // Blocks for up to waitTime milliseconds under the job name "ACal" and returns
                    // the engine's messages for this job.
                    btFormat.Print("ACal", waitTime, out allMessage);

                    // Messages from all jobs accumulate in msg, each group under its own
                    // "Messages:" heading.
                    msg += "\n\nMessages:";

                    //Write any messages to the message file
                    foreach (Message message in allMessage)
                    {
                        msg += "\n\n" + message.Text;
                    }
                }
                // With no Barcode elements, an empty file is written and 0 is still returned.
                File.WriteAllText(pd_output_file_name, msg, Encoding.UTF8);
                btEngine.Dispose();
                return 0;
            }
            catch (Exception ex)
            {
                // Writing can fail here too, for example when decoding failed before the output
                // path was set. The empty catch keeps -1003 as the exit code.
                try
                {
                    File.WriteAllText(pd_output_file_name, ex.Message + ex.InnerException, Encoding.UTF8);
                }
                catch { }
                return -1003;
            }
            finally
            {
                // Runs on every exit after the try begins, including the SCAN and error returns.
                if (btEngine != null)
                    btEngine.Dispose();
            }
        }
    }



}
