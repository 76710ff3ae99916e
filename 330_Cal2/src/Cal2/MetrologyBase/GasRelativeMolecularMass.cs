/*
 * Provides a fixed table of gases with their relative molecular masses and converts user text into
 * a mass. The static constructor fills one shared list, and GetRelativeMolecularMassList hands it
 * out in a fresh ObservableCollection. GetgByString accepts either a plain integer or the display
 * text that ToString produces.
 */
namespace Cal2.MetrologyBase
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class GasRelativeMolecularMass
    {
        private int _ID;
        private string _Medium;
        private int _Value;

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

        public int Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private static List<GasRelativeMolecularMass> _Instans;
        private static List<GasRelativeMolecularMass> Instans
        {
            get { return _Instans; }
            set { _Instans = value; }
        }

        public GasRelativeMolecularMass(int ID, string Medium, int Value)
        {
            _ID = ID;
            _Medium = Medium;
            _Value = Value;
        }

        static GasRelativeMolecularMass()
        {
            Instans = new List<GasRelativeMolecularMass>()
            {
                new GasRelativeMolecularMass(1, "空气", 29),
                new GasRelativeMolecularMass(2, "氮气", 28),
                new GasRelativeMolecularMass(3, "氧气", 32),
                new GasRelativeMolecularMass(4, "氢气", 2),
                new GasRelativeMolecularMass(5, "乙炔", 26),
            };
        }

        public static ObservableCollection<GasRelativeMolecularMass> GetRelativeMolecularMassList()
        {
            // The collection is new but its items are the shared table entries, so changing an
            // item's Value also changes what GetgByString returns.
            ObservableCollection<GasRelativeMolecularMass> s = new ObservableCollection<GasRelativeMolecularMass>(Instans);
            return s;
        }

        public static int GetgByString(string gString)
        {
            int a;
            // Integer text wins: "32" gives 32. Otherwise the text must equal an entry's ToString
            // exactly, so "氧气 (32)" gives 32. When nothing matches the result is 0, the value
            // TryParse leaves in a after it fails.
            if (!int.TryParse(gString, out a))
            {
                foreach (GasRelativeMolecularMass item in Instans)
                {
                    if (gString == item.ToString())
                    {
                        a = item.Value;
                        break;
                    }
                }
            }
            return a;
        }

        public override string ToString()
        {
            return Medium + " (" + Value.ToString() + ")";
        }
        
    }
}
