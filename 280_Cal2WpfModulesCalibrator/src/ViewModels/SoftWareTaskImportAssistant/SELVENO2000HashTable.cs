using System;
using System.Collections;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// Wraps the hashtable that holds the old record data, accessed by trimmed string keys.
    /// </summary>
    public class SELVENO2000HashTable
    {
        /// <summary>
        /// Constructor function.
        /// </summary>
        /// <param name="oldData">The data that store the old data.</param>
        public SELVENO2000HashTable(Hashtable oldData)
        {
            OriginalHashTable = oldData;
        }

        /// <summary>
        /// Get and Set seter the OriginalHashTable.
        /// </summary>
        public Hashtable OriginalHashTable
        {
            get
            {
                return _OriginalHashTable;
            }
            set
            {
                _OriginalHashTable = value;
            }
        } Hashtable _OriginalHashTable;

        /// <summary>
        /// Set the Indexer object.
        /// </summary>
        /// <param name="Index">The Index object you will to set.</param>
        /// <returns>The string.</returns>
        public string this[object Index]
        {
            get
            {
                // The key is trimmed on every read, so " A " and "A" address the same entry; a
                // null index throws here.
                string Keys = Index.ToString().Trim();
                // A missing key yields an empty string rather than null or an exception, so
                // callers cannot tell missing from empty.
                if (OriginalHashTable.ContainsKey(Keys))
                {
                    return OriginalHashTable[Keys].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                string Keys = Index.ToString().Trim();
                // The setter only replaces existing keys and never adds one, so writing to an
                // unknown key is silently dropped.
                if (OriginalHashTable.ContainsKey(Keys))
                {
                    // The value is stored as a string, so a null value throws here.
                    OriginalHashTable[Keys] = value.ToString();
                }
            }
        }
    }
}
