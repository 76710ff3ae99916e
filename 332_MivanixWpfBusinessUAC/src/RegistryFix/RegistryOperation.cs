/*
 * Checks for and rewrites a machine-wide registry value for the FIPS algorithm policy, taking the
 * key path, value name and data from StaticParamForRegistry. FixFIPSProblem first confirms that
 * the policy key opens under HKEY_LOCAL_MACHINE, then opens it for writing and sets Enabled to
 * "0". A missing key or a failed write returns false instead of throwing.
 */
using System;
using Microsoft.Win32;

namespace Cal2.Wpf.Business.UAC.RegistryFix
{
    /// <summary>
    /// RegitsryOperation to fix FIPS issue
    /// </summary>
    public class RegistryOperation
    {
        /// <summary>
        /// Method to detact if the item is exist in Registry,like "SOFTWARE\\Microsoft\\.NETFramework\\v4.0.30319\\AppContext"
        /// </summary>
        public bool IsRegeditItemExist(RegistryKey baseDir, string chlidDir, string queryName)
        {
            string[] subkeyNames;
            RegistryKey rootKey = baseDir;
            RegistryKey subKey = rootKey.OpenSubKey(chlidDir);
            subkeyNames = subKey.GetSubKeyNames();
            // Only the immediate child names are compared, using case-sensitive string equality;
            // deeper descendants are not searched.
            foreach (string keyName in subkeyNames)
            {
                if (keyName == queryName)
                {
                    // Closes the caller's base key before returning, on both the found and
                    // not-found paths.
                    rootKey.Close();
                    return true;
                }
            }
            rootKey.Close();
            return false;
        }

        /// <summary>
        /// Method to detact if the item is exist in Registry and return the value.
        /// </summary>
        public bool IsRegeditItemExist(RegistryKey baseDir, string chlidItemDir)
        {
            RegistryKey rootKey = baseDir;
            // OpenSubKey returns null when chlidItemDir is absent, so the result depends only on
            // that return value; the base key is closed first.
            RegistryKey subKey = rootKey.OpenSubKey(chlidItemDir);
            rootKey.Close();
            if (subKey != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }        

        /// <summary>
        /// Method to Fix the problem like "switchingOffTheFIPSMachine"
        /// </summary>
        public bool FixRegitItemValue(RegistryKey baseDir, string chlidDir, string queryName, string valueToSet)
        {
            RegistryKey rootKey = baseDir;
            try
            {
                // Opens the key as writable; a null key or a denied write ends up in the catch and
                // becomes false, so callers never see the exception.
                RegistryKey subKey = rootKey.OpenSubKey(chlidDir, true);
                // Passing a string to SetValue stores a REG_SZ value, so Enabled holds the text
                // "0".
                subKey.SetValue(queryName, valueToSet);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fix FIPS Problem automatcly
        /// </summary>
        public bool FixFIPSProblem()
        {
            if (IsRegeditItemExist(Registry.LocalMachine, StaticParamForRegistry.FIPSDir))
            {              
                return FixRegitItemValue(Registry.LocalMachine, StaticParamForRegistry.FIPSDir, StaticParamForRegistry.FIPSItemKey,StaticParamForRegistry.FIPSItemValue);
            }
            else
            {
                return false;
            }
        }
    }
}
