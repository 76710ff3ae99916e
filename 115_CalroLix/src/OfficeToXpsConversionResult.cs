/*
 * Result object for an Office-to-XPS conversion. The constructors chain, so each starts from the
 * defaults: Result UnexpectedError, empty ResultText, and ResultError null unless an exception is
 * passed.
 */
namespace CalroLix
{
    public class OfficeToXpsConversionResult
    {
        public ConversionResult Result { get; set; }
        public string ResultText { get; set; }
        public System.Exception ResultError { get; set; }

        public OfficeToXpsConversionResult()
        {
            // The failure default means a result that is never updated reads as an error, not as a
            // success.
            Result = ConversionResult.UnexpectedError;
            ResultText = string.Empty;
        }

        public OfficeToXpsConversionResult(ConversionResult result)
            : this()
        {
            Result = result;
        }

        public OfficeToXpsConversionResult(ConversionResult result, string resultText)
            : this(result)
        {
            ResultText = resultText;
        }

        public OfficeToXpsConversionResult(ConversionResult result, string resultText, System.Exception exc)
            : this(result, resultText)
        {
            ResultError = exc;
        }
    }
}
