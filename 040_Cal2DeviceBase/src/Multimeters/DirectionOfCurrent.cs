/*
 * Enumerates current directions; Unknown, Null and Invalid all alias None (-1), and Negtive
 * aliases Negative.
 */
namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 电流方向
    /// </summary>
    public enum DirectionOfCurrent
    {
        /// <summary>
        /// At -1, a zeroed field reads as Positive rather than None, so code must set None
        /// explicitly.
        /// </summary>
        None=-1,
        Positive=0,
        Negative=1,
        DirCurrentOut = 2,
        DirCurrentIn = 3,
        Keep = 4,
        NeedlessCommutation = 5,
        /// <summary>Same as <see cref="None"/>.</summary>
        Unknown = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Null = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Invalid = None,
        /// <summary>Same as <see cref="Negative"/>.</summary>
        Negtive = Negative,
    }
}
