/*
 * Keeps a list of lines with unique names, reachable by position or by name, and raises
 * CollectionChanged for the add, replace and remove operations declared here. Add and both indexer
 * setters first run DuplicateChecking, which looks up the incoming name and throws
 * ArgumentException when it belongs to a line other than the one being replaced. Remove by name
 * and Clear raise one Remove event per line taken out.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Cal2.DynamicDataDisplay.Interfaces;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.Line
{
    /// <summary>
    /// 2D 线集合；
    /// </summary>
    /// <typeparam name="TLine">IChartLine 接口的实现类型；</typeparam>
    public class Cal2Chart2DLineCollection<TLine> : List<TLine>, IChartLineCollection<IChartLine<IChartPoint>>, INotifyCollectionChanged
        where TLine : IChartLine<IChartPoint>
    {
        /// <summary>
        /// 获取或设置一个线；
        /// </summary>
        /// <param name="key">线名称；</param>
        public TLine this[string key]
        {
            get
            {
                // An unknown name gives index -1, and base[-1] throws ArgumentOutOfRangeException.
                var index = KeyToIndex(key);
                return this[index];
            }
            set
            {
                // The new line may keep the name being replaced but not take another line's: with
                // lines A and B, this["A"] = a line named B throws, while a new line named A
                // passes.
                DuplicateChecking(value.Name, (l, i) => l.Name == key);
                var index = KeyToIndex(key);
                var newItem = value;
                var oldItem = this[index];

                base[index] = value;

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Replace
                    , newItem
                    , oldItem
                    , index));
            }
        }

        /// <summary>
        /// 按线名称删除一个线；
        /// </summary>
        /// <param name="key">线名称；</param>
        public void Remove(string key)
        {
            // A missing name does nothing; the Remove event carries the index the line had before
            // removal.
            int index = KeyToIndex(key);
            if (index >= 0)
            {
                TLine item = this[index];
                Remove(item);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove
                     , item
                     , index));
            }
        }

        /// <summary>
        /// 获取或设置指定索引处的线；
        /// </summary>
        public new TLine this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                // The duplicate check passes only when the matching name sits at this same index.
                DuplicateChecking(value.Name, (l, i) => i == index);
                var newItem = value;
                var oldItem = this[index];

                base[index] = value;

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Replace
                    , newItem
                    , oldItem
                    , index));
            }
        }

        /// <summary>
        /// 新增一个线；
        /// </summary>
        public new void Add(TLine value)
        {
            DuplicateChecking(value.Name, (l, i) => false);//确保线名称不重复；
            var item = value;
            base.Add(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Add
                , item));
        }

        /// <summary>
        /// 清空线集合；
        /// </summary>
        public new void Clear()
        {
            // Walks from the last index down so each Remove event's index is still the line's
            // position when it is removed; one event is raised per line instead of a single reset.
            for (var index = Count - 1; index >= 0; index--)
            {
                var item = this[index];
                Remove(item);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove
                     , item
                     , index));
            }
        }

        /// <summary>
        /// 集合改变时触发 CollectionChanged 事件；
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged = delegate { };
        /// <summary>
        /// The event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged(this, args);
        }

        /// <summary>
        /// 按名称获取线的索引；
        /// </summary>
        private int KeyToIndex(string key)
        {
            // First match by case-sensitive string equality, or -1 when none matches.
            return this.FindIndex(l => l.Name == key);
        }

        /// <summary>
        /// 检测线集合中是否存在某个已知线，已知线有两种情况：1.需要新增的线（此时需确保集合中不重复存在）；2.需要更新的线（此时如果目标线已存在，只可以是原本索引位置的线自身而不能是其他线，否则抛出异常）
        /// </summary>
        private void DuplicateChecking(string key, Func<TLine, int, bool> isSelf)
        {
            //索引 >= 0 时表示已知线在集合中已存在；
            var index = KeyToIndex(key);
            if (index >= 0)
            {
                TLine item = this[index];
                if (!isSelf(item, index))//如果已知线已存在，还必须确保已知线为原本索引位置的线自身，而不能是其他线；
                {
                    throw new ArgumentException("集合中已存在具有相同键的元素。");
                }
            }
        }
    }
}
