/*
 * Reads and writes a laboratory's electronic seals as Base64 PNG settings through SystemSetDAO,
 * one setting per tag under the lab's ID. Writers encode a BitmapSource with ToBase64, and readers
 * fetch the text with GetValue. The text is then decoded to a frozen WPF BitmapImage, or to a GDI+
 * Bitmap in GetSealBitmap. Every method but GetSealBitmap works on the caller's DAO, so several
 * changes can be made before the caller saves. GetSealBitmap opens and disposes its own DAO for a
 * single lookup.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// The electronic seals of a laboratory, kept in the system settings (type "LabESeal",
    /// subtype the laboratory ID): the laboratory's seal, a seal per business type and whether the
    /// business-type seals are used. Seal pictures are stored as Base64 PNG. Changes are written
    /// when the caller saves the settings.
    /// </summary>
    public static class ESealHelper
    {
        private const string SETTING_TYPE = "LabESeal";
        /// <summary>
        /// Tags of the settings kept under SETTING_TYPE; a business type's seal tag is
        /// TAG_BUSINESS_TYPE_SEAL_PREFIX followed by its TypeID.
        /// </summary>
        private const string TAG_SEAL = "Seal";
        private const string TAG_ENABLE_BUSINESS_TYPE_SEAL = "EnableBusinessTypeSeal";
        private const string TAG_BUSINESS_TYPE_SEAL_PREFIX = "Seal_";

        /// <summary>
        /// The seal a certificate of the business type carries: the business type's seal when the
        /// laboratory uses them and has one, else the laboratory's seal; null when there is none.
        /// </summary>
        public static System.Drawing.Image GetSealBitmap(string labID, BusinessType businessType)
        {
            if (string.IsNullOrEmpty(labID))
            {
                return null;
            }
            using (SystemSetDAO dao = new SystemSetDAO(string.Empty, SETTING_TYPE, labID))
            {
                string picture = null;
                // The business-type tag is read only when the flag is on, so a stored type seal is
                // ignored while the flag is off.
                if (IsEnableSealByBusinessType(dao, labID))
                {
                    picture = GetValue(dao, labID, BusinessTypeTag(businessType));
                }
                if (string.IsNullOrEmpty(picture))
                {
                    picture = GetValue(dao, labID, TAG_SEAL);
                }
                if (string.IsNullOrEmpty(picture))
                {
                    return null;
                }
                // The stored text must be valid Base64, else Convert.FromBase64String throws
                // FormatException.
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(picture)))
                {
                    // Image.FromStream needs its stream to stay open for the image's life; copying
                    // it into a new Bitmap lets the MemoryStream be disposed on return.
                    return new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms));
                }
            }
        }

        public static BitmapImage GetSealBitmapImage(SystemSetDAO dao, string labID)
        {
            return ToBitmapImage(GetValue(dao, labID, TAG_SEAL));
        }

        public static BitmapImage GetSealBitmapImageByBusinessType(SystemSetDAO dao, string labID, BusinessType businessType)
        {
            return ToBitmapImage(GetValue(dao, labID, BusinessTypeTag(businessType)));
        }

        public static bool IsEnableSealByBusinessType(SystemSetDAO dao, string labID)
        {
            // Only a stored value equal to "True" in any case enables type seals, and a missing
            // setting or any other text reads as false; bool.ToString in
            // SetEnableSealByBusinessType writes exactly the "True" or "False" this reads back.
            return string.Equals(GetValue(dao, labID, TAG_ENABLE_BUSINESS_TYPE_SEAL), bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        public static void SetEnableSealByBusinessType(SystemSetDAO dao, string labID, bool isEnable)
        {
            dao.SetValue(string.Empty, SETTING_TYPE, TAG_ENABLE_BUSINESS_TYPE_SEAL, labID, isEnable.ToString());
        }

        public static void SetSeal(SystemSetDAO dao, string labID, BitmapSource picture)
        {
            dao.SetValue(string.Empty, SETTING_TYPE, TAG_SEAL, labID, ToBase64(picture));
        }

        public static void DeleteSeal(SystemSetDAO dao, string labID)
        {
            dao.Delete(string.Empty, SETTING_TYPE, labID, TAG_SEAL);
        }

        public static void SetSealByBusinessType(SystemSetDAO dao, string labID, BusinessType businessType, BitmapSource picture)
        {
            dao.SetValue(string.Empty, SETTING_TYPE, BusinessTypeTag(businessType), labID, ToBase64(picture));
        }

        public static void DeleteSealByBusinessType(SystemSetDAO dao, string labID, BusinessType businessType)
        {
            dao.Delete(string.Empty, SETTING_TYPE, labID, BusinessTypeTag(businessType));
        }

        private static string BusinessTypeTag(BusinessType businessType)
        {
            // For a type whose TypeID is 3 the tag is Seal_3; businessType must not be null.
            return TAG_BUSINESS_TYPE_SEAL_PREFIX + businessType.TypeID;
        }

        private static string GetValue(SystemSetDAO dao, string labID, string tag)
        {
            var setting = dao.GetValue(string.Empty, SETTING_TYPE, labID, tag);
            // A missing setting yields null, which every caller treats as no value.
            return setting == null ? null : setting.Value;
        }

        private static string ToBase64(BitmapSource picture)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // The picture becomes a single PNG frame, so any source format is stored as PNG.
            encoder.Frames.Add(BitmapFrame.Create(picture));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        private static BitmapImage ToBitmapImage(string base64)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the stream isn't read later;
            // Freeze then makes the image read-only and usable from other threads.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(Convert.FromBase64String(base64));
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
