namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// 量程解析结果: the lower and upper limits and the unit that PraseUserUUTHelper.TryParseRange
    /// read from a range text; a part it could not read stays null.
    /// </summary>
    public class ParsedRange
    {
        public double? RangeDown { get; set; }

        public double? RangeUp { get; set; }

        public string RangeUnit { get; set; }
    }
}
