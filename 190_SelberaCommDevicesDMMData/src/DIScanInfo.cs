/*
 * Holds a channel name together with its NPLC setting of type NPLCType, and tags ClassName with
 * this type's name. Neither member carries protobuf attributes, so only the inherited ClassName is
 * a protobuf member.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public class DIScanInfo : DIClassName
    {
        public DIScanInfo()
        {
            ClassName = "DIScanInfo";
        }
        #region Public Members

        public string ChannelName
        {
            get
            {
                return channelName;
            }
            set
            {
                channelName = value;
            }
        }
        public NPLCType NPLC
        {
            get
            {
                return nplc;
            }
            set
            {
                nplc = value;
            }
        }
        #endregion

        #region Private Members
        private string channelName;

        private NPLCType nplc;
        #endregion
    }
}
