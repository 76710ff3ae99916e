/*
 * Maps RTD wire types in both directions between the domain wire-type object, keyed by its numeric
 * ID, and the DTO wire-type enum. Each direction returns Unknown for any value it does not list
 * instead of throwing.
 */
namespace ACalAPIService.DtoConverters.Helper
{
    public class RTDWireTypeHelper
    {
        /// <summary>
        /// Switches on the domain object's ID: 0 gives Unknown, 10 Wire2, 15 Wire2To4, 20 Wire3 and
        /// 30 Wire4. The argument must not be null, because ID is read at once.
        /// </summary>
        public static Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType ACalToDto(Cal2.DomainModel.Temperatures.RTDWireType rTDWireType)
        {
            switch (rTDWireType.ID)
            {
                case 0:
                    return Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown;
                case 10:
                    return Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2;
                case 15:
                    return Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4;
                case 20:
                    return Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3;
                case 30:
                    return Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4;
            }
            // Any ID outside the five cases, for example 25, ends here as Unknown.
            return Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown;
        }

        /// <summary>
        /// Returns the domain type's static members. DTO Unknown maps to the domain member spelled
        /// Unknow.
        /// </summary>
        public static Cal2.DomainModel.Temperatures.RTDWireType DtoToACal(Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType rTDWireType)
        {
            switch (rTDWireType)
            {
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown:
                    return Cal2.DomainModel.Temperatures.RTDWireType.Unknow;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2:
                    return Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3:
                    return Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4:
                    return Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4:
                    return Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4;
            }
            // Reached only by an enum value outside the five named cases, such as an undefined
            // integer cast to the enum.
            return Cal2.DomainModel.Temperatures.RTDWireType.Unknow;
        }
    }
}
