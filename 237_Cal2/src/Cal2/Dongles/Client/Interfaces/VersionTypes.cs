using System.Runtime.Serialization;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// The edition of the software a licence is for (values as in the dongle service contract).
    /// </summary>
    [DataContract]
    public enum WelteNixwareVersion
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        ACalNetwork = 1,
        [EnumMember]
        ACalProfessional = 2,
        [EnumMember]
        ACalStandard = 3,
        [EnumMember]
        ACalOfflineNetwork = 99,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        DEFAULT = Unknown,
        /// <summary>Same as <see cref="ACalOfflineNetwork"/>.</summary>
        ACalNetworkOffline = ACalOfflineNetwork,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        XCal = 100,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        QCal_X = 101,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        QCal_Network = 102,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        ACalPlus = 103,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        ACal = 104,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        BCal = 105,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        NoLogin = 106,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        PENetFramework40NoDongle = 107,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        QCal = 108,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        XCal22 = 109,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        XCalibration = 110,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        XCalXTool = 111,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        XCalXToolLite = 112,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        XCalLite = 113,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        ServerOrUnityVersion = 114,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        AfterSale = 115,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        ACal_1902S = 116,
        /// <summary>A name the callers use; next free value.</summary>
        [EnumMember]
        ServiceCenter = 117,
        /// <summary>An edition the data access names; the next free value.</summary>
        [EnumMember]
        Metrology = 118,
        /// <summary>An edition the data access names; the next free value.</summary>
        [EnumMember]
        Normal = 119,
        /// <summary>An edition the data access names; the next free value.</summary>
        [EnumMember]
        SIGNAL = 120,
        /// <summary>An edition the data access names; the next free value.</summary>
        [EnumMember]
        AP = 121,
        /// <summary>An edition the data access names; the next free value.</summary>
        [EnumMember]
        CalAdv = 122,
        /// <summary>An edition the API service (090) names (a lab edition); the next free value.</summary>
        [EnumMember]
        ACalLab = 123,
        /// <summary>An edition the API service (090) names (a lab edition); the next free value.</summary>
        [EnumMember]
        AMeterLab = 124,
        /// <summary>The runtime edition, whose user groups get a reduced permission tree (177); the next free value.</summary>
        [EnumMember]
        RunTime = 125,
        /// <summary>An edition the test-program base (198) names; the next free value.</summary>
        [EnumMember]
        ConST = 126,
        /// <summary>An edition the test-program base (198) names; the next free value.</summary>
        [EnumMember]
        Custom = 127,
        /// <summary>An edition the test-program base (198) names; the next free value.</summary>
        [EnumMember]
        ACal3 = 128,
        /// <summary>An edition the lab devices module (143) names (the installs that query the lab platform); the next free value.</summary>
        [EnumMember]
        V4 = 129,
        /// <summary>The portable temperature system the test solutions (095) name; the next free value.</summary>
        [EnumMember]
        便携式温度系统 = 130,
        /// <summary>An edition the test-solution definition view (095) names; the next free value.</summary>
        [EnumMember]
        ACalV2P4 = 131,
        /// <summary>The standalone edition the system policy screen (169) names; the next free value.</summary>
        [EnumMember]
        单机版 = 132,
        /// <summary>The XCal15 edition the calibration settings (169) name; the next free value.</summary>
        [EnumMember]
        XCal15 = 133,
        /// <summary>The network edition's client, as the login (177) names it; the next free value.</summary>
        [EnumMember]
        Client = 134,
        /// <summary>The network edition's server, as the login (177) names it; the next free value.</summary>
        [EnumMember]
        Server = 135,
        /// <summary>The network edition's client logged in offline, as the login (177) names it; the next free value.</summary>
        [EnumMember]
        OfflineClient = 136,
        /// <summary>The network edition, as the sales-limit dialog (177) names it; the next free value.</summary>
        [EnumMember]
        Network = 137,
        /// <summary>The standalone edition, as the login (177) names it; the next free value.</summary>
        [EnumMember]
        Standalone = 138,
        /// <summary>The demonstration edition (no sales limit), as the sales-limit dialog (177) names it; the next free value.</summary>
        [EnumMember]
        Testing = 139,
        /// <summary>The cloud edition the home page (343) names; the next free value.</summary>
        [EnumMember]
        CloudVersion = 140,
    }

    /// <summary>
    /// The industry line of the software (values as in the dongle service contract, plus the
    /// education line).
    /// </summary>
    [DataContract]
    public enum ACalIndustryVersion
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        ACalCommon = 1,
        [EnumMember]
        ACalMeteorology = 2,
        [EnumMember]
        ACalEducation = 3,
        /// <summary>An industry line the login (177) names (it keeps the MET modules); the next free value.</summary>
        [EnumMember]
        II = 4,
        /// <summary>An industry line the login (177) names (only the multi-impact test module 3); the next free value.</summary>
        [EnumMember]
        III = 5,
    }

    /// <summary>
    /// How an installation without a full licence is limited.
    /// </summary>
    public enum EvaluationVersionTypeOfACalInstaller
    {
        TrialVersion = 0,
        Unlimited = 1,
        /// <summary>
        /// The demo edition (limited by the DEMO_* numbers of the installer parameters); a name
        /// the callers use, next free value.
        /// </summary>
        Demo = 2,
    }

    /// <summary>
    /// How a computer was activated.
    /// </summary>
    public enum ActivationType
    {
        Standard = 0,
        Dongle = 1,
        HardwareSoftDog = 2,
    }

    /// <summary>
    /// The state of a licensed module.
    /// </summary>
    public enum LicenseModulePermission
    {
        /// <summary>
        /// Not licensed.
        /// </summary>
        None = 0,

        /// <summary>
        /// Licensed.
        /// </summary>
        Granted = 1,

        /// <summary>
        /// Licensed, but the licence has run out.
        /// </summary>
        GrantedExpired = 2,

        /// <summary>
        /// In its trial period.
        /// </summary>
        Trialing = 3,

        /// <summary>
        /// The trial period is over.
        /// </summary>
        Expired = 4,
        /// <summary>Same as <see cref="Granted"/>.</summary>
        FULLAUTHURIZED = Granted,
        /// <summary>Same as <see cref="Trialing"/>.</summary>
        TRIALAUTHURIZED = Trialing,
        /// <summary>Same as <see cref="None"/>.</summary>
        Unauthorized = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        NoAuthorization = None,
        /// <summary>Same as <see cref="GrantedExpired"/>.</summary>
        AuthorizationExpired = GrantedExpired,
        /// <summary>A name the callers use; next free value.</summary>
        AboutExpired = 5,
        /// <summary>Licensed with editing disabled (the calibration settings, 169, name it); the next free value.</summary>
        DisableEditor = 6,
        /// <summary>Licensed read-only (the calibration settings, 169, name it); the next free value.</summary>
        Readonly = 7,
    }
}
