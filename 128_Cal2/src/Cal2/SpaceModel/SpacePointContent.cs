namespace Cal2.SpaceModel
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A clickable point of the cube model; it shows its PointContent and raises Click, which the
    /// model turns into ClickPoint with the point's position.
    /// </summary>
    public class SpacePointContent : Button, ISpacePointContent
    {
        public static readonly DependencyProperty PointContentProperty =
            DependencyProperty.Register("PointContent", typeof(object), typeof(SpacePointContent),
                new PropertyMetadata(null, (d, e) => ((SpacePointContent)d).Content = e.NewValue));

        public object PointContent
        {
            get { return GetValue(PointContentProperty); }
            set { SetValue(PointContentProperty, value); }
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public int Layer { get; set; }
    }

    /// <summary>
    /// A point of the first cube layout.
    /// </summary>
    public class SpacePointContentCube : SpacePointContent
    {
    }

    /// <summary>
    /// A point of the second cube layout.
    /// </summary>
    public class SpacePointContentCube2 : SpacePointContent
    {
    }
}
