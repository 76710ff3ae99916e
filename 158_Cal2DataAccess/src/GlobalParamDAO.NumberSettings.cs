/*
 * Loads six number-field settings from the "CalSettings"/"Global" store into the shared
 * GlobalParam singleton. It then applies fixed defaults and pushes the result into the shared
 * SerialNumberHelper.SerialFieldList. For each setting, LoadNumberSettings reads every flag and
 * then forces some of them: three fields are always in use, and at least one field is always
 * major. RenameDUTNumbers and GetAllNumber read the IsUsing flags, so they match the stored
 * configuration only after LoadNumberSettings has run. The private helpers replace blank text or
 * out-of-range numbers with fixed fallbacks.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.DataAccess
{
    public partial class GlobalParamDAO
    {
        /// <summary>
        /// Each flag is looked up under the setting's DBName plus a suffix, for example "FactoryNo"
        /// plus "IsUsing". A missing row or the stored value "0" reads as false, and any other
        /// value reads as true.
        /// </summary>
        public static void LoadNumberSettings(SystemSetDAO dao)
        {

            SystemSet currentSystemSet = null;

            // The list holds the singleton's own NumberSetting objects, which must be reference
            // types for the loop's assignments to compile. Writing through the loop variable
            // therefore updates GlobalParam.Instance directly.
            List<NumberSetting> settings = new List<NumberSetting> 
            { 
                GlobalParam.Instance.ConsignationNoSetting,
                GlobalParam.Instance.FactoryNoSetting,
                GlobalParam.Instance.SampleNoSetting,
                GlobalParam.Instance.ReserveNoOneSetting,
                GlobalParam.Instance.ReserveNoTwoSetting,
                GlobalParam.Instance.DUTNoSetting
            };
            foreach (NumberSetting setting in settings)
            {
                // IsUsing
                currentSystemSet = dao.GetValue(string.Empty, "CalSettings", "Global", setting.DBName + "IsUsing");
                if (null == currentSystemSet || currentSystemSet.Value.Equals("0"))
                {
                    setting.IsUsing = false;
                }
                else
                {
                    setting.IsUsing = true; 
                }
                // Only a missing row makes the DUT number in use by default. A stored "0" still
                // switches it off, because that case is excluded by the null check.
                if (null == currentSystemSet && setting.DBName.Equals("DUTNo"))
                {
                    setting.IsUsing = true;
                }

                // IsNecessary
                currentSystemSet = dao.GetValue(string.Empty, "CalSettings", "Global", setting.DBName + "IsNecessary");
                if (null == currentSystemSet || currentSystemSet.Value.Equals("0"))
                {
                    setting.IsNecessary = false;
                }
                else
                {
                    setting.IsNecessary = true;
                }
                // In the same way, the factory number becomes necessary by default only when no
                // IsNecessary row exists.
                if (null == currentSystemSet && setting.DBName.Equals("FactoryNo"))
                {
                    setting.IsNecessary = true;
                }
                // IsRename
                currentSystemSet = dao.GetValue(string.Empty, "CalSettings", "Global", setting.DBName + "IsRename");
                if (null == currentSystemSet || currentSystemSet.Value.Equals("0"))
                {
                    setting.IsRename = false;
                }
                else
                {
                    setting.IsRename = true;
                }

                // Rename
                currentSystemSet = dao.GetValue(string.Empty, "CalSettings", "Global", setting.DBName + "Rename");
                // Rename keeps the stored text exactly as it is. A missing row gives an empty
                // string rather than null, so later reads need no null check.
                if (null == currentSystemSet)
                {
                    setting.Rename = string.Empty;
                }
                else
                {
                    setting.Rename = currentSystemSet.Value;
                }


                // IsMajor
                currentSystemSet = dao.GetValue(string.Empty, "CalSettings", "Global", setting.DBName + "IsMajor");
                if (null == currentSystemSet || currentSystemSet.Value.Equals("0"))
                {
                    setting.IsMajor = false;
                }
                else
                {
                    setting.IsMajor = true;
                }

                // IsUnique
                currentSystemSet = dao.GetValue(string.Empty, "CalSettings", "Global", setting.DBName + "IsUnique");
                if (null == currentSystemSet || currentSystemSet.Value.Equals("0"))
                {
                    setting.IsUnique = false;
                }
                else
                {
                    setting.IsUnique = true;
                }
            }
            // Whatever was stored, the consignation, factory and sample numbers end up in use. As
            // a result, serial fields 100, 200 and 300 further down are renamed and never removed.
            GlobalParam.Instance.ConsignationNoSetting.IsUsing = GlobalParam.Instance.FactoryNoSetting.IsUsing = GlobalParam.Instance.SampleNoSetting.IsUsing = true;
            // If no field is marked major, the factory number becomes the major one, so at least
            // one major field is left after loading.
            if (!GlobalParam.Instance.ConsignationNoSetting.IsMajor && !GlobalParam.Instance.FactoryNoSetting.IsMajor &&
                !GlobalParam.Instance.SampleNoSetting.IsMajor && !GlobalParam.Instance.ReserveNoOneSetting.IsMajor &&
                !GlobalParam.Instance.ReserveNoTwoSetting.IsMajor && !GlobalParam.Instance.DUTNoSetting.IsMajor)
                GlobalParam.Instance.FactoryNoSetting.IsMajor = true;

            // A reserve or DUT field that is switched off but marked major also makes the factory
            // number major. The switched-off field keeps its own IsMajor, so two fields can both
            // be major at that point.
            if (!GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsMajor ||
               !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsMajor ||
               !GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsMajor)
                GlobalParam.Instance.FactoryNoSetting.IsMajor = true;

            // Each serial field ID is paired with one setting: 100 with factory, 200 with sample,
            // 300 with consignation, 700 and 800 with the two reserves, and 1300 with the DUT
            // number. The null check first skips any ID the list does not hold. Otherwise an
            // in-use setting gives its Name to the field, and an unused one removes the field from
            // the shared list.
            if (SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 100) != null)
            {
                if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
                    SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 100).Name = GlobalParam.Instance.FactoryNoSetting.Name;
                else
                    SerialNumberHelper.SerialFieldList.Remove(SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 100));
            }
            if (SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 200) != null)
            {
                if (GlobalParam.Instance.SampleNoSetting.IsUsing)
                    SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 200).Name = GlobalParam.Instance.SampleNoSetting.Name;
                else
                    SerialNumberHelper.SerialFieldList.Remove(SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 200));
            }
            if (SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 300) != null)
            {
                if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
                    SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 300).Name = GlobalParam.Instance.ConsignationNoSetting.Name;
                else
                    SerialNumberHelper.SerialFieldList.Remove(SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 300));
            }
            // 700 and 800 are the first IDs that can actually be removed, because their settings
            // are not forced on. For example, with ReserveNoOneIsUsing stored as "0", field 700
            // leaves the list.
            if (SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 700) != null)
            {
                if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
                    SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 700).Name = GlobalParam.Instance.ReserveNoOneSetting.Name;
                else
                    SerialNumberHelper.SerialFieldList.Remove(SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 700));
            }
            if (SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 800) != null)
            {
                if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
                    SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 800).Name = GlobalParam.Instance.ReserveNoTwoSetting.Name;
                else
                    SerialNumberHelper.SerialFieldList.Remove(SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 800));
            }
            // The DUT field defaults to in use when its row is missing, so field 1300 is removed
            // only when "DUTNoIsUsing" is stored as "0".
            if (SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 1300) != null)
            {
                if (GlobalParam.Instance.DUTNoSetting.IsUsing)
                    SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 1300).Name = GlobalParam.Instance.DUTNoSetting.Name;
                else
                    SerialNumberHelper.SerialFieldList.Remove(SerialNumberHelper.SerialFieldList.FirstOrDefault(t => t.SerialFieldID == 1300));
            }
        }

        /// <summary>
        /// Copies each in-use setting's Name into the matching scanner subtype's description.
        /// Settings that are not in use leave their subtype's description as it was.
        /// </summary>
        public static void RenameDUTNumbers()
        {
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
                ScannerDataSubType.FactoryNo.SetDescription(GlobalParam.Instance.FactoryNoSetting.Name);
            if (GlobalParam.Instance.SampleNoSetting.IsUsing)
                ScannerDataSubType.SampleNo.SetDescription(GlobalParam.Instance.SampleNoSetting.Name);
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
                ScannerDataSubType.ConsignationNo.SetDescription(GlobalParam.Instance.ConsignationNoSetting.Name);
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
                ScannerDataSubType.ReserveNoOne.SetDescription(GlobalParam.Instance.ReserveNoOneSetting.Name);
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
                ScannerDataSubType.ReserveNoTwo.SetDescription(GlobalParam.Instance.ReserveNoTwoSetting.Name);
            if (GlobalParam.Instance.DUTNoSetting.IsUsing)
                ScannerDataSubType.DUTNo.SetDescription(GlobalParam.Instance.DUTNoSetting.Name);
        }

        /// <summary>
        /// Keeps of the given number types those whose number setting is in use: the DUT number and
        /// the two reserve numbers drop out when their setting is off; the others always stay.
        /// </summary>
        public static List<ScannerDataSubType> GetAllNumber(List<ScannerDataSubType> numberTypes)
        {
            // A null list gives null, and an empty list gives an empty list.
            if (numberTypes == null)
                return null;
            // Each Where lets every type through except one, which passes only if its setting is
            // in use, and the input order is kept. For example, [FactoryNo, DUTNo, ReserveNoOne]
            // with the DUT number off and reserve one on gives [FactoryNo, ReserveNoOne].
            return numberTypes.Where(t => (t != ScannerDataSubType.DUTNo || GlobalParam.Instance.DUTNoSetting.IsUsing))
                .Where(t => (t != ScannerDataSubType.ReserveNoOne || GlobalParam.Instance.ReserveNoOneSetting.IsUsing))
                .Where(t => (t != ScannerDataSubType.ReserveNoTwo || GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)).ToList();
        }


#region "utilities"
        /// <summary>
        /// Returns the value unchanged unless it is null, empty or whitespace. In those cases the
        /// localized string for the resource key is returned instead.
        /// </summary>
        private static string GetDefaultTextIfNullOrWhiteSpace(string value, string defaultResourceKey)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            return LanguageHelper.Instance.GetString(defaultResourceKey);
        }

        /// <summary>
        /// NaN, either infinity and any negative number fall back to 0.3, while zero and positive
        /// finite values are kept. For example, -1 gives 0.3, 0 gives 0 and 2.5 gives 2.5.
        /// </summary>
        private static double NormalizeVacuumDirectionCheckPositiveUpperLimitThreshold(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value < 0.0d)
            {
                return 0.3d;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Non-finite input falls back to -0.07, and finite values are clamped into the range from
        /// -0.1 to 0.
        /// </summary>
        private static double NormalizeVacuumDirectionCheckControlPressure(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return -0.07d;
            }
            // For example, -0.5 gives -0.1, 0.2 gives 0, and -0.05 is kept unchanged. The NaN
            // check has to come first, because comparisons with NaN are false and NaN would
            // otherwise pass through unchanged.
            if (value < -0.1d)
            {
                return -0.1d;
            }
            else if (value > 0.0d)
            {
                return 0.0d;
            }
            else
            {
                return value;
            }
        }
#endregion
    }
}
