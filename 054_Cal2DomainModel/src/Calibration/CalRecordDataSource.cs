namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// TestProgram is 0 implicitly; the other sources are spaced by tens, so a new source can take
    /// an unused value without renumbering stored records.
    /// </summary>
    public enum CalRecordDataSource
    {
        /// <summary>
        /// 来自校准软件程序 CalRecord Info From TestProgram 
        /// </summary>
        TestProgram,
        /// <summary>
        /// 来自校准软件数据库 CalRecord Info From DataProgram 
        /// </summary>
        DataProgram = 10,
        /// <summary>
        /// 来自校准仪 CalRecord Info From Calibrator(Fluke 1586) 
        /// </summary>
        Calibrator = 20,
        /// <summary>
        /// 来自数据文件 CalRecord Info From DataFile 
        /// </summary>
        DataFiles = 30,
        /// <summary>
        /// 来自API  CalRecord Info From API
        /// </summary>
        API = 40,
        /// <summary>
        /// 来自ACalMobile  CalRecord Info From ACalMobile
        /// </summary>
        ACalMobile = 50,
        /// <summary>
        /// A source the data access names (imported from the calibration bank); the next free value in the steps of 10.
        /// </summary>
        ImportByCalBank = 60,
        /// <summary>
        /// A source the data access names (simulated records, left out of a task's records); the next free value in the steps of 10.
        /// </summary>
        Simulation = 70
    }
}
