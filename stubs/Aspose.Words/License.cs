// Stand-in for Aspose.Words.License of Aspose.Words (paid, not served here). The licence file
// cannot be checked, so a licence is never accepted: a missing file is reported as missing, any
// other file is refused.
using System;
using System.IO;

namespace Aspose.Words
{
    /// <summary>
    /// The product licence.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
            if (!File.Exists(licenseName))
            {
                throw new FileNotFoundException("Cannot find license '" + licenseName + "'.", licenseName);
            }
            throw new InvalidOperationException("The license '" + licenseName + "' is not accepted.");
        }
    }
}
