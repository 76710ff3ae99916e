/*
 * Holds a list of label objects together with printer and paper choices, and prints them as a
 * single page. Print attaches three handlers to a PrintDocument. BeginPrint sorts the objects by
 * ZIndex, and PrintPage draws each visible object in that order. The handlers are detached again
 * after the blocking Print call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;

namespace Cal2.LabelComponent
{
    public class LabelDocument
    {
        public PaperSize PaperSize { get; set; }

        public string PrinterName { get; set; }

        public List<LabelObject> Objects { get; set; }

        public LabelDocument()
        {
            this.Objects = new List<LabelObject>();
        }

        public static LabelDocument Open(string filePath)
        {
            // Builds a fixed layout of four text objects with 100 by 100 bounds. FactoryNo sits at
            // (30, 20), and the other three sit at x 43 with y stepping by 16: 39, 55 and 71.
            Font whiteFont = new Font("宋体", 9f, FontStyle.Bold);
            Font blackFont = new Font("宋体", 9f, FontStyle.Regular);
            LabelDocument doc = new LabelDocument();
            doc.Objects = new List<LabelObject>();
            doc.Objects.Add(new TextObject("FactoryNo", blackFont, 30, 20, 100, 100));
            doc.Objects.Add(new TextObject("CalDate", blackFont, 43, 39, 100, 100));
            doc.Objects.Add(new TextObject("DueDate", blackFont, 43, 55, 100, 100));
            doc.Objects.Add(new TextObject("Verifier", blackFont, 43, 71, 100, 100));
            return doc;
        }


        public virtual bool SaveAs(string filePath)
        {
            return true;
        }

        public virtual LabelObject GetObject(string objName)
        {
            // Case-sensitive match on Name that returns the first hit or null; an object whose
            // Name is null makes the lookup throw.
            return this.Objects.FirstOrDefault(t => t.Name.Equals(objName));
        }

        public void SetObject(LabelObject obj)
        {
            // Removes the first object with the same name and appends the new one at the end.
            // Drawing order is still decided by the ZIndex sort at print time.
            LabelObject targetObj = this.GetObject(obj.Name);
            if (targetObj != null)
                this.Objects.Remove(targetObj);
            this.Objects.Add(obj);
        }

        #region Commands

        public virtual bool Print()
        {
            using (PrintDocument pd = new PrintDocument())
            {
                pd.PrinterSettings.PrinterName = this.PrinterName;
                // When no PaperSize has been chosen, the first size the printer reports is used.
                pd.DefaultPageSettings.PaperSize = this.PaperSize ?? pd.DefaultPageSettings.PrinterSettings.PaperSizes[0];
                pd.BeginPrint += this.PrintDocument_BeginPrint;
                pd.PrintPage += this.PrintLabelDocument;
                pd.EndPrint += this.PrintDocument_EndPrint;
                pd.Print();
                pd.BeginPrint -= this.PrintDocument_BeginPrint;
                pd.PrintPage -= this.PrintLabelDocument;
                pd.EndPrint -= this.PrintDocument_EndPrint;
            }
            return true;
        }

        #endregion
        #region Internal Print

        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Sorts Objects in place by ascending ZIndex, so higher values are drawn later and
            // appear on top. The new order remains after printing.
            this.Objects.Sort((obj1, obj2) => { return obj1.CompareTo(obj2); });
        }

        private void PrintLabelDocument(object sender, PrintPageEventArgs e)
        {
            foreach (var obj in this.Objects)
            {
                // HasMorePages is never set, so each print produces exactly one page; objects with
                // Visible false are skipped.
                if (obj.Visible)
                    obj.DrawObject(e);
            }
        }

        private void PrintDocument_EndPrint(object sender, PrintEventArgs e)
        {

        }

        #endregion
    }
}
