/*
 * WCF service contract for the server clock and the database connection details served by
 * BaseService.
 */
using System;
using System.ServiceModel;

namespace ACalCoreServiceLib
{
    [ServiceContract]
    public interface IBaseService
    {
        [OperationContract]
        DateTime GetServerDateTime();

        [OperationContract]
        DbConnectionStringResponse GetDbConnectionString(string sessionID);
    }
}
