using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField
{
    /// <summary>
    /// 常用计量项的测试项基类。
    /// </summary>
    [Serializable]
    public class SpaceTemperatureFieldTestDataItemBase : TestResultItemBase
    {
        /// <summary>
        /// 测试数据父类。
        /// </summary>
        [NonSerialized]
        private TestDataBase _TestData = null;

        /// <summary>
        /// 是否显示测量结果。
        /// </summary>
        private bool _IsShowResult = false;

        /// <summary>
        /// 测试数据父类。
        /// </summary>
        public TestDataBase TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, () => this.TestData); }
        }

        /// <summary>
        /// 是否显示测量结果。
        /// </summary>
        public bool IsShowResult
        {
            get { return _IsShowResult; }
            set { SetPropertyValue(ref _IsShowResult, value, "IsShowResult", true); }
        }

        /// <summary>
        /// 内部项目，用于批量操作。
        /// </summary>
        protected virtual ObservableCollection<TestResultItemBase> InnerTestItem
        {
            // Empty by default, so ClearResult clears no inner items for subclasses that do not
            // override this.
            get { return new ObservableCollection<TestResultItemBase>(); }
        }

        /// <summary>
        /// 初始化计量测试项。
        /// </summary>
        /// <param name="code">计量测试大项代码。</param>
        public SpaceTemperatureFieldTestDataItemBase(string code)
            : base(code)
        {

        }

        /// <summary>
        /// 清除结果信息。
        /// </summary>
        public virtual void ClearResult()
        {
            // Returning here still resets IsShowResult when there are no inner items.
            if (InnerTestItem.Count == 0) { IsShowResult = false; return; }

            foreach (var item in InnerTestItem)
            {
                // Only items carrying an error value are cleared; other result types are skipped.
                var errItem = item as TestResultItemWithError;
                if (errItem != null) errItem.ClearResult();
            }

            IsShowResult = false;
        }
    }
}
