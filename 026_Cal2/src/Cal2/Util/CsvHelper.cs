/*
 * Moves tabular text between strings, files and in-memory rows. CsvToDataTable hands a string to
 * the CsvHelper library after guessing the delimiter from the first line. ReadCsv and WriteCsv
 * work on files by splitting and joining lines on one delimiter character, and each row is a
 * dictionary from column name to text. ConvertToDictionaryList builds that same row shape from
 * typed objects, so its output can go straight into WriteCsv, where the first row's keys decide
 * the columns. No state is kept between calls.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Cal2.Util
{
    public class CsvHelper
    {
        /// <summary>
        /// Reads every line as data, with no header row, into a DataTable whose column count is set
        /// by the first record. Empty input gives a table with no columns and no rows.
        /// </summary>
        public static DataTable CsvToDataTable(string sourceCsvString)
        {
            CsvConfiguration myCsvConfiguration = new CsvConfiguration();
            myCsvConfiguration.HasHeaderRecord = false;

            // The candidates are tried in this order and the first one found wins, so a first line
            // "a b,c" picks the space, not the comma. If none is found, the configuration keeps
            // its own default delimiter.
            string[] probDelimiters = new[] { "\t", " ", "," };
            using (StringReader tr = new StringReader(sourceCsvString))
            {
                string probe = tr.ReadLine();
                if (!string.IsNullOrEmpty(probe))
                {
                    foreach (string probDelimiter in probDelimiters)
                    {
                        // The position must be greater than zero, so a delimiter that appears only
                        // as the first character of the line is not taken.
                        if (probe.IndexOf(probDelimiter) > 0)
                        {
                            myCsvConfiguration.Delimiter = probDelimiter;
                            break;
                        }
                    }
                }
            }

            // A fresh reader is needed because the probe has already used up the first line of the
            // earlier one.
            using (StringReader tr = new StringReader(sourceCsvString))
            {
                using (CsvReader csvReader = new CsvReader(tr, myCsvConfiguration))
                {
                    DataTable dt = new DataTable();
                    if (csvReader.Read())
                    {
                        string[] csvColumns = csvReader.CurrentRecord;
                        int colCount = csvColumns.Length;

                        for (int i = 0; i < colCount; i++)
                        {
                            dt.Columns.Add();
                        }

                        do
                        {
                            string[] curRecord = csvReader.CurrentRecord;

                            DataRow dr = dt.NewRow();
                            for (int i = 0; i < colCount; i++)
                            {
                                // Rows shorter than the first record are padded with empty
                                // strings, and extra fields in longer rows are dropped.
                                dr[i] = i < curRecord.Length ? curRecord[i] : string.Empty;
                            }
                            dt.Rows.Add(dr);
                        } while (csvReader.Read());
                    }

                    return dt;
                }
            }
        }

        /// <summary>
        /// Splits each line on every delimiter character, with no handling of quotes, into one
        /// dictionary per line. Without a header the keys are Column0, Column1 and so on, counting
        /// from zero, and each row has only as many keys as it has fields.
        /// </summary>
        public static List<Dictionary<string, string>> ReadCsv(string filePath, bool hasHeader = true, char delimiter = ',')
        {
            List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException($"The file {filePath} does not exist.");
            }

            using (StreamReader reader = new StreamReader(filePath))
            {
                string[] headers = null;

                if (hasHeader)
                {
                    // ReadLine returns null only for an empty file, which is the case caught here.
                    // A blank first line gives a single header named with the empty string.
                    headers = reader.ReadLine()?.Split(delimiter);
                    if (headers == null)
                    {
                        throw new InvalidDataException("CSV file is empty or header is missing.");
                    }
                }

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (line == null) continue;

                    var values = line.Split(delimiter);
                    var rowData = new Dictionary<string, string>();

                    if (hasHeader)
                    {
                        for (int i = 0; i < headers.Length; i++)
                        {
                            // Missing trailing values become empty strings and extra values are
                            // ignored. A repeated header name keeps the value of its last column.
                            rowData[headers[i]] = i < values.Length ? values[i] : string.Empty;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            rowData[$"Column{i}"] = values[i];
                        }
                    }

                    data.Add(rowData);
                }
            }

            return data;
        }

        /// <summary>
        /// Appends when the file already exists and creates any missing folder first. Values are
        /// joined exactly as they are, without quoting, so a value that contains the delimiter adds
        /// a column when it is read back.
        /// </summary>
        public static void WriteCsv(string filePath, List<Dictionary<string, string>> data, bool includeHeader = true, char delimiter = ',')
        {
            if (data == null || data.Count == 0)
            {
                throw new ArgumentException("Data is null or empty.");
            }

            var directoryName = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            // Only the first row's keys become columns, in that dictionary's order. Keys found
            // only in later rows are not written, and a row missing a key writes an empty field in
            // its place.
            var headers = data.First().Keys.ToList();
            bool isAppended = File.Exists(filePath);

            using (StreamWriter writer = new StreamWriter(filePath, isAppended, Encoding.UTF8))
            {
                // On an existing file the header is written only if the file is empty, so appended
                // batches do not repeat it. The length read here is the size before this writer
                // adds anything.
                if (includeHeader && (!isAppended || new FileInfo(filePath).Length == 0))
                {
                    writer.WriteLine(string.Join(delimiter.ToString(), headers));
                }

                foreach (var row in data)
                {
                    string line = string.Join(delimiter.ToString(), headers.Select(header => row.ContainsKey(header) ? row[header] : string.Empty));
                    writer.WriteLine(line);
                }
            }
        }
        /// <summary>
        /// Gives one key per public property of T, named after the property, with the value
        /// formatted in the invariant culture; a null value becomes an empty string. Keys follow
        /// the order in which reflection returns the properties, and that order becomes the column
        /// order in WriteCsv.
        /// </summary>
        public static List<Dictionary<string, string>> ConvertToDictionaryList<T>(List<T> data) where T : class
        {
            var result = new List<Dictionary<string, string>>();
            var properties = typeof(T).GetProperties();

            foreach (var item in data)
            {
                var dict = new Dictionary<string, string>();
                foreach (var prop in properties)
                {
                    dict[prop.Name] = Convert.ToString(prop.GetValue(item, null), System.Globalization.CultureInfo.InvariantCulture);
                }

                result.Add(dict);
            }

            return result;
        }

    }
}
