namespace Cal2.DomainModel
{
    /// <summary>
    /// Test items of the temperature records whose name is the code of their result item.
    /// </summary>
    public enum TemperatureTestResultEnum
    {
        UncertaintyTest,
    }
}
