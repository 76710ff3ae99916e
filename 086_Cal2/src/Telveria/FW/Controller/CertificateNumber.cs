/*
 * Holds the four parts of a certificate number (prefix, numeric counter, digit width and postfix)
 * and formats them into the printed certificate string.
 */
using Telveria.FW.ApplicationData;

namespace Telveria.FW.Controller
{
    /// <summary>
    /// 功能描述:证书编号数据结构
    /// </summary>
    public class CertificateNumber
    {
        private string prefix;
        /// <summary>
        /// 前缀
        /// </summary>
        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        private string postFix;
        /// <summary>
        /// 后缀
        /// </summary>
        public string PostFix
        {
            get
            {
                return postFix;
            }
            set { postFix = value; }
        }

        private int certNumber;

        /// <summary>
        /// 证书编号
        /// </summary>
        public int CertNumber
        {
            get { return certNumber; }
            set { certNumber = value; }
        }

        private int certLength;

        /// <summary>
        /// 证书长度
        /// </summary>
        public int CertLength
        {
            get { return certLength; }
            set { certLength = value; }
        }

        /// <summary>
        /// 重载父类的方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The counter is left-padded with zeros to CertLength digits between prefix and
            // postfix, e.g. Prefix "C", CertNumber 42, CertLength 5 and PostFix "-A" give
            // "C00042-A"; a longer number is not truncated, a negative CertLength makes PadLeft
            // throw ArgumentOutOfRangeException, and a null prefix or postfix formats as empty
            // text.
            return string.Format("{0}{1}{2}", this.Prefix, this.CertNumber.ToString().PadLeft(this.CertLength, '0'), this.PostFix);
        }
    }
}
