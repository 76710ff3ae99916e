/*
 * Stores a temperature field probe solution: a named probe set bound to a data collection box and
 * a system device. Its probes are persisted as one Base64 string in ProbesData, holding the
 * binary-serialized ObservableCollection of TempFieldProbeView. ProbesList decodes that string on
 * first read and caches it, and assigning a new list re-encodes it through SetReferencesData;
 * edits made inside the cached list reach ProbesData only when SetReferencesData is called.
 * SupportBox is likewise resolved from SupportBoxID on first read and writes its ID back when set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public class TempFieldProbeSolution : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber;
        /// <summary>
        /// NotMapped keeps this and the other marked properties out of the database mapping, so
        /// they are lost on save and reload.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
        private string _ID;
        /// <summary>
        /// The ID of temperature solution
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }
         
        private string _Name;
        /// <summary>
        /// The Name of temperature solution
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        /// <summary>
        /// Description and ResxName start as empty strings rather than null.
        /// </summary>
        private string _Description = string.Empty;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }

        private string _ResxName = string.Empty;
        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, () => ResxName); }
        }

        private DateTime _CreateDate;
        /// <summary>
        /// 创建日期 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }

        private string _Operator;
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, () => Operator); }
        }

        /// <summary>
        /// Base64 text of the binary-serialized probe list; the stored form that ProbesList reads
        /// from and SetReferencesData writes to.
        /// </summary>
        private string _ProbesData;       
        public string ProbesData
        {
            get
            {
                return _ProbesData;
            }
            set
            {
                SetPropertyValue(ref _ProbesData, value, () => ProbesData);
            }
        }

        private string _SupportSystemDeveiceID;
        /// <summary>
        /// The Support System Devei ceID string
        /// </summary>
        public string SupportSystemDeveiceID
        {
            get { return _SupportSystemDeveiceID; }
            set { SetPropertyValue(ref _SupportSystemDeveiceID, value, () => SupportSystemDeveiceID); }
        }

        private string _SupportDeviceBindingStr;
        /// <summary>
        /// Support Device Binding Str
        /// </summary>
        public string SupportDeviceBindingStr
        {
            get { return _SupportDeviceBindingStr; }
            set { SetPropertyValue(ref _SupportDeviceBindingStr, value, () => SupportDeviceBindingStr); }
        }

        private string _SupportBoxID;
        public string SupportBoxID
        {
            get { return _SupportBoxID; }
            set { SetPropertyValue(ref _SupportBoxID, value, () => SupportBoxID); }
        }

        private string _BoxNo;
        public string BoxNo
        {
            get { return _BoxNo; }
            set { SetPropertyValue(ref _BoxNo, value, () => BoxNo); }
        }

        /// <summary>
        /// A solution counts as new until it has a non-empty ID.
        /// </summary>
        [NotMapped]
        public bool IsNew {
            get { return string.IsNullOrEmpty(ID); }
        }

        private bool _IsSelect;
         [NotMapped]
        public bool IsSelect
        {
            get { return _IsSelect; }
            set { SetPropertyValue(ref _IsSelect, value, () => IsSelect); }
        }
         
        private DataCollectionBox _SupportBox;
        [NotMapped]
         public DataCollectionBox SupportBox
         {
             get
             {
                 // Only the first read looks the box up; later reads return the cached object even
                 // if SupportBoxID has since changed.
                 if (_SupportBox == null)
                 {
                     _SupportBox = DataCollectionBox.GetBoxTypeByID(SupportBoxID);
                 }
                 return _SupportBox;
             }
             set 
             {
                 SetPropertyValue(ref _SupportBox, value, () => SupportBox);
                 // Keeps SupportBoxID in step with the chosen box; assigning null keeps the old
                 // ID, so the next read looks that box up again.
                 if (value != null)
                     SupportBoxID = value.ID;
             }
         }

        private ObservableCollection<TempFieldProbeView> _ProbesList;
        [NotMapped]
        public ObservableCollection<TempFieldProbeView> ProbesList
        {
            get
            {
                if (_ProbesList == null)
                {
                    // An empty ProbesData or a result of another type leaves the list null, and it
                    // is then replaced by a new empty collection, so the getter never returns
                    // null.
                    if (!string.IsNullOrEmpty(ProbesData))
                        _ProbesList = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<TempFieldProbeView>),
                          Convert.FromBase64String(ProbesData))  as ObservableCollection<TempFieldProbeView>;
                    if (_ProbesList == null)
                        _ProbesList = new ObservableCollection<TempFieldProbeView>();
                }
                return _ProbesList;
            }
            set
            {
                if (SetPropertyValue(ref _ProbesList, value, () => ProbesList))
                {
                    // Only a new list reference is re-encoded here; adding or removing probes
                    // inside the current list does not update ProbesData.
                    SetReferencesData();
                }
            }
        }

        public void SetReferencesData()
        {
            if (ProbesList == null)
            {
                ProbesData = null;
            }
            // Because the getter never yields null, this always writes a serialized collection; a
            // list set to null is stored as an empty one.
            ProbesData =  GetSerializeString(ProbesList);
        }


        /// <summary>
        /// Returns an empty string for null input; otherwise the Base64 of the stream buffer
        /// produced by SerializerFactory.BinarySerialize, disposing the stream afterward.
        /// </summary>
        public string GetSerializeString(ObservableCollection<TempFieldProbeView> references)
        {
            if (references != null)
            {
                using (var memStream = SerializerFactory.BinarySerialize(references))
                {
                    return Convert.ToBase64String(memStream.GetBuffer());
                }
            }
            return string.Empty;
        }

        public string SupportBoxStr {
            get {
                // Reading this triggers the lazy SupportBox lookup; no box gives an empty string.
                if (SupportBox != null)
                {
                    return SupportBox.Name;
                }
                return string.Empty;
            }
        }
    }
}
