/*
 * Builds the editing view model for a temperature transmitter unit under test by filling the pick
 * lists a view binds to: temperature units, signal types gathered from three parent UUT types, six
 * full-span accuracy values and RTD wire types. The constructor fills these lists in order.
 * Filling the signal type list also selects a signal type, and that setter copies the type's ID
 * into UUT.TemperatureSensorTypeID. A new UUT then gets the first signal type as its input signal
 * type object, while an existing one has that object reassigned from the UUT passed in.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 温度变送器交互逻辑
    /// </summary>
    public class TransmitterInstumentsFeatureViewModel : ProcessInstrumentFeatureViewModel
    {
        //backing fields
        List<Unit> _TemperatureUnitList;
        List<UUTType> _SignalTypesList;
        /// <summary>
        /// Current signal type choice; its setter copies the UUTTypeID into the UUT, which keeps
        /// this selection and UUT.TemperatureSensorTypeID in step.
        /// </summary>
        private UUTType _SelectedSignalType;
        List<double> _SpanAccuracyList;
        List<RTDWireType> _WireTypeList;

        /// <summary>
        /// 温度单位List
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// 信号类型列表
        /// </summary>
        public List<UUTType> SignalTypesList
        {
            get
            {
                return _SignalTypesList;
            }
            set
            {
                SetPropertyValue<List<UUTType>>(ref _SignalTypesList, value, () => SignalTypesList);
            }
        }

        /// <summary>
        /// 选择信号类型
        /// </summary>
        public UUTType SelectedSignalType
        {
            get
            {
                return _SelectedSignalType;
            }
            set
            {
                // The UUT is written only when SetPropertyValue returns true and the value is not
                // null. A null selection, for example when no sub-type matches the stored sensor
                // ID, leaves TemperatureSensorTypeID as it was.
                if (SetPropertyValue<UUTType>(ref _SelectedSignalType, value, () => SelectedSignalType))
                {
                    if (value != null)
                    {
                        this.UUT.TemperatureSensorTypeID = value.UUTTypeID;
                    }
                }
            }
        }

         /// <summary>
        /// 满度精度
        /// </summary>
        public List<double> AccuracyList
        {
            get { return _SpanAccuracyList; }
            set { SetPropertyValue<List<double>>(ref _SpanAccuracyList, value, () => this.AccuracyList); }
        }

        /// <summary>
        /// RTD导线类型
        /// </summary>
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue<List<RTDWireType>>(ref _WireTypeList, value, "WireTypeList"); }
        }
        public TransmitterInstumentsFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.TemperatureUnitList = TCSignalType.GetTemperatureList();
            // Must run before the IsNew branch below, which reads SignalTypesList; this call also
            // sets SelectedSignalType as a side effect.
            this.SignalTypesList = GetSignalTypesList();
            this.AccuracyList = GetSupportFullSpanAccuracyList();
            //RTD导线类型
            WireTypeList = RTDWireType.GetRTDWireTypes();

            // For a new UUT with an empty signal type list, the input signal type object is left
            // untouched.
            if (uut.IsNew)
            {
                if (this.SignalTypesList != null && this.SignalTypesList.Count > 0)
                {
                    this.UUT.Pro_InputSignalTypeObject = this.SignalTypesList[0];
                }
            }
            else
            {
                this.UUT.Pro_InputSignalTypeObject = uut.Pro_InputSignalTypeObject;   //避免输入信号类型的对象为另一个对象，引用报错
            }
        }

        /// <summary>
        /// 获取信号类型列表
        /// </summary>
        /// <returns></returns>
        public List<UUTType> GetSignalTypesList()
        {
            List<UUTType> allSignalTypes = new List<UUTType>();
            // All with a predicate that always returns true acts as a nested foreach: every
            // sub-type of parent types 200000, 200100 and 200200 is appended in that order, so
            // index 0 is the first sub-type of 200000.
            new int[] { 200000, 200100, 200200 }.All(uutTypeID =>
                {
                    UUTTypeHelper.GetUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                        {
                            allSignalTypes.Add(graduationType);
                            return true;
                        });
                    return true;

                });
            if (allSignalTypes.Count > 0)
            {
                // A new UUT, or one with no stored sensor type ID, takes the first entry.
                // Otherwise the entry whose UUTTypeID matches the stored ID is selected, or null
                // if none matches.
                if (this.UUT.IsNew || !this.UUT.TemperatureSensorTypeID.HasValue)
                {
                    this.SelectedSignalType = allSignalTypes[0];
                }
                else
                {
                    this.SelectedSignalType = allSignalTypes.FirstOrDefault(t => t.UUTTypeID == this.UUT.TemperatureSensorTypeID);
                }
            }
            return allSignalTypes;
        }

        /// <summary>
        /// 获取满度精度列表
        /// </summary>
        /// <returns></returns>
        public List<double> GetSupportFullSpanAccuracyList()
        {
            // A fixed list of six values in ascending order; each call builds a new list.
            List<double> list = new List<double>();
            list.Add(0.1);
            list.Add(0.2);
            list.Add(0.5);
            list.Add(1.0);
            list.Add(1.5);
            list.Add(2.5);
            return list;
        }


    }
}
