// Stand-in for the document (Document / DocumentClass) of the Brother b-PAC COM library (bpac),
// which opens a label template, fills its named fields and prints it on a Brother printer. No
// printer is attached here: a print job is written as text to the file "<template>.print.txt"
// beside the template (printer, template, and for each label its copies, options and field
// values), appended at EndPrint. Printing needs a printer set with SetPrinter that is one of the
// installed printers (BPAC_PRINTER, see Printer.cs); otherwise PrintOut fails.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace bpac
{
    /// <summary>
    /// A label template opened for printing.
    /// </summary>
    public class Document
    {
        private readonly Printer _Printer = new Printer();
        private readonly List<Object> _Objects = new List<Object>();
        private string _TemplateFile;
        private string _PrinterName;
        private StringBuilder _Job;
        private int _JobLabels;

        /// <summary>
        /// The installed printers.
        /// </summary>
        public Printer Printer
        {
            get { return _Printer; }
        }

        /// <summary>
        /// The error of the last Open that failed (the HRESULT of the file error); 0 otherwise.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Opens the template file; false (with <see cref="ErrorCode"/>) when it cannot be read.
        /// </summary>
        public bool Open(string fileName)
        {
            Close();
            try
            {
                using (File.OpenRead(fileName))
                {
                }
            }
            catch (System.Exception ex)
            {
                ErrorCode = ex.HResult;
                return false;
            }
            ErrorCode = 0;
            _TemplateFile = fileName;
            return true;
        }

        /// <summary>
        /// Chooses the printer; false when no such printer is installed.
        /// </summary>
        public bool SetPrinter(string printerName, bool fitPage)
        {
            if (!Printer.IsInstalled(printerName))
                return false;
            _PrinterName = printerName;
            return true;
        }

        /// <summary>
        /// The named field of the open template (its value stays until it is set again); null when
        /// no template is open.
        /// </summary>
        public Object GetObject(string name)
        {
            if (_TemplateFile == null)
                return null;
            Object field = _Objects.Find(o => o.Name == name);
            if (field == null)
            {
                field = new Object(name);
                _Objects.Add(field);
            }
            return field;
        }

        /// <summary>
        /// Starts a print job (a job already started goes on); the labels are sent at EndPrint.
        /// </summary>
        public bool StartPrint(string docName, PrintOptionConstants option)
        {
            if (_TemplateFile == null)
                return false;
            if (_Job == null)
            {
                _Job = new StringBuilder();
                _JobLabels = 0;
                _Job.AppendLine("printer: " + _PrinterName);
                _Job.AppendLine("template: " + _TemplateFile);
            }
            return true;
        }

        /// <summary>
        /// Adds the template with its current field values to the job, in the given number of
        /// copies; false when no job is started or the printer is not installed.
        /// </summary>
        public bool PrintOut(int copyCount, PrintOptionConstants option)
        {
            if (_Job == null || !Printer.IsInstalled(_PrinterName))
                return false;
            _JobLabels++;
            _Job.AppendLine(string.Format("label: copies={0}, options={1}", copyCount, option));
            foreach (Object field in _Objects)
            {
                _Job.AppendLine(string.Format("  {0} = {1}", field.Name, field.Text));
            }
            return true;
        }

        /// <summary>
        /// Ends the job and sends it: appends it to "&lt;template&gt;.print.txt"; false when it
        /// holds no label.
        /// </summary>
        public bool EndPrint()
        {
            if (_Job == null || _JobLabels == 0)
            {
                _Job = null;
                return false;
            }
            _Job.AppendLine();
            File.AppendAllText(_TemplateFile + ".print.txt", _Job.ToString(), Encoding.UTF8);
            _Job = null;
            return true;
        }

        /// <summary>
        /// Closes the template; a job not ended is dropped.
        /// </summary>
        public bool Close()
        {
            _Job = null;
            _TemplateFile = null;
            _PrinterName = null;
            _Objects.Clear();
            return true;
        }
    }

    /// <summary>
    /// The creatable document class.
    /// </summary>
    public class DocumentClass : Document
    {
    }
}
