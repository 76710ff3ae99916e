/*
 * A bindable data item for one point on a cylindrical section. It holds the point's number and
 * layer, whether it is shown, and arbitrary content to display. Changes to IsShow and PointContent
 * raise PropertyChanged.
 */
namespace Cal2.SpaceModel
{
    using System.ComponentModel;
    using System.Windows;

    public class CylindricalPointContent : INotifyPropertyChanged, ISpacePointContent
    {
        private int _Number;
        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

        private int _Layer;
        public int Layer
        {
            get { return _Layer; }
            set { _Layer = value; }
        }
        private Visibility _IsShow = Visibility.Visible;
        public Visibility IsShow
        {
            get { return _IsShow; }
            set { _IsShow = value; OnPropertyChanged("IsShow"); }
        }
        private object _PointContent;
        public object PointContent
        {
            get { return _PointContent; }
            set { _PointContent = value; OnPropertyChanged("PointContent"); }
        }
        public SpacePointPosition GetSpacePointPosition()
        {
            // Point 0 maps to (1, 1, Layer) and any other number n maps to (2, n, Layer). For
            // example, Number 3 on layer 2 gives (2, 3, 2).
            return new SpacePointPosition(Number == 0 ? 1 : 2,Number == 0 ? 1 : Number, Layer);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
