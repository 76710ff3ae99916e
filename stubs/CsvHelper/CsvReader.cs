// Stand-in for CsvHelper.CsvReader (CsvHelper 2.x): reads delimited records one by one. The
// parsing (quoted fields, delimiters, blank lines skipped) is handed on to the framework's
// Microsoft.VisualBasic.FileIO.TextFieldParser.
using System;
using System.IO;
using CsvHelper.Configuration;
using Microsoft.VisualBasic.FileIO;

namespace CsvHelper
{
    /// <summary>
    /// Reads the records of a delimited text.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly TextFieldParser _parser;
        private readonly CsvConfiguration _configuration;
        private bool _headerRead;

        public CsvReader(TextReader reader, CsvConfiguration configuration)
        {
            _configuration = configuration;
            _parser = new TextFieldParser(reader)
            {
                TextFieldType = FieldType.Delimited,
                HasFieldsEnclosedInQuotes = true,
                TrimWhiteSpace = false,
            };
            _parser.SetDelimiters(configuration.Delimiter);
        }

        /// <summary>
        /// The fields of the record last read.
        /// </summary>
        public string[] CurrentRecord { get; private set; }

        /// <summary>
        /// A field of the record last read.
        /// </summary>
        public string this[int index]
        {
            get { return CurrentRecord[index]; }
        }

        /// <summary>
        /// Moves to the next record (past the header first, when there is one).
        /// </summary>
        /// <returns>false at the end of the text.</returns>
        public bool Read()
        {
            if (_configuration.HasHeaderRecord && !_headerRead)
            {
                _headerRead = true;
                if (_parser.EndOfData)
                {
                    return false;
                }
                _parser.ReadFields();
            }
            if (_parser.EndOfData)
            {
                CurrentRecord = null;
                return false;
            }
            CurrentRecord = _parser.ReadFields();
            return true;
        }

        public void Dispose()
        {
            _parser.Dispose();
        }
    }
}
