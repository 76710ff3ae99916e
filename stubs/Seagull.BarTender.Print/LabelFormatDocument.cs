// Stand-in for the label format (LabelFormatDocument with its print setup, named substrings and
// print messages) of the BarTender print SDK (Seagull.BarTender.Print). No printer is attached
// here: each print is appended as text to the file "<format>.print.txt" beside the format file
// (printer, format, job name, copies and the substrings' values). Printing fails, with a
// message, when the chosen printer is not one of the installed printers (BARTENDER_PRINTER, see
// Printers.cs).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Seagull.BarTender.Print
{
    /// <summary>
    /// How a print ended.
    /// </summary>
    public enum Result
    {
        Success,
        Failure
    }

    /// <summary>
    /// An open label format.
    /// </summary>
    public class LabelFormatDocument
    {
        private readonly string _FileName;

        internal LabelFormatDocument(string fileName)
        {
            _FileName = fileName;
            PrintSetup = new PrintSetup();
            SubStrings = new SubStrings();
        }

        /// <summary>
        /// The print settings of this format.
        /// </summary>
        public PrintSetup PrintSetup { get; private set; }

        /// <summary>
        /// The named data sources of this format.
        /// </summary>
        public SubStrings SubStrings { get; private set; }

        /// <summary>
        /// Prints one copy of the format with its substrings' current values on the printer of
        /// <see cref="PrintSetup"/>, and returns the print's messages.
        /// </summary>
        public Result Print(string printJobName, int waitForCompletionTimeout, out Messages messages)
        {
            messages = new Messages();
            string printer = PrintSetup.PrinterName;
            if (!Printers.IsInstalled(printer))
            {
                messages.Add(new Message(string.Format("The printer '{0}' is not installed.", printer)));
                return Result.Failure;
            }

            StringBuilder record = new StringBuilder();
            record.AppendLine("printer: " + printer);
            record.AppendLine("format: " + _FileName);
            record.AppendLine("job: " + printJobName);
            // The programs set no copy count, so the format prints its default of one.
            record.AppendLine("copies: 1");
            foreach (SubString substring in SubStrings)
            {
                record.AppendLine(string.Format("  {0} = {1}", substring.Name, substring.Value));
            }
            record.AppendLine();
            string recordFile = _FileName + ".print.txt";
            File.AppendAllText(recordFile, record.ToString(), Encoding.UTF8);
            messages.Add(new Message(string.Format("Printed '{0}' on '{1}' (recorded in {2}).", _FileName, printer, recordFile)));
            return Result.Success;
        }
    }

    /// <summary>
    /// The print settings of a format.
    /// </summary>
    public class PrintSetup
    {
        public string PrinterName { get; set; }
    }

    /// <summary>
    /// The named data sources of a format; a name is taken on its first use.
    /// </summary>
    public class SubStrings : IEnumerable<SubString>
    {
        private readonly List<SubString> _Items = new List<SubString>();

        public SubString this[string name]
        {
            get
            {
                SubString substring = _Items.Find(s => s.Name == name);
                if (substring == null)
                {
                    substring = new SubString(name);
                    _Items.Add(substring);
                }
                return substring;
            }
        }

        public IEnumerator<SubString> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A named data source of a format.
    /// </summary>
    public class SubString
    {
        internal SubString(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The messages of a print.
    /// </summary>
    public class Messages : IEnumerable<Message>
    {
        private readonly List<Message> _Items = new List<Message>();

        internal void Add(Message message)
        {
            _Items.Add(message);
        }

        public IEnumerator<Message> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A message of a print.
    /// </summary>
    public class Message
    {
        internal Message(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
