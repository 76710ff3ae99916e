/*
 * Wraps a client for the dongle service, opened against baseUri plus "/ACal/DongleService". Most
 * calls identify the caller by a client ID built from the session ID held in GlobalParam.
 * CheckDongle and UpdateClientStatus instead send a full ClientSession, which CreateClientSession
 * fills from the same shared GlobalParam state. Read GlobalParam after login, because these values
 * are read when each call is made, not when the helper is created.
 */
using System;
using System.Text;
using Cal2.ServiceRef.DongleServiceReference;
using Cal2.DomainModel.TestConfiguration;
using System.ServiceModel;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;


namespace Cal2.ServiceRef
{
    public class DongleServiceHelper : IDisposable
    {
        private DongleServiceClient serviceClient = new DongleServiceClient();

        public DongleServiceHelper(string baseUri)
        {
            serviceClient.Endpoint.Address = new EndpointAddress(string.Format("{0}/ACal/DongleService", baseUri));
            serviceClient.Open();
        }

        /// <summary>
        /// Both license arguments default to empty strings. They travel as separate parameters, and
        /// the session built here has an empty LicenseNumber.
        /// </summary>
        public CheckDongleResponse CheckDongle(string licenseNumber = "",string licenseName = "")
        {
            return serviceClient.CheckDongle(CreateClientSession(),licenseNumber,licenseName);
        }

		/// <summary>
		/// Here the license number goes inside the session object rather than as a separate
		/// argument.
		/// </summary>
		public UpdateSessionResponse UpdateClientStatus(string licenseNumber)
		{
			return serviceClient.UpdateClientStatus(CreateClientSession(licenseNumber));
		}

        public UpdateSessionResponse LogoutClient()
        {
            return serviceClient.LogoutClient(ClientIDHelper.BuildClientID(GlobalParam.Instance.SessionID));
        }

        public ClientSession[] GetAllSessions()
        {
            return serviceClient.GetAllSessions(ClientIDHelper.BuildClientID(GlobalParam.Instance.SessionID));
        }

        public CheckDongleResponse GetLicenseInfo()
        {
            return serviceClient.GetLicenseInfo(ClientIDHelper.BuildClientID(GlobalParam.Instance.SessionID));
        }

        public InstallerProfileResponse GetInstallerProfile()
        {   
            return serviceClient.GetInstallerProfile();
        }

        public bool SaveInstallerProfile(string parameter)
        {
            // The parameter is XML text. It is encoded as UTF-8 bytes and deserialized as
            // ACalInstallerParameter. If the result is not of that type, the as-cast makes it
            // null, and null is what gets sent.
            return serviceClient.SaveInstallerProfile(SerializerFactory.XmlDeserialize(new ACalInstallerParameter().GetType(), Encoding.UTF8.GetBytes(parameter)) as ACalInstallerParameter);
        }

        public SalesConfigurationResponse GetSalesConfiguration(string licenseNumber)
        {
            return serviceClient.GetSalesConfiguration(licenseNumber);
        }

        public bool SaveSalesConfiguration(string cfg)
        {
            return serviceClient.SaveSalesConfiguration(cfg);
        }

        public string GetApplicationDataPath()
        {
            return  serviceClient.GetApplicationDataPath();
        }


        public TenantResponse GetTenant()
        {
            return serviceClient.GetTenant(ACalProductInfo.Company.ToString());
        }

        public SaaSConfigResponse GetSaaSConfig()
        {
            return serviceClient.GetSaaSConfig();
        }

        /// <summary>
        /// Each call builds a new session snapshot from GlobalParam. LicenseNumber defaults to an
        /// empty string when no license number is given.
        /// </summary>
        private ClientSession CreateClientSession(string licenseNumber = "")
        {
            var session = new ClientSession();
            session.SessionID = ClientIDHelper.BuildClientID(GlobalParam.Instance.SessionID);
            session.ClientID = TestConfigurationGlobal.ClientID;
            session.MacAddress = GlobalParam.Instance.MacAddress;
            session.ComputerName = GlobalParam.Instance.ComputerName;
            session.LoginDate = GlobalParam.Instance.LoginDateTime;
            session.LoginUserName = GlobalParam.Instance.LoginUserName;
            session.IPAddress = GlobalParam.Instance.ClientIPAddress;
            session.LicenseNumber = licenseNumber;
            return session;
        }

        public void Dispose()
        {
            try
            {
                if (serviceClient.State != CommunicationState.Closed)
                    serviceClient.Close();
            }
            catch { }
        }
    }
}
