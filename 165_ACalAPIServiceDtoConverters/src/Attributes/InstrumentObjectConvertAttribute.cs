/*
 * Attribute pairing an integer domain instrument type with a DTO InstrumentType; both values are
 * fixed at construction. The converter classes below carry it with their own type pair.
 */
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DtoConverters.Attributes
{
    class InstrumentObjectConvertAttribute : System.Attribute
    {
        public int ACalInsTypeID { get; private set; }
        public InstrumentType DtoInsTypeID { get; private set; }


        public InstrumentObjectConvertAttribute(int acalInsTypeID, InstrumentType dtoInsTypeID)
        {
            this.ACalInsTypeID = acalInsTypeID;
            this.DtoInsTypeID = dtoInsTypeID;
        }
    }
}
