/*
 * Three section variants that pass layer and distribution type unchanged to
 * CylindricalSectionBase. They add no members of their own, so their points and visibility rules
 * match the base exactly.
 */
using System.Windows.Controls;
using System.Windows;

namespace Cal2.SpaceModel
{
    public class CylindricalSection2 : CylindricalSectionBase
    {
        public CylindricalSection2(int layer, DistributionType type)
            : base(layer, type)
        {
        }
    }
    public class CylindricalSection4 : CylindricalSectionBase
    {
        public CylindricalSection4(int layer, DistributionType type)
            : base(layer, type)
        {
        }
    }
    public class CylindricalSection42 : CylindricalSectionBase
    {
        public CylindricalSection42(int layer, DistributionType type)
            : base(layer, type)
        {
           
        }
    }
}
