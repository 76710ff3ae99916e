/*
 * Uses reflection over its own assembly to collect every DeviceInterfaceAttribute, then caches the
 * results in a static list sorted by GroupIndex and then InterfaceIndex. The other methods look
 * things up in that cache: filtering by solution template type, finding an entry by interface ID,
 * and joining IDs into comma-separated strings. One method reads attributes straight from a given
 * type's interfaces instead. All callers share the same cached attribute objects. Each later
 * GetDefinedInterfaces call resets their IsChecked flags. GetSolutionTemplateInterfaces writes
 * template index and name onto those shared objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.Device.Interfaces
{
    public class DeviceInterfaceHelper
    {
        /// <summary>
        /// Filled on the first GetDefinedInterfaces call that finds it empty, and never cleared in
        /// this class.
        /// </summary>
        static List<DeviceInterfaceAttribute> interfaces = new List<DeviceInterfaceAttribute>();

        public static List<DeviceInterfaceAttribute> GetDefinedInterfaces()
        {
            // On every call after the first fill, the cached objects come back with IsChecked
            // reset to false, so checks any earlier caller made on them are lost.
            if (interfaces.Count > 0)
            {
                foreach (var interfaceEntity in interfaces)
                {
                    interfaceEntity.IsChecked = false;
                }
                return interfaces;
            }

            // Type.GetType with this helper's own full name resolves this same type, so the scan
            // covers only the assembly that contains DeviceInterfaceHelper.
            Type[] types = Type.GetType(typeof(DeviceInterfaceHelper).FullName).Assembly.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                // Passing false skips inherited attributes. A type carrying several
                // DeviceInterfaceAttribute instances would add each one.
                object[] attributes = types[i].GetCustomAttributes(false);
                if (attributes == null || attributes.Length == 0) continue;
                for (int iAttrIndex = 0; iAttrIndex < attributes.Length; iAttrIndex++)
                {
                   if (attributes[iAttrIndex] is DeviceInterfaceAttribute)
                        interfaces.Add(attributes[iAttrIndex] as DeviceInterfaceAttribute);
                }
            }
            // Orders by GroupIndex first and by InterfaceIndex only within the same group. For
            // example, an entry with group 200 and index 2010 comes before one with group 300 and
            // index 100.
            interfaces.Sort(new Comparison<DeviceInterfaceAttribute>((attr1, attr2) =>
            {
                // A null entry compares equal to anything, so it keeps no defined place in the
                // order.
                if (attr1 == null || attr2 == null) return 0;
                if (attr1.GroupIndex != attr2.GroupIndex)
                    return attr1.GroupIndex.CompareTo(attr2.GroupIndex);
                else
                    return attr1.InterfaceIndex.CompareTo(attr2.InterfaceIndex);
            }));
            return interfaces;
        }
        /// <summary>
        /// Keeps only the cached entries whose SolutionDeviceArugments has the upper-cased template
        /// type as a key. For those, it stamps template index and name from that value and returns
        /// them in a new list sorted by SolutionTemplateIndex. The stamped objects are the shared
        /// cached ones.
        /// </summary>
        public static List<DeviceInterfaceAttribute> GetSolutionTemplateInterfaces(string tempateType)
        {
            List<DeviceInterfaceAttribute> interfaces = GetDefinedInterfaces();
            List<DeviceInterfaceAttribute> rt = interfaces.FindAll(new Predicate<DeviceInterfaceAttribute>(attr =>
                {
                    // tempateType must not be null, since ToUpper is called on it.
                    if (attr.SolutionDeviceArugments.ContainsKey(tempateType.ToUpper()))
                    {
                       string []plist = attr.SolutionDeviceArugments[tempateType.ToUpper()].Split(',');
                       // Needs at least three comma parts. For example, "2005,Multifunction
                       // calibrator,LANG_X" sets index 2005 and name "Multifunction calibrator",
                       // and the name is replaced when LANG_X localizes to a non-empty string.
                       // With fewer parts the entry still matches but keeps whatever index and
                       // name it already had. A non-numeric first part makes int.Parse throw.
                       if (plist.Length > 2)
                       {
                           attr.SolutionTemplateIndex = int.Parse(plist[0]);
                           attr.SolutionTemplatepName = plist[1];
                           string templateName = LanguageHelper.Instance.GetString(plist[2]);
                           if (!string.IsNullOrEmpty(templateName))
                           {
                               attr.SolutionTemplatepName = templateName;
                           }
                       }
                        return true;
                    }
                    else
                        return false;
                }));
            rt.Sort(new Comparison<DeviceInterfaceAttribute>((a1,a2) =>
                {
                    return a1.SolutionTemplateIndex.CompareTo(a2.SolutionTemplateIndex);
                }));
            return rt;
        }
        public static ObservableCollection<DeviceInterfaceAttribute> GetDefinedInterfaces(Type type)
        {
            return GetDefinedInterfaces(type, false);
        }
        /// <summary>
        /// Only the first DeviceInterfaceAttribute on each interface the type implements is taken.
        /// Entries marked InVisible are skipped only when excludeInVisibleInterface is true. The
        /// type's own attributes are not read.
        /// </summary>
        public static ObservableCollection<DeviceInterfaceAttribute> GetDefinedInterfaces(Type type, bool excludeInVisibleInterface)
        {
            ObservableCollection<DeviceInterfaceAttribute> rt = new ObservableCollection<DeviceInterfaceAttribute>();
            Type[] inters = type.GetInterfaces();
            for (int i = 0; i < inters.Length; i++)
            {
                object[] attributes = inters[i].GetCustomAttributes(typeof(DeviceInterfaceAttribute),false);
                if (attributes != null && attributes.Length > 0)
                {
                    DeviceInterfaceAttribute attr = attributes[0] as DeviceInterfaceAttribute;
                    if (attr.InVisible && excludeInVisibleInterface) continue;
                    rt.Add(attributes[0] as DeviceInterfaceAttribute);
                }
            }
            return rt;
        }
        /// <summary>
        /// Calls GetDefinedInterfaces first so the cache is filled, which also resets every
        /// IsChecked. It then returns the first entry whose InterfaceID matches exactly,
        /// case-sensitive, or null when none does.
        /// </summary>
        public static DeviceInterfaceAttribute PraseAttribute(string interfaceID)
        {
            GetDefinedInterfaces();
            var intfAttrs = from t in interfaces
                            where t.InterfaceID.Equals(interfaceID)
                            select t;
            if (intfAttrs.Count() > 0)
            {
                return intfAttrs.ElementAt(0);
            }
            return null;
        }
        /// <summary>
        /// Joins the InterfaceID of checked entries with commas and no spaces. For example, with A
        /// and C checked out of A, B, C it returns "A,C". Null input or nothing checked gives "".
        /// </summary>
        public static string GetCheckedInterfaceIDString(List<DeviceInterfaceAttribute> interfaces)
        {
            if (interfaces == null) return "";
            string str = "";
            foreach (DeviceInterfaceAttribute attr in interfaces)
            {
                if (attr.IsChecked)
                {
                    if (str.Equals(""))
                    {
                        str += attr.InterfaceID;
                    }
                    else
                        str += "," + attr.InterfaceID;
                }
            }
            return str;
        }
        /// <summary>
        /// Same joining as above, but over every entry regardless of IsChecked.
        /// </summary>
        public static string GetInterfaceIDString(List<DeviceInterfaceAttribute> interfaces)
        {
            if (interfaces == null) return "";
            string str = "";
            foreach (DeviceInterfaceAttribute attr in interfaces)
            {
                if (str.Equals(""))
                {
                    str += attr.InterfaceID;
                }
                else
                    str += "," + attr.InterfaceID;
            }
            return str;
        }
        /// <summary>
        /// Null input returns null rather than an empty collection. Otherwise it returns a new
        /// collection of the checked entries in their original order.
        /// </summary>
        public static ObservableCollection<DeviceInterfaceAttribute> GetCheckedInterfaces(ObservableCollection<DeviceInterfaceAttribute> interfaces)
        {
            if (interfaces == null) return null;
            ObservableCollection<DeviceInterfaceAttribute> rt = new ObservableCollection<DeviceInterfaceAttribute>();
            foreach (DeviceInterfaceAttribute attr in interfaces)
            {
                if (attr.IsChecked)
                {
                    rt.Add(attr);
                }
            }
            return rt;
        }
        /// <summary>
        /// True only for an exact, case-sensitive match with one of these four pressure-gauge
        /// indicator IDs.
        /// </summary>
        public static bool IsConfigurableInterfaceNorm(string normID)
        {
            string[] normIDs = { "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE",
                                 "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY",
                                 "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER",
                                 "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"
                               };
            foreach (string generalNormID in normIDs)
                if (generalNormID.Equals(normID)) return true;
            return false;
        }
    }
}
