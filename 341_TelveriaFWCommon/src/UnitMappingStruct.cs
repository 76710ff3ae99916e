/*
 * Pairs a unit's SimplifiedName with its FullName; CommonMethod.ConvertUnit and
 * ConvertToSimpleUnit search Constant.UnitMappingTable entries of this type in either direction.
 */
namespace Telveria.FW.Common
{
    public struct UnitMappingStruct
    {
        public string SimplifiedName;
        public string FullName;

        public UnitMappingStruct(string simplifiedName, string fullName)
        {
            SimplifiedName = simplifiedName;
            FullName = fullName;
        }
    };
}
