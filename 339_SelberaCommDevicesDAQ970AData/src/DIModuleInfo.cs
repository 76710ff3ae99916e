/*
 * Plain data holder for one module: its index, raw description text, manufacturer, category,
 * serial number and version, with no behaviour of its own.
 */
using System;
using System.Xml.Serialization;
namespace Selbera.Comm.Devices.DAQ970A.Data
{
  public  class DIModuleInfo
    {
        public byte Index { get; set; }
        /// <summary>
        /// 模块描述：02,ID_34921A,Family,Ver
        /// </summary>
        public String Describtion { get; set; }

        public String Manufacturer { get; set; }

        public ModuleCategory Category { get; set; }

        public String SerialNumber { get; set; }

        public String Version { get; set; }
    }
}
