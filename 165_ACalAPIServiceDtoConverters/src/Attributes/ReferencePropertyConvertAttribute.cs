/*
 * Attribute pairing a string interface ID on the domain side with the DTO standard-instrument
 * property type it stands for. Unlike the other two attributes, both properties have public
 * setters.
 */
using System;

namespace ACalAPIService.DtoConverters.Attributes
{

    public class ReferencePropertyConvertAttribute : Attribute
    {
        public string ACalInterfaceID { get; set; }

        public Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType DtoPropertyType { get; set; }

        public ReferencePropertyConvertAttribute(string acalInterfaceID, Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType dtoPropertyType)
        {
            this.ACalInterfaceID = acalInterfaceID;
            this.DtoPropertyType = dtoPropertyType;
        }

    }
}
