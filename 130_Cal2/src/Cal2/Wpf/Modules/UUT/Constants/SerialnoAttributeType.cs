using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// The serial numbers a new instrument is given, under the serial field IDs of SerialField.
    /// </summary>
    public enum SerialnoAttributeType
    {
        FactoryNoSerialnoAttributeTypeID = SerialField.FactoryNo,
        SampleNoSerialnoAttributeTypeID = SerialField.SampleNo,
        ConsignationNoSerialnoAttributeTypeID = SerialField.ConsignationNo,
        ReserveNoOneSerialnoAttributeTypeID = SerialField.ReserveNoOne,
        ReserveNoTwoSerialnoAttributeTypeID = SerialField.ReserceNoTwo,
        DUTNoSerialnoAttributeTypeID = SerialField.DUTNo
    }
}
