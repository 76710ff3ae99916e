/*
 * WCF service contract for the licence check and the client session lifecycle in DongleService:
 * CheckDongle takes a seat, UpdateClientStatus keeps it alive and LogoutClient releases it.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Cal2.Dongles.Client.Interfaces;

namespace ACalCoreServiceLib
{
    [ServiceContract]
    public interface IDongleService
    {
        [OperationContract]
        CheckDongleResponse CheckDongle(ClientSession session);

        [OperationContract]
        UpdateSessionResponse UpdateClientStatus(ClientSession session);

        [OperationContract]
        UpdateSessionResponse LogoutClient(string sessionID);

        [OperationContract]
        List<ClientSession> GetAllSessions(string sessionID);

        [OperationContract]
        CheckDongleResponse GetLicenseInfo(string sessionID);
    }
}
