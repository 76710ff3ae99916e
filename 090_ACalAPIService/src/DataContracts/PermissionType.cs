/*
 * Maps each API operation to the permission keys held in its Description attribute. A Description
 * may list several keys separated by commas, as DUT_Save does with its new and edit keys. None,
 * value 0, carries no Description.
 */
using System.ComponentModel;

namespace ACalAPIService.DataContracts
{
    public enum PermissionType
    {
        None = 0,

        [Description("Auth_Module_UUT_Search")]
        DUT_Query = 1,

        [Description("Auth_Module_UUT_New,Auth_Module_UUT_Edit")]
        DUT_Save = 2,

        [Description("Auth_Module_UUT_Delete")]
        DUT_Delete = 3,

        [Description("Auth_MODULE_LABPROFILES_LABDEVICE_Search")]
        Reference_Query = 4,

        [Description("Auth_MODULE_LABPROFILES_LABDEVICE_New,Auth_MODULE_LABPROFILES_LABDEVICE_Edit")]
        Reference_Save = 5,

        [Description("Auth_MODULE_LABPROFILES_LABDEVICE_Delete")]
        Reference_Delete = 6,

        [Description("Auth_Module_Class_DataCenter_Search")]
        TestRecord_Query = 7,

        [Description("Auth_Module_Class_DataCenter_New,Auth_Module_Class_DataCenter_Edit")]
        TestRecord_Save = 8,

        [Description("Auth_Module_Class_DataCenter_Delete")]
        TestRecord_Delete = 9,

        [Description("Auth_Module_Class_CalCertificates_Search")]
        TestCertificate_Query = 10,

        /// <summary>
        /// The test certificate group has query and delete entries but no save entry, unlike the
        /// DUT, reference and test record groups.
        /// </summary>
        [Description("Auth_Module_Class_CalCertificates_Delete")]
        TestCertificate_Delete = 11,

        [Description("Auth_Module_Settings_DBCode")]
        Settings_DBCode = 12,

        [Description("Auth_Module_Settings_SerialNumber")]
        Settings_SerialNumber = 13
    }
}
