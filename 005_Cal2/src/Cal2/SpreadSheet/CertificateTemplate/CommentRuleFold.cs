/*
 * Base class for fold comment rules. It holds the data-field markers that the FoldAll and
 * FoldPartial subclasses test comment text against, plus a fold Group. The Group setter cuts off a
 * "#" end mark and records it in IsGroupEnd. As a result, IsGroupEnd is "#" only for a group
 * written with the mark, and null for any other group.
 */
using NPOI.SS.UserModel;
using System;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// 折叠
    /// </summary>
    public class CommentRuleFold : CommentRuleBase
    {
        /// <summary>
        /// DataField的全部折叠标志
        /// </summary>
        protected const string DATAFIELD_AFD = "AFD";
        /// <summary>
        /// DataField的局部折叠标志
        /// </summary>
        protected const string DATAFIELD_ALD = "ALD";

        protected const string DATAFIELD_P = "P";

        protected const string DATAFIELD_S = "S";

        protected const string DATAFIELD_E = "E";

        /// <summary>
        /// 组结束标记
        /// </summary>
        protected const string GROUPENDMARK = "#";

        /// <summary>
        /// Public backing field for Group. Writing it directly skips the "#" split, and IsGroupEnd
        /// keeps whatever value it had before.
        /// </summary>
        public string _Group;

        /// <summary>
        /// 静态构造
        /// </summary>
        static CommentRuleFold()
        {

        }

        /// <summary>
        /// 折叠组
        /// </summary>
        public string Group
        {
            get
            {
                return this._Group;
            }
            set
            {
                string g = value;
                // The value must not be null, because IndexOf on a null string throws
                // NullReferenceException.
                int i = g.IndexOf(CommentRuleFold.GROUPENDMARK);
                if (i > -1)
                {
                    this.IsGroupEnd = CommentRuleFold.GROUPENDMARK;
                    // Everything from the first "#" onward is dropped. For example, "A#" gives
                    // group "A" with IsGroupEnd "#", and "A#B" also gives group "A".
                    g = g.Substring(0, i);
                }
                else
                {
                    // Resetting to null matters when Group is assigned more than once, so an
                    // earlier "#" does not stay attached to a later group.
                    this.IsGroupEnd = null;
                }
                this._Group = g;
            }
        }

        /// <summary>
        /// 是否为最后一个打#的组
        /// </summary>
        public string IsGroupEnd { get; set; }
    }
}
