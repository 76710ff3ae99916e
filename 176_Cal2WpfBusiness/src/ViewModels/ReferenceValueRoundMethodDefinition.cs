/*
 * Represents one row of the rounding-method table: a sequence number, an instrument type name and
 * the chosen rounding method. Index presents the method as a zero-based position for a selector
 * bound to the two method names, mapping position n to enum value n + 1.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ReferenceValueRoundMethodDefinition : SimpleViewModel, ISequencedObject
    {
        int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        int _Index;
        public int Index
        {
            // The getter reads from the enum, not from _Index, so enum value 2 reads as 1. Setting
            // Index to 0 stores enum value 1.
            get { return (int)ReferenceValueRoundingMethod-1; }
            set
            {
                SetPropertyValue(ref _Index, value, () => Index);
                ReferenceValueRoundingMethod = (ReferenceValueRoundingMethod)(value+ 1);
            }
        }

        ReferenceValueRoundingMethod _ReferenceValueRoundingMethod;
        public ReferenceValueRoundingMethod ReferenceValueRoundingMethod
        {
            get { return _ReferenceValueRoundingMethod; }
            set { SetPropertyValue(ref _ReferenceValueRoundingMethod, value, () => ReferenceValueRoundingMethod); }
        }

        public ReferenceValueRoundMethodDefinition(int number, string name, ReferenceValueRoundingMethod referenceValueRoundingMethod)
        {
            SequenceNumber = number;
            Name = name;
            ReferenceValueRoundingMethod = referenceValueRoundingMethod;           
        }
    }
}
