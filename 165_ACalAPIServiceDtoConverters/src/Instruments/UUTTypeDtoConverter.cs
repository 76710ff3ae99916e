/*
 * Maps between numeric UUT type IDs and InstrumentType through EnumHelper. An ID's decimal string
 * selects the enum value, and each value's description string is parsed back into an ID.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments;
using Cal2.Util;

namespace ACalAPIService.DtoConverters.Instruments
{
    public class UUTTypeDtoConverter
    {
        public static InstrumentType GetDtoType(int uutTypeID)
        {
            return EnumHelper<InstrumentType>.GetValue(uutTypeID.ToString());
        }
        public static int GetDUTType(InstrumentType dtoType)
        {
            // A description that is not a whole number gives 0 rather than an error.
            string value = EnumHelper<InstrumentType>.GetDescription(dtoType);
            int value2;
            if (int.TryParse(value, out value2))
                return value2;
            else
                return 0;
        }

        public static List<long> GetDUTTypeList(List<InstrumentType> dtoTypeList)
        {
            List<long> list = new List<long>();

            // A null list yields an empty list.
            if (dtoTypeList != null)
            {
                foreach (var e in dtoTypeList)
                {
                    list.Add(GetDUTType(e));
                }
            }
            return list;
        }
    }
}
