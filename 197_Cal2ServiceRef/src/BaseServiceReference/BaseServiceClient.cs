namespace Cal2.ServiceRef.BaseServiceReference
{
    using System.ServiceModel;

    /// <summary>
    /// The WCF client of the base service; its address is set by BaseServiceHelper.
    /// </summary>
    public class BaseServiceClient : ClientBase<IBaseService>, IBaseService
    {
        public BaseServiceClient()
        {
        }

        public BaseServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public System.DateTime GetServerDateTime()
        {
            return base.Channel.GetServerDateTime();
        }

        public DbConnectionStringResponse GetDbConnectionString(string sessionID)
        {
            return base.Channel.GetDbConnectionString(sessionID);
        }
    }
}
