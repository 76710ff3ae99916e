namespace Selbera.ACal.Dto.References
{
    /// <summary>
    /// 标准器信息
    /// </summary>
    public class StandardInstrument
    {
        public string ID { get; set; }
    }
}
