using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.DataCenter.Enumeration
{
    /// <summary>
    /// The serial fields the record search offers, under the IDs of SerialField (the same five
    /// fields the historical error analysis searches by).
    /// </summary>
    public enum SerialFields
    {
        FactoryID = SerialField.FactoryNo,
        RecordID = SerialField.SampleNo,
        CustomNo = SerialField.ConsignationNo,
        ReserveNoOne = SerialField.ReserveNoOne,
        ReserveNoTwo = SerialField.ReserceNoTwo
    }
}
