/*
 * Lists four explicitly numbered ways to handle a control failure.
 */
namespace Cal2.MetrologyBase
{
    public enum ControlFailDeal
    {
        AutoDeal = 0,
        ManualDeal = 1,
        NonDeal = 2,
        OtherDeal = 3
    }
}
