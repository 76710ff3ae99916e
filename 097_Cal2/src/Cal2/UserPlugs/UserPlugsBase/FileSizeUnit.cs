/*
 * Defines five file-size units, Byte, KB, MB, GB and TB. Each is a shared instance that the static
 * constructor builds once, with a numeric ID and a display name. Callers reach the units through
 * the static properties, and GetUnitByID turns a stored ID back into its display name.
 */
namespace Cal2.UserPlugs.UserPlugsBase
{
    public class FileSizeUnit
    {
        private static readonly int _Count;

        private static readonly FileSizeUnit _Byte;

        private static readonly FileSizeUnit _KB;

        private static readonly FileSizeUnit _MB;

        private static readonly FileSizeUnit _GB;

        private static readonly FileSizeUnit _TB;

        static FileSizeUnit()
        {
            // Count is a literal that matches the five instances created below.
            _Count = 5;
            // The IDs step by 10, from 10 to 50. GetUnitByID repeats these numbers as case labels,
            // so an ID changed here must also be changed there.
            _Byte = new FileSizeUnit(10, "Byte");
            _KB = new FileSizeUnit(20, "KB");
            _MB = new FileSizeUnit(30, "MB");
            _GB = new FileSizeUnit(40, "GB");
            _TB = new FileSizeUnit(50, "TB");
        }

        /// <summary>
        /// The constructor is private, so these five are the only instances. ID and Description
        /// still have public setters, and every user of a shared instance sees a change to them.
        /// </summary>
        private FileSizeUnit(int id, string desc)
        {
            ID = id;
            Description = desc;
        }

        public static int Count
        {
            get { return _Count; }
        }

        public static FileSizeUnit Byte
        {
            get { return _Byte; }
        }

        public static FileSizeUnit KB
        {
            get { return _KB; }
        }

        public static FileSizeUnit MB
        {
            get { return _MB; }
        }

        public static FileSizeUnit GB
        {
            get { return _GB; }
        }

        public static FileSizeUnit TB
        {
            get { return _TB; }
        }

        public int ID { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Looks up the literal numbers, not each instance's ID, but returns the instance's current
        /// Description. For example, 30 gives "MB", and an unlisted number such as 0 or 60 gives an
        /// empty string.
        /// </summary>
        public static string GetUnitByID(int id)
        {
            string result = string.Empty;
            switch (id)
            {
                case 10:
                    result = _Byte.Description;
                    break;
                case 20:
                    result = _KB.Description;
                    break;
                case 30:
                    result = _MB.Description;
                    break;
                case 40:
                    result = _GB.Description;
                    break;
                case 50:
                    result = _TB.Description;
                    break;
            }

            return result;
        }
    }
}
