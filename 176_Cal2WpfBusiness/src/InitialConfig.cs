/*
 * Turns spreadsheet cell comments that act as markers into row numbers for two groups of rows, one
 * with the "AFD" prefix and one with "ALD". The constructor does all the work. For each prefix it
 * keeps the comments whose text starts with it, collects their row indexes, and then fills each
 * integer property by looking up one exact marker text through InitialFoldCommentRowInfo. A
 * property whose marker is absent stays 0, so 0 means "not found".
 */
using System;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business
{
    public class InitialConfig
    {
        /// <summary>
        /// Row indexes of every "AFD" comment, in list order, with duplicates kept and row 0 left
        /// out. The list is empty, never null, when no such comment exists.
        /// </summary>
        public System.Collections.Generic.List<int> AsFoundDataRow { get; set; }
        public System.Collections.Generic.List<int> AsLeftDataRow { get; set; }
        /// <summary>
        /// For each scalar row below, 0 means its marker was not in the comment list.
        /// </summary>
        public int AsFoundDataStartRow { get; set; }
        public int AsFoundCycleOneStartRow { get; set; }
        public int AsFoundCycleOneEndRow { get; set; }
        public int AsFoundCycleTwoStartRow { get; set; }
        public int AsFoundCycleTwoEndRow { get; set; }
        public int AsFoundCycleThreeStartRow { get; set; }
        public int AsFoundCycleThreeEndRow { get; set; }
        public int AsFoundCycleFourStartRow { get; set; }
        public int AsFoundCycleFourEndRow { get; set; }
        public int AsFoundDataEndRow { get; set; }

        public int AsLeftDataStartRow { get; set; }
        public int AsLeftCycleOneStartRow { get; set; }
        public int AsLeftCycleOneEndRow { get; set; }
        public int AsLeftCycleTwoStartRow { get; set; }
        public int AsLeftCycleTwoEndRow { get; set; }
        public int AsLeftCycleThreeStartRow { get; set; }
        public int AsLeftCycleThreeEndRow { get; set; }
        public int AsLeftCycleFourStartRow { get; set; }
        public int AsLeftCycleFourEndRow { get; set; }
        public int AsLeftDataEndRow { get; set; }


        /// <summary>
        /// Filled from the per-cycle "PS" markers, for example "AFD1PS" for cycle one.
        /// </summary>
        public int AsFoundCycleOneDataStartRow { get; set; }
        public int AsFoundCycleTwoDataStartRow { get; set; }
        public int AsFoundCycleThreeDataStartRow { get; set; }
        public int AsFoundCycleFourDataStartRow { get; set; }
        public int AsLeftCycleOneDataStartRow { get; set; }
        public int AsLeftCycleTwoDataStartRow { get; set; }
        public int AsLeftCycleThreeDataStartRow { get; set; }
        public int AsLeftCycleFourDataStartRow { get; set; }


        #region Contructor
        /// <summary>
        /// The list and each CommentContent must be non-null, because StartsWith is called on every
        /// entry.
        /// </summary>
        public InitialConfig(System.Collections.Generic.List<Cal2.SpreadSheet.CertificateTemplate.CommentData> commentDataList)
        {
            // Created before the prefix check so that callers get an empty list when there are no
            // markers.
            this.AsFoundDataRow = new System.Collections.Generic.List<int>();
            // Where is lazy, so Count, ToList and every helper call below rescan commentDataList.
            var asFoundRows = commentDataList.Where(t => t.CommentContent.StartsWith("AFD"));
            if (asFoundRows != null && asFoundRows.Count() > 0)
            {
                // All is used only as a loop here: the lambda always returns true, so every
                // matching comment is visited.
                asFoundRows.ToList().All(kvp =>
                {
                    if (kvp.RowIndex != 0)
                        this.AsFoundDataRow.Add(kvp.RowIndex);
                    return true;
                });

                // Each lookup needs an exact text match within the prefix-filtered set. "AFDS"
                // does not match "AFD1S", and the longer "AFD1PS" markers also pass the prefix
                // filter.
                this.AsFoundDataStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFDS");
                this.AsFoundCycleOneStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD1S");
                this.AsFoundCycleOneEndRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD1E");
                this.AsFoundCycleTwoStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD2S");
                this.AsFoundCycleTwoEndRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD2E");
                this.AsFoundCycleThreeStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD3S");
                this.AsFoundCycleThreeEndRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD3E");
                this.AsFoundCycleFourStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD4S");
                this.AsFoundCycleFourEndRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD4E");
                this.AsFoundDataEndRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFDE");

                this.AsFoundCycleOneDataStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD1PS");
                this.AsFoundCycleTwoDataStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD2PS");
                this.AsFoundCycleThreeDataStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD3PS");
                this.AsFoundCycleFourDataStartRow = this.InitialFoldCommentRowInfo(asFoundRows, "AFD4PS");
            }


            // Mirrors the "AFD" block for comments starting with "ALD", including the empty list
            // when none exist.
            this.AsLeftDataRow = new System.Collections.Generic.List<int>();
            var asLeftRows = commentDataList.Where(t => t.CommentContent.StartsWith("ALD"));
            if (asLeftRows != null && asLeftRows.Count() > 0)
            {
                asLeftRows.ToList().All(kvp =>
                {
                    if (kvp.RowIndex != 0)
                        this.AsLeftDataRow.Add(kvp.RowIndex);
                    return true;
                });
                this.AsLeftDataStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALDS");
                this.AsLeftCycleOneStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD1S");
                this.AsLeftCycleOneEndRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD1E");
                this.AsLeftCycleTwoStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD2S");
                this.AsLeftCycleTwoEndRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD2E");
                this.AsLeftCycleThreeStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD3S");
                this.AsLeftCycleThreeEndRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD3E");
                this.AsLeftCycleFourStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD4S");
                this.AsLeftCycleFourEndRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD4E");
                this.AsLeftDataEndRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALDE");

                this.AsLeftCycleOneDataStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD1PS");
                this.AsLeftCycleTwoDataStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD2PS");
                this.AsLeftCycleThreeDataStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD3PS");
                this.AsLeftCycleFourDataStartRow = this.InitialFoldCommentRowInfo(asLeftRows, "ALD4PS");
            }
        }

        /// <summary>
        /// Returns the RowIndex of the first comment whose text equals commentContent exactly, or 0
        /// if there is none. Example: entries ("AFD1S", 12) and ("AFD1S", 20) give 12. A marker
        /// placed on row 0 also gives 0, the same as a missing marker.
        /// </summary>
        private int InitialFoldCommentRowInfo(System.Collections.Generic.IEnumerable<Cal2.SpreadSheet.CertificateTemplate.CommentData> commentDatas, string commentContent)
        {
            var tmpItem = commentDatas.Where(t => t.CommentContent == commentContent).FirstOrDefault();
            if (tmpItem != null)
                return tmpItem.RowIndex;
            else
                return 0;
        }
        #endregion
    }
}
