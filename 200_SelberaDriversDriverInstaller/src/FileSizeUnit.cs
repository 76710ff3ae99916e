/*
 * Defines a fixed set of file size units (Byte, KB, MB, GB and TB) as five shared instances that
 * the static constructor builds once. Each unit pairs a numeric ID with a display description. The
 * IDs step by ten, from 10 for Byte to 50 for TB, and GetUnitByID maps such an ID back to its
 * description. The private constructor keeps other code from creating further units.
 */
using System;

namespace Selbera.Drivers.DriverInstaller
{
    internal class FileSizeUnit
    {
        /// <summary>
        /// Total count
        /// </summary>
        static readonly int _Count;

        /// <summary>
        /// Byte
        /// </summary>
        static readonly FileSizeUnit _Byte;

        /// <summary>
        /// KB
        /// </summary>
        static readonly FileSizeUnit _KB;

        /// <summary>
        /// MB
        /// </summary>
        static readonly FileSizeUnit _MB;

        /// <summary>
        /// GB
        /// </summary>
        static readonly FileSizeUnit _GB;

        /// <summary>
        /// TB
        /// </summary>
        static readonly FileSizeUnit _TB;

        static FileSizeUnit()
        {
            // Count is a literal and is not derived from the instances below, so adding or
            // removing a unit means changing this value by hand.
            _Count = 5;

            _Byte = new FileSizeUnit(10, "Byte");

            _KB = new FileSizeUnit(20, "KB");

            _MB = new FileSizeUnit(30, "MB");

            _GB = new FileSizeUnit(40, "GB");

            _TB = new FileSizeUnit(50, "TB");
        }

        private FileSizeUnit(int id, string desc)
        {
            this.ID = id;

            this.Description = desc;
        }

        /// <summary>
        /// Total count
        /// </summary>
        public static int Count
        {
            get { return _Count; }
        }


        /// <summary>
        /// Byte
        /// </summary>
        public static FileSizeUnit Byte
        {
            get { return _Byte; }
        }

        /// <summary>
        /// KB
        /// </summary>
        public static FileSizeUnit KB
        {
            get { return _KB; }
        }

        /// <summary>
        /// MB
        /// </summary>
        public static FileSizeUnit MB
        {
            get { return _MB; }
        }

        /// <summary>
        /// GB
        /// </summary>
        public static FileSizeUnit GB
        {
            get { return _GB; }
        }


        /// <summary>
        /// TB
        /// </summary>
        public static FileSizeUnit TB
        {
            get { return _TB; }
        }

        /// <summary>
        /// ID
        /// </summary>

        public int ID { get; set; }


        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Get unit by ID
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public static string GetUnitByID(int id)
        {
            // An ID outside 10, 20, 30, 40 and 50 matches no case and returns this empty string;
            // for example, 30 returns "MB" and 15 returns "".
            string str = string.Empty;
            // The descriptions are read from the shared instances on each call, so a change made
            // through the public Description setter shows up here.
            switch (id)
            {
                case 10:
                    {
                        str = _Byte.Description;
                    }
                    break;
                case 20:
                    {
                        str = _KB.Description;
                    }
                    break;
                case 30:
                    {
                        str = _MB.Description;
                    }
                    break;
                case 40:
                    {
                        str = _GB.Description;
                    }
                    break;
                case 50:
                    {
                        str = _TB.Description;
                    }
                    break;
            }
            return str;
        }
    }
}
