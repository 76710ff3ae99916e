/*
 * Carries uncertainty settings in plain settable properties: a combination method, a threshold, a
 * relative term and a zero term, none of them checked.
 */
namespace Selbera.Comm.Devices.Fluke6270A
{
    /// <summary>
    /// Represents uncertainty info
    /// </summary>
    public class UncertaintyInfo
    {
        #region 构造函数

        public UncertaintyInfo()
        {
        }
        #endregion

        #region 属性...

        /// <summary>
        /// Until it is set, this holds its type's default value, just as the double properties
        /// below hold 0.
        /// </summary>
        public CombinationMethodType CombinationMethod
        {
            get;
            set;
        }
        public double THReshold
        {
            get;
            set;
        }
        public double Relative
        {
            get;
            set;
        }
        public double Zero
        {
            get;
            set;
        }

        #endregion
    }
}
