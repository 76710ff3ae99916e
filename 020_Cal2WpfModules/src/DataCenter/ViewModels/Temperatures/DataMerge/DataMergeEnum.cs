using System.ComponentModel;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.Temperatures.DataMerge
{
    /// <summary>
    /// Step enum for data merge
    /// </summary>
    public enum DataMergeStep
    {
        //move to select type step(when user select record) step
        [Description("LANG_MODULE_DATACENTER_DATAMERGE_SELECTMERGETYPE")]
        SelectMergeType = 0,
        //select as found record
        [Description("LANG_MODULE_DATACENTER_DATAMERGE_SELECTASASFOUNDRECORD")]
        SelectAsFoundRecord,
        //select as left record
        [Description("LANG_MODULE_DATACENTER_DATAMERGE_SELECTASASLEFTRECORD")]
        SelectAsLeftRecord,
        //select as found task
        [Description("LANG_MODULE_DATACENTER_DATAMERGE_SELECTASASFOUNDTASK")]
        SelectAsFoundTask,
        //select as left task
        [Description("LANG_MODULE_DATACENTER_DATAMERGE_SELECTASASLEFTTASK")]
        SelectAsLeftTask,
        //Adjust data
        [Description("LANG_MODULE_DATACENTER_DATAMERGE_ADJUSTDATA")]
        AdjustData
    }
    /// <summary>
    /// Type enum for category merge
    /// </summary>
    public enum MergeType
    {
        /// <summary>
        /// Record merges whole records; the explicit values keep the numbers stable if members are
        /// reordered.
        /// </summary>
        Record = 0,
        /// <summary>
        /// Task picks the task steps of the merge instead of the record steps.
        /// </summary>
        Task = 1        //merge selected task
    }

    /// <summary>
    /// Data Type enum for data merge
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// The Description holds a language key to look up the display text, not the text itself.
        /// </summary>
        [Description("LANG_MODULE_DATACENTER_ASFOUNDDATA")]
        AsFound = 0,
        [Description("LANG_MODULE_DATACENTER_ASLEFTDATA")]
        AsLeft = 1
    }
}
