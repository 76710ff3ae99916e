/*
 * Keeps a fixed-size observable list of readings for one panel, built up front with
 * CollectionIndex 1 to dataCount. The hiding Add replaces an item by its index instead of growing
 * the list. The bulk methods push digits, units, cleared strings or parsed values into every item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
    //测试数据集合
    public class TestCollectionDataMuster : ObservableCollection<TestCollectionData>
    {
        private int _DataCount;
        /// <summary>
        /// 采集数量，即LIST的大小
        /// </summary>
        public int DataCount
        {
            get { return _DataCount; }
            set { _DataCount = value; }
        }
        public TestCollectionDataMuster(int dataCount, int digits_T, int digits_H, Unit unit_T, Unit unit_H)
        {
            this.Clear();

            this.DataCount = dataCount;
            // A zero or negative count leaves the list empty. A count of 3 creates items with
            // indices 1, 2 and 3.
            if (dataCount > 0)
            {
                for (int i = 0; i < dataCount; i++)
                {
                    // base.Add skips the index rules of the Add below.
                    base.Add(new TestCollectionData(i + 1, digits_T, digits_H, unit_T, unit_H));
                }
            }
        }

        //根据实际索引将数据添加到list中，
        //注意：在RUNNING后别走其他的add，不然会导致DataCount变大
        public new void Add(TestCollectionData collectData)
        {
            // Null items and items whose index is above DataCount are ignored. Because Add uses
            // new, calls made through the base collection type reach the plain base Add instead.
            // For example, with DataCount 3 an item with index 2 replaces the current index-2
            // item.
            if (collectData != null && collectData.CollectionIndex <= this.DataCount)
            {
                TestCollectionData temp = (from t in this where t.CollectionIndex == collectData.CollectionIndex select t).FirstOrDefault();
                //如果已经有编号的，先取出再插入
                if (temp != null)
                {
                    this.Remove(temp);
                    // Re-inserting at CollectionIndex - 1 puts the item back into the slot that
                    // matches its 1-based index while the list is in index order.
                    this.Insert(collectData.CollectionIndex - 1, collectData);
                }
                else  //新添加
                {
                    base.Add(collectData);
                }
            }
        }

        //清空数据
        public void ClearCollectData()
        {
            // Only the display strings are cleared; numeric Values stay. Each string setter also
            // stamps CollectionTime.
            if (this.Count > 0)
            {
                foreach (TestCollectionData item in this)
                {
                    item.TemperatureElectricalValueString = item.TemperatureValueString
                        = item.HumidityElectricalValueString = item.HumidityValueString = item.DewPointTemperatureString = string.Empty;
                }
            }
        }

        //对于每个采集对象分别执行AssignmentData方法。
        public void AssignmentData()
        {
            foreach (TestCollectionData item in this)
            {
                // Parsing happens item by item in list order, and a string that fails to parse
                // leaves that item's Value unchanged.
                item.AssignmentData();
            }
        }

        //为所有数据设定小数保留位数
        public void SetDecimalDigits(int digits_T, int digits_H)
        {
            foreach (TestCollectionData item in this)
            {
                // New digit counts reformat nothing now; they apply the next time each value is
                // set.
                item.DecimalDigits_T = digits_T;
                item.DecimalDigits_H = digits_H;
            }
        }

        //为所有数据设定电气量显示单位
        public void SetElectricalDisplay(Unit tEUnit ,Unit hEUnit)
        {
            foreach (TestCollectionData item in this)
            {
                // Units go onto each item's existing electrical quantity objects rather than onto
                // new ones.
                item.TemperatureElectricalValue.Unit = tEUnit;
                item.HumidityElectricalValue.Unit = hEUnit;
            }



        }


        //为所有数据设定电气量显示单位
        public void SetElectricalDisplay(Unit hEUnit)
        {
            foreach (TestCollectionData item in this)
            {
                // This overload changes only the humidity electrical unit and leaves temperature
                // as it was.
                item.HumidityElectricalValue.Unit = hEUnit;
            }
        }
    }
}
