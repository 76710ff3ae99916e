/*
 * Converts typed parameter blocks to and from the raw bytes kept in a device's memory. Lookup
 * tables give, per device kind and block version, each block's start address and length, and
 * another table gives the class that models each block type. The device kind (adtype 1, 2 or 3)
 * selects the address table, and the same address means different blocks in different tables.
 * Encoding looks up the slot length from the block's BlockType and hands it to the encoder.
 * Decoding reads the version from the raw data, creates the matching class by reflection and lets
 * the decoder fill it. All callers share one instance through Instance.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DAU.DataPassThrough.DataStructV1;
using Selbera.Comm.Devices.DataStructV1;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Singleton: the constructor is private, so all callers share one instance and with it one
    /// encoder and one decoder.
    /// </summary>
    public class DataPassThroughHelper
    {
        /// <summary>
        /// Both are created once in the private constructor and are not replaced afterwards.
        /// </summary>
        private DataEncoder _encoder = null;
        private DataDecoder _decoder = null;
        /// <summary>
        /// Address table for device kind 1. Each block type maps a version to (start address,
        /// length in bytes). From 768 on, each block starts where the one before ends. For example,
        /// FactoryReferenceJointCalibration runs 768 + 176 = 944, where its 80-byte addition block
        /// starts and then ends at 1024. The last block ends at 3200 + 128 = 3328. Start addresses
        /// must stay unique within the table because GetBlockTypeByAddr finds a block by its start
        /// address.
        /// </summary>
        Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> _mapTemperatureBlock = new Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> 
        {
            #region 基本信息
            {
                DataBlockType.BasicInfo,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(256,56)}
                }
            },
            #endregion
            #region 标准设备参数,总长度48个字节
            {
                DataBlockType.TemperatureSensorParameter,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(512,48)}
                }
            },
            #endregion
            #region 标准设备附加参数,总长度88个字节
            {
                DataBlockType.SensorParameterAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(640,88)}
                }
            },
            #endregion
            #region 参考端校准出厂参数,总长度176个字节。(8组)
            {
                DataBlockType.FactoryReferenceJointCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(768,176)}
                }
            },
            #endregion
            #region 标准设备参考端校准出厂附加参数,总长度80个字节。
            {
                DataBlockType.FactoryReferenceJointCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(944,80)}
                }
            },
            #endregion
            #region 参考端用户校准参数,总长度176个字节。(8组)
            {
                DataBlockType.UserReferenceJointCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1024,176)}
                }
            },
            #endregion
            #region 标准设备参考端用户附加参数,总长度80个字节。
            {
                DataBlockType.UserReferenceJointCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1200,80)}
                }
            },
            #endregion
            #region 标准设备出厂校准参数,总长度176个字节。(8组)
            {
                DataBlockType.FactoryCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1280,176)}
                }
            },
            #endregion
            #region 标准设备出厂校准附加参数,总长度80个字节。
            {
                DataBlockType.FactoryCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1456,80)}
                }
            },
            #endregion
            #region 标准设备出厂校准原始数据,总长度256个字节。32对校准数据(64*1+(4*32))
            {
                DataBlockType.FactoryCalibrationRawData,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1536,256)}
                }
            },
            #endregion
            #region 标准设备用户校准参数,总长度176个字节。(8组)
            {
                DataBlockType.UserCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1792,176)}
                }
            },
            #endregion
            #region 标准设备用户校准附加参数,总长度80个字节。
            {
                DataBlockType.UserCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1968,80)}
                }
            },
            #endregion
            #region 标准设备用户校准原始数据,总长度256个字节。32对校准数据(64*1+(4*32))
            {
                DataBlockType.UserCalibrationRawData,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(2048,256)}
                }
            },
            #endregion
            #region 标准设备数值校准参数,总长度896个字节。（8组(多项式(规定将一二三项所有的参数都放上)+校正率+死区)）
            {
                DataBlockType.ValueCorrectionCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(2304,896)}
                }
            },
            #endregion
            #region 标准设备数值校准附加参数,总长度128个字节。
            {
                DataBlockType.ValueCorrectionCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(3200,128)}
                }
            },
            #endregion
        };
        /// <summary>
        /// Address table for device kind 2. Its basic info and addition slots are at 256 and 640 as
        /// in kind 1, but its parameter block at 512 is 32 bytes. Its factory and user calibration
        /// pairs sit at 768 and 1024, the addresses kind 1 uses for reference joint calibration.
        /// Decoding with the wrong adtype therefore gives the wrong block type for an address.
        /// </summary>
        Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> _mapDigitalBlock = new Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> 
        {
            #region 基本信息
            {
                DataBlockType.BasicInfo,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(256,56)}
                }
            },
            #endregion
            #region 标准设备参数,总长度32个字节
            {
                DataBlockType.DigitalSensorParameter,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(512,32)}
                }
            },
            #endregion
            #region 标准设备附加参数,总长度88个字节
            {
                DataBlockType.SensorParameterAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(640,88)}
                }
            },
            #endregion
            #region 标准设备出厂校准参数,总长度176个字节。(8组)
            {
                DataBlockType.FactoryCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(768,176)}
                }
            },
            #endregion
            #region 标准设备出厂校准附加参数,总长度80个字节。
            {
                DataBlockType.FactoryCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(944,80)}
                }
            },
            #endregion
            #region 标准设备用户校准参数,总长度176个字节。(8组)
            {
                DataBlockType.UserCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1024,176)}
                }
            },
            #endregion
            #region 标准设备用户校准附加参数,总长度80个字节。
            {
                DataBlockType.UserCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1200,80)}
                }
            },
            #endregion
        };
        /// <summary>
        /// Address table for device kind 3. It has a 64-byte parameter block at 512, then six
        /// calibration/addition pairs of 176 + 80 bytes laid end to end from 768 to 2304. The pairs
        /// come in this order: factory voltage, factory current, user voltage, user current,
        /// factory general, user general.
        /// </summary>
        Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> _mapAnalogBlock = new Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> 
        {
            #region 基本信息
            {
                DataBlockType.BasicInfo,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(256,56)}
                }
            },
            #endregion
            #region 标准设备参数,总长度64个字节
            {
                DataBlockType.AnalogSensorParameter,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(512,64)}
                }
            },
            #endregion
            #region 标准设备附加参数,总长度88个字节
            {
                DataBlockType.SensorParameterAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(640,88)}
                }
            },
            #endregion
            #region 电压标准设备出厂校准参数,总长度176个字节。(8组)
            {
                DataBlockType.FactoryVolCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(768,176)}
                }
            },
            #endregion
            #region 电压标准设备出厂校准附加参数,总长度80个字节。
            {
                DataBlockType.FactoryVolCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(944,80)}
                }
            },
            #endregion
            #region 电流标准设备出厂校准参数,总长度176个字节。(8组)
            {
                DataBlockType.FactoryCurrentCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1024,176)}
                }
            },
            #endregion
            #region 电流标准设备出厂校准附加参数,总长度80个字节。
            {
                DataBlockType.FactoryCurrentCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1200,80)}
                }
            },
            #endregion
            #region 电压标准设备用户校准参数,总长度176个字节。(8组)
            {
                DataBlockType.UserVolCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1280,176)}
                }
            },
            #endregion
            #region 电压标准设备用户校准附加参数,总长度80个字节。
            {
                DataBlockType.UserVolCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1456,80)}
                }
            },
            #endregion
            #region 电流标准设备用户校准参数,总长度176个字节。(8组)
            {
                DataBlockType.UserCurrentCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1536,176)}
                }
            },
            #endregion
            #region 电流标准设备用户校准附加参数,总长度80个字节。
            {
                DataBlockType.UserCurrentCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1712,80)}
                }
            },
            #endregion
            #region 标准设备出厂校准参数,总长度176个字节。(8组)
            {
                DataBlockType.FactoryCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1792,176)}
                }
            },
            #endregion
            #region 标准设备出厂校准附加参数,总长度80个字节。
            {
                DataBlockType.FactoryCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(1968,80)}
                }
            },
            #endregion
            #region 标准设备用户校准参数,总长度176个字节。(8组)
            {
                DataBlockType.UserCalibration,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(2048,176)}
                }
            },
            #endregion
            #region 标准设备用户校准附加参数,总长度80个字节。
            {
                DataBlockType.UserCalibrationAddition,
                new Dictionary<int,Tuple<uint,uint>>()
                {
                    {1,new Tuple<uint,uint>(2224,80)}
                }
            },
            #endregion
        };
        /// <summary>
        /// Maps each block type and version to the class that models it. Several types share a
        /// class: every calibration parameter slot uses ProbeCalibrationBlock, and every
        /// calibration addition slot uses CalibrationAdditionBlock. So the block type, not the
        /// class, tells which slot a block belongs to. A type with no entry here cannot be created
        /// or decoded, even if an address table lists it.
        /// </summary>
        Dictionary<DataBlockType, Dictionary<int, Type>> _mapBlockType = new Dictionary<DataBlockType, Dictionary<int, Type>>
        {
            #region 基本信息
            {
                DataBlockType.BasicInfo,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.SensorBasicInfoBlock)}
                }
            },
            #endregion
            #region 标准设备参数
            {
                DataBlockType.TemperatureSensorParameter,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.TemperatureSensorParamsBlock)}
                }
            },
            #endregion
            #region 数字传感器设备参数
            {
                DataBlockType.DigitalSensorParameter,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.DigitalSensorParamsBlock)}
                }
            },
            #endregion
            #region 模拟传感器设备参数
            {
                DataBlockType.AnalogSensorParameter,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.AnalogSensorParamBlock)}
                }
            },
            #endregion
            #region 标准设备附加参数
            {
                DataBlockType.SensorParameterAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.SensorAdditionBlock)}
                }
            },
            #endregion
            #region 参考端校准出厂参数
            {
                DataBlockType.FactoryReferenceJointCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 标准设备参考端校准出厂附加参数
            {
                DataBlockType.FactoryReferenceJointCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 参考端用户校准参数
            {
                DataBlockType.UserReferenceJointCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 标准设备参考端用户附加参数
            {
                DataBlockType.UserReferenceJointCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 标准设备出厂校准参数
            {
                DataBlockType.FactoryCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 标准设备出厂校准附加参数
            {
                DataBlockType.FactoryCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 标准设备出厂校准原始数据
            {
                DataBlockType.FactoryCalibrationRawData,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationRawdataBlock)}
                }
            },
            #endregion
            #region 标准设备用户校准参数
            {
                DataBlockType.UserCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 标准设备用户校准附加参数
            {
                DataBlockType.UserCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 标准设备用户校准原始数据
            {
                DataBlockType.UserCalibrationRawData,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationRawdataBlock)}
                }
            },
            #endregion
            #region 标准设备数值校准参数
            {
                DataBlockType.ValueCorrectionCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 标准设备数值校准附加参数
            {
                DataBlockType.ValueCorrectionCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 电压标准设备出厂校准参数
            {
                DataBlockType.FactoryVolCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 电压标准设备出厂校准附加参数
            {
                DataBlockType.FactoryVolCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 电流标准设备出厂校准参数
            {
                DataBlockType.FactoryCurrentCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 电流标准设备出厂校准附加参数
            {
                DataBlockType.FactoryCurrentCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 电压标准设备用户校准参数
            {
                DataBlockType.UserVolCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 电压标准设备用户校准附加参数
            {
                DataBlockType.UserVolCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
            #region 电流标准设备用户校准参数
            {
                DataBlockType.UserCurrentCalibration,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.ProbeCalibrationBlock)}
                }
            },
            #endregion
            #region 电流标准设备用户校准附加参数
            {
                DataBlockType.UserCurrentCalibrationAddition,
                new Dictionary<int,Type>()
                {
                    {1,typeof(DataStructV1.CalibrationAdditionBlock)}
                }
            },
            #endregion
        };

        /// <summary>
        /// Created on first access to Instance and kept for the life of the process.
        /// </summary>
        private static DataPassThroughHelper _instance = null;
        private static object _insLock = new object();
        private DataPassThroughHelper()
        {
            _encoder = new DataEncoder();
            _decoder = new DataDecoder();
        }
        public static DataPassThroughHelper Instance
        {
            get
            {
                // The lock is taken on every access, so at most one instance is created even when
                // several threads read Instance for the first time together.
                lock (_insLock)
                {
                    if (_instance == null)
                    {
                        _instance = new DataPassThroughHelper();
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Creates an empty block of the class registered for the type and version, or returns null
        /// when either is unknown. Example: (UserCalibration, 1) gives a new ProbeCalibrationBlock.
        /// </summary>
        public ADataBlock GetDataBlock(DataBlockType type,int version=1)
        {
            ADataBlock result = null;
            if (_mapBlockType.ContainsKey(type)&&_mapBlockType[type].ContainsKey(version))
            {
                // Reflection needs a public parameterless constructor on the registered class.
                result = Activator.CreateInstance(_mapBlockType[type][version]) as ADataBlock;
                // Shared classes such as ProbeCalibrationBlock do not set BlockType themselves.
                // EncodeDataBlock later looks up the slot length by this value.
                result.BlockType = type;
            }
            return result;
        }
        /// <summary>
        /// Returns the block's start address in the table for the device kind. Example: (1,
        /// FactoryCalibration, 1) gives 1280, while (2, FactoryCalibration, 1) gives 768.
        /// </summary>
        public uint GetBlockAddress(int adtype,DataBlockType type, int version)
        {
            var map = GetBlockMap(adtype);
            // An unknown kind, type or version returns uint.MaxValue, so callers must check for
            // that value before using the result as an address.
            if (map == null || !map.ContainsKey(type) || !map[type].ContainsKey(version))
            { return uint.MaxValue;}
            else
            { return map[type][version].Item1; }
        }
        /// <summary>
        /// Unlike GetBlockAddress, an unknown kind, type or version throws ApplicationException
        /// instead of returning a marker value.
        /// </summary>
        public uint GetBlockLength(int adtype, DataBlockType type, int version)
        {
            var map = GetBlockMap(adtype);
            if (map == null || !map.ContainsKey(type) || !map[type].ContainsKey(version))
            { throw new ApplicationException("can not find block."); }
            return map[type][version].Item2; 
        }
        /// <summary>
        /// Encodes the block into the byte length of its slot, such as 88 for
        /// SensorParameterAddition under any of the three kinds. The default version 1 is the only
        /// version the tables contain.
        /// </summary>
        public byte[] EncodeDataBlock(int adtype,ADataBlock datablock,int version=1)
        {
            // If the kind's table has no slot for datablock.BlockType, this throws before anything
            // is encoded.
            var len = GetBlockLength(adtype,datablock.BlockType, version);
            return _encoder.EncodeDataBlock(datablock, len);
        }
        /// <summary>
        /// Byte 2 of the raw data is taken as the block version, so data needs at least three
        /// bytes. Returns null when no class is registered for the type at that version, or when
        /// the decoder reports failure.
        /// </summary>
        public ADataBlock DecodeDataBlock(DataBlockType type,byte[] data)
        {
            byte version = data[2];
            // The version comes from the data, not a default. Any version byte other than 1 finds
            // no class and returns null.
            var block = GetDataBlock(type, version);
            if (block == null)
                return null;
            // The decoder fills the block's properties in place and reports success. The block is
            // returned only on success.
            var result = _decoder.DecodeData(block, data);
            if (result)
                return block;
            return null;
        }
        /// <summary>
        /// Works like the overload above, but finds the block type from the start address in the
        /// table for the device kind. addr must be a block's exact start address, such as 640 for
        /// SensorParameterAddition.
        /// </summary>
        public ADataBlock DecodeDataBlock(int adtype,uint addr,byte[] data)
        {
            byte version = data[2];
            var type =GetBlockTypeByAddr(addr,version,adtype);
            var block = GetDataBlock(type, version);
            var result = _decoder.DecodeData(block, data);
            if (result)
            { return block; }
            return null;
        }
        /// <summary>
        /// Maps a 16-bit block code to a block type. 21313 is 0x5341, the Identification value
        /// SensorAdditionBlock sets. The other listed codes, such as 21328 (0x5350, the
        /// Identification of the analog and digital parameter blocks), and any unlisted code give
        /// DataBlockType.None.
        /// </summary>
        public DataBlockType GetBlockTypeByCode(ushort blocktype)
        {
            DataBlockType type = DataBlockType.None;
            switch (blocktype)
            {
                case 16969:
                    type = DataBlockType.BasicInfo;
                    break;
                case 21313:
                    type = DataBlockType.SensorParameterAddition;
                    break;
                case 21328:
                    break;
                case 17987:
                    break;
                case 21825:
                    break;
                case 21827:
                    break;
                case 17985:
                    break;
            }
            return type;
        }
        /// <summary>
        /// Scans the kind's table for the entry whose start address for the given version equals
        /// addr. Example: (944, 1, 1) gives FactoryReferenceJointCalibrationAddition, and (944, 1,
        /// 3) gives FactoryVolCalibrationAddition. An unknown kind, or an address inside a block
        /// but not at its start, gives None.
        /// </summary>
        public DataBlockType GetBlockTypeByAddr(uint addr,int version,int adtype)
        {
            var map = GetBlockMap(adtype);
            if (map == null)
                return DataBlockType.None;
            // Start addresses are unique within each table, so the first match is the only one and
            // dictionary enumeration order has no effect.
            foreach (var type in map.Keys)
            {
                var vmap = map[type];
                // Entries without the requested version are skipped. Every entry holds only
                // version 1.
                if (!vmap.ContainsKey(version))
                {
                    continue;
                }
                var tempaddr = vmap[version].Item1;
                if (tempaddr == addr)
                {
                    return type;
                }
            }
            return DataBlockType.None;
        }

        /// <summary>
        /// Picks the address table named for temperature (1), digital (2) or analog (3) devices.
        /// Any other value gives null. Callers then return uint.MaxValue (GetBlockAddress), throw
        /// (GetBlockLength) or return None (GetBlockTypeByAddr).
        /// </summary>
        private Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> GetBlockMap(int adtype)
        {
            Dictionary<DataBlockType, Dictionary<int, Tuple<uint, uint>>> map = null;
            switch (adtype)
            {
                case 1:
                    map = _mapTemperatureBlock;
                    break;
                case 2:
                    map = _mapDigitalBlock;
                    break;
                case 3:
                    map = _mapAnalogBlock;
                    break;
            }
            return map;
        }
    }
}
