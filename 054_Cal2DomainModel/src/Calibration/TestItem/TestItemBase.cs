/*
 * Base view model for one calibration test item, holding whether the item is checked and its
 * calibration status. It can also build Binding objects that link TestItemStatus to another
 * property through an equality expression. TestItemStatusBinding and TestItemStatusReverseBinding
 * each add one Binding to a lazily created list, and TestItemStatusUnBinding releases them all.
 * Both binding methods return this, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using System.Linq.Expressions;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestItem
{
    [Serializable]
    public class TestItemBase : Cal2.Windows.Mvvm.SimpleViewModel
    {
        public bool IsCheck
        {
            get { return _IsCheck; }
            set
            {
                SetPropertyValue(ref _IsCheck, value, "IsCheck");
            }
        }
        private bool _IsCheck = false;
        public CalibrationRecordTestItemStatus TestItemStatus
        {
            get { return _TestItemStatus; }
            set
            {
                SetPropertyValue(ref _TestItemStatus, value, "TestItemStatus", true);
            }
        }                
        private CalibrationRecordTestItemStatus _TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;



        /// <summary>
        /// The binding list is excluded from serialization, so after deserialization it is null
        /// until the next binding call creates it again.
        /// </summary>
        [NonSerialized]
        private IList<Binding> bindings = null;
        public TestItemBase TestItemStatusBinding<T>(Expression<Func<T>> propExpr)
        {
            // The cast throws InvalidCastException unless the lambda body is a plain member
            // access, such as () => other.Status; a method call body fails here.
            var memberExp = (MemberExpression)propExpr.Body;
            var testItemExpr = Expression.Property(Expression.Constant(this), "TestItemStatus");
            // Expression.Equal throws if T has no equality with CalibrationRecordTestItemStatus,
            // so T should be the status type.
            var boolExpr = Expression.Equal(testItemExpr, memberExp);
            var binding = Binding.Create(Expression.Lambda<Func<bool>>(boolExpr));
            if (bindings == null) bindings = new List<Binding>();
            bindings.Add(binding);
            return this;
        }
        public TestItemBase TestItemStatusReverseBinding<T>(Expression<Func<T>> propExpr)
        {
            var memberExp = (MemberExpression)propExpr.Body;
            var testItemExpr = Expression.Property(Expression.Constant(this), "TestItemStatus");
            // Same as TestItemStatusBinding except that the two operands of the equality are
            // swapped.
            var boolExpr = Expression.Equal(memberExp, testItemExpr);
            var binding = Binding.Create(Expression.Lambda<Func<bool>>(boolExpr));
            if (bindings == null) bindings = new List<Binding>();
            bindings.Add(binding);
            return this;
        }

        /// <summary>
        /// Does nothing when no binding was ever added; otherwise each binding is unbound before
        /// the list is emptied, so repeated calls are harmless.
        /// </summary>
        public void TestItemStatusUnBinding()
        {
            if (bindings?.Count > 0)
            {
                foreach (var binding in bindings)
                {
                    binding.Unbind();
                }
                bindings.Clear();
            }
        }
    }
}
