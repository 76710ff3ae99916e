/*
 * Holds four plain values with no logic: a string ID, an integer Type, a string Sn and an integer
 * Count. Each property just reads or writes its own backing field.
 */
using System;

namespace Cal2.DomainModel
{
    public class SnGenerator
    {
        string _ID;

        int _Type;

        string _Sn;

        int _Count;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string Sn
        {
            get { return _Sn; }
            set { _Sn = value; }
        }

        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }
    }
}
