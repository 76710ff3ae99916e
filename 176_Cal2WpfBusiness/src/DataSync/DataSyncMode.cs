/*
 * Lists three data sync modes with fixed integer values 0, 1 and 2.
 */
namespace Cal2.Wpf.Business.DataSync
{
    public enum DataSyncMode { Download2Localhost = 0, Upload2Server = 1, DataMigration=2 }
}
