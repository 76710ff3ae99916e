/*
 * Examination records carry a message, a workbook adapter and a list of child examinations, and
 * report property changes to listeners. Subclasses route their property setters through
 * SetPropertyValue. It compares the old and new values, stores the new one, reads the property
 * name from the lambda passed in and raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace CalroLix.Examinations
{
    public class NpoiExamination : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing field is NonSerialized, so subscribers are not serialized with the record.
        /// The empty delegate lets the event be raised without a null check while it stays set.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public NpoiExamination()
        {
        }

        public NpoiExamination(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public ExcelBuilderAdapter NpoiExcel { get; set; }

        public List<NpoiExamination> Children { get; set; }

        /// <summary>
        /// Puts the empty delegate back when the event field has become null, so the raise in
        /// SetPropertyValue cannot hit a null reference.
        /// </summary>
        private void InitProperyChangedEvent()
        {
            if (PropertyChanged == null)
            {
                PropertyChanged = delegate { };
            }
        }

        protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr)
        {
            return SetPropertyValue(ref storageField, newValue, propExpr, false);
        }

        /// <summary>
        /// With forceNotify false, equal values (by object.Equals) return false and raise nothing.
        /// With it true, the event fires even when the value is unchanged.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr, bool forceNotify)
        {
            if (!forceNotify && object.Equals(storageField, newValue))
            {
                return false;
            }

            storageField = newValue;
            // Expects a body that is a plain property access such as () => IsCheckPassed. A field
            // or method body makes one of these casts throw InvalidCastException.
            PropertyInfo property = (PropertyInfo)((MemberExpression)propExpr.Body).Member;
            InitProperyChangedEvent();
            PropertyChanged(this, new PropertyChangedEventArgs(property.Name));
            return true;
        }
    }
}
