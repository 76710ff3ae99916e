using System.Drawing;
using Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel;
using Newtonsoft.Json;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// A rule whose result is a picture placed on the sheet, over the comment box (or, when the
    /// engine gives no box, over the comment's cell).
    /// </summary>
    public class CommentRulePicture : CommentRuleBase
    {
        /// <summary>
        /// The picture to insert; set by whoever renders the rule.
        /// </summary>
        [JsonIgnore]
        public Image Picture { get; set; }

        /// <summary>
        /// Where the picture goes.
        /// </summary>
        [JsonIgnore]
        public IClientAnchor Anchor { get; set; }

        protected override CommentRuleBase Initialize()
        {
            base.Initialize();
            if (Anchor == null)
            {
                Anchor = CommentAnchor ?? new ClientAnchor(0, 0, 0, 0, ColumnIndex, RowIndex, ColumnIndex + 1, RowIndex + 1);
            }
            return this;
        }
    }
}
