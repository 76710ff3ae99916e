/*
 * Provides a fixed table of pressure transfer media with their densities and converts user text
 * into a density. The static constructor fills one shared list, and GetMediumDensityList copies
 * its entries into a fresh ObservableCollection. GetgByString accepts either a number or the exact
 * text that ToString produces.
 */
namespace Cal2.MetrologyBase
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class PressureTransferMediumDensity
    {
        private int _ID;
        private string _Medium;
        private double _Density;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Medium
        {
            get { return _Medium; }
            set { _Medium = value; }
        }

        public double Density
        {
            get { return _Density; }
            set { _Density = value; }
        }

        private static List<PressureTransferMediumDensity> _Instans;
        private static List<PressureTransferMediumDensity> Instans
        {
            get { return _Instans; }
            set { _Instans = value; }
        }

        public PressureTransferMediumDensity(int ID, string Medium, double Density)
        {
            _ID = ID;
            _Medium = Medium;
            _Density = Density;
        }

        static PressureTransferMediumDensity()
        {
            Instans = new List<PressureTransferMediumDensity>()
            {
                new PressureTransferMediumDensity(1, "64#液压油",850),
                new PressureTransferMediumDensity(2, "水",1000),
                new PressureTransferMediumDensity(3, "变压器油",895),
                new PressureTransferMediumDensity(4, "蓖麻油",970),
                new PressureTransferMediumDensity(6, "癸二酸二异辛酯",915),
            };
        }

        public static ObservableCollection<PressureTransferMediumDensity> GetMediumDensityList()
        {
            // The items are the shared table entries, so editing one changes later GetgByString
            // results.
            ObservableCollection<PressureTransferMediumDensity> s = new ObservableCollection<PressureTransferMediumDensity>(Instans);
            return s;
        }

        public static double GetgByString(string gString)
        {
            double s = double.NaN;
            // Numeric text wins: "1000" gives 1000. Otherwise the text must equal an entry's
            // ToString, such as "水 (1000)". A failed TryParse has already set s to 0, so unmatched
            // text returns 0 rather than NaN. Both parsing and ToString follow the current
            // culture.
            if (!double.TryParse(gString, out s))
            {
                foreach (PressureTransferMediumDensity item in Instans)
                {
                    if (gString == item.ToString())
                    {
                        s = item.Density;
                        break;
                    }
                }
            }
            return s;
        }

        public override string ToString()
        {
            return Medium + " (" + Density.ToString() + ")";
        }
        
    }
}
