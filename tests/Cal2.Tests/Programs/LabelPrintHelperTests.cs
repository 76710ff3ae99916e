/*
 * Starts the label-print helper executables through ProgramRunner with the same pipe-separated,
 * Base64 argument their callers build, then checks their exit codes and the record files they
 * write. Each test instance gets its own temporary folder holding a template and the log path,
 * deleted on Dispose. Task writes the print task XML naming the template and two barcodes, Run
 * assembles the argument, and Settings supplies the printer setting, whose key and expected
 * printer name depend on the helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Cal2.Tests.Programs
{
    /// <summary>
    /// The label-print helpers (157's BarTenderPrintApp and BrotherLabelPrintApp on b-PAC, 242's
    /// BarTenderPrintApp on BarTender) started as the main program starts them, on the printer
    /// stand-ins.
    /// </summary>
    public class LabelPrintHelperTests : IDisposable
    {
        private const string Brother = "Brother";
        private const string BPac157 = "BPac157";
        private const string BarTender242 = "BarTender242";

        /// <summary>
        /// xUnit builds a new instance for every test, so the Guid gives each test its own folder.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "Cal2LabelPrint" + Guid.NewGuid().ToString("N"));
        private readonly string _Template;
        private readonly string _Log;

        public LabelPrintHelperTests()
        {
            Directory.CreateDirectory(_Dir);
            // The template only has to exist; its content is never parsed here.
            _Template = Path.Combine(_Dir, "DUT label.lbx");
            File.WriteAllText(_Template, "template");
            _Log = Path.Combine(_Dir, "printlog.xml");
        }

        public void Dispose()
        {
            // Deletes the folder with everything the helpers wrote into it.
            Directory.Delete(_Dir, true);
        }

        [Theory]
        [InlineData(Brother)]
        [InlineData(BPac157)]
        [InlineData(BarTender242)]
        public void PrintWithAPrinterAndATemplateRecordsEachBarcode(string program)
        {
            // Exit code 0 means the print ran to the end.
            Assert.Equal(0, Run(program, "PRINT", Task(_Template), true));

            // The helper writes its record next to the template, with .print.txt appended to the
            // template's name.
            string record = File.ReadAllText(_Template + ".print.txt");
            Assert.Contains("printer: " + Printer(program), record);
            Assert.Contains(_Template, record);
            // The second barcode sets SN again; Model keeps the first barcode's value.
            Assert.Contains("SN = A1", record);
            Assert.Contains("SN = A2", record);
            // Splitting on the Model entry yields one more piece than it has occurrences, so
            // Length - 1 counts two, one per barcode.
            Assert.Equal(2, record.Split(new[] { "Model = PC42t" }, StringSplitOptions.None).Length - 1);
            // The log path passed as the last field must exist after the run.
            Assert.True(File.Exists(_Log));
        }

        // The argument checks (no argument, too few fields, bad Base64) are the same lines at the
        // top of each program: tested once, on the helper the main program starts (069).
        [Theory]
        [InlineData(Brother, "scan", 0)]
        [InlineData(Brother, "noArgument", -1001)]
        [InlineData(Brother, "fewFields", -1002)]
        [InlineData(Brother, "badBase64", -1003)]
        [InlineData(Brother, "noPrinter", -2002)]
        [InlineData(Brother, "noTemplate", -2005)]
        [InlineData(BPac157, "scan", 0)]
        [InlineData(BPac157, "noPrinter", -2001)]
        [InlineData(BPac157, "noTemplate", -2005)]
        [InlineData(BarTender242, "scan", 0)]
        [InlineData(BarTender242, "noPrinter", -2002)]
        [InlineData(BarTender242, "noTemplate", -2003)]
        public void ExitCodes(string program, string situation, int expected)
        {
            int code;
            switch (situation)
            {
                case "scan":
                    code = Run(program, "SCAN", "", true);
                    break;
                case "noArgument":
                    // No argument at all.
                    code = ProgramRunner.Run(Exe(program), null, Settings(program, true));
                    break;
                case "fewFields":
                    // Only two fields, the command and the task.
                    code = ProgramRunner.Run(Exe(program), "PRINT|" + Base64(Task(_Template)), Settings(program, true));
                    break;
                case "badBase64":
                    // Enough fields, but % is not valid Base64.
                    code = ProgramRunner.Run(Exe(program), "PRINT|%|%|%", Settings(program, true));
                    break;
                case "noPrinter":
                    // The printer setting is left null.
                    code = Run(program, "PRINT", Task(_Template), false);
                    break;
                default:
                    // The task names a template that was never created.
                    code = Run(program, "PRINT", Task(Path.Combine(_Dir, "missing.lbx")), true);
                    break;
            }
            // Only the low byte of each code is compared: -1001 is 0xFFFFFC17, so -1001 & 0xFF
            // gives 0x17, that is 23, while 0 stays 0.
            Assert.Equal(expected & 0xFF, code);
        }

        /// <summary>
        /// Runs the program as its caller does: 069 and 157 pass "Cmd|Base64(task)|Base64(log)",
        /// 108 passes the printer driver name before the task.
        /// </summary>
        private int Run(string program, string command, string taskFile, bool withPrinter)
        {
            // Every field but the command is Base64 of UTF-8 text, joined by |.
            string argument = command + "|" + Base64(taskFile) + "|" + Base64(_Log);
            // For this helper the printer driver name is an extra field before the task.
            if (program == BarTender242)
                argument = command + "|" + Base64("Honeywell PC42t") + "|" + Base64(taskFile) + "|" + Base64(_Log);
            return ProgramRunner.Run(Exe(program), argument, Settings(program, withPrinter));
        }

        private string Task(string templateFile)
        {
            // Every call rewrites the same printtask.xml in the test folder.
            string task = Path.Combine(_Dir, "printtask.xml");
            // The template path inside the XML is itself Base64, and PrintOptionConstants is
            // written as given.
            File.WriteAllText(task,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><BarcodePringMsg>" +
                "<TemplateFile>" + Base64(templateFile) + "</TemplateFile>" +
                "<PrintOptionConstants>1536</PrintOptionConstants>" +
                "<Barcode><Item Name=\"SN\" Value=\"A1\" /><Item Name=\"Model\" Value=\"PC42t\" /></Barcode>" +
                "<Barcode><Item Name=\"SN\" Value=\"A2\" /></Barcode>" +
                "</BarcodePringMsg>", Encoding.UTF8);
            return task;
        }

        private static string Exe(string program)
        {
            switch (program)
            {
                case Brother:
                    return ProgramRunner.Exe("157_BarTenderPrintApp/BrotherLabelPrintApp", "BrotherLabelPrintApp.exe");
                case BPac157:
                    return ProgramRunner.Exe("157_BarTenderPrintApp/BarTenderPrintApp", "BarTenderPrintApp.exe");
                default:
                    return ProgramRunner.Exe("242_BarTenderPrintApp", "BarTenderPrintApp.exe");
            }
        }

        private static string Printer(string program)
        {
            // The name the settings give the helper and the record must show.
            return program == BarTender242 ? "Honeywell PC42t (203 dpi)" : "Brother QL-820NWB";
        }

        private static Dictionary<string, string> Settings(string program, bool withPrinter)
        {
            // One setting whose key depends on the helper; without a printer its value is null.
            return new Dictionary<string, string>
            {
                { program == BarTender242 ? "BARTENDER_PRINTER" : "BPAC_PRINTER", withPrinter ? Printer(program) : null }
            };
        }

        private static string Base64(string text)
        {
            // Encoding keeps the space in the template's name and any | out of the argument text.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
