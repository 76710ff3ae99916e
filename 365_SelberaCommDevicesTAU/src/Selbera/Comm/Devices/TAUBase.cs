using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices.DMM.Base;
using Selbera.Comm.Devices.DMM.Data;
using TemperatureSensorInfo = Selbera.Comm.Devices.TAU.TemperatureSensorInfo;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The TAU temperature acquisition unit. It talks the DI data protocol of the DMM (<see cref="DMMBase"/>),
    /// whose calls it inherits; its own calls (data acquisition scan, smart connection, record files,
    /// sensors) are not in the code base, so they are refused before anything is sent
    /// (<see cref="UnknownCommand"/>).
    /// </summary>
    public class TAUBase : DMMBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TAUBase"/> class.
        /// </summary>
        public TAUBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the channel settings of a module.
        /// </summary>
        public iResponse<List<DIFunctionChannelConfig>> GetChannelConfig(byte module)
        {
            return UnknownCommand.Response<List<DIFunctionChannelConfig>>();
        }

        /// <summary>
        /// Reads the latest readings.
        /// </summary>
        public iResponse<List<DIReading>> GetMeasureValues(int count)
        {
            return UnknownCommand.Response<List<DIReading>>();
        }

        /// <summary>
        /// Starts the scan of several channels.
        /// </summary>
        public iResponse StartScanChannels(List<DIScanInfo> channels)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the display settings.
        /// </summary>
        public iResponse<string> GetDisplayParams()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Switches current reversal on or off for the resistance channels.
        /// </summary>
        public iResponse SetChannelResistanceCommutation(bool enable)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Shows or hides the chart.
        /// </summary>
        public iResponse SetScmmChartState(bool show)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the modules.
        /// </summary>
        public iResponse<List<DIModuleInfo>> GetModuleInfo()
        {
            return UnknownCommand.Response<List<DIModuleInfo>>();
        }

        /// <summary>
        /// Reads the scan settings.
        /// </summary>
        public iResponse<DAQScanConfig> GetDAQScanConfig()
        {
            return UnknownCommand.Response<DAQScanConfig>();
        }

        /// <summary>
        /// Writes the scan settings.
        /// </summary>
        public iResponse SetDAQScanConfig(DAQScanConfig config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the channels of the scan.
        /// </summary>
        public iResponse<List<string>> GetDAQScanChanels()
        {
            return UnknownCommand.Response<List<string>>();
        }

        /// <summary>
        /// Reads the state of the scan.
        /// </summary>
        public iResponse<DAQScanState> GetDAQScanState()
        {
            return UnknownCommand.Response<DAQScanState>();
        }

        /// <summary>
        /// Starts the scan.
        /// </summary>
        public iResponse StartDAQScan()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Pauses the scan.
        /// </summary>
        public iResponse PauseDAQScan()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Stops the scan.
        /// </summary>
        public iResponse StopDAQScan()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Opens the smart connection of a channel.
        /// </summary>
        public iResponse OpenSmartConnection(byte channel)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets what the smart connection matches a channel on.
        /// </summary>
        public iResponse SetSmartConnectionChannelMatchInfo(ChannelInfoType type, string value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the readings of the smart connection.
        /// </summary>
        public iResponse<List<DIReading>> ReadSmartConnectionData()
        {
            return UnknownCommand.Response<List<DIReading>>();
        }

        /// <summary>
        /// Reads the number of record files of an application.
        /// </summary>
        public iResponse<int> GetApplicationFilesCount(ApplicationTypes type)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the record files that meet the condition.
        /// </summary>
        public iResponse<List<FileResultItem>> GetApplicationFileInfo(SensorSearchCondition condition, ApplicationTypes type)
        {
            return UnknownCommand.Response<List<FileResultItem>>();
        }

        /// <summary>
        /// Reads a record file; the answer is an <c>iResponse&lt;List&lt;T&gt;&gt;</c> of its records.
        /// </summary>
        public iResponse GetApplicationPBData<T>(string fileFullName, ApplicationTypes type) where T : PBDataSaveModelBase
        {
            return UnknownCommand.Response<List<T>>();
        }

        /// <summary>
        /// Deletes a record file.
        /// </summary>
        public iResponse DelApplicationDataFile(string fileFullName, ApplicationTypes type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes the cached record files of an application.
        /// </summary>
        public iResponse DeleteCache(ApplicationTypes type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the headers of the sensors that meet the condition.
        /// </summary>
        public iResponse<List<SensorHeaderInfo>> GetSensorHeaders(SearchCondition condition)
        {
            return UnknownCommand.Response<List<SensorHeaderInfo>>();
        }

        /// <summary>
        /// Reads the headers of the transducers that meet the condition.
        /// </summary>
        public iResponse<List<SensorHeaderInfo>> GetSensorHeaders(TransSearchCondition condition)
        {
            return UnknownCommand.Response<List<SensorHeaderInfo>>();
        }

        /// <summary>
        /// Reads a sensor (or transducer) stored in the TAU.
        /// </summary>
        public iResponse<T> GetSensorInfo<T>(string id) where T : class
        {
            return UnknownCommand.Response<T>();
        }

        /// <summary>
        /// Reads a temperature sensor stored in the TAU.
        /// </summary>
        public iResponse<TemperatureSensorInfo> GetSensorInfo(string id)
        {
            return UnknownCommand.Response<TemperatureSensorInfo>();
        }
    }
}
