namespace Cal2.SpaceModel
{
    /// <summary>
    /// The drawings the space model can show: two cube layouts and two cylinder layouts.
    /// </summary>
    public enum SpaceModelType
    {
        Cube1,
        Cube2,
        Cylinder1,
        Cylinder2
    }

    /// <summary>
    /// Which of the outer points of a cylinder section are shown: all, the odd-numbered or the
    /// even-numbered ones.
    /// </summary>
    public enum DistributionType
    {
        All,
        Odd,
        Even
    }
}
