using System.Collections.Generic;

using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Device.Interfaces.Extends {
    /// <summary>
    /// Contract for managing tasks and measurement records stored on a calibrator. Members that
    /// take a list or info by ref let the implementation replace or fill it, so callers should read
    /// the variable again after the call instead of keeping the earlier reference.
    /// </summary>
    public interface ICalibratorTask {

        /// <summary>
        /// 獲取所有(或特別指定)可Taskselect的UUT類別.
        /// </summary>
        List<UUTType> GetSupportUUTTaskTypes();

        /// <summary>
        /// 獲取指定UUTType在Calibrator已Create的數目.
        /// </summary>
        int GetTaskCount(               UUTType                 taskType);

        /// <summary>
        /// 遠端資料取代機制 - 獲取所有(或特別指定)UUT類別在Calibrator的idList與對應的basicInfo.每個taskidList
        /// </summary>
        void GetTasks(          ref     List<CalibratorTaskInfo>    taskIdInfoList);

        /// <summary>
        /// 遠端資料取代機制 - CreateTask前先select指定folder,先Create該folder.
        /// </summary>
        bool SelectFolderBeforeCreateTasks(     string              deviceFolderName);

        /// <summary>
        /// 遠端資料取代機制 - TryCreateTasks並取回idList(與對應的basicInfo)
        /// </summary>
        void CreateTasks(       ref     List<CalibratorTaskInfo>    taskInfoList);

        /// <summary>
        /// 遠端資料取代機制 - tryupload given task to Calibrator
        /// </summary>
        void SendTask(          ref     CalibratorTaskInfo          taskInfo);

        /// <summary>
        /// 遠端資料取代機制 - tryremoveGiven tasks from Calibrator
        /// </summary>
        void RemoveTasks(       ref     List<CalibratorTaskInfo>    taskIdInfoList);

        /// <summary>
        /// 遠端資料取代機制 - tryremove all tasks from Calibrator
        /// </summary>
        bool RemoveAllTasks();

        /// <summary>
        /// 遠端資料取代機制 - GetOutputConfigIDList並獲取每個OutputConfigID對應的recordIDList;
        ///     再比對recordIDList與idCalData可得未存在的CalData. 再CreateCalData與Upload CalData.
        /// </summary>
        void ImportRecords(     ref     List<CalibratorCalDataInfo> calDataInfoList);

        /// <summary>
        /// 遠端資料取代機制 - tryremoveGivenRecords from Calibrator
        /// </summary>
        void RemoveRecords(     ref     List<CalibratorCalDataInfo> calDataInfoList);

        /// <summary>
        /// 遠端資料取代機制 - tryremove all records from Calibrator
        /// </summary>
        bool RemoveAllRecords();
    }

    /// <summary>
    /// Calibrator contract that can also receive reference sensors and calibration jobs, on top of
    /// the task and record operations it inherits.
    /// </summary>
    public interface ITemperatureCalibrator : ICalibratorTask {

        /// <summary>
        /// Creates the given references on the calibrator, each passed by ref like the task
        /// methods.
        /// </summary>
        void CreateReference(   ref     List<CalibratorReferenceInfo>   referenceInfoList);
        void SendReference(     ref     CalibratorReferenceInfo         referenceInfo);

        /// <summary>
        /// Creates the given calibration jobs; SendCalTask then uploads a single job.
        /// </summary>
        void CreateCalTask(     ref     List<CalibratorCalTaskInfo>     calTaskInfoList);
        void SendCalTask(       ref     CalibratorCalTaskInfo           calTaskInfo);
    }
}
