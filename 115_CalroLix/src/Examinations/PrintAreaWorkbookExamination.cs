/*
 * Workbook-level examination that records which sheets have a print area and exposes a check and a
 * repair hook. Setting the sheet-to-range dictionary rebuilds Message. Check and Repair fall back
 * to defaults when unset. IsCheckPassed notifies listeners through the base SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalroLix.Examinations.Interfaces;

namespace CalroLix.Examinations
{
    public class PrintAreaWorkbookExamination : WorkbookExamination, IRepairExaminationDefect
    {
        private const string DEFAULT_MESSAGE = "Print area was found in sheet.";

        private Dictionary<string, string> _SheetName_CellRangeReferenceString_Pairs;
        private Func<bool> _Check;
        private Action _Repair;
        /// <summary>
        /// Starts true, so a new examination counts as passed until told otherwise.
        /// </summary>
        private bool _IsCheckPassed = true;

        public PrintAreaWorkbookExamination()
            : base(DEFAULT_MESSAGE)
        {
        }

        /// <summary>
        /// Message is rebuilt from DEFAULT_MESSAGE plus one part per pair. For example
        /// {"Sheet1":"A1:C5"} gives "Print area was found in sheet. 'Sheet1'-A1:C5".
        /// </summary>
        public Dictionary<string, string> SheetName_CellRangeReferenceString_Pairs
        {
            get { return _SheetName_CellRangeReferenceString_Pairs; }
            set
            {
                _SheetName_CellRangeReferenceString_Pairs = value;
                StringBuilder builder = new StringBuilder();
                builder.Append(DEFAULT_MESSAGE);
                foreach (KeyValuePair<string, string> pair in value)
                {
                    string part = " '" + pair.Key + "'-" + pair.Value;
                    builder.Append(part);
                }
                Message = builder.ToString();
            }
        }

        /// <summary>
        /// When no check has been assigned, the default just reports the current IsCheckPassed
        /// value.
        /// </summary>
        public Func<bool> Check
        {
            get
            {
                if (_Check == null)
                {
                    _Check = () => IsCheckPassed;
                }
                return _Check;
            }
            set { _Check = value; }
        }

        public bool IsCheckPassed
        {
            get { return _IsCheckPassed; }
            // Raises PropertyChanged only when the stored value actually changes.
            set { SetPropertyValue(ref _IsCheckPassed, value, () => IsCheckPassed); }
        }

        /// <summary>
        /// The default repair does nothing, so callers can invoke Repair without checking for null.
        /// </summary>
        public Action Repair
        {
            get
            {
                if (_Repair == null)
                {
                    _Repair = () => { };
                }
                return _Repair;
            }
            set { _Repair = value; }
        }
    }
}
