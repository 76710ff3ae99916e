/*
 * A serializable activation record that ActivationFileHelper encrypts and stores. LicenseData and
 * UserProfile hold raw struct bytes that are decoded only on demand.
 */
namespace Cal2.Dongles.Client.Interfaces
{
    using Cal2.Util;
    using System;

    /// <summary>
    /// Serializable so the whole record, including both byte arrays, can be binary-serialized as
    /// one unit.
    /// </summary>
    [Serializable]
    public class ActivationInfo
    {
        public ActivationType ActivationType { get; set; }

        public string DongleModel { get; set; }

        public string DongleHID { get; set; }

        public string DongleVersion { get; set; }

        public DateTime ActivateDate { get; set; }

        public byte[] LicenseData { get; set; }

        public byte[] UserProfile { get; set; }

        /// <summary>
        /// Never throws: a decoding failure is logged and a default LicenseInfo is returned.
        /// </summary>
        public LicenseInfo GetLicense()
        {
            LicenseInfo result = new LicenseInfo();
            try
            {
                result = (LicenseInfo)StructureHelper.ByteToStruct(LicenseData, typeof(LicenseInfo));
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// Same fallback as GetLicense: a failure is logged and a default UserProfile is returned.
        /// </summary>
        public UserProfile GetUserProfile()
        {
            UserProfile result = new UserProfile();
            try
            {
                result = (UserProfile)StructureHelper.ByteToStruct(this.UserProfile, typeof(UserProfile));
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return result;
        }
    }
}
