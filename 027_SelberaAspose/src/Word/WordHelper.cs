namespace Selbera.Aspose.Word
{
    /// <summary>
    /// Marks of the keys in Word templates: a key stands between two ControlChar, e.g. "#CS#";
    /// a picture key holds ImgMarkStr, e.g. "#A:img:3:1.5&amp;90#".
    /// </summary>
    public static class WordHelper
    {
        public const char ControlChar = '#';

        public const string ImgMarkStr = ":img";
    }
}
