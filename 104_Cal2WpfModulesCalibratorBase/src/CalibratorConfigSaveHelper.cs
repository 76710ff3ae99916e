/*
 * Keeps the calibrator list in one Base64 text file at
 * Cal2FileSystem.Instance.CalibratorManagementListSavePath. SaveCalibratorList binary-serializes
 * the collection and writes its Base64 text, and LoadCalibratorList reads that text, decodes it
 * and deserializes it. The two methods share only that path and format, so a change to one must be
 * matched in the other.
 */
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    public static class CalibratorConfigSaveHelper
    {
        public static ObservableCollection<ScanedCalibrators> LoadCalibratorList()
        {
            if (File.Exists(Cal2FileSystem.Instance.CalibratorManagementListSavePath))
            {
                using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.CalibratorManagementListSavePath))
                {
                    string base64Str = sr.ReadToEnd();
                    if (!string.IsNullOrEmpty(base64Str))
                    {
                        // The as cast yields null, not an exception, if the stored object is not
                        // this collection type.
                        return SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<ScanedCalibrators>), Convert.FromBase64String(base64Str)) as ObservableCollection<ScanedCalibrators>;
                    }
                }
            }

            // A missing file or empty text gives a fresh empty collection rather than null.
            return new ObservableCollection<ScanedCalibrators>();
        }

        public static void SaveCalibratorList(ObservableCollection<ScanedCalibrators> calibrators)
        {
            using (var ms = SerializerFactory.BinarySerialize(calibrators))
            {
                string base64Str = Convert.ToBase64String(ms.GetBuffer());

                // FileMode.Create replaces any earlier file, so each save overwrites the whole
                // list.
                using (FileStream fs = new FileStream(Cal2FileSystem.Instance.CalibratorManagementListSavePath, FileMode.Create))
                {
                    StreamWriter sw = new StreamWriter(fs);
                    sw.Write(base64Str);
                    // Flush pushes the buffered text into fs before fs is disposed, since sw
                    // itself is never disposed.
                    sw.Flush();
                }
            }
        }

    }
}
