/*
 * Keeps a List<T> of named chart elements whose names are checked for uniqueness on Add and which
 * can be looked up, replaced or removed by name. CollectionChanged is raised after each change
 * made through the members redeclared here. Those members hide List<T> ones with new, so calls
 * made through a List<T> reference change the list without any notification. The same holds for
 * inherited members that are not redeclared, such as Insert or RemoveAt. Silence arms a one-shot
 * switch that swallows only the next notification, after which notifications resume.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.Common
{
    /// <summary>
    /// 可以包装的泛型列表类
    /// </summary>
    /// <typeparam name="T">必须实现 INameable 接口的图线元素对象</typeparam>
    public class TimeAxisLineChartElementCollection<T> : List<T>, INotifyCollectionChanged where T : INameable
    {
        #region 继承自 INotifyCollectionChanged 接口实现的成员

        /// <summary>
        /// 集合项更改后执行事件
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// 当实现动态数据集合时发生。即必须实现引发 CollectionChanged 事件的 OnCollectionChanged 方法。
        /// </summary>
        /// <param name="args">
        /// 包含引发 CollectionChanged 事件所需数据的参数。
        /// </param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // A suppressed call re-arms notification and returns, so Silence(c => true) mutes
            // exactly one event; for example, Silence(c => true).Add(a) appends a silently, and a
            // following Add(b) notifies as usual.
            if (!_IsNotifyCollectionChanged){_IsNotifyCollectionChanged = true;return;}
            // Raised only when handlers are attached, and always after the list itself has already
            // changed.
            if (CollectionChanged!=null){CollectionChanged(this,args);}
        }

        #endregion

        #region 类型专属的方法

        /// <summary>
        /// Compares names with string == and returns the first match or -1; a null name matches an
        /// element whose Name is null.
        /// </summary>
        private int NameToIndex(string name)
        {
            return this.FindIndex(l => l.Name == name);
        }

        /// <summary>
        /// The predicate receives the existing same-named element and its index and returns true to
        /// accept it; returning false throws ArgumentException before the caller changes anything.
        /// </summary>
        private void DuplicateChecking(T element,Func<T,int, bool> assertCondition)
        {
            var sameElementIndex = NameToIndex(element.Name);
            if (sameElementIndex>=0)
            {
                var sameElement = this[sameElementIndex];
                if (! assertCondition(sameElement,sameElementIndex))
                {
                    throw new ArgumentException("集合中已存在具有相同键的元素。");
                }
            }
        }

        #endregion

        #region 重载方法并发送集合改变通知

        /// <summary>
        /// 获取根据元素名称的元素
        /// </summary>
        /// <param name="name">元素名称</param>
        public T this[string name]
        {
            get
            {
                var index = NameToIndex(name);
                // An unknown name gives index -1, so base[-1] throws ArgumentOutOfRangeException
                // instead of returning a default.
                return base[index];
            }
            set
            {
                // The replacement takes the old element's position, and the Replace event carries
                // the new item, the old item and that index.
                var index = NameToIndex(name);
                var newItem = value;
                var oldItem = base[index];
                var actualIndex=index;
                base[index] = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,newItem,oldItem,actualIndex));
            }
        }

        /// <summary>
        /// 根据元素名称删除元素
        /// </summary>
        /// <param name="name">元素名称</param>
        public void Remove(string name)
        {
            var index = NameToIndex(name);
            // An unknown name removes nothing and raises no event.
            if (index>=0)
            {
                var element = base[index];
                base.Remove(element);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,element, index));
            }       
        }

        /// <summary>
        /// True except between a muting Silence call and the next notification it swallows.
        /// </summary>
        private bool _IsNotifyCollectionChanged { get; set; } = true;

        /// <summary>
        /// 不发送集合改变通知动作
        /// </summary>
        /// <param name="ifSilence">由用户决定什么时候不发送改变通知</param>
        public TimeAxisLineChartElementCollection<T> Silence(Predicate<TimeAxisLineChartElementCollection<T>> ifSilence)
        {
            // A true result mutes the next notification; a false result re-enables notification,
            // cancelling an earlier mute that has not yet been used. Returning this allows
            // chaining.
            _IsNotifyCollectionChanged =! ifSilence(this);
            return this;
        }

        /// <summary>
        /// 取得或设置集合中指定位置的元素
        /// </summary>
        /// <param name="index">
        /// 要获取或设置的元素从零开始的索引。
        /// </param>
        public new T this[int index]
        {
            get { return base[index]; }
            set
            {
                var newItem = value;
                var oldItem = base[index];
                var actualIndex = index;
                base[index] = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem,actualIndex));
            }
        }

        /// <summary>
        /// 将对象添加到 System.Collections.Generic.List<T> 的结尾处。
        /// </summary>
        /// <param name="value">要添加到 System.Collections.Generic.List<T> 的末尾的对象。对于引用类型，该值可以为 null。</param>
        public new void Add(T value)
        {
            //检查名称唯一性
            DuplicateChecking(value,(element,index)=>false); 
            // Reached only when no element already has this name; the Add event carries no index.
            var item = value;
            base.Add(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        /// <summary>
        /// 从 System.Collections.Generic.List<T> 中移除特定对象的第一个匹配项。
        /// </summary>
        /// <param name="value">要从 System.Collections.Generic.List<T> 移除的对象。对于引用类型，该值可以为 null。</param>
        /// <returns>如果已成功移除 item，则为 true；否则为 false。如果在 List<T> 中没有找到 item，该方法也会返回 false。</returns>
        public new bool Remove(T value)
        {
            // Returns false and raises nothing when the item is not found; the index is taken
            // before removal so the event reports where the item was.
            var isChanged = false;
            var item = value;
            var index = IndexOf(item);
            if (index>=0)
            {
                isChanged = base.Remove(item);
                if (isChanged)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,item,index));
                }
            }
            return isChanged;
        }

        /// <summary>
        /// 从 System.Collections.Generic.List<T> 中移除所有对象匹配项。
        /// </summary>
        public new void Clear()
        {
            // Removes from the end so each reported index is still valid: three elements give
            // Remove events at indexes 2, 1 and 0, and a pending Silence mutes only the first of
            // these.
            for (var index = Count-1; index >= 0; index--)
            {
                var element = base[index];
                base.Remove(element);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, element, index));
            }
        }

        #endregion
    }
}
