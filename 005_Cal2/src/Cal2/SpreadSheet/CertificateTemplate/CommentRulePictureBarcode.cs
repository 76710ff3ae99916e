/*
 * Describes a barcode picture comment rule that is read from JSON and then has its writer settings
 * completed. Initialize runs the base initialization first. It then replaces, in this order, a
 * null Writer, an Unknown Format and null Options with the values from
 * CommentBarcodeWriter.Default. TypeInstance holds a prototype tagged "Barcode".
 */
using System;
using Cal2.SpreadSheet.Components;
using Newtonsoft.Json;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class CommentRulePictureBarcode : CommentRulePicture
    {
        public const string TYPE = "Barcode";
        static CommentRulePictureBarcode() { TypeInstance = new CommentRulePictureBarcode() { Type = TYPE }; }
        public static CommentRulePictureBarcode TypeInstance;

        public CommentBarcodeWriter Writer { get; set; }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            
                CommentRulePictureBarcode res = this.DeserializeCommentRuleJson<CommentRulePictureBarcode>(commentJson);
                return res;
        }

        protected override CommentRuleBase Initialize()
        {
            base.Initialize();
            if (Writer == null)
            {
                Writer = CommentBarcodeWriter.Default;
            }
            // This check runs after the null check, so Writer is never null here. A writer
            // deserialized without a format gets the default format, while its other settings are
            // kept.
            if (Writer.Format == CommentBarcodeFormat.Unknown)
            {
                Writer.Format = CommentBarcodeWriter.Default.Format;
            }
            if (Writer.Options == null)
            {
                Writer.Options = CommentBarcodeWriter.Default.Options;
            }
            return this;
        }
    }
}
