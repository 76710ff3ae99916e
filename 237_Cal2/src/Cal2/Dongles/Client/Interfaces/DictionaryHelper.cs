/*
 * Converts between a dictionary of module trial records and a flat byte array made of fixed
 * 128-byte blocks, one block per record.
 */
namespace Cal2.Dongles.Client.Interfaces
{
    using Cal2.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DictionaryHelper
    {
        /// <summary>
        /// Block size for each record; it matches the size StructToBytes is asked to produce in
        /// DictToBytes.
        /// </summary>
        private static int moduleTrialDataLenth = 128;

        public static Dictionary<LicenseModuleType, ModuleTrialData> BytesToDict(byte[] data)
        {
            Dictionary<LicenseModuleType, ModuleTrialData> dict = new Dictionary<LicenseModuleType, ModuleTrialData>();

            try
            {
                byte[] buffer = new byte[moduleTrialDataLenth];
                ModuleTrialData moduleData = new ModuleTrialData();

                // The block count is the length divided by 128, so trailing bytes are ignored; for
                // example, 300 bytes give 2 blocks. A null array ends in the swallowed catch.
                for (var i = 0; i < data.Count() / moduleTrialDataLenth; i++)
                {
                    Array.Copy(data, i * moduleTrialDataLenth, buffer, 0, moduleTrialDataLenth);

                    moduleData = (ModuleTrialData)StructureHelper.ByteToStruct(buffer, typeof(ModuleTrialData));
                }
            }
            catch (Exception)
            {
            }


            return dict;
        }

        public static byte[] DictToBytes(Dictionary<LicenseModuleType, ModuleTrialData> dict)
        {

            // Output is exactly Count×128 bytes, in key enumeration order. If packing fails, the
            // blocks written so far are kept and the rest stay zero.
            byte[] data = new byte[dict.Count * moduleTrialDataLenth];

            try
            {
                int i = 0;
                foreach (var key in dict.Keys)
                {
                    Array.Copy(
                        StructureHelper.StructToBytes(dict[key], moduleTrialDataLenth)
                        , 0
                        , data
                        , i * moduleTrialDataLenth
                        , moduleTrialDataLenth);
                    i++;
                }
            }
            catch (Exception)
            {
            }


            return data;
        }
    }
}
