/*
 * Pairs a key value with its key state as one value type, and formats the pair as text for display
 * or logging. Because it is a struct, the Key and State setters change only the copy they are
 * called on.
 */
namespace Selbera.Comm.Data.DPC
{
    public struct KeyValueAndState
    {
        private KeyValues _key;
        private KeyStates _state;

        public KeyValueAndState(KeyValues key, KeyStates state)
        {
            _key = key;
            _state = state;
        }

        public KeyValues Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public KeyStates State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Each read builds a new pair with both parts UnKnown, to stand for "no key".
        /// </summary>
        public static KeyValueAndState Empty
        {
            get { return new KeyValueAndState(KeyValues.UnKnown, KeyStates.UnKnown); }

        }

        public override string ToString()
        {
            return string.Format("Key:{0}    State:{1}",
                _key.ToString(),
                _state.ToString());
        }
    }
}
