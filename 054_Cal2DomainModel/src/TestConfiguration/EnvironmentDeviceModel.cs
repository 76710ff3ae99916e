/*
 * Builds one process-wide catalog of environment device models once, in the static constructor,
 * and serves it through lookups by ID and by TypeID. The LorranoLab entries exist before the
 * constructor body runs; the ConST630-R1 entry is created only for the ConST company, and the ABox
 * and AEM entries take localized names. Each model pairs a display name with an AssemblyType
 * string naming a class and its assembly.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// One device model entry; ID identifies an entry in dmList, and TypeID groups entries for
    /// GetDeviceModel.
    /// </summary>
    [Serializable]
    public class EnvironmentDeviceModel
    {
        /// <summary>
        /// Shared catalog filled by the static constructor and read by GetDeviceModel and Parse;
        /// nothing else in this class adds to or removes from it.
        /// </summary>
        private static List<EnvironmentDeviceModel> dmList = null;

        /// <summary>
        /// Stays null unless the static constructor finds the ConST company.
        /// </summary>
        public static EnvironmentDeviceModel _ConST630R1 = null;

        /// <summary>
        /// Static field initializers run before the static constructor body, which is why dmList
        /// can be seeded from these two fields.
        /// </summary>
        public static EnvironmentDeviceModel _IxteLin = new EnvironmentDeviceModel() { ID = 1, TypeID = 2, Name = "LorranoLab DSR-TH", AssemblyType = "Cal2.Device.IxteLin.LorranoLabDSRTH,Cal2.Device.IxteLin" };
        public static EnvironmentDeviceModel _IxteLinP = new EnvironmentDeviceModel() { ID = 2, TypeID = 3, Name = "LorranoLab DSR-THP", AssemblyType = "Cal2.Device.IxteLin.LorranoLabDSRTHP,Cal2.Device.IxteLin" };
        /// <summary>
        /// Null until the static constructor assigns them, along with the next three fields.
        /// </summary>
        public static EnvironmentDeviceModel _AEMTH = null;
        public static EnvironmentDeviceModel _ABoxTH = null;
        public static EnvironmentDeviceModel _AEMTHP = null;
        public static EnvironmentDeviceModel _ABoxTHP = null;

        static EnvironmentDeviceModel()
        {
            // The list order is the display order: each Insert(0, ...) puts the entry first, so
            // the final order is AEMTHP, AEMTH, ABoxTHP, ABoxTH, then ConST630R1 when present,
            // then the two LorranoLab models.
            dmList = new List<EnvironmentDeviceModel>() { _IxteLin, _IxteLinP };
            if (ACalProductInfo.Company == CompanyName.ConST)
            {
                _ConST630R1 = new EnvironmentDeviceModel() { ID = 3, TypeID = 2, Name = "ConST630-R1", AssemblyType = "Cal2.Device.DAUR1.DAUR1,Cal2.Device.DAUR1" };
                dmList.Insert(0, _ConST630R1);
            }

            // Both ABox entries share the same localized name and differ only in ID, TypeID and
            // AssemblyType, so a TypeID filter keeps them apart in one list.
            _ABoxTH = new EnvironmentDeviceModel() { ID = 4, TypeID = 2, Name = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_ABOX_NAME"), AssemblyType = "Cal2.Device.NetworkEnvironmentDevicePlatform.A01TH,Cal2.Device.NetworkEnvironmentDevicePlatform" };
            _ABoxTHP = new EnvironmentDeviceModel() { ID = 5, TypeID = 3, Name = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_ABOX_NAME"), AssemblyType = "Cal2.Device.NetworkEnvironmentDevicePlatform.A01THP,Cal2.Device.NetworkEnvironmentDevicePlatform" };

            dmList.Insert(0, _ABoxTH);
            dmList.Insert(0, _ABoxTHP);

            _AEMTH = new EnvironmentDeviceModel() { ID = 6, TypeID = 2, Name = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_AEM_NAME"), AssemblyType = "Cal2.Device.NetworkEnvironmentDevicePlatform.A02TH,Cal2.Device.NetworkEnvironmentDevicePlatform" };
            _AEMTHP = new EnvironmentDeviceModel() { ID = 7, TypeID = 3, Name = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_AEM_NAME"), AssemblyType = "Cal2.Device.NetworkEnvironmentDevicePlatform.A02THP,Cal2.Device.NetworkEnvironmentDevicePlatform" };

            dmList.Insert(0, _AEMTH);
            dmList.Insert(0, _AEMTHP);
        }
        /// <summary>
        /// These setters replace only the static field; dmList keeps the object added by the static
        /// constructor, so GetDeviceModel and Parse still return the earlier instance.
        /// </summary>
        public static EnvironmentDeviceModel ConST630R1
        {
            get { return _ConST630R1; }
            set { _ConST630R1 = value; }
        }
        public static EnvironmentDeviceModel IxteLin
        {
            get { return _IxteLin; }
            set { _IxteLin = value; }
        }
        public static EnvironmentDeviceModel IxteLinP
        {
            get { return _IxteLinP; }
            set { _IxteLinP = value; }
        }
        public static EnvironmentDeviceModel AEMTH
        {
            get { return _AEMTH; }
            set { _AEMTH = value; }
        }
        public static EnvironmentDeviceModel ABoxTH
        {
            get { return _ABoxTH; }
            set { _ABoxTH = value; }
        }
        public static EnvironmentDeviceModel AEMTHP
        {
            get { return _AEMTHP; }
            set { _AEMTHP = value; }
        }
        public static EnvironmentDeviceModel ABoxTHP
        {
            get { return _ABoxTHP; }
            set { _ABoxTHP = value; }
        }

        public int ID { get; set; }

        /// <summary>
        /// Shown values are 2 and 3; GetDeviceModel filters on this.
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// assemblyType， 它是这样的格式  className, assemblyName
        /// </summary>
        public string AssemblyType { get; set; }


        public string Name { get; set; }

        /// <summary>
        /// 给内部使用，界面显示用
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns Name unchanged, so a null Name gives a null display string.
            return Name;
        }

        /// <summary>
        /// Builds a new list on each call, in catalog order; typeID 2 gives AEMTH, ABoxTH,
        /// ConST630R1 (ConST only), then the DSR-TH model, and an unknown typeID gives an empty
        /// list.
        /// </summary>
        public static List<EnvironmentDeviceModel> GetDeviceModel(int typeID)
        {
            return dmList.Where(t => t.TypeID == typeID).ToList();
        }
        /// <summary>
        /// Returns the first entry with the ID, or null when none matches; ID 3 gives null unless
        /// the ConST entry was added.
        /// </summary>
        public static EnvironmentDeviceModel Parse(int ID)
        {
            return dmList.FirstOrDefault(t => t.ID == ID);
        }
    }
}
