/*
 * A BindingList that runs every insert, remove, replace and clear, and most list-change
 * notifications, on the SynchronizationContext captured when the list is first touched, so a list
 * bound to a UI can be changed from worker threads. Each mutating override checks whether a
 * context exists and whether the caller is already on it; if so it calls the base directly,
 * otherwise it resets an AutoResetEvent kept for that operation, dispatches a Raise callback with
 * Send, and waits on that event, which the callback sets in its finally block. Each operation has
 * its own lock object and event, so marshalled calls of the same kind run one at a time. HasChild
 * follows the count after inserts and removes and raises PropertyChanged, whose handlers are kept
 * in two lists split by serializability. Custom ISerializable support writes the lock objects and
 * the items as an array and rebuilds the list with AddRange.
 */
namespace MES.WPF.Binding
{
    using System.ComponentModel;
    using System.Threading;
    using System.Runtime.Serialization;
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// 表示一個動態資料繫結物件。
    /// </summary>
    /// <typeparam name="T">物件列表的型別。</typeparam>
    [Serializable]
    public sealed class BindingListBase<T> : BindingList<T>, INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// 執行緒事件。
        /// </summary>
        [NonSerialized]
        AutoResetEvent _areInsert1;

        /// <summary>
        /// 執行緒事件。
        /// </summary>
        [NonSerialized]
        AutoResetEvent _areRemove1;

        /// <summary>
        /// 執行緒事件。
        /// </summary>
        [NonSerialized]
        AutoResetEvent _areListChanged1;

        /// <summary>
        /// 執行緒事件。
        /// </summary>
        [NonSerialized]
        AutoResetEvent _areClear1;

        /// <summary>
        /// 執行緒事件。
        /// </summary>
        [NonSerialized]
        AutoResetEvent _areSet1;

        /// <summary>
        /// 屬性異動事件。
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _nonSerializableHandlers;
       
        /// <summary>
        /// 屬性異動事件。
        /// </summary>
        private PropertyChangedEventHandler _serializableHandlers;

        /// <summary>
        /// 執行緒內容物件。
        /// </summary>
        [NonSerialized]
        private SynchronizationContext _synchronizationContext1;

        /// <summary>
        /// 執行緒鎖定物件。
        /// </summary>
        private object _lockAREInsert = new object();

        /// <summary>
        /// 執行緒鎖定物件。
        /// </summary>
        private object _lockARERemove = new object();

        /// <summary>
        /// 執行緒鎖定物件。
        /// </summary>
        private object _lockAREListChanged = new object();

        /// <summary>
        /// 執行緒鎖定物件。
        /// </summary>
        private object _lockAREClear = new object();

        /// <summary>
        /// 執行緒鎖定物件。
        /// </summary>
        private object _lockARESet = new object();

        /// <summary>
        /// 執行緒鎖定物件。
        /// </summary>
        private object _lockSynchronizationContext = new object();

        /// <summary>
        /// 是否已經初始化過。
        /// </summary>
        [NonSerialized]
        private bool _isInit;

        /// <summary>
        /// 有否包含子檢物件。
        /// </summary>
        private bool _hasChild;

        /// <summary>
        /// 初始化 <b>BindingListBase</b> 類別的新執行個體。
        /// </summary>
        public BindingListBase()
            : base()
        {
            // Each empty if only evaluates a property getter, which captures the context on the
            // constructing thread and creates the five events now instead of on first use.
            if (this.SynchronizationContext == null)
                ;
            if (this.AREClear == null)
                ;
            if (this.AREInsert == null)
                ;
            if (this.AREListChanged == null)
                ;
            if (this.ARERemove == null)
                ;
            if (this.ARESet == null)
                ;
        }

        /// <summary>
        /// 初始化 <b>BindingListBase</b> 類別的新執行個體。
        /// </summary>
        /// <param name="items">項目集。</param>
        public BindingListBase(IEnumerable<T> items)
            : this()
        {
            // AddRange raises one Reset notification after all items instead of one per item; a
            // null items throws from its foreach.
            this.AddRange(items);
        }

        /// <summary>
        /// Lazily creates the insert event with double-checked locking on _lockAREInsert; it starts
        /// signalled, and InsertItem resets it before each marshalled call.
        /// </summary>
        System.Threading.AutoResetEvent AREInsert
        {
            get
            {
                if (this._areInsert1 == null)
                {
                    lock (this._lockAREInsert)
                    {
                        if (this._areInsert1 == null)
                            this._areInsert1 = new System.Threading.AutoResetEvent(true);
                    }
                }
                return this._areInsert1;
            }
        }

        /// <summary>
        /// Same lazy double-checked creation as AREInsert, guarded by _lockARERemove.
        /// </summary>
        System.Threading.AutoResetEvent ARERemove
        {
            get
            {
                if (this._areRemove1 == null)
                {
                    lock (this._lockARERemove)
                    {
                        if (this._areRemove1 == null)
                            this._areRemove1 = new System.Threading.AutoResetEvent(true);
                    }
                }
                return this._areRemove1;
            }
        }

        System.Threading.AutoResetEvent AREListChanged
        {
            get
            {
                if (this._areListChanged1 == null)
                {
                    lock (this._lockAREListChanged)
                    {
                        if (this._areListChanged1 == null)
                            this._areListChanged1 = new System.Threading.AutoResetEvent(true);
                    }
                }
                return this._areListChanged1;
            }
        }

        System.Threading.AutoResetEvent AREClear
        {
            get
            {
                if (this._areClear1 == null)
                {
                    lock (this._lockAREClear)
                    {
                        if (this._areClear1 == null)
                            this._areClear1 = new System.Threading.AutoResetEvent(true);
                    }
                }
                return this._areClear1;
            }
        }

        System.Threading.AutoResetEvent ARESet
        {
            get
            {
                if (this._areSet1 == null)
                {
                    lock (this._lockARESet)
                    {
                        if (this._areSet1 == null)
                            this._areSet1 = new System.Threading.AutoResetEvent(true);
                    }
                }
                return this._areSet1;
            }
        }

        /// <summary>
        /// Captures SynchronizationContext.Current the first time any member reads this, under
        /// _lockSynchronizationContext. _isInit stops later attempts even when the captured value
        /// was null, so a list first touched on a thread with no context keeps null and every
        /// override then runs on the calling thread.
        /// </summary>
        public System.Threading.SynchronizationContext SynchronizationContext
        {
            get
            {
                if (this._synchronizationContext1 == null && this._isInit == false)
                {
                    lock (this._lockSynchronizationContext)
                    {
                        if (this._synchronizationContext1 == null)
                        {
                            this._synchronizationContext1 = System.Threading.SynchronizationContext.Current;
                            this._isInit = true;
                        }
                    }
                }
                return this._synchronizationContext1;
            }
        }

        /// <summary>
        /// Handlers whose method is public and either static or declared on a serializable type go
        /// to _serializableHandlers; all others go to _nonSerializableHandlers, which is marked
        /// NonSerialized. Remove applies the same test so a handler leaves the list it was put in;
        /// a null handler throws on value.Method.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (value.Method.IsPublic && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
                    this._serializableHandlers += value;
                else
                    this._nonSerializableHandlers += value;
            }
            remove
            {
                if (value.Method.IsPublic && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
                    this._serializableHandlers -= value;
                else
                    this._nonSerializableHandlers -= value;
            }
        }
        
        /// <summary>
        /// Calls the non-serializable handlers first, then the serializable ones, each with its own
        /// args object, on whatever thread calls it; from the item overrides that is the captured
        /// context's thread unless no context was captured.
        /// </summary>
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        void OnPropertyChanged(string propertyName)
        {
            if (this._nonSerializableHandlers != null)
                this._nonSerializableHandlers (this, new PropertyChangedEventArgs (propertyName));
            if (this._serializableHandlers != null)
                this._serializableHandlers (this, new PropertyChangedEventArgs (propertyName));
        }
        
        /// <summary>
        /// Set to Count &gt; 0 after every insert and remove; the setter raises PropertyChanged
        /// even when the value does not change, so adding three items raises it three times.
        /// </summary>
        public bool HasChild
        {
            get { return this._hasChild; }
            private set
            {
                this._hasChild = value;
                OnPropertyChanged("HasChild");
            }
        }

        /// <summary>
        /// 加入多個項目。
        /// </summary>
        /// <param name="array">項目集。</param>
        public void AddRange(IEnumerable<T> array)
        {
            // Turning off RaiseListChangedEvents stops BindingList from raising ItemAdded per
            // item; each Add still goes through InsertItem, so marshalling, OnInsertItemEvent and
            // HasChild notifications happen for every item.
            this.RaiseListChangedEvents = false;
            foreach (T item in array)
                this.Add(item);
            this.RaiseListChangedEvents = true;
            // A Reset with index -1 tells bound views to reread the whole list; it goes through
            // the OnListChanged override, so it is marshalled too, and an empty sequence still
            // raises it.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// 引發 System.Collections.ObjectModel.Collection&lt;T&gt;.Insert(System.Int32,T) 作業。
        /// </summary>
        public delegate void Parameter<T1>(T1 arg);

        /// <summary>
        /// Backing field for OnInsertItemEvent; InsertItem reads it directly.
        /// </summary>
        Parameter<T> _insertItemHandlers;

        public event Parameter<T> OnInsertItemEvent
        {
            add
            {
                // Adds without a lock: it combines onto a snapshot and stores the result only if
                // the field still holds that snapshot; CompareExchange returns the value it found,
                // so if another thread changed the field in between, the loop retries with the
                // newer value.
                Parameter<T> handler = _insertItemHandlers;
                Parameter<T> assumed;
                do
                {
                    assumed = handler;
                    Parameter<T> newFileEvents = (Parameter<T>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _insertItemHandlers, newFileEvents, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                // Same retry loop with Delegate.Remove; removing a handler that was never added
                // leaves the list unchanged and the swap still succeeds.
                Parameter<T> handler = _insertItemHandlers;
                Parameter<T> assumed;
                do
                {
                    assumed = handler;
                    Parameter<T> newFileEvents = (Parameter<T>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _insertItemHandlers, newFileEvents, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// 將項目插入至「集」的指定索引處。（請參閱 <see cref="System.Collections.ObjectModel.Collection&lt;T&gt;.InsertItem"/>。）
        /// </summary>
        /// <param name="index">應插入項目的以零起始的索引。</param>
        /// <param name="item">要插入的項目。</param>
        protected override void InsertItem(Int32 index, T item)
        {
            // The insert handlers run first, on the calling thread and before any marshalling, so
            // they get the item before it is in the list.
            if (_insertItemHandlers != null)
                _insertItemHandlers(item);
            // Index and item are boxed into one array because Send passes a single state object.
            var args = new object[] { index, item };
            // Runs directly when no context was captured or the caller is already on it; a worker
            // thread calling Add on a list created on the UI thread takes the else branch.
            if (this.SynchronizationContext == null || System.Threading.SynchronizationContext.Current == this.SynchronizationContext)
            {
                base.InsertItem(index, item);
                this.HasChild = this.Count > 0;
            }
            else
            {
                // Holding _lockAREInsert lets only one marshalled insert at a time use the shared
                // event; the AREInsert getter takes the same lock again, which Monitor allows on
                // the same thread.
                lock (this._lockAREInsert)
                {
                    this.AREInsert.Reset();
                    // Send runs RaiseInsertItem on the context's thread and returns after it has
                    // finished.
                    this.SynchronizationContext.Send(RaiseInsertItem, args);
                    // Then waits, with no timeout, for the callback's finally block to set the
                    // event, waitAll true over the single handle.
                    this.SynchronizationContext.Wait(new IntPtr[] { this.AREInsert.SafeWaitHandle.DangerousGetHandle() }, true, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Unpacks the boxed index and item, inserts through the base class and updates HasChild,
        /// all on the context's thread.
        /// </summary>
        void RaiseInsertItem(Object param)
        {
            try
            {
                var args = (Object[])param;
                base.InsertItem((Int32)args.ElementAt(0), (T)args.ElementAt(1));
                this.HasChild = this.Count > 0;
            }
            finally
            {
                // Setting the event in finally releases the waiting caller even when the base
                // insert throws, for example on an index out of range.
                this.AREInsert.Set();
            }
        }

        /// <summary>
        /// 移除「集」的指定索引處的項目。（請參閱 <see cref="System.Collections.ObjectModel.Collection&lt;T&gt;.RemoveItem"/>。）
        /// </summary>
        /// <param name="index">要移除的項目的以零起始的索引。</param>
        protected override void RemoveItem(Int32 index)
        {
            // Same direct-or-marshalled choice as InsertItem; removal raises no custom event of
            // its own.
            if (this.SynchronizationContext == null || System.Threading.SynchronizationContext.Current == this.SynchronizationContext)
            {
                base.RemoveItem(index);
                this.HasChild = this.Count > 0;
            }
            else
            {
                lock (this._lockARERemove)
                {
                    this.ARERemove.Reset();
                    // The index travels boxed as the Send state and is unboxed in RaiseRemoveItem.
                    this.SynchronizationContext.Send(RaiseRemoveItem, index);
                    this.SynchronizationContext.Wait(new IntPtr[] { this.ARERemove.SafeWaitHandle.DangerousGetHandle() }, true, Timeout.Infinite);
                }
            }
        }
        
        /// <summary>
        /// Removes on the context's thread and recomputes HasChild, so removing the last item sets
        /// it to false; ARERemove is signalled in finally.
        /// </summary>
        void RaiseRemoveItem(Object param)
        {
            try
            {
                base.RemoveItem((Int32)param);
                this.HasChild = this.Count > 0;
            }
            finally
            {
                this.ARERemove.Set();
            }
        }

        /// <summary>
        /// 當基底類別將一項目加入清單或是移除清單或是更新清單的某一項目時執行。
        /// </summary>
        /// <param name="e">包含事件資料。</param>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // ItemChanged notifications are never marshalled and reach base.OnListChanged on
            // whatever thread raised them; every other change type, including the Reset from
            // AddRange, follows the item overrides' rule. An insert already marshalled raises its
            // ItemAdded on the context's thread, so it takes this direct branch.
            if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged ||
                this.SynchronizationContext == null ||
                System.Threading.SynchronizationContext.Current == this.SynchronizationContext)
            {
                base.OnListChanged(e);
            }
            else
            {
                lock (this._lockAREListChanged)
                {
                    this.AREListChanged.Reset();
                    this.SynchronizationContext.Send(RaiseOnListChanged, e);
                    this.SynchronizationContext.Wait(new IntPtr[] { this.AREListChanged.SafeWaitHandle.DangerousGetHandle() }, true, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Raises the base notification on the context's thread and sets AREListChanged in finally,
        /// so the waiting caller is released even if a ListChanged handler throws.
        /// </summary>
        void RaiseOnListChanged(Object param)
        {
            try
            {
                base.OnListChanged((ListChangedEventArgs)param);
            }
            finally
            {
                this.AREListChanged.Set();
            }
        }

        /// <summary>
        /// 移除清單中的所有項目。（請參閱 <see cref="System.Collections.ObjectModel.Collection&lt;T&gt;.ClearItems"/>。）
        /// </summary>
        protected override void ClearItems()
        {
            if (this.SynchronizationContext == null || System.Threading.SynchronizationContext.Current == this.SynchronizationContext)
            {
                base.ClearItems();
            }
            else
            {
                lock (this._lockAREClear)
                {
                    this.AREClear.Reset();
                    // Nothing needs passing for a clear, so the Send state is null.
                    this.SynchronizationContext.Send(RaiseClearItems, null);
                    this.SynchronizationContext.Wait(new IntPtr[] { this.AREClear.SafeWaitHandle.DangerousGetHandle() }, true, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Runs base.ClearItems on the context's thread and signals AREClear in finally.
        /// </summary>
        void RaiseClearItems(Object param)
        {
            try
            {
                base.ClearItems();
            }
            finally
            {
                this.AREClear.Set();
            }
        }

        /// <summary>
        /// 以指定的項目取代指定索引處的項目。
        /// </summary>
        /// <param name="index">要取代項目其以零起始的索引。</param>
        /// <param name="item">那個指定索引的新值。該值可以為 <b>null</b>。</param>
        protected override void SetItem(Int32 index, T item)
        {
            // Packed like InsertItem's arguments; SetItem leaves Count unchanged, so HasChild is
            // not touched.
            var args = new object[] { index, item };
            if (this.SynchronizationContext == null || System.Threading.SynchronizationContext.Current == this.SynchronizationContext)
            {
                base.SetItem(index, item);
            }
            else
            {
                lock (this._lockARESet)
                {
                    this.ARESet.Reset();
                    this.SynchronizationContext.Send(RaiseSetItem, args);
                    this.SynchronizationContext.Wait(new IntPtr[] { this.ARESet.SafeWaitHandle.DangerousGetHandle() }, true, Timeout.Infinite);
                }
            }
        }
        
        /// <summary>
        /// Unpacks index and item, replaces through the base class on the context's thread, and
        /// signals ARESet in finally.
        /// </summary>
        void RaiseSetItem(Object param)
        {
            try
            {
                var args = (Object[])param;
                base.SetItem((Int32)args.ElementAt(0), (T)args.ElementAt(1));
            }
            finally
            {
                this.ARESet.Set();
            }
        }

        /// <summary>
        /// 取得可用於序列化業務主物件的資料。
        /// </summary>
        /// <param name="info">要填入資料的 <see cref="SerializationInfo"/>。</param>
        /// <param name="context">此序列化的目的地。</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the six lock objects and the items are written; the events, the captured
            // context and both handler lists are not put into the stream.
            info.AddValue("_lockAREClear", this._lockAREClear, typeof(Object));
            info.AddValue("_lockAREInsert", this._lockAREInsert, typeof(Object));
            info.AddValue("_lockAREListChanged", this._lockAREListChanged, typeof(Object));
            info.AddValue("_lockARERemove", this._lockARERemove, typeof(Object));
            info.AddValue("_lockARESet", this._lockARESet, typeof(Object));
            info.AddValue("_lockSynchronizationContext", this._lockSynchronizationContext, typeof(Object));
            // ToArray snapshots the items as T[] so the deserializing constructor can read them
            // back under the same name and type.
            info.AddValue("Items", this.ToArray(), typeof(T[]));
        }

        /// <summary>
        /// 初始化 <b>BindingListBase</b> 類別的新執行個體。
        /// </summary>
        /// <param name="info">業務主物件中必須填入資料的 <see cref="SerializationInfo" />。</param>
        /// <param name="context">此序列化的來源。</param>
        public BindingListBase(SerializationInfo info, StreamingContext context)
        {
            // The restored lock objects replace the ones the field initializers created; this
            // constructor does not chain to this(), so the events and context are left for the
            // lazy getters to create on first use.
            this._lockAREClear = info.GetValue("_lockAREClear", typeof(Object));
            this._lockAREInsert = info.GetValue("_lockAREInsert", typeof(Object));
            this._lockAREListChanged = info.GetValue("_lockAREListChanged", typeof(Object));
            this._lockARERemove = info.GetValue("_lockARERemove", typeof(Object));
            this._lockARESet = info.GetValue("_lockARESet", typeof(Object));
            this._lockSynchronizationContext = info.GetValue("_lockSynchronizationContext", typeof(Object));

            // AddRange reinserts the items, and the first InsertItem captures the deserializing
            // thread's context; a stored value that is null or not a T[] leaves the list empty.
            var items = info.GetValue("Items", typeof(T[])) as T[];
            if (items != null)
                this.AddRange(items);
        }
    }//end class  BindingListBase
}
