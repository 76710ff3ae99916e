/*
 * Keeps key/value pairs in an observable list so that bound views are notified of adds and
 * removes, while offering dictionary-style lookup by a linear search on Key.Equals. Add refuses a
 * key that is already present, the indexer returns null for a null or missing key, and Keys and
 * Values build a new snapshot collection on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class DictionaryWithNotifyPropertyChanged<TKey, TValue> : ObservableCollection<KeyValuePair<TKey, TValue>>
        where TKey : class where TValue : class
    {
        public bool ContainsKey(TKey device)
        {
            if (Count == 0)
                return false;
            return Items.Any(t => t.Key.Equals(device));
        }

        public bool Add(TKey device,TValue blend)
        {
            if (ContainsKey(device))
                return false;
            KeyValuePair<TKey, TValue> newPair= new KeyValuePair<TKey, TValue>(device,blend);
            Add(newPair);
            return true;
        }

        public TValue this[TKey device]
        {
            get
            {
                if (device == null)
                    return default(TValue);
                if (!ContainsKey(device))
                    return default(TValue);
                return Items.FirstOrDefault(t => t.Key.Equals(device)).Value;
            }
        }

        public ObservableCollection<TKey> Keys
        {
            get { return new ObservableCollection<TKey>(Items.Select(t => t.Key)); }
        }

        public ObservableCollection<TValue> Values
        {
            get { return new ObservableCollection<TValue>(Items.Select(t => t.Value)); }
        }

        public bool Remove(TKey device)
        {
            if (ContainsKey(device))
                return Remove(Items.FirstOrDefault(t => t.Key.Equals(device)));
            return false;
            
        }
    }
}
