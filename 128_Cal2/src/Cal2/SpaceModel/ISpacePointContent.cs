namespace Cal2.SpaceModel
{
    /// <summary>
    /// A point of the model that shows a content.
    /// </summary>
    public interface ISpacePointContent
    {
        object PointContent { get; set; }
    }
}
