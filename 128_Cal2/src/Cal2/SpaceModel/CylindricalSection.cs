/*
 * A section control that adds six auxiliary-line visibility flags to the base point list. The
 * flags follow the distribution type, so lines can be shown or hidden in step with the points.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.SpaceModel
{
    public class CylindricalSection : CylindricalSectionBase
    {
        public CylindricalSection(int layer, DistributionType type) : base(layer, type)
        {

            // The base constructor has already run by this point, so the point list exists before
            // these flags are built.
            AuxiliaryLineVisibility = new System.Collections.ObjectModel.ObservableCollection<Visibility>();
            if (type == DistributionType.All)
            {
                for (int i = 0; i < 6; i++)
                {
                    AuxiliaryLineVisibility.Add(Visibility.Visible);
                }
            }
            else if (type == DistributionType.Odd)
            {
                // With Odd, zero-based entries 1, 3 and 5 are visible. Even below is the mirror
                // image, with entries 0, 2 and 4 visible. Any other type leaves this collection
                // empty.
                AuxiliaryLineVisibility.Add(Visibility.Collapsed);
                AuxiliaryLineVisibility.Add(Visibility.Visible);
                AuxiliaryLineVisibility.Add(Visibility.Collapsed);
                AuxiliaryLineVisibility.Add(Visibility.Visible);
                AuxiliaryLineVisibility.Add(Visibility.Collapsed);
                AuxiliaryLineVisibility.Add(Visibility.Visible);
            }
            else if (type == DistributionType.Even)
            {
                AuxiliaryLineVisibility.Add(Visibility.Visible);
                AuxiliaryLineVisibility.Add(Visibility.Collapsed);
                AuxiliaryLineVisibility.Add(Visibility.Visible);
                AuxiliaryLineVisibility.Add(Visibility.Collapsed);
                AuxiliaryLineVisibility.Add(Visibility.Visible);
                AuxiliaryLineVisibility.Add(Visibility.Collapsed);
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Visibility> AuxiliaryLineVisibility { get; set; }
    }
}
