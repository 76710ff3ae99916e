/*
 * Holds descriptive data for one module slot in plain settable properties, with no checks on any
 * value that is set.
 */
using Selbera.Domain.Mechanics;
using System;

namespace Selbera.Comm.Devices.Fluke6270A
{
    public class ModuleSlotInfo
    {
        #region 构造函数...
        public ModuleSlotInfo()
        {
        }
        #endregion

        #region 属性...
        public int Postion
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string SerialNumber
        {
            get;
            set;
        }
        public string Version
        {
            get;
            set;
        }
        /// <summary>
        /// The type of this property comes from Selbera.Domain.Mechanics, which is why that
        /// namespace is imported above.
        /// </summary>
        public PressureRange Range
        {
            get;
            set;
        }
        #endregion
    }
}
