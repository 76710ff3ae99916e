/*
 * Holds the register addresses for one SHIMADEN controller model, and also serves as a lookup
 * table of such address sets keyed by model name. Each instance starts with the default addresses
 * in its fields. Initialize() fills the table with one entry per model, and each entry overrides
 * only the addresses that differ. GetDeciceAddresses then picks an entry by matching a model
 * string. Until one of the Initialize overloads has run, the table is empty and every lookup
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Devices.SHIMADEN.Base
{
    public class SHIMADENCommParam
    {
        #region 프로퍼티
        string _DeviceType;
        /// <summary>
        /// Table searched by GetDeciceAddresses; its entries are instances of this same class, and
        /// their own tables stay empty.
        /// </summary>
        List<SHIMADENCommParam> _ShiMaDenCommAddresses = new List<SHIMADENCommParam>();
        /// <summary>
        /// Field defaults apply to any entry whose initializer does not override them; the SR23
        /// entry overrides nothing, so it uses exactly these values.
        /// </summary>
        byte _VersionFirstAddress = 0x40;
        byte _VersionSecondAddress = 0x41;
        byte _VersionThirdAddress = 0x42;
        byte _VersionFourthAddress = 0x43;
        ushort _GetCurrentSetTemperatureAddress = 0x0101;
        ushort _SetTargetTemperatureAddress = 0x0300;
        ushort _SetTargetTemperatureLowAddress = 0x030A;
        ushort _SetTargetTemperatureHignAddress = 0x030B;
        ushort _GetCurrentTemperatureAddress = 0x0100;
        ushort _ControlAddress = 0x0186;
        /// <summary>
        /// Values written to ControlAddress to start control or enter standby; the FP23 and FP93
        /// entries swap them to 1 and 0.
        /// </summary>
        short _StartControl = 0x00;
        short _Standby = 0x01;
        ushort _ComModeAddress = 0x018C;
        ushort _UnitAddress = 0x0110;
        ushort _DecimalsAddress = 0x0113;
        ushort _ControlModelAddress = 0x0185;
        ushort _PWMAddress = 0x0182;
        ushort _SVNo1Address = 0x0180;
        ushort _ComKindAddress = 0x05B1;

        public string DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }

        public byte VersionFirstAddress
        {
            get { return _VersionFirstAddress; }
            set { _VersionFirstAddress = value; }
        }
        public byte VersionSecondAddress
        {
            get { return _VersionSecondAddress; }
            set { _VersionSecondAddress = value; }
        }
        public byte VersionThirdAddress
        {
            get { return _VersionThirdAddress; }
            set { _VersionThirdAddress = value; }
        }
        public byte VersionFourthAddress
        {
            get { return _VersionFourthAddress; }
            set { _VersionFourthAddress = value; }
        }


        public ushort GetCurrentSetTemperatureAddress
        {
            get { return _GetCurrentSetTemperatureAddress; }
            set { _GetCurrentSetTemperatureAddress = value; }
        }
        public ushort SetTargetTemperatureAddress
        {
            get { return _SetTargetTemperatureAddress; }
            set { _SetTargetTemperatureAddress = value; }
        }
        public ushort SetTargetTemperatureLowAddress
        {
            get { return _SetTargetTemperatureLowAddress; }
            set { _SetTargetTemperatureLowAddress = value; }
        }
        public ushort SetTargetTemperatureHignAddress
        {
            get { return _SetTargetTemperatureHignAddress; }
            set { _SetTargetTemperatureHignAddress = value; }
        }
        public ushort GetCurrentTemperatureAddress
        {
            get { return _GetCurrentTemperatureAddress; }
            set { _GetCurrentTemperatureAddress = value; }
        }
        public ushort ControlAddress
        {
            get { return _ControlAddress; }
            set { _ControlAddress = value; }
        }
        public short StartControl
        {
            get { return _StartControl; }
            set { _StartControl = value; }
        }
        public short Standby
        {
            get { return _Standby; }
            set { _Standby = value; }
        }
        public ushort ComModeAddress
        {
            get { return _ComModeAddress; }
            set { _ComModeAddress = value; }
        }
        public ushort UnitAddress
        {
            get { return _UnitAddress; }
            set { _UnitAddress = value;}
        }
        public ushort DecimalsAddress
        {
            get { return _DecimalsAddress; }
            set { _DecimalsAddress = value; }
        }
        public ushort ControlModelAddress
        {
	        get { return _ControlModelAddress; }
	        set { _ControlModelAddress = value; }
        }
        public ushort PWMAddress
        {
            get { return _PWMAddress; }
            set { _PWMAddress = value; }
        }
        public ushort SVNo1Address
        {
            get { return _SVNo1Address; }
            set { _SVNo1Address = value; }
        }
        public ushort ComKindAddress
        {
            get { return _ComKindAddress; }
            set { _ComKindAddress = value; }
        } 
        #endregion
        

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public SHIMADENCommParam() { }

        /// <summary>
        /// Builds the table in the order SR23, SRS1, FP23, FP93, SR9. Clearing first keeps repeated
        /// calls from stacking duplicate entries. The order matters because a lookup returns the
        /// first match.
        /// </summary>
        public void Initialize()
        {
            _ShiMaDenCommAddresses.Clear();
            _ShiMaDenCommAddresses.Add(new SHIMADENCommParam("SR23"));
            _ShiMaDenCommAddresses.Add(new SHIMADENCommParam("SRS1") { UnitAddress = 0x0704, DecimalsAddress = 0x0707, ControlAddress = 0x190 });
            _ShiMaDenCommAddresses.Add(new SHIMADENCommParam("FP23") { SVNo1Address = 0x0300, ControlAddress = 0x190, StartControl = 1, Standby = 0 });
            _ShiMaDenCommAddresses.Add(new SHIMADENCommParam("FP93") { SVNo1Address = 0x0300, ControlAddress = 0x190, StartControl = 1, Standby = 0 });
            _ShiMaDenCommAddresses.Add(new SHIMADENCommParam("SR9") { UnitAddress = 0x0704, DecimalsAddress = 0x0707, SVNo1Address = 0x0300 });
        }


        /// <summary>
        /// Keeps a reference to the caller's list, so later edits to it are seen by lookups. Clear
        /// runs on the previous list first, so a list passed in an earlier call is emptied too.
        /// Passing null makes later lookups throw.
        /// </summary>
        public void Initialize(List<SHIMADENCommParam> commParams)
        {
            _ShiMaDenCommAddresses.Clear();
            _ShiMaDenCommAddresses = commParams;
        }

        /// <summary>
        /// Creates a table entry for the given model name with every address at its default;
        /// callers override fields with object initializers.
        /// </summary>
        public SHIMADENCommParam(string deviceType)
        {
            DeviceType = deviceType;
        }

        /// <summary>
        /// Returns the first entry whose DeviceType is a substring of deviceType, or null if none
        /// is. For example, "SRS10A" contains "SRS1" and gets that entry, with unit address 0x0704.
        /// A null deviceType throws once the table has entries.
        /// </summary>
        public SHIMADENCommParam GetDeciceAddresses(string deviceType)
        {
            return _ShiMaDenCommAddresses.Where(t => deviceType.Contains(t.DeviceType)).FirstOrDefault();
        }
    }
} 
