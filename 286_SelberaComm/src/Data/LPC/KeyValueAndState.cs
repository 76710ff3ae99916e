/*
 * Holds a KeyValues and a KeyStates together as one mutable value type, and Empty marks both as
 * UnKnown.
 */
using System;

namespace Selbera.Comm.Data.LPC
{
    public struct KeyValueAndState
    {
        KeyValues _key;
        KeyStates _state;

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

        public static KeyValueAndState Empty
        {
            get
            {
                // A new instance is built on each read, and as a struct, changes to one copy never
                // reach another.
                return new KeyValueAndState(KeyValues.UnKnown, KeyStates.UnKnown);
            }
        }

        public override string ToString()
        {
            // The key is printed under the label Total and the state under Cell1.
            return String.Format("Total:{0}    Cell1:{1}", _key.ToString(),_state.ToString());
        }
    }
}
