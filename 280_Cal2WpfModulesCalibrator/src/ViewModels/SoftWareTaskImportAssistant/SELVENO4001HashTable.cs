/*
 * Wraps an existing Hashtable so any index object is looked up by its trimmed string form, reads
 * come back as text, and writes only replace entries that already exist.
 */
#region

using System.Collections;

#endregion

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public class SELVENO4001HashTable
    {
        public SELVENO4001HashTable(Hashtable oldData)
        {
            OriginalHashTable = oldData;
        }

        public Hashtable OriginalHashTable { get; set; }

        public string this[object Index]
        {
            get
            {
                // An index of 12 or " 12 " both look up the key "12"; a missing key yields an
                // empty string.
                var indexString = Index.ToString().Trim();
                if (OriginalHashTable.ContainsKey(indexString))
                    return OriginalHashTable[indexString].ToString();
                return "";
            }
            set
            {
                var indexString = Index.ToString().Trim();
                // A missing key is ignored, so this indexer never adds entries; stored values
                // become strings.
                if (OriginalHashTable.ContainsKey(indexString))
                    OriginalHashTable[indexString] = value.ToString();
            }
        }
    }
}
