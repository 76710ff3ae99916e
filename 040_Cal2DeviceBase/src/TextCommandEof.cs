/*
 * Provides a closed set of five text-command terminators. Each has an ID, a display name and a
 * terminator character array, is created once in the static constructor, and is exposed through a
 * static property. GetEofs returns them in ID order, and the Parse overloads search that list by
 * ID or exact name, returning null when nothing matches. Equals compares instances by ID only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 文本命令结束标志
    /// </summary>
    public class TextCommandEof
    {
        /// <summary>
        /// All five are assigned by the static constructor before any static member can be read.
        /// </summary>
        static readonly TextCommandEof _NULL;
        static TextCommandEof _Char0;
        static TextCommandEof _CharR;
        static TextCommandEof _CharN;
        static TextCommandEof _CharRN;

        int _ID;
        string _Name;
        /// <summary>
        /// Null for the NULL instance, so callers that read EofChars must handle null.
        /// </summary>
        char[] _EofChars;

        /// <summary>
        /// NULL
        /// </summary>
        public static TextCommandEof NULL { get { return _NULL; } }

        /// <summary>
        /// \0
        /// </summary>
        public static TextCommandEof Char0 { get { return _Char0; } }
        /// <summary>
        /// \r
        /// </summary>
        public static TextCommandEof CharR { get { return _CharR; } }
        /// <summary>
        /// \n
        /// </summary>
        public static TextCommandEof CharN { get { return _CharN; } }
        /// <summary>
        /// \r\n
        /// </summary>
        public static TextCommandEof CharRN { get { return _CharRN; } }

        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            // Changing ID on a shared instance changes how Equals, IsEquals(int) and Parse(int)
            // treat it for every holder of that instance.
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
            }
        }
        /// <summary>
        /// EOF chars
        /// </summary>
        public char[] EofChars
        {
            get { return _EofChars; }
            set
            {
                _EofChars = value;
            }
        }

        static TextCommandEof()
        {
            // IDs step by 10 from 0. Names are escaped spellings, so CharR's Name is the two
            // characters backslash and r, not a carriage return.
            _NULL = new TextCommandEof(0, "NULL", null);
            _Char0 = new TextCommandEof(10, "\\0", new char[1] { (char)0 });
            _CharR = new TextCommandEof(20, "\\r", new char[] { '\r' });
            _CharN = new TextCommandEof(30, "\\n", new char[] { '\n' });
            _CharRN = new TextCommandEof(40, "\\r\\n", new char[] { '\r', '\n' });
        }

        /// <summary>
        /// Private, so the set stays at the five instances built in the static constructor.
        /// </summary>
        private TextCommandEof(int id, string name, char[] eofs)
        {
            _ID = id;
            _Name = name;
            _EofChars = eofs;
        }

        /// <summary>
        /// 获取结束标志
        /// </summary>
        /// <returns></returns>
        public static List<TextCommandEof> GetEofs()
        {
            // A new list is built on each call, in ID order 0, 10, 20, 30, 40.
            List<TextCommandEof> items = new List<TextCommandEof> { NULL, Char0, CharR, CharN, CharRN };
            return items;
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override bool Equals(object obj)
        {
            var eof = obj as TextCommandEof;
            if (eof == null)
                return false;
            // Two instances with the same ID compare equal even if their names or characters
            // differ.
            return eof.ID == this.ID;
        }

        public bool IsEquals(string value)
        {
            // Case-insensitive match on Name, so "null" and "NULL" both match the NULL instance; a
            // null argument throws because ToUpper is called on it.
            string value2 = value.ToUpper();
            return value2 == this.Name.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == this.ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static TextCommandEof Parse(int id)
        {
            // Parse(20) returns CharR, and an ID outside 0, 10, 20, 30, 40 returns null.
            var items = GetEofs().Where(c => c.ID == id);
            if (items == null) return null;
            var matches = items.ToArray();
            return matches.Length == 0 ? null : matches[0];
        }

        public static TextCommandEof Parse(string name)
        {
            // Exact, case-sensitive Name match, unlike IsEquals: Parse("NULL") returns the NULL
            // instance while Parse("null") returns null.
            var items = GetEofs().Where(c => c.Name == name);
            if (items == null) return null;
            var matches = items.ToArray();
            return matches.Length == 0 ? null : matches[0];
        }
    }
}
