namespace Cal2.ServiceRef.DongleServiceReference
{
    using System.ServiceModel;


    // -----------------------------------------------------------------
    /// <summary>
    /// IDongleService 
    /// </summary>
    // -----------------------------------------------------------------
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="DongleServiceReference.IDongleService")]
    public interface IDongleService
    {

        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/CheckDongle", ReplyAction="http://tempuri.org/IDongleService/CheckDongleResponse")]
        // -----------------------------------------------------------------
        /// <summary>
        /// ドングル認証する
        /// </summary>
        /// <param name="session">クライアント用セッション</param>
        /// <param name="licenseNumber">ライセンス番号</param>
        /// <param name="licenseName">ライセンス名称</param>
        // -----------------------------------------------------------------
        CheckDongleResponse CheckDongle(ClientSession session, string licenseNumber, string licenseName);

        // -----------------------------------------------------------------
        /// <summary>
        /// SaaSのドメインを取るする。
        /// </summary>
        /// <param name="companyName">会社名</param>
        // -----------------------------------------------------------------

        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetTenant", ReplyAction="http://tempuri.org/IDongleService/GetTenantResponse")]
        TenantResponse GetTenant(string companyName);

        // -----------------------------------------------------------------
        /// <summary>
        /// サーバーのSaaS情報を取るする。
        /// </summary>
        /// <returns>SaaSの設定情報</returns>
        // -----------------------------------------------------------------

        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetSaaSConfig", ReplyAction="http://tempuri.org/IDongleService/GetSaaSConfigResponse")]
        SaaSConfigResponse GetSaaSConfig();

        // -----------------------------------------------------------------
        /// <summary>
        /// クライアントのセッションとCPUの情報を更新する。
        /// </summary>
        /// <param name="session">クライアント使用のセッション情報</param>
        /// <returns>成功/失败</returns>
        // -----------------------------------------------------------------

        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/UpdateClientStatus", ReplyAction="http://tempuri.org/IDongleService/UpdateClientStatusResponse")]
        UpdateSessionResponse UpdateClientStatus(ClientSession session);

        // -----------------------------------------------------------------
        /// <summary>
        /// クライアント状态を更新する。
        /// </summary>
        /// <param name="sessionID">セッションＩＤ</param>
        /// <returns>成功/失敗</returns>
        // -----------------------------------------------------------------

        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/LogoutClient", ReplyAction="http://tempuri.org/IDongleService/LogoutClientResponse")]
        UpdateSessionResponse LogoutClient(string sessionID);

        // -----------------------------------------------------------------
        /// <summary>
        /// 現在の利用者情報を取得する
        /// </summary>
        /// <param name="sessionID">姑的セッションID</param>
        /// <returns>利用者情報</returns>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetAllSessions", ReplyAction="http://tempuri.org/IDongleService/GetAllSessionsResponse")]
        ClientSession[] GetAllSessions(string sessionID);

        // -----------------------------------------------------------------
        /// <summary>
        /// ドングル情報を取る
        /// </summary>
        /// <param name="sessionID">姑的セッションID</param>
        /// <returns>ドングル情報</returns>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetLicenseInfo", ReplyAction="http://tempuri.org/IDongleService/GetLicenseInfoResponse")]
        CheckDongleResponse GetLicenseInfo(string sessionID);

        // -----------------------------------------------------------------
        /// <summary>
        /// SDKのインストール情報を取得する
        /// </summary>
        /// <returns>SDKのインストール情報</returns>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetInstallerProfile", ReplyAction="http://tempuri.org/IDongleService/GetInstallerProfileResponse")]
        InstallerProfileResponse GetInstallerProfile();

        // -----------------------------------------------------------------
        /// <summary>
        /// SalesConfigurationを取得する
        /// </summary>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetSalesConfiguration", ReplyAction="http://tempuri.org/IDongleService/GetSalesConfigurationResponse")]
        SalesConfigurationResponse GetSalesConfiguration(string LicenseNumber);

        // -----------------------------------------------------------------
        /// <summary>
        /// SalesConfigurationを保存する
        /// </summary>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/SaveSalesConfiguration", ReplyAction="http://tempuri.org/IDongleService/SaveSalesConfigurationResponse")]
        bool SaveSalesConfiguration(string salesConfiguration);

        // -----------------------------------------------------------------
        /// <summary>
        /// Installerのパラメータ情報を保存する
        /// </summary>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/SaveInstallerProfile", ReplyAction="http://tempuri.org/IDongleService/SaveInstallerProfileResponse")]
        bool SaveInstallerProfile(ACalInstallerParameter parameter);

        // -----------------------------------------------------------------
        /// <summary>
        /// アプリケーションのデータディレクリ情報を取得する
        /// </summary>
        /// <returns>ディレクリ情報</returns>
        // -----------------------------------------------------------------
        [OperationContractAttribute(Action="http://tempuri.org/IDongleService/GetApplicationDataPath", ReplyAction="http://tempuri.org/IDongleService/GetApplicationDataPathResponse")]
        string GetApplicationDataPath();
    }
}
