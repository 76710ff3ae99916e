/*
 * Holds a disk name with its Total and Free values as strings.
 */
namespace Selbera.Comm.Devices.MPC2.Models
{
    public class DiskInfo
    {
        public string Disk;

        public string Total;

        public string Free;
    }
}
