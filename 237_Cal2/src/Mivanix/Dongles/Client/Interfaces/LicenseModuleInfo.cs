/*
 * Carries one licensed module's subsystem and module names, serial, permission, trial data, two
 * module types and UUT class and type IDs as serializable settable properties, with full, copying
 * and empty constructors.
 */
using System;

namespace Cal2.Dongles.Client.Interfaces
{
    [Serializable()]
    public class LicenseModuleInfo
    {
        public string SubSystemName { get; set; }
        public string ModuleSN { get; set; }
        public string ModuleName { get; set; }
        public LicenseModulePermission Permission { get; set; }
        public ModuleTrialData TrialData { get; set; }
        public LicenseModuleType SubSystemLicenseModuleType { get; set; }
        public LicenseModuleType ModuleType { get; set; }
        public int UUTClassID { get; set; }
        public int UUTTypeID { get; set; }

        /// <summary>
        /// The two UUT IDs are optional and become 0 when omitted. No argument is checked, so null
        /// names or null trial data are stored as given.
        /// </summary>
        public LicenseModuleInfo(string subSystemName, string moduleSN, string moduleName,
                                 LicenseModulePermission permission, ModuleTrialData trialData,
                                 LicenseModuleType subSystemLicenseModuleType,
                                 LicenseModuleType moduleType, int uUTClassID = 0, int uUTTypeID = 0)
        {
            this.SubSystemName = subSystemName;
            this.ModuleSN = moduleSN;
            this.ModuleName = moduleName;
            this.Permission = permission;
            this.TrialData = trialData;
            this.SubSystemLicenseModuleType = subSystemLicenseModuleType;
            this.ModuleType = moduleType;
            this.UUTClassID = uUTClassID;
            this.UUTTypeID = uUTTypeID;
        }

        /// <summary>
        /// Copies each property. TrialData is a ModuleTrialData reference, so both objects share
        /// one trial instance, and an IsExpired call on either moves TrialUpdateDate for both. A
        /// null argument throws NullReferenceException on the first read.
        /// </summary>
        public LicenseModuleInfo(LicenseModuleInfo licenseModuleInfo)
        {
            this.SubSystemName = licenseModuleInfo.SubSystemName;
            this.ModuleSN = licenseModuleInfo.ModuleSN;
            this.ModuleName = licenseModuleInfo.ModuleName;
            this.Permission = licenseModuleInfo.Permission;
            this.TrialData = licenseModuleInfo.TrialData;
            this.SubSystemLicenseModuleType = licenseModuleInfo.SubSystemLicenseModuleType;
            this.ModuleType = licenseModuleInfo.ModuleType;
            this.UUTClassID = licenseModuleInfo.UUTClassID;
            this.UUTTypeID = licenseModuleInfo.UUTTypeID;
        }

        public LicenseModuleInfo()
        {
        }
    }
}
