/*
 * Holds a unit's Name, Alias and OfficialName with a Coefficient stored as decimal, so base-ten
 * factors are kept exactly.
 */
namespace Telveria.FW.Common
{
    public struct UnitStruct
    {
        public string Name;
        public string Alias;
        public string OfficialName;
        public decimal Coefficient;

        public UnitStruct(string name, string alias, string officialName, decimal coefficient)
        {
            Name = name;
            Alias = alias;
            OfficialName = officialName;
            Coefficient = coefficient;
        }
    }
}
