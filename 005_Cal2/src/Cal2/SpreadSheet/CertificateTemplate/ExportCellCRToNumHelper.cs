/*
 * Converts between 1-based column numbers and column letters in bijective base 26. It also builds
 * "letters,row" strings for a column shifted by a multiple of a block length.
 */
using System;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class ExportCellCRToNumHelper
    {
        public static string ToNumberSystem26(int n)
        {
            string s = string.Empty;
            while (n > 0)
            {
                int m = n % 26;
                // A remainder of 0 stands for 'Z'. For example, 28 gives m=2 "B" and n=1, then
                // "A", so "AB". 26 gives "Z". Zero or negative input gives "".
                if (m == 0) m = 26;
                s = ((char)(m + 64)).ToString() + s;
                n = (n - m) / 26;
            }
            return s;
        }

        public static int FromNumberSystem26(string S)
        {
            if (string.IsNullOrEmpty(S)) return 0;

            int res = 0;
            for (int i = S.Length - 1, j = 1; i >= 0; i--, j *= 26)
            {
                char c = char.ToUpper(S[i]);
                // Any character that is not a letter makes the whole result 0.
                if (c < 'A' || c > 'Z') return 0;
                res += (c - 64) * j;
            }
            return res;
        }

        public static string GetTemplateLocationStr(string oriCol, int length, int times, int row)
        {
            var startCol = ExportCellCRToNumHelper.FromNumberSystem26(oriCol.ToUpper());
            // For example, "B" with length 3 and times 2 gives 2 + 6 = 8, so "H,row".
            var newLocationCol = startCol + length * times;
            return ExportCellCRToNumHelper.ToNumberSystem26(newLocationCol) + "," + row.ToString();
        }
    }
}
